/*
 * Seven serializable glare styles, numbered implicitly from zero, so Custom is 0 and Flake is 6.
 */
using System;
using UnityEngine.Rendering;

namespace CALNELIA.Glow
{
    [Serializable]
    public enum GlareStyle
    {
        Custom,
        Line,
        Tri,
        Cross,
        DistortedCross,
        Star,
        Flake
    }
}
