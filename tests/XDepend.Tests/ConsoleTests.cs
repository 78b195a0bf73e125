using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.Linq;
using Xunit;

namespace XDepend.Tests
{
    // The console analyser (IxlaVel.Console), run as a user runs it: its own process, its exit code
    // and what it writes.
    public class ConsoleTests
    {
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "XDepend.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            return root;
        }

        public sealed class Result
        {
            public int ExitCode;
            public string Output;
        }

        /// <summary>Runs the console built beside the tests' configuration (Debug or Release).</summary>
        public static Result Run(params string[] args)
        {
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/')).Parent.Name;
            var startInfo = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            startInfo.ArgumentList.Add(Path.Combine(Root, "build/IxlaVel.Console/bin", configuration, "net10.0/IxlaVel.Console.dll"));
            foreach (var arg in args)
                startInfo.ArgumentList.Add(arg);
            using (var process = Process.Start(startInfo))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return new Result { ExitCode = process.ExitCode, Output = output };
            }
        }

        [Fact]
        public void AnalysesTheJavaSampleIntoItsOutputFolder()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // Settings > Reporting leaves out the quality gates (CodeRules, ApplicationMetrics: 0x201), and a group is not shown in the report.
                var project = WriteSampleProject(dir);
                File.WriteAllText(project, File.ReadAllText(project).Replace("<Excludes />", "<Excludes /><Report SectionsEnabled=\"513\" /><Queries><Group Name=\"G\" ShownInReport=\"False\"><Query Active=\"True\"><![CDATA[// <Name>Hidden rule</Name>\n" +
                    "warnif count > 0 from t in Types select t]]></Query></Group></Queries>"));
                var result = Run(project);

                Assert.True(result.ExitCode == 0, result.Output);
                var output = Path.Combine(dir, "out");
                Assert.Single(Directory.GetFiles(output, "JavaSample_*.jdar"));
                Assert.Single(Directory.GetFiles(Path.Combine(output, "TrendMetrics")));
                var report = File.ReadAllText(Path.Combine(output, "IxlaVelReport.html"));
                Assert.Contains("JavaSample", report);
                Assert.True(report.Contains("<h2>Rules violated</h2>") && !report.Contains("Hidden rule") && !report.Contains("<h2>Quality Gates</h2>"), report);
                Assert.Contains("Analyze project", result.Output);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        static string WriteSampleProject(string dir)
        {
            var project = Path.Combine(dir, "Sample.jdproj");
            File.WriteAllText(project, "<NDepend AppName=\"JavaSample\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir>" +
                "<Projects><Name>Directory:" + Path.Combine(Root, "tests/Samples/JavaSample/src") + "</Name></Projects><Dirs /><Excludes /></NDepend>");
            return project;
        }

        [Fact]
        public void TheProgressAndTheLogsGoIntoTheNamedPipe()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var pipe = "xdepend-tests-" + Environment.ProcessId;
            try
            {
                using (var server = new NamedPipeServerStream(pipe, PipeDirection.In))
                {
                    var reading = Task.Run(() =>
                    {
                        server.WaitForConnection();
                        return new StreamReader(server).ReadToEnd();
                    });

                    Assert.Equal(0, Run(WriteSampleProject(dir), "/AnalysisLogServerProcessId", pipe).ExitCode);
                    var lines = reading.Result.Split('\n', StringSplitOptions.RemoveEmptyEntries);

                    Assert.Contains("Progress$0$Begin analysis", lines);
                    Assert.Contains(lines, l => l.StartsWith("Log$Info$Analysis result written: ") && l.EndsWith(".jdar"));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NoArgumentPrintsTheHelp()
        {
            var result = Run();

            Assert.Equal(0, result.ExitCode);
            Assert.StartsWith("Usage: IxlaVel.Console <project file>", result.Output);
        }

        [Fact]
        public void AJsonInputIsWrappedInTheProjectTemplate()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                var input = Path.Combine(dir, "compile_commands.json");
                File.WriteAllText(input, "[]");

                var result = Run(input, "/OutDir", Path.Combine(dir, "out"));

                var written = File.ReadAllText(Path.Combine(dir, "out", "project.cdproj"));
                Assert.Contains("<Projects>\n<Name>" + input + "</Name></Projects>", written);
                Assert.Contains("<OutputDir KeepXmlFiles=\"False\">.</OutputDir>", written);
                Assert.True(result.ExitCode == 0, result.Output);
                Assert.Single(Directory.GetFiles(Path.Combine(dir, "out"), "project_*.cdar"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void AJsonInputWithoutOutDirIsRefused()
        {
            var result = Run("compile_commands.json");

            Assert.Equal(255, result.ExitCode); // -1 as a process exit code
            Assert.StartsWith("The output folder must be specified using the /OutDir switch", result.Output);
        }

        [Fact]
        public void AJsonInputWithAMissingConfigFails()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var result = Run(Path.Combine(dir, "compile_commands.json"), "/OutDir", dir, "/config", Path.Combine(dir, "none.cdproj"));
            Directory.Delete(dir, true);

            Assert.Equal(255, result.ExitCode);
            Assert.StartsWith("The configuration file is missing", result.Output);
        }
    }
}
