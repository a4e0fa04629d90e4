/*
 * Tests for the bug report panel. Each test opens the debug panel through its FSM event, fills the
 * title and description fields with Host commands, and checks focus, the screenshot preview, the
 * JSON body the test server received and the page that is opened afterwards. IClassFixture gives
 * all tests in the class one shared TestServers, so each test records the post count before
 * sending and compares with it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Job 27: the debug panel captures the screen and posts the bug report to the stand-in Discord webhook.</summary>
public class BugReportTests : IClassFixture<TestServers>
{
    private readonly TestServers server;

    public BugReportTests(TestServers server)
    {
        this.server = server;
    }

    private GameScene Open()
    {
        // URLs are mapped to the fixture's port before the scene starts.
        TestServers.MapUrls(server.Port);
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
        // The preview is as wide as the screen, and its first pixel has the camera's background
        // red.
        Assert.Equal(Camera.main.backgroundColor.r, shot.GetPixels()[0].r, 2);

        Host.Run("send BugTitleField Submit");
        Assert.Same(scene.bugReport.inputField_Description.gameObject, Selected);
        Host.Run("send BugDescriptionField Submit");
        // Submit moves focus from title to description to the enter button.
        Assert.Same(scene.bugReport.btnEnter.gameObject, Selected);

        Host.Run("set BugTitleField Crash");
        Host.Run("click BugCancelButton");
        // Cancel empties the title and hides the debug panel.
        Assert.Equal("", scene.bugReport.inputField_Title.text);
        Assert.False(scene.debugPanel.gameObject.activeSelf);
    }

    [Fact]
    public void EnterWithAnEmptyFieldSendsNothingAndPlaysTheFullSound()
    {
        GameScene scene = Open();
        int before = server.WebhookPosts().Count;
        Host.Run("click BugEnterButton");
        Assert.Contains("event:/UI/Full", FmodHost.Playing);
        // With both fields empty, Enter plays the full sound and focuses the title.
        Assert.Same(scene.bugReport.inputField_Title.gameObject, Selected);

        Host.Run("set BugTitleField Crash");
        Host.Run("click BugEnterButton");
        // With only a title filled in, focus goes to the description field.
        Assert.Same(scene.bugReport.inputField_Description.gameObject, Selected);
        UnityHost.Run(0.5f);
        Assert.Equal(before, server.WebhookPosts().Count);
        // Half a second later nothing has been posted and no page has been opened.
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
        // The player position appears as x and y joined by " , ".
        Assert.Contains("* PlayerPosition: 1.5 , -2", content);
        Assert.EndsWith("\nDescription:\n" + description, content);
        Assert.Equal(new[] { "1429762141161783386", "1430470604904992859" }, post["applied_tags"].AsArray().Select(t => (string)t));
        Assert.Equal(new[] { "image.png", "LogFiles.zip" }, post["files"].AsArray().Select(f => (string)f["name"]));
        // The zip lists its entries out of order, so they are sorted ordinally before comparing.
        Assert.Equal(new[] { "Player.log", SaveManager.SaveFileName, "systemInfo.txt" }, post["files"][1]["entries"].AsArray().Select(e => (string)e).OrderBy(e => e, StringComparer.Ordinal));
        Assert.Contains(UnityHost.Logs, l => l.Contains("附加 EasySave3"));

        string url = UnityHost.OpenedUrls.Single();
        Assert.StartsWith("https://bug-report-worker.example/success?q=", url);
        // The q parameter holds URL-escaped Base64 of UTF-8 JSON, decoded here in reverse order.
        var info = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(url.Substring(url.IndexOf("q=") + 2)))));
        Assert.Matches(@"^https://discord\.com/channels/SERVER_ID/\d+/\d+$", (string)info["msg"]);
        Assert.Equal("Stuck", (string)info["rpt_title"]);
        // The 520-character description is cut to its first 500 characters plus "...", 503 in all.
        Assert.Equal(new string('d', 500) + "...", (string)info["rpt_desc"]);
    }

    [Fact]
    public void DemoTagsAndNoSaveFileAndAFailedPostOpensNothing()
    {
        GameScene scene = Open();
        GameData.playerData.IsDemoVersion = true;
        JsonObject withoutSave = Send("Demo", "no save");
        // The demo flag changes the second applied tag.
        Assert.Equal("1463442684470497340", (string)withoutSave["applied_tags"][1]);
        // Without a save file the zip holds only two entries.
        Assert.Equal(2, withoutSave["files"][1]["entries"].AsArray().Count);
        Assert.Contains(UnityHost.Logs, l => l.Contains("找不到指定的存檔檔案"));

        // Nothing listens on the webhook's address: the post fails and no page is opened.
        UnityHost.OpenedUrls.Clear();
        // Port 1 on loopback has nothing listening.
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://discord.com/=http://127.0.0.1:1/");
        Host.Run("click BugEnterButton");
        Assert.True(UnityHost.RunUntil(() => UnityHost.Logs.Any(l => l.Contains("[Webhook] Sending failed")), 10));
        Assert.Empty(UnityHost.OpenedUrls);
    }

    /// <summary>
    /// Waits up to 10 seconds for the success page to open as the sign of completion, then checks
    /// for exactly one new post and returns it.
    /// </summary>
    private JsonObject Send(string title, string description)
    {
        int before = server.WebhookPosts().Count;
        Host.Run($"set BugTitleField {title}");
        Host.Run($"set BugDescriptionField {description}");
        Host.Run("click BugEnterButton");
        Assert.True(UnityHost.RunUntil(() => UnityHost.OpenedUrls.Count > 0, 10));
        JsonArray posts = server.WebhookPosts();
        Assert.Equal(before + 1, posts.Count);
        return posts[before].AsObject();
    }
}
