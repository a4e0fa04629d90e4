// Stand-in for the FMOD Studio system behind the API: banks read from *.bank.json files in
// Application.streamingAssetsPath ({"events":[{"guid","path","length"}],"buses":[...]}; length in
// seconds, 0 = loops until stopped), live instances whose playback ends once their length has passed
// in unscaled time, and bus volumes. It prints a line when an instance starts or stops and when a bus
// volume changes, so a run shows what would be heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace StandIn
{
    public static class FmodHost
    {
        public class EventInfo
        {
            public GUID guid;
            public string path;
            public float length;
        }

        public class BusInfo
        {
            public string path;
            public float volume = 1;
            public float step;
            public string printed = "1.00";
            public float printedVolume = 1;
        }

        public class Instance
        {
            public int handle;
            public EventInfo ev;
            public bool playing;
            public float startTime;
            public float volume = 1;
            public float pitch = 1;
            public ATTRIBUTES_3D attributes;
            public Dictionary<EVENT_PROPERTY, float> properties = new Dictionary<EVENT_PROPERTY, float>();
        }

        private static bool loaded;
        private static readonly Dictionary<GUID, EventInfo> events = new Dictionary<GUID, EventInfo>();
        private static readonly Dictionary<string, EventInfo> eventsByPath = new Dictionary<string, EventInfo>();
        private static readonly Dictionary<string, BusInfo> buses = new Dictionary<string, BusInfo>();
        private static readonly Dictionary<int, Instance> instances = new Dictionary<int, Instance>();
        private static readonly List<Instance> playing = new List<Instance>();
        // Not reset, so a handle kept from before a reset never names a new instance.
        private static int nextHandle;

        static FmodHost()
        {
            UnityHost.Resetting += () =>
            {
                loaded = false;
                events.Clear();
                eventsByPath.Clear();
                buses.Clear();
                instances.Clear();
                playing.Clear();
            };
        }

        /// <summary>The instances playing now.</summary>
        public static List<Instance> PlayingInstances
        {
            get
            {
                Update();
                return playing.ToList();
            }
        }

        /// <summary>Paths of the instances playing now, one entry per instance.</summary>
        public static List<string> Playing => PlayingInstances.Select(i => i.ev.path).ToList();

        /// <summary>Live (unreleased) instances of an event.</summary>
        public static int InstanceCount(string path) => instances.Values.Count(i => i.ev.path == path);

        private static void Load()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            string folder = Application.streamingAssetsPath;
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.bank.json") : new string[0];
            if (files.Length == 0)
            {
                Debug.LogError("[FMOD] No banks found in " + folder);
            }
            foreach (string file in files.OrderBy(f => f, StringComparer.Ordinal))
            {
                JsonNode bank = JsonNode.Parse(File.ReadAllText(file));
                foreach (JsonNode e in bank["events"]?.AsArray() ?? new JsonArray())
                {
                    var info = new EventInfo
                    {
                        guid = GUID.Parse((string)e["guid"]),
                        path = (string)e["path"],
                        length = (float?)e["length"] ?? 0,
                    };
                    events[info.guid] = info;
                    eventsByPath[info.path] = info;
                }
                foreach (JsonNode b in bank["buses"]?.AsArray() ?? new JsonArray())
                {
                    buses[(string)b] = new BusInfo { path = (string)b };
                }
            }
        }

        /// <summary>Ends the instances whose length has passed (FMOD's own update).</summary>
        private static void Update()
        {
            foreach (Instance i in playing.ToArray())
            {
                if (i.ev.length > 0 && Time.unscaledTime - i.startTime >= i.ev.length - 1e-4f)
                {
                    Stop(i, "ended");
                }
            }
        }

        internal static EventInfo FindEvent(GUID guid)
        {
            Load();
            return events.TryGetValue(guid, out EventInfo info) ? info : null;
        }

        internal static EventInfo FindEvent(string path)
        {
            Load();
            return path != null && eventsByPath.TryGetValue(path, out EventInfo info) ? info : null;
        }

        internal static BusInfo FindBus(string path)
        {
            Load();
            return path != null && buses.TryGetValue(path, out BusInfo info) ? info : null;
        }

        internal static EventInstance Create(EventInfo ev)
        {
            var i = new Instance { handle = ++nextHandle, ev = ev };
            instances[i.handle] = i;
            return new EventInstance { handle = i.handle };
        }

        internal static Instance GetInstance(int handle)
        {
            Update();
            return instances.TryGetValue(handle, out Instance i) ? i : null;
        }

        internal static void Start(Instance i)
        {
            // Starting a playing instance restarts it, as FMOD does.
            i.startTime = Time.unscaledTime;
            if (!i.playing)
            {
                i.playing = true;
                playing.Add(i);
            }
            Debug.Log($"[FMOD] start {i.ev.path} #{i.handle}");
        }

        internal static void Stop(Instance i, string how)
        {
            if (!i.playing)
            {
                return;
            }
            i.playing = false;
            playing.Remove(i);
            Debug.Log($"[FMOD] stop {i.ev.path} #{i.handle} ({how})");
        }

        /// <summary>The handle becomes invalid at once; a playing instance sounds on until it ends.</summary>
        internal static void Release(Instance i)
        {
            instances.Remove(i.handle);
        }

        internal static void SetBusVolume(BusInfo bus, float volume)
        {
            float step = Math.Abs(volume - bus.volume);
            bus.volume = volume;
            // A set prints at once; a ramp (small steps) prints every tenth and its last, shorter step.
            bool shorter = step < bus.step - 1e-5f;
            bus.step = step;
            string text = volume.ToString("0.00", CultureInfo.InvariantCulture);
            if (text != bus.printed && (step > 0.05f || shorter || Math.Abs(volume - bus.printedVolume) >= 0.0999f || volume == 0 || volume == 1))
            {
                bus.printed = text;
                bus.printedVolume = volume;
                Debug.Log($"[FMOD] {bus.path} volume {text}");
            }
        }
    }
}
