using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;
using TMPro;

/// <summary>
/// TextMeshPro counterpart of TextFontLocalizerEvent, reading TMPMappings instead of FontMappings.
/// </summary>
public class TMPFontLocalizerEvent : MonoBehaviour
{
    private TextMeshProUGUI text;  // Reference to the UI Text component

    // Start is called before the first frame update
    void Start()
    {
        // Get the Text component attached to this GameObject
        text = GetComponent<TextMeshProUGUI>();

        // Initialize the font based on the current language
        UpdateFontBasedOnLanguage(LocalizationSettings.SelectedLocale);
    }

    /// <summary>
    /// Unsubscribed in OnDisable, so no handler stays registered after disable or destroy.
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
        // The first mapping with an equal culture name is applied; if none match, the font is left
        // unchanged.
        foreach (var mapping in GameData.dialogDataSetting.TMPMappings)
        {
            if (mapping.language == newLocale.Identifier.CultureInfo.Name)
            {
                text.font = mapping.font;
                break;
            }
        }
    }
}
