using System;
using System.Linq;
using Rewired;
using StandIn;

public static partial class Program
{
    /// <summary>
    /// press &lt;element&gt; (down for one frame), hold &lt;element&gt; (down until release), release &lt;element&gt;,
    /// pad &lt;device name&gt; (connects a pad, e.g. "Xbox Controller" or "DualSense"), vibration (prints the pad's motors).
    /// Elements: Keyboard/Enter, Mouse/LeftButton, Joystick/South, Joystick/LeftStickX+ ...
    /// </summary>
    static partial void RegisterControllerCommands()
    {
        Commands["press"] = a => RewiredHost.Press(a[0]);
        Commands["hold"] = a => RewiredHost.Press(a[0], true);
        Commands["release"] = a => RewiredHost.Release(a[0]);
        Commands["pad"] = a =>
        {
            Joystick pad = RewiredHost.ConnectJoystick(string.Join(" ", a));
            Console.WriteLine("Connected pad " + pad.name + " (" + ControllerManager.GetBrand(pad.name) + ")");
        };
        Commands["vibration"] = a =>
        {
            foreach (Joystick pad in ReInput.controllers.Joysticks)
            {
                Console.WriteLine(pad.name + " motors: " + string.Join(" ", Enumerable.Range(0, pad.vibrationMotorCount).Select(i => pad.GetVibration(i).ToString("0.##"))));
            }
        };
    }
}
