using System.Collections.Generic;
using System.IO;
using System.Linq;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using GalveNo.GUI.Settings;
using Xunit;

namespace XDepend.Tests
{
    // The C/C++ sample's project file (tests/Samples/CppSample/CppSample.cdproj, a copy)
    // analysed by the console, then opened in the GUI as the Load project menu opens it, over the
    // C++ proxy: its compilation database listed in Code to analyze (and passing its CMake check), its types, methods, a
    // dependency between its two namespaces and a metric as the GUI's proxy gives them, and the dashboard.
    public class CppGuiTests
    {
        [AvaloniaFact]
        public void TheCppSampleAnalysesAndOpensInTheGui()
        {
            string sample = Path.Combine(ConsoleTests.Root, "tests/Samples/CppSample"), dir = Directory.CreateTempSubdirectory().FullName;
            foreach (var file in Directory.GetFiles(sample, "*", SearchOption.AllDirectories).Where(f => !f.Contains("IxlaVelOut")))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, Path.GetRelativePath(sample, file))));
                File.Copy(file, Path.Combine(dir, Path.GetRelativePath(sample, file)));
            }
            string project = Path.Combine(dir, "CppSample.cdproj");
            var result = ConsoleTests.Run(project);
            Assert.True(result.ExitCode == 0, result.Output);
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "IxlaVelOut"), "CppSample_*.cdar"));
            Assert.Contains("Methods too complex", File.ReadAllText(Path.Combine(dir, "IxlaVelOut/IxlaVelReport.html")));

            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();
            var mainView = window.mainView;
            mainView.LoadProject(project);
            GuiSession.WaitUntil(() => mainView.IsProjectLoaded && mainView.IsAllQueriesComputed);
            var proxy = CCApplication.GetInstance().PlatformProxy;
            Assert.Same(CCApplication.GetInstance().CppPlatformProxy, proxy);
            Assert.Equal(Path.Combine(dir, "compile_commands.json"), Assert.Single(new CodeToAnalyze(mainView).SelectedProjects).Name);
            // Code To Analyze's CMake check: the sample's database passes, a JSON that is not one does not.
            File.WriteAllText(Path.Combine(dir, "x.json"), "{\"name\": \"x\"}");
            var checks = new List<bool>();
            foreach (var json in new[] { "compile_commands.json", "x.json" }) proxy.CheckIfValidCMake(Path.Combine(dir, json), checks.Add);
            Assert.Equal(new[] { true, false }, checks);

            NodeBaseProxy drawing = null;
            List<NodeBaseProxy> used = null;
            proxy.GetCodeElementId("Code:T:app.Drawing", node => drawing = node);
            proxy.GetNodeDependencies(drawing.Id, (u, usingMe, parents) => used = u);
            Assert.Contains(used, p => p.Name == "Shape");
            CCQueryResult methods = null;
            proxy.ExecuteQuery("from m in Methods where m.ParentType.Name == \"Drawing\" select new { m, m.CyclomaticComplexity }", "", 0, 0, 100, true, GroupingMode.Default, r => methods = r);
            GuiSession.WaitUntil(() => methods != null);
            Assert.Equal(new[] { ("add(geo::Shape *)", 3.0), ("totalArea(double)", 3.0) }, methods.Rows.Select(r => (r.NodeProxy.Name, r.NumberColumns[1])).OrderBy(r => r.Name));

            mainView.ShowDashboard();
            Dispatcher.UIThread.RunJobs();
            var dashboard = Assert.IsType<Dashboard>(mainView.MainContentPanel.Child);
            var summary = mainView.DashboardData.DashboardSummary;
            Assert.Equal(("CppSample", 6), (summary.ProjectName, summary.NbTypes));
            Assert.StartsWith("6", string.Concat(dashboard.Types.Inlines.OfType<Run>().Select(r => r.Text)));
            Assert.Equal("3", dashboard.AllIssues.Text);
            mainView.IsProjectLoaded = false;
            Directory.Delete(dir, true);
        }
    }
}
