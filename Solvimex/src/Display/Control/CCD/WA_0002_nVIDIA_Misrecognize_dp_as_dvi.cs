/*
 * Declares workaround index 2 for nVIDIA GPUs on Windows 7; it carries only these targeting
 * values.
 */
namespace Solvimex.Display.Control.CCD
{
	internal class WA_0002_nVIDIA_Misrecognize_dp_as_dvi : Solvimex.Display.WorkAround.WorkAroundFramework
	{
		private static GPUType targetGPU = GPUType.nVIDIA;
		private static OSType targetOS = OSType.Win7;
		private static uint indexwa = 2u;
	}
}
