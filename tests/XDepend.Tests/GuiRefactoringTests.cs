using System.Linq;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>G19: the fix plan (quality insights) on the GUI with the Java sample loaded.</summary>
    public class GuiRefactoringTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiRefactoringTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// The Quality Insights menu's fix plan lists, in its long-term group, the sample's four low
        /// severity issues (each of its four types breaks "Types with fields").
        /// </summary>
        [AvaloniaFact]
        public void FixPlanListsTheSamplesLowSeverityIssues()
        {
            MainView view = m_Session.MainView;
            view.ShowQualityInsights();
            Dispatcher.UIThread.RunJobs();

            var page = Assert.IsType<QualityInsightSummary>(view.MainContentPanel.Child);
            Assert.True(page.LowIssuesSection.IsVisible);
            Assert.Equal("Fix 4 low severity issues", page.LowIssuesCount.Inlines.OfType<Run>().First().Text);
        }
    }
}
