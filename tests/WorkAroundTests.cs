/*
 * Tests two parts of the workaround and conversion code: the per-machine switch check in IsTarget
 * and alias copying in ConvertByMapping. SetWorkaround writes or deletes a DWORD under a
 * local-machine registry key, so the IsTarget test sets switch 4 on and 5 off before asserting,
 * then clears 4 in finally. The conversion test builds a full item list and an active list, then
 * checks which active path takes the HDMI alias.
 */
using Microsoft.Win32;
using Solvimex.Display;
using Solvimex.Display.Control;
using Solvimex.Display.Type;
using Solvimex.Display.WorkAround;
using Xunit;

namespace Tests
{
    public class WorkAroundTests
    {
        internal const string WorkaroundKey = "Software\\Solvimex\\DisplayConfig\\WA";

        /// <summary>Switches workaround index on for this machine, or off (null).</summary>
        internal static void SetWorkaround(uint index, int? value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(WorkaroundKey))
            {
                // The index is zero-padded to four digits, so index 4 gives the value name
                // WA_0004.
                string name = string.Format("WA_{0:D4}", index);
                // Passing false to DeleteValue makes removal quiet when the value is already
                // absent.
                if (value.HasValue) key.SetValue(name, value.Value, RegistryValueKind.DWord);
                else key.DeleteValue(name, false);
            }
        }

        [Fact]
        public void IsTargetNeedsOsGpuAndSwitch()
        {
            SetWorkaround(4, 1);
            SetWorkaround(5, null);
            try
            {
                Assert.True(WorkAroundFramework.IsTarget(OSType.Vista | OSType.Win7, GPUType.Intel, 4, GPUType.Intel));
                Assert.False(WorkAroundFramework.IsTarget(OSType.XP, GPUType.Intel, 4, GPUType.Intel));
                Assert.False(WorkAroundFramework.IsTarget(OSType.Win7, GPUType.Intel, 4, GPUType.AMD));
                Assert.False(WorkAroundFramework.IsTarget(OSType.Win7, GPUType.Intel, 4, GPUType.GPU_MAX));
                Assert.False(WorkAroundFramework.IsTarget(OSType.Win7, GPUType.Intel, 5, GPUType.Intel));
                // The value still exists but holds 0, which IsTarget must treat as switched off.
                SetWorkaround(4, 0);
                Assert.False(WorkAroundFramework.IsTarget(OSType.Win7, GPUType.Intel, 4, GPUType.Intel));
            }
            finally
            {
                // Clearing the value here keeps a leftover switch from changing later runs on the
                // same machine.
                SetWorkaround(4, null);
            }
        }

        [Fact]
        public void ConvertByMappingCopiesAliasOfSameAdapterAndTarget()
        {
            DisplayPathInfo labelled = DisplayItemTests.Path(OutputTechnology.DVI, 3);
            labelled.OutputConnectorAlias = OutputTechnology.HDMI;
            labelled.IsUseOutputConnectorAlias = true;
            DisplayPathInfo otherAdapter = labelled;
            otherAdapter.AdapterDevicePath = "PCI#VEN_10DE&DEV_0001";
            otherAdapter.TargetID = 4;
            DisplayItem all = new DisplayItem { DisplayItemTests.Path(OutputTechnology.INTERNAL, 1), labelled, otherAdapter };

            DisplayItem active = new DisplayItem { DisplayItemTests.Path(OutputTechnology.DVI, 3, 1), DisplayItemTests.Path(OutputTechnology.DVI, 4) };
            new ItemConversion().ConvertByMapping(ref active, all);

            Assert.Equal("HDMI", active[0].OutputConnectorName);
            // The active path's own SourceID of 1 survives the alias copy.
            Assert.Equal(1u, active[0].SourceID);
            Assert.Equal("DVI", active[1].OutputConnectorName);
        }
    }
}
