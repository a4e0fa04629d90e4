/*
 * Sets up input. A Rewired InputManager is filled from ControllerMaps.json, a ControllerManager
 * gets one glyph set per GlyphElements entry with blank placeholder sprites, and a menu button
 * gets its own prompt. BuildControllerPrompts then finds the settings and dialogue panels by name,
 * adds prompts to them and wires menuButton to SettingMenu.OnSetting(true), so it needs
 * BuildController to have run first. Each prompt is a JoystickImageByActionContorller that names
 * an action and a category and shows a glyph image over a text label.
 */
using System.Collections.Generic;
using System.IO;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    public ControllerManager controllerManager;
    /// <summary>A button that the "Menu" action clicks (ControllerButton), opening the settings menu.</summary>
    public Button menuButton;
    public JoystickImageByActionContorller menuPrompt;
    public JoystickImageByActionContorller settingCancelPrompt;
    public JoystickImageByActionContorller dialogueNextPrompt;

    /// <summary>The elements each glyph set has art for (placeholders named "set/element").</summary>
    private static readonly Dictionary<string, string[]> GlyphElements = new Dictionary<string, string[]>
    {
        { "Keyboard", new[] { "Enter", "Escape", "RightArrow", "LeftArrow", "LeftControl", "Space", "Tab" } },
        { "Mouse", new[] { "LeftButton", "RightButton", "MiddleButton" } },
        { "Xbox", new[] { "South", "East", "West", "North", "Start", "Select", "RightShoulder", "LeftStickX" } },
        { "PlayStation", new[] { "South", "East", "West", "North", "Start", "Select", "RightShoulder", "LeftStickX" } },
    };

    /// <summary>Rewired's input manager with the default maps, and the ControllerManager with its glyphs.</summary>
    partial void BuildController()
    {
        GameObject rewired = Make("Rewired Input Manager");
        rewired.SetActive(false);
        var inputManager = rewired.AddComponent<InputManager>();
        // The JSON overwrites the serialized fields of the InputManager already added while its
        // object is inactive, so its Awake sees the loaded maps at SetActive(true).
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(DataFolder, "ControllerMaps.json")), inputManager);
        rewired.SetActive(true);

        GameObject manager = Make("ControllerManager");
        manager.SetActive(false);
        controllerManager = manager.AddComponent<ControllerManager>();
        foreach (var pair in GlyphElements)
        {
            // The kind is taken from the key: Keyboard and Mouse are their own controller types
            // and any other key is a joystick. The brand is PlayStation only for that key and Xbox
            // otherwise, so the keyboard and mouse sets also carry Xbox.
            bool keyboard = pair.Key == "Keyboard", mouse = pair.Key == "Mouse";
            var set = new ControllerManager.GlyphSet
            {
                controllerType = keyboard ? ControllerType.Keyboard : mouse ? ControllerType.Mouse : ControllerType.Joystick,
                brand = pair.Key == "PlayStation" ? JoystickBrand.PlayStation : JoystickBrand.Xbox,
            };
            foreach (string element in pair.Value)
            {
                // The placeholder is named set/element, e.g. Xbox/South; Xbox and PlayStation
                // share element names, so only the prefix keeps their sprites apart.
                set.glyphs.Add(new ControllerManager.Glyph { element = element, sprite = BlankSprite(pair.Key + "/" + element) });
            }
            controllerManager.glyphSets.Add(set);
        }
        manager.SetActive(true);

        GameObject button = MakeUI("MenuButton", canvas.transform, 160, 40, typeof(Image), typeof(Button));
        menuButton = button.GetComponent<Button>();
        // The action that clicks this button; the prompt below names the same action in the
        // Default category with isMouse false.
        button.AddComponent<ControllerButton>().antionsName = "Menu";
        menuPrompt = MakePrompt("MenuPrompt", button.transform, ControllerDataCategory.Default, "Menu", false);
    }

    /// <summary>Prompts in the settings and dialogue panels (skipped when a panel is missing); the menu button opens the settings.</summary>
    partial void BuildControllerPrompts()
    {
        // Found by name, so the panels must be built before this runs; a missing panel leaves its
        // prompt field null.
        GameObject settings = StandIn.UnityHost.FindAny("SettingMenu");
        if (settings != null)
        {
            settingCancelPrompt = MakePrompt("SettingCancelPrompt", settings.transform, ControllerDataCategory.UI, "UICancel", false);
        }
        GameObject dialogue = StandIn.UnityHost.FindAny("DialoguePanel");
        if (dialogue != null)
        {
            dialogueNextPrompt = MakePrompt("DialogueNextPrompt", dialogue.transform, ControllerDataCategory.UI, "UISubmit", true);
        }
        // The lambda captures the SettingMenu found here, and each click calls OnSetting(true) on
        // that same instance.
        if (settings != null)
        {
            SettingMenu menu = settings.GetComponent<SettingMenu>();
            menuButton.onClick.AddListener(() => menu.OnSetting(true));
        }
    }

    /// <summary>A prompt: a canvas group with the glyph image and a label below it.</summary>
    private static JoystickImageByActionContorller MakePrompt(string name, Transform parent, ControllerDataCategory category, string action, bool isMouse)
    {
        GameObject prompt = MakeUI(name, parent, 48, 48, typeof(CanvasGroup));
        // The prompt is inactive while its children and component are added, so the controller
        // wakes only after category, action, canvas group and images are set. Restoring wasActive
        // keeps whatever state MakeUI left rather than forcing it on.
        bool wasActive = prompt.activeSelf;
        prompt.SetActive(false);
        GameObject glyph = MakeUI(name + "Glyph", prompt.transform, 48, 48, typeof(Image));
        MakeUI(name + "Label", prompt.transform, 120, 24, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>().text = action;
        var icon = prompt.AddComponent<JoystickImageByActionContorller>();
        icon.category = category;
        icon.antionsName = action;
        icon.isMouse = isMouse;
        icon.canvasGroup = prompt.GetComponent<CanvasGroup>();
        icon.canvasGroup.alpha = 0.8f;
        icon.objImage = glyph;
        icon.image = glyph.GetComponent<Image>();
        prompt.SetActive(wasActive);
        return icon;
    }
}
