/*
 * Two serializable anti-flicker modes with fixed values: Balanced is 0, Strong is 1.
 */
using System;

namespace CALNELIA.Glow
{
    [Serializable]
    public enum AntiFlickerMode
    {
        Balanced = 0,
        Strong = 1
    }
}
