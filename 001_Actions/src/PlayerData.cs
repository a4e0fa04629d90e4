/*
 * Keeps the serializable save snapshot of player progress, the achievement states, plus a demo
 * flag mirrored into a PlayMaker global bool. Save rebuilds the snapshot from the achievement
 * setting, and Load takes a snapshot and pushes each saved state back into the matching
 * achievement entry.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

// Save 타입 들고 있다가 세이브가 될때마다 값 바꾸고 리턴시키기
[System.Serializable]
public class PlayerDataSave
{
    public AchievementDataSave[] achievementDatas = null;
    public PlayerDataSave()
    {

    }
}

[CreateAssetMenu(menuName = "ScriptableObjects/PlayerData")]
public class PlayerData : ScriptableObject
{
    [SerializeField] private bool _isDemoVersion;
    public PlayerDataSave playerDataSave = new PlayerDataSave();

    public string SavePath
    {
        get { return Application.dataPath; }
    }
    public string FullSavePath
    {
        get { return SavePath + "/Save/"; }
    }
    /// <summary>
    /// Setting the flag also writes the PlayMaker global bool named by SaveManager.DemoVariableName
    /// when that variable exists; Init does the same sync without changing the flag.
    /// </summary>
    public bool IsDemoVersion
    {
        get { return _isDemoVersion; }
        set
        {
            _isDemoVersion = value;
            var variable = FsmVariables.GlobalVariables.GetFsmBool(SaveManager.DemoVariableName);
            if(variable != null) variable.Value = _isDemoVersion;
            SaveAsset();
        }
    }

    public void Init()
    {
        var variable = FsmVariables.GlobalVariables.GetFsmBool(SaveManager.DemoVariableName);
        if(variable != null) variable.Value = _isDemoVersion;
    }


    public void Save()
    {
        PlayerDataSave tt = new PlayerDataSave();

        // The array is sized to the setting's list at save time, one slot per entry in list order.
        tt.achievementDatas = new AchievementDataSave[GameData.achievementSetting.achievementDatas.Count];
        for (int i = 0; i < GameData.achievementSetting.achievementDatas.Count; i++)
        {
            tt.achievementDatas[i] = GameData.achievementSetting.achievementDatas[i].Save();
        }

        this.playerDataSave = tt;
    }
    public void Load(PlayerDataSave _playerDataSave)
    {
        playerDataSave = _playerDataSave;

        if(playerDataSave.achievementDatas != null)
        {
            for (int i = 0; i < playerDataSave.achievementDatas.Length; i++)
            {
                for (int j = 0; j < GameData.achievementSetting.achievementDatas.Count; j++)
                {
                    // Matching on the integer type value makes saved order irrelevant; saved
                    // states with no matching type are skipped, and entries with no saved state
                    // keep their current values.
                    if ((int)GameData.achievementSetting.achievementDatas[j].type == playerDataSave.achievementDatas[i].typeInt)
                    {
                        GameData.achievementSetting.achievementDatas[j].Load(playerDataSave.achievementDatas[i]);
                    }
                }
            }
        }
    }

    #region Save

    public void SaveAsset()
    {
    }
    #endregion
}
