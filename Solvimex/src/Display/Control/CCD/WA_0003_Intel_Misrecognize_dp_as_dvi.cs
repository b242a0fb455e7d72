/*
 * Declares workaround index 3 for Intel GPUs on Windows 7; it carries only these targeting values.
 */
namespace Solvimex.Display.Control.CCD
{
	internal class WA_0003_Intel_Misrecognize_dp_as_dvi : Solvimex.Display.WorkAround.WorkAroundFramework
	{
		private static GPUType targetGPU = GPUType.Intel;
		private static OSType targetOS = OSType.Win7;
		private static uint indexwa = 3u;
	}
}
