/*
 * Drives the settings menu through its own controls and checks what each change does to screen
 * mode, frame rate, FMOD buses, saved preferences, locale and fonts. Each test starts the game in
 * new data folders through TestScene. It then opens the menu by running the PlayMaker open action
 * as a one-state FSM. The input helpers below each advance one frame after acting, so the menu's
 * handlers have run before an assert reads the result. TestScene.Restart reuses the same folders,
 * so a second run shows which values were loaded back.
 */
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 17 and 25, and DialogDataSetting.createMappings of job 21: the settings menu and languages.</summary>
public class SettingsTests
{
    private static GameObject Obj(string name) => UnityHost.FindAny(name);
    private static T Get<T>(string name) => Obj(name).GetComponent<T>();
    /// <summary>
    /// Counts the entries of FmodHost.Playing equal to the path: 1 means exactly one instance is
    /// sounding, and a check sound that stacked would read 2.
    /// </summary>
    private static int Playing(string path) => FmodHost.Playing.Count(p => p == path);

    private static float Bus(string path)
    {
        // The FMOD result code of getVolume is discarded; only the out value is returned.
        RuntimeManager.GetBus(path).getVolume(out float volume);
        return volume;
    }

    /// <summary>Runs PlayMakerOpenSettingMenu as an FSM state, as PlayMaker does.</summary>
    private static void OpenMenu()
    {
        var action = new PlayMakerOpenSettingMenu();
        var fsm = new GameObject("SettingsTestFsm").AddComponent<PlayMakerFSM>();
        // One state is enough, because the FSM enters it and runs the action when the next frame
        // starts.
        fsm.Fsm = new Fsm { States = { new FsmState("Open", action) } };
        UnityHost.Frame();
        // Finished fails the test if the action has not ended within that one frame.
        Assert.True(action.Finished);
    }

    /// <summary>
    /// Returns the scene with the menu already shown, so tests can reach parts such as settingMenu
    /// or titleLabel.
    /// </summary>
    private static GameScene Open()
    {
        GameScene scene = TestScene.Start();
        OpenMenu();
        return scene;
    }

    private static void Click(string name)
    {
        Pointer.Click(Obj(name));
        UnityHost.Frame();
    }

    private static void Press(string element)
    {
        RewiredHost.Press(element);
        UnityHost.Frame();
    }

    /// <summary>
    /// Setting value or isOn from code raises the control's change event just as a player's change
    /// would, and the menu reacts to that event.
    /// </summary>
    private static void SetDropdown(string name, int value) { Get<TMP_Dropdown>(name).value = value; UnityHost.Frame(); }
    private static void SetToggle(string name, bool value) { Get<Toggle>(name).isOn = value; UnityHost.Frame(); }
    private static void SetSlider(string name, float value) { Get<Slider>(name).value = value; UnityHost.Frame(); }

