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
			// Proceeds only when capable bits 0x20 and 0x10 are both set and at least one of 0x80
			// or 0x40 is set.
			if ((capableflag & 32u) != 32u || (capableflag & 16u) != 16u || ((capableflag & 128u) != 128u && (capableflag & 64u) != 64u))
			{
				return;
			}
			// Maps target ID to path index so that aliases follow ascending target ID. Add throws
			// if two available paths share a TargetID.
			SortedList<uint, int> sortedList = new SortedList<uint, int>();
			for (int i = 0; i < item.Count; i++)
			{
				DisplayPathInfo displayPathInfo = item[i];
				if (displayPathInfo.IsTargetAvailable)
				{
					// Only paths on adapters with PCI vendor 1002 and a digital connector are
					// considered.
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
			int num = 0;
			OutputTechnology aliasoutputconnector = OutputTechnology.Unknown;
			// For the first connector, hotkey bit 0x20 selects DisplayPort over 0x10 HDMI. If
			// neither bit is set, the slot is skipped and the lowest target ID is kept for the
			// second alias.
			if ((hotkeyflag & 32u) == 32u)
			{
				aliasoutputconnector = OutputTechnology.DISPLAYPORT_EXTERNAL;
			}
			else if ((hotkeyflag & 16u) == 16u)
			{
				aliasoutputconnector = OutputTechnology.HDMI;
			}
			if (aliasoutputconnector != OutputTechnology.Unknown)
			{
				int firstIndex = sortedList.Values[num];
				DisplayPathInfo firstPath = item[firstIndex];
				firstPath.OutputConnectorAlias = aliasoutputconnector;
				firstPath.IsUseOutputConnectorAlias = true;
				item.SetAt(firstIndex, firstPath);
				// The second alias goes to the next target ID only if the first one was used.
				num++;
			}
			// With one candidate and the first alias used, there is no path left for a second
			// alias.
			if (sortedList.Count < num + 1)
			{
				return;
			}
			aliasoutputconnector = OutputTechnology.Unknown;
			// For the second connector, hotkey bit 0x80 selects DisplayPort over 0x40 HDMI.
			if ((hotkeyflag & 128u) == 128u)
			{
				aliasoutputconnector = OutputTechnology.DISPLAYPORT_EXTERNAL;
			}
			else if ((hotkeyflag & 64u) == 64u)
			{
				aliasoutputconnector = OutputTechnology.HDMI;
			}
			if (aliasoutputconnector != OutputTechnology.Unknown)
			{
				int secondIndex = sortedList.Values[num];
				DisplayPathInfo secondPath = item[secondIndex];
				secondPath.OutputConnectorAlias = aliasoutputconnector;
				secondPath.IsUseOutputConnectorAlias = true;
				item.SetAt(secondIndex, secondPath);
			}
		}
	}
}
