/*
 * Runs the console host. Main registers commands, boots the scene, runs 0.1 s of frames, then
 * reads standard input line by line until input ends or the quit command sets QuitRequested.
 * Execute splits a line with Split, looks up its first word in Commands, runs the command on the
 * remaining words and then advances one frame; any exception becomes a "Command failed" line.
 * Find, ParseValue-backed SetValue and Dump are helpers for the command files of this partial
 * class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using Pointer = StandIn.Pointer;

/// <summary>
/// The example host: does the Unity player's part. It builds the scene, runs frames and reads one
/// command a line from standard input (see README.md); with no input it runs a few frames and exits.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// One frame at 60 frames per second; every command step and wait advances time by this amount.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>Each command takes the words after its name.</summary>
    public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();

    public static int Main(string[] args)
    {
        // UTF-8 output keeps non-ASCII game text readable.
        Console.OutputEncoding = Encoding.UTF8;
        RegisterCommands();
        GameScene.Boot();
        UnityHost.Run(0.1f, FrameTime);
        string line;
        // QuitRequested is checked before each read, so no line is read after "quit".
        while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are neither echoed nor run, which lets
            // command scripts carry comments.
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            // The echo ties each block of output to the command that produced it.
            Console.WriteLine("> " + line);
            Execute(line);
        }
        UnityHost.Quit();
        return 0;
    }

    public static void Execute(string line)
    {
        string[] words = Split(line);
        // The lookup is case-sensitive; an unknown name prints the known commands in sorted order.
        if (!Commands.TryGetValue(words[0], out Action<string[]> command))
        {
            Console.WriteLine("Unknown command: " + words[0] + " (commands: " + string.Join(", ", Commands.Keys.OrderBy(k => k)) + ")");
            return;
        }
        try
        {
            command(words.Skip(1).ToArray());
            // One frame runs only after a command that did not throw, so effects that wait for the
            // next Update show up before the next line.
            UnityHost.Frame(FrameTime);
        }
        catch (Exception e)
        {
            // Only the message is printed, and the scene keeps whatever the command had already
            // changed.
            Console.WriteLine("Command failed: " + e.Message);
        }
    }

    /// <summary>Splits on spaces, keeping "quoted text" together.</summary>
    private static string[] Split(string line)
    {
        var words = new List<string>();
        var current = new StringBuilder();
        bool quoted = false;
        foreach (char c in line)
        {
            if (c == '"')
            {
                // Quote marks toggle the state and are dropped: `type "hello world"` gives
                // ["type", "hello world"]. An unclosed quote keeps the rest of the line as one
                // word.
                quoted = !quoted;
            }
            else if (c == ' ' && !quoted)
            {
                // Only spaces separate words, and runs of spaces produce no empty words.
                if (current.Length > 0)
                {
                    words.Add(current.ToString());
                    current.Clear();
                }
            }
            else
            {
                current.Append(c);
            }
        }
        if (current.Length > 0)
        {
            words.Add(current.ToString());
        }
        return words.ToArray();
    }

    public static GameObject Find(string name)
    {
        // A missing name throws, so commands need no null checks of their own.
        return UnityHost.FindAny(name) ?? throw new ArgumentException("No object named " + name);
    }

    /// <summary>Fills Commands once; the tests call it too.</summary>
    public static void RegisterCommands()
    {
        // Makes repeated calls do nothing, so tests can call this in addition to Main.
        if (Commands.ContainsKey("quit"))
        {
            return;
        }
        Commands["quit"] = a => UnityHost.QuitRequested = true;
        Commands["wait"] = a => UnityHost.Run(float.Parse(a[0], CultureInfo.InvariantCulture), FrameTime);
        Commands["frames"] = a => { for (int i = 0; i < int.Parse(a[0]); i++) UnityHost.Frame(FrameTime); };
        Commands["dump"] = a => Dump(a.Length > 0 ? Find(a[0]).transform : null);
        // The word "none" clears the selection instead of looking up an object.
        Commands["select"] = a => EventSystem.current.SetSelectedGameObject(a[0] == "none" ? null : Find(a[0]));
        Commands["click"] = a => Pointer.Click(Find(a[0]));
        Commands["hover"] = a => Pointer.Enter(Find(a[0]));
        Commands["unhover"] = a => Pointer.Exit(Find(a[0]));
        Commands["set"] = a => SetValue(Find(a[0]), string.Join(" ", a.Skip(1)));
        // The third word, when present, is passed as the message's argument; otherwise null is
        // passed.
        Commands["send"] = a => Find(a[0]).SendMessage(a[1], a.Length > 2 ? a[2] : null);
        Commands["timescale"] = a => Time.timeScale = float.Parse(a[0], CultureInfo.InvariantCulture);
        RegisterFsmCommands();
        RegisterControllerCommands();
        RegisterSteamCommands();
        RegisterAdsCommands();
        RegisterPanelsCommands();
        RegisterAudioCommands();
    }

    static partial void RegisterFsmCommands();
    static partial void RegisterControllerCommands();
    static partial void RegisterSteamCommands();
    static partial void RegisterAdsCommands();
    static partial void RegisterPanelsCommands();
    static partial void RegisterAudioCommands();

    /// <summary>Sets what a player would set on a control: a toggle, slider, dropdown or input field.</summary>
    private static void SetValue(GameObject target, string value)
    {
        // Components are tried in order, and each one checks isOn, then value, then text; the
        // first writable property found is set and the method returns. For example, a Toggle gets
        // isOn and a Slider gets value.
        foreach (Component c in target.GetComponents<Component>())
        {
            foreach (string name in new[] { "isOn", "value", "text" })
            {
                PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, ParseValue(p.PropertyType, value));
                    return;
                }
            }
        }
        throw new ArgumentException(target.name + " has no control to set");
    }

    /// <summary>Prints the scene's objects with their active state and their controls' texts and values.</summary>
    public static void Dump(Transform root = null)
    {
        if (root != null)
        {
            DumpObject(root, 0);
            return;
        }
        // Starts from root objects only, since DumpObject recurses into children; ToArray takes a
        // snapshot of the list before printing begins.
        foreach (GameObject go in UnityHost.SceneObjects().Where(g => g.transform.parent == null).ToArray())
        {
            DumpObject(go.transform, 0);
        }
    }

    private static void DumpObject(Transform t, int depth)
    {
        GameObject go = t.gameObject;
        var parts = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is Transform)
            {
                continue;
            }
            string detail = Describe(c);
            parts.Add(c.GetType().Name + (detail.Length > 0 ? "(" + detail + ")" : ""));
        }
        // "+" marks an object that is active itself and "-" one that is not, and each level of
        // depth adds two spaces of indent.
        Console.WriteLine(new string(' ', depth * 2) + (go.activeSelf ? "+ " : "- ") + go.name + (parts.Count > 0 ? "  [" + string.Join(", ", parts) + "]" : ""));
        foreach (Transform child in t)
        {
            DumpObject(child, depth + 1);
        }
    }

    private static string Describe(Component c)
    {
        var parts = new List<string>();
        foreach (string name in new[] { "text", "font", "isOn", "value", "alpha", "sprite", "state", "AnimationState", "url", "clip", "frame", "time", "targetTexture", "waitForFirstFrame", "matchWidthOrHeight" })
        {
            PropertyInfo p = c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
            if (p != null || f != null)
            {
                // When a type has both a property and a field with the same name, the property's
                // value is used.
                parts.Add(name + "=" + Format(p != null ? p.GetValue(c) : f.GetValue(c)));
            }
        }
        // These two material floats are printed only for sprite renderers that have a shared
        // material.
        if (c is SpriteRenderer r && r.sharedMaterial != null)
        {
            foreach (string name in new[] { "_RightShadowMask", "_LeftShadowMask" })
            {
                parts.Add(name + "=" + Format(r.sharedMaterial.GetFloat(name)));
            }
        }
        return string.Join(" ", parts);
    }

    private static string Format(object v)
    {
        // Unity objects that compare equal to null print as "none", as does a plain null. Floats
        // and doubles are printed with at most three decimals in invariant culture, so 0.5f prints
        // as "0.5".
        return v is Object o ? (o == null ? "none" : o.name) : v is float || v is double ? ((IFormattable)v).ToString("0.###", CultureInfo.InvariantCulture) : v?.ToString() ?? "none";
    }
}
