/*
 * For AMD adapters, relabels up to two digital outputs (DVI, HDMI or external DisplayPort) as
 * DisplayPort or HDMI, based on the hotkey flag bits. Converter first asks the framework's
 * IsTarget whether this workaround applies. It then gathers the available digital paths ordered by
 * TargetID and picks one wanted connector for each sorted slot. For every slot that got a
 * connector, it writes an alias and the use-alias flag back into item. The paths are only
 * annotated, and OutputConnector itself is not changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvimex.Display.Type;
using Solvimex.Display.WorkAround;

namespace Solvimex.Display.Control.AMD
{
    class WA_0005_Convert_amd_digital_as_digital : WorkAroundFramework
    {
        /// <summary>
        /// IsTarget is asked to match these three values: AMD, Windows XP and workaround number 5.
        /// </summary>
        private static GPUType targetGPU = GPUType.AMD;
        private static OSType targetOS = OSType.XP;
        private static uint indexwa = 5;

        /// <summary>
        /// AMD Family Integrated VGA second digital output convert to any IFs.
        /// </summary>
        /// <remarks>
        /// HotkeyMask bit 5 value is 1, convert first digital to displayport(for PCI-VEN_1002&amp;DEV_9712).
        /// HotkeyMask bit 4 value is 1, convert first digital to hdmi(for PCI-VEN_1002&amp;DEV_9712).
        /// HotkeyMask bit 7 value is 1, convert second digital to displayport(for PCI-VEN_1002&amp;DEV_9712).
        /// HotkeyMask bit 6 value is 1, convert second digital to hdmi(for PCI-VEN_1002&amp;DEV_9712).
        /// </remarks>
        /// <param name="item"></param>
        public static void Converter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag)
        {
            // Targetが異なっていればなにもしない
            if (!WorkAroundFramework.IsTarget(targetOS, targetGPU, indexwa, gputype))
            {
                return;
            }
            // hotkeyflag, bit5 or bit 7 or bit 4 or bit 6 is 1
            if (WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP_Connected) ||
                WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.DP2_Connected) || 
                WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI_Connected) ||
                WorkAroundFramework.IsFlagged(hotkeyflag, (uint)TosDisplayHotkeyFlag.HDMI2_Connected))
            {
                // Keyed by TargetID, so Values is ordered by ascending TargetID and slot 0 is the
                // lowest-numbered digital target. Add throws if two available paths share a
                // TargetID.
                SortedList<uint, int> storeDeviceEntry = new SortedList<uint, int>();
                for (int index = 0; index < item.Count; index++)
                {
                    DisplayPathInfo path = item[index];
                    // Unavailable targets are skipped, so the slots count only usable outputs.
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
                    // No digital output was found, so there is nothing to relabel.
                    return;
                }

                // One slot per digital path. Unknown means the path is left alone, and slots past
                // index 1 always stay Unknown.
                OutputTechnology[] configEntry = new OutputTechnology[storeDeviceEntry.Count];
                for (int index = 0; index < configEntry.Length; index++)
                {
                    configEntry[index] = OutputTechnology.Unknown;
                }
                // Array Assign from HotKey
                if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI_Connected) == (uint)TosDisplayHotkeyFlag.HDMI_Connected)
                {
                    // HDMI wins over DP for slot 0, and slot 1 then takes DP2 before HDMI2.
                    // Example: hotkeyflag 0x90 (HDMI 0x10 | DP2 0x80) with targets 0x100 and 0x200
                    // makes 0x100 HDMI and 0x200 DisplayPort. With 0x30 (HDMI | DP), only 0x100
                    // becomes HDMI and 0x200 is left unchanged.
                    configEntry[0] = OutputTechnology.HDMI;
                    if (configEntry.Length > 1)
                    {
                        if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) == (uint)TosDisplayHotkeyFlag.DP2_Connected)
                        {
                            configEntry[1] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                        }
                        else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI2_Connected) == (uint)TosDisplayHotkeyFlag.HDMI2_Connected)
                        {
                            configEntry[1] = OutputTechnology.HDMI;
                        }
                    }
                }
                else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP_Connected) == (uint)TosDisplayHotkeyFlag.DP_Connected)
                {
                    configEntry[0] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                    if (configEntry.Length > 1)
                    {
                        if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) == (uint)TosDisplayHotkeyFlag.DP2_Connected)
                        {
                            configEntry[1] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                        }
                        else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI2_Connected) == (uint)TosDisplayHotkeyFlag.HDMI2_Connected)
                        {
                            configEntry[1] = OutputTechnology.HDMI;
                        }
                    }
                }
                else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) == (uint)TosDisplayHotkeyFlag.DP2_Connected)
                {
                    // When only second-output bits are set, the setting still goes to slot 0, so
                    // the lowest target receives it.
                    configEntry[0] = OutputTechnology.DISPLAYPORT_EXTERNAL;
                }
                else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI2_Connected) == (uint)TosDisplayHotkeyFlag.HDMI2_Connected)
                {
                    configEntry[0] = OutputTechnology.HDMI;
                }

                //エラーハンドリングをこれ以前に行っているため配列の再チェックは行わないものとする
                for (int index = 0; index < configEntry.Length; index++)
                {
                    if (configEntry[index] != OutputTechnology.Unknown)
                    {
                        // Maps the sorted slot back to the path's index in item, then stores the
                        // alias with its use flag through SetAt.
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
