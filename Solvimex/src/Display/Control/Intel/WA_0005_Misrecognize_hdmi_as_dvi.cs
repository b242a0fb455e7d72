/*
 * Declares workaround index 5 for Intel GPUs across the combined Windows 7, Vista and XP values.
 */
namespace Solvimex.Display.Control.Intel
{
	internal class WA_0005_Misrecognize_hdmi_as_dvi : Solvimex.Display.WorkAround.WorkAroundFramework
	{
		private static GPUType targetGPU = GPUType.Intel;
		private static OSType targetOS = OSType.Win7 | OSType.Vista | OSType.XP;
		private static uint indexwa = 5u;
	}
}
