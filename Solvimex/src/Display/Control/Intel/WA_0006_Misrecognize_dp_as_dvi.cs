/*
 * For Intel adapters, treats a DVI path as DisplayPort when the hotkey flags report a DisplayPort
 * connection that the OS path list does not match. Converter counts the set DP bits (DP and DP2)
 * and the DVI bit. It then compares these counts with the available DVI and external DisplayPort
 * paths found in item. On any mismatch, it aliases the lowest-TargetID DVI path to DisplayPort.
 */
using System;
using System.Collections.Generic;
using Solvimex.Display.Type;
using Solvimex.Display.WorkAround;

namespace Solvimex.Display.Control.Intel
{
    class WA_0006_Misrecognize_dp_as_dvi : WorkAroundFramework
    {
        /// <summary>
        /// IsTarget match values: Intel on XP, Vista or Windows 7, workaround number 6.
        /// </summary>
        private static GPUType targetGPU = GPUType.Intel;
        private static OSType targetOS = OSType.XP | OSType.Vista | OSType.Win7;
        private static uint indexwa = 6;

        /// <summary>
        /// Intel GMA950 DVI-D固定割り当てのない個体でしか確認しておらず
        /// TargetIDに対しOutputConnectorが明らかに違うため
        /// convert処理を行うこととした
        /// DPのみHotkey押下の場合はDVI->DPにConvert、
        /// DP+DVIHotkey押下の場合はDVI->DP,
        /// DVIのみOSのデバイスリストには検索されないためフックしない
        /// </summary>
        /// <param name="gputype"></param>
        /// <param name="item"></param>
        /// <param name="capableflag"></param>
        public static void Converter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag)
        {
            // Targetが異なっていればなにもしない
            if (!WorkAroundFramework.IsTarget(targetOS, targetGPU, indexwa, gputype))
            {
                return;
            }

            // primary counts the set DP bits (0 to 2), and secondary counts the DVI bit (0 or 1).
            int primaryhotkeyconnected = 0;
            int secondaryhotkeyconnected = 0;
            if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP_Connected) == (uint)TosDisplayHotkeyFlag.DP_Connected)
            {
                primaryhotkeyconnected++;
            }

            if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) == (uint)TosDisplayHotkeyFlag.DP2_Connected)
            {
                primaryhotkeyconnected++;
            }

            if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DVI_Connected) == (uint)TosDisplayHotkeyFlag.DVI_Connected)
            {
                secondaryhotkeyconnected++;
            }
            // 1つ以上のDPが接続状態にある場合
            if (primaryhotkeyconnected > 0)
            {
                // Reached only when at least one DP bit is set; otherwise the paths are left as
                // reported.
                List<int> storeDp = new List<int>();
                // DVI paths are keyed by TargetID so Values[0] is the lowest target, while DP
                // paths only need a count.
                SortedList<uint, int> storeDvi = new SortedList<uint, int>();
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
                            storeDvi.Add(path.TargetID, index);
                            break;
                        case OutputTechnology.DISPLAYPORT_EXTERNAL:
                            storeDp.Add(index);
                            break;
                        default:
                            break;
                    }
                }
                //Intelは起動時、固定割り当てがない場合
                //とりあえず2nd->1stの順で割り当てているようだが、
                //このアルゴリズムだとIndex0から割り当てている様子
                //黒画面は2ndにある物理大体割り当て結果を保持する為大丈夫
                //HDMI,DVIが両方接続状態にある場合他Indexは不定
                if (storeDvi.Count != secondaryhotkeyconnected ||
                    storeDp.Count != primaryhotkeyconnected)
                {
                    // Reached when either count differs from its hotkey count. Example: hotkeyflag
                    // 0x28 (DP and DVI) with one DVI path and no DP path gives 1 = 1 for DVI but 0
                    // ≠ 1 for DP, so that DVI path becomes DisplayPort. With one path of each
                    // kind, nothing changes.
                    if (storeDvi.Count > 0)
                    {
                        // Only one DVI path is aliased, even when both DP bits are set.
                        int reference = storeDvi.Values[0];
                        DisplayPathInfo targetInfo = item[reference];
                        targetInfo.OutputConnectorAlias = OutputTechnology.DISPLAYPORT_EXTERNAL;
                        targetInfo.IsUseOutputConnectorAlias = true;
                        item.SetAt(reference, targetInfo);
                    }
                }
            }
        }
    }
}
