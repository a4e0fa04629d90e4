/// <summary>
/// Rewired map category that a button prompt reads its binding from; names match the categories
/// of the controller maps.
/// </summary>
public enum ControllerDataCategory
{
    Default = 0,
    UI
}
