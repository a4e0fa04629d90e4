/// <summary>
/// The speakers and standing figures of the dialogue; Null means no one (no name, an empty slot).
/// </summary>
public enum CHARACTER_TYPE
{
    Null = 0,
    Aster,
    Mira,
    Oswin,
    Lutz,
    Hana
}
