/*
 * Tests for the game-ad manager singleton. Each test points the catalog at a local test server
 * that serves a temp copy of a catalog JSON, starts the scene and pumps frames with
 * UnityHost.RunUntil. It then checks the downloaded ad list, the JSON cache in persistentDataPath,
 * the retry counters and the ad panel's tiles. xUnit builds a new instance for each test, so each
 * test gets its own catalog path. Dispose stops the server, clears both environment variables and
 * deletes that catalog, so nothing carries into the next test. StartServer sets CATALOG_FILE
 * before it constructs TestServers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 28: game ads from the stand-in catalog server, their cache, and the ad panel.</summary>
public class AdsTests : IDisposable
{
    /// <summary>
    /// A new GUID per instance keeps tests from sharing one catalog, so the panel test can rewrite
    /// its copy without touching any other test.
    /// </summary>
    private readonly string catalog = Path.Combine(Path.GetTempPath(), "catalog-" + Guid.NewGuid().ToString("N") + ".json");
    /// <summary>
    /// Null until StartServer runs and again after StopServer. AdRequests counts only the fetches
    /// seen by the current server.
    /// </summary>
    private TestServers server;

    static PersistentGameAdManager Ads => PersistentGameAdManager.Instance;
    static string CacheFile => Path.Combine(Application.persistentDataPath, "gameads_cache.json");
    /// <summary>
    /// A finished fetch needs both conditions: the cache file has been written and the manager has
    /// stopped downloading.
    /// </summary>
    static bool Idle() => File.Exists(CacheFile) && !Ads.IsDownloading;

    [Fact]
    public void StartFetchesResizesCachesAndFillsTiles()
    {
        StartServer();
        GameScene scene = TestScene.Start();
        Assert.True(Ads.gameObject.GetInstanceID() < scene.canvas.GetInstanceID());
        Assert.True(UnityHost.RunUntil(Idle));

        Assert.Equal(6, Ads.GameAds.Count);
        // 1003 is the appId the tests pass to FetchGameAds, and that app must not appear among the
        // fetched ads.
        Assert.DoesNotContain(Ads.GameAds, a => a.appId == "1003");
        // Every image is resized to 460x215, whatever its source size.
        Assert.All(Ads.GameAds, a => Assert.Equal((460, 215), (a.imageTexture.width, a.imageTexture.height)));
        // Index 460 * 100 + 200 is row 100, column 200 of the row-major pixel array. The red
        // channel must equal 0x80 / 255, about 0.502, to two decimal places.
        Assert.Equal(0x80 / 255f, Ads.GameAds[0].imageTexture.GetPixels()[460 * 100 + 200].r, 2);
        var saved = JsonUtility.FromJson<SavedGameAdsData>(File.ReadAllText(CacheFile));
        var png = new Texture2D(2, 2);
        // LoadImage replaces the 2x2 placeholder size, so the next assert shows that the cache
        // stores the resized PNG and not the source image.
        Assert.True(png.LoadImage(saved.savedAds[5].imageData));
        Assert.Equal((460, 215), (png.width, png.height));
        // The tiles show the titles in the same order as the ad list.
        Assert.Equal(Ads.GameAds.Select(a => a.title), Program.AdTiles().Select(t => t.transform.Find("AdTitle").GetComponent<Text>().text));
    }

    [Fact]
    public void LaterStartShowsCacheAtOnceAndStillFetchesExpiredCacheWaits()
    {
        StartServer();
        TestScene.Start();
        Assert.True(UnityHost.RunUntil(Idle));
        // The first start sends exactly one request.
        Assert.Equal(1, server.AdRequests);

        TestScene.Restart();
        // Six tiles exist right after the restart, before any frame runs, so they come from the
        // cache.
        Assert.Equal(6, Program.AdTiles().Count);
        Assert.True(UnityHost.GetField<bool>(Ads, "isDownloadComplete"));
        // Even with a valid cache, the manager still fetches, which raises the request count to 2.
        Assert.True(UnityHost.RunUntil(() => server.AdRequests == 2 && !Ads.IsDownloading));
        // A fetch with other parameters sends them, not the cached ones.
        Ads.FetchGameAds("ExampleStudio", "English", "1003", 3);
        Assert.True(UnityHost.RunUntil(() => server.AdRequests == 3 && !Ads.IsDownloading));
        // The fourth argument limits the list: 3 ads here instead of 6.
        Assert.Equal(3, Ads.GameAds.Count);

        var saved = JsonUtility.FromJson<SavedGameAdsData>(File.ReadAllText(CacheFile));
        // Moving the saved timestamp 25 hours back (90000 seconds) makes the cache count as
        // expired.
        saved.timestamp -= 25 * 3600;
        File.WriteAllText(CacheFile, JsonUtility.ToJson(saved));
        TestScene.Restart();
        Assert.True(Ads.IsHasGameAds);
        // With an expired cache the manager still reports ads, but no tiles appear and
        // isDownloadComplete stays false until the new fetch fills the six tiles.
        Assert.Empty(Program.AdTiles());
        Assert.False(UnityHost.GetField<bool>(Ads, "isDownloadComplete"));
        Assert.True(UnityHost.RunUntil(() => Program.AdTiles().Count == 6));
    }

    [Fact]
    public void FailuresRetryStopFallBackOrKeepTheShownList()
    {
        // The catalog host is mapped to a free local port where nothing is started, so every fetch
        // in this part fails.
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://api.gamecatalog.example/=http://127.0.0.1:" + TestServers.FreePort() + "/");
        GameScene scene = TestScene.Start();
        int failed = 0, closed = 0;
        Ads.OnRetryFailed += () => failed++;
        scene.adManager.OnClose += () => closed++;

        // No ads: opening closes again and raises the close event.
        Host.Run("fsm PlayMakerGameAdManagerOpen");
        Assert.False(scene.adPanel.activeSelf);
        Assert.Equal(1, closed);

        Assert.True(UnityHost.RunUntil(() => Ads.CurrentRetryCount == 1));
        float first = Time.time;
        Assert.True(UnityHost.RunUntil(() => Ads.CurrentRetryCount == 2));
        // Retries follow each other about 5 seconds apart. The range allows for frame steps.
        Assert.InRange(Time.time - first, 4.9f, 5.5f);
        Ads.StopRetrying();
        UnityHost.Run(12);
        // After StopRetrying and 12 more seconds, the count reads 10, retrying is off and
        // OnRetryFailed has fired once.
        Assert.Equal((10, false, 1), (Ads.CurrentRetryCount, Ads.IsRetrying, failed));

        Ads.FetchGameAds("ExampleStudio", "English", "1003");
        // A new fetch runs through its retries until the failure event fires a second time, within
        // 120 seconds. No cache file is written because no fetch succeeded.
        Assert.True(UnityHost.RunUntil(() => failed == 2, 120));
        Assert.Equal(10, Ads.CurrentRetryCount);
        Assert.False(File.Exists(CacheFile));

        // With a cache on disk but not used first, the retries end in the cache.
        StartServer();
        Ads.FetchGameAds("ExampleStudio", "English", "1003");
        Assert.True(UnityHost.RunUntil(Idle));
        List<GameAdInfo> shown = Ads.GameAds;
        StopServer();
        // Cutting maxRetryAttempts to 1 by reflection lets the cache fallback come after a single
        // retry, within the 20-second wait.
        UnityHost.SetField(Ads, "maxRetryAttempts", 1);
        Ads.SetUseLocalCache(false);
        int loaded = 0;
        Ads.OnCacheLoaded += () => loaded++;
        Ads.FetchGameAds("ExampleStudio", "English", "1003");
        Assert.True(UnityHost.RunUntil(() => loaded == 1, 20));
        Assert.True(Ads.IsUsingCachedData);
        // The cached list replaces the shown one with the same links in the same order.
        Assert.Equal(shown.Select(a => a.link), Ads.GameAds.Select(a => a.link));

        // A failure while the cache shows keeps it, with no retry.
        Ads.SetUseLocalCache(true);
        int done = 0;
        Ads.FetchGameAds("ExampleStudio", "English", "1003", 6, () => done++);
        Assert.True(UnityHost.RunUntil(() => done == 2));
        Assert.True(Ads.IsUsingCachedData);
        Assert.False(Ads.IsRetrying);
        // Six ads are requested and the six cached ads stay in place, with no retry started.
        Assert.Equal(6, Ads.GameAds.Count);

        // A result of false (no brand) keeps the list and retries.
        StartServer();
        Ads.SetUseLocalCache(false);
        shown = Ads.GameAds;
        Ads.FetchGameAds("", "English", "1003");
        Assert.True(UnityHost.RunUntil(() => Ads.IsRetrying));
        // Assert.Same shows the manager keeps the very list object that was shown, not a copy,
        // while the empty-brand fetch retries.
        Assert.Same(shown, Ads.GameAds);
        Assert.Equal(6, shown.Count);
    }

    [Fact]
    public void PanelOpensWithGridNavigationHighlightsClicksClosesAndHidesSurplusTiles()
    {
        StartServer();
        GameScene scene = TestScene.Start();
        Assert.True(UnityHost.RunUntil(Idle));
        Host.Run("fsm PlayMakerGameAdManagerOpen");

        List<GameObject> tiles = Program.AdTiles();
        Button Btn(int i) => tiles[i].GetComponent<Button>();
        bool Lit(int i) => tiles[i].transform.Find("AdSelecting").gameObject.activeSelf;
        Assert.True(scene.adPanel.activeSelf);
        Assert.Same(tiles[0], EventSystem.current.currentSelectedGameObject);
        Assert.True(Lit(0));
        Navigation n4 = Btn(4).navigation, n2 = Btn(2).navigation, close = scene.adCloseButton.navigation;
        // Tile 4 goes up to 1, left to 3 and right to 5, and has nothing below. The tiles form a
        // 3-by-2 grid: 0, 1 and 2 on top, 3, 4 and 5 below.
        Assert.Equal(new Selectable[] { Btn(1), null, Btn(3), Btn(5) }, new[] { n4.selectOnUp, n4.selectOnDown, n4.selectOnLeft, n4.selectOnRight });
        // Tile 2, top right, goes up to the close button and has no right neighbour.
        Assert.Equal(new Selectable[] { scene.adCloseButton, Btn(5), Btn(1), null }, new[] { n2.selectOnUp, n2.selectOnDown, n2.selectOnLeft, n2.selectOnRight });
        // The close button goes down to tile 0 and left to tile 2.
        Assert.Equal(new Selectable[] { Btn(0), Btn(2) }, new[] { close.selectOnDown, close.selectOnLeft });

        Host.Run("adtile 1 hover");
        Assert.True(Lit(1));
        Host.Run("adtile 1 unhover");
        Host.Run("adtile 2 select");
        // Selecting tile 2 moves the highlight there and clears it from tiles 0 and 1.
        Assert.Equal((false, false, true), (Lit(0), Lit(1), Lit(2)));
        Host.Run("adtile 2 click");
        Assert.Equal(Ads.GameAds[2].link, UnityHost.OpenedUrls.Last());

        Host.Run("click AdClose");
        Assert.False(scene.adPanel.activeSelf);
        // Closing the panel clears the EventSystem selection.
        Assert.Null(EventSystem.current.currentSelectedGameObject);

        // ClearCache deletes the file; RefreshAds fetches anew; a shorter list hides the surplus tiles.
        File.WriteAllText(catalog, "{\"games\":[{\"appId\":\"7\",\"title\":\"A\",\"link\":\"l7\"},{\"appId\":\"8\",\"title\":\"B\",\"link\":\"l8\"}]}");
        Host.Run("send GameAdManager RefreshAds");
        Assert.False(File.Exists(CacheFile));
        Assert.True(UnityHost.RunUntil(Idle));
        Host.Run("fsm PlayMakerGameAdManagerOpen");
        // Only the first two tiles stay active and the other four are hidden, while the tile
        // objects are reused.
        Assert.Equal(new[] { true, true, false, false, false, false }, tiles.Select(t => t.activeSelf));
        Assert.Equal("B", tiles[1].transform.Find("AdTitle").GetComponent<Text>().text);
    }

    private void StartServer()
    {
        // The copy is made once per instance, so a test that starts the server again keeps any
        // edits to its catalog.
        if (!File.Exists(catalog))
        {
            File.Copy(Path.Combine(Root(), "stubs", "Servers", "catalog.json"), catalog);
        }
        Environment.SetEnvironmentVariable("CATALOG_FILE", catalog);
        server = new TestServers();
    }

    private void StopServer()
    {
        server?.Dispose();
        server = null;
    }

    /// <summary>
    /// CallerFilePath gives this file's build path. Two GetDirectoryName calls climb from
    /// tests/AdsTests.cs to the folder that holds stubs, e.g. /r/tests/AdsTests.cs to /r.
    /// </summary>
    private static string Root([CallerFilePath] string path = "") => Path.GetDirectoryName(Path.GetDirectoryName(path));

    public void Dispose()
    {
        StopServer();
        // Both variables are cleared so later tests in the same process don't inherit the URL map
        // or the catalog path.
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", null);
        Environment.SetEnvironmentVariable("CATALOG_FILE", null);
        File.Delete(catalog);
    }
}
