/*
 * Checks DisplayItem.CalculateTopologyId and the indexing order of DisplayPathInfoComparer on
 * hand-built paths, all on the same adapter.
 */
using System.Collections.Generic;
using Solvimex.Display;
using Solvimex.Display.Control;
using Solvimex.Display.Type;
using Xunit;

namespace Tests
{
    public class DisplayItemTests
    {
        /// <summary>
        /// Source defaults to 0 and every path is available, so only connector, target and source
        /// vary between cases.
        /// </summary>
        internal static DisplayPathInfo Path(OutputTechnology tech, uint target, uint source = 0)
        {
            DisplayPathInfo p = new DisplayPathInfo();
            p.AdapterDevicePath = "PCI#VEN_8086&DEV_0166";
            p.OutputConnector = tech;
            p.TargetID = target;
            p.SourceID = source;
            p.IsTargetAvailable = true;
            return p;
        }

        static Topology TopologyOf(params DisplayPathInfo[] paths)
        {
            DisplayItem item = new DisplayItem();
            foreach (DisplayPathInfo p in paths) item.Add(p);
            DisplayItem.CalculateTopologyId(ref item);
            return item.TopologyId;
        }

        [Fact]
        public void CalculateTopologyIdFollowsPathsAndSources()
        {
            // One internal path gives Single and one external path gives Single_External.
            Assert.Equal(Topology.Single, TopologyOf(Path(OutputTechnology.INTERNAL, 1)));
            Assert.Equal(Topology.Single_External, TopologyOf(Path(OutputTechnology.HDMI, 2)));
            Assert.Equal(Topology.Clone, TopologyOf(Path(OutputTechnology.INTERNAL, 1), Path(OutputTechnology.HDMI, 2)));
            // The last two cases differ only in the second path's source: sharing source 0 gives
            // Clone, and source 1 gives Extend.
            Assert.Equal(Topology.Extend, TopologyOf(Path(OutputTechnology.INTERNAL, 1), Path(OutputTechnology.HDMI, 2, 1)));
        }

        [Fact]
        public void IndexingComparerPutsInternalFirstThenByConnectorAndTarget()
        {
            List<DisplayPathInfo> paths = new List<DisplayPathInfo> {
                Path(OutputTechnology.HD15, 1), Path(OutputTechnology.HDMI, 2), Path(OutputTechnology.DVI, 3),
                Path(OutputTechnology.DISPLAYPORT_EXTERNAL, 4), Path(OutputTechnology.INTERNAL, 5), Path(OutputTechnology.HDMI, 6) };
            paths.Sort(new DisplayPathInfoComparer(true));
            // Internal target 5 comes first, then DisplayPort 4, DVI 3 and the two HDMI paths by
            // ascending target (2, 6), with HD15 target 1 last.
            Assert.Equal(new uint[] { 5, 4, 3, 2, 6, 1 }, paths.ConvertAll(p => p.TargetID).ToArray());
        }
    }
}
