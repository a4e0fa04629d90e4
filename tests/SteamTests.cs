/*
 * Checks achievements, their sync with Steam, Steam stats, rich presence, Steam Input and the
 * Steam Deck text keyboard. The game is driven through AchievementManager and through PlayMaker
 * actions run as one-state FSMs. Results are read from the game's objects, from what SteamHost
 * holds as stored, and from the save file parsed with JsonUtility. Restart keeps the data folders,
 * so it shows what lasts into a second run. The keyboard test sets the SteamDeck environment
 * variable and clears it in finally, so later tests see no Deck.
 */
using System;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using StandIn;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Jobs 3 to 8: achievements, Steam sync, stats, rich presence, Steam Input and the Deck keyboard.</summary>
public class SteamTests
{
    /// <summary>
    /// True only when Steam holds the name and marks it done; a name never sent reads as false.
    /// </summary>
    private static bool OnSteam(ACHIEVEMENT_TYPE type) => SteamHost.Stored.achievements.TryGetValue(type.ToString(), out bool done) && done;

    /// <summary>
    /// Returns the single saved record whose typeInt equals the enum's int value; Single throws if
    /// there are none or several.
    /// </summary>
    private static AchievementDataSave Saved(ACHIEVEMENT_TYPE type) =>
        JsonUtility.FromJson<PlayerDataSave>(File.ReadAllText(SaveManager.SaveFilePath)).achievementDatas.Single(d => d.typeInt == (int)type);

    /// <summary>Runs one action as an FSM state, as PlayMaker does.</summary>
    private static void Run(FsmStateAction action)
    {
        var fsm = new GameObject("SteamTestFsm").AddComponent<PlayMakerFSM>();
        fsm.Fsm = new Fsm { States = { new FsmState("Run", action) } };
        UnityHost.Frame();
        // Finished fails the test if the action has not ended within that one frame.
        Assert.True(action.Finished);
    }

    [Fact]
    public void UnlockingAnAchievementSetsItOnceSavesItAndTellsSteam()
    {
        TestScene.Start();
        AchievementData first = GameData.achievementSetting.GetAchievementData(ACHIEVEMENT_TYPE.ACH_FIRST_STEP);

        // The first unlock returns true, marks the data unlocked and new, saves at once and sets
        // it on Steam.
        Assert.True(AchievementManager.SetAchievementData(ACHIEVEMENT_TYPE.ACH_FIRST_STEP));
        Assert.True(first.isUnlock && first.isNew);
        Assert.True(Saved(ACHIEVEMENT_TYPE.ACH_FIRST_STEP).isUnlock);
        Assert.True(OnSteam(ACHIEVEMENT_TYPE.ACH_FIRST_STEP));
        UnityHost.Frame();
        // The confirmation is logged a frame later, not during the call.
        Assert.Contains(UnityHost.Logs, l => l.Contains("'ACH_FIRST_STEP' 已確認解鎖"));

        // Repeating an unlock returns false, and so does a type with no achievement data.
        Assert.False(AchievementManager.SetAchievementData(ACHIEVEMENT_TYPE.ACH_FIRST_STEP));
        Assert.False(AchievementManager.SetAchievementData((ACHIEVEMENT_TYPE)99));

        // Unlocked here but never reached Steam: Steam is asked again, the call still returns false.
        AchievementData cg = GameData.achievementSetting.GetAchievementData(ACHIEVEMENT_TYPE.ACH_ALL_CG);
        cg.isUnlock = true;
        Assert.False(AchievementManager.SetAchievementData(ACHIEVEMENT_TYPE.ACH_ALL_CG));
        Assert.True(OnSteam(ACHIEVEMENT_TYPE.ACH_ALL_CG));

        // The demo unlocks locally only.
        GameData.playerData.IsDemoVersion = true;
        Assert.True(AchievementManager.SetAchievementData(ACHIEVEMENT_TYPE.ACH_GAME_CLEAR));
        Assert.False(OnSteam(ACHIEVEMENT_TYPE.ACH_GAME_CLEAR));

        // The unlocks come back in a second run, from the save and from Steam.
        TestScene.Restart();
        Assert.True(GameData.achievementSetting.CheckAchievement(ACHIEVEMENT_TYPE.ACH_GAME_CLEAR));
        Assert.True(OnSteam(ACHIEVEMENT_TYPE.ACH_FIRST_STEP));
    }

