/*
 * Dock status bit flags; DOCKKING is DOCKNOW, DOCKPOWERON2 and DOCKPOWERON1 together
 * (1+4+128=133).
 */
using System;

namespace Solvimex.BIOS
{
    [Flags]
    internal enum DockerStatus : uint
    {
        DOCKNOW = 1,
        DOCKPOWERON1 = 128,
        DOCKPOWERON2 = 4,
        DOCKKING = 133
    }
}
