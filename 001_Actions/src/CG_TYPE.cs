/// <summary>
/// Full-screen CG illustrations a dialogue can show; Null shows none.
/// </summary>
public enum CG_TYPE
{
    Null = 0,
    Sunrise,
    Forge
}
