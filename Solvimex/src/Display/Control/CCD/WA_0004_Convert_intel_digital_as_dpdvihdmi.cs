/*
 * Relabels digital outputs of another adapter family with hotkey-derived connector aliases,
 * walking candidates from the highest TargetID down. The framework target check and the
 * capability-flag check come first. Available HDMI, DVI and external DisplayPort targets with the
 * matching adapter path prefix are then sorted by TargetID. The highest receives the first-port
 * alias and the next lower one the second-port alias, each written back with SetAt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solvimex.Display.Type;
namespace Solvimex.Display.Control.CCD
{
	internal class WA_0004_Convert_intel_digital_as_dpdvihdmi : Solvimex.Display.WorkAround.WorkAroundFramework
	{
		private static GPUType targetGPU = GPUType.Intel;
		private static OSType targetOS = OSType.Win7;
		private static uint indexwa = 4u;
		public static void Converter(GPUType gputype, ref DisplayItem item, uint capableflag, uint hotkeyflag)
		{
			if (!Solvimex.Display.WorkAround.WorkAroundFramework.IsTarget(WA_0004_Convert_intel_digital_as_dpdvihdmi.targetOS, WA_0004_Convert_intel_digital_as_dpdvihdmi.targetGPU, WA_0004_Convert_intel_digital_as_dpdvihdmi.indexwa, gputype))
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
					if (displayPathInfo.AdapterDevicePath.StartsWith("PCI#VEN_8086"))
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
			// Starts at the highest TargetID. Example: targets 2, 4 and 7 with HDMI and DP2 set
			// give target 7 HDMI and target 4 DISPLAYPORT_EXTERNAL, and target 2 is left alone.
			int index = sortedList.Count - 1;
			OutputTechnology aliasoutputconnector = OutputTechnology.Unknown;
			if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.DP_Connected) == (uint)TosDisplayHotkeyFlag.DP_Connected)
			{
				aliasoutputconnector = OutputTechnology.DISPLAYPORT_EXTERNAL;
			}
			else if ((hotkeyflag & (uint)TosDisplayHotkeyFlag.HDMI_Connected) == (uint)TosDisplayHotkeyFlag.HDMI_Connected)
			{
				aliasoutputconnector = OutputTechnology.HDMI;
			}
			// If neither first-port bit is set, index is not decremented, so the second alias
			// lands on the highest target instead.
			if (aliasoutputconnector != OutputTechnology.Unknown)
			{
				int firstIndex = sortedList.Values[index];
				DisplayPathInfo firstPath = item[firstIndex];
				firstPath.OutputConnectorAlias = aliasoutputconnector;
				firstPath.IsUseOutputConnectorAlias = true;
				item.SetAt(firstIndex, firstPath);
				index--;
			}
			// index is -1 only when a single candidate took the first alias.
			if (index < 0)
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
