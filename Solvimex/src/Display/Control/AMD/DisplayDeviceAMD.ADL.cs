/*
 * Drives AMD displays through ADL, loaded at run time. The constructor loads the library, starts
 * ADL with a memory callback and resolves two entry points. RoundResolution can prepare an item's
 * source widths, and SetCurrentDisplay then turns the item into ADL display maps and targets.
 * DisposeManaged releases the converter chain and then ADL. The constructor sets isSupported from
 * the result of ADL_Main_Control_Create, and disposal clears it, so Destroy is called only for a
 * library that was started.
 */
using Solvimex.Display.Type;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Solvimex.Display.Control.AMD
{
	/// <summary>
	/// The AMD Display Library (ADL): atiadlxx.dll (64-bit) or atiadlxy.dll (32-bit).
	/// </summary>
	internal partial class DisplayDeviceAMD
	{
		/// <summary>
		/// Every ADL call here is checked against this value; any other return counts as failure.
		/// </summary>
		private const int ADL_OK = 0;

		/// <summary>
		/// Sequential layout keeps the declared field order, so the field order of these structs
		/// must stay as ADL lays them out or ADL reads the wrong fields.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct ADLDisplayID
		{
			public int iDisplayLogicalIndex;
			public int iDisplayPhysicalIndex;
			public int iDisplayLogicalAdapterIndex;
			public int iDisplayPhysicalAdapterIndex;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct ADLMode
		{
			public int iAdapterIndex;
			public ADLDisplayID displayID;
			public int iXPos;
			public int iYPos;
			public int iXRes;
			public int iYRes;
			public int iColourDepth;
			public float fRefreshRate;
			public int iOrientation;
			public int iModeFlag;
			public int iModeMask;
			public int iModeValue;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct ADLDisplayMap
		{
			public int iDisplayMapIndex;
			/// <summary>
			/// SetCurrentDisplay fills only the position, resolution and colour depth of this mode
			/// and leaves every other field zero.
			/// </summary>
			public ADLMode displayMode;
			public int iNumDisplayTarget;
			/// <summary>
			/// Position in the target array passed alongside the maps; a map's targets sit together
			/// from here for iNumDisplayTarget entries.
			/// </summary>
			public int iFirstDisplayTargetArrayIndex;
			public int iDisplayMapMask;
			public int iDisplayMapValue;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct ADLDisplayTarget
		{
			public ADLDisplayID displayID;
			public int iDisplayMapIndex;
			public int iDisplayTargetMask;
			public int iDisplayTargetValue;
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate IntPtr ADL_Main_Memory_Alloc(int size);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int ADL_Main_Control_CreateProc(ADL_Main_Memory_Alloc callback, int iEnumConnectedAdapters);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int ADL_Main_Control_DestroyProc();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int ADL_Display_DisplayMapConfig_SetProc(int iAdapterIndex, int iNumDisplayMap, [In] ADLDisplayMap[] lpDisplayMap, int iNumDisplayTarget, [In] ADLDisplayTarget[] lpDisplayTarget);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int ADL_Display_MonitorPowerState_SetProc(int iAdapterIndex, int iDisplayIndex, int iState);

		/// <summary>
		/// ADL allocates its answers through this callback; kept here so it is never collected.
		/// </summary>
		private static readonly ADL_Main_Memory_Alloc MemoryAlloc = Marshal.AllocHGlobal;

		/// <summary>
		/// Null when the driver lacks the export; SetCurrentDisplay tests for that before calling
		/// it.
		/// </summary>
		private ADL_Display_DisplayMapConfig_SetProc ADL_Display_DisplayMapConfig_Set;
		private ADL_Display_MonitorPowerState_SetProc ADL_Display_MonitorPowerState_Set;

		public unsafe DisplayDeviceAMD()
		{
			this.NowOSType = Win32Api.GetOSType();
			// A null handle leaves isSupported as it was and both entry points null.
			this.hADLApi = (HINSTANCE__*)Win32Api.LoadLibrary(IntPtr.Size == 8 ? "atiadlxx.dll" : "atiadlxy.dll");
			if (this.hADLApi != null)
			{
				ADL_Main_Control_CreateProc create = this.ADLFunction<ADL_Main_Control_CreateProc>("ADL_Main_Control_Create");
				// 1 is passed as iEnumConnectedAdapters. isSupported becomes true only when the
				// export exists and Create returns ADL_OK.
				this.isSupported = create != null && create(DisplayDeviceAMD.MemoryAlloc, 1) == ADL_OK;
				// Resolved even when Create fails, so callers test isSupported as well as null.
				this.ADL_Display_DisplayMapConfig_Set = this.ADLFunction<ADL_Display_DisplayMapConfig_SetProc>("ADL_Display_DisplayMapConfig_Set");
				this.ADL_Display_MonitorPowerState_Set = this.ADLFunction<ADL_Display_MonitorPowerState_SetProc>("ADL_Display_MonitorPowerState_Set");
			}
			this.myconConversion = new ItemConversion();
			// Assigning and then adding builds one multicast delegate that runs both converters in
			// this order.
			this.myconConversion.ConversionDelegate = WA_0004_Convert_amd_digital_as_dpdvihdmi.Converter;
			this.myconConversion.ConversionDelegate += WA_0005_Convert_amd_digital_as_digital.Converter;
		}

		private unsafe T ADLFunction<T>(string name) where T : class
		{
			return DisplayDevice.ToDelegate<T>(Win32Api.GetProcAddress((IntPtr)this.hADLApi, name));
		}

		/// <summary>
		/// ADL sets modes whose width is a multiple of 8: each path's source width is rounded down
		/// to one (1366 gives 1360). The item then carries a source resolution when a path has one.
		/// </summary>
		internal void RoundResolution(ref Solvimex.Display.Type.DisplayItem item)
		{
			for (int i = 0; i < item.Count; i++)
			{
				DisplayPathInfo path = item[i];
				SourceModeInfo mode = path.SourceMode;
				// A zero width means the path has no source mode. It is skipped and does not set
				// IsSourceResolution; a width already divisible by 8 is kept but still marks the
				// item.
				if (mode.Width == 0u)
				{
					continue;
				}
				path.SourceMode = new SourceModeInfo(mode.Width & ~7u, mode.Height, mode.PixelFormat, mode.Position, mode.Grid);
				item.SetAt(i, path);
				item.IsSourceResolution = true;
			}
		}

		/// <summary>
		/// One display map per source, holding its paths as targets, set on the primary adapter.
		/// </summary>
		private DisplayErrorCode SetCurrentDisplay(Solvimex.Display.Type.DisplayItem item, ref DisplayProcFlag flag)
		{
			if (!base.isSupported || this.ADL_Display_DisplayMapConfig_Set == null)
			{
				return DisplayErrorCode.NotSupport;
			}
			// Distinct source ids, in order of first appearance; each becomes one map. Paths with
			// sources 0, 1, 0 give [0, 1].
			List<uint> sources = new List<uint>();
			foreach (DisplayPathInfo path in item)
			{
				if (!sources.Contains(path.SourceID))
				{
					sources.Add(path.SourceID);
				}
			}
			ADLDisplayMap[] maps = new ADLDisplayMap[sources.Count];
			List<ADLDisplayTarget> targets = new List<ADLDisplayTarget>();
			for (int m = 0; m < sources.Count; m++)
			{
				maps[m].iDisplayMapIndex = m;
				// Targets are appended map by map. For sources 0, 1, 0, map 0 gets targets 0 and 1
				// (paths 0 and 2), and map 1 starts at 2 with one target.
				maps[m].iFirstDisplayTargetArrayIndex = targets.Count;
				foreach (DisplayPathInfo path in item)
				{
					if (path.SourceID != sources[m])
					{
						continue;
					}
					// Post-increment: the count grows for every path, but only the first path of a
					// source sets the map's position and resolution.
					if (maps[m].iNumDisplayTarget++ == 0)
					{
						maps[m].displayMode.iXPos = path.SourceMode.Position.X;
						maps[m].displayMode.iYPos = path.SourceMode.Position.Y;
						maps[m].displayMode.iXRes = (int)path.SourceMode.Width;
						maps[m].displayMode.iYRes = (int)path.SourceMode.Height;
						maps[m].displayMode.iColourDepth = 32;
					}
					ADLDisplayTarget target = new ADLDisplayTarget();
					target.displayID.iDisplayLogicalIndex = (int)path.TargetID;
					target.displayID.iDisplayPhysicalIndex = (int)path.TargetID;
					target.iDisplayMapIndex = m;
					targets.Add(target);
				}
			}
			// A failed call returns before flag is touched.
			if (this.ADL_Display_DisplayMapConfig_Set(0, maps.Length, maps, targets.Count, targets.ToArray()) != ADL_OK)
			{
				return DisplayErrorCode.Fail;
			}
			flag |= DisplayProcFlag.SetDevice;
			// SetResolution is added only when the item carries a source resolution, as
			// RoundResolution marks it.
			if (item.IsSourceResolution)
			{
				flag |= DisplayProcFlag.SetResolution;
			}
			return DisplayErrorCode.Success;
		}

		private void DisposeManaged()
		{
			if (this.myconConversion != null)
			{
				this.myconConversion.Dispose();
				this.myconConversion = null;
			}
			this.DisposeUnmanaged();
		}

		private unsafe void DisposeUnmanaged()
		{
			// Destroy runs only for a library whose Create succeeded. Clearing isSupported keeps a
			// second call from destroying again, and makes SetCurrentDisplay return NotSupport
			// afterwards.
			if (base.isSupported)
			{
				ADL_Main_Control_DestroyProc destroy = this.ADLFunction<ADL_Main_Control_DestroyProc>("ADL_Main_Control_Destroy");
				if (destroy != null)
				{
					destroy();
				}
				base.isSupported = false;
			}
			// Runs whether or not ADL was started.
			this.FreeADLFunctions();
		}
	}
}
