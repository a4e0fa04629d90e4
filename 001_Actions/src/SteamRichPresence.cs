using Steamworks;
using UnityEngine;

/// <summary>
/// Shows what the player is doing on their Steam friends list. The status goes to the
/// "steam_display" key as a localization token ("#" and the member's name), which the Steam rich
/// presence localization file must define.
/// </summary>
public class SteamRichPresence : MonoBehaviour
{
    public enum RichPresenceStatus
    {
        None = 0,
        MainMenu,
        Dialogue,
        Settings
    }

    public const string DisplayKey = "steam_display";

    private static SteamRichPresence _instance;
    public static SteamRichPresence Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance != null)
        {
            Destroy(this);
            return;
        }
        _instance = this;
    }

    /// <summary>
    /// None clears every key; any other status sets the display key to its token.
    /// </summary>
    public void SetRichPresence(RichPresenceStatus status)
    {
        if (!SteamManager.Initialized) return;

        if (status == RichPresenceStatus.None)
        {
            SteamFriends.ClearRichPresence();
            return;
        }
        SteamFriends.SetRichPresence(DisplayKey, "#" + status.ToString());
    }
}
