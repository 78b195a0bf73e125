using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    // The jobs of the project, the dashboard and the analysis pages on the Java sample (GuiSession):
    // each page opened from the main menu, as a user opens it.
    public class GuiProjectTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiProjectTests(GuiSession session)
        {
            m_Session = session;
        }

        void Click(MenuItem item)
        {
            item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            Dispatcher.UIThread.RunJobs();
        }

        static System.Collections.Generic.IEnumerable<TreeViewItem> Items(ItemsControl tree) =>
            tree.Items.OfType<TreeViewItem>().SelectMany(i => new[] { i }.Concat(Items(i)));

        static string Text(TextBlock block) => block.Inlines?.Count > 0 ? string.Concat(block.Inlines.OfType<Run>().Select(r => r.Text)) : block.Text;

        /// <summary>Opening the sample's .jdproj opens its session; the dashboard shows its code and issues, the tree is enabled.</summary>
        [AvaloniaFact]
        public void OpeningTheJavaSampleFillsTheDashboard()
        {
            var mainView = m_Session.MainView;
            mainView.ShowDashboard();
            Dispatcher.UIThread.RunJobs();
            var dashboard = Assert.IsType<Dashboard>(mainView.MainContentPanel.Child);
            Assert.Equal("JavaSample", mainView.DashboardData.DashboardSummary.ProjectName);
            Assert.StartsWith(mainView.DashboardData.DashboardSummary.NbTypes.ToString(), Text(dashboard.Types));
            Assert.True(mainView.DashboardData.DashboardSummary.NbTypes >= 4);
            // The sample's rule: its four types have fields.
            Assert.Equal(("4", "4"), (dashboard.AllIssues.Text, dashboard.LowIssues.Text));
            Assert.True(mainView.LorvoraTreeView.IsEnabled);
        }

        /// <summary>The sample's gate (4 issues: warn) on the dashboard and on the Quality Gates page.</summary>
        [AvaloniaFact]
        public void TheQualityGatesPageShowsTheGateWarning()
        {
            var mainView = m_Session.MainView;
            mainView.ShowDashboard();
            Dispatcher.UIThread.RunJobs();
            var dashboard = Assert.IsType<Dashboard>(mainView.MainContentPanel.Child);
            Assert.Equal(("0", "1", "0"), (dashboard.QGFail.Text, dashboard.QGWarn.Text, dashboard.QGPass.Text));

            Click(mainView.ParentWindow.GatesMenu);
            var gates = Assert.IsType<Gates>(mainView.MainContentPanel.Child);
            Assert.StartsWith("1", gates.WarnDesc.Text);
            Assert.StartsWith("0", gates.FailedDesc.Text);
            Assert.Equal("Warn", gates.GatesStatus.Text);
        }

        /// <summary>The Issues page shows the issues by severity and, for the sample's rule group, its rule with its four issues; selecting it lays them out in the grid, its settings button opens the rule's settings.</summary>
        [AvaloniaFact]
        public void TheIssuesPageShowsTheIssuesOfARule()
        {
            var mainView = m_Session.MainView;
            Click(mainView.ParentWindow.IssuesMenu);
            var issues = Assert.IsType<QueriesResult>(mainView.MainContentPanel.Child);
            Assert.Equal("4", issues.LowIssues.Text);

            var summary = issues.QueriesSummary;
            summary.SettingTreeView.SelectedItem = Items(summary.SettingTreeView).First(i => (i.Tag as GalveNo.GUI.Settings.QueryGroup)?.Name == "Design");
            Dispatcher.UIThread.RunJobs();
            var rule = Items(summary.QueriesTreeView).Single(i => i.Tag is GalveNo.GUI.Settings.Query);
            Assert.Equal(("Types with fields", 4), (((GalveNo.GUI.Settings.Query)rule.Tag).Name, ((GalveNo.GUI.Settings.Query)rule.Tag).NbOccurences));

            // Selecting the rule runs it: its summary with its top namespaces, and its four types in the grid, under their project and namespaces.
            summary.QueriesTreeView.SelectedItem = rule;
            GuiSession.WaitUntil(() => !Text(issues.ResultSummary).StartsWith("Choose"));
            Assert.StartsWith("Name: Types with fields", Text(issues.ResultSummary));
            Assert.Contains("Top Namespaces matching the result:  sample.shapes: 3 types  sample.app: 1 types", Text(issues.ResultSummary));
            var grid = issues.dataGrid.treeDataGrid;
            grid.UpdateLayout();
            var cells = grid.GetVisualDescendants().OfType<Avalonia.Controls.Primitives.TreeDataGridRow>().SelectMany(r => r.GetVisualDescendants().OfType<TextBlock>()).Select(t => t.Text);
            Assert.Equal(new[] { "Circle", "Drawing", "Shape", "Square", "sample", "sample.app", "sample.shapes", "src" }, cells.Where(t => t?.Length > 0).OrderBy(t => t, System.StringComparer.Ordinal));

            // Its settings button opens the rule in the rules settings.
            issues.RuleSetting.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Dispatcher.UIThread.RunJobs();
            Assert.IsType<GalveNo.GUI.Settings.RulesForm>(mainView.MainContentPanel.Child);
        }

        /// <summary>The Logs page shows the analysis log of the loaded result.</summary>
        [AvaloniaFact]
        public void TheLogsPageShowsTheAnalysisLog()
        {
            var mainView = m_Session.MainView;
            Click(mainView.ParentWindow.LogsMenu);
            var logs = Assert.IsType<Logs>(mainView.MainContentPanel.Child);
            Assert.Contains(logs.LogsData.Inlines.OfType<Run>(), r => r.Text.Contains("PMD"));
        }
    }

    public class GuiAboutTests
    {
        /// <summary>Nothing is licensed: the About dialog's activation refuses a key and its message box says so.</summary>
        [AvaloniaFact]
        public void TheAboutDialogRefusesALicenceKey()
        {
            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();
            _ = window.mainView.ShowAboutProduct();
            Dispatcher.UIThread.RunJobs();
            var about = window.OwnedWindows.OfType<AboutProduct>().Single();

            about.LicenseKeyBox.Text = "AAAA-BBBB-CCCC";
            about.ActivateButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Dispatcher.UIThread.RunJobs();

            var box = about.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().Single();
            Assert.Contains("could not be activated", ((IxlaVel.Windows.MessageBoxViewModel)box.DataContext).Message);
            about.Close();
        }
    }

    public class GuiNewProjectTests
    {
        /// <summary>The New project dialog writes a Java project file from the template and opens it (no analysis yet: the code to analyze page); a C++ one holds the standard chosen.</summary>
        [AvaloniaFact]
        public void TheNewProjectDialogCreatesAndOpensAJavaProject()
        {
            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();
            // In a folder typed into the path box, which the dialog creates.
            var dialog = new NewProjectWindow(window);
            var name = "Demo" + System.Guid.NewGuid().ToString("N");
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
            var project = System.IO.Path.Combine(dir, name + ".jdproj");
            try
            {
                _ = dialog.ShowDialog(window);
                dialog.ProjectNameTextBox.Text = name;
                dialog.ProjectPathTextBox.Text = dir;
                dialog.Language.SelectedIndex = 2;
                dialog.GetVisualDescendants().OfType<Button>().First(b => b.Content is StackPanel && !b.IsCancel).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                Dispatcher.UIThread.RunJobs();

                Assert.Contains("AppName=\"" + name + "\" Platform=\"Java\"", System.IO.File.ReadAllText(project));
                Assert.Equal(project, window.mainView.m_LoadedProject);
                Assert.IsType<GalveNo.GUI.Settings.CodeToAnalyze>(window.mainView.MainContentPanel.Child);

                // A C++ project holds the standard chosen (C++14); its General Settings open and save a changed one.
                var cpp = new NewProjectWindow(window);
                _ = cpp.ShowDialog(window);
                (cpp.ProjectNameTextBox.Text, cpp.ProjectPathTextBox.Text, cpp.Standard.SelectedIndex) = (name, dir, 3);
                cpp.GetVisualDescendants().OfType<Button>().First(b => b.Content is StackPanel && !b.IsCancel).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                Dispatcher.UIThread.RunJobs();
                project = System.IO.Path.ChangeExtension(project, ".cdproj");
                Assert.Contains("<CppStandard>C++14</CppStandard>", System.IO.File.ReadAllText(project));
                window.mainView.GotoAnalysisSettings();
                Dispatcher.UIThread.RunJobs();
                var general = Assert.IsType<GeneralSettings>(window.mainView.MainContentPanel.Child);
                general.CppStandard.SelectedIndex = 4;
                general.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                Assert.Equal("C++11", GalveNo.GUI.Settings.SettingsManager.Load(project).CppStandard.Standard);
            }
            finally
            {
                window.mainView.IsProjectLoaded = false;
                System.IO.Directory.Delete(dir, true);
            }
        }

        /// <summary>A project file that is no NDepend project is not opened: a message says so.</summary>
        [AvaloniaFact]
        public void AProjectFileThatCantBeLoadedGivesAMessage()
        {
            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();
            var project = System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory().FullName, "Other.jdproj");
            System.IO.File.WriteAllText(project, "<Project />");
            try
            {
                window.mainView.LoadProject(project);
                Dispatcher.UIThread.RunJobs();
                var box = window.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().Single();
                Assert.Equal("Project file can't be loaded.", ((IxlaVel.Windows.MessageBoxViewModel)box.DataContext).Message);
            }
            finally
            {
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(project), true);
            }
        }
    }

    public class GuiAnalysisTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiAnalysisTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Analysis > Run full analysis starts the console (NDependRunner), its log lines
        /// reach the Logs page through the pipe, and when it ends the new result is loaded, with its
        /// HTML report (what Analysis > HTML report opens).
        /// </summary>
        [AvaloniaFact]
        public void RunningAFullAnalysisFromTheMenuLoadsTheNewResult()
        {
            var mainView = m_Session.MainView;
            var before = mainView.DashboardData;
            var output = System.IO.Path.Combine(m_Session.Dir, "IxlaVelOut");
            var results = System.IO.Directory.GetFiles(output, "*.jdar").Length;
            System.Threading.Thread.Sleep(1100); // results are named after the second they are written

            mainView.ParentWindow.RunFullAnalysisMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            Dispatcher.UIThread.RunJobs();
            var logs = Assert.IsType<Logs>(mainView.MainContentPanel.Child);
            GuiSession.WaitUntil(() => mainView.DashboardData != before && mainView.IsProjectLoaded, 120);

            var lines = logs.LogsData.Inlines.OfType<Run>().Select(r => r.Text).ToList();
            Assert.True(results + 1 == System.IO.Directory.GetFiles(output, "*.jdar").Length, string.Join("|", lines));
            Assert.Equal("Begin Analysis", lines.First().Trim());
            Assert.True(lines.Count > 2, string.Join("|", lines));
            Assert.Equal(System.IO.Path.Combine(output, "IxlaVelReport.html"), GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.GetReportPath());
        }
    
        /// <summary>
        /// With an older result, the dashboard lists it as a baseline; a click on it compares
        /// the two analyses and the dashboard shows the comparison.
        /// </summary>
        [AvaloniaFact]
        public void ABaselineOfTheDashboardComparesTheTwoAnalyses()
        {
            var mainView = m_Session.MainView;
            System.Threading.Thread.Sleep(1100); // results are named after the second they are written
            Assert.Equal(0, ConsoleTests.Run(m_Session.ProjectFile).ExitCode);
            var before = mainView.DashboardData;
            mainView.LoadCurrentProject();
            GuiSession.WaitUntil(() => mainView.DashboardData != before && mainView.IsProjectLoaded);
            var dashboard = Assert.IsType<Dashboard>(mainView.MainContentPanel.Child);

            before = mainView.DashboardData;
            var baseline = dashboard.BaselinePanel.Children.OfType<TextBlock>().First(t => t.Tag is GalveNo.API.CodeModel.BaselineInfo);
            var pointer = new Avalonia.Input.Pointer(Avalonia.Input.Pointer.GetNextFreeId(), Avalonia.Input.PointerType.Mouse, true);
            baseline.RaiseEvent(new Avalonia.Input.PointerPressedEventArgs(baseline, pointer, mainView.ParentWindow, default, 0,
                new Avalonia.Input.PointerPointProperties(Avalonia.Input.RawInputModifiers.LeftMouseButton, Avalonia.Input.PointerUpdateKind.LeftButtonPressed), Avalonia.Input.KeyModifiers.None));
            GuiSession.WaitUntil(() => mainView.DashboardData != before && mainView.IsProjectLoaded);

            Assert.True(mainView.DashboardData.DashboardSummary.IsComparing);
            Assert.Equal(mainView.DashboardData.DashboardSummary.NbTypes, mainView.DashboardData.DashboardSummary.OldNbTypes);
            // The comment and complexity rows show their figures and "no diff" within the card.
            dashboard = Assert.IsType<Dashboard>(mainView.MainContentPanel.Child);
            Assert.All(new[] { dashboard.CommentPercent, dashboard.MaxComplexity }, t => Assert.True(t.Bounds.Right <= ((Control)t.Parent).Bounds.Width, t.Name));
        }
    
        /// <summary>
        /// The status bar's play button starts an analysis; clicked again while the console
        /// runs, it stops it: no result is written and the project is loaded again.
        /// </summary>
        [AvaloniaFact]
        public void ThePlayButtonStopsARunningAnalysis()
        {
            var mainView = m_Session.MainView;
            var output = System.IO.Path.Combine(m_Session.Dir, "IxlaVelOut");
            var results = System.IO.Directory.GetFiles(output, "*.jdar").Length;
            var play = mainView.LorvoraStatusBar.PlayButton;

            play.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Dispatcher.UIThread.RunJobs();
            var logs = Assert.IsType<Logs>(mainView.MainContentPanel.Child);
            GuiSession.WaitUntil(() => logs.LogsData.Inlines.OfType<Run>().Count() > 1); // the console's first log line
            var before = mainView.DashboardData;
            play.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            GuiSession.WaitUntil(() => mainView.DashboardData != before && mainView.IsProjectLoaded);

            System.Threading.Thread.Sleep(3000);
            Assert.Equal(results, System.IO.Directory.GetFiles(output, "*.jdar").Length);
        }
    }
}
