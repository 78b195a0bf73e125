using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading.Tasks;

namespace NDepend.Data.Providers
{
    /// <summary>
    /// Starts the console analyser (IxlaVel.Console) on a project, as RunNDependConsole
    /// shows: the project path, then /AnalysisLogServerProcessId and the pipe the console writes
    /// its progress and logs to. The console is looked for beside the running program.
    /// </summary>
    public static class NDependRunner
    {
        static Process s_Process;

        public static Task<int> RunNDependConsoleAsync(string projectPath, bool isFullAnalysis, string pipe)
        {
            return Task.Run(() =>
            {
                string appDir = System.AppContext.BaseDirectory;
                string consolePath = System.IO.Path.Combine(appDir, OperatingSystem.IsWindows() ? "IxlaVel.Console.exe" : "IxlaVel.Console");
                var startInfo = new ProcessStartInfo { UseShellExecute = false, CreateNoWindow = true };
                if (File.Exists(consolePath))
                {
                    startInfo.FileName = consolePath;
                }
                else
                {
                    // No apphost beside the program: the console's assembly through the dotnet host.
                    startInfo.FileName = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
                    startInfo.ArgumentList.Add(System.IO.Path.Combine(appDir, "IxlaVel.Console.dll"));
                }
                startInfo.ArgumentList.Add(projectPath);
                startInfo.ArgumentList.Add("/AnalysisLogServerProcessId");
                startInfo.ArgumentList.Add(pipe);
                using (var process = Process.Start(startInfo))
                {
                    s_Process = process;
                    process.WaitForExit();
                    s_Process = null;
                    return process.ExitCode;
                }
            });
        }

        /// <summary>
        /// Kills the running console, if any; its exit code then ends RunNDependConsoleAsync.
        /// </summary>
        public static void Abort()
        {
            var process = s_Process;
            try
            {
                process?.Kill(true);
            }
            catch (InvalidOperationException)
            {
                // Already exited.
            }
            catch (Exception)
            {
                // The runtime's tree kill can fail part-way, after it has stopped the console and
                // before it kills it: the console alone is killed then, so that the run still ends.
                process.Kill();
            }
        }
    }

    /// <summary>
    /// The lines the analysis writes to the process that started it: "Progress$&lt;0-100&gt;$&lt;text&gt;"
    /// and "Log$&lt;category&gt;$&lt;message&gt;", one a line, into the named pipe NamedPipe (the
    /// pipe XDataProvider.AnalyzeProject reads). With no pipe the lines go to the console only.
    /// </summary>
    public static class InterProcessLogger
    {
        static StreamWriter s_Writer;

        public static string NamedPipe { get; set; }

        public static void Connect(string pipe)
        {
            NamedPipe = pipe;
            var client = new NamedPipeClientStream(".", pipe, PipeDirection.Out);
            client.Connect(10000);
            s_Writer = new StreamWriter(client, new UTF8Encoding(false)) { AutoFlush = true };
        }

        public static void Progress(byte percent, string text)
        {
            Console.WriteLine(percent * 100 / 255 + "% " + text);
            Write("Progress$" + percent * 100 / 255 + "$" + text);
        }

        /// <summary>
        /// A '$' in the message would make the reader drop the line: it becomes '¤'.
        /// </summary>
        public static void Log(string category, string message)
        {
            Console.WriteLine(category + ": " + message);
            foreach (var line in message.Split('\n'))
                Write("Log$" + category + "$" + line.TrimEnd('\r').Replace('$', '¤'));
        }

        static void Write(string line)
        {
            lock (typeof(InterProcessLogger))
            {
                s_Writer?.Write(line + "\n");
            }
        }

        public static void Close()
        {
            s_Writer?.Dispose();
            s_Writer = null;
        }
    }
}
