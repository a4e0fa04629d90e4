/// <summary>
/// Emotes of a standing figure; each name is also the Spine animation played on track 1.
/// </summary>
public enum CHARACTER_ACTION_TYPE
{
    Normal = 0,
    Smile,
    Angry,
    Sad,
    Surprised
}
