/// <summary>
/// Maker of the pad in use; picks which glyph set the button prompts show.
/// </summary>
public enum JoystickBrand
{
    Xbox = 0,
    PlayStation,
    Switch,
    Other
}
