using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using GalveNo.GUI.Extensions;
using NDepend.UI.Shared.CodeContextMenu;
using Xunit;

namespace XDepend.Tests
{
    // The code-element context menu and the custom boards of the desktop GUI on the
    // Java sample.
    public class GuiContextMenuTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiContextMenuTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Presses at the control's origin and waits for it to be drawn, so later lookups find the
        /// content the press opened.
        /// </summary>
        static void Press(Control control)
        {
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
            var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
            control.RaiseEvent(new PointerPressedEventArgs(control, pointer, control, default, 0, properties, KeyModifiers.None));
            GuiMatrixCityTests.Drawn(control);
        }

        /// <summary>Show on Dependency Matrix of a type and of a namespace puts the element on the matrix.</summary>
        [AvaloniaFact]
        public void ShowOnDependencyMatrixShowsTheTypeAndTheNamespace()
        {
            MainView view = m_Session.MainView;
            // The namespace's id carries its project (":P:src"), unlike the type's id.
            foreach (var (name, row) in new[] { ("Code:T:sample.shapes.Circle", "Circle"), ("Code:N:sample.shapes:P:src", "sample.shapes") })
            {
                NodeBaseProxy node = null;
                CCApplication.GetInstance().PlatformProxy.GetCodeElementId(name, n => node = n);
                GlobalMenus.ShowFor(view, node);
                Dispatcher.UIThread.RunJobs();
                // The menu item is matched by its Tag, not by its header text.
                GuiMatrixCityTests.Click(view.ContextMenu.Items.OfType<MenuItem>().First(i => Equals(i.Tag, MenuAction.ViewInternalDependenciesMatrix)));

                var matrix = Assert.IsType<MatrixView>(view.MainContentPanel.Child).m_currentMatrix;
                // A single element on the matrix is both the only row and the only column.
                Assert.Equal(new[] { row }, matrix.VerticalHeader.Select(h => h.Name));
                Assert.Equal(new[] { row }, matrix.HorizontalHeader.Select(h => h.Name));
            }
        }

        /// <summary>The query items of a type's context menu ("Types using me directly", "Types I use directly") run and give its users and what it uses.</summary>
        [AvaloniaFact]
        public void TheQueryItemsOfATypeGiveItsDependencies()
        {
            // The value is discarded. The getter is read for its effect only, and nothing below
            // uses the view.
            _ = m_Session.MainView;
            var proxy = CCApplication.GetInstance().PlatformProxy;
            NodeBaseProxy circle = null;
            ExtendedNodeBase extended = null;
            proxy.GetCodeElementId("Code:T:sample.shapes.Circle", n => circle = n);
            proxy.GetExtendedNodeBase(circle.Id, e => extended = e);
            // Flattens one level of submenus, because the query items sit under the top-level
            // entries.
            var items = GlobalMenus.GetMenu(circle, extended).Items.OfType<MenuItem>().SelectMany(i => i.Items.OfType<MenuItem>()).ToList();
            foreach (var (header, rows) in new[] { ("Types using me directly", "Drawing"), ("Types I use directly", "Shape") })
            {
                GalveNo.API.Query.CCQueryResult result = null;
                proxy.ExecuteQuery(((CodeQueryMenu)items.First(i => (string)i.Header == header).Tag).Query, "", 0, 0, 100, true, GalveNo.API.Query.GroupingMode.Default, r => result = r);
                GuiSession.WaitUntil(() => result != null);
                // The row names are sorted and joined with spaces, so each expected string is the
                // full set of names.
                Assert.Equal(rows, string.Join(" ", result.Rows.Select(r => r.NodeProxy.Name).OrderBy(n => n)));
            }
        }

