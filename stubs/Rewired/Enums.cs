// Stands in for Rewired's enums ControllerType and AxisRange (Guavaman Rewired input system).
namespace Rewired
{
    /// <summary>The kind of device a controller or a controller map belongs to.</summary>
    public enum ControllerType
    {
        Keyboard = 0,
        Mouse = 1,
        Joystick = 2,
        Custom = 20
    }

    /// <summary>Which side of an axis (or of an axis action) an element drives.</summary>
    public enum AxisRange
    {
        Full = 0,
        Positive = 1,
        Negative = 2
    }
}
