using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Avalonia.Threading;
using GalveNo.GUI;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// The desktop GUI with the Java sample loaded, for the GUI tests (an xunit class fixture):
    /// a copy of tests/Samples/JavaSample analysed once by the console, then a MainWindow (hosting
    /// MainView) under the headless app that opens it through MainView.LoadProject, as the Load
    /// project menu does with the file picked, over the desktop proxy. MainView is ready once the
    /// session opened and the issues were computed (DesktopNotifications brings both to MainView).
    /// Touch MainView only from [AvaloniaFact] tests (the UI thread): it is opened on first use.
    /// </summary>
    public sealed class GuiSession : IDisposable
    {
        public readonly string Dir = Directory.CreateTempSubdirectory().FullName;
        public readonly string ProjectFile;
        MainWindow m_Window;

        public GuiSession()
        {
            var sample = Path.Combine(ConsoleTests.Root, "tests/Samples/JavaSample");
            ProjectFile = Path.Combine(Dir, "JavaSample.jdproj");
            File.Copy(Path.Combine(sample, "JavaSample.jdproj"), ProjectFile);
            foreach (var file in Directory.GetFiles(Path.Combine(sample, "src"), "*.java", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(Dir, Path.GetRelativePath(sample, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            var result = ConsoleTests.Run(ProjectFile);
            Assert.True(result.ExitCode == 0, result.Output);
        }

        public MainWindow Window
        {
            get
            {
                if (m_Window == null)
                {
                    m_Window = new MainWindow();
                    m_Window.Show();
                    Dispatcher.UIThread.RunJobs();
                    m_Window.mainView.LoadProject(ProjectFile);
                    WaitUntil(() => m_Window.mainView.IsProjectLoaded && m_Window.mainView.IsAllQueriesComputed);
                }
                return m_Window;
            }
        }

        public MainView MainView => Window.mainView;

        /// <summary>Runs the UI thread's jobs until the condition holds (the notifications come from the provider's threads).</summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Dispatcher.UIThread.RunJobs();
                Thread.Sleep(20);
            }
            Dispatcher.UIThread.RunJobs();
        }

        // The window stays open (closing the main window ends the process), but no longer counts
        // its project as loaded, so it does not reload it when the next main view sets the language.
        public void Dispose()
        {
            if (m_Window != null)
                m_Window.mainView.IsProjectLoaded = false;
            Directory.Delete(Dir, true);
        }
    }
}
