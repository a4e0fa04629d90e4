using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// The stand-in servers program (stubs/Servers, built before the tests) on a free port of 127.0.0.1,
/// with UNITY_URL_MAP pointing the ad catalog and Discord addresses at it.
/// </summary>
public sealed class TestServers : IDisposable
{
    private readonly Process process;
    private int adRequests;
    public readonly int Port;

    public TestServers()
    {
        Port = FreePort();
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "StandInServers", "Servers.dll"));
        start.ArgumentList.Add(Port.ToString());
        start.Environment["CATALOG_FILE"] = Environment.GetEnvironmentVariable("CATALOG_FILE") ?? "";
        start.Environment["WEBHOOK_LOG"] = Path.Combine(Path.GetTempPath(), $"webhook-{Port}.jsonl");
        process = Process.Start(start);
        var ready = new ManualResetEventSlim();
        process.OutputDataReceived += (s, e) =>
        {
            if (e.Data?.StartsWith("[ads] getGames") == true)
            {
                Interlocked.Increment(ref adRequests);
            }
            if (e.Data?.StartsWith("Servers listening") == true)
            {
                ready.Set();
            }
        };
        process.BeginOutputReadLine();
        if (!ready.Wait(TimeSpan.FromSeconds(60)))
        {
            throw new TimeoutException("the stand-in servers did not start");
        }
        MapUrls(Port);
    }

    /// <summary>How many ad lists the catalog server has answered.</summary>
    public int AdRequests => adRequests;

    public static void MapUrls(int port)
    {
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", $"https://api.gamecatalog.example/=http://127.0.0.1:{port}/;https://discord.com/=http://127.0.0.1:{port}/");
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>What the webhook stand-in has received.</summary>
    public JsonArray WebhookPosts()
    {
        using var http = new HttpClient();
        return (JsonArray)JsonNode.Parse(http.GetStringAsync($"http://127.0.0.1:{Port}/api/webhooks/posts").Result);
    }

    /// <summary>The addresses stay mapped to the closed port, so later requests fail here and go nowhere else.</summary>
    public void Dispose()
    {
        process.Kill(true);
        process.WaitForExit(5000);
        process.Dispose();
    }
}
