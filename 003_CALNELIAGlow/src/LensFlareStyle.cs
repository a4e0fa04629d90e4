/*
 * Six serializable lens flare styles, numbered implicitly from zero, so Custom is 0 and Distorted
 * is 5.
 */
using System;

namespace CALNELIA.Glow
{
    [Serializable]
    public enum LensFlareStyle
    {
        Custom,
        Average,
        MultiAverage,
        Old,
        OldFocused,
        Distorted
    }
}
