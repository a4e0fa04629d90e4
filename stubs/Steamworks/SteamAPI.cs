// Stands in for Steamworks.NET's SteamAPI, SteamUtils, SteamUser, SteamUserStats, SteamFriends and
// SteamInput: the calls the game makes, answered by the stand-in client (SteamClient.cs). Like
// Steamworks.NET, an interface call before SteamAPI.Init throws.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => SteamClient.Start();
        public static void RunCallbacks() => SteamClient.Run();
        public static void Shutdown() => SteamClient.Stop();
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            SteamClient.Check();
            return SteamClient.User;
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamClient.Check();
            return new AppId_t(SteamClient.AppId);
        }

        public static bool IsSteamRunningOnSteamDeck()
        {
            SteamClient.Check();
            return System.Environment.GetEnvironmentVariable("SteamDeck") == "1";
        }

        public static bool IsOverlayEnabled()
        {
            SteamClient.Check();
            return true;
        }

        /// <summary>Opens the gamepad keyboard; false off a Deck or while one is already open.</summary>
        public static bool ShowGamepadTextInput(EGamepadTextInputMode eInputMode, EGamepadTextInputLineMode eLineInputMode, string pchDescription, uint unCharMax, string pchExistingText)
        {
            if (!IsSteamRunningOnSteamDeck() || SteamClient.KeyboardOpen) return false;
            SteamClient.KeyboardOpen = true;
            SteamClient.KeyboardDescription = pchDescription;
            SteamClient.KeyboardText = pchExistingText ?? "";
            SteamClient.KeyboardMax = unCharMax;
            SteamClient.Entered = null;
            SteamClient.Print($"keyboard opened \"{pchDescription}\" with \"{SteamClient.KeyboardText}\"");
            return true;
        }

        /// <summary>The submitted text, cut to cchText - 1 characters; false when nothing was submitted.</summary>
        public static bool GetEnteredGamepadTextInput(out string pchText, uint cchText)
        {
            SteamClient.Check();
            pchText = "";
            if (SteamClient.Entered == null || cchText == 0) return false;
            string text = SteamClient.Entered;
            pchText = text.Length > cchText - 1 ? text.Substring(0, (int)cchText - 1) : text;
            return true;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>False for a name not in the schema or before the user's stats arrived.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamClient.Check();
            pbAchieved = false;
            if (!SteamClient.KnownAchievement(pchName)) return false;
            SteamClient.Achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamClient.Check();
            if (!SteamClient.KnownAchievement(pchName)) return false;
            if (!(SteamClient.Achievements.TryGetValue(pchName, out bool was) && was))
            {
                SteamClient.Achievements[pchName] = true;
                SteamClient.Print($"achievement {pchName} set");
            }
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            SteamClient.Check();
            pData = 0;
            if (!SteamClient.KnownStat(pchName)) return false;
            SteamClient.Stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamClient.Check();
            if (!SteamClient.KnownStat(pchName)) return false;
            SteamClient.Stats[pchName] = nData;
            SteamClient.Print($"stat {pchName} = {nData}");
            return true;
        }

        public static bool StoreStats()
        {
            SteamClient.Check();
            return SteamClient.Store();
        }
    }

    public static class SteamFriends
    {
        /// <summary>An empty or null value removes the key.</summary>
        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            SteamClient.Check();
            if (string.IsNullOrEmpty(pchKey)) return false;
            var presence = SteamClient.Stored.richPresence;
            if (string.IsNullOrEmpty(pchValue)) presence.Remove(pchKey);
            else presence[pchKey] = pchValue;
            SteamClient.Save();
            SteamClient.Print($"rich presence {pchKey} = \"{pchValue}\"");
            return true;
        }

        public static void ClearRichPresence()
        {
            SteamClient.Check();
            SteamClient.Stored.richPresence.Clear();
            SteamClient.Save();
            SteamClient.Print("rich presence cleared");
        }

        public static string GetFriendRichPresence(CSteamID steamIDFriend, string pchKey)
        {
            SteamClient.Check();
            if (steamIDFriend.m_SteamID != SteamClient.User.m_SteamID) return "";
            return SteamClient.Stored.richPresence.TryGetValue(pchKey, out string value) ? value : "";
        }
    }

    public static class SteamInput
    {
        public static bool Init(bool bExplicitlyCallRunFrame)
        {
            SteamClient.Check();
            if (!SteamClient.InputInitialized)
            {
                SteamClient.InputInitialized = true;
                SteamClient.Print("input started");
            }
            return true;
        }

        public static bool Shutdown()
        {
            SteamClient.Check();
            if (SteamClient.InputInitialized)
            {
                SteamClient.InputInitialized = false;
                SteamClient.Print("input shut down");
            }
            return true;
        }
    }
}
