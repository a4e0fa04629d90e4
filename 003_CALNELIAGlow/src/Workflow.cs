/*
 * Three serializable workflows with fixed values: Threshold is 0, Selective is 1 and Natural is 2.
 */
using System;

namespace CALNELIA.Glow
{
    [Serializable]
    public enum Workflow
    {
        Threshold = 0,
        Selective = 1,
        Natural = 2
    }
}
