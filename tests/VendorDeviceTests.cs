using System;
using Solvimex.Display;
using Solvimex.Display.Control.AMD;
using Solvimex.Display.Type;
using Xunit;

namespace Tests
{
    public class VendorDeviceTests
    {
        [Fact]
        public void RoundResolutionRoundsSourceWidthDownToEight()
        {
            DisplayPathInfo lcd = DisplayItemTests.Path(OutputTechnology.INTERNAL, 1);
            lcd.SourceMode = new SourceModeInfo(1366, 768, ColorFormat._32bpp, new PointL(0, 0));
            DisplayPathInfo unset = DisplayItemTests.Path(OutputTechnology.HDMI, 2);
            DisplayItem item = new DisplayItem { lcd, unset };
            using (DisplayDeviceAMD amd = new DisplayDeviceAMD())
            {
                Assert.False(amd.IsSupported());
                amd.RoundResolution(ref item);
            }
            Assert.Equal(1360u, item[0].SourceMode.Width);
            Assert.Equal(768u, item[0].SourceMode.Height);
            Assert.Equal(0u, item[1].SourceMode.Width);
            Assert.True(item.IsSourceResolution);
        }

        static DisplayItem AmdDigitalPaths()
        {
            DisplayPathInfo first = DisplayItemTests.Path(OutputTechnology.DVI, 1);
            DisplayPathInfo second = DisplayItemTests.Path(OutputTechnology.DVI, 2);
            first.AdapterDevicePath = second.AdapterDevicePath = "PCI#VEN_1002&DEV_9712";
            return new DisplayItem { DisplayItemTests.Path(OutputTechnology.INTERNAL, 0), first, second };
        }

        [Fact]
        public void AmdConvertersFollowOsSwitchAndHotkeyFlags()
        {
            WorkAroundTests.SetWorkaround(4, 1);
            WorkAroundTests.SetWorkaround(5, 1);
            try
            {
                // Windows 7: index 4 (DP and HDMI capable); hotkey: first HDMI, second DisplayPort
                DisplayItem item = AmdDigitalPaths();
                WA_0004_Convert_amd_digital_as_dpdvihdmi.Converter(GPUType.AMD, ref item, 0x70, 0x90);
                WA_0005_Convert_amd_digital_as_digital.Converter(GPUType.AMD, ref item, 0x70, 0x20);
                Assert.Equal(new[] { "LCD", "HDMI", "DisplayPort" }, Array.ConvertAll(item.ToArray(), p => p.OutputConnectorName));

                // XP: index 5 only; hotkey DP then HDMI2
                Environment.SetEnvironmentVariable("STUB_WINVER", "5.1");
                item = AmdDigitalPaths();
                WA_0004_Convert_amd_digital_as_dpdvihdmi.Converter(GPUType.AMD, ref item, 0x70, 0x90);
                WA_0005_Convert_amd_digital_as_digital.Converter(GPUType.AMD, ref item, 0x70, 0x60);
                Assert.Equal(new[] { "LCD", "DisplayPort", "HDMI" }, Array.ConvertAll(item.ToArray(), p => p.OutputConnectorName));
            }
            finally
            {
                Environment.SetEnvironmentVariable("STUB_WINVER", null);
                WorkAroundTests.SetWorkaround(4, null);
                WorkAroundTests.SetWorkaround(5, null);
            }
        }
    }
}
