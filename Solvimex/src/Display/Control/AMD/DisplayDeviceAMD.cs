/*
 * Drives AMD display configuration through a natively loaded library whose handle is kept in
 * hADLApi. On XP, setting the current display works on a copy of the requested item and may round
 * its resolution. A copy that succeeds at source resolution is then passed to a short-lived
 * DisplayDeviceLegacy; other systems pass the item straight through. Preferred modes come from
 * EDID, and power control is offered only when the native monitor-power function was found. I2C,
 * primary resolution and power-state queries report NotSupport, and disposal releases the native
 * handle.
 */
using Solvimex.Display.Type;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Solvimex.Display.Control.AMD
{
	internal partial class DisplayDeviceAMD : DisplayDevice
	{
		/// <summary>
		/// Native module handle; FreeADLFunctions frees it and sets it to null so a later call
		/// skips FreeLibrary.
		/// </summary>
		private unsafe HINSTANCE__* hADLApi;
		private const string AMDSignature = "AMD";
		private ItemConversion myconConversion;
		private OSType NowOSType;
		/// <summary>
		/// XP paths work on copies so RoundResolution never changes the caller's item, and the
		/// returned code always comes from this device's SetCurrentDisplay because the legacy
		/// device's result is discarded.
		/// </summary>
		protected internal override DisplayErrorCode CallSetCurrentDisplay(Solvimex.Display.Type.DisplayItem item, ref DisplayProcFlag flag)
		{
			Solvimex.Display.Type.DisplayItem displayItem = null;
			Solvimex.Display.Type.DisplayItem displayItem2 = null;
			DisplayErrorCode displayErrorCode = DisplayErrorCode.Fail;
			if (this.NowOSType == OSType.XP)
			{
				if (!item.IsSourceResolution)
				{
					displayItem = new Solvimex.Display.Type.DisplayItem(item);
					this.RoundResolution(ref displayItem);
					displayErrorCode = this.SetCurrentDisplay(displayItem, ref flag);
					if (displayErrorCode == DisplayErrorCode.Success && displayItem.IsSourceResolution)
					{
						// Clears SetResolution from flag before the legacy device uses it.
						flag = (flag & ~DisplayProcFlag.SetResolution);
						using (Solvimex.Display.Control.Legacy.DisplayDeviceLegacy displayDeviceLegacy = new Solvimex.Display.Control.Legacy.DisplayDeviceLegacy())
						{
							displayDeviceLegacy.CallSetCurrentDisplay(displayItem, ref flag);
						}
					}
				}
				else
				{
					displayItem2 = new Solvimex.Display.Type.DisplayItem(item);
					displayErrorCode = this.SetCurrentDisplay(displayItem2, ref flag);
					// Only Fail triggers rounding and a second attempt; other codes such as
					// NotSupport are returned without a retry.
					if (displayErrorCode == DisplayErrorCode.Fail)
					{
						this.RoundResolution(ref displayItem2);
						displayErrorCode = this.SetCurrentDisplay(displayItem2, ref flag);
					}
					if (displayErrorCode == DisplayErrorCode.Success && displayItem2.IsSourceResolution)
					{
						flag = (flag & ~DisplayProcFlag.SetResolution);
						// The legacy device is disposed right after the call, so its native handle
						// is released each time this path runs.
						using (Solvimex.Display.Control.Legacy.DisplayDeviceLegacy displayDeviceLegacy = new Solvimex.Display.Control.Legacy.DisplayDeviceLegacy())
						{
							displayDeviceLegacy.CallSetCurrentDisplay(displayItem2, ref flag);
						}
					}
				}
			}
			else
			{
				// Outside XP the caller's item goes through unchanged, with no copy, rounding or
				// legacy step.
				displayErrorCode = this.SetCurrentDisplay(item, ref flag);
			}
			return displayErrorCode;
		}
		protected override DisplayErrorCode CallSetPrimaryResolution(Solvimex.Display.Type.DisplayItem item)
		{
			return DisplayErrorCode.NotSupport;
		}
		/// <summary>
		/// Succeeds only when an EDID read through the base class parses into mode; any other
		/// outcome is reported as Fail rather than NotSupport.
		/// </summary>
		protected override DisplayErrorCode CallGetPreferredMode(Solvimex.Display.Type.DisplayPathInfo path, ref Solvimex.Display.Type.TargetModeInfo mode)
		{
			DisplayErrorCode result;
			if (DisplayDevice.GetPreferedModeFromEDID(base.GetEDID(path), ref mode))
			{
				result = DisplayErrorCode.Success;
			}
			else
			{
				result = DisplayErrorCode.Fail;
			}
			return result;
		}
		protected override DisplayErrorCode CallReadI2C(Solvimex.Display.Type.DisplayPathInfo path, uint address, uint subaddress, ref List<byte> buffer)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallWriteI2C(Solvimex.Display.Type.DisplayPathInfo path, uint address, uint subaddress, List<byte> buffer)
		{
			return DisplayErrorCode.NotSupport;
		}
		/// <summary>
		/// The comparer is built with true here; the NVIDIA legacy device builds the same types
		/// with false.
		/// </summary>
		protected override DisplayErrorCode CallGetComparerForIndexing(ref IComparer<Solvimex.Display.Type.DisplayPathInfo> comparer)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				comparer = new DisplayPathInfoComparer(true);
				result = DisplayErrorCode.Success;
			}
			return result;
		}
		protected override DisplayErrorCode CallGetComparerForClone(ref IComparer<Solvimex.Display.Type.DisplayPathInfo> comparer)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				comparer = new DisplayPathInfoComparerForClone(true);
				result = DisplayErrorCode.Success;
			}
			return result;
		}
		protected override DisplayErrorCode CallGetMonitorPowerState(Solvimex.Display.Type.DisplayPathInfo path, ref PowerState capable, ref PowerState current)
		{
			return DisplayErrorCode.NotSupport;
		}
		/// <summary>
		/// ORs MonitorPower into support and keeps bits already set; when the native function
		/// pointer is missing, support is left untouched and NotSupport is returned.
		/// </summary>
		protected unsafe override DisplayErrorCode CallGetSupportedPowerControlFunction(ref PowerControlFunction support)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				if (this.ADL_Display_MonitorPowerState_Set == null)
				{
					return DisplayErrorCode.NotSupport;
				}
				support = (support | PowerControlFunction.MonitorPower);
				result = DisplayErrorCode.Success;
			}
			return result;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool FreeADLFunctions()
		{
			if (this.hADLApi != null)
			{
				DisplayDeviceAMD.FreeLibrary(this.hADLApi);
				this.hADLApi = null;
			}
			return false;
		}
		/// <summary>
		/// Subtracting 1 shifts connector codes so code 1 lands on case 0, while code 0 wraps to
		/// uint.MaxValue and reaches default. Example: con 10 gives case 9, which is HDMI. Codes 8,
		/// 9 and unlisted codes fall to default, where only type 2 yields INTERNAL and anything
		/// else gives Unknown.
		/// </summary>
		private OutputTechnology ConvDevTypeToGeneric(uint con, uint type)
		{
			switch (con - 1u)
			{
			case 0u:
				return OutputTechnology.HD15;
			case 1u:
			case 2u:
				return OutputTechnology.DVI;
			case 3u:
			case 4u:
			case 5u:
			case 6u:
			case 11u:
			case 12u:
			case 13u:
				return OutputTechnology.SVIDEO;
			case 9u:
			case 10u:
				return OutputTechnology.HDMI;
			case 14u:
				return OutputTechnology.DISPLAYPORT_EXTERNAL;
			case 7u:
			case 8u:
			default:
				if (type == 2u)
				{
					return OutputTechnology.INTERNAL;
				}
				break;
			}
			return OutputTechnology.Unknown;
		}
		/// <summary>
		/// The return inside try keeps the two paths apart. Each finally passes the same disposing
		/// value to the base even if the cleanup throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			try
			{
				this.DisposeUnmanaged();
			}
			finally
			{
				base.Dispose(false);
			}
		}
	}
}
