using System;

namespace Solvimex.BIOS
{
    /// <summary>
    /// PM_SM_SERVICEA_BX_OPERATION
    /// </summary>
    internal enum BXType : uint
    {
        /// <summary>
        /// Mobile Module Display Power State(Hotkey)
        /// </summary>
        DisplayPowerState = 0x000000BE,
        /// <summary>
        /// Machine Hotkey Flags(Keyboard, Mask All)
        /// </summary>
        DisplayHotkeyFlag = 0x0000C000,
        /// <summary>
        /// Machine ID
        /// </summary>
        MachineID = 0x00000096,
        /// <summary>
        /// Force Use LCD EDID(I2C)
        /// </summary>
        LCDEDID = 0x00000075,
        /// <summary>
        /// Table Value Read / Write
        /// </summary>
        MemAccess = 0x00000070,
        /// <summary>
        /// EC RAM Value Read / Write
        /// </summary>
        ECAccess = 0x0000004D
    }
}
