/*
 * Sets display modes for DisplayDeviceLegacy through ChangeDisplaySettingsExA, loaded at run time
 * from user32. The constructor resolves the entry point and sets isSupported.
 * CallSetCurrentDisplay stores one DEVMODE per path in the registry without applying it, then
 * makes a final call that applies all stored changes at once.
 */
using System;
using System.Runtime.InteropServices;
using Solvimex.Display.Type;
namespace Solvimex.Display.Control.Legacy
{
	/// <summary>
	/// GDI mode setting: ChangeDisplaySettingsEx, which Windows keeps in user32.
	/// </summary>
	internal partial class DisplayDeviceLegacy
	{
		private const uint DM_POSITION = 0x00000020;
		private const uint DM_PELSWIDTH = 0x00080000;
		private const uint DM_PELSHEIGHT = 0x00100000;
		private const uint CDS_UPDATEREGISTRY = 0x00000001;
		private const uint CDS_NORESET = 0x10000000;
		private const int DISP_CHANGE_SUCCESSFUL = 0;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct DEVMODE
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmDeviceName;
			public ushort dmSpecVersion;
			public ushort dmDriverVersion;
			public ushort dmSize;
			public ushort dmDriverExtra;
			public uint dmFields;
			public int dmPositionX;
			public int dmPositionY;
			public uint dmDisplayOrientation;
			public uint dmDisplayFixedOutput;
			public short dmColor;
			public short dmDuplex;
			public short dmYResolution;
			public short dmTTOption;
			public short dmCollate;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmFormName;
			public ushort dmLogPixels;
			public uint dmBitsPerPel;
			public uint dmPelsWidth;
			public uint dmPelsHeight;
			public uint dmDisplayFlags;
			public uint dmDisplayFrequency;
			public uint dmICMMethod;
			public uint dmICMIntent;
			public uint dmMediaType;
			public uint dmDitherType;
			public uint dmReserved1;
			public uint dmReserved2;
			public uint dmPanningWidth;
			public uint dmPanningHeight;
		}

		/// <summary>
		/// A null devMode array with a null device name applies the settings stored so far.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Ansi)]
		private delegate int ChangeDisplaySettingsExProc(string deviceName, [In] DEVMODE[] devMode, IntPtr hwnd, uint flags, IntPtr param);

		private ChangeDisplaySettingsExProc ChangeDisplaySettingsEx;

		public unsafe DisplayDeviceLegacy()
		{
			// The entry point is looked up only when the library loaded, and isSupported is true
			// only when the delegate exists; otherwise CallSetCurrentDisplay returns NotSupport.
			this.hGDIApi = (HINSTANCE__*)Win32Api.LoadLibrary("user32.dll");
			if (this.hGDIApi != null)
			{
				this.ChangeDisplaySettingsEx = DisplayDevice.ToDelegate<ChangeDisplaySettingsExProc>(Win32Api.GetProcAddress((IntPtr)this.hGDIApi, "ChangeDisplaySettingsExA"));
			}
			this.isSupported = this.ChangeDisplaySettingsEx != null;
		}

		/// <summary>
		/// Stores each path's source resolution and position on its source's GDI device
		/// (\\.\DISPLAY1 for source 0), then applies them together.
		/// </summary>
		protected internal override DisplayErrorCode CallSetCurrentDisplay(Solvimex.Display.Type.DisplayItem item, ref DisplayProcFlag flag)
		{
			if (!base.isSupported)
			{
				return DisplayErrorCode.NotSupport;
			}
			foreach (DisplayPathInfo path in item)
			{
				DEVMODE mode = new DEVMODE();
				// dmSize is the marshaled size, and dmFields names the only settings filled in
				// here: position, width and height.
				mode.dmSize = (ushort)Marshal.SizeOf(typeof(DEVMODE));
				mode.dmFields = DM_POSITION | DM_PELSWIDTH | DM_PELSHEIGHT;
				mode.dmPositionX = path.SourceMode.Position.X;
				mode.dmPositionY = path.SourceMode.Position.Y;
				mode.dmPelsWidth = path.SourceMode.Width;
				mode.dmPelsHeight = path.SourceMode.Height;
				// SourceID is zero-based and the device names one-based, so SourceID 0 targets
				// \\.\DISPLAY1 and 2 targets \\.\DISPLAY3; CDS_UPDATEREGISTRY | CDS_NORESET stores
				// the mode without switching, and the first failing path returns Fail.
				if (this.ChangeDisplaySettingsEx("\\\\.\\DISPLAY" + (path.SourceID + 1), new DEVMODE[] { mode }, IntPtr.Zero, CDS_UPDATEREGISTRY | CDS_NORESET, IntPtr.Zero) != DISP_CHANGE_SUCCESSFUL)
				{
					return DisplayErrorCode.Fail;
				}
			}
			// Once every path is stored, this call with a null name and null mode applies them
			// together; for an empty item it is the only call made.
			if (this.ChangeDisplaySettingsEx(null, null, IntPtr.Zero, 0u, IntPtr.Zero) != DISP_CHANGE_SUCCESSFUL)
			{
				return DisplayErrorCode.Fail;
			}
			flag |= DisplayProcFlag.SetResolution;
			return DisplayErrorCode.Success;
		}
	}
}
