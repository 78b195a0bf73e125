using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.Dashboard;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>The fix plan (quality insights) on the GUI with the Java sample loaded.</summary>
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

            // Its "the result grid" link opens the line's query in Code Quest, which lists the four issues.
            var link = page.LowIssuesAdvice.Inlines.OfType<InlineUIContainer>().Select(c => c.Child).First(c => c.Tag is InsightAction);
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
            link.RaiseEvent(new PointerPressedEventArgs(link, pointer, link, default, 0, new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
            GuiMatrixCityTests.Drawn(m_Session.Window);
            var query = view.MainContentPanel.Child.GetVisualDescendants().OfType<CodeQuery>().First();
            Assert.Equal(((InsightAction)link.Tag).Query, query.GetQuery());
            var grid = query.GetVisualDescendants().OfType<TreeDataGrid>().First();
            GuiSession.WaitUntil(() => grid.Source != null && grid.Source.Rows.Count > 0, 30);
            Assert.Equal(4, grid.Source.Rows.Count);
        }
    }
}
