/*
 * Checks text lookup through Language and the LocalizationManager singleton: an unknown key comes
 * back marked with its name, and stored values join continuation lines and turn newline marks into
 * line breaks.
 */
using UnityEngine;
using Xunit;

public class LanguageTests
{
    public LanguageTests()
    {
        // xUnit builds a new instance per test, so this resets host state and clears saved prefs
        // before each one.
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void MissingKeyIsMarked()
    {
        Assert.Equal("MissingKey: NO_SUCH_KEY", Language.GetLang("NO_SUCH_KEY"));
    }

    [Fact]
    public void ValuesJoinContinuationLinesAndNewlineMarks()
    {
        Assert.Equal("Ningún Pare ni Límite de velocidad te detiene durante el resto de la mano.\nAdemás robas otra carta.",
            Language.GetLang("SAFETY_PRIORITY_DESC"));
        Assert.Equal("Tu cuenta ya está creada.\nRevisa tu correo para confirmarla.",
            Singleton<LocalizationManager>.Instance.GetLocalizedValue("last_register_step_text"));
    }
}
