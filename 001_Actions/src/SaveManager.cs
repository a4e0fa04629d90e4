/*
 * Holds the key names of the saved settings and volumes, and keeps the player's progress in one
 * JSON file. Save has playerData prepare its playerDataSave and then writes that object as
 * indented JSON. Load reads the file back into a PlayerDataSave and hands it to playerData.Load.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Names of the saved settings, and the player's progress written as JSON under
/// GameData.FullSavePath.
/// </summary>
public static class SaveManager
{
    public const string DemoVariableName = "IsDemoVersion";
    public const string SaveFileName = "PlayerData.json";

    public const string Setting_ResolutionPreferenceName = "Setting_Resolution";
    public const string Setting_AntiAliasingPreferenceName = "Setting_AntiAliasing";
    public const string Setting_FullscreenPreferenceName = "Setting_Fullscreen";
    public const string Setting_BorderlessPreferenceName = "Setting_Borderless";
    public const string Setting_FPSPreferenceName = "Setting_FPS";
    public const string Setting_BackgroundEffectsPreferenceName = "Setting_BackgroundEffects";
    public const string Setting_JoystickVibrationPreferenceName = "Setting_JoystickVibration";
    public const string Volume_AllVolumeName = "Volume_All";
    public const string Volume_GameVolumeName = "Volume_Game";
    public const string Volume_EffectVolumeName = "Volume_Effect";
    public const string Volume_VoiceVolumeName = "Volume_Voice";

    public static string SaveFilePath
    {
        // The two parts are joined without a separator, so this path names a file inside the
        // folder only when FullSavePath ends in one.
        get { return GameData.FullSavePath + SaveFileName; }
    }

    public static void Save()
    {
        // This runs before the write below, which serializes playerDataSave as it stands after
        // this call.
        GameData.playerData.Save();
        File.WriteAllText(SaveFilePath, JsonUtility.ToJson(GameData.playerData.playerDataSave, true));
    }

    /// <summary>
    /// Without a save file the current progress is kept.
    /// </summary>
    public static void Load()
    {
        if (File.Exists(SaveFilePath))
        {
            // If the file does not hold valid JSON, FromJson throws and the exception reaches the
            // caller.
            GameData.playerData.Load(JsonUtility.FromJson<PlayerDataSave>(File.ReadAllText(SaveFilePath)));
        }
    }
}
