using System;
using System.IO;

namespace Tests
{
    /// <summary>Points the native stand-ins (STUB_MACHINE) at a settings file of the test's own.</summary>
    internal static class StubMachine
    {
        internal static string Use(params string[] lines)
        {
            string path = Path.Combine(Path.GetTempPath(), "stub-machine-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllLines(path, lines);
            Environment.SetEnvironmentVariable("STUB_MACHINE", path);
            return path;
        }
    }
}
