/*
 * Handles older NVIDIA display devices by pairing a native library, whose users are counted in
 * referencLibCnt, with a DisplayDeviceNVIDIA instance that answers EDID reads. That EDID feeds
 * both the preferred-mode lookup and target-name parsing. Native display records are copied field
 * by field from fixed byte offsets into DisplayPathInfo, and short device strings are parsed into
 * a target index and connector type. Applying a display reports RequireNext when the item is at
 * source resolution, and the I2C, gamma and power overrides report NotSupport.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solvimex.Display.Type;
namespace Solvimex.Display.Control.NVIDIALEGACY
{
	internal partial class DisplayDeviceNVIDIALegacy : DisplayDevice
	{
		private const string NVSignature = "nv0";
		/// <summary>
		/// Native library handle shared by the users counted in referencLibCnt; FreeNvidiaLibrary
		/// frees it once the count drops to zero.
		/// </summary>
		private unsafe HINSTANCE__* hNvCplLib;
		private Solvimex.Display.Control.NVIDIA.DisplayDeviceNVIDIA ddNVIDIA;
		private int referencLibCnt;
		[return: MarshalAs(UnmanagedType.U1)]
		private bool GetTargetDeviceName(Solvimex.Display.Type.DisplayPathInfo path, ref Solvimex.Display.Type.TargetDeviceName tdn)
		{
			List<byte> edidBin = new List<byte>();
			bool result = false;
			try
			{
				if (CallGetEDID(path, ref edidBin) == DisplayErrorCode.Success)
				{
					result = DisplayDevice.ParseEDID(edidBin.ToArray(), ref tdn);
				}
			}
			catch (Exception)
			{
				result = false;
			}
			finally
			{
				IDisposable disposable = edidBin as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			return result;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool ParseDeviceStr(string dev, int* targetid, OutputTechnology* tech)
		{
			*targetid = -1;
			*tech = OutputTechnology.Unknown;
			if (dev.StartsWith("#"))
			{
				dev = dev.Remove(0, 1);
			}
			if (dev.StartsWith("-"))
			{
				dev = dev.Remove(0, 1);
			}
			if (dev.Length < 2)
			{
				return false;
			}
			if (dev.StartsWith("D"))
			{
				*tech = OutputTechnology.DISPLAYPORT_EXTERNAL;
			}
			else
			{
				if (!dev.StartsWith("A"))
				{
					return false;
				}
				*tech = OutputTechnology.HD15;
			}
			// A second character below 'A' gives a negative index and false; tech has already been
			// set by then, while targetid stays -1.
			int index = Convert.ToInt32(dev[1]) - Convert.ToInt32('A');
			if (index < 0)
			{
				return false;
			}
			*targetid = 0;
			*targetid += index;
			return true;
		}
		private unsafe void ConvertNvDisplayInfoToDisplayPathInfo(tagNVDISPLAYINFO* displayInfo, ref Solvimex.Display.Type.DisplayPathInfo pathinfo)
		{
			// Every field is read as a 32-bit int at a fixed byte offset into the native record,
			// so these offsets must match its layout exactly. Rotation angles other than 90, 180
			// and 270 become Rotate0.
			uint degrees = (uint)(*(int*)((byte*)displayInfo + 1724));
			Rotation rotation;
			switch (degrees)
			{
			case 90u:
				rotation = Rotation.Rotate90;
				break;
			case 180u:
				rotation = Rotation.Rotate180;
				break;
			case 270u:
				rotation = Rotation.Rotate270;
				break;
			default:
				rotation = Rotation.Rotate0;
				break;
			}
			pathinfo.Rotation = rotation;
			// Scaling is read only when this mask bit is set in the int at offset 8; otherwise
			// pathinfo.Scaling keeps its previous value. Mode values 0, 4 and anything else
			// unlisted map to Unknown.
			if ((*(int*)((byte*)displayInfo + 8) & 134217728) != 0)
			{
				int scalingMode = *(int*)((byte*)displayInfo + 1732);
				ScalingType scaling;
				switch (scalingMode)
				{
				case -1:
					scaling = ScalingType.Identity;
					break;
				case 1:
					scaling = ScalingType.Preferred;
					break;
				case 2:
					scaling = ScalingType.Stretched;
					break;
				case 3:
					scaling = ScalingType.Centered;
					break;
				case 5:
					scaling = ScalingType.AspectRatioCenterdMax;
					break;
				default:
					scaling = ScalingType.Unknown;
					break;
				}
				pathinfo.Scaling = scaling;
			}
			// The int at offset 1696 serves as the refresh rate here and as the pixel-rate
			// numerator below, both over a denominator of 1.
			Solvimex.Display.Type.Rational refreshRate = new Solvimex.Display.Type.Rational((uint)(*(int*)((byte*)displayInfo + 1696)), 1u);
			pathinfo.RefreshRate = refreshRate;
			Solvimex.Display.Type.Region2D active = new Solvimex.Display.Type.Region2D((uint)(*(int*)((byte*)displayInfo + 1672)), (uint)(*(int*)((byte*)displayInfo + 1676)));
			Solvimex.Display.Type.Region2D total = new Solvimex.Display.Type.Region2D((uint)(*(int*)((byte*)displayInfo + 1660)), (uint)(*(int*)((byte*)displayInfo + 1664)));
			Solvimex.Display.Type.Rational pixelRate = new Solvimex.Display.Type.Rational((uint)(*(int*)((byte*)displayInfo + 1696)), 1u);
			// Vertical sync is fixed at 1/1 and scanline ordering at Progressive rather than read
			// from the record.
			Solvimex.Display.Type.Rational verticalSyncFreq = new Solvimex.Display.Type.Rational(1u, 1u);
			Solvimex.Display.Type.TargetModeInfo targetMode = new Solvimex.Display.Type.TargetModeInfo(1L, verticalSyncFreq, pixelRate, total, active, 0u, ScanlineOrdering.Progressive);
			pathinfo.TargetMode = targetMode;
			// Only 8, 16 and 24 bits per pixel are mapped explicitly; any other value, including
			// 32, yields _32bpp.
			ColorFormat bitDepth = ColorFormat._32bpp;
			uint bitsPerPixel = (uint)(*(int*)((byte*)displayInfo + 1684));
			switch (bitsPerPixel)
			{
			case 8u:
				bitDepth = ColorFormat._8bpp;
				break;
			case 16u:
				bitDepth = ColorFormat._16bpp;
				break;
			case 24u:
				bitDepth = ColorFormat._24bpp;
				break;
			default:
				bitDepth = ColorFormat._32bpp;
				break;
			}
			// Position is taken as signed ints, so negative coordinates are kept.
			Solvimex.Display.Type.PointL position = new Solvimex.Display.Type.PointL(*(int*)((byte*)displayInfo + 1700), *(int*)((byte*)displayInfo + 1704));
			Solvimex.Display.Type.SourceModeInfo sourceMode = new Solvimex.Display.Type.SourceModeInfo((uint)(*(int*)((byte*)displayInfo + 1688)), (uint)(*(int*)((byte*)displayInfo + 1692)), bitDepth, position);
			pathinfo.SourceMode = sourceMode;
		}
		private DisplayErrorCode SetDisplayAll(Solvimex.Display.Type.DisplayItem item, ref DisplayProcFlag flag)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				result = DisplayErrorCode.NotSupport;
			}
			return result;
		}
		/// <summary>
		/// Decrements the user count and frees the library only when the count reaches zero or
		/// below, then clamps it at 0. Example: with a count of 2, the first call leaves 1 and the
		/// handle open, and the second call frees it.
		/// </summary>
		private unsafe void FreeNvidiaLibrary()
		{
			this.referencLibCnt--;
			if (this.referencLibCnt <= 0)
			{
				if (this.hNvCplLib != null)
				{
					DisplayDeviceNVIDIALegacy.FreeLibrary(this.hNvCplLib);
					this.hNvCplLib = null;
				}
				this.referencLibCnt = 0;
			}
		}

		/// <summary>
		/// A Success on an item with IsSourceResolution is returned as RequireNext; every other
		/// result from SetDisplayDeviceOnly passes through unchanged.
		/// </summary>
		protected internal override DisplayErrorCode CallSetCurrentDisplay(Solvimex.Display.Type.DisplayItem item, ref DisplayProcFlag flag)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				DisplayErrorCode displayErrorCode = this.SetDisplayDeviceOnly(item, ref flag);
				if (displayErrorCode == DisplayErrorCode.Success && item.IsSourceResolution)
				{
					displayErrorCode = DisplayErrorCode.RequireNext;
				}
				result = displayErrorCode;
			}
			return result;
		}
		protected override DisplayErrorCode CallSetPrimaryResolution(Solvimex.Display.Type.DisplayItem item)
		{
			return DisplayErrorCode.NotSupport;
		}
		/// <summary>
		/// Forwards to ddNVIDIA, which must be set whenever isSupported is true.
		/// </summary>
		protected override DisplayErrorCode CallGetEDID(Solvimex.Display.Type.DisplayPathInfo path, ref List<byte> edid)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				result = this.ddNVIDIA.CallGetEDID(path, ref edid);
			}
			return result;
		}
		/// <summary>
		/// Checks no isSupported flag; succeeds only if EDID read through the base class parses
		/// into a preferred mode.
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
		protected override DisplayErrorCode CallGetSupportedMultiMonitorsCount(ref int count)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				// Reports a fixed count of two monitors without querying the hardware.
				count = 2;
				result = DisplayErrorCode.Success;
			}
			return result;
		}
		protected override DisplayErrorCode CallSetGammaRamp(Solvimex.Display.Type.DisplayPathInfo path)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallGetGammaRamp(ref Solvimex.Display.Type.DisplayPathInfo path)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallIsNeedNativeAPI(ref bool isenable)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallGetComparerForIndexing(ref IComparer<Solvimex.Display.Type.DisplayPathInfo> comparer)
		{
			DisplayErrorCode result;
			if (!base.isSupported)
			{
				result = DisplayErrorCode.NotSupport;
			}
			else
			{
				// Comparers are built with false here, whereas the AMD device passes true.
				comparer = new DisplayPathInfoComparer(false);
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
				comparer = new DisplayPathInfoComparerForClone(false);
				result = DisplayErrorCode.Success;
			}
			return result;
		}
		protected override DisplayErrorCode CallGetMonitorPowerState(Solvimex.Display.Type.DisplayPathInfo path, ref PowerState capable, ref PowerState current)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallSetMonitorPowerState(Solvimex.Display.Type.DisplayPathInfo path, PowerState state)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallGetSupportedPowerControlFunction(ref PowerControlFunction support)
		{
			return DisplayErrorCode.NotSupport;
		}
		private void DisposeManaged()
		{
			this.DisposeUnmanaged();
		}
		/// <summary>
		/// Frees the handle directly when isSupported is true, without consulting referencLibCnt,
		/// and nulls it so a repeated call does nothing.
		/// </summary>
		private unsafe void DisposeUnmanaged()
		{
			if (base.isSupported && this.hNvCplLib != null)
			{
				DisplayDeviceNVIDIALegacy.FreeLibrary(this.hNvCplLib);
				this.hNvCplLib = null;
			}
		}
		/// <summary>
		/// disposing=true runs only DisposeManaged because of the return inside try; both paths
		/// still reach base.Dispose through finally.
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
