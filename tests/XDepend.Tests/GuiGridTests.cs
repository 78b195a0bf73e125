using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.Query;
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

        /// <summary>Group by nests a query's rows under their project, namespaces and type, under their type alone, then under their folder and file.</summary>
        [AvaloniaFact]
        public void GroupByNestsTheRowsUnderTheirParents()
        {
            m_Session.MainView.ShowCodeQuest();
            Dispatcher.UIThread.RunJobs();
            var query = m_Session.MainView.MainContentPanel.Child.GetVisualDescendants().OfType<CodeQuery>().First();
            GuiQueryTests.WaitForTheFirstQuery(query);
            query.SetQuery("from m in Application.Methods where m.Name == \"area()\" select m");
            query.FindControl<Button>("ExecuteButton").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            var grid = query.GetVisualDescendants().OfType<QueryDataGrid>().First();
            GuiSession.WaitUntil(() => grid.treeDataGrid.Source?.Items.Any() == true, 30);
            string Shape(CCQueryRowResult row) => row.NodeProxy.Name + (row.Children.Count > 0 ? "(" + string.Join(" ", row.Children.Select(Shape)) + ")" : "");
            string Rows(string toggle)
            {
                var button = grid.FindControl<ToggleButton>(toggle);
                button.IsChecked = !button.IsChecked;
                button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                Dispatcher.UIThread.RunJobs();
                return string.Join(" ", grid.treeDataGrid.Source.Items.Cast<CCQueryRowResult>().Select(Shape));
            }
            Assert.Equal("src(sample(sample.shapes(Circle(area()) Shape(area()) Square(area()))))", string.Join(" ", grid.treeDataGrid.Source.Items.Cast<CCQueryRowResult>().Select(Shape)));
            Assert.Equal("sample(sample.shapes(Circle(area()) Shape(area()) Square(area())))", Rows("AssemblyCheck"));
            Assert.Equal("Circle(area()) Shape(area()) Square(area())", Rows("NamespaceCheck"));
            Assert.Equal(m_Session.Dir + "/src/sample/shapes(Circle.java(area()) Shape.java(area()) Square.java(area()))", Rows("FolderCheck"));
        }

        /// <summary>A column that some rows have no number in (the abstract method's share of comments) sorts, those rows first.</summary>
        [AvaloniaFact]
        public void AColumnWithoutANumberInSomeRowsSorts()
        {
            m_Session.MainView.ShowCodeQuest();
            Dispatcher.UIThread.RunJobs();
            var query = m_Session.MainView.MainContentPanel.Child.GetVisualDescendants().OfType<CodeQuery>().First();
            GuiQueryTests.WaitForTheFirstQuery(query);
            query.SetQuery("from m in Application.Methods where m.Name == \"area()\" select new { m, m.PercentageComment }");
            var grid = query.GetVisualDescendants().OfType<QueryDataGrid>().First();
            var before = grid.treeDataGrid.Source;
            query.FindControl<Button>("ExecuteButton").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            GuiSession.WaitUntil(() => grid.treeDataGrid.Source != before && grid.treeDataGrid.Source?.Items.Any() == true, 30);
            foreach (var toggle in new[] { "FileCheck", "FolderCheck" }) // no grouping: the rows are siblings
            {
                grid.FindControl<ToggleButton>(toggle).IsChecked = false;
                grid.FindControl<ToggleButton>(toggle).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
            Dispatcher.UIThread.RunJobs();
            var source = grid.treeDataGrid.Source;
            source.SortBy(source.Columns[1], System.ComponentModel.ListSortDirection.Ascending);
            var rows = source.Rows.Select(r => ((CCQueryRowResult)r.Model).GetLabel(1, null));
            Assert.Equal(new[] { "", "0", "0" }, rows);
        }

        /// <summary>The matrix's column header draws from its visible start (and the column before it) frame after frame: the start is kept.</summary>
        [AvaloniaFact]
        public void TheMatrixColumnHeaderKeepsItsVisibleStart()
        {
            var window = m_Session.Window;
            GuiMatrixCityTests.Click(window.DSMMenu);
            GuiSession.WaitUntil(() => m_Session.MainView.MainContentPanel.Child is MatrixView);
            var view = (MatrixView)m_Session.MainView.MainContentPanel.Child;
            GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.OpenVerticalNode(view.m_currentMatrix.VerticalHeader[0].Id);
            GuiMatrixCityTests.Drawn(view);
            var header = view.FindControl<ColumnHeaderPanel>("ColumnHeader");
            (header.visibleColumnStart, header.visibleColumnEnd) = (2, 3);
            for (int frame = 0; frame < 3; frame++)
            {
                header.InvalidateVisual();
                GuiMatrixCityTests.Drawn(view);
            }
            Assert.Equal(2, header.visibleColumnStart);
        }

        /// <summary>The common folder of files in sibling folders, one named as the start of the other, is their parent.</summary>
        [Fact]
        public void TheCommonFolderOfSiblingFoldersIsTheirParent()
        {
            var rows = new[] { "/p/app/RoundedSquare.java", "/p/application/B.java" }.Select(f => new CCQueryRowResult { NodeProxy = new GalveNo.API.CodeModel.NodeBaseProxy { FilePath = f } }).ToList();
            Assert.Equal("/p", QueryDataGrid.FindCommonPath("\\", rows));
        }
    }
}
