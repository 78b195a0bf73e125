using System.Linq;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using GalveNo.API.Dashboard;
using GalveNo.API.Query;
using GalveNo.CodeModel;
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
            Assert.False(page.MediumIssuesSection.IsVisible);

            // The line's query (what its "Code Quest" action opens) lists the same four issues.
            CCQueryResult result = null;
            CCApplication.GetInstance().PlatformProxy.ExecuteQuery(((InsightAction)page.LowIssuesCount.Tag).Query, "", 0, 0, 100, true, GroupingMode.Default, r => result = r);
            GuiSession.WaitUntil(() => result != null);
            Assert.Equal(4, result.Rows.Count);
        }
    }
}
