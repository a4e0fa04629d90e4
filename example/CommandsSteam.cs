/*
 * Registers Steam commands. Most forward to SteamHost to play the part of Steam or the user, while
 * "achieve" goes through AchievementManager as the game would; each prints the boolean result in
 * words. PrintSteam shows SteamHost's running flags and keyboard, the achievements, stats and rich
 * presence it stores, and then the game's own achievement records.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;

public static partial class Program
{
    /// <summary>
    /// type &lt;text&gt; / cancel: the player submits or dismisses the Deck keyboard. achieve &lt;TYPE&gt;: the game
    /// unlocks an achievement. unlock-elsewhere &lt;TYPE&gt;: the user unlocks one on another computer.
    /// steam: what Steam and the game hold.
    /// </summary>
    static partial void RegisterSteamCommands()
    {
        // The words are joined with single spaces; quoted text already arrives as one word from
        // Split.
        Commands["type"] = a => Console.WriteLine(SteamHost.Type(string.Join(" ", a)) ? "typed" : "no keyboard open");
        Commands["cancel"] = a => Console.WriteLine(SteamHost.Cancel() ? "cancelled" : "no keyboard open");
        // Enum.Parse is case-sensitive here, so an unknown or miscased name throws and Execute
        // reports it.
        Commands["achieve"] = a => Console.WriteLine("unlocked: " + AchievementManager.SetAchievementData(Enum.Parse<ACHIEVEMENT_TYPE>(a[0])));
        Commands["unlock-elsewhere"] = a => Console.WriteLine(SteamHost.UnlockElsewhere(a[0]) ? "unlocked on Steam" : "unknown achievement");
        Commands["steam"] = a => PrintSteam();
    }

    private static void PrintSteam()
    {
        var stored = SteamHost.Stored;
        // deck is true only when the SteamDeck environment variable is exactly "1".
        Console.WriteLine($"steam running={SteamHost.Running} input={SteamHost.InputRunning} deck={Environment.GetEnvironmentVariable("SteamDeck") == "1"} keyboard={(SteamHost.KeyboardOpen ? "open \"" + SteamHost.KeyboardText + "\"" : "closed")}");
        // Only achievements whose stored value is true are listed.
        Console.WriteLine("steam achievements: " + string.Join(" ", stored.achievements.Where(p => p.Value).Select(p => p.Key)));
        Console.WriteLine("steam stats: " + string.Join(" ", stored.stats.Select(p => p.Key + "=" + p.Value)));
        Console.WriteLine("steam rich presence: " + string.Join(" ", stored.richPresence.Select(p => p.Key + "=" + p.Value)));
        // The game's records are skipped while achievementSetting is null.
        if (GameData.achievementSetting != null)
        {
            // Each entry prints as locked, unlocked, or new when it is unlocked and isNew is set.
            Console.WriteLine("game achievements: " + string.Join(" ", GameData.achievementSetting.achievementDatas.Select(d => d.type + (d.isUnlock ? (d.isNew ? "=new" : "=unlocked") : "=locked"))));
        }
    }
}
