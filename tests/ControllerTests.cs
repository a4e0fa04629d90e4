/*
 * Drives the controller layer with text commands sent through Host.Run, such as hold, release,
 * press, pad, wait, frames and fsm. It then checks the outcome in Rewired's player maps, in
 * ControllerManager's glyph lookup and in scene objects. Every test starts from TestScene.Start.
 * Two tests call TestScene.Restart to check which bindings carry over to the next run. The helpers
 * read a prompt's current sprite name, the first element map bound to an action within one
 * category, and a glyph name from ControllerManager.
 */
using System.Linq;
using Rewired;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Job 26: held actions click buttons, glyph prompts, bindings saved, loaded, reset and swapped, vibration.</summary>
public class ControllerTests
{
    /// <summary>
    /// Shortens the command calls below; each string is one whole command line with its arguments.
    /// </summary>
    private static void Do(string line) => Host.Run(line);

    /// <summary>
    /// Returns null rather than throwing when the prompt has no sprite, so the name can be compared
    /// directly with an expected glyph name.
    /// </summary>
    private static string Glyph(JoystickImageByActionContorller prompt) => prompt.image.sprite == null ? null : prompt.image.sprite.name;

    /// <summary>
    /// Takes the first binding of the action in the map for that controller type and category.
    /// First throws if the action has no binding there, so callers rely on the scene's maps binding
    /// UISubmit for both keyboard and joystick.
    /// </summary>
    private static ActionElementMap Binding(ControllerType type, string category, string action) =>
        ControllerManager.player.controllers.maps.GetMap(type, category).GetElementMapsWithAction(action).First();

    /// <summary>
    /// The null-conditional gives null when no sprite matches, which the lookup test asserts for an
    /// unbound category or controller type. The range defaults to the full axis, and the last
    /// argument is always false here.
    /// </summary>
    private static string SpriteName(ControllerDataCategory category, ControllerType type, string action, AxisRange range = AxisRange.Full) =>
        ControllerManager.Instance.GetSpriteByAction(category, type, action, range, false)?.name;

    [Fact]
    public void HoldingTheBoundElementClicksTheButtonEveryFrame()
    {
        GameScene scene = TestScene.Start();
        int clicks = 0;
        scene.menuButton.onClick.AddListener(() => clicks++);

        // Holding Tab keeps the bound menu action down, and the button is clicked on each frame of
        // the hold, so the count rises only while the key stays held.
        Do("hold Keyboard/Tab");
        Do("frames 3");
        Assert.Equal(5, clicks);
        Assert.True(scene.settingMenu.gameObject.activeSelf);
        Do("release Keyboard/Tab");
        Do("frames 2");
        // Two frames after release the count is unchanged, so the clicks stop with the hold.
        Assert.Equal(5, clicks);
        // Escape is the UI cancel key, not the menu key, so pressing it adds no click even while
        // the setting menu is open.
        Do("press Keyboard/Escape");
        Assert.Equal(5, clicks);
    }