    [Fact]
    public void AchievementSettingChecksGetsRebuildsAndClears()
    {
        TestScene.Start();
        AchievementSetting setting = GameData.achievementSetting;
        // The returned bool is ignored; only the state that follows is checked.
        AchievementManager.SetAchievementData(ACHIEVEMENT_TYPE.ACH_BUG_REPORT);

        Assert.True(setting.CheckAchievement(ACHIEVEMENT_TYPE.ACH_BUG_REPORT));
        Assert.False(setting.CheckAchievement(ACHIEVEMENT_TYPE.ACH_FIRST_DIALOGUE));
        Assert.Equal("Bug Hunter", setting.GetAchievementData(ACHIEVEMENT_TYPE.ACH_BUG_REPORT).name);

        // Init clears every unlock and new flag but keeps names such as Bug Hunter.
        setting.Init();
        Assert.All(setting.achievementDatas, d => Assert.False(d.isUnlock || d.isNew));
        Assert.Equal("Bug Hunter", setting.GetAchievementData(ACHIEVEMENT_TYPE.ACH_BUG_REPORT).name);

        setting.achievementDatas.RemoveAt(0);
        // With the first entry removed, the lookup logs the miss and returns null, and
        // CheckAchievement then treats the type as locked.
        Assert.Null(setting.GetAchievementData(ACHIEVEMENT_TYPE.ACH_FIRST_STEP));
        Assert.Contains(UnityHost.Logs, l => l.Contains("Can't Find Achievement Data : ACH_FIRST_STEP"));
        Assert.False(setting.CheckAchievement(ACHIEVEMENT_TYPE.ACH_FIRST_STEP));

        // CreateAllAchievement rebuilds one entry per enum value in declaration order, all without
        // names.
        setting.CreateAllAchievement();
        Assert.Equal(Enum.GetValues<ACHIEVEMENT_TYPE>(), setting.achievementDatas.Select(d => d.type));
        Assert.All(setting.achievementDatas, d => Assert.Null(d.name));
    }

    [Fact]
    public void AchievementsUnlockedOnSteamAreSyncedWhenStatsArriveNeverTheOtherWay()
    {
        TestScene.Start();
        AchievementSetting setting = GameData.achievementSetting;
        // A local-only unlock, set before Steam reports, shows that sync never sends it to Steam.
        setting.GetAchievementData(ACHIEVEMENT_TYPE.ACH_ALL_CG).isUnlock = true;

        // Steam reports an unlock made outside the game; the frame after it lets the game handle
        // the stats.
        Assert.True(SteamHost.UnlockElsewhere("ACH_GAME_CLEAR"));
        UnityHost.Frame();

        AchievementData clear = setting.GetAchievementData(ACHIEVEMENT_TYPE.ACH_GAME_CLEAR);
        Assert.True(clear.isUnlock);
        // An unlock synced from Steam is not flagged new, and it is saved.
        Assert.False(clear.isNew);
        Assert.True(setting.CheckAchievement(ACHIEVEMENT_TYPE.ACH_ALL_CG));
        Assert.False(OnSteam(ACHIEVEMENT_TYPE.ACH_ALL_CG));
        Assert.True(Saved(ACHIEVEMENT_TYPE.ACH_GAME_CLEAR).isUnlock);

        // A second run syncs at start-up, when Steam first sends the stats.
        File.Delete(SaveManager.SaveFilePath);
        // With the save deleted, the unlock seen after restart can only come from Steam's stats at
        // start-up.
        TestScene.Restart();
        Assert.True(GameData.achievementSetting.CheckAchievement(ACHIEVEMENT_TYPE.ACH_GAME_CLEAR));
        // UnlockElsewhere returns false for a name Steam does not know.
        Assert.False(SteamHost.UnlockElsewhere("ACH_UNKNOWN"));
    }

