// The stand-in Steam client (host side) behind the Steamworks stand-in: the signed-in user's achievements, stats and
// rich presence (kept in steam_user.json in the persistent data path), the achievement and stat schema the
// app was given, the queue of posted callbacks, and the Deck's gamepad keyboard, whose text the host types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;
using UnityEngine;

namespace Steamworks
{
    /// <summary>Host side of the Steam stand-in (what Steamworks' partner site and the Steam client do).</summary>
    public static class SteamHost
    {
        public const uint DefaultAppId = 480;
        public static readonly CSteamID User = new CSteamID(76561198000000001UL);

        internal static readonly List<(Type type, object owner, Action<object> call)> Listeners = new List<(Type, object, Action<object>)>();
        private static readonly Queue<object> posted = new Queue<object>();
        private static readonly HashSet<string> schemaAchievements = new HashSet<string>();
        private static readonly HashSet<string> schemaStats = new HashSet<string>();

        internal static Dictionary<string, bool> Achievements = new Dictionary<string, bool>();
        internal static Dictionary<string, int> Stats = new Dictionary<string, int>();
        private static State stored = new State();
        internal static bool Initialized, StatsReceived, InputInitialized;
        internal static uint AppId = DefaultAppId;

        internal static uint KeyboardMax;
        internal static string Entered;
        public static bool Running => Initialized;
        public static bool InputRunning => InputInitialized;
        public static bool KeyboardOpen { get; internal set; }
        public static string KeyboardDescription { get; internal set; }
        public static string KeyboardText { get; internal set; }

        public class State
        {
            public Dictionary<string, bool> achievements { get; set; } = new Dictionary<string, bool>();
            public Dictionary<string, int> stats { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> richPresence { get; set; } = new Dictionary<string, string>();
        }

        static SteamHost()
        {
            UnityHost.Resetting += () =>
            {
                Listeners.Clear();
                posted.Clear();
                schemaAchievements.Clear();
                schemaStats.Clear();
                Achievements = new Dictionary<string, bool>();
                Stats = new Dictionary<string, int>();
                stored = new State();
                Initialized = StatsReceived = InputInitialized = KeyboardOpen = false;
                KeyboardDescription = KeyboardText = Entered = null;
            };
        }

        public static string FilePath => Path.Combine(Application.persistentDataPath, "steam_user.json");

        /// <summary>The achievements and stats the app has on Steam, by API name (set on the partner site).</summary>
        public static void Define(IEnumerable<string> achievements, IEnumerable<string> stats)
        {
            schemaAchievements.UnionWith(achievements);
            schemaStats.UnionWith(stats);
        }

        /// <summary>The achievements, stats and rich presence Steam has stored for the user.</summary>
        public static State Stored => stored;

        /// <summary>
        /// The user unlocks an achievement elsewhere (another computer); Steam stores it and sends the
        /// user's stats again. False for a name not in the schema or while Steam is not running.
        /// </summary>
        public static bool UnlockElsewhere(string name)
        {
            if (!Initialized || !schemaAchievements.Contains(name)) return false;
            Achievements[name] = true;
            stored.achievements[name] = true;
            Save();
            Print($"achievement {name} unlocked elsewhere");
            Post(new UserStatsReceived_t { m_nGameID = new CGameID(new AppId_t(AppId)).m_GameID, m_eResult = EResult.k_EResultOK, m_steamIDUser = User });
            return true;
        }

        /// <summary>The host types the keyboard's text and submits it; false when no keyboard is open.</summary>
        public static bool Type(string text)
        {
            if (!KeyboardOpen) return false;
            text ??= "";
            Entered = text.Length > KeyboardMax ? text.Substring(0, (int)KeyboardMax) : text;
            KeyboardOpen = false;
            Print($"keyboard submitted \"{Entered}\"");
            Post(new GamepadTextInputDismissed_t { m_bSubmitted = true, m_unSubmittedText = (uint)Entered.Length, m_unAppID = new AppId_t(AppId) });
            return true;
        }

        /// <summary>The host dismisses the keyboard without submitting; false when none is open.</summary>
        public static bool Cancel()
        {
            if (!KeyboardOpen) return false;
            Entered = null;
            KeyboardOpen = false;
            Print("keyboard cancelled");
            Post(new GamepadTextInputDismissed_t { m_bSubmitted = false, m_unAppID = new AppId_t(AppId) });
            return true;
        }

        internal static bool Start()
        {
            if (Initialized) return true;
            AppId = ReadAppId();
            stored = Load();
            Achievements = new Dictionary<string, bool>(stored.achievements);
            Stats = new Dictionary<string, int>(stored.stats);
            Initialized = true;
            StatsReceived = false;
            Print($"started app {AppId} for user {User}");
            // Current Steam sends the user's stats after start without a request.
            Post(new UserStatsReceived_t { m_nGameID = new CGameID(new AppId_t(AppId)).m_GameID, m_eResult = EResult.k_EResultOK, m_steamIDUser = User });
            return true;
        }

        internal static void Stop()
        {
            if (!Initialized) return;
            Initialized = StatsReceived = InputInitialized = KeyboardOpen = false;
            posted.Clear();
            // Steam drops the game's rich presence when it exits.
            stored.richPresence.Clear();
            Save();
            Print("shut down");
        }

        internal static void Post(object callback) => posted.Enqueue(callback);

        internal static void Run()
        {
            int count = posted.Count;
            for (int i = 0; i < count && posted.Count > 0; i++)
            {
                object callback = posted.Dequeue();
                if (callback is UserStatsReceived_t) StatsReceived = true;
                foreach (var listener in Listeners.Where(l => l.type == callback.GetType()).ToList())
                {
                    try { listener.call(callback); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }

        internal static void Check()
        {
            if (!Initialized) throw new InvalidOperationException("Steamworks is not initialized.");
        }

        internal static bool KnownAchievement(string name) => StatsReceived && name != null && schemaAchievements.Contains(name);
        internal static bool KnownStat(string name) => StatsReceived && name != null && schemaStats.Contains(name);

        /// <summary>Uploads the changed achievements and stats; posts UserAchievementStored_t for new unlocks.</summary>
        internal static bool Store()
        {
            if (!StatsReceived) return false;
            foreach (var pair in Achievements)
            {
                if (pair.Value && !(stored.achievements.TryGetValue(pair.Key, out bool was) && was))
                {
                    Post(new UserAchievementStored_t { m_nGameID = new CGameID(new AppId_t(AppId)).m_GameID, m_rgchAchievementName = pair.Key });
                }
            }
            stored.achievements = new Dictionary<string, bool>(Achievements);
            stored.stats = new Dictionary<string, int>(Stats);
            Save();
            Print($"stored {Achievements.Count(a => a.Value)} achievement(s), {Stats.Count} stat(s)");
            return true;
        }

        internal static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored));
        }

        internal static void Print(string line) => Debug.Log("[Steam] " + line);

        private static State Load()
        {
            if (!File.Exists(FilePath)) return new State();
            return JsonSerializer.Deserialize<State>(File.ReadAllText(FilePath)) ?? new State();
        }

        /// <summary>steam_appid.txt next to the game (the data folder or the working folder), or Spacewar's id.</summary>
        private static uint ReadAppId()
        {
            foreach (string folder in new[] { Application.dataPath, Environment.CurrentDirectory })
            {
                string file = Path.Combine(folder, "steam_appid.txt");
                if (File.Exists(file) && uint.TryParse(File.ReadAllText(file).Trim(), out uint id)) return id;
            }
            return DefaultAppId;
        }
    }
}
