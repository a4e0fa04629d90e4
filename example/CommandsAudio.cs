/*
 * Gives the console reflective access to the audio manager, plus two helpers. CallAudioManager
 * tries each public AudioManager method with the given name, converting the remaining words with
 * ToArgument, and invokes the first whose parameter count and conversions fit on
 * AudioManager.Instance. A returned EventInstance is stored in lastInstance so that a later call
 * can pass it as "last"; any other non-null result is printed. ParseVector is shared by ToArgument
 * and the move command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FMOD.Studio;
using FMODUnity;
using StandIn;
using UnityEngine;

/// <summary>
/// Audio commands: `audio <AudioManager method> <args>` calls the manager as the game's other scripts
/// would (events by path, objects by name, positions as x,y,z, `last` for the last instance a call
/// returned); `sounds` lists what is playing, with positions and volumes; `move <object> x,y,z` places an object.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// Stays at its default value until an audio call returns an EventInstance.
    /// </summary>
    private static EventInstance lastInstance;

    static partial void RegisterAudioCommands()
    {
        Commands["audio"] = CallAudioManager;
        Commands["sounds"] = a => Console.WriteLine("playing: " + string.Join(", ", FmodHost.PlayingInstances.Select(i =>
            $"{i.ev.path} at {i.attributes.position.x:0.##},{i.attributes.position.y:0.##},{i.attributes.position.z:0.##} volume {i.volume:0.##}")));
        Commands["move"] = a => Find(a[0]).transform.position = ParseVector(a[1]);
    }

    private static void CallAudioManager(string[] a)
    {
        // Reflection does not promise an order for overloads, so when two of them fit the same
        // words, either one may be called.
        foreach (MethodInfo m in typeof(AudioManager).GetMethods().Where(m => m.Name == a[0]))
        {
            ParameterInfo[] ps = m.GetParameters();
            // Skips an overload that takes fewer parameters than words were given, or whose
            // parameters beyond those words are not all optional. Example: "audio Play event:/x
            // 1,2,3" supplies two arguments, so a three-parameter overload is kept only if its
            // third parameter is optional.
            if (ps.Length < a.Length - 1 || ps.Skip(a.Length - 1).Any(p => !p.IsOptional))
            {
                continue;
            }
            object[] args;
            try
            {
                // Parameters with no matching word take their declared default value.
                args = ps.Select((p, i) => i + 1 < a.Length ? ToArgument(a[i + 1], p.ParameterType) : p.DefaultValue).ToArray();
            }
            catch (Exception)
            {
                // A word that fails to convert only rules out this overload; the loop goes on to
                // the next one.
                continue;
            }
            // Exceptions thrown by the method are not caught here; MethodInfo.Invoke wraps them
            // and they reach Execute.
            object result = m.Invoke(AudioManager.Instance, args);
            if (result is EventInstance instance)
            {
                lastInstance = instance;
            }
            else if (result != null)
            {
                Console.WriteLine(a[0] + ": " + result);
            }
            return;
        }
        // Reached only when no overload accepted the words.
        throw new ArgumentException("AudioManager has no " + a[0] + " taking " + string.Join(" ", a.Skip(1)));
    }

    private static object ToArgument(string word, Type type)
    {
        if (type == typeof(EventReference))
        {
            // Only words containing ":/" are taken as event paths; any other word throws, which
            // rules out the overload.
            return word.Contains(":/") ? RuntimeManager.PathToEventReference(word) : throw new FormatException(word);
        }
        if (type == typeof(EventInstance))
        {
            // The word "last" is the only way to pass an instance.
            return word == "last" ? lastInstance : throw new FormatException(word);
        }
        if (type == typeof(Vector3))
        {
            return ParseVector(word);
        }
        return ParseValue(type, word);
    }

    private static Vector3 ParseVector(string word)
    {
        // Needs at least three comma-separated numbers and ignores any beyond the third. Invariant
        // culture means "1.5" parses the same under any locale.
        float[] v = word.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(v[0], v[1], v[2]);
    }
}
