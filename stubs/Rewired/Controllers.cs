// Stands in for Rewired's Controller, Keyboard, Mouse and Joystick (with vibration motors).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    /// <summary>A connected input device.</summary>
    public class Controller
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
        public ControllerType type { get; internal set; }
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard()
        {
            name = "Keyboard";
            type = ControllerType.Keyboard;
        }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse()
        {
            name = "Mouse";
            type = ControllerType.Mouse;
        }
    }

    /// <summary>A pad; its motors keep a level until their duration (unscaled time) runs out.</summary>
    public sealed class Joystick : Controller
    {
        private readonly float[] levels = new float[2];
        private readonly float[] ends = new float[2];

        internal Joystick(int id, string name)
        {
            this.id = id;
            this.name = name;
            type = ControllerType.Joystick;
        }

        public int vibrationMotorCount => levels.Length;

        /// <summary>Sets a motor's level for duration seconds; a duration of 0 or less runs until changed.</summary>
        public void SetVibration(int motorIndex, float motorLevel, float duration)
        {
            if (motorIndex < 0 || motorIndex >= levels.Length)
            {
                return;
            }
            levels[motorIndex] = Mathf.Clamp01(motorLevel);
            ends[motorIndex] = duration > 0f ? Time.unscaledTime + duration : float.MaxValue;
        }

        public float GetVibration(int motorIndex)
        {
            if (motorIndex < 0 || motorIndex >= levels.Length || Time.unscaledTime >= ends[motorIndex])
            {
                return 0f;
            }
            return levels[motorIndex];
        }

        public void StopVibration()
        {
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i] = 0f;
                ends[i] = 0f;
            }
        }
    }
}
