/// <summary>
/// The game's achievements. Each member's name is its Steam achievement API name, and its value is
/// what the save file stores, so members are only ever added at the end.
/// </summary>
public enum ACHIEVEMENT_TYPE
{
    ACH_FIRST_STEP = 0,
    ACH_FIRST_DIALOGUE,
    ACH_ALL_CG,
    ACH_BUG_REPORT,
    ACH_GAME_CLEAR
}
