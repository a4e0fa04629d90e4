/*
 * Serializable quality levels whose explicit values rise from Ultra at 1 to VeryLow at 12.
 */
using System;

namespace CALNELIA.Glow
{
    [Serializable]
    public enum Quality
    {
        Ultra = 1,
        High = 2,
        Medium = 4,
        Low = 8,
        VeryLow = 12
    }
}
