/*
 * For Intel adapters whose capability flags show both DP and DVI, relabels the first one or two
 * available digital outputs as DisplayPort or DVI from the hotkey bits. Converter checks IsTarget
 * and collects the DVI, HDMI and external DisplayPort paths ordered by TargetID. It fills at most
 * two slots, then writes each chosen connector into its path as an enabled alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvimex.Display.Type;
using Solvimex.Display.WorkAround;

namespace Solvimex.Display.Control.Intel
{
    class WA_0008_Convert_intel_digital_as_dpdvi : WorkAroundFramework
    {
        /// <summary>
        /// IsTarget match values: Intel on XP, Vista or Windows 7, workaround number 8.
        /// </summary>
        private static GPUType targetGPU = GPUType.Intel;
        private static OSType targetOS = OSType.XP | OSType.Vista | OSType.Win7;
        private static uint indexwa = 8;

        /// <summary>
        /// Intel Family Integrated VGA second digital output convert to any IFs.
        /// </summary>
        /// <remarks>
        /// Hotkey Mask bit 5 value is 1, convert first digital to dp(PCI-VEN_8086&amp;DEV_2A42).
        /// Hotkey Mask bit 3 value is 1, convert digital to dvi(PCI-VEN_8086&amp;DEV_2772).
        /// </remarks>
        /// <param name="item"></param>
        public static void Converter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag)
        {
            // Targetが異なっていればなにもしない
            if (!WorkAroundFramework.IsTarget(targetOS, targetGPU, indexwa, gputype))
            {
                return;
            }
            // capableflag, bit5 is 1, bit 3 is 1
            if (WorkAroundFramework.IsFlagged(capableflag, (uint)TosDisplayHotkeyFlag.DP_Connected) &&
                WorkAroundFramework.IsFlagged(capableflag, (uint)TosDisplayHotkeyFlag.DVI_Connected))
            {
                // Reached only if capableflag holds both DP 0x20 and DVI 0x08, for example 0x28.
                // Keyed by TargetID so slots follow ascending target numbers, and duplicate
                // TargetIDs make Add throw.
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
                    // No available digital path, so there is nothing to change.
                    return;
                }

                // All slots start as Unknown, and only slots 0 and 1 can be filled.
                OutputTechnology[] configEntry = new OutputTechnology[storeDeviceEntry.Count];
                for (int index = 0; index < configEntry.Length; index++)
                {
                    configEntry[index] = OutputTechnology.Unknown;
                }

                // Array Assign from HotKey
                if (WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP_Connected))
                {
                    // The DP bit alone makes the lowest target DisplayPort.
                    configEntry[0] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                }
                if (WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DVI_Connected))
                {
                    // DVI without DP puts DVI in slot 0. With both bits, DP keeps slot 0 and DVI
                    // goes to slot 1 if a second path exists. Example: hotkeyflag 0x28 with
                    // targets 3 and 7 makes target 3 DisplayPort and target 7 DVI, while 0x08
                    // alone makes target 3 DVI.
                    if (!WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP_Connected))
                    {
                        configEntry[0] = OutputTechnology.DVI;
                    }
                    else
                    {
                        configEntry[0] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                        if (configEntry.Length > 1)
                        {
                            configEntry[1] = OutputTechnology.DVI;
                        }
                    }
                }

                //エラーハンドリングをこれ以前に行っているため配列の再チェックは行わないものとする
                for (int index = 0; index < configEntry.Length; index++)
                {
                    if (configEntry[index] != OutputTechnology.Unknown)
                    {
                        // Maps the slot back to the path's index in item and stores the enabled
                        // alias through SetAt.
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
