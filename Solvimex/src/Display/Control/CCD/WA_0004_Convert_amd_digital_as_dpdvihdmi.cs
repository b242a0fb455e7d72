/*
 * Relabels the digital outputs of one adapter family with connector aliases taken from hotkey
 * flags. The framework must first accept the OS and GPU, and the capability flags must allow the
 * change. Available HDMI, DVI and external DisplayPort targets whose adapter path has the given
 * prefix are then ordered by TargetID. The lowest target gets the first-port alias and the next
 * one the second-port alias, each written back into item with SetAt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvimex.Display.Type;
namespace Solvimex.Display.Control.CCD
{
	internal class WA_0004_Convert_amd_digital_as_dpdvihdmi : Solvimex.Display.WorkAround.WorkAroundFramework
	{
		private static GPUType targetGPU = GPUType.AMD;
		private static OSType targetOS = OSType.Win7;
		private static uint indexwa = 4u;
		public static void Converter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag)
		{
			if (!Solvimex.Display.WorkAround.WorkAroundFramework.IsTarget(WA_0004_Convert_amd_digital_as_dpdvihdmi.targetOS, WA_0004_Convert_amd_digital_as_dpdvihdmi.targetGPU, WA_0004_Convert_amd_digital_as_dpdvihdmi.indexwa, gputype))
			{
				return;
			}
			// Proceeds only if capableflag has both the DP and HDMI bits plus at least one of DP2
			// or HDMI2.
			if ((capableflag & (uint)TosDisplayHotkeyFlag.DP_Connected) != (uint)TosDisplayHotkeyFlag.DP_Connected ||
				(capableflag & (uint)TosDisplayHotkeyFlag.HDMI_Connected) != (uint)TosDisplayHotkeyFlag.HDMI_Connected ||
				((capableflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) != (uint)TosDisplayHotkeyFlag.DP2_Connected &&
				(capableflag & (uint)TosDisplayHotkeyFlag.HDMI2_Connected) != (uint)TosDisplayHotkeyFlag.HDMI2_Connected))
			{
				return;
			}
			// Keyed by TargetID so Values lists item indexes in ascending target order; a repeated
			// TargetID makes Add throw.
			SortedList<uint, int> sortedList = new SortedList<uint, int>();
			for (int i = 0; i < item.Count; i++)
			{
				DisplayPathInfo displayPathInfo = item[i];
				if (displayPathInfo.IsTargetAvailable)
				{
					if (displayPathInfo.AdapterDevicePath.StartsWith("PCI#VEN_1002"))
					{
						OutputTechnology outputConnector = displayPathInfo.OutputConnector;
						switch (outputConnector)
						{
						case OutputTechnology.HDMI:
						case OutputTechnology.DVI:
						case OutputTechnology.DISPLAYPORT_EXTERNAL:
							sortedList.Add(displayPathInfo.TargetID, i);
							break;
						}
					}
				}
			}
			if (sortedList.Count < 1)
			{
				return;
			}
			int index = 0;
			OutputTechnology aliasoutputconnector = OutputTechnology.Unknown;
			// DP wins when both DP and HDMI bits are set; with neither bit set, the first alias is
			// skipped and index stays 0, so the second alias goes to the lowest target.
			if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP_Connected) == (uint)TosDisplayHotkeyFlag.DP_Connected)
			{
				aliasoutputconnector = OutputTechnology.DISPLAYPORT_EXTERNAL;
			}
			else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI_Connected) == (uint)TosDisplayHotkeyFlag.HDMI_Connected)
			{
				aliasoutputconnector = OutputTechnology.HDMI;
			}
			if (aliasoutputconnector != OutputTechnology.Unknown)
			{
				int firstIndex = sortedList.Values[index];
				DisplayPathInfo firstPath = item[firstIndex];
				firstPath.OutputConnectorAlias = aliasoutputconnector;
				firstPath.IsUseOutputConnectorAlias = true;
				item.SetAt(firstIndex, firstPath);
				index++;
			}
			// Example: targets 5 and 3 with DP and HDMI2 set give target 3 DISPLAYPORT_EXTERNAL
			// and target 5 HDMI. A single candidate that took the first alias makes this return.
			if (sortedList.Count < index + 1)
			{
				return;
			}
			aliasoutputconnector = OutputTechnology.Unknown;
			if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP2_Connected) == (uint)TosDisplayHotkeyFlag.DP2_Connected)
			{
				aliasoutputconnector = OutputTechnology.DISPLAYPORT_EXTERNAL;
			}
			else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI2_Connected) == (uint)TosDisplayHotkeyFlag.HDMI2_Connected)
			{
				aliasoutputconnector = OutputTechnology.HDMI;
			}
			if (aliasoutputconnector != OutputTechnology.Unknown)
			{
				int secondIndex = sortedList.Values[index];
				DisplayPathInfo secondPath = item[secondIndex];
				secondPath.OutputConnectorAlias = aliasoutputconnector;
				secondPath.IsUseOutputConnectorAlias = true;
				item.SetAt(secondIndex, secondPath);
			}
		}
	}
}
