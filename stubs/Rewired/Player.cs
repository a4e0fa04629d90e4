// Stands in for Rewired's Player: buttons read through its controller maps, vibration, map helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        /// <summary>True while an element bound to the action in an enabled map is held.</summary>
        public bool GetButton(string actionName) => ActionDown(actionName, Time.frameCount);

        /// <summary>True in the first frame the action is held.</summary>
        public bool GetButtonDown(string actionName)
        {
            return ActionDown(actionName, Time.frameCount) && !ActionDown(actionName, Time.frameCount - 1);
        }

        /// <summary>Vibrates every pad of this player.</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            foreach (Joystick joystick in controllers.Joysticks)
            {
                joystick.SetVibration(motorIndex, motorLevel, duration);
            }
        }

        public void StopVibration()
        {
            foreach (Joystick joystick in controllers.Joysticks)
            {
                joystick.StopVibration();
            }
        }

        private bool ActionDown(string actionName, int frame)
        {
            foreach (ControllerMap map in controllers.maps.AllMaps)
            {
                if (!map.enabled || (map.controllerType == ControllerType.Joystick && controllers.joystickCount == 0))
                {
                    continue;
                }
                foreach (ActionElementMap aem in map.GetElementMapsWithAction(actionName))
                {
                    string key = map.controllerType + "/" + aem.elementIdentifierName;
                    // Either side of an axis counts here, whatever range the element map gives. In
                    // Rewired, an axis bound to a button action with a positive or negative range
                    // fires only on that side.
                    if (ReInput.IsDown(key, frame) || ReInput.IsDown(key + "+", frame) || ReInput.IsDown(key + "-", frame))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public sealed class ControllerHelper
        {
            private readonly Player player;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper();
            }

            public MapHelper maps { get; }
            public Keyboard Keyboard => ReInput.controllers.Keyboard;
            public Mouse Mouse => ReInput.controllers.Mouse;
            /// <summary>Every connected pad belongs to player 0, as Rewired's auto-assignment does.</summary>
            public IList<Joystick> Joysticks => player.id == 0 ? ReInput.controllers.joysticks : new List<Joystick>();
            public int joystickCount => Joysticks.Count;

            public Controller GetLastActiveController()
            {
                Controller last = ReInput.controllers.GetLastActiveController();
                return last != null && (last.type != ControllerType.Joystick || Joysticks.Contains(last)) ? last : null;
            }
        }

        public sealed class MapHelper
        {
            /// <summary>
            /// Maps are keyed only by controller type and category, so a player holds one map per
            /// pair. Rewired also keeps maps per controller id and per layout.
            /// </summary>
            private readonly List<ControllerMap> all = new List<ControllerMap>();

            public IEnumerable<ControllerMap> AllMaps => all;

            public IEnumerable<ControllerMap> GetMaps(ControllerType controllerType)
            {
                return all.Where(m => m.controllerType == controllerType);
            }

            public ControllerMap GetMap(ControllerType controllerType, string categoryName)
            {
                return all.FirstOrDefault(m => m.controllerType == controllerType && m.categoryName == categoryName);
            }

            /// <summary>Puts a map in place of the one of the same type and category.</summary>
            public void AddMap(ControllerMap map)
            {
                all.RemoveAll(m => m.controllerType == map.controllerType && m.categoryName == map.categoryName);
                all.Add(map);
            }

            /// <summary>Replaces every map of a controller type with a copy of its default maps.</summary>
            public void LoadDefaultMaps(ControllerType controllerType)
            {
                all.RemoveAll(m => m.controllerType == controllerType);
                all.AddRange(ReInput.defaultMaps.Where(m => m.controllerType == controllerType).Select(m => m.Clone()));
            }
        }
    }
}
