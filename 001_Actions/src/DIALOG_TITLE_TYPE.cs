/// <summary>
/// Dialogue titles, one entry each in DialogDataSetting; Null plays nothing.
/// </summary>
public enum DIALOG_TITLE_TYPE
{
    Null = 0,
    Prologue,
    Workshop,
    Farewell,
    Silence
}
