#region Using directives

using System;
using System.Text;

#endregion

namespace Solvimex.BIOS
{
    /// <summary>
    /// HCI calls to the BIOS driver: AX = GetHCI or SetHCI, BX = the function (BXType), CX and DX
    /// its arguments; the answer comes back in CX and DX.
    /// </summary>
    internal partial class BIOSHandler
    {
        /// <summary>
        /// BIOS 領域 (0xC0000-0xFFFFF)。シグネチャはこの中で探す。
        /// </summary>
        private const uint BIOSAreaBase = 0x000C0000u;
        private const uint BIOSAreaLength = 0x00040000u;

        private bool CallHCI(AXType ax, BXType bx, ref uint cx, ref uint dx)
        {
            uint a = (uint)ax;
            uint b = (uint)bx;
            return this.CallBIOS(ref a, ref b, ref cx, ref dx) && this.CheckAXStatus(a);
        }

        /// <summary>
        /// Display hotkey flags: CX the capable flags, DX the hotkey flags. Without the driver both
        /// stay as they were.
        /// </summary>
        internal bool GetDisplayHotkeyFlag(ref uint capableFlag, ref uint hotkeyFlag)
        {
            uint cx = 0u;
            uint dx = 0u;
            if (!this.CallHCI(AXType.GetHCI, BXType.DisplayHotkeyFlag, ref cx, ref dx))
            {
                return false;
            }
            capableFlag = cx;
            hotkeyFlag = dx;
            return true;
        }

        private bool IsSupportHCI()
        {
            uint capable = 0u;
            uint hotkey = 0u;
            return this.GetDisplayHotkeyFlag(ref capable, ref hotkey);
        }

        /// <summary>
        /// EC register: CX = type (high byte) and address (low byte), DX = the value.
        /// </summary>
        internal byte ReadECConfig(ECConfigType type, byte address)
        {
            uint cx = ((uint)type << 8) | address;
            uint dx = 0u;
            return this.CallHCI(AXType.GetHCI, BXType.ECAccess, ref cx, ref dx) ? (byte)dx : (byte)0;
        }

        internal bool WriteECConfig(ECConfigType type, byte address, byte value)
        {
            uint cx = ((uint)type << 8) | address;
            uint dx = value;
            return this.CallHCI(AXType.SetHCI, BXType.ECAccess, ref cx, ref dx);
        }

        /// <summary>
        /// Memory read: CX = address, DX = size in bytes (1, 2 or 4); the value comes back in DX.
        /// 0 when it cannot be read.
        /// </summary>
        private uint ReadMemory(uint address, uint size)
        {
            uint cx = address;
            uint dx = size;
            return this.CallHCI(AXType.GetHCI, BXType.MemAccess, ref cx, ref dx) ? dx : 0u;
        }

        private byte memoryValue2ULong2Byte(uint address)
        {
            return (byte)this.ReadMemory(address, 1u);
        }

        private ushort TableEntryValue(uint address)
        {
            return (ushort)this.ReadMemory(address, 2u);
        }

        private uint Table1EntryValue(uint address)
        {
            return this.ReadMemory(address, 4u);
        }

        private string memoryValue2String(uint address, int length)
        {
            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                sb.Append((char)this.memoryValue2ULong2Byte(address + (uint)i));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Where the signature stands in the BIOS area; 0 when it is absent.
        /// </summary>
        internal uint getSignatureBaseAddress(string signature)
        {
            return this.searchString(signature, BIOSAreaBase, BIOSAreaLength);
        }
    }
}