        /// <summary>The issue item of a project's context menu compiles and gives the sample's issues (the project's kind carries the Assembly flag too).</summary>
        [AvaloniaFact]
        public void TheIssuesItemOfAProjectGivesItsIssues()
        {
            _ = m_Session.MainView;
            var proxy = CCApplication.GetInstance().PlatformProxy;
            NodeBaseProxy src = null;
            ExtendedNodeBase extended = null;
            proxy.GetCodeElementId("Code:P:src", n => src = n);
            proxy.GetExtendedNodeBase(src.Id, e => extended = e);
            // The header must match exactly, including the single ellipsis character.
            var issues = GlobalMenus.GetMenu(src, extended).Items.OfType<MenuItem>().Single(i => (string)i.Header == "Select Issues …").Items.OfType<MenuItem>().First();
            GalveNo.API.Query.CCQueryResult mine = null, all = null;
            proxy.ExecuteQuery(((CodeQueryMenu)issues.Tag).Query, "", 0, 0, 1000, true, GalveNo.API.Query.GroupingMode.Default, r => mine = r);
            proxy.ExecuteQuery("from i in Issues select i", "", 0, 0, 1000, true, GalveNo.API.Query.GroupingMode.Default, r => all = r);
            GuiSession.WaitUntil(() => mine != null && all != null);
            Assert.NotEmpty(all.Rows);
            // The project's issue query must give as many rows as the query over all issues, with
            // the same row limit on both.
            Assert.Equal(all.Rows.Count, mine.Rows.Count);
        }

        /// <summary>A chart widget of a custom board shows its trend chart again once the project is reloaded.</summary>
        [AvaloniaFact]
        public void ABoardWidgetShowsItsChartAfterAReload()
        {
            var window = m_Session.Window;
            var mainView = m_Session.MainView;
            _ = mainView.SetChildContent(new CustomPages(mainView));
            GuiMatrixCityTests.Drawn(window);
            GuiMatrixCityTests.Click(((CustomPages)mainView.MainContentPanel.Child).FindControl<Button>("AddPageButton"));
            // The last MessageBox is the dialog that the add-page click has just opened.
            var box = window.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().Last();
            box.FindControl<TextBox>("TxtName").Text = "Issues board";
            // The OK button is taken as the first button that has a Command, and that command is
            // then run directly.
            var ok = box.GetVisualDescendants().OfType<Button>().First(b => b.Command != null);
            ok.Command.Execute(ok.CommandParameter);
            GuiMatrixCityTests.Drawn(window);
            var board = Assert.IsType<PageCreator>(mainView.MainContentPanel.Child);
            Press(board.FindControl<Button>("ChartWidget"));
            var widget = board.GetLogicalDescendants().OfType<WidgetContainer>().Single();
            Press(widget.FindControl<TreeView>("ChartsTreeView").GetLogicalDescendants().OfType<TreeViewItem>().First(i => (i.Tag as GalveNo.GUI.Settings.Chart)?.Name == "Issues"));
            GuiMatrixCityTests.Click(widget.GetLogicalDescendants().OfType<Button>().First(b => b.GetLogicalDescendants().OfType<TextBlock>().Any(t => t.Text == "Save")));

            // The old DashboardData is kept so the wait below ends only once the reload has
            // replaced it.
            var loaded = mainView.DashboardData;
            mainView.LoadProject(m_Session.ProjectFile);
            GuiSession.WaitUntil(() => mainView.IsProjectLoaded && mainView.DashboardData != loaded);
            // What a click on the board in the navigation tree does.
            board = (PageCreator)mainView.LorvoraTreeView.GetLogicalDescendants().OfType<TreeViewItem>().Single(i => i.Tag is PageCreator).Tag;
            // Init is called here because the board object kept in the tree's Tag is reused after
            // the reload.
            board.Init();
            _ = mainView.SetChildContent(board, true);
            widget = board.GetLogicalDescendants().OfType<WidgetContainer>().Single();
            // After the reload, contentArea must hold exactly one child, the chart built from the
            // saved widget.
            var chart = Assert.IsType<ChartComponent>(widget.FindControl<Panel>("contentArea").Children.Single());
            Assert.Equal("Issues", chart.FindControl<TextBlock>("HeaderTitle").Text);
        }
    }
}
