/*
 * Marks an achievement unlocked in the shared achievement list, passing the unlock to Steam on
 * every call for a known type whenever Steam is up, and saves only when the local flag actually
 * changes. It returns true only for a first local unlock; a missing list, an unknown type or an
 * already unlocked entry gives false.
 */
using UnityEngine;


public static class AchievementManager
{
    public static bool SetAchievementData(ACHIEVEMENT_TYPE _type)
    {
        if (GameData.achievementSetting.achievementDatas == null) return false;
        for (int i = 0; i < GameData.achievementSetting.achievementDatas.Count; i++)
        {
            if (GameData.achievementSetting.achievementDatas[i].type == _type)
            {
                if (SteamManager.Initialized && SteamAchievementsManager.Instance != null)
                {
                    SteamAchievementsManager.Instance.UnlockAchievement(_type);
                }
                if (!GameData.achievementSetting.achievementDatas[i].isUnlock)
                {
                    GameData.achievementSetting.achievementDatas[i].isUnlock = true;
                    GameData.achievementSetting.achievementDatas[i].isNew = true;
                    SaveManager.Save();
                    return true;
                }
                return false;
            }
        }
        return false;
    }
}
