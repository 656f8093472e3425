using System;
using UnityEngine;

/// <summary>
/// The start-up's and log-in panel's way to the texts. It adds no language file of its own: the
/// texts are Language's (one file, Resources/Lang), so GetLocalizedValue answers as Language.GetLang.
/// </summary>
public class LocalizationManager
{
    public bool isReady;
    public event Action onLanguageLoaded;

    public void StartUp()
    {
        isReady = false;
    }

    /// <summary>
    /// Loads Language's file and raises onLanguageLoaded. There is no remote language source, so
    /// being online changes nothing.
    /// </summary>
    public void LoadLocalization(bool online)
    {
        int keys = Language.AmountKeysWithString(string.Empty);
        Debug.Log("LocalizationManager - " + keys + " texts loaded");
        isReady = true;
        if (onLanguageLoaded != null)
        {
            onLanguageLoaded();
        }
    }

    public string GetLocalizedValue(string key)
    {
        return Language.GetLang(key);
    }
}
