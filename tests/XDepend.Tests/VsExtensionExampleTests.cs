using System.Diagnostics;
using System.IO;
using Xunit;

namespace XDepend.Tests
{
    // The Visual Studio extension runs under Mono through its example (the host's part): the
    // start-up check refuses, so the package is disabled and its tool window shows the reason.
    public class VsExtensionExampleTests
    {
        [Fact]
        public void RefusedStartupDisablesThePackageAndTheWindowShowsTheReason()
        {
            var testDir = new DirectoryInfo(System.AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var configuration = testDir.Parent.Name;
            var root = testDir.Parent.Parent.Parent.Parent.Parent.FullName;
            var exe = Path.Combine(root, "build", "IxlaVel.VisualStudioExtension.Example", "bin", configuration, "net472", "IxlaVel.VisualStudioExtension.Example.exe");

            // The display search starts from a number of this process, so runs side by side rarely race for one.
            var start = new ProcessStartInfo("xvfb-run", "-a -n " + (100 + System.Environment.ProcessId % 800) + " mono \"" + exe + "\"") { RedirectStandardOutput = true, RedirectStandardError = true };
            using var process = Process.Start(start);
            var exited = process.WaitForExit(60000);
            if (!exited) process.Kill(true);
            Assert.True(exited);
            var output = process.StandardOutput.ReadToEnd();

            Assert.True(process.ExitCode == 0, process.StandardError.ReadToEnd());
            Assert.Contains("Package disabled: True", output);
            Assert.Contains("Window \"IxlaVel Start Page\" shows PackageDisabledControl:", output);
            Assert.Contains("is not activated in Visual Studio 17.14", output);
        }
    }
}
