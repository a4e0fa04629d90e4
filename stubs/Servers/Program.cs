// Stand-in for two servers that cannot be reached from here:
//  1. the game's ad server: POST /api/getGames answers a catalog of other games to advertise
//     (read from catalog.json or $CATALOG_FILE), with placeholder images at GET /images/{appId}.png;
//  2. Discord's webhook API: POST /api/webhooks/{id}/{token} takes a forum post (payload_json plus
//     files[n] parts), keeps it in $WEBHOOK_LOG and in memory (GET /api/webhooks/posts).
// Usage: dotnet run -- [port]   (or env SERVERS_PORT; default 5080). Listens on 127.0.0.1 only.

using System.Buffers.Binary;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Nodes;

string port = args.Length > 0 ? args[0] : Env("SERVERS_PORT", "5080");

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

byte[] placeholderPng = Png.Blank(300, 140, 0x80);  // opaque grey, deliberately not 460x215
var posts = new List<JsonObject>();
long lastId = 0;
string webhookLog = Env("WEBHOOK_LOG", "webhook_posts.jsonl");

// ---- 1. Ad catalog ----

app.MapPost("/api/getGames", async (HttpRequest req) =>
{
    IFormCollection form = req.HasFormContentType ? await req.ReadFormAsync() : FormCollection.Empty;
    string brand = form["brand"];
    string lang = form["lang"];
    string gameId = form["gameId"];
    string numText = form["num"];
    if (string.IsNullOrEmpty(brand))
    {
        Console.WriteLine($"[ads] getGames brand= lang={lang} gameId={gameId} num={numText} -> result false");
        return Results.Json(new { result = false });
    }
    int num = int.TryParse(numText, out int n) ? n : 6;
    JsonNode[] entries = LoadCatalog()
        .Where(g => (string)g["appId"] != gameId)
        .Take(num)
        .Select(g => new JsonObject
        {
            ["appId"] = (string)g["appId"],
            ["title"] = (string)g["title"],
            ["link"] = (string)g["link"],
            ["image"] = $"{req.Scheme}://{req.Host}/images/{(string)g["appId"]}.png",
        })
        .ToArray();
    var data = new JsonArray(entries);
    Console.WriteLine($"[ads] getGames brand={brand} lang={lang} gameId={gameId} num={numText} -> {data.Count}");
    return Results.Json(new JsonObject { ["result"] = true, ["data"] = data });
});

app.MapGet("/images/{appId}.png", (string appId) =>
{
    bool known = LoadCatalog().Any(g => (string)g["appId"] == appId);
    return known ? Results.Bytes(placeholderPng, "image/png") : Results.NotFound();
});

// ---- 2. Discord webhook ----

app.MapPost("/api/webhooks/{id}/{token}", async (HttpRequest req, string id, string token) =>
{
    IFormCollection form = req.HasFormContentType ? await req.ReadFormAsync() : FormCollection.Empty;
    string payloadText = form["payload_json"];
    if (string.IsNullOrEmpty(payloadText))
    {
        return Results.Json(new { message = "Cannot send an empty message", code = 50006 }, statusCode: 400);
    }
    JsonObject payload = null;
    try
    {
        payload = JsonNode.Parse(payloadText) as JsonObject;
    }
    catch (JsonException)
    {
    }
    if (payload == null)
    {
        return Results.Json(new { message = "Invalid Form Body", code = 50035 }, statusCode: 400);
    }
    string threadName = (string)payload["thread_name"];
    string content = (string)payload["content"];

    // Tags may be numbers beyond the range of a double: keep their JSON text as strings.
    var tags = new JsonArray();
    foreach (JsonNode tag in (payload["applied_tags"] as JsonArray ?? []).Where(t => t != null))
    {
        tags.Add(tag.GetValueKind() == JsonValueKind.String ? tag.GetValue<string>() : tag.ToJsonString());
    }
    var files = new JsonArray();
    foreach (IFormFile file in form.Files)
    {
        string name = string.IsNullOrEmpty(file.FileName) ? file.Name : file.FileName;
        var entry = new JsonObject { ["name"] = name, ["size"] = file.Length };
        if (name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
        {
            // A zip's entry names are kept too, so a reader can see what it held.
            using var zip = new ZipArchive(file.OpenReadStream(), ZipArchiveMode.Read);
            entry["entries"] = new JsonArray(zip.Entries.Select(e => (JsonNode)e.FullName).ToArray());
        }
        files.Add(entry);
    }
    var post = new JsonObject
    {
        ["thread_name"] = threadName, ["content"] = content, ["applied_tags"] = tags, ["files"] = files,
    };
    lock (posts)
    {
        posts.Add(post);
        File.AppendAllText(webhookLog, post.ToJsonString() + "\n");
    }
    Console.WriteLine($"[discord] post \"{threadName}\" {files.Count} files");
    return Results.Json(new JsonObject
    {
        ["id"] = NextSnowflake(), ["channel_id"] = NextSnowflake(), ["content"] = content,
    });
});

app.MapGet("/api/webhooks/posts", () =>
{
    lock (posts)
    {
        return Results.Text(new JsonArray(posts.Select(p => p.DeepClone()).ToArray()).ToJsonString(), "application/json");
    }
});

app.Start();
Console.WriteLine($"Servers listening on {app.Urls.First()}");
app.WaitForShutdown();

static string Env(string name, string fallback)
{
    string value = Environment.GetEnvironmentVariable(name);
    return string.IsNullOrEmpty(value) ? fallback : value;
}

// Read on each request so that a test can swap the file; $CATALOG_FILE overrides the default.
static IEnumerable<JsonObject> LoadCatalog()
{
    string path = Env("CATALOG_FILE", Path.Combine(AppContext.BaseDirectory, "catalog.json"));
    return JsonNode.Parse(File.ReadAllText(path))["games"].AsArray().OfType<JsonObject>();
}

// Discord-like ids: milliseconds since 2015 shifted left by 22 bits, always increasing.
string NextSnowflake()
{
    long now = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1420070400000L) << 22;
    lock (posts)
    {
        lastId = Math.Max(lastId + 1, now);
        return lastId.ToString();
    }
}

static class Png
{
    // A single-colour grey RGB PNG: signature, IHDR, one IDAT (zlib), IEND.
    public static byte[] Blank(int width, int height, byte grey)
    {
        int stride = 1 + width * 3;
        var raw = new byte[height * stride];
        Array.Fill(raw, grey);
        for (int y = 0; y < height; y++)
        {
            raw[y * stride] = 0;  // filter type "none" at the start of each row
        }
        var zlib = new MemoryStream();
        using (var z = new ZLibStream(zlib, CompressionLevel.Optimal, leaveOpen: true))
        {
            z.Write(raw);
        }
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;  // bit depth
        header[9] = 2;  // colour type RGB
        var png = new MemoryStream();
        png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", zlib.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        var buf = new byte[12 + data.Length];
        BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
        System.Text.Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
        data.CopyTo(buf, 8);
        BinaryPrimitives.WriteUInt32BigEndian(buf.AsSpan(8 + data.Length), Crc32(buf.AsSpan(4, 4 + data.Length)));
        s.Write(buf);
    }

    static uint Crc32(ReadOnlySpan<byte> bytes)
    {
        uint c = 0xFFFFFFFF;
        foreach (byte x in bytes)
        {
            c ^= x;
            for (int k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
        }
        return ~c;
    }
}
