using System.Text;
using Solvimex.Display;
using Solvimex.Display.Control;
using Solvimex.Display.Type;
using Xunit;

namespace Tests
{
    public class EdidTests
    {
        /// <summary>An EDID base block: "SAM" id, product 0x0D2B, 1920x1080 148.5 MHz, name "SyncMaster".</summary>
        static byte[] Edid()
        {
            byte[] e = new byte[128];
            byte[] header = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };
            header.CopyTo(e, 0);
            e[8] = 0x4C; e[9] = 0x2D; e[10] = 0x2B; e[11] = 0x0D;
            byte[] timing = { 0x02, 0x3A, 0x80, 0x18, 0x71, 0x38, 0x2D, 0x40, 0x58, 0x2C, 0x45, 0x00, 0, 0, 0, 0, 0, 0x1E };
            timing.CopyTo(e, 54);
            byte[] name = { 0, 0, 0, 0xFC, 0 };
            name.CopyTo(e, 72);
            Encoding.ASCII.GetBytes("SyncMaster\n  ").CopyTo(e, 77);
            int sum = 0;
            for (int i = 0; i < 127; i++) sum += e[i];
            e[127] = (byte)(256 - sum % 256);
            return e;
        }

        [Fact]
        public void ParsesIdsNameAndPreferredMode()
        {
            TargetDeviceName tdn = new TargetDeviceName(OutputTechnology.HDMI, 0, 0, null, "path");
            Assert.True(DisplayDevice.ParseEDID(Edid(), ref tdn));
            Assert.Equal(0x4C2Du, tdn.EdidManufactureId);
            Assert.Equal(0x0D2Bu, tdn.EdidProductCodeId);
            Assert.Equal("SyncMaster", tdn.MonitorFriendlyDeviceName);
            Assert.Equal(OutputTechnology.HDMI, tdn.OutputType);

            TargetModeInfo mode = new TargetModeInfo();
            Assert.True(DisplayDevice.GetPreferedModeFromEDID(Edid(), ref mode));
            Assert.Equal(148500000L, mode.PixelRate);
            Assert.Equal(new Region2D(1920, 1080), mode.ActiveSize);
            Assert.Equal(new Region2D(2200, 1125), mode.TotalSize);
            Assert.Equal(ScanlineOrdering.Progressive, mode.ScanLineOrdering);
        }

        [Fact]
        public void RejectsCorruptOrShortBlock()
        {
            byte[] corrupt = Edid();
            corrupt[60] ^= 0xFF;
            TargetDeviceName tdn = new TargetDeviceName();
            TargetModeInfo mode = new TargetModeInfo();
            Assert.False(DisplayDevice.ParseEDID(corrupt, ref tdn));
            Assert.False(DisplayDevice.GetPreferedModeFromEDID(corrupt, ref mode));
            Assert.False(DisplayDevice.GetPreferedModeFromEDID(new byte[64], ref mode));
            Assert.False(DisplayDevice.GetPreferedModeFromEDID(null, ref mode));
        }
    }
}
