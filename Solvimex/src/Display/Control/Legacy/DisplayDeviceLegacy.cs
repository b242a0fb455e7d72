/*
 * Acts as a display device whose query, EDID, I2C, gamma, comparer and power overrides shown here
 * all report NotSupport. The AMD device creates one briefly on XP and calls its
 * CallSetCurrentDisplay for items at source resolution. It holds one native module handle, which
 * is released from either Dispose path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solvimex.Display.Type;
namespace Solvimex.Display.Control.Legacy
{
	internal partial class DisplayDeviceLegacy : DisplayDevice
	{
		/// <summary>
		/// Native module handle; DisposeUnmanaged frees it and nulls it so a repeated call skips
		/// FreeLibrary.
		/// </summary>
		private unsafe HINSTANCE__* hGDIApi;
		protected override DisplayErrorCode CallGetAllDisplayPaths(ref Solvimex.Display.Type.DisplayItem item)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallGetAvailableDisplays(QueryMultiPath queryMultiPath, ref List<string> keys)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallGetEDID(Solvimex.Display.Type.DisplayPathInfo path, ref List<byte> edid)
		{
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallGetPreferredMode(Solvimex.Display.Type.DisplayPathInfo path, ref Solvimex.Display.Type.TargetModeInfo mode)
		{
			return DisplayErrorCode.NotSupport;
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
			return DisplayErrorCode.NotSupport;
		}
		protected override DisplayErrorCode CallGetComparerForClone(ref IComparer<Solvimex.Display.Type.DisplayPathInfo> comparer)
		{
			return DisplayErrorCode.NotSupport;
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
		/// <summary>
		/// Delegates to DisposeUnmanaged, so both Dispose paths release the same handle.
		/// </summary>
		private void DisposeManaged()
		{
			this.DisposeUnmanaged();
		}
		private unsafe void DisposeUnmanaged()
		{
			if (this.hGDIApi != null)
			{
				DisplayDeviceLegacy.FreeLibrary(this.hGDIApi);
				this.hGDIApi = null;
			}
		}
		/// <summary>
		/// The return inside try means disposing=true runs only DisposeManaged. base.Dispose still
		/// runs from finally even when the cleanup throws.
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
