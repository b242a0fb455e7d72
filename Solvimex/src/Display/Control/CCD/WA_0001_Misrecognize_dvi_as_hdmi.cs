/*
 * Declares workaround index 1 for Intel GPUs on Windows 7; the class holds only these targeting
 * values.
 */
namespace Solvimex.Display.Control.CCD
{
	internal class WA_0001_Misrecognize_dvi_as_hdmi : Solvimex.Display.WorkAround.WorkAroundFramework
	{
		private static GPUType targetGPU = GPUType.Intel;
		private static OSType targetOS = OSType.Win7;
		private static uint indexwa = 1u;
	}
}
