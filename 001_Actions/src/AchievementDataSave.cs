/*
 * Plain serializable record of an achievement's persisted state, with the type held as an int.
 */
using UnityEngine;

[System.Serializable]
public class AchievementDataSave
{
    public int typeInt;
    public bool isUnlock;
    public bool isNew;
}
