/*
 * Contract for a display backend. It reads and applies the current display set, enumerates paths,
 * reads EDID and I2C data, and changes gamma and monitor power. It also reports capabilities, and
 * its bool results are marshalled as one byte.
 */
using System.Runtime.InteropServices;
using Solvimex.Display.Type;

namespace Solvimex.Display.Control
{
    /// <summary>
    /// Callback passed to GetAvailableDisplays so the caller supplies the DisplayItem for a given
    /// index.
    /// </summary>
    public delegate DisplayItem QueryMultiPath(int index);

    public interface IDisplayDevice
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsSupported();
        DisplayErrorCode SetCurrentDisplay(DisplayItem item);
        DisplayErrorCode SetPrimaryResolution(DisplayItem item);
        DisplayItem GetCurrentDisplay();
        DisplayItem GetAllDisplayPaths();
        string[] GetAvailableDisplays(QueryMultiPath queryMultiPath);
        byte[] GetEDID(DisplayPathInfo path);
        byte[] ReadI2C(DisplayPathInfo path, uint address, uint subaddress);
        DisplayErrorCode WriteI2C(DisplayPathInfo path, uint address, uint subaddress, byte[] buffer);
        DisplayErrorCode SetGammaRamp(DisplayPathInfo path);
        DisplayErrorCode GetGammaRamp(ref DisplayPathInfo path);
        DisplayErrorCode GetMonitorPowerState(DisplayPathInfo path, ref PowerState capable, ref PowerState current);
        DisplayErrorCode SetMonitorPowerState(DisplayPathInfo path, PowerState state);
        int GetSupportedMultiMonitorsCount();
        [return: MarshalAs(UnmanagedType.U1)]
        bool IsNeedNativeAPI();
        PowerControlFunction GetSupportedPowerControlFunction();
    }
}