    [Fact]
    public void StatsFollowTheOperationAndAreStored()
    {
        GameScene scene = TestScene.Start();
        const SteamStatsManager.STEAM_STAT_ID id = SteamStatsManager.STEAM_STAT_ID.STAT_BEST_SCORE;
        // Runs the PlayMaker stats action with one operation, then reads the stat back from
        // Steam's local copy.
        int Record(SteamStatsManager.STEAM_STAT_OP op, int value)
        {
            Run(new PlayMakerSteamStatsSet { statID = id, statOp = op, value = value });
            SteamUserStats.GetStat(id.ToString(), out int stat);
            return stat;
        }

        Assert.Equal(5, Record(SteamStatsManager.STEAM_STAT_OP.Set, 5));
        // Add adds to the current value: 5 + 1 = 6, and the next Set replaces it with 1.
        Assert.Equal(6, Record(SteamStatsManager.STEAM_STAT_OP.Add, 1));
        Assert.Equal(1, Record(SteamStatsManager.STEAM_STAT_OP.Set, 1));
        Record(SteamStatsManager.STEAM_STAT_OP.Set, 5);
        // Max keeps the larger value, so 5 against 3 stays 5, and Min then gives 3.
        Assert.Equal(5, Record(SteamStatsManager.STEAM_STAT_OP.Max, 3));
        Assert.Equal(3, Record(SteamStatsManager.STEAM_STAT_OP.Min, 3));

        // Uploaded after the store interval, not at once; ForceStoreStats uploads now.
        Assert.False(SteamHost.Stored.stats.ContainsKey(id.ToString()));
        UnityHost.Run(5.1f);
        // 5.1 seconds passes the store interval, and the latest value, 3, is uploaded.
        Assert.Equal(3, SteamHost.Stored.stats[id.ToString()]);
        scene.steamStats.RecordStat(SteamStatsManager.STEAM_STAT_ID.STAT_PLAY_COUNT, 2, SteamStatsManager.STEAM_STAT_OP.Add);
        scene.steamStats.ForceStoreStats();
        Assert.Equal(2, SteamHost.Stored.stats["STAT_PLAY_COUNT"]);

        TestScene.Restart();
        // After restart, Max with 1 returns 3, so the stored value was loaded back.
        Assert.Equal(3, Record(SteamStatsManager.STEAM_STAT_OP.Max, 1));
    }

    [Fact]
    public void RichPresenceIsSetToTheStatusTokenAndClearedWithNone()
    {
        TestScene.Start();
        // Reads the display key of the local user's rich presence.
        string Display() => SteamFriends.GetFriendRichPresence(SteamUser.GetSteamID(), SteamRichPresence.DisplayKey);

        Run(new PlayMakerSteamRichPresence { status = SteamRichPresence.RichPresenceStatus.Dialogue });
        // The status is sent as its name after a # sign.
        Assert.Equal("#Dialogue", Display());
        // Steam drops it when the game quits.
        TestScene.Restart();
        Assert.Equal("", Display());
        Run(new PlayMakerSteamRichPresence { status = SteamRichPresence.RichPresenceStatus.Dialogue });
        Run(new PlayMakerSteamRichPresence { status = SteamRichPresence.RichPresenceStatus.None });
        // Status None clears the key, which then reads back as an empty string.
        Assert.Equal("", Display());
    }

