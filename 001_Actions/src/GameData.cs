/*
 * Static global state shared across scenes: settings and player data assigned by
 * GameDataManager.Awake, plus input and display flags.
 */
using Rewired;
public static class GameData
{
    public static DialogDataSetting dialogDataSetting;
    public static AchievementSetting achievementSetting;
    public static PlayerData playerData;
    /// <summary>
    /// These read through playerData, so they throw if accessed before it is set.
    /// </summary>
    public static bool SteamDemoVersion => playerData.IsDemoVersion;
    public static string SavePath => playerData.SavePath;
    public static string FullSavePath => playerData.FullSavePath;
    public static bool JoystickVibration = true;
    public static int FPS = 60;
    public static bool isUsingJoystick;
    public static bool isUsingKeyboard;
    public static JoystickBrand joystickBrand;
}
