/// <summary>
/// Spine animation names shared by every standing figure.
/// </summary>
public enum DIALOG_ANIMATOR_TYPE
{
    Idle = 0,
    Show,
    Hide
}
