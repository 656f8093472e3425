using UnityEngine;
using UnityEngine.UI;

public class StaticLanguageSetter : MonoBehaviour {
    void Start () {
        Text textComp = GetComponent<Text>();
        // The text set in the editor is the lookup key. The component removes itself after a
        // second.
        string text = Language.GetLang(textComp.text);
        textComp.text = text;

        Destroy(this, 1.0f); // Destruir en menos tiempo si se quiere maximizar el rendimiento
    }
}
