// Stand-in for Easy Save 3's ES3 static API (ES3.Save, ES3.Load): values kept
// by key in SaveFile.es3 (JSON) in the persistent data path, read and written on every call.
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class ES3
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    static string FilePath => Path.Combine(UnityEngine.Application.persistentDataPath, "SaveFile.es3");

    static JsonObject Read()
    {
        return File.Exists(FilePath) ? JsonNode.Parse(File.ReadAllText(FilePath)) as JsonObject ?? new JsonObject() : new JsonObject();
    }

    static void Write(JsonObject root)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        File.WriteAllText(FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }

    /// <summary>Stores the value under the key as {"__type", "value"}, as Easy Save lays out its file.</summary>
    public static void Save<T>(string key, T value)
    {
        var root = Read();
        root[key] = new JsonObject
        {
            ["__type"] = typeof(T).FullName,
            ["value"] = JsonSerializer.SerializeToNode(value, options)
        };
        Write(root);
    }

    /// <summary>The saved value; with no file or key, the default.</summary>
    public static T Load<T>(string key, T defaultValue)
    {
        var root = Read();
        if (root[key] is not JsonObject entry)
            return defaultValue;
        return entry["value"].Deserialize<T>(options);
    }
}
