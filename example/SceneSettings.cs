/*
 * Builds the settings part of the scene. It sets the display's modes and window state, registers
 * the locales and loads one string table. It then creates a font and a TMP font asset for each
 * mapped language and writes them into the dialog data's mappings. Last come two localized labels
 * and the settings menu with its controls and sounds. The menu is activated at the end of
 * BuildSettings, and a coroutine on it hides it again one frame later. canvas.transform is read
 * throughout, so canvas must be set before BuildSettings runs.
 */
using System.Collections;
using FMODUnity;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>
    /// Filled by BuildSettings with the SettingMenu on the menu object; null until it runs.
    /// </summary>
    public SettingMenu settingMenu;
    /// <summary>
    /// Panel created inactive by BuildSettings and handed to the menu as its ClosedNeedToOpen.
    /// </summary>
    public GameObject closedNeedToOpen;
    public StringTable settingsTable;
    /// <summary>Texts outside the menu whose fonts follow the language.</summary>
    public TextMeshProUGUI titleLabel;
    /// <summary>
    /// A legacy Text, so it gets TextFontLocalizerEvent where titleLabel gets the TMP one.
    /// </summary>
    public Text hintLabel;

    /// <summary>The project's locales (Localization Settings), by culture code, in their order.</summary>
    public static readonly string[] LocaleCodes = { "en", "zh-TW", "zh", "ja" };

    /// <summary>The fonts each language maps to; Japanese has none, so it keeps the font in place.</summary>
    private static readonly (string language, string font)[] FontNames =
    {
        ("en", "NotoSans"), ("zh-TW", "NotoSansTC"), ("zh", "NotoSansSC"),
    };

    /// <summary>
    /// The display's modes (ascending, as Unity lists them), the locales with one string table, the font
    /// mappings, two localized texts and the settings menu, built as the scene lays it out.
    /// </summary>
    partial void BuildSettings()
    {
        // Twelve modes; 1920x1080 is listed twice, at 60 and at 144 Hz, so two entries share a
        // size and differ only in refresh rate.
        Screen.resolutions = new[]
        {
            new Resolution(800, 600), new Resolution(1024, 640), new Resolution(1024, 768), new Resolution(1280, 720),
            new Resolution(1280, 800), new Resolution(1366, 768), new Resolution(1600, 900), new Resolution(1680, 1050),
            new Resolution(1920, 1080, 60), new Resolution(1920, 1080, 144), new Resolution(1920, 1200), new Resolution(2560, 1440),
        };
        // The monitor runs the 144 Hz 1920x1080 mode while the window is 1600x900 and windowed, so
        // current resolution and window size differ from the start.
        Screen.currentResolution = new Resolution(1920, 1080, 144);
        Screen.width = 1600;
        Screen.height = 900;
        Screen.fullScreenMode = FullScreenMode.Windowed;

        foreach (string code in LocaleCodes)
        {
            LocalizationSettings.AvailableLocales.AddLocale(Locale.CreateLocale(code));
        }
        settingsTable = LoadAsset<StringTable>("SettingsStringTable.json");

        // With no dialog data the fonts are still registered as assets, for example "NotoSansTC"
        // and "NotoSansTC SDF" for zh-TW; only the mapping step is skipped.
        DialogDataSetting dialog = GameData.dialogDataSetting;
        foreach (var (language, fontName) in FontNames)
        {
            var font = new Font { name = fontName };
            var tmpFont = ScriptableObject.CreateInstance<TMP_FontAsset>();
            tmpFont.name = fontName + " SDF";
            UnityHost.Assets[font.name] = font;
            UnityHost.Assets[tmpFont.name] = tmpFont;
            if (dialog == null)
            {
                continue;
            }
            // An existing mapping for the language is reused and its font replaced, so running
            // this twice adds no duplicate entries.
            LanguageFontMapping fontMapping = dialog.FontMappings.Find(m => m.language == language);
            if (fontMapping == null)
            {
                dialog.FontMappings.Add(fontMapping = new LanguageFontMapping { language = language });
            }
            fontMapping.font = font;
            LanguageTMPFontMapping tmpMapping = dialog.TMPMappings.Find(m => m.language == language);
            if (tmpMapping == null)
            {
                dialog.TMPMappings.Add(tmpMapping = new LanguageTMPFontMapping { language = language });
            }
            tmpMapping.font = tmpFont;
        }

        titleLabel = MakeUI("TitleLabel", canvas.transform, 400, 60).AddComponent<TextMeshProUGUI>();
        titleLabel.text = "Settings";
        titleLabel.gameObject.AddComponent<TMPFontLocalizerEvent>();
        hintLabel = MakeUI("HintLabel", canvas.transform, 400, 30).AddComponent<Text>();
        hintLabel.text = "Press B to go back";
        hintLabel.gameObject.AddComponent<TextFontLocalizerEvent>();

        closedNeedToOpen = MakeUI("ClosedNeedToOpen", canvas.transform, 400, 300);
        closedNeedToOpen.SetActive(false);

        // The menu stays inactive while its fields are filled, so Unity holds back its Awake and
        // Start until it is activated below.
        GameObject menuObject = MakeUI("SettingMenu", canvas.transform, 1200, 800);
        menuObject.SetActive(false);
        settingMenu = menuObject.AddComponent<SettingMenu>();
        Transform menu = menuObject.transform;
        settingMenu.languageDropdown = MakeDropdown("LanguageDropdown", menu);
        settingMenu.resolutionDropdown = MakeDropdown("ResolutionDropdown", menu);
        // Defaults: fullscreen on, 60 FPS chosen, every volume slider at 1 and vibration on, all
        // set without firing listeners.
        settingMenu.fullscreenTogger = MakeToggle("FullscreenToggle", menu, true);
        settingMenu.FPS30Togger = MakeToggle("FPS30Toggle", menu, false);
        settingMenu.FPS60Togger = MakeToggle("FPS60Toggle", menu, true);
        settingMenu.FPS120Togger = MakeToggle("FPS120Toggle", menu, false);
        settingMenu.Slider_All = MakeSlider("SliderAll", menu);
        settingMenu.Slider_Game = MakeSlider("SliderGame", menu);
        settingMenu.Slider_Effect = MakeSlider("SliderEffect", menu);
        settingMenu.Slider_Voice = MakeSlider("SliderVoice", menu);
        settingMenu.JoystickVibrationTogger = MakeToggle("VibrationToggle", menu, true);
        settingMenu.btnClose = MakeUI("SettingClose", menu, 80, 80).AddComponent<Button>();
        settingMenu.ClosedNeedToOpen = closedNeedToOpen;
        // Each path is looked up in the loaded banks; an unknown one logs an error and leaves a
        // null GUID in the reference.
        settingMenu.soundEffectCheck = RuntimeManager.PathToEventReference("event:/UI/EffectCheck");
        settingMenu.soundVoiceCheck = RuntimeManager.PathToEventReference("event:/UI/VoiceCheck");
        settingMenu.soundOpen = RuntimeManager.PathToEventReference("event:/UI/Open");
        settingMenu.soundClose = RuntimeManager.PathToEventReference("event:/UI/Close");

        // One group for the three FPS toggles, so turning one on turns the others off.
        ToggleGroup fpsGroup = menuObject.AddComponent<ToggleGroup>();
        settingMenu.FPS30Togger.group = settingMenu.FPS60Togger.group = settingMenu.FPS120Togger.group = fpsGroup;

        // Open as the scene starts, so its Start applies the saved settings on the first frame, then
        // closed until opened. Start finds the list of control sounds again, since those are added to
        // the controls after this part.
        menuObject.SetActive(true);
        Set(settingMenu, "soundEffectsBases", null);
        // Started on the menu while it is active, as Unity will not start a coroutine on an
        // inactive object.
        settingMenu.StartCoroutine(CloseAfterFirstFrame(menuObject));
    }

    /// <summary>
    /// Waits one frame, then hides the menu; hiding stops coroutines on that object, which costs
    /// nothing here as it is the last step.
    /// </summary>
    private static IEnumerator CloseAfterFirstFrame(GameObject menu)
    {
        yield return null;
        menu.SetActive(false);
    }

    private static TMP_Dropdown MakeDropdown(string name, Transform parent)
    {
        TMP_Dropdown dropdown = MakeUI(name, parent, 400, 40).AddComponent<TMP_Dropdown>();
        dropdown.captionText = MakeUI(name + "Label", dropdown.transform, 360, 40).AddComponent<TextMeshProUGUI>();
        return dropdown;
    }

    /// <summary>
    /// SetIsOnWithoutNotify leaves onValueChanged silent, so setting the default starts no
    /// listener.
    /// </summary>
    private static Toggle MakeToggle(string name, Transform parent, bool isOn)
    {
        Toggle toggle = MakeUI(name, parent, 40, 40).AddComponent<Toggle>();
        toggle.SetIsOnWithoutNotify(isOn);
        return toggle;
    }

    /// <summary>
    /// A new Slider spans 0 to 1, so 1 is the top of its range.
    /// </summary>
    private static Slider MakeSlider(string name, Transform parent)
    {
        Slider slider = MakeUI(name, parent, 400, 20).AddComponent<Slider>();
        slider.SetValueWithoutNotify(1f);
        return slider;
    }
}
