/// <summary>
/// Sound ids that FmodDataManager maps to FMOD events; None plays nothing and Null marks the end
/// of the list (CreateAllFmodData skips it).
/// </summary>
public enum FMOD_EVENTS
{
    None = 0,
    UI_Click,
    UI_Hover,
    UI_Open,
    UI_Close,
    UI_Full,
    SE_Hit,
    SE_Step,
    SE_Rain,
    Null
}
