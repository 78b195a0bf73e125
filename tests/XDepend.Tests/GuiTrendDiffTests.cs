using System;
using System.IO;
using System.Linq;
using System.Threading;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using GalveNo.GUI.Components;
using LiveChartsCore.SkiaSharpView.Avalonia;
using Xunit;
using static XDepend.Tests.GuiMatrixCityTests;

namespace XDepend.Tests
{
    // The trend pages and the comparison of two analyses of the desktop GUI, on the
    // Java sample analysed twice: the second time with a trend metric in the project (its trend
    // charts come with the sample), and one class more.
    public class GuiTrendDiffTests : IClassFixture<GuiTrendDiffTests.TwoAnalyses>
    {
        public sealed class TwoAnalyses : IDisposable
        {
            public readonly GuiSession Session = new GuiSession();

            public TwoAnalyses()
            {
                var project = File.ReadAllText(Session.ProjectFile)
                    .Replace("</Queries>", "<Group Name=\"Trend\"><Query Active=\"True\"><![CDATA[// <TrendMetric Name=\"# Lines of Code\" Unit=\"LoC\" />\ncodeBase.NbLinesOfCode]]></Query></Group></Queries>");
                File.WriteAllText(Session.ProjectFile, project);
                File.WriteAllText(Path.Combine(Session.Dir, "src/sample/shapes/Triangle.java"), "package sample.shapes;\npublic class Triangle {\n    public int sides() { return 3; }\n}\n");
                Thread.Sleep(1100); // results are named after the second they are written
                Assert.Equal(0, ConsoleTests.Run(Session.ProjectFile).ExitCode);
            }

            public void Dispose() => Session.Dispose();
        }

        readonly GuiSession m_Session;

        public GuiTrendDiffTests(TwoAnalyses analyses)
        {
            m_Session = analyses.Session;
        }

        /// <summary>
        /// The metrics page shows the project's trend metric with its value, and the charts
        /// page draws its chart with one point per analysis.
        /// </summary>
        [AvaloniaFact]
        public void TheMetricsAndChartsPagesShowTheTrendMetric()
        {
            var window = m_Session.Window;
            Click(window.MetricsMenu);
            var metric = Assert.Single(m_Session.MainView.MainContentPanel.Child.GetLogicalDescendants().OfType<Metric>());
            Assert.Equal("# Lines of Code", metric.FindControl<TextBlock>("MetricName").Text);
            Assert.True(double.Parse(metric.FindControl<TextBlock>("MetricValue").Text) > 0);

            Click(window.ChartsMenu);
            var charts = Assert.IsType<Charts>(m_Session.MainView.MainContentPanel.Child).GetLogicalDescendants().OfType<ChartComponent>().ToList();
            Assert.Equal(m_Session.MainView.ConfigSettings.GetCharts().Count, charts.Count);
            // The first chart is "Lines of Code", its first serie the trend metric "# Lines of Code".
            var serie = charts[0].GetLogicalDescendants().OfType<CartesianChart>().Single().Series.First();
            Assert.Equal(2, ((System.Collections.IEnumerable)serie.Values).Cast<double>().Count());
        }

        /// <summary>
        /// The previous analyses are listed; comparing the older with the newer opens the
        /// code diff with the class added (its leaf runs its query); loading the older one opens it without that class.
        /// </summary>
        [AvaloniaFact]
        public void PreviousAnalysesCompareAndCodeDiff()
        {
            var window = m_Session.Window;
            var mainView = m_Session.MainView;
            Click(window.PreviousAnalysisMenu);
            var analyses = Assert.IsType<AnalysisResults>(mainView.MainContentPanel.Child).Items.OrderBy(a => a.AnalysisPath).ToList();
            Assert.Equal(2, analyses.Count);

            // What the Compare menu does with the two analyses picked in its dialog.
            mainView.CompareAnalyses(m_Session.ProjectFile, analyses[0].AnalysisPath, m_Session.ProjectFile, analyses[1].AnalysisPath);
            GuiSession.WaitUntil(() => mainView.IsProjectLoaded);
            Assert.True(mainView.DashboardData.DashboardSummary.IsComparing);
            Click(window.DiffMenu);
            var diff = Assert.IsType<DiffSummary>(mainView.MainContentPanel.Child);
            var tree = diff.FindControl<TreeView>("DiffTreeView");
            var added = tree.GetLogicalDescendants().OfType<TreeViewItem>()
                .First(i => ((TextBlock)((StackPanel)i.Header).Children[1]).Text.EndsWith("Added Types"));
            Assert.Equal("1 Added Types", ((TextBlock)((StackPanel)added.Header).Children[1]).Text);
            // A leaf runs its query in the page's grid, which answers on the UI thread.
            tree.SelectedItem = added;
            var spinner = diff.FindControl<QueryDataGrid>("diffGrid").FindControl<Control>("SpinnerBorder");
            GuiSession.WaitUntil(() => !spinner.IsVisible, 20);

            int newerTypes = mainView.DashboardData.DashboardSummary.NbTypes;
            mainView.LoadSpecificAnalysis(analyses[0]);
            GuiSession.WaitUntil(() => mainView.IsProjectLoaded);
            Assert.Equal(newerTypes - 1, mainView.DashboardData.DashboardSummary.NbTypes);
        }
    }
}