    [Fact]
    public void SteamInputStartsWithTheManagerAndStopsOnlyWithTheRegisteredOne()
    {
        GameScene scene = TestScene.Start();
        // Steam Input runs once the manager starts, with STEAM_INPUT_MAX_COUNT handle slots.
        Assert.True(SteamHost.InputRunning);
        Assert.True(SteamInputManager.Initialized);
        Assert.Equal(Constants.STEAM_INPUT_MAX_COUNT, SteamInputManager.InputHandles.Length);

        var second = new GameObject("SteamInputManager 2").AddComponent<SteamInputManager>();
        UnityHost.Frame();
        // A second manager destroys itself and leaves input running.
        Assert.True(second == null);
        Assert.True(SteamHost.InputRunning);

        UnityEngine.Object.Destroy(scene.steamInput.gameObject);
        UnityHost.Frame();
        // Destroying the registered manager's object stops input after a frame.
        Assert.False(SteamHost.InputRunning);
    }

    [Fact]
    public void DeckKeyboardOpensOnceAndTypedTextLandsInTheField()
    {
        GameScene scene = TestScene.Start();
        GameObject field = scene.steamNameField.gameObject;
        string changed = null, ended = null;
        scene.steamNameField.onValueChanged.AddListener(v => changed = v);
        scene.steamNameField.onEndEdit.AddListener(v => ended = v);
        // Counts the open logs, so a second open from one selection would show as 2.
        int Opened() => UnityHost.Logs.Count(l => l.Contains("keyboard opened"));

        // Off a Deck nothing opens.
        EventSystem.current.SetSelectedGameObject(field);
        Assert.False(SteamHost.KeyboardOpen);
        EventSystem.current.SetSelectedGameObject(null);

        // The SteamDeck variable marks a Deck; the finally block clears it again.
        Environment.SetEnvironmentVariable("SteamDeck", "1");
        try
        {
            // The field's current text becomes the keyboard's starting text.
            scene.steamNameField.text = "Bo";
            EventSystem.current.SetSelectedGameObject(field);
            Pointer.Click(field);
            // Selecting and then clicking opens the keyboard only once.
            Assert.Equal(1, Opened());
            Assert.Equal("Bo", SteamHost.KeyboardText);
            Assert.Equal("Player name", SteamHost.KeyboardDescription);

            EventSystem.current.SetSelectedGameObject(null);
            // The 24 typed characters arrive as their first 16, Alice Wonderland.
            Assert.True(SteamHost.Type("Alice Wonderland Liddell"));
            UnityHost.Run(1f);
            Assert.Equal("Alice Wonderland", scene.steamNameField.text);
            Assert.Equal("Alice Wonderland", changed);
            Assert.Equal("Alice Wonderland", ended);
            // After a second the text is set, both value-changed and end-edit fire, and the field
            // is selected again.
            Assert.Same(field, EventSystem.current.currentSelectedGameObject);
            Assert.False(SteamHost.KeyboardOpen);
            Assert.Equal(1, Opened());

            EventSystem.current.SetSelectedGameObject(null);
            Pointer.Click(field);
            // Clicking the field again opens a second keyboard.
            Assert.Equal(2, Opened());
            Assert.True(SteamHost.Cancel());
            UnityHost.Run(1f);
            Assert.Equal("Alice Wonderland", scene.steamNameField.text);
            // Cancel keeps the old text, and a second Cancel returns false because no keyboard is
            // open.
            Assert.False(SteamHost.Cancel());

            // A keyboard that fails to show leaves another's text out and the field free to ask again.
            SteamUtils.ShowGamepadTextInput(0, 0, "Other", 8, "");
            EventSystem.current.SetSelectedGameObject(null);
            Pointer.Click(field);
            SteamHost.Type("Zed");
            UnityHost.Run(1f);
            // Zed, typed into the other keyboard, does not reach the field.
            Assert.Equal("Alice Wonderland", scene.steamNameField.text);
            EventSystem.current.SetSelectedGameObject(null);
            Pointer.Click(field);
            // The field can ask again, and this time the keyboard opens.
            Assert.True(SteamHost.KeyboardOpen);
        }
        finally
        {
            Environment.SetEnvironmentVariable("SteamDeck", null);
        }
    }
}
