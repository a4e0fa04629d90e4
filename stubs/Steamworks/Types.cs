// Stands in for Steamworks.NET's value types, enums, constants and the callback structs the game uses.
namespace Steamworks
{
    public static class Constants
    {
        public const int STEAM_INPUT_MAX_COUNT = 16;
    }

    /// <summary>
    /// Only OK and Fail exist here; Steamworks.NET's EResult has many more result codes.
    /// </summary>
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
    }

    public enum EGamepadTextInputMode
    {
        k_EGamepadTextInputModeNormal = 0,
        k_EGamepadTextInputModePassword = 1,
    }

    public enum EGamepadTextInputLineMode
    {
        k_EGamepadTextInputLineModeSingleLine = 0,
        k_EGamepadTextInputLineModeMultipleLines = 1,
    }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static explicit operator AppId_t(uint value) => new AppId_t(value);
        public static explicit operator uint(AppId_t that) => that.m_AppId;
        public override string ToString() => m_AppId.ToString();
    }

    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) { m_SteamID = id; }
        public override string ToString() => m_SteamID.ToString();
    }

    /// <summary>
    /// Empty in this stub, while Steamworks.NET's InputHandle_t wraps a ulong handle, so handles
    /// here cannot be told apart.
    /// </summary>
    public struct InputHandle_t
    {
    }

    /// <summary>A game id; for a Steam app it is the app id in the low 24 bits.</summary>
    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId & 0xFFFFFFu; }
        public AppId_t AppID() => new AppId_t((uint)(m_GameID & 0xFFFFFFu));
        public override string ToString() => m_GameID.ToString();
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
    }

    public struct GamepadTextInputDismissed_t
    {
        public bool m_bSubmitted;
        public uint m_unSubmittedText;
        public AppId_t m_unAppID;
    }
}
