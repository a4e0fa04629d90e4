/*
 * Holds the editable list of achievement entries as a ScriptableObject asset and answers lookups
 * by type, each a linear scan that takes the first entry with a matching type.
 * CreateAllAchievement rebuilds the list with one fresh entry per enum value, and Init clears the
 * unlock and new flags on every entry.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/AchievementSetting")]
public class AchievementSetting : ScriptableObject
{
    public List<AchievementData> achievementDatas = new List<AchievementData>();

    public AchievementData[] GetAchievementDatas()
    {
        return achievementDatas.ToArray();
    }
    public AchievementData GetAchievementData(ACHIEVEMENT_TYPE _type)
    {
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            if (achievementDatas[i].type == _type)
            {
                return achievementDatas[i];
            }
        }
        // A type with no entry logs an error and returns null, so callers must handle null.
        Debug.LogError("Can't Find Achievement Data : " + _type.ToString());
        return null;
    }
    public void CreateAllAchievement()
    {
        // Clearing first throws away every existing entry, with its unlock state, before the enum
        // values are added again.
        achievementDatas.Clear();

        foreach (ACHIEVEMENT_TYPE level in System.Enum.GetValues(typeof(ACHIEVEMENT_TYPE)))
        {
            bool have = false;
            for (int i = 0; i < achievementDatas.Count; i++)
            {
                if (achievementDatas[i].type == level)
                {
                    have = true;
                    break;
                }
            }
            if (!have)
            {
                AchievementData aaa = new AchievementData();
                aaa.type = level;
                achievementDatas.Add(aaa);
            }
        }
        SaveAsset();
    }
    /// <summary>
    /// Unlike GetAchievementData, a missing type returns false quietly instead of logging.
    /// </summary>
    public bool CheckAchievement(ACHIEVEMENT_TYPE achievementType)
    {
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            if (achievementDatas[i].type == achievementType)
            {
                return achievementDatas[i].isUnlock;
            }
        }
        return false;
    }
    public void Init()
    {
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            achievementDatas[i].isUnlock = false;
            achievementDatas[i].isNew = false;
        }
    }

    #region Save
    public void SaveAsset()
    {
    }
    #endregion
}
