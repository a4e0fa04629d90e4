/*
 * Registers two console commands for the ad panel and prints what they leave behind. AdTile takes
 * a tile by its index among the ad container's children, optionally acts on it as a pointer or the
 * event system would, then prints one line: visibility, title, banner size, highlight state and
 * the four navigation neighbours. Name turns each neighbour back into a tile index by listing the
 * children again through AdTiles. PrintAds prints the ad manager's download, retry and cache
 * flags, whether the panel is open and what is selected, then one line per ad it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Ad panel commands. The game names every tile it makes "AdTile(Clone)", so tiles are addressed by
/// their place in the grid: "adtile 2 click" (also select, hover, unhover, show); "ads" prints the
/// ad manager's state.
/// </summary>
public static partial class Program
{
    static partial void RegisterAdsCommands()
    {
        // A missing or non-numeric index throws here; Execute catches the exception and reports it
        // as a failed command. With no action word the tile is only printed.
        Commands["adtile"] = a => AdTile(int.Parse(a[0]), a.Length > 1 ? a[1] : "show");
        Commands["ads"] = a => PrintAds();
    }

    /// <summary>The tiles the game made, in grid order (index 0 = top left).</summary>
    public static List<GameObject> AdTiles()
    {
        Transform container = GameScene.Current.adContainer;
        // The list is rebuilt on every call, so it follows the container's current children in
        // their enumeration order.
        return container.Cast<Transform>().Select(t => t.gameObject).ToList();
    }

    private static void AdTile(int index, string action)
    {
        // An index past the last tile throws from the list indexer, before any action is taken.
        GameObject tile = AdTiles()[index];
        switch (action)
        {
            case "click": Pointer.Click(tile); break;
            case "select": EventSystem.current.SetSelectedGameObject(tile); break;
            case "hover": Pointer.Enter(tile); break;
            case "unhover": Pointer.Exit(tile); break;
            case "show": break;
            // An unknown action throws before anything is printed, so the tile's state is left as
            // it was.
            default: throw new ArgumentException("adtile <n> select|hover|unhover|click|show");
        }
        // The state is read after the action, so "hover" shows the highlight exactly as the hover
        // left it.
        Navigation nav = tile.GetComponent<Button>().navigation;
        Sprite sprite = tile.transform.Find("AdBanner").GetComponent<Image>().sprite;
        Console.WriteLine($"adtile {index}: {(tile.activeSelf ? "shown" : "hidden")} \"{tile.transform.Find("AdTitle").GetComponent<Text>().text}\""
            + $" banner={(sprite == null ? "none" : sprite.texture.width + "x" + sprite.texture.height)}"
            + $" highlight={tile.transform.Find("AdSelecting").gameObject.activeSelf}"
            + $" up={Name(nav.selectOnUp)} down={Name(nav.selectOnDown)} left={Name(nav.selectOnLeft)} right={Name(nav.selectOnRight)}");
    }

    private static string Name(Selectable s)
    {
        if (s == null)
        {
            return "-";
        }
        // A neighbour that is one of the tiles prints as "tileN", for example "tile2" for the
        // third child; any other Selectable prints under its object name.
        int i = AdTiles().IndexOf(s.gameObject);
        return i >= 0 ? "tile" + i : s.name;
    }

    private static void PrintAds()
    {
        PersistentGameAdManager m = PersistentGameAdManager.Instance;
        Console.WriteLine($"ads: {m.GameAds.Count} downloading={m.IsDownloading} retrying={m.IsRetrying} retries={m.CurrentRetryCount}"
            + $" cached={m.HasCachedData} usingCache={m.IsUsingCachedData} panel={(GameScene.Current.adPanel.activeSelf ? "open" : "closed")}"
            + $" selected={EventSystem.current.currentSelectedGameObject?.name ?? "none"}");
        foreach (GameAdInfo ad in m.GameAds)
        {
            // An ad whose image texture is null prints "image=none".
            string size = ad.imageTexture == null ? "none" : ad.imageTexture.width + "x" + ad.imageTexture.height;
            Console.WriteLine($"  {ad.appId} \"{ad.title}\" image={size} link={ad.link}");
        }
    }
}
