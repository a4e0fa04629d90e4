/*
 * Links local achievement data to Steam user stats. UnlockAchievement sets an achievement on Steam
 * by its enum name if Steam does not already report it, then asks SteamStatsManager to store
 * stats. When Steam delivers user stats for this app, SyncAchievementsWithSteam copies any Steam
 * unlock missing locally into the shared achievement entries and saves. Only the first instance
 * registers as Instance, and the Steam callbacks are created in OnEnable when Steam is
 * initialized.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievementsManager : MonoBehaviour
{
    private AchievementData[] _Achievements = null;
    /// <summary>
    /// The array is taken from the achievement setting on first read and cached, so entries added
    /// later are not seen; its elements are the setting's own objects, so changing isUnlock here
    /// changes the shared data.
    /// </summary>
    public AchievementData[] Achievements
    {
        get
        {
            if (_Achievements == null && GameData.achievementSetting != null)
            {
                _Achievements = GameData.achievementSetting.GetAchievementDatas();
            }
            return _Achievements;
        }
        set => _Achievements = value;
    }

    private CGameID m_GameID;
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
    private static SteamAchievementsManager _instance;
    public static SteamAchievementsManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// A later instance removes only this component, not its GameObject.
    /// </summary>
    void Awake()
    {
        if (_instance != null)
        {
            Destroy(this);
            return;
        }
        _instance = this;
    }

    void OnEnable()
    {
        if (!SteamManager.Initialized) return;
        m_GameID = new CGameID(SteamUtils.GetAppID());
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    /// <summary>
    /// 解鎖成就邏輯
    /// </summary>
    public void UnlockAchievement(ACHIEVEMENT_TYPE achievementType)
    {
        if (!SteamManager.Initialized) return;

        // Demo是不開啟成就
        if (GameData.SteamDemoVersion) return;

        string achievementName = achievementType.ToString();

        // 先檢查 Steam 本地快取看看是不是已經解鎖過了，避免重複呼叫
        bool isAchieved;
        // If Steam does not know the name, GetAchievement returns false and nothing is set.
        if (SteamUserStats.GetAchievement(achievementName, out isAchieved))
        {
            if (isAchieved == false) // 如果還沒解鎖
            {
                // 設定成就狀態為 true
                SteamUserStats.SetAchievement(achievementName);
                
                // 要讓成就真的上傳到 Steam，必須呼叫 ForceStoreStats 或等待統計週期上傳
                SteamStatsManager.Instance.ForceStoreStats();

                Debug.Log($"[Achievements] 嘗試解鎖: {achievementName}");
            }
        }
    }

    void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized) return;

        // 確保收到的回調是我們的遊戲 AppID (避免多個 Steam 遊戲時的干擾)
        if (pCallback.m_nGameID != m_GameID.AppID().m_AppId) return;

        if (EResult.k_EResultOK == pCallback.m_eResult)
        {
            Debug.Log("[Achievements] 收到 Steam 數據，更新本地成就狀態...");
            SyncAchievementsWithSteam();
        }
    }

    /// <summary>
    /// 將 Steam 已解鎖的成就同步到本地數據
    /// </summary>
    public void SyncAchievementsWithSteam()
    {
        if (Achievements == null) return;

        bool isChanged = false;
        // Sync only raises local flags to unlocked; it never clears a local unlock that Steam
        // lacks, and it leaves isNew as it is.
        foreach (var ach in Achievements)
        {
            bool isAchieved;
            if (SteamUserStats.GetAchievement(ach.type.ToString(), out isAchieved))
            {
                // 如果 Steam 說解鎖了，但本地沒解鎖
                if (isAchieved && !ach.isUnlock)
                {
                    ach.isUnlock = true;
                    isChanged = true;
                }
            }
        }

        if (isChanged)
        {
            SaveManager.Save();
            Debug.Log("[Achievements] 本地存檔已根據 Steam 紀錄更新。");
        }
    }

    void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        if (pCallback.m_nGameID != m_GameID.AppID().m_AppId) return;
        Debug.Log($"[Achievements] 成就 '{pCallback.m_rgchAchievementName}' 已確認解鎖！");
    }
}
