// Stands in for Rewired's ReInput: the players, the connected controllers, the user data store
// and the element state the host presses (see StandIn.RewiredHost).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        internal static List<ControllerMap> defaultMaps = new List<ControllerMap>();
        internal static readonly Dictionary<string, (int down, int up)> pressed = new Dictionary<string, (int, int)>();
        internal static int nextJoystickId;

        static ReInput()
        {
            UnityHost.Resetting += () =>
            {
                defaultMaps = new List<ControllerMap>();
                pressed.Clear();
                nextJoystickId = 0;
                players = new PlayerHelper();
                controllers = new ControllerHelper();
                userDataStore = new UserDataStore_PlayerPrefs();
                isReady = false;
            };
        }

        /// <summary>True once an InputManager has given the default maps.</summary>
        public static bool isReady { get; private set; }
        public static PlayerHelper players { get; private set; } = new PlayerHelper();
        public static ControllerHelper controllers { get; private set; } = new ControllerHelper();
        public static UserDataStore userDataStore { get; private set; } = new UserDataStore_PlayerPrefs();

        /// <summary>Called by the InputManager: every player starts from the default maps.</summary>
        internal static void Initialize(IEnumerable<ControllerMap> maps)
        {
            defaultMaps = maps.Select(m => m.Clone()).ToList();
            foreach (Player p in players.AllPlayers)
            {
                foreach (ControllerType type in Enum.GetValues(typeof(ControllerType)))
                {
                    p.controllers.maps.LoadDefaultMaps(type);
                }
            }
            isReady = true;
        }

        /// <summary>Whether an element key ("Joystick/South", "Joystick/LeftStickX+") is down in a frame.</summary>
        internal static bool IsDown(string key, int frame)
        {
            return pressed.TryGetValue(key, out var span) && span.down <= frame && frame <= span.up;
        }

        public sealed class PlayerHelper
        {
            /// <summary>
            /// This stub has only player id 0, named Player0. In Rewired, the players are the ones
            /// set up in the Rewired Editor, and AllPlayers also includes the System player.
            /// </summary>
            private readonly List<Player> all = new List<Player> { new Player(0, "Player0") };

            public IList<Player> AllPlayers => all;

            public Player GetPlayer(int playerId) => all.FirstOrDefault(p => p.id == playerId);
            public Player GetPlayer(string name) => all.FirstOrDefault(p => p.name == name);
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();

            public Keyboard Keyboard { get; } = new Keyboard();
            public Mouse Mouse { get; } = new Mouse();
            public IList<Joystick> Joysticks => joysticks;
            public int joystickCount => joysticks.Count;

            /// <summary>The controller of the element pressed most recently (up to this frame), or null.</summary>
            public Controller GetLastActiveController()
            {
                int frame = Time.frameCount;
                string last = pressed.Where(p => p.Value.down <= frame)
                    .OrderByDescending(p => p.Value.down).Select(p => p.Key).FirstOrDefault();
                if (last == null)
                {
                    return null;
                }
                switch (last.Substring(0, last.IndexOf('/')))
                {
                    case "Keyboard":
                        return Keyboard;
                    case "Mouse":
                        return Mouse;
                    default:
                        return joysticks.FirstOrDefault();
                }
            }
        }
    }
}
