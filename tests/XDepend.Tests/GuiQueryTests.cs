using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using GalveNo.API.Query;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// The query jobs of the desktop GUI (Code Quest, the query result grid) on the Java sample.
    /// </summary>
    public class GuiQueryTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiQueryTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>Views ▸ Code Quest, a CQLinq query typed in the editor, Execute: the grid shows the types matched.</summary>
        [AvaloniaFact]
        public void CodeQuestRunsTheQueryIntoTheGrid()
        {
            var query = OpenCodeQuest();
            query.SetQuery("from t in Types where t.NbFields > 0 select new { t, t.NbFields }");
            query.FindControl<Button>("ExecuteButton").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            var rows = WaitForRows(query);
            Assert.Contains("Circle", rows.Select(r => r.NodeProxy.Name));
            Assert.All(rows, r => Assert.True(r.NumberColumns[1] > 0));
        }

        /// <summary>Queries that name a code element by its full name (derives from and how deep, creates one, uses it: a type does not use itself) run on the sample; completion while such a call is typed answers.</summary>
        [AvaloniaFact]
        public void QueriesFindCodeByTheFullNameTheyGive()
        {
            _ = m_Session.MainView; // the sample opened
            var proxy = GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy;
            IEnumerable<string> Names(string text)
            {
                CCQueryResult result = null;
                proxy.ExecuteQuery(text, "Solution", 1, -1, 100, true, GroupingMode.Default, r => result = r);
                GuiSession.WaitUntil(() => result != null, 30);
                Assert.Null(result.Errors);
                return result.Rows.Select(r => r.NodeProxy.Name).OrderBy(n => n);
            }
            Assert.Equal(new[] { "Circle", "Square" }, Names("from t in Types where t.DeriveFrom(\"sample.shapes.Shape\") select new { t, Depth = t.DepthOfDeriveFrom(\"sample.shapes.Shape\") }"));
            Assert.Equal(new[] { "main(String[])" }, Names("from m in Methods where m.CreateA(\"sample.shapes.Circle\") select m"));
            Assert.Equal(new[] { "Drawing" }, Names("from t in Types where t.IsUsing(\"sample.shapes.Circle\") select t"));
            List<string> items = null;
            proxy.GenerateCompletionItems("from t in Types where t.DeriveFrom(", 35, i => items = i);
            Assert.Contains("Types", items);
        }

        /// <summary>Search ▸ code search by name, then by each metric of each level: every query the search builds runs.</summary>
        [AvaloniaFact]
        public void CodeSearchFindsByNameAndBuildsARunnableQueryForEveryMetric()
        {
            OpenCodeQuest(); // a page without charts behind the dialog (the headless renderer draws no chart)
            var window = new GalveNo.GUI.CodeSearchWindow(m_Session.MainView);
            window.Show();
            var search = window.FindControl<CodeSearch>("codeSearch");
            search.PerformSearch("Circle");
            Assert.Contains("Circle(double)", WaitForRows(search).Select(r => r.NodeProxy.Name));

            var levels = search.FindControl<ComboBox>("LevelCombo");
            var metrics = search.FindControl<ComboBox>("MetricCombo");
            var queryBox = search.FindControl<CodeEditor>("QueryBox");
            var failed = new List<string>();
            var shown = new List<string>();
            for (int level = 0; level < levels.ItemCount; level++)
            {
                levels.SelectedIndex = level;
                for (int metric = 0; metric < metrics.ItemCount; metric++)
                {
                    metrics.SelectedIndex = metric;
                    Dispatcher.UIThread.RunJobs();
                    CCQueryResult result = null;
                    GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.ExecuteQuery(queryBox.Text, "Solution", 1, -1, 100, true, GroupingMode.Default, r => result = r);
                    GuiSession.WaitUntil(() => result != null, 30);
                    if (result.Errors != null)
                        failed.Add(level + "/" + ((ComboBoxItem)metrics.SelectedItem).Tag + ": " + result.Errors[0].Message + " in " + queryBox.Text);
                    else if (level + "/" + ((ComboBoxItem)metrics.SelectedItem).Tag is "1/Coupling" or "1/Size" or "2/Size")
                        shown.Add(level + "/" + ((ComboBoxItem)metrics.SelectedItem).Tag + ": " + string.Join(" ", result.Rows.Select(r => r.NodeProxy.Name + " " + r.NumberColumns[1])));
                }
            }
            // The field mutability query for each field kind and each mutability choice.
            levels.SelectedIndex = 5;
            metrics.SelectedItem = metrics.Items.OfType<ComboBoxItem>().First(i => (string)i.Tag == "Mutability");
            var fieldKinds = search.FindControl<ComboBox>("MutabilityFieldCombo");
            var mutability = search.FindControl<ComboBox>("MutabilityCombo");
            for (int kind = 0; kind < fieldKinds.ItemCount; kind++)
                for (int choice = 0; choice < mutability.ItemCount; choice++)
                {
                    (fieldKinds.SelectedIndex, mutability.SelectedIndex) = (kind, choice);
                    Dispatcher.UIThread.RunJobs();
                    CCQueryResult result = null;
                    GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.ExecuteQuery(queryBox.Text, "Solution", 1, -1, 100, true, GroupingMode.Default, r => result = r);
                    GuiSession.WaitUntil(() => result != null, 30);
                    if (result.Errors != null)
                        failed.Add("Mutability " + kind + "/" + choice + ": " + result.Errors[0].Message + " in " + queryBox.Text);
                }
            window.Close();
            Assert.Empty(failed);
            // The project's and the packages' own figures: src uses one project (using more than 0), its 19 lines are its packages'.
            Assert.Equal(new[] { "1/Coupling: src 1", "1/Size: src 19", "2/Size: sample.app 11 sample.shapes 8 __Violations 0" }, shown);
        }

        /// <summary>The result grid of a query pages, sorts a page by a column, groups by file and folder, and exports the result.</summary>
        [AvaloniaFact]
        public void TheResultGridPagesSortsGroupsAndExports()
        {
            var settings = m_Session.MainView.ConfigSettings.ProjectParserSettings;
            settings.RowsPerPage = 3;
            try
            {
                var query = OpenCodeQuest();
                query.SetQuery("from t in Application.Types select new { t, t.NbLinesOfCode }");
                var grid = query.GetVisualDescendants().OfType<QueryDataGrid>().First();
                var tree = grid.GetVisualDescendants().OfType<TreeDataGrid>().First();
                var pageText = grid.FindControl<TextBlock>("PaginationText");
                query.FindControl<Button>("ExecuteButton").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                GuiSession.WaitUntil(() => pageText.Text == "1/2", 30);
                var firstPage = Leaves(tree).Select(r => r.NodeProxy.Name).ToList();
                ((Button)grid.FindControl<StackPanel>("Pagination").Children[2]).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                GuiSession.WaitUntil(() => pageText.Text == "2/2", 30);
                // The two pages come from one order: each of the sample's four types shows once.
                var types = firstPage.Concat(Leaves(tree).Select(r => r.NodeProxy.Name)).ToList();
                Assert.Equal(4, types.Distinct().Count());
                Assert.Equal(4, types.Count);

                double[] SortPage()
                {
                    var source = tree.Source;
                    var header = (Control)source.Columns[1].Header;
                    header.RaiseEvent(new PointerPressedEventArgs(header, new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true), m_Session.Window, default, 0, new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed), KeyModifiers.None));
                    GuiSession.WaitUntil(() => tree.Source != source, 30);
                    return Leaves(tree).Select(r => r.NumberColumns[1]).ToArray();
                }
                var largest = SortPage();
                var smallest = SortPage();
                Assert.True(largest.Min() >= smallest.Max());

                grid.FindControl<ToggleButton>("FileCheck").IsChecked = true;
                grid.FindControl<ToggleButton>("FileCheck").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                Dispatcher.UIThread.RunJobs();
                Assert.True(grid.FindControl<ToggleButton>("FolderCheck").IsChecked == true && grid.FindControl<ToggleButton>("NamespaceCheck").IsChecked == false);
                Assert.Equal(largest.Length, Leaves(tree).Count());

                foreach (var item in ((MenuFlyout)grid.FindControl<Button>("CustomDropDown").Flyout).Items.OfType<MenuItem>())
                    item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                foreach (var ext in new[] { "csv", "html", "xml", "txt" })
                {
                    var file = System.IO.Path.Combine(m_Session.Dir, "QueryResult." + ext);
                    GuiSession.WaitUntil(() => System.IO.File.Exists(file), 30);
                    Assert.Contains("sample.shapes.Circle", System.IO.File.ReadAllText(file));
                }
            }
            finally
            {
                settings.RowsPerPage = 100;
            }
        }

        /// <summary>Settings ▸ Metrics: Save writes the query as edited into the project file (here the sample's quality gate, a one-value query as a trend metric is).</summary>
        [AvaloniaFact]
        public void SavingAMetricWritesTheEditedQuery()
        {
            var form = new GalveNo.GUI.Settings.MetricsForm(m_Session.MainView);
            var metric = m_Session.MainView.ConfigSettings.GetGateByName("Few issues");
            form.UpdateRule(metric, null);
            form.CodeQuery.SetQuery(metric.QueryString + "\n// edited");
            form.RuleSettings.GetLogicalDescendants().OfType<Button>().First(b => b.GetLogicalDescendants().OfType<TextBlock>().Any(t => t.Text == "Save")).RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            Assert.Contains("// edited", System.IO.File.ReadAllText(m_Session.ProjectFile));
            // Save test-runs the edited query: its result comes back before the next test sets up its UI thread.
            GuiSession.WaitUntil(() => !form.CodeQuery.FindControl<QueryDataGrid>("dataGrid").FindControl<Border>("SpinnerBorder").IsVisible, 30);
        }

        static IEnumerable<CCQueryRowResult> Leaves(TreeDataGrid tree) =>
            tree.Source.Items.Cast<CCQueryRowResult>().SelectMany(Flatten);

        static IEnumerable<CCQueryRowResult> Flatten(CCQueryRowResult row) =>
            row.IsParent ? row.Children.SelectMany(Flatten) : new[] { row };

        CodeQuery OpenCodeQuest()
        {
            m_Session.MainView.ShowCodeQuest();
            Dispatcher.UIThread.RunJobs();
            var query = m_Session.MainView.MainContentPanel.Child.GetVisualDescendants().OfType<CodeQuery>().First();
            WaitForTheFirstQuery(query);
            return query;
        }

        /// <summary>The page runs its first tab's query as it opens: its result is in before a test runs its own (the two come back in any order).</summary>
        internal static void WaitForTheFirstQuery(CodeQuery query) =>
            GuiSession.WaitUntil(() => !query.GetVisualDescendants().OfType<QueryDataGrid>().First().FindControl<Border>("SpinnerBorder").IsVisible, 30);

        static List<CCQueryRowResult> WaitForRows(Control page)
        {
            var grid = page.GetVisualDescendants().OfType<TreeDataGrid>().First();
            GuiSession.WaitUntil(() => grid.Source != null && grid.Source.Rows.Count > 0, 30);
            return Leaves(grid).ToList();
        }
    }
}
