using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// The code jobs of the desktop GUI (code insight, call graph) on the Java sample.
    /// </summary>
    public class GuiCodeTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiCodeTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>A type shown in code insight; each tab (summary, source, dependencies, cohesion, metrics, issues) fills for it.</summary>
        [AvaloniaFact]
        public void CodeInsightShowsATypeInEveryTab()
        {
            var mainView = m_Session.MainView;
            NodeBaseProxy square = null;
            // square is read on the next line, so this relies on the callback having run before
            // GetCodeElementId returns.
            CCApplication.GetInstance().PlatformProxy.GetCodeElementId("Code:T:sample.shapes.Square", p => square = p);
            mainView.ShowInCodeInsight(square.Id);
            // The view is only placed in MainContentPanel once the dispatcher's queued jobs run.
            Dispatcher.UIThread.RunJobs();
            var insight = Assert.IsType<CodeInsight>(mainView.MainContentPanel.Child);
            var tree = insight.GetVisualDescendants().OfType<CodeTreeView>().First().FindControl<TreeView>("CodeBaseTreeView");
            GuiSession.WaitUntil(() => tree is { SelectedItem: TreeViewItem { Tag: NodeBaseProxy { Name: "Square" } } }, 30);
            // Every tab is pressed in turn, with the queue flushed after each one, so each tab
            // fills before the next is pressed.
            foreach (var tab in new[] { "SyntheseTab", "InsightTab", "SourceTab", "IssuesTab", "DependenciesTab", "CohesionTab", "MaintainabilityTab" })
            {
                var border = insight.FindControl<Border>(tab);
                var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
                border.RaiseEvent(new PointerPressedEventArgs(border, pointer, m_Session.Window, default, 0, new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
                Dispatcher.UIThread.RunJobs();
            }
            var dependencies = insight.GetVisualDescendants().OfType<DependenciesSummary>().Single();
            var grids = dependencies.GetVisualDescendants().OfType<TreeDataGrid>().ToList();
            GuiSession.WaitUntil(() => grids.All(g => g.Source != null), 30);
            // Each of the two grids holds one row with one child. Shape, which Square extends, is
            // in the first, and Drawing is in the second.
            Assert.Equal(new[] { "Shape", "Drawing" }, grids.Select(g => g.Source.Items.Cast<GalveNo.API.Query.CCQueryRowResult>().Single().Children.Single().NodeProxy.Name));
            Assert.Contains("public class Square extends Shape", insight.GetVisualDescendants().OfType<AvaloniaEdit.TextEditor>().Single().Text);
            // The project node: it has its summary card and issues; its insight details show each section header on screen, the next one on the first page.
            tree.SelectedItem = tree.GetLogicalDescendants().OfType<TreeViewItem>().First(i => i.Tag is NodeBaseProxy { Name: "src" });
            var details = insight.FindControl<TextBlock>("DetailsTextBlock");
            GuiSession.WaitUntil(() => insight.FindControl<TextBlock>("NameTextBlock").Text == "src" && details.Inlines.Count > 0, 30);
            Assert.True(insight.FindControl<Border>("SyntheseTab").IsVisible && insight.FindControl<Border>("IssuesTab").IsVisible);
            insight.ActivateInsight();
            Dispatcher.UIThread.RunJobs();
            // The debt section must start at the left edge.
            Assert.Equal(0, insight.DebtSection.Bounds.X);
            // The implementation section must start below the top of the details (Y ≥ 1) and
            // within one viewport height, so it is visible without scrolling.
            Assert.InRange(insight.ImplementationSection.TranslatePoint(default, details).Value.Y, 1, insight.FindControl<ScrollViewer>("CodeInsightScroll").Viewport.Height);
        }
    }
}
