/*
 * Holds two static uint settings and an enum that gives each display output kind its number.
 */
#region Using directives


#endregion

namespace Solvimex.BIOS
{
    internal class CXType
    {
        public static uint GetDisplayDeviceMode = 3u;

        public static uint SetDisplayModeStatus = 0u;

        public enum DisplayPowerState
        {
            HDMI = 3,

            DP = 4,

            RGB = 2,

            LCD = 1,

            GPU = 0
        }
    }
}
