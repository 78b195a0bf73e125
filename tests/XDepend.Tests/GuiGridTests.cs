using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    // The result grid (QueryDataGrid) as laid out, not only its data source.
    public class GuiGridTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiGridTests(GuiSession session)
        {
            m_Session = session;
        }

        static System.Collections.Generic.IEnumerable<TreeViewItem> Items(ItemsControl tree) =>
            tree.Items.OfType<TreeViewItem>().SelectMany(i => new[] { i }.Concat(Items(i)));

        /// <summary>The Issues page's grid lays out the rule's four issues, each row showing its type's name.</summary>
        [AvaloniaFact]
        public void TheIssuesGridShowsTheIssueRows()
        {
            var mainView = m_Session.MainView;
            mainView.ParentWindow.IssuesMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            Dispatcher.UIThread.RunJobs();
            var issues = Assert.IsType<QueriesResult>(mainView.MainContentPanel.Child);
            var summary = issues.QueriesSummary;
            summary.SettingTreeView.SelectedItem = Items(summary.SettingTreeView).First(i => (i.Tag as GalveNo.GUI.Settings.QueryGroup)?.Name == "Design");
            Dispatcher.UIThread.RunJobs();
            summary.QueriesTreeView.SelectedItem = Items(summary.QueriesTreeView).Single(i => i.Tag is GalveNo.GUI.Settings.Query);
            var grid = issues.dataGrid.treeDataGrid;
            GuiSession.WaitUntil(() => grid.Source?.Rows.Count == 4);
            grid.UpdateLayout();
            var cells = grid.GetVisualDescendants().OfType<TreeDataGridRow>().SelectMany(r => r.GetVisualDescendants().OfType<TextBlock>()).Select(t => t.Text);
            Assert.Equal(new[] { "Circle", "Drawing", "Shape", "Square" }, cells.Where(t => t?.Length > 0).OrderBy(t => t));
        }
    }
}
