using System;
using System.Collections.Generic;
using System.Linq;
using Solvimex.Display.Type;
using Solvimex.Display.WorkAround;

namespace Solvimex.Display.Control.AMD
{
    /// <summary>
    /// On Vista and Win7, sets the alias of the first and second digital paths in TargetID order
    /// from the primary (DP/HDMI) and secondary (DP2/HDMI2) hotkey bits.
    /// </summary>
    class WA_0004_Convert_amd_digital_as_dpdvihdmi : WorkAroundFramework
    {
        private static GPUType targetGPU = GPUType.AMD;
        private static OSType targetOS = OSType.Vista | OSType.Win7;
        private static uint indexwa = 4;

        /// <summary>
        /// AMD GPU Family Integrated VGA second digital output convert to any IFs.
        /// </summary>
        /// <remarks>
        /// HotkeyMask bit 5 value is 1, bit 4 value is 0, 
        /// convert first digital to displayport(for PCI-VEN_1002&amp;DEV_9617).
        /// HotkeyMask bit 5 value is 1, bit 4 value is 1, 
        /// convert first digital to displayport(for PCI-VEN_1002&amp;DEV_9617).
        /// HotkeyMask bit 5 value is 0, bit 4 value is 1, 
        /// convert first digital to hdmi(for PCI-VEN_1002&amp;DEV_9712).
        /// HotkeyMask bit 7 value is 1, bit 6 value is 0, 
        /// convert second digital to displayport(for PCI-VEN_1002&amp;DEV_9712).
        /// HotkeyMask bit 7 value is 1, bit 6 value is 1, 
        /// convert second digital to displayport(for PCI-VEN_1002&amp;DEV_9712).
        /// HotkeyMask bit 7 value is 0, bit 6 value is 1, 
        /// convert second digital to hdmi(for PCI-VEN_1002&amp;DEV_9712).
        /// </remarks>
        /// <param name="item"></param>
        public static void Converter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag)
        {
            if (!WorkAroundFramework.IsTarget(targetOS, targetGPU, indexwa, gputype))
            {
                return;
            }
            // DP&&HDMI capable and (DP2 or HDMI2 capable)
            if ((capableflag & (uint)TosDisplayHotkeyFlag.DP_Connected) == (uint)TosDisplayHotkeyFlag.DP_Connected &&
                    (capableflag & (uint)TosDisplayHotkeyFlag.HDMI_Connected) == (uint)TosDisplayHotkeyFlag.HDMI_Connected
                    &&
                  ((capableflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) == (uint)TosDisplayHotkeyFlag.DP2_Connected ||
                  (capableflag & (uint)TosDisplayHotkeyFlag.HDMI2_Connected) == (uint)TosDisplayHotkeyFlag.HDMI2_Connected))
            {
                // Paths are ordered by ascending TargetID, and a duplicate TargetID makes Add
                // throw.
                SortedList<uint, int> storeDeviceEntry = new SortedList<uint, int>();
                int index;
                for (index = 0; index < item.Count; ++index)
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
                    return;
                }
                //エラーハンドリングをこれ以前に行っているため配列の再チェックは行わないものとする
                index = 0;
                OutputTechnology configEntry = OutputTechnology.Unknown;
                // DP takes precedence over HDMI when both primary bits are set.
                if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP_Connected) == (uint)TosDisplayHotkeyFlag.DP_Connected)
                {
                    configEntry = OutputTechnology.DISPLAYPORT_EXTERNAL;
                }
                else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI_Connected) == (uint)TosDisplayHotkeyFlag.HDMI_Connected)
                {
                    configEntry = OutputTechnology.HDMI;
                }
                if (configEntry != OutputTechnology.Unknown)
                {
                    int reference = storeDeviceEntry.Values[index];
                    DisplayPathInfo targetInfo = item[reference];
                    targetInfo.OutputConnectorAlias = configEntry;
                    targetInfo.IsUseOutputConnectorAlias = true;
                    item.SetAt(reference, targetInfo);
                    ++index;
                }
                // second digital not setting 
                if (storeDeviceEntry.Count < index + 1)
                {
                    return;
                }
                // overwritable
                configEntry = OutputTechnology.Unknown;
                // DP2 takes precedence over HDMI2. Example: with hotkey 0x50 (HDMI and HDMI2), the
                // first path becomes HDMI and the second becomes HDMI.
                if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) == (uint)TosDisplayHotkeyFlag.DP2_Connected)
                {
                    configEntry = OutputTechnology.DISPLAYPORT_EXTERNAL;
                }
                else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI2_Connected) == (uint)TosDisplayHotkeyFlag.HDMI2_Connected)
                {
                    configEntry = OutputTechnology.HDMI;
                }

                if (configEntry != OutputTechnology.Unknown)
                {
                    int reference = storeDeviceEntry.Values[index];
                    DisplayPathInfo targetInfo = item[reference];
                    targetInfo.OutputConnectorAlias = configEntry;
                    targetInfo.IsUseOutputConnectorAlias = true;
                    item.SetAt(reference, targetInfo);
                }
            }
        }
    }
}
