// Stand-in for UnityEngine's Application, Screen, Time, QualitySettings, Cursor, Debug and
// PlayerPrefs. Paths come from UNITY_DATA_PATH and UNITY_PERSISTENT_DATA_PATH (StandIn.UnityHost).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public static class Application
    {
        public static string dataPath => UnityHost.DataPath;
        public static string persistentDataPath => UnityHost.PersistentDataPath;
        public static string streamingAssetsPath => Path.Combine(UnityHost.DataPath, "StreamingAssets");
        public static string consoleLogPath => Path.Combine(UnityHost.PersistentDataPath, "Player.log");
        public static string productName = "Game";
        public static string version = "1.0.0";
        public static int targetFrameRate = -1;

        /// <summary>
        /// Always a player value taken from the host OS here, never an Editor one; any OS other
        /// than macOS or Windows gives LinuxPlayer.
        /// </summary>
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsMacOS())
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>No browser here: the address is printed and kept for the host to read.</summary>
        public static void OpenURL(string url)
        {
            UnityHost.OpenedUrls.Add(url);
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed single 1920x1080 mode here, whereas Unity lists the monitor's supported
        /// resolutions.
        /// </summary>
        public static Resolution[] resolutions = { new Resolution(1920, 1080, 60) };
        public static Resolution currentResolution = new Resolution(1920, 1080, 60);
        public static int width = 1920;
        public static int height = 1080;
        public static FullScreenMode fullScreenMode = FullScreenMode.FullScreenWindow;

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            SetResolution(w, h, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int w, int h, FullScreenMode mode)
        {
            // Width and height change at once here; in Unity a resolution change takes effect only
            // at the end of the frame.
            width = w;
            height = h;
            fullScreenMode = mode;
            Console.WriteLine($"[Screen] {w} x {h} {mode}");
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => UnityHost.WriteLog("", message);
        /// <summary>
        /// The context object is ignored in this stub, unlike Unity, which links the log entry to
        /// it.
        /// </summary>
        public static void Log(object message, Object context) => UnityHost.WriteLog("", message);
        public static void LogWarning(object message) => UnityHost.WriteLog("Warning: ", message);
        public static void LogWarning(object message, Object context) => UnityHost.WriteLog("Warning: ", message);
        public static void LogError(object message) => UnityHost.WriteLog("Error: ", message);
        public static void LogError(object message, Object context) => UnityHost.WriteLog("Error: ", message);
        public static void LogException(Exception exception) => UnityHost.WriteLog("Exception: ", exception);
    }

    /// <summary>Kept in PlayerPrefs.json in the persistent data path, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key, int defaultValue = 0)
        {
            // A stored float is truncated here (2.7 gives 2), whereas Unity returns the default
            // when the key holds another type.
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(loadedFrom ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values));
        }

        internal static void Forget()
        {
            values = null;
        }
    }
}
