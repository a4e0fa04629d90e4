using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;

/// <summary>
/// Applies the font mapped to the selected locale on start and whenever the language changes.
/// </summary>
public class TextFontLocalizerEvent : MonoBehaviour
{
    private Text text;  // Reference to the UI Text component

    // Start is called before the first frame update
    void Start()
    {
        // Get the Text component attached to this GameObject
        text = GetComponent<Text>();

        // Initialize the font based on the current language
        UpdateFontBasedOnLanguage(LocalizationSettings.SelectedLocale);
    }

    /// <summary>
    /// Subscription is tied to the enabled state, so disabled objects skip locale changes.
    /// </summary>
    private void OnEnable()
    {
        LocalizationSettings.SelectedLocaleChanged += UpdateFontBasedOnLanguage;
    }

    private void OnDisable()
    {
        LocalizationSettings.SelectedLocaleChanged -= UpdateFontBasedOnLanguage;
    }

    // This method will be called when the language changes
    private void UpdateFontBasedOnLanguage(UnityEngine.Localization.Locale newLocale)
    {
        // Matches by culture name; the first match wins, and with no match the current font stays.
        foreach (var mapping in GameData.dialogDataSetting.FontMappings)
        {
            if (mapping.language == newLocale.Identifier.CultureInfo.Name)
            {
                text.font = mapping.font;
                break;
            }
        }
    }
}
