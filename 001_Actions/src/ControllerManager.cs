using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// Holds the Rewired player, notes which device the player last used and owns the button glyphs,
/// the saved bindings and the pad vibration.
/// </summary>
public class ControllerManager : MonoBehaviour
{
    /// <summary>
    /// Sprites of one device's elements; joystick sets are picked by brand.
    /// </summary>
    [Serializable]
    public class GlyphSet
    {
        public ControllerType controllerType;
        public JoystickBrand brand;
        public List<Glyph> glyphs = new List<Glyph>();
    }

    [Serializable]
    public class Glyph
    {
        public string element;
        public Sprite sprite;
    }

    public const string SubmitAction = "UISubmit";
    public const string CancelAction = "UICancel";

    public static ControllerManager Instance;
    public static Player player;
    public static List<JoystickImageByActionContorller> joystickImageByActionContorllers = new List<JoystickImageByActionContorller>();

    public int playerId = 0;
    public List<GlyphSet> glyphSets = new List<GlyphSet>();

    private void Awake()
    {
        Instance = this;
        player = ReInput.players.GetPlayer(playerId);
    }

    private void Update()
    {
        UpdateDeviceInUse();
    }

    private void UpdateDeviceInUse()
    {
        Controller last = player.controllers.GetLastActiveController();
        if (last == null)
        {
            return;
        }
        bool usingJoystick = last.type == ControllerType.Joystick;
        JoystickBrand brand = usingJoystick ? GetBrand(last.name) : GameData.joystickBrand;
        if (usingJoystick != GameData.isUsingJoystick || brand != GameData.joystickBrand)
        {
            // The prompts look their glyphs up again for the new device.
            foreach (JoystickImageByActionContorller icon in joystickImageByActionContorllers)
            {
                icon.needReset = true;
            }
        }
        GameData.isUsingJoystick = usingJoystick;
        GameData.isUsingKeyboard = !usingJoystick;
        GameData.joystickBrand = brand;
    }

    /// <summary>
    /// Brand from the pad's device name; unknown pads count as Other.
    /// </summary>
    public static JoystickBrand GetBrand(string joystickName)
    {
        string name = (joystickName ?? "").ToLowerInvariant();
        if (name.Contains("xbox") || name.Contains("xinput"))
        {
            return JoystickBrand.Xbox;
        }
        if (name.Contains("dualshock") || name.Contains("dualsense") || name.Contains("playstation") || name.Contains("sony"))
        {
            return JoystickBrand.PlayStation;
        }
        if (name.Contains("switch") || name.Contains("pro controller") || name.Contains("nintendo"))
        {
            return JoystickBrand.Switch;
        }
        return JoystickBrand.Other;
    }

    /// <summary>
    /// Glyph of the element bound to the action in that category for that device, or null when the
    /// action is unbound or has no glyph. A one-sided axisRange also accepts a whole-axis binding.
    /// </summary>
    public Sprite GetSpriteByAction(ControllerDataCategory category, ControllerType controllerType, string action, AxisRange axisRange, bool debug)
    {
        ControllerMap map = player.controllers.maps.GetMap(controllerType, category.ToString());
        ActionElementMap found = null;
        if (map != null)
        {
            foreach (ActionElementMap aem in map.GetElementMapsWithAction(action))
            {
                if (axisRange == AxisRange.Full || aem.axisRange == axisRange || aem.axisRange == AxisRange.Full)
                {
                    found = aem;
                    break;
                }
            }
        }
        Sprite sprite = found == null ? null : FindGlyph(controllerType, found.elementIdentifierName);
        if (debug)
        {
            Debug.Log("GetSpriteByAction " + category + " " + controllerType + " " + action + " -> "
                + (found == null ? "unbound" : found.elementIdentifierName) + " " + (sprite == null ? "no sprite" : sprite.name));
        }
        return sprite;
    }

    private Sprite FindGlyph(ControllerType controllerType, string element)
    {
        GlyphSet set = null;
        foreach (GlyphSet candidate in glyphSets)
        {
            if (candidate.controllerType != controllerType)
            {
                continue;
            }
            // Pads use their brand's set, else the first pad set.
            if (set == null || (controllerType == ControllerType.Joystick && candidate.brand == GameData.joystickBrand))
            {
                set = candidate;
            }
        }
        if (set == null)
        {
            return null;
        }
        foreach (Glyph glyph in set.glyphs)
        {
            if (glyph.element == element)
            {
                return glyph.sprite;
            }
        }
        return null;
    }

    public void LoadUseData()
    {
        ReInput.userDataStore.Load();
    }

    public void SaveUseData()
    {
        ReInput.userDataStore.Save();
    }

    /// <summary>
    /// Puts back the default maps of one controller type and saves; other types keep their bindings.
    /// </summary>
    public void ResetUseData(ControllerType controllerType)
    {
        player.controllers.maps.LoadDefaultMaps(controllerType);
        SaveUseData();
    }

    /// <summary>
    /// Swaps the pad elements bound to submit and cancel in every pad map.
    /// </summary>
    public void SwapConfirmCancel()
    {
        foreach (ControllerMap map in player.controllers.maps.GetMaps(ControllerType.Joystick))
        {
            List<ActionElementMap> submits = new List<ActionElementMap>(map.GetElementMapsWithAction(SubmitAction));
            List<ActionElementMap> cancels = new List<ActionElementMap>(map.GetElementMapsWithAction(CancelAction));
            foreach (ActionElementMap aem in submits)
            {
                aem.actionName = CancelAction;
            }
            foreach (ActionElementMap aem in cancels)
            {
                aem.actionName = SubmitAction;
            }
        }
    }

    /// <summary>
    /// Vibrates the player's pads only while the vibration setting is on.
    /// </summary>
    public void SetVibration(int motorIndex, float motorLevel, float duration)
    {
        if (!GameData.JoystickVibration)
        {
            return;
        }
        player.SetVibration(motorIndex, motorLevel, duration);
    }
}
