using System.Linq;
using Avalonia.Headless.XUnit;
using GalveNo.API.Helpers;
using GalveNo.GUI.Settings;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// The charts settings form renames a chart and keeps its series, also a series whose
    /// metric the analyses did not record (the form offers the metrics of the first analysis).
    /// </summary>
    public class GuiChartFormTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiChartFormTests(GuiSession session)
        {
            m_Session = session;
        }

        [AvaloniaFact]
        public void RenamingAChartKeepsItsSeries()
        {
            var view = m_Session.MainView;
            var chart = view.ConfigSettings.TrendMetrics.Charts[0];
            chart.Series.Add(new Serie { MetricName = "Not recorded", Color = "#FF00BFFF", ChartType = "Line", MetricUnit = "ms", ScaleExp = "3" });
            var metrics = chart.Series.Select(s => s.MetricName).ToList();
            var form = new ChartForm(view);

            form.ChartNameTextBox.Text = "Size";
            form.SaveChart();

            var saved = SettingsManager.Load(m_Session.ProjectFile).TrendMetrics.Charts[0];
            Assert.Equal("Size", saved.Name);
            Assert.Equal(metrics, saved.Series.Select(s => s.MetricName));
            Assert.Equal(("ms", "3"), (saved.Series.Last().MetricUnit, saved.Series.Last().ScaleExp));
        }
    }
}