    [Fact]
    public void PromptShowsTheBoundGlyphOfTheDeviceInUseHidesWhenUnboundAndLightsWhileHeld()
    {
        GameScene scene = TestScene.Start();
        JoystickImageByActionContorller prompt = scene.menuPrompt;
        TextMeshProUGUI label = prompt.GetComponentInChildren<TextMeshProUGUI>();
        // Each glyph check waits 0.3 s first, so a change of device or binding is only expected to
        // show after that delay.
        Do("wait 0.3");
        Assert.Equal("Keyboard/Tab", Glyph(prompt));
        Assert.True(prompt.objImage.activeSelf && label.enabled);

        // Adding a pad and pressing one of its buttons switches the active device to joystick, and
        // the prompt then shows that brand's Start glyph.
        Do("pad Xbox Wireless Controller");
        Do("press Joystick/South");
        Do("wait 0.3");
        Assert.True(GameData.isUsingJoystick && !GameData.isUsingKeyboard);
        Assert.Equal("Xbox/Start", Glyph(prompt));
        // A second pad of another brand, once pressed, changes the detected brand and the prompt's
        // glyph set with it.
        Do("pad DualSense Wireless Controller");
        Do("press Joystick/South");
        Do("wait 0.3");
        Assert.Equal(JoystickBrand.PlayStation, GameData.joystickBrand);
        Assert.Equal("PlayStation/Start", Glyph(prompt));

        // The prompt rests at alpha 0.8, goes to full alpha while its action's button is held, and
        // drops back to 0.8 after release.
        Assert.Equal(0.8f, prompt.canvasGroup.alpha, 3);
        Do("hold Joystick/Start");
        Do("frames 3");
        Assert.Equal(1f, prompt.canvasGroup.alpha, 3);
        Do("release Joystick/Start");
        Do("frames 3");
        Assert.Equal(0.8f, prompt.canvasGroup.alpha, 3);

        // Removing every joystick button map for Menu leaves the pad with no binding, so the
        // prompt hides its image and label instead of keeping the old glyph.
        ControllerManager.player.controllers.maps.GetMap(ControllerType.Joystick, "Default").buttonMaps.RemoveAll(m => m.actionName == "Menu");
        Do("wait 0.3");
        Assert.False(prompt.objImage.activeSelf || label.enabled);
        // A keyboard press switches back to the keyboard, whose Tab binding still exists, so the
        // prompt reappears.
        Do("press Keyboard/Enter");
        Do("wait 0.3");
        Assert.Equal("Keyboard/Tab", Glyph(prompt));
        Assert.True(prompt.objImage.activeSelf && label.enabled);
    }

    [Fact]
    public void GlyphLookupFollowsCategoryAxisSideAndBrand()
    {
        TestScene.Start();
        // The same action is found in the UI category but not in Default, and the mouse has no
        // Menu binding, so a lookup needs the right category and controller type together.
        Assert.Equal("Keyboard/Escape", SpriteName(ControllerDataCategory.UI, ControllerType.Keyboard, "UICancel"));
        Assert.Null(SpriteName(ControllerDataCategory.Default, ControllerType.Keyboard, "UICancel"));
        Assert.Null(SpriteName(ControllerDataCategory.Default, ControllerType.Mouse, "Menu"));
        // Asking for the negative side of the horizontal axis returns the key bound to that side
        // only.
        Assert.Equal("Keyboard/LeftArrow", SpriteName(ControllerDataCategory.UI, ControllerType.Keyboard, "UIHorizontal", AxisRange.Negative));
        // A whole-axis binding serves either side; an unknown pad uses the first pad glyph set.
        Do("pad Generic USB Gamepad");
        // Pressing the stick's positive side records input from the unnamed pad and turns
        // UIHorizontal on; the brand and button checks below depend on both.
        Do("press Joystick/LeftStickX+");
        Assert.Equal(JoystickBrand.Other, GameData.joystickBrand);
        Assert.True(ControllerManager.player.GetButton("UIHorizontal"));
        Assert.Equal("Xbox/LeftStickX", SpriteName(ControllerDataCategory.UI, ControllerType.Joystick, "UIHorizontal", AxisRange.Positive));
        // GetBrand maps a device name to a brand by itself, with no pad of that name connected.
        Assert.Equal(JoystickBrand.Switch, ControllerManager.GetBrand("Pro Controller"));
    }

    [Fact]
    public void SwapMakesSouthCancelAndEastSubmitAndThePromptsFollow()
    {
        GameScene scene = TestScene.Start();
        Do("pad Xbox Controller");
        // Running the swap action exchanges the two pad buttons between UISubmit and UICancel,
        // while the keyboard's submit key stays as it was.
        Do("fsm PlayMakerRewiredSwapConfirmCancel");
        Do("press Joystick/South");
        Assert.True(ControllerManager.player.GetButton("UICancel"));
        Assert.False(ControllerManager.player.GetButton("UISubmit"));
        Do("press Joystick/East");
        Assert.True(ControllerManager.player.GetButton("UISubmit"));
        Assert.Equal("Keyboard/Enter", SpriteName(ControllerDataCategory.UI, ControllerType.Keyboard, "UISubmit"));

        // Opening the setting menu shows its cancel prompt, which after the swap reads the South
        // glyph.
        scene.settingMenu.OnSetting(true);
        Do("wait 0.3");
        Assert.Equal("Xbox/South", Glyph(scene.settingCancelPrompt));
        // Cancel acts on the first frame it is held only, so holding South closes the menu once.
        Do("hold Joystick/South");
        Assert.False(scene.settingMenu.gameObject.activeSelf);
        Do("frames 2");
        Assert.False(ControllerManager.player.GetButtonDown("UICancel"));

        // Running the swap action a second time exchanges the buttons back, so South is again
        // bound to UISubmit.
        Do("fsm PlayMakerRewiredSwapConfirmCancel");
        Assert.Equal("Xbox/South", SpriteName(ControllerDataCategory.UI, ControllerType.Joystick, "UISubmit"));
    }

