/*
 * Selects which display properties an operation covers; All sets the low eight bits.
 */
using System;

namespace Solvimex.Display
{
    [Flags]
    public enum OperationModeFlag : int
    {
        Size = 0x0001,
        Position = 0x0002,
        Color = 0x0003,
        Rotate = 0x0004,
        All = 0xFF
    }
}
