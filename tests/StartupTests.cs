/*
 * Checks start-up through GameDataManager: filling GameData, making the save folder, mirroring the
 * demo flag into a PlayMaker global, keeping a single manager, and restoring achievement progress
 * from the save file. Tests start in new folders through TestScene and use Restart to load what
 * the previous run saved.
 */
using System.IO;
using HutongGames.PlayMaker;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Jobs 1 and 2: start-up through GameDataManager, and progress saved and loaded.</summary>
public class StartupTests
{
    [Fact]
    public void StartUpFillsGameDataMirrorsDemoFlagAndMakesSaveFolder()
    {
        TestScene.Start();
        Assert.True(GameDataManager.Initialized);
        Assert.NotNull(GameData.dialogDataSetting);
        Assert.NotEmpty(GameData.achievementSetting.achievementDatas);
        Assert.True(Directory.Exists(GameData.FullSavePath));
        // The save folder is made under Application.dataPath, not under the persistent path.
        Assert.Equal(Application.dataPath + "/Save/", GameData.FullSavePath);
        Assert.False(Cursor.visible);

        // The global is fetched once; setting IsDemoVersion updates this same FsmBool, and
        // GameData.SteamDemoVersion follows.
        FsmBool demo = FsmVariables.GlobalVariables.GetFsmBool(SaveManager.DemoVariableName);
        Assert.False(demo.Value);
        GameData.playerData.IsDemoVersion = true;
        Assert.True(demo.Value);
        Assert.True(GameData.SteamDemoVersion);
        // The globals outlive a load of the scene.
        Host.Run("fsm PlayMakerSceneLoader sceneIndex=0");
        Assert.True(FsmVariables.GlobalVariables.GetFsmBool(SaveManager.DemoVariableName).Value);
    }

    [Fact]
    public void SecondManagerIsDestroyedAndLeavesGameDataAlone()
    {
        TestScene.Start();
        GameDataManager first = GameDataManager.Instance;
        PlayerData data = GameData.playerData;

        var second = new GameObject("GameDataManager 2").AddComponent<GameDataManager>();
        UnityHost.Frame();

        // Unity's overloaded == reports the destroyed second component as null.
        Assert.True(second == null);
        Assert.Same(first, GameDataManager.Instance);
        Assert.Same(data, GameData.playerData);
    }

    [Fact]
    public void ProgressComesBackByTypeValueAndUnknownRecordsAreSkipped()
    {
        TestScene.Start();
        AchievementData target = GameData.achievementSetting.achievementDatas[1];
        ACHIEVEMENT_TYPE type = target.type;
        target.isUnlock = true;
        SaveManager.Save();

        // A record of a type the game no longer has is skipped.
        string json = File.ReadAllText(SaveManager.SaveFilePath);
        // Puts a record with typeInt 9999 ahead of the real ones; loading must skip it without
        // throwing.
        File.WriteAllText(SaveManager.SaveFilePath, json.Replace("\"achievementDatas\": [", "\"achievementDatas\": [ { \"typeInt\": 9999, \"isUnlock\": true, \"isNew\": true },"));

        TestScene.Restart();
        // The unlock is restored by matching the saved typeInt to the achievement's type.
        Assert.True(GameData.achievementSetting.CheckAchievement(type));
        // Exactly one unlock shows that the unknown record unlocked nothing.
        Assert.Single(GameData.achievementSetting.achievementDatas.FindAll(a => a.isUnlock));
        Assert.Empty(UnityHost.Exceptions);
    }
}
