using System;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's scene in code, as the scene file would lay it out. Each part of the game adds
/// its objects in its own Build method (the Scene*.cs files beside this one), in this order.
/// </summary>
public partial class GameScene
{
    /// <summary>The folder of the JSON data that the game's assets hold.</summary>
    public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "data");

    /// <summary>The UI root that the panels hang under.</summary>
    public GameObject canvas;

    public static GameScene Current { get; private set; }

    public static void Register()
    {
        UnityHost.RegisterScene(0, "Main", () => { Current = new GameScene(); Current.Build(); });
        UnityHost.RegisterScene(1, "Second", () => { Current = new GameScene(); Current.BuildSecond(); });
    }

    /// <summary>Registers the scenes and loads scene 0, as the player starts the game.</summary>
    public static void Boot()
    {
        InstallStreamingAssets();
        Register();
        DeclareGlobals();
        UnityHost.Boot(0, typeof(GameDataManager).Assembly, typeof(UnityHost).Assembly);
    }

    private void Build()
    {
        BuildCore();
        BuildAudio();
        BuildSteam();
        BuildController();
        BuildPanels();
        BuildSettings();
        BuildDialogue();
        BuildAds();
        BuildDebugPanel();
        BuildFsmObjects();
        BuildAudioControls();
        BuildControllerPrompts();
    }

    /// <summary>The data folder of a built game holds its StreamingAssets; put the example's there.</summary>
    private static void InstallStreamingAssets()
    {
        string source = Path.Combine(DataFolder, "StreamingAssets");
        if (!Directory.Exists(source))
        {
            return;
        }
        Directory.CreateDirectory(Application.streamingAssetsPath);
        foreach (string file in Directory.GetFiles(source))
        {
            File.Copy(file, Path.Combine(Application.streamingAssetsPath, Path.GetFileName(file)), true);
        }
    }

    /// <summary>A second, small scene, so that a scene load can be seen.</summary>
    private void BuildSecond()
    {
        new GameObject("SecondSceneMarker");
    }

    partial void BuildAudio();
    partial void BuildSteam();
    partial void BuildController();
    partial void BuildPanels();
    partial void BuildSettings();
    partial void BuildDialogue();
    partial void BuildAds();
    partial void BuildDebugPanel();
    partial void BuildFsmObjects();
    partial void BuildAudioControls();
    partial void BuildControllerPrompts();

    // ---------------------------------------------------------------- helpers for the parts

    /// <summary>A plain object, optionally under a parent, with the given components.</summary>
    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>A UI object (with a RectTransform of the given size) under a parent.</summary>
    public static GameObject MakeUI(string name, Transform parent, float width = 100, float height = 30, params Type[] components)
    {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>Sets a serialized field (private ones too), as the inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        UnityHost.SetField(target, field, value);
    }

    /// <summary>Reads a JSON file of example/data into an asset, as Unity loads an asset's data.</summary>
    public static T LoadAsset<T>(string file) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = Path.GetFileNameWithoutExtension(file);
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(DataFolder, file)), asset);
        return asset;
    }

    /// <summary>A blank placeholder sprite (missing art), registered by name for JSON data.</summary>
    public static Sprite BlankSprite(string name, int width = 4, int height = 4)
    {
        if (UnityHost.Assets.TryGetValue(name, out Object existing) && existing is Sprite s)
        {
            return s;
        }
        var texture = new Texture2D(width, height) { name = name };
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        UnityHost.Assets[name] = sprite;
        return sprite;
    }
}