    [Fact]
    public void SavedBindingsComeBackOnLoadAndOnTheNextRun()
    {
        TestScene.Start();
        // Saving first stores the default bindings. The change that follows takes effect at once
        // but is not saved.
        Do("fsm PlayMakerRewiredSave");
        Binding(ControllerType.Keyboard, "UI", "UISubmit").elementIdentifierName = "Space";
        Do("press Keyboard/Space");
        Assert.True(ControllerManager.player.GetButton("UISubmit"));

        // Loading restores the saved map and discards the unsaved change.
        Do("fsm PlayMakerRewiredLoad");
        Do("press Keyboard/Space");
        Assert.False(ControllerManager.player.GetButton("UISubmit"));
        Do("press Keyboard/Enter");
        Assert.True(ControllerManager.player.GetButton("UISubmit"));

        // This time the change is saved before Restart, so the next run loads it.
        Binding(ControllerType.Keyboard, "UI", "UISubmit").elementIdentifierName = "Space";
        Do("fsm PlayMakerRewiredSave");
        TestScene.Restart();
        Assert.Equal("Space", Binding(ControllerType.Keyboard, "UI", "UISubmit").elementIdentifierName);
    }

    [Fact]
    public void ResetRestoresOneControllerTypeAndSavesIt()
    {
        TestScene.Start();
        Binding(ControllerType.Keyboard, "UI", "UISubmit").elementIdentifierName = "Space";
        Binding(ControllerType.Joystick, "UI", "UISubmit").elementIdentifierName = "North";
        // Reset takes a controller type and restores only that type's defaults, leaving the
        // joystick change in place.
        Do("fsm PlayMakerRewiredResetUseData controller=Keyboard");
        Assert.Equal("Enter", Binding(ControllerType.Keyboard, "UI", "UISubmit").elementIdentifierName);
        Assert.Equal("North", Binding(ControllerType.Joystick, "UI", "UISubmit").elementIdentifierName);

        // Both values survive Restart, so the save made by the reset writes the whole map,
        // including the untouched joystick change.
        TestScene.Restart();
        Assert.Equal("Enter", Binding(ControllerType.Keyboard, "UI", "UISubmit").elementIdentifierName);
        Assert.Equal("North", Binding(ControllerType.Joystick, "UI", "UISubmit").elementIdentifierName);
    }

    [Fact]
    public void VibrationReachesThePadForItsDurationOnlyWhileTheSettingIsOn()
    {
        TestScene.Start();
        Do("fsm PlayMakerVibration");
        Do("pad Xbox Controller");
        Joystick pad = ReInput.controllers.Joysticks.Single();
        // Motor 0 takes the requested level of 0.7. It is checked again at 0.6 s, by which time
        // the 0.5 s duration has passed and the level is back at zero.
        Do("fsm PlayMakerVibration motorLevel=0.7 duration=0.5");
        Assert.Equal(0.7f, pad.GetVibration(0), 3);
        Do("wait 0.6");
        Assert.Equal(0f, pad.GetVibration(0));

        // With the vibration setting off, the same request leaves the motor at zero.
        GameData.JoystickVibration = false;
        Do("fsm PlayMakerVibration motorLevel=0.7 duration=0.5");
        Assert.Equal(0f, pad.GetVibration(0));
    }
}
