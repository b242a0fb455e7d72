/*
 * Checks that BIOSHandler only reports the display hotkey flags when the machine has the driver
 * line. Without it, each call fails and the ref outputs keep their starting zeros.
 */
using Solvimex.BIOS;
using Xunit;

namespace Tests
{
    public class BIOSTests
    {
        [Fact]
        public void HotkeyFlagsComeFromTheDriver()
        {
            // The two numbers on the hotkey line should come back unchanged, as capable and
            // hotkey.
            StubMachine.Use("driver TVALD", "hotkey 0xB0 0x30");
            uint capable = 0, hotkey = 0;
            using (BIOSHandler bios = new BIOSHandler())
            {
                Assert.True(bios.GetDisplayHotkeyFlag(ref capable, ref hotkey));
            }
            Assert.Equal(0xB0u, capable);
            Assert.Equal(0x30u, hotkey);
        }

        [Fact]
        public void WithoutDriverFlagsStayZeroAndCallsFail()
        {
            // This is the same hotkey line as above but with no driver line, so any success here
            // would have to bypass the driver.
            StubMachine.Use("hotkey 0xB0 0x30");
            uint capable = 0, hotkey = 0;
            using (BIOSHandler bios = new BIOSHandler())
            {
                Assert.False(bios.GetDisplayHotkeyFlag(ref capable, ref hotkey));
                Assert.False(bios.WriteECConfig(ECConfigType.EC1_1, 0x26, 1));
                Assert.Equal(0u, bios.getSignatureBaseAddress("$BID"));
            }
            Assert.Equal(0u, capable);
            Assert.Equal(0u, hotkey);
        }
    }
}
