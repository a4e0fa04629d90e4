// Stand-in hardware for Rewired: the host presses and releases elements and plugs in pads.
// Element keys are "<ControllerType>/<element>", with "+" or "-" after an axis for one side
// ("Keyboard/Enter", "Mouse/LeftButton", "Joystick/South", "Joystick/LeftStickX+").
using System;
using System.Linq;
using Rewired;
using UnityEngine;

namespace StandIn
{
    public static class RewiredHost
    {
        /// <summary>Holds an element from the next frame on: for that one frame, or until Release when hold.</summary>
        public static void Press(string element, bool hold = false)
        {
            int slash = element.IndexOf('/');
            if (slash <= 0 || !Enum.TryParse(element.Substring(0, slash), out ControllerType type) || slash == element.Length - 1)
            {
                throw new ArgumentException("element must be Keyboard/<key>, Mouse/<button> or Joystick/<element>: " + element);
            }
            if (type == ControllerType.Joystick && ReInput.controllers.joystickCount == 0)
            {
                throw new InvalidOperationException("no pad connected");
            }
            int down = Time.frameCount + 1;
            ReInput.pressed[type + element.Substring(slash)] = (down, hold ? int.MaxValue : down);
        }

        /// <summary>Lets go of a held element after the current frame.</summary>
        public static void Release(string element)
        {
            if (ReInput.pressed.TryGetValue(element, out var span))
            {
                ReInput.pressed[element] = (span.down, Math.Max(span.down, Time.frameCount));
            }
        }

        /// <summary>Connects a pad by its device name, in place of any pad connected before.</summary>
        public static Joystick ConnectJoystick(string name)
        {
            ReInput.controllers.joysticks.Clear();
            foreach (string key in ReInput.pressed.Keys.Where(k => k.StartsWith("Joystick/")).ToList())
            {
                ReInput.pressed.Remove(key);
            }
            var joystick = new Joystick(ReInput.nextJoystickId++, name);
            ReInput.controllers.joysticks.Add(joystick);
            return joystick;
        }
    }
}
