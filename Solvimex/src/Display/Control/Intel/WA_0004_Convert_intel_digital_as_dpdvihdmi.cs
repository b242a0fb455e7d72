/*
 * For Intel adapters, relabels the available digital outputs as DisplayPort or HDMI from the
 * hotkey bits. This happens only when the capability flags show DP and HDMI plus DP2 or HDMI2.
 * Converter checks IsTarget, collects the available DVI, HDMI and external DisplayPort paths
 * ordered by TargetID, and chooses one connector per slot through a chain of hotkey cases. It then
 * sets the alias and its use flag on each slot's path in item. The uniform cases relabel every
 * digital path, not only the first two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvimex.Display.Type;
using Solvimex.Display.WorkAround;

namespace Solvimex.Display.Control.Intel
{
    class WA_0004_Convert_intel_digital_as_dpdvihdmi : WorkAroundFramework
    {
        /// <summary>
        /// IsTarget match values: Intel on XP, Vista or Windows 7, workaround number 4.
        /// </summary>
        private static GPUType targetGPU = GPUType.Intel;
        private static OSType targetOS = OSType.XP | OSType.Vista | OSType.Win7;
        private static uint indexwa = 4;

        /// <summary>
        /// Intel Family Integrated VGA second digital output convert to any IFs.
        /// </summary>
        /// <remarks>
        /// Hotkey Mask bit 5 value is 1, bit 7 value is 1, convert all digital to dp(PCI-VEN_8086&amp;DEV_2A42).
        /// Hotkey Mask bit 4 value is 1, bit 6 value is 1, convert all digital to hdmi(PCI-VEN_8086&amp;DEV_2A42).
        /// Hotkey Mask dp bit and hdmi bit are 1, convert first digital to dp, second digital to hdmi(PCI-VEN_8086&amp;DEV_2A42).
        /// </remarks>
        /// <param name="item"></param>
        public static void Converter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag)
        {
            // Targetが異なっていればなにもしない
            if (!WorkAroundFramework.IsTarget(targetOS, targetGPU, indexwa, gputype))
            {
                return;
            }
            // capableflag, bit 5 is 1, bit 4 is 1, and bit 7 or bit 6 is 1
            if (WorkAroundFramework.IsFlagged(capableflag, (uint)TosDisplayHotkeyFlag.DP_Connected) &&
                WorkAroundFramework.IsFlagged(capableflag, (uint)TosDisplayHotkeyFlag.HDMI_Connected) &&
                (WorkAroundFramework.IsFlagged(capableflag, (uint)TosDisplayHotkeyFlag.DP2_Connected) ||
                WorkAroundFramework.IsFlagged(capableflag, (uint)TosDisplayHotkeyFlag.HDMI2_Connected)))
            {
                // Reached only if capableflag holds DP 0x20 and HDMI 0x10 and at least one of DP2
                // 0x80 or HDMI2 0x40; for example, 0x70 passes and 0x30 does not. Keyed by
                // TargetID so slots follow ascending target numbers, and a repeated TargetID makes
                // Add throw.
                SortedList<uint, int> storeDeviceEntry = new SortedList<uint, int>();
                for (int index = 0; index < item.Count; index++)
                {
                    DisplayPathInfo path = item[index];
                    if (!path.IsTargetAvailable)
                    {
                        continue;
                    }
                    switch (path.OutputConnector)
                    {
                        case OutputTechnology.DVI:
                        case OutputTechnology.HDMI:
                        case OutputTechnology.DISPLAYPORT_EXTERNAL:
                            storeDeviceEntry.Add(path.TargetID, index);
                            break;
                    }
                }
                // 割り当て作業が必要ない場合は実行しない
                // もしもDP+HDMIの機種でそれ以外の場合残りを作業することとする
                if (storeDeviceEntry.Count < 1)
                {
                    // Nothing to relabel when no available digital path exists.
                    return;
                }

                // Every slot defaults to Unknown, so a hotkey mix that matches no case leaves item
                // untouched.
                OutputTechnology[] configEntry = new OutputTechnology[storeDeviceEntry.Count];
                for (int index = 0; index < configEntry.Length; index++)
                {
                    configEntry[index] = OutputTechnology.Unknown;
                }

                // Array Assign from HotKey
                if (WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP_Connected) &&
                    WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP2_Connected))
                {
                    // Both DP bits set (DP and DP2, e.g. 0xA0): every digital path becomes
                    // DisplayPort.
                    for (int index = 0; index < configEntry.Length; index++)
                    {
                        configEntry[index] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                    }
                }
                else if (
                    WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI_Connected) &&
                    WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI2_Connected))
                {
                    // Both HDMI bits set (0x50): every digital path becomes HDMI.
                    for (int index = 0; index < configEntry.Length; index++)
                    {
                        configEntry[index] = OutputTechnology.HDMI;
                    }
                }
                else if (
                    (WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP_Connected) &&
                    WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI2_Connected)) ||
                    (WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI_Connected) &&
                    WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP2_Connected)))
                {
                    // One DP bit with the other pair's HDMI bit gives slot 0 DisplayPort and slot
                    // 1 HDMI, whichever pair it was. Both 0x90 and 0x60 give this result.
                    configEntry[0] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                    if (configEntry.Length > 1)
                    {
                        configEntry[1] = OutputTechnology.HDMI;
                    }
                }
                else if ((WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI_Connected) ||
                    WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI2_Connected)) &&
                    (!WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP_Connected) &&
                    !WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP2_Connected)))
                {
                    // HDMI bits without any DP bit, such as 0x40 alone, make every path HDMI.
                    for (int index = 0; index < configEntry.Length; index++)
                    {
                        configEntry[index] = OutputTechnology.HDMI;
                    }
                }
                else if ((WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP_Connected) ||
                    WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP2_Connected)) &&
                    (!WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI_Connected) &&
                    !WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI2_Connected)))
                {
                    // DP bits without any HDMI bit make every path DisplayPort. Any other mix,
                    // such as 0x30 (DP and HDMI only), matches no case and changes nothing.
                    for (int index = 0; index < configEntry.Length; index++)
                    {
                        configEntry[index] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                    }
                }

                //エラーハンドリングをこれ以前に行っているため配列の再チェックは行わないものとする
                for (int index = 0; index < configEntry.Length; index++)
                {
                    if (configEntry[index] != OutputTechnology.Unknown)
                    {
                        // Translates the slot into the path's position in item and stores the
                        // enabled alias with SetAt.
                        int reference = storeDeviceEntry.Values[index];
                        DisplayPathInfo targetInfo = item[reference];
                        targetInfo.OutputConnectorAlias = configEntry[index];
                        targetInfo.IsUseOutputConnectorAlias = true;
                        item.SetAt(reference, targetInfo);
                    }
                }
                configEntry = null;
            }
        }
    }
}
