using System;
using System.Runtime.InteropServices;
using System.Text;
using Solvimex.Display.Type;

/// <summary>
/// NVIDIA control panel API (nvcpl.dll) display information; the device reads it by byte offset.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 1736)]
internal struct tagNVDISPLAYINFO
{
	public uint cbSize;
}

namespace Solvimex.Display.Control.NVIDIALEGACY
{
	/// <summary>
	/// The NVIDIA control panel library (nvcpl.dll): nView's dtcfgex commands switch the displays.
	/// </summary>
	internal partial class DisplayDeviceNVIDIALegacy
	{
		[UnmanagedFunctionPointer(CallingConvention.Winapi, CharSet = CharSet.Ansi)]
		private delegate int dtcfgexProc(string command);

		private dtcfgexProc dtcfgex;

		public unsafe DisplayDeviceNVIDIALegacy()
		{
			this.hNvCplLib = (HINSTANCE__*)Win32Api.LoadLibrary("nvcpl.dll");
			if (this.hNvCplLib != null)
			{
				this.referencLibCnt++;
				this.dtcfgex = DisplayDevice.ToDelegate<dtcfgexProc>(Win32Api.GetProcAddress((IntPtr)this.hNvCplLib, "dtcfgex"));
			}
			this.ddNVIDIA = new Solvimex.Display.Control.NVIDIA.DisplayDeviceNVIDIA();
			this.isSupported = this.dtcfgex != null;
		}

		/// <summary>
		/// "setview 1 MODE DEVICE...": standard for one display, clone, or dualview for extend. A
		/// device is A (analog) or D (digital) and the letter of its index, as ParseDeviceStr reads.
		/// </summary>
		private DisplayErrorCode SetDisplayDeviceOnly(Solvimex.Display.Type.DisplayItem item, ref DisplayProcFlag flag)
		{
			string mode = item.TopologyId == Topology.Clone ? "clone" : (item.TopologyId == Topology.Extend ? "dualview" : "standard");
			StringBuilder command = new StringBuilder("setview 1 " + mode);
			foreach (Solvimex.Display.Type.DisplayPathInfo path in item)
			{
				command.AppendFormat(" {0}{1}", path.OutputConnector == OutputTechnology.HD15 ? 'A' : 'D', (char)('A' + path.TargetID));
			}
			if (this.dtcfgex(command.ToString()) == 0)
			{
				return DisplayErrorCode.Fail;
			}
			flag |= DisplayProcFlag.SetDevice;
			return DisplayErrorCode.Success;
		}
	}
}
