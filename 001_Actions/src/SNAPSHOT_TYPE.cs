/// <summary>
/// Mix snapshots that AudioManager.SetSnapshots switches between; Base runs none.
/// </summary>
public enum SNAPSHOT_TYPE
{
    Base = 0,
    GameSex,
    UI
}
