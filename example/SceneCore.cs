using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class GameScene
{
    /// <summary>The PlayMaker global variables the game reads (declared in PlayMaker's globals window, a project asset).</summary>
    private static void DeclareGlobals()
    {
        var globals = HutongGames.PlayMaker.FsmVariables.GlobalVariables;
        globals.Add(new HutongGames.PlayMaker.FsmBool(SaveManager.DemoVariableName));
        globals.Add(new HutongGames.PlayMaker.FsmString("System_SavePath") { Value = "Save/" + SaveManager.SaveFileName });
        globals.Add(new HutongGames.PlayMaker.FsmString("System_SaveKey") { Value = "SaveData" });
        globals.Add(new HutongGames.PlayMaker.FsmVector2("Delilah_Position2D"));
        // A float that the shadow action's masks may be bound to.
        globals.Add(new HutongGames.PlayMaker.FsmFloat("ShadowMask"));
    }

    /// <summary>GameDataManager with its three assets, the EventSystem, the main camera and the UI root.</summary>
    private void BuildCore()
    {
        var dialogDataSetting = LoadAsset<DialogDataSetting>("DialogDataSetting.json");
        var achievementSetting = LoadAsset<AchievementSetting>("AchievementSetting.json");
        var playerData = LoadAsset<PlayerData>("PlayerData.json");

        GameObject manager = Make("GameDataManager");
        manager.SetActive(false);
        var gameDataManager = manager.AddComponent<GameDataManager>();
        Set(gameDataManager, "dialogDataSetting", dialogDataSetting);
        Set(gameDataManager, "achievementSetting", achievementSetting);
        Set(gameDataManager, "playerData", playerData);
        manager.SetActive(true);

        Make("EventSystem", null, typeof(EventSystem));

        GameObject cameraObject = Make("Main Camera", null, typeof(Camera));
        cameraObject.tag = "MainCamera";
        cameraObject.GetComponent<Camera>().backgroundColor = new Color(0.19f, 0.3f, 0.47f, 1f);

        canvas = MakeUI("Canvas", null, Screen.width, Screen.height);
    }
}
