// Stands in for Steamworks.NET's SteamAPI, SteamUtils, SteamUser, SteamUserStats, SteamFriends and
// SteamInput: the calls the game makes, answered by the stand-in client (SteamHost.cs). Like
// Steamworks.NET, an interface call before SteamAPI.Init throws.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => SteamHost.Start();
        public static void RunCallbacks() => SteamHost.Run();
        public static void Shutdown() => SteamHost.Stop();
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            SteamHost.Check();
            return SteamHost.User;
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamHost.Check();
            return new AppId_t(SteamHost.AppId);
        }

        public static bool IsSteamRunningOnSteamDeck()
        {
            // Decided here only by the SteamDeck environment variable being "1", not by asking the
            // Steam client as Steamworks does.
            SteamHost.Check();
            return System.Environment.GetEnvironmentVariable("SteamDeck") == "1";
        }

        /// <summary>
        /// Always true in this stub, whereas Steamworks reports whether the Steam overlay is
        /// actually enabled for the running game.
        /// </summary>
        public static bool IsOverlayEnabled()
        {
            SteamHost.Check();
            return true;
        }

        /// <summary>Opens the gamepad keyboard; false off a Deck or while one is already open.</summary>
        public static bool ShowGamepadTextInput(EGamepadTextInputMode eInputMode, EGamepadTextInputLineMode eLineInputMode, string pchDescription, uint unCharMax, string pchExistingText)
        {
            if (!IsSteamRunningOnSteamDeck() || SteamHost.KeyboardOpen) return false;
            SteamHost.KeyboardOpen = true;
            SteamHost.KeyboardDescription = pchDescription;
            SteamHost.KeyboardText = pchExistingText ?? "";
            SteamHost.KeyboardMax = unCharMax;
            SteamHost.Entered = null;
            SteamHost.Print($"keyboard opened \"{pchDescription}\" with \"{SteamHost.KeyboardText}\"");
            return true;
        }

        /// <summary>The submitted text, cut to cchText - 1 characters; false when nothing was submitted.</summary>
        public static bool GetEnteredGamepadTextInput(out string pchText, uint cchText)
        {
            SteamHost.Check();
            pchText = "";
            if (SteamHost.Entered == null || cchText == 0) return false;
            string text = SteamHost.Entered;
            pchText = text.Length > cchText - 1 ? text.Substring(0, (int)cchText - 1) : text;
            return true;
        }
    }

    public static class SteamUserStats
    {
        /// <summary>False for a name not in the schema or before the user's stats arrived.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            SteamHost.Check();
            pbAchieved = false;
            if (!SteamHost.KnownAchievement(pchName)) return false;
            SteamHost.Achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamHost.Check();
            if (!SteamHost.KnownAchievement(pchName)) return false;
            if (!(SteamHost.Achievements.TryGetValue(pchName, out bool was) && was))
            {
                SteamHost.Achievements[pchName] = true;
                SteamHost.Print($"achievement {pchName} set");
            }
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            SteamHost.Check();
            pData = 0;
            if (!SteamHost.KnownStat(pchName)) return false;
            SteamHost.Stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamHost.Check();
            if (!SteamHost.KnownStat(pchName)) return false;
            SteamHost.Stats[pchName] = nData;
            SteamHost.Print($"stat {pchName} = {nData}");
            return true;
        }

        public static bool StoreStats()
        {
            SteamHost.Check();
            return SteamHost.Store();
        }
    }

    public static class SteamFriends
    {
        /// <summary>An empty or null value removes the key.</summary>
        public static bool SetRichPresence(string pchKey, string pchValue)
        {
            SteamHost.Check();
            if (string.IsNullOrEmpty(pchKey)) return false;
            var presence = SteamHost.Stored.richPresence;
            if (string.IsNullOrEmpty(pchValue)) presence.Remove(pchKey);
            else presence[pchKey] = pchValue;
            SteamHost.Save();
            SteamHost.Print($"rich presence {pchKey} = \"{pchValue}\"");
            return true;
        }

        public static void ClearRichPresence()
        {
            SteamHost.Check();
            SteamHost.Stored.richPresence.Clear();
            SteamHost.Save();
            SteamHost.Print("rich presence cleared");
        }

        public static string GetFriendRichPresence(CSteamID steamIDFriend, string pchKey)
        {
            SteamHost.Check();
            // Only the signed-in user's own presence is answered here; any other id gives "",
            // whereas Steam returns friends' rich presence.
            if (steamIDFriend.m_SteamID != SteamHost.User.m_SteamID) return "";
            return SteamHost.Stored.richPresence.TryGetValue(pchKey, out string value) ? value : "";
        }
    }

    public static class SteamInput
    {
        /// <summary>
        /// The argument is ignored in this stub; in Steamworks it decides whether the game must
        /// call SteamInput.RunFrame itself.
        /// </summary>
        public static bool Init(bool bExplicitlyCallRunFrame)
        {
            SteamHost.Check();
            if (!SteamHost.InputInitialized)
            {
                SteamHost.InputInitialized = true;
                SteamHost.Print("input started");
            }
            return true;
        }

        public static bool Shutdown()
        {
            SteamHost.Check();
            if (SteamHost.InputInitialized)
            {
                SteamHost.InputInitialized = false;
                SteamHost.Print("input shut down");
            }
            return true;
        }
    }
}
