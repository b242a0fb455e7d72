/*
 * Reads EDID bytes through NVAPI. The constructor loads the library that matches the process
 * bitness, resolves functions by id through nvapi_QueryInterface, initializes, and keeps the first
 * physical GPU with its GetEDID function. CallGetEDID then asks that GPU for the output chosen by
 * the path's connector and target.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Solvimex.Display.Type;

namespace Solvimex.Display.Control.NVIDIA
{
	/// <summary>
	/// NVAPI (nvapi64.dll / nvapi.dll): the EDID of a display output of the first GPU.
	/// </summary>
	internal class DisplayDeviceNVIDIA
	{
		private const uint NvAPI_Initialize_Id = 0x0150E828;
		private const uint NvAPI_EnumPhysicalGPUs_Id = 0xE5AC921F;
		private const uint NvAPI_GPU_GetEDID_Id = 0x37D32E69;
		private const int NVAPI_MAX_PHYSICAL_GPUS = 64;

		[StructLayout(LayoutKind.Sequential)]
		private struct NV_EDID
		{
			public uint version;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public byte[] EDID_Data;
			public uint sizeofEDID;
			public uint edidId;
			public uint offset;
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate IntPtr QueryInterfaceProc(uint id);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int InitializeProc();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int EnumPhysicalGPUsProc([Out] IntPtr[] handles, out uint count);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		private delegate int GetEDIDProc(IntPtr gpu, uint displayOutputId, ref NV_EDID edid);

		private GetEDIDProc getEDID;
		private IntPtr gpu;

		public DisplayDeviceNVIDIA()
		{
			// IntPtr.Size is 8 in a 64-bit process, which selects nvapi64.dll; if loading fails,
			// query is null and the object never gets a GetEDID function.
			IntPtr module = Win32Api.LoadLibrary(IntPtr.Size == 8 ? "nvapi64.dll" : "nvapi.dll");
			QueryInterfaceProc query = DisplayDevice.ToDelegate<QueryInterfaceProc>(module == IntPtr.Zero ? IntPtr.Zero : Win32Api.GetProcAddress(module, "nvapi_QueryInterface"));
			if (query == null)
			{
				return;
			}
			InitializeProc initialize = DisplayDevice.ToDelegate<InitializeProc>(query(NvAPI_Initialize_Id));
			EnumPhysicalGPUsProc enumGPUs = DisplayDevice.ToDelegate<EnumPhysicalGPUsProc>(query(NvAPI_EnumPhysicalGPUs_Id));
			IntPtr[] gpus = new IntPtr[NVAPI_MAX_PHYSICAL_GPUS];
			uint count;
			// getEDID is set only when Initialize and EnumPhysicalGPUs both exist, return 0 and
			// find at least one GPU; any other outcome leaves it null, which CallGetEDID reports
			// as NotSupport.
			if (initialize != null && enumGPUs != null && initialize() == 0 && enumGPUs(gpus, out count) == 0 && count > 0)
			{
				this.gpu = gpus[0];
				this.getEDID = DisplayDevice.ToDelegate<GetEDIDProc>(query(NvAPI_GPU_GetEDID_Id));
			}
		}

		/// <summary>
		/// The output is the path's bit of NV_TARGET_DEVICE_MASK: CRT for analog, DFP otherwise,
		/// shifted by its index.
		/// </summary>
		internal DisplayErrorCode CallGetEDID(DisplayPathInfo path, ref List<byte> edid)
		{
			if (this.getEDID == null)
			{
				return DisplayErrorCode.NotSupport;
			}
			NV_TARGET_DEVICE_MASK mask = path.OutputConnector == OutputTechnology.HD15 ? NV_TARGET_DEVICE_MASK.NV_DEVMASK_CRT0 : NV_TARGET_DEVICE_MASK.NV_DEVMASK_DFP0;
			NV_EDID data = new NV_EDID();
			// version packs the marshaled struct size into the low bits with 3 from bit 16 up, and
			// EDID_Data must be 256 bytes to match SizeConst.
			data.version = (uint)Marshal.SizeOf(typeof(NV_EDID)) | (3u << 16);
			data.EDID_Data = new byte[256];
			// For example, a digital connector with TargetID 2 asks for NV_DEVMASK_DFP0 shifted
			// left by 2; any nonzero status is Fail.
			if (this.getEDID(this.gpu, (uint)mask << (int)path.TargetID, ref data) != 0)
			{
				return DisplayErrorCode.Fail;
			}
			// Only sizeofEDID bytes are appended, capped at 256, so a 128-byte EDID adds 128
			// entries.
			edid.AddRange(new ArraySegment<byte>(data.EDID_Data, 0, (int)Math.Min(data.sizeofEDID, 256u)));
			return DisplayErrorCode.Success;
		}
	}
}
