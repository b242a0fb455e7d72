/*
 * Runs DisplayDeviceCCD on laptop machines built by StubMachine. The tests check the raw path
 * listing, that target IDs repeat across adapters, the topology detected from the active paths,
 * and how workaround 4 relabels digital connectors.
 */
using System.Linq;
using Solvimex.Display;
using Solvimex.Display.Control.CCD;
using Solvimex.Display.Type;
using Xunit;

namespace Tests
{
    public class CCDTests
    {
        static DisplayPathInfo Target(DisplayItem all, uint id)
        {
            // First throws when no path has that id, which fails the test instead of returning
            // null.
            return all.First(p => p.TargetID == id);
        }

        [Fact]
        public void AllPathsListEachTargetOnceWithConnectorAndAvailability()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
            {
                DisplayItem all = ccd.GetAllDisplayPaths();
                // This is the device's own order, not the indexing order DisplayManager sorts
                // into.
                Assert.Equal(new uint[] { StubMachine.LCD, StubMachine.RGB, StubMachine.HDMI, StubMachine.DP, StubMachine.DVI }, all.Select(p => p.TargetID).ToArray());
                Assert.Equal(new[] { "LCD", "RGB", "HDMI", "DisplayPort", "DVI" }, all.Select(p => p.OutputConnectorName).ToArray());
                // DVI is the one target reported as unavailable.
                Assert.Equal(new[] { true, true, true, true, false }, all.Select(p => p.IsTargetAvailable).ToArray());
                Assert.All(all, p => Assert.Equal(StubMachine.Intel, p.AdapterDevicePath));
            }
        }

        [Fact]
        public void AllPathsListTheSameTargetIdOfEachAdapter()
        {
            // Adds a second adapter whose target list also contains the RGB target id, so each
            // adapter has its own path with that id.
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD), "adapter 0xE1A0 1 \\\\?\\Second", "target 0xE1A0 0x100 0 1 0x4C2D 0x0BE3 1280 1024 60 Second");
            using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
            {
                // Both adapters' paths are kept, with the first adapter's path first.
                Assert.Equal(new[] { StubMachine.Intel, "Second" }, ccd.GetAllDisplayPaths().Where(p => p.TargetID == StubMachine.RGB).Select(p => p.AdapterDevicePath).ToArray());
            }
        }

        /// <summary>
        /// Each pair in active is a source id and a target id. Clone pairs share source 0, while
        /// Extend gives each path its own source.
        /// </summary>
        [Theory]
        [InlineData(Topology.Single, new uint[] { 0, 0x400 })]
        [InlineData(Topology.Single_External, new uint[] { 0, 0x301 })]
        [InlineData(Topology.Clone, new uint[] { 0, 0x400, 0, 0x301 })]
        [InlineData(Topology.Extend, new uint[] { 0, 0x400, 1, 0x302 })]
        public void CurrentDisplayReportsTheActiveTopology(Topology expected, uint[] active)
        {
            // For example, the Clone row {0, 0x400, 0, 0x301} becomes two active paths, both on
            // source 0.
            StubMachine.Laptop(Enumerable.Range(0, active.Length / 2).Select(i => StubMachine.Active(active[2 * i], active[2 * i + 1])).ToArray());
            using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
            {
                DisplayItem current = ccd.GetCurrentDisplay();
                Assert.Equal(expected, current.TopologyId);
                Assert.Equal(active.Length / 2, current.Count);
                // The first reported path is the first active pair's target.
                Assert.Equal(active[1], current[0].TargetID);
            }
        }

        [Fact]
        public void IntelIndex4WorkaroundRelabelsDigitalConnectorsFromHotkeyFlags()
        {
            // capable: DP, HDMI and HDMI2; hotkey: the highest target id is HDMI, the next DisplayPort
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD), StubMachine.Active(1, StubMachine.HDMI), "driver TVALD", "hotkey 0x70 0x90");
            // Turns workaround 4 on for this test only; the finally block resets it with null so
            // later tests run without it.
            WorkAroundTests.SetWorkaround(4, 1);
            try
            {
                using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
                {
                    DisplayItem all = ccd.GetAllDisplayPaths();
                    // The DP target now reads as HDMI and the HDMI target as DisplayPort, while
                    // RGB keeps its label. The last assertion shows the same relabelling in
                    // GetCurrentDisplay.
                    Assert.Equal("HDMI", Target(all, StubMachine.DP).OutputConnectorName);
                    Assert.Equal("DisplayPort", Target(all, StubMachine.HDMI).OutputConnectorName);
                    Assert.Equal("RGB", Target(all, StubMachine.RGB).OutputConnectorName);
                    Assert.Equal("DisplayPort", ccd.GetCurrentDisplay().First(p => p.TargetID == StubMachine.HDMI).OutputConnectorName);
                }
            }
            finally
            {
                WorkAroundTests.SetWorkaround(4, null);
            }
        }
    }
}
