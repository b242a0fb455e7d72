/*
 * Runs DisplayManager's device chain on a laptop with one active LCD. The tests check the extend
 * limit, the listing order, applying clone and extend arrangements with and without recording, and
 * that a refused apply records nothing. Records are read back from this HKEY_CURRENT_USER key and
 * cleared before and after each test that writes them.
 */
using System.Linq;
using Microsoft.Win32;
using Solvimex.Display;
using Solvimex.Display.Storage;
using Solvimex.Display.Type;
using Xunit;

namespace Tests
{
    public class DisplayManagerTests
    {
        /// <summary>
        /// This is the key where the tests expect recorded items, one subkey per topology key.
        /// </summary>
        internal const string Items = "Software\\SOLVIMEX\\DisplayConfig\\Items";

        internal static void ClearRecords()
        {
            // Creating the key first ensures OpenSubKey does not return null on a machine with no
            // records yet.
            Registry.CurrentUser.CreateSubKey(Items).Dispose();
            using (RegistryKey items = Registry.CurrentUser.OpenSubKey(Items, true))
                foreach (string key in items.GetSubKeyNames()) items.DeleteSubKeyTree(key);
        }

        internal static DisplayItem Recorded(string key)
        {
            RegistryDisplayStorage storage = new RegistryDisplayStorage();
            DisplayItem item = new DisplayItem();
            // Returns null when nothing is recorded under that key.
            return storage.ReadItem(key, ref item) ? item : null;
        }

        /// <summary>The item the switch dialog builds: the ticked rows in tick order.</summary>
        internal static DisplayItem Chosen(DisplayItem all, Topology topology, params uint[] targets)
        {
            DisplayItem item = new DisplayItem();
            // Extend gives each ticked path the next source (0, 1, ...), while Clone keeps them
            // all on 0, so CalculateTopologyId derives the requested topology.
            uint source = 0;
            foreach (uint target in targets)
            {
                DisplayPathInfo path = all.First(p => p.TargetID == target);
                path.SourceID = source;
                item.Add(path);
                if (topology == Topology.Extend) source++;
            }
            DisplayItem.CalculateTopologyId(ref item);
            item.Name = "chosen";
            return item;
        }

        [Fact]
        public void ExtendLimitAndListingOrder()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            DisplayManager manager = new DisplayManager();
            // This single-LCD laptop allows two displays in an extended desktop.
            Assert.Equal(2, manager.GetUsableNumOfConnectorsInExtend());
            // This is sorted by the indexing comparer, unlike the raw order in the CCD listing.
            Assert.Equal(new[] { "LCD", "DisplayPort", "DVI", "HDMI", "RGB" }, manager.GetDisplayAllPathInfos().Select(p => p.OutputConnectorName).ToArray());
        }

        [Theory]
        [InlineData(Topology.Clone, "clone")]
        [InlineData(Topology.Extend, "extend")]
        public void SetDisplayStateAppliesAndRecordsWhenAsked(Topology topology, string key)
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            ClearRecords();
            DisplayManager manager = new DisplayManager();
            DisplayItem all = manager.GetDisplayAllPathInfos();

            // With record false, the arrangement is applied but nothing is stored, even though a
            // save flag is passed.
            Assert.True(manager.SetDisplayState(Chosen(all, topology, StubMachine.HDMI, StubMachine.LCD), false, DisplaySaveFlag.DisplaySaveFlagRecord));
            DisplayItem current = manager.GetCurrentDisplay();
            Assert.Equal(topology, current.TopologyId);
            // Targets are compared after sorting because the applied order can differ from tick
            // order.
            Assert.Equal(new[] { StubMachine.LCD, StubMachine.HDMI }, current.Select(p => p.TargetID).OrderByDescending(t => t).ToArray());
            Assert.Null(Recorded(key));

            // With record true, the item lands under its topology's key, which is "clone" or
            // "extend".
            Assert.True(manager.SetDisplayState(Chosen(all, topology, StubMachine.DP, StubMachine.LCD), true, DisplaySaveFlag.DisplaySaveFlagRecord));
            DisplayItem recorded = Recorded(key);
            Assert.Equal("chosen", recorded.Name);
            Assert.Equal(topology, recorded.TopologyId);
            Assert.Equal(new[] { StubMachine.LCD, StubMachine.DP }, recorded.Select(p => p.TargetID).OrderByDescending(t => t).ToArray());
            ClearRecords();
        }

        [Fact]
        public void FailedApplyRecordsNothingAndKeepsTheArrangement()
        {
            StubMachine.Laptop(StubMachine.Active(0, StubMachine.LCD));
            ClearRecords();
            DisplayManager manager = new DisplayManager();
            DisplayItem all = manager.GetDisplayAllPathInfos();
            // The selection includes DVI, which the CCD listing reports as unavailable, so the
            // apply fails and SetDisplayState returns false.
            Assert.False(manager.SetDisplayState(Chosen(all, Topology.Clone, StubMachine.LCD, StubMachine.DVI), true, DisplaySaveFlag.DisplaySaveFlagRecord));
            Assert.Null(Recorded("clone"));
            // The earlier single-LCD arrangement is still in place.
            Assert.Equal(Topology.Single, manager.GetCurrentDisplay().TopologyId);
        }
    }
}
