using System.IO;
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
            return all.First(p => p.TargetID == id);
        }

        static DisplayItem Item(params DisplayPathInfo[] paths)
        {
            DisplayItem item = new DisplayItem();
            foreach (DisplayPathInfo p in paths) item.Add(p);
            return item;
        }

        static DisplayPathInfo WithSource(DisplayPathInfo p, uint source)
        {
            p.SourceID = source;
            return p;
        }

        [Fact]
        public void AllPathsListEachTargetOnceWithConnectorAndAvailability()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
            {
                DisplayItem all = ccd.GetAllDisplayPaths();
                Assert.Equal(new uint[] { StubMachine.LCD, StubMachine.RGB, StubMachine.HDMI, StubMachine.DP, StubMachine.DVI }, all.Select(p => p.TargetID).ToArray());
                Assert.Equal(new[] { "LCD", "RGB", "HDMI", "DisplayPort", "DVI" }, all.Select(p => p.OutputConnectorName).ToArray());
                Assert.Equal(new[] { true, true, true, true, false }, all.Select(p => p.IsTargetAvailable).ToArray());
                Assert.All(all, p => Assert.Equal(StubMachine.Intel, p.AdapterDevicePath));
            }
        }

        [Theory]
        [InlineData(Topology.Single, new uint[] { 0, 0x400 })]
        [InlineData(Topology.Single_External, new uint[] { 0, 0x301 })]
        [InlineData(Topology.Clone, new uint[] { 0, 0x400, 0, 0x301 })]
        [InlineData(Topology.Extend, new uint[] { 0, 0x400, 1, 0x302 })]
        public void CurrentDisplayReportsTheActiveTopology(Topology expected, uint[] active)
        {
            StubMachine.Laptop(Enumerable.Range(0, active.Length / 2).Select(i => StubMachine.Active(active[2 * i], active[2 * i + 1])).ToArray());
            using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
            {
                DisplayItem current = ccd.GetCurrentDisplay();
                Assert.Equal(expected, current.TopologyId);
                Assert.Equal(active.Length / 2, current.Count);
                Assert.Equal(active[1], current[0].TargetID);
            }
        }

        [Fact]
        public void ApplyingCloneThenExtendChangesTheCurrentDisplay()
        {
            string machine = StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
            {
                DisplayItem all = ccd.GetAllDisplayPaths();
                Assert.Equal(DisplayErrorCode.Success, ccd.SetCurrentDisplay(Item(WithSource(Target(all, StubMachine.LCD), 0), WithSource(Target(all, StubMachine.HDMI), 0))));
                DisplayItem current = ccd.GetCurrentDisplay();
                Assert.Equal(Topology.Clone, current.TopologyId);
                Assert.Equal(new uint[] { StubMachine.LCD, StubMachine.HDMI }, current.Select(p => p.TargetID).ToArray());
                Assert.Equal("SAMSUNG", current[1].TargetDevice.MonitorFriendlyDeviceName);

                Assert.Equal(DisplayErrorCode.Success, ccd.SetCurrentDisplay(Item(WithSource(Target(all, StubMachine.DP), 1), WithSource(Target(all, StubMachine.LCD), 0))));
                current = ccd.GetCurrentDisplay();
                Assert.Equal(Topology.Extend, current.TopologyId);
                Assert.Equal(new uint[] { StubMachine.LCD, StubMachine.DP }, current.Select(p => p.TargetID).ToArray());
                Assert.Equal(1366, current[1].SourceMode.Position.X);
                Assert.Equal(new Region2D(2560, 1440), current[1].TargetMode.ActiveSize);
            }
            Assert.Contains("active 0xD3B2 1 0x302", File.ReadAllLines(machine));
        }

        [Fact]
        public void ApplyingAnUnavailableTargetFailsAndKeepsTheArrangement()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
            {
                DisplayItem all = ccd.GetAllDisplayPaths();
                Assert.Equal(DisplayErrorCode.Fail, ccd.SetCurrentDisplay(Item(WithSource(Target(all, StubMachine.LCD), 0), WithSource(Target(all, StubMachine.DVI), 0))));
                DisplayItem current = ccd.GetCurrentDisplay();
                Assert.Equal(Topology.Single, current.TopologyId);
                Assert.Equal(StubMachine.LCD, current.Single().TargetID);
            }
        }

        [Fact]
        public void IntelIndex4WorkaroundRelabelsDigitalConnectorsFromHotkeyFlags()
        {
            // capable: DP, HDMI and HDMI2; hotkey: the highest target id is HDMI, the next DisplayPort
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD), StubMachine.Active(1, StubMachine.HDMI), "driver TVALD", "hotkey 0x70 0x90");
            WorkAroundTests.SetWorkaround(4, 1);
            try
            {
                using (DisplayDeviceCCD ccd = new DisplayDeviceCCD())
                {
                    DisplayItem all = ccd.GetAllDisplayPaths();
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
