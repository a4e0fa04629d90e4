using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example host does, in fresh data folders. The game keeps static state, so
/// each start first puts every static field of the game's assembly back to its first value.
/// </summary>
public static class TestScene
{
    private static Dictionary<FieldInfo, object> firstValues;
    private static string dataPath;
    private static string persistentPath;

    /// <summary>A first start of the game in new, empty data folders.</summary>
    public static GameScene Start()
    {
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        dataPath = Path.Combine(root, "Data");
        persistentPath = Path.Combine(root, "Persistent");
        return Restart();
    }

    /// <summary>Quits and starts the game again in the same data folders, as a second run.</summary>
    public static GameScene Restart()
    {
        UnityHost.Echo = false;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_URL_MAP")))
        {
            // No test sends anything off this machine: without a server the addresses go to a closed port.
            TestServers.MapUrls(TestServers.FreePort());
        }
        UnityHost.Reset(dataPath, persistentPath);
        ResetStatics();
        GameScene.Boot();
        UnityHost.Frame();
        return GameScene.Current;
    }

    private static void ResetStatics()
    {
        Assembly game = typeof(GameDataManager).Assembly;
        if (firstValues == null)
        {
            firstValues = new Dictionary<FieldInfo, object>();
            foreach (Type t in game.GetTypes())
            {
                if (t.ContainsGenericParameters)
                {
                    continue;
                }
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        firstValues[f] = f.GetValue(null);
                    }
                }
            }
        }
        foreach (var pair in firstValues)
        {
            if (pair.Value is IDictionary d)
            {
                d.Clear();
            }
            else if (pair.Value is IList l && !(pair.Value is Array))
            {
                l.Clear();
            }
            pair.Key.SetValue(null, pair.Value);
        }
    }
}

/// <summary>Types a line to the example host, as a player would.</summary>
public static class Host
{
    public static void Run(string line)
    {
        Program.RegisterCommands();
        Program.Execute(line);
    }
}
