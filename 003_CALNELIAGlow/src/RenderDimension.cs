using System;

namespace CALNELIA.Glow
{
    /// <summary>
    /// Size of a render target relative to the screen. Explicit values keep saved settings stable
    /// when members are reordered.
    /// </summary>
    [Serializable]
    public enum RenderDimension
    {
        Full = 0,
        Half = 1,
        Quarter = 2,
        Custom = 3
    }
}
