using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Nodes;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Runs the stand-in servers' built program on a free port for the bug report tests.</summary>
public sealed class WebhookServer : IDisposable
{
    private readonly Process process;
    public readonly int Port;

    public WebhookServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(FindServers());
        start.ArgumentList.Add(Port.ToString());
        start.Environment["WEBHOOK_LOG"] = Path.Combine(Path.GetTempPath(), $"webhook-{Port}.jsonl");
        process = Process.Start(start);
        process.BeginOutputReadLine();
        for (int i = 0; i < 200 && Posts() == null; i++)
        {
            System.Threading.Thread.Sleep(50);
        }
    }

    /// <summary>The built Servers.dll: in the artifacts folder beside the tests, or in stubs/Servers/bin.</summary>
    private static string FindServers([CallerFilePath] string here = "")
    {
        string[] candidates =
        {
            Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../Servers/debug/Servers.dll")),
            Path.Combine(Path.GetDirectoryName(here), "../stubs/Servers/bin/Debug/net10.0/Servers.dll"),
        };
        return candidates.FirstOrDefault(File.Exists) ?? throw new FileNotFoundException("Build stubs/Servers first");
    }

    public JsonArray Posts()
    {
        using var http = new HttpClient();
        try { return JsonNode.Parse(http.GetStringAsync($"http://127.0.0.1:{Port}/api/webhooks/posts").Result) as JsonArray; }
        catch (AggregateException) { return null; }
    }

    public void Dispose()
    {
        process.Kill();
        process.Dispose();
    }
}

/// <summary>Job 27: the debug panel captures the screen and posts the bug report to the stand-in Discord webhook.</summary>
public class BugReportTests : IClassFixture<WebhookServer>
{
    private readonly WebhookServer server;

    public BugReportTests(WebhookServer server)
    {
        this.server = server;
    }

    private GameScene Open()
    {
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", $"https://discord.com/=http://127.0.0.1:{server.Port}/");
        GameScene scene = TestScene.Start();
        Host.Run("fsm PlayMakerOpenDebugPanel");
        return scene;
    }

    private static GameObject Selected => EventSystem.current.currentSelectedGameObject;
    [Fact]
    public void OpenShowsTheCameraPictureAndSubmitMovesOnThenCancelClears()
    {
        GameScene scene = Open();
        Assert.Same(scene.bugReport.inputField_Title.gameObject, Selected);
        Texture2D shot = scene.bugReport.image_ScreenshotPreview.sprite.texture;
        Assert.Equal(Screen.width, shot.width);
        Assert.Equal(Camera.main.backgroundColor.r, shot.GetPixels()[0].r, 2);

        Host.Run("send BugTitleField Submit");
        Assert.Same(scene.bugReport.inputField_Description.gameObject, Selected);
        Host.Run("send BugDescriptionField Submit");
        Assert.Same(scene.bugReport.btnEnter.gameObject, Selected);

        Host.Run("set BugTitleField Crash");
        Host.Run("click BugCancelButton");
        Assert.Equal("", scene.bugReport.inputField_Title.text);
        Assert.False(scene.debugPanel.gameObject.activeSelf);
    }

    [Fact]
    public void EnterWithAnEmptyFieldSendsNothingAndPlaysTheFullSound()
    {
        GameScene scene = Open();
        int before = server.Posts().Count;
        Host.Run("click BugEnterButton");
        Assert.Contains("event:/UI/Full", FmodHost.Playing);
        Assert.Same(scene.bugReport.inputField_Title.gameObject, Selected);

        Host.Run("set BugTitleField Crash");
        Host.Run("click BugEnterButton");
        Assert.Same(scene.bugReport.inputField_Description.gameObject, Selected);
        UnityHost.Run(0.5f);
        Assert.Equal(before, server.Posts().Count);
        Assert.Empty(UnityHost.OpenedUrls);
    }

    [Fact]
    public void ReportIsPostedOnceWithInfoTagsFilesAndOpensTheSuccessPage()
    {
        GameScene scene = Open();
        FsmVariables.GlobalVariables.FindFsmVector2("Delilah_Position2D").Value = new Vector2(1.5f, -2);
        File.WriteAllText(SaveManager.SaveFilePath, "{}");
        string description = new string('d', 520);
        JsonObject post = Send("Stuck", description);

        Assert.Equal(Application.productName + " - Stuck", (string)post["thread_name"]);
        string content = (string)post["content"];
        Assert.Contains("* OS: ", content);
        Assert.Contains("* Game Version: " + Application.version, content);
        Assert.Contains("* PlayerPosition: 1.5 , -2", content);
        Assert.EndsWith("\nDescription:\n" + description, content);
        Assert.Equal(new[] { "1429762141161783386", "1430470604904992859" }, post["applied_tags"].AsArray().Select(t => (string)t));
        Assert.Equal(new[] { "image.png", "LogFiles.zip" }, post["files"].AsArray().Select(f => (string)f["name"]));
        Assert.Contains(UnityHost.Logs, l => l.Contains("附加 EasySave3"));

        string url = UnityHost.OpenedUrls.Single();
        Assert.StartsWith("https://bug-report-worker.example/success?q=", url);
        var info = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(url.Substring(url.IndexOf("q=") + 2)))));
        Assert.Matches(@"^https://discord\.com/channels/SERVER_ID/\d+/\d+$", (string)info["msg"]);
        Assert.Equal("Stuck", (string)info["rpt_title"]);
        Assert.Equal(new string('d', 500) + "...", (string)info["rpt_desc"]);
    }

    [Fact]
    public void DemoTagsAndNoSaveFileAndAFailedPostOpensNothing()
    {
        GameScene scene = Open();
        GameData.playerData.IsDemoVersion = true;
        JsonObject withoutSave = Send("Demo", "no save");
        Assert.Equal("1463442684470497340", (string)withoutSave["applied_tags"][1]);
        Assert.Contains(UnityHost.Logs, l => l.Contains("找不到指定的存檔檔案"));

        // Nothing listens on the webhook's address: the post fails and no page is opened.
        UnityHost.OpenedUrls.Clear();
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://discord.com/=http://127.0.0.1:1/");
        Host.Run("click BugEnterButton");
        Assert.True(UnityHost.RunUntil(() => UnityHost.Logs.Any(l => l.Contains("[Webhook] Sending failed")), 10));
        Assert.Empty(UnityHost.OpenedUrls);
    }

    private JsonObject Send(string title, string description)
    {
        int before = server.Posts().Count;
        Host.Run($"set BugTitleField {title}");
        Host.Run($"set BugDescriptionField {description}");
        Host.Run("click BugEnterButton");
        Assert.True(UnityHost.RunUntil(() => UnityHost.OpenedUrls.Count > 0, 10));
        JsonArray posts = server.Posts();
        Assert.Equal(before + 1, posts.Count);
        return posts[before].AsObject();
    }
}
