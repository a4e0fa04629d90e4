/*
 * Serializable render priorities with fixed values from Quality at 0 to Performance at 2.
 */
using System;

namespace CALNELIA.Glow
{
    [Serializable]
    public enum RenderPriority
    {
        Quality = 0,
        Balanced = 1,
        Performance = 2
    }
}
