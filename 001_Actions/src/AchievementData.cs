/*
 * Holds one achievement's sprites, text and unlock flags; Load and Save copy only type, isUnlock
 * and isNew to and from an AchievementDataSave, leaving sprites, name and directions as they are.
 */
using UnityEngine;

[System.Serializable]
public class AchievementData
{
    public Sprite sprite;
    public Sprite spriteUnlock;
    public ACHIEVEMENT_TYPE type;

    public string name;
    public string directions;

    public bool isUnlock;
    public bool isNew;

    public void Load(AchievementDataSave _achievementDataSave)
    {
        // Stored as an int, so reordering the enum remaps saved types.
        type = (ACHIEVEMENT_TYPE)_achievementDataSave.typeInt;
        isUnlock = _achievementDataSave.isUnlock;
        isNew = _achievementDataSave.isNew;
    }

    public AchievementDataSave Save()
    {
        AchievementDataSave _achievementDataSave = new AchievementDataSave();
        _achievementDataSave.typeInt = (int)type;
        _achievementDataSave.isUnlock = isUnlock;
        _achievementDataSave.isNew = isNew;

        return _achievementDataSave;
    }
}
