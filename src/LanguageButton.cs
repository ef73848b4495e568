using UnityEngine;
using Lean.Localization;
using UnityEngine.UI;

/// <summary>
/// Sets the Lean Localization language to this button's language code when clicked.
/// </summary>
public class LanguageButton : MonoBehaviour
{
    public string Language;
    Button languageButton;
    // Start is called before the first frame update
    void Start()
    {
        languageButton = GetComponent<Button>();
        languageButton.onClick.AddListener(() => {
        // The string has to match a language name known to Lean Localization.
        LeanLocalization.CurrentLanguage = Language;
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
