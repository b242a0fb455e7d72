/*
 * Declares workaround index 1 targeting the combined nVIDIA and Intel GPU values on Windows 7,
 * with no methods.
 */
namespace Solvimex.Display.Control.CCD
{
	internal class WA_0001_Misrecognize_hdmi_as_dvi : Solvimex.Display.WorkAround.WorkAroundFramework
	{
		private static GPUType targetGPU = GPUType.nVIDIA | GPUType.Intel;
		private static OSType targetOS = OSType.Win7;
		private static uint indexwa = 1u;
	}
}
