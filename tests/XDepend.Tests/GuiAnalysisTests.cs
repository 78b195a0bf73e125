using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using NDepend.Path;
using Xunit;

namespace XDepend.Tests
{
    // The analysis run on the Java sample (GuiSession): the incremental run of the Analysis menu, stopped from the status bar.
    public class GuiAnalysisRunTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiAnalysisRunTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Analysis > Run incremental analysis starts the console; the play button stops it and
        /// the project is reloaded once (by the stopped console's AnalysisReady), with no error and
        /// no new result.
        /// </summary>
        [AvaloniaFact]
        public void AStoppedIncrementalRunReloadsTheProjectOnce()
        {
            var mainView = m_Session.MainView;
            var output = Path.Combine(m_Session.Dir, "IxlaVelOut");
            var results = Directory.GetFiles(output, "*.jdar").Length;
            mainView.ParentWindow.AnalysisMenu.Open();
            Dispatcher.UIThread.RunJobs();
            mainView.ParentWindow.RunAnalysisItem.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            Dispatcher.UIThread.RunJobs();
            var logs = Assert.IsType<Logs>(mainView.MainContentPanel.Child);
            GuiSession.WaitUntil(() => logs.LogsData.Inlines.OfType<Run>().Count() > 1); // the console's first log line

            var before = mainView.DashboardData;
            mainView.LorvoraStatusBar.PlayButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Assert.True(mainView.IsProjectLoaded); // no reload before the console has ended: it would race that one
            GuiSession.WaitUntil(() => mainView.DashboardData != before && mainView.IsProjectLoaded);
            var reloaded = mainView.DashboardData;
            var watch = Stopwatch.StartNew();
            GuiSession.WaitUntil(() => watch.Elapsed.TotalSeconds > 2);

            Assert.Same(reloaded, mainView.DashboardData);
            Assert.Empty(mainView.ParentWindow.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>());
            Assert.Equal(results, Directory.GetFiles(output, "*.jdar").Length);
        }
    }

    /// <summary>
    /// The Logs panel while the GUI analyses a Maven project whose dependency (a 5000-character
    /// name) is not found: the warning shows as its text, in yellow and whole, although its line is
    /// longer than one read of the analysis's log pipe; the two-line warning of the classes of no
    /// jar shows in yellow, both lines, in the log read again once the result is loaded.
    /// </summary>
    public class GuiAnalysisLogTests
    {
        [AvaloniaFact]
        public void AWarningShowsWholeInTheLogsPanel()
        {
            string dir = Directory.CreateTempSubdirectory().FullName, artifact = new string('x', 5000), project = Path.Combine(dir, "M.jdproj");
            File.WriteAllText(Path.Combine(dir, "pom.xml"), "<project><groupId>g</groupId><artifactId>m</artifactId><version>1</version><dependencies><dependency>" +
                "<groupId>g</groupId><artifactId>" + artifact + "</artifactId><version>1</version></dependency></dependencies></project>");
            Directory.CreateDirectory(Path.Combine(dir, "src/main/java/m"));
            File.WriteAllText(Path.Combine(dir, "src/main/java/m/M.java"), "package m;\nimport org.missing.Thing;\npublic class M { Thing t; }\n");
            File.WriteAllText(project, "<NDepend AppName=\"M\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir><Projects><Name>pom.xml</Name></Projects><Dirs /><Excludes /><Queries /></NDepend>");
            var window = new MainWindow();
            try
            {
                Assert.Equal(0, ConsoleTests.Run(project).ExitCode);
                window.Show();
                var mainView = window.mainView;
                mainView.LoadProject(project);
                GuiSession.WaitUntil(() => mainView.IsProjectLoaded && mainView.IsAllQueriesComputed);
                var before = mainView.DashboardData;
                window.AnalysisMenu.Open();
                Dispatcher.UIThread.RunJobs();
                window.RunAnalysisItem.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                Dispatcher.UIThread.RunJobs();
                var logs = Assert.IsType<Logs>(mainView.MainContentPanel.Child);
                GuiSession.WaitUntil(() => mainView.DashboardData != before && mainView.IsProjectLoaded);

                var warning = Assert.Single(logs.LogsData.Inlines.OfType<Run>(), r => r.Text.StartsWith("The dependency "));
                Assert.EndsWith("/g/" + artifact + "/1 referenced from the pom file is not found, consider adding the third party folder from settings.", warning.Text);
                Assert.Same(Avalonia.Media.Brushes.Yellow, warning.Foreground);
                GuiMatrixCityTests.Click(window.LogsMenu);
                Assert.Equal(new[] { Avalonia.Media.Brushes.Yellow, Avalonia.Media.Brushes.Yellow }, Assert.IsType<Logs>(mainView.MainContentPanel.Child).LogsData.Inlines.OfType<Run>().Where(r => r.Text.Contains(" external ")).Select(r => r.Foreground));
            }
            finally
            {
                window.mainView.IsProjectLoaded = false;
                Directory.Delete(dir, true);
            }
        }
    }

    public class GuiCppStartPageTests
    {
        /// <summary>The start page lists an analysed C/C++ project (.cdproj, results .cdar) with its analysis date.</summary>
        [AvaloniaFact]
        public void TheStartPageShowsTheAnalysisDateOfACppProject()
        {
            string sample = Path.Combine(ConsoleTests.Root, "tests/Samples/CppSample"), dir = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, Path.GetRelativePath(sample, file))));
                File.Copy(file, Path.Combine(dir, Path.GetRelativePath(sample, file)));
            }
            string project = Path.Combine(dir, "CppSample.cdproj");
            try
            {
                Assert.Equal(0, ConsoleTests.Run(project).ExitCode);
                // As opening the project records it.
                NDepend.Core.ProjectImpl.MostRecentProjectsHelper.AddMostRecentProject(new NDepend.Core.ProjectImpl.ProjectRef("CppSample", project.ToAbsoluteFilePath(), DateTime.Now));

                var window = new MainWindow();
                window.Show();
                Dispatcher.UIThread.RunJobs();
                var startup = Assert.IsType<Startup>(window.mainView.MainContentPanel.Child);
                GuiSession.WaitUntil(() => startup._recentProjects.Any(p => p.FilePath == project));
                Assert.NotEqual("No Analysis Result", startup._recentProjects.Single(p => p.FilePath == project).AnalysisDate);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
