using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.Threading;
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

        /// <summary>G8: Views ▸ Code Quest, a CQLinq query typed in the editor, Execute: the grid shows the types matched.</summary>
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

        /// <summary>G10: Search ▸ code search by name, then by each metric of each level: every query the search builds runs.</summary>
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
                }
            }
            window.Close();
            Assert.Empty(failed);
        }

        CodeQuery OpenCodeQuest()
        {
            m_Session.MainView.ShowCodeQuest();
            Dispatcher.UIThread.RunJobs();
            return m_Session.MainView.MainContentPanel.Child.GetVisualDescendants().OfType<CodeQuery>().First();
        }

        static List<CCQueryRowResult> WaitForRows(Control page)
        {
            var grid = page.GetVisualDescendants().OfType<TreeDataGrid>().First();
            GuiSession.WaitUntil(() => grid.Source != null && grid.Source.Rows.Count > 0, 30);
            return grid.Source.Items.Cast<CCQueryRowResult>().ToList();
        }
    }
}
