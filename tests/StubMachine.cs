using System;
using System.IO;
using System.Linq;

namespace Tests
{
    /// <summary>Points the native stand-ins (STUB_MACHINE) at a settings file of the test's own.</summary>
    internal static class StubMachine
    {
        internal const string Intel = "PCI#VEN_8086&DEV_0166&SUBSYS_FA011179&REV_09#3&11583659&0&10#{5b45201d-f2f2-4f3b-85bb-30ff1f953599}";
        internal const uint LCD = 0x400, RGB = 0x100, HDMI = 0x301, DP = 0x302, DVI = 0x303;

        internal static string Use(params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), "stub-machine-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(path, lines);
            Environment.SetEnvironmentVariable("STUB_MACHINE", path);
            return path;
        }

        /// <summary>The laptop of stubs/machine.txt with the given extra lines (active paths, hotkey flags).</summary>
        internal static string Laptop(params string[] lines)
        {
            string shipped = Path.Combine(Path.GetDirectoryName(typeof(StubMachine).Assembly.Location), "machine.txt");
            return Use(File.ReadAllLines(shipped).Where(l => !l.StartsWith("active ") && !l.StartsWith("hotkey ")).Concat(lines).ToArray());
        }

        internal static string Active(uint source, uint target)
        {
            return string.Format("active 0xD3B2 {0} 0x{1:X}", source, target);
        }
    }
}