    [Fact]
    public void OpeningSelectsLanguageAndFirstStartGoesFullscreenOverFilteredModes()
    {
        GameScene scene = TestScene.Start();
        Assert.False(Obj("SettingMenu").activeSelf);
        OpenMenu();

        Assert.True(Obj("SettingMenu").activeSelf);
        // The language dropdown gets the first focus for keyboard and gamepad navigation.
        Assert.Same(Obj("LanguageDropdown"), EventSystem.current.currentSelectedGameObject);
        var modes = Get<TMP_Dropdown>("ResolutionDropdown").options.Select(o => o.text);
        // The list has six entries, largest first, and the saved resolution preference is an index
        // into this order.
        Assert.Equal(new[] { "2560 x 1440", "1920 x 1200", "1920 x 1080", "1680 x 1050", "1600 x 900", "1280 x 800" }, modes);
        // Windowed 1600x900 before; now fullscreen at the display's own mode, whose index is saved.
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));
        // Index 2 is 1920 x 1080 in the list above; a default of -1 makes an unsaved key fail the
        // check.
        Assert.Equal(2, PlayerPrefs.GetInt(SaveManager.Setting_ResolutionPreferenceName, -1));
        Assert.Equal(1, PlayerPrefs.GetInt(SaveManager.Setting_FullscreenPreferenceName, -1));
        Assert.Equal("1920 x 1080", Get<TextMeshProUGUI>("ResolutionDropdownLabel").text);
    }

    [Fact]
    public void ResolutionFullscreenAndFrameRateApplyAndSave()
    {
        GameScene scene = Open();
        // Index 4 is 1600 x 900, applied at once and saved as the index, not as the size.
        SetDropdown("ResolutionDropdown", 4);
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        Assert.Equal(4, PlayerPrefs.GetInt(SaveManager.Setting_ResolutionPreferenceName));
        // Picking a resolution plays the UI open sound exactly once.
        Assert.Equal(1, Playing("event:/UI/Open"));

        // The dropdown clamps to its last entry, and so does the menu when called past the end.
        SetDropdown("ResolutionDropdown", 9);
        // Asking for 9 leaves the value at 5, the last of six entries.
        Assert.Equal(5, Get<TMP_Dropdown>("ResolutionDropdown").value);
        // Going back to 0 first means the next change of size can only come from SetResolution.
        SetDropdown("ResolutionDropdown", 0);
        scene.settingMenu.SetResolution(9);
        // SetResolution(9) lands on index 5, 1280 x 800.
        Assert.Equal((1280, 800), (Screen.width, Screen.height));

        // The display loses modes while windowed; fullscreen still switches and saves.
        Screen.resolutions = Screen.resolutions.Skip(10).ToArray();
        Click("FullscreenToggle");
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(0, PlayerPrefs.GetInt(SaveManager.Setting_FullscreenPreferenceName));
        // Turning fullscreen off plays the close sound and saves 0.
        Assert.Equal(1, Playing("event:/UI/Close"));
        Click("FullscreenToggle");
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        Assert.Equal(1, PlayerPrefs.GetInt(SaveManager.Setting_FullscreenPreferenceName));

        // vSync is set to 1 first, so the next check proves that picking a frame rate turns vSync
        // off.
        QualitySettings.vSyncCount = 1;
        SetToggle("FPS120Toggle", true);
        Assert.Equal((120, 0, 120), (Application.targetFrameRate, QualitySettings.vSyncCount, GameData.FPS));
        Assert.Equal(120, PlayerPrefs.GetInt(SaveManager.Setting_FPSPreferenceName));
        SetToggle("FPS30Toggle", true);
        Assert.Equal(30, Application.targetFrameRate);
        // The frame-rate toggles act as one group: turning on 30 turns off 60 and 120.
        Assert.Equal(new[] { true, false, false }, new[] { "FPS30Toggle", "FPS60Toggle", "FPS120Toggle" }.Select(t => Get<Toggle>(t).isOn));
    }

    [Fact]
    public void SlidersSetTheirBusesAndCheckSoundsDoNotStack()
    {
        Open();
        // Each slider maps to one FMOD bus and one PlayerPrefs key, and 0.4 must reach both,
        // compared to three decimal places.
        var sliders = new (string name, string bus, string key)[]
        {
            ("SliderAll", "bus:/", SaveManager.Volume_AllVolumeName), ("SliderGame", "bus:/BGM", SaveManager.Volume_GameVolumeName),
            ("SliderEffect", "bus:/Effect/Other", SaveManager.Volume_EffectVolumeName), ("SliderVoice", "bus:/Effect/Voice", SaveManager.Volume_VoiceVolumeName),
        };
        foreach (var (name, bus, key) in sliders)
        {
            SetSlider(name, 0.4f);
            Assert.Equal(0.4f, Bus(bus), 3);
            Assert.Equal(0.4f, PlayerPrefs.GetFloat(key), 3);
        }
        // The master slider's value is also kept in the static SettingMenu.Volume_All.
        Assert.Equal(0.4f, SettingMenu.Volume_All, 3);
        // Moving the effect slider and the voice slider each started one check sound.
        Assert.Equal(1, Playing("event:/UI/EffectCheck"));
        Assert.Equal(1, Playing("event:/UI/VoiceCheck"));

        SetSlider("SliderEffect", 0.3f);
        // A second move while the effect check sound still plays starts no new one.
        Assert.Equal(1, Playing("event:/UI/EffectCheck"));
        UnityHost.Run(0.6f);
        // After 0.6 seconds of game time the check sound has ended, so the next move starts it
        // again.
        Assert.Equal(0, Playing("event:/UI/EffectCheck"));
        SetSlider("SliderEffect", 0.2f);
        Assert.Equal(1, Playing("event:/UI/EffectCheck"));
    }

    [Fact]
    public void VibrationAndOtherValuesComeBackInTheNextRun()
    {
        Open();
        SetToggle("VibrationToggle", false);
        Assert.False(GameData.JoystickVibration);
        // Vibration is saved through ES3, not PlayerPrefs; loading with a default of true shows
        // that false was written.
        Assert.False(ES3.Load(SaveManager.Setting_JoystickVibrationPreferenceName, true));
        // Switching vibration off plays the close sound once.
        Assert.Equal(1, Playing("event:/UI/Close"));
        SetSlider("SliderGame", 0.25f);
        SetToggle("FPS30Toggle", true);
        // Index 2 is the locale with code zh.
        SetDropdown("LanguageDropdown", 2);

        // The next start applies them before the menu is opened.
        TestScene.Restart();
        // Restart keeps the data folders, so the values saved above are what this run loads, and
        // they take effect while the menu is still hidden.
        Assert.False(Obj("SettingMenu").activeSelf);
        Assert.Equal("zh", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.False(GameData.JoystickVibration);
        Assert.Equal(0.25f, Bus("bus:/BGM"), 3);
        Assert.Equal(30, Application.targetFrameRate);
        OpenMenu();
        // Opening the menu then shows the restored values in its controls.
        Assert.False(Get<Toggle>("VibrationToggle").isOn);
        Assert.Equal(0.25f, Get<Slider>("SliderGame").value, 3);
        Assert.Equal(new[] { true, false }, new[] { "FPS30Toggle", "FPS60Toggle" }.Select(t => Get<Toggle>(t).isOn));
        Assert.Equal(2, Get<TMP_Dropdown>("LanguageDropdown").value);
        // Restoring values made no sound; switching vibration on makes none either.
        Assert.Equal(0, Playing("event:/UI/Close"));
        SetToggle("VibrationToggle", true);
        Assert.Equal(0, Playing("event:/UI/Close"));
        // Loading with a default of false shows that true was saved.
        Assert.True(ES3.Load(SaveManager.Setting_JoystickVibrationPreferenceName, false));
    }

    [Fact]
    public void LanguageDropdownSetsLocaleAndFontsFollow()
    {
        GameScene scene = Open();
        var dropdown = Get<TMP_Dropdown>("LanguageDropdown");
        // Four locales in this order; the dropdown index is the position in this list.
        Assert.Equal(new[] { "English", "繁體中文", "简体中文", "日本語" }, dropdown.options.Select(o => o.text));
        Assert.True(dropdown.interactable);
        Assert.Equal("NotoSans SDF", scene.titleLabel.font.name);
        // The title and hint labels use separate font assets, told apart here by name.
        Assert.Equal("NotoSans", scene.hintLabel.font.name);

        var changes = new List<string>();
        // Records each locale change, so a dropdown that set the locale again while following
        // would show up as a third entry.
        LocalizationSettings.SelectedLocaleChanged += l => changes.Add(l.Identifier.Code);
        SetDropdown("LanguageDropdown", 1);
        Assert.Equal("zh-TW", LocalizationSettings.SelectedLocale.Identifier.Code);
        Assert.Equal("NotoSansTC SDF", scene.titleLabel.font.name);
        Assert.Equal("NotoSansTC", scene.hintLabel.font.name);

        // Changed elsewhere: the dropdown follows without selecting again; no font mapping keeps the fonts.
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("ja");
        // ja is index 3, so the dropdown followed a locale set from outside the menu.
        Assert.Equal(3, dropdown.value);
        // Only two changes: updating the dropdown value did not raise another.
        Assert.Equal(new[] { "zh-TW", "ja" }, changes);
        Assert.Equal("NotoSansTC SDF", scene.titleLabel.font.name);
        Assert.Equal("NotoSansTC", scene.hintLabel.font.name);

        // After a scene reload the destroyed menu no longer follows.
        Host.Run("fsm PlayMakerSceneLoader sceneIndex=0");
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("en");
        // The kept reference still reads 3 after the switch to en.
        Assert.Equal(3, dropdown.value);
    }

    [Fact]
    public void CloseHidesAndCancelFoldsAnOpenDropdownFirst()
    {
        Open();
        Click("SettingClose");
        Assert.False(Obj("SettingMenu").activeSelf);
        // Closing shows ClosedNeedToOpen and clears the selection, so no hidden control keeps
        // focus.
        Assert.True(Obj("ClosedNeedToOpen").activeSelf);
        Assert.Null(EventSystem.current.currentSelectedGameObject);

        OpenMenu();
        Click("ResolutionDropdown");
        Assert.True(Get<TMP_Dropdown>("ResolutionDropdown").IsExpanded);
        // The first Escape only folds the open list, and the menu stays open until a second
        // Escape.
        Press("Keyboard/Escape");
        Assert.False(Get<TMP_Dropdown>("ResolutionDropdown").IsExpanded);
        Assert.True(Obj("SettingMenu").activeSelf);
        Press("Keyboard/Escape");
        Assert.False(Obj("SettingMenu").activeSelf);
    }

    [Fact]
    public void TableLookupAndMappingsPerLocale()
    {
        GameScene scene = TestScene.Start();
        // The Vibration key resolves to its English text in the settings table.
        Assert.Equal("Controller vibration", LocalizationManager.GetLocalizedString(scene.settingsTable, "Vibration"));
        // A key absent from the table is expected to throw NullReferenceException.
        Assert.Throws<System.NullReferenceException>(() => LocalizationManager.GetLocalizedString(scene.settingsTable, "Missing"));

        var setting = ScriptableObject.CreateInstance<DialogDataSetting>();
        var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        setting.TMPMappings.Add(new LanguageTMPFontMapping { language = "en", font = font });
        setting.TMPMappings.Add(new LanguageTMPFontMapping { language = "fr" });
        // createMappings keeps existing entries, both en with its font and fr with none, and
        // appends each game locale code that has no entry, which gives five.
        setting.createMappings();
        Assert.Equal(new[] { "en", "fr", "zh-TW", "zh", "ja" }, setting.TMPMappings.Select(m => m.language));
        Assert.Same(font, setting.TMPMappings[0].font);
        // FontMappings holds one entry per GameScene.LocaleCodes value, in that order.
        Assert.Equal(GameScene.LocaleCodes, setting.FontMappings.Select(m => m.language));
        // A second call adds nothing, since every code now has an entry.
        setting.createMappings();
        Assert.Equal(5, setting.TMPMappings.Count);
    }
}
