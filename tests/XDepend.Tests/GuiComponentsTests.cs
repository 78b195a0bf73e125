using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using AvaloniaEdit;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.Helpers;
using Xunit;
using static XDepend.Tests.GuiMatrixCityTests;

namespace XDepend.Tests
{
    /// <summary>
    /// The desktop GUI's components on the Java sample analysed twice (an hour of debt an issue),
    /// the second time compared with the first: Square has lost its field (its issue is fixed) and its area() method, and a
    /// class Engine has come with fields and a method named against the naming rules added to the project, many lowercase
    /// fields, and a method with many parameters and variables.
    /// </summary>
    public class GuiComponentsTests : IClassFixture<GuiComponentsTests.ChangedProject>
    {
        public sealed class ChangedProject : IDisposable
        {
            public readonly GuiSession Session = new GuiSession();

            public ChangedProject()
            {
                static string Rule(string name, string query) => "<Query Active=\"True\"><![CDATA[// <Name>" + name + "</Name>\nwarnif count > 0 " + query + "]]></Query>";
                File.WriteAllText(Session.ProjectFile, File.ReadAllText(Session.ProjectFile)
                    .Replace("<BaselineInUISetting ProjectMode=\"DontCompare\"", "<BaselineInUISetting ProjectMode=\"CurrentProject\"").Replace("<DebtDefault>0<", "<DebtDefault>36000000000<")
                    .Replace("</Queries>", "<Group Name=\"Naming\">" + Rule("Fields naming issues", "from f in Application.Fields where !char.IsLower(f.SimpleName[0]) select f")
                        + Rule("Methods naming issues", "from m in Application.Methods where !m.IsConstructor && !char.IsLower(m.SimpleName[0]) select m") + "</Group></Queries>"));
                var square = Path.Combine(Session.Dir, "src/sample/shapes/Square.java");
                File.WriteAllText(square, File.ReadAllText(square).Replace("private double side;", "").Replace("this.side = side;", "").Replace("public double area()\n    {\n        return side * side;\n    }", ""));
                File.WriteAllText(Path.Combine(Session.Dir, "src/sample/shapes/Engine.java"), "package sample.shapes;\npublic class Engine\n{\n    public int Alpha;\n    public int Beta;\n    public int Gamma;\n"
                    + string.Concat(Enumerable.Range(0, 80).Select(i => "    private int f" + i + ";\n"))
                    + "    public int compute(int a, int b, int c, int d, int e, int f, int g)\n    {\n" + string.Concat(Enumerable.Range(1, 7).Select(i => "        int v" + i + " = a;\n"))
                    + "        return v1 + v2 + v3 + v4 + v5 + v6 + v7 + b + c + d + e + f + g;\n    }\n    public int Run()\n    {\n        return compute(1, 2, 3, 4, 5, 6, 7);\n    }\n}\n");
                Thread.Sleep(1100); // results are named after the second they are written
                Assert.Equal(0, ConsoleTests.Run(Session.ProjectFile).ExitCode);
            }

            public void Dispose() => Session.Dispose();
        }

        readonly GuiSession m_Session;

        public GuiComponentsTests(ChangedProject project)
        {
            m_Session = project.Session;
        }

        internal static int Id(string type)
        {
            int id = 0;
            CCApplication.GetInstance().PlatformProxy.GetCodeElementId("Code:T:sample.shapes." + type, node => id = node.Id);
            return id;
        }

        internal static void Press(Control control, KeyModifiers modifiers = KeyModifiers.None, int clickCount = 1)
        {
            var window = (Window)TopLevel.GetTopLevel(control);
            var point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window).Value;
            var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
            control.RaiseEvent(new PointerPressedEventArgs(control, new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true), window, point, 0, properties, modifiers, clickCount));
            Dispatcher.UIThread.RunJobs();
        }

        internal static string[] Leaves(Control grid)
        {
            var source = grid.GetVisualDescendants().OfType<TreeDataGrid>().First().Source;
            return source == null ? Array.Empty<string>() : source.Items.Cast<CCQueryRowResult>().SelectMany(Flatten).Select(r => r.NodeProxy.Name).ToArray();
        }

        static IEnumerable<CCQueryRowResult> Flatten(CCQueryRowResult row) =>
            row.IsParent ? row.Children.SelectMany(Flatten) : new[] { row };

        CodeInsight ShowInCodeInsight(string type)
        {
            m_Session.MainView.ShowInCodeInsight(Id(type));
            Drawn(m_Session.Window);
            var insight = Assert.IsType<CodeInsight>(m_Session.MainView.MainContentPanel.Child);
            GuiSession.WaitUntil(() => insight.FindControl<TextBlock>("NameTextBlock").Text == type, 30);
            return insight;
        }

        /// <summary>
        /// Code insight: the issues tab shows the selected element's own current, new and fixed
        /// issues (Engine's, then Square's only fixed one, then Engine's again); the source tab steps
        /// through Engine's issues and back; the namespace's and the project's cards count the new
        /// and fixed issues of the types in them.
        /// </summary>
        [AvaloniaFact]
        public void CodeInsightShowsTheElementsIssuesAndStepsThroughThem()
        {
            var insight = ShowInCodeInsight("Engine");
            Press(insight.FindControl<Border>("IssuesTab"));
            var issues = insight.GetVisualDescendants().OfType<IssuesSummary>().Single();
            GuiSession.WaitUntil(() => Leaves(issues.IssuesGrid).Length == 5 && Leaves(issues.newdataGrid).Length == 5, 30);
            ShowInCodeInsight("Square");
            GuiSession.WaitUntil(() => Leaves(issues.IssuesGrid).Length == 0 && Leaves(issues.newdataGrid).Length == 0 && Leaves(issues.fixeddataGrid).SequenceEqual(new[] { "Types with fields" }), 30);
            ShowInCodeInsight("Engine");
            GuiSession.WaitUntil(() => Leaves(issues.IssuesGrid).Length == 5 && Leaves(issues.fixeddataGrid).Length == 0, 30);

            Press(insight.FindControl<Border>("SourceTab"));
            var source = insight.GetVisualDescendants().OfType<SourceBrowser>().Single();
            var editor = source.FindControl<TextEditor>("SourceBrowserText");
            GuiSession.WaitUntil(() => editor.Text.Contains("class Engine") && source.FindControl<TextBlock>("Issues").Inlines.Count > 0, 30);
            var lines = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                Click(source.FindControl<Button>("Next"));
                lines.Add(editor.TextArea.Caret.Line);
            }
            Click(source.FindControl<Button>("Previous"));
            Assert.Equal(lines[1], editor.TextArea.Caret.Line);
            Assert.True(lines[1] < lines[2]);

            var proxy = CCApplication.GetInstance().PlatformProxy;
            foreach (var name in new[] { "sample.shapes", "src" })
            {
                GalveNo.API.CodeInsight.CodeInsightData card = null;
                proxy.GetCodeElementId(name, node => proxy.GetCodeInsightData(node.Id, data => card = data));
                Assert.Equal((5, 1), (card.NewIssues, card.FixedIssues));
            }
        }

        /// <summary>The dashboard shows the debt's rise (one issue fixed, five added) signed, in the fail colour, after a red up arrow, once however often it is filled.</summary>
        [AvaloniaFact]
        public void TheDashboardShowsTheDebtRiseWithItsArrow()
        {
            m_Session.MainView.ShowDashboard();
            Drawn(m_Session.Window);
            var debt = Assert.IsType<Dashboard>(m_Session.MainView.MainContentPanel.Child).Debt.Inlines;
            var rise = (Run)debt[^1];
            Assert.Equal(("+4h", ColorsManager.FailTag), (rise.Text, rise.Foreground));
            Assert.Same(BitmapManager.KOUp, ((Image)((InlineUIContainer)debt[^2]).Child).Source);
            // Shown again (a new analysis), the debt line is replaced, not added to.
            int count = debt.Count;
            Assert.IsType<Dashboard>(m_Session.MainView.MainContentPanel.Child).InitIssuesData(m_Session.MainView.DashboardData);
            Assert.Equal(count, debt.Count);
        }

        /// <summary>Code search by change at the field, namespace and project levels lists what changed at that level, and "any change" what changed, was added or removed at the type, method and field levels and at all of them,
        /// with its debt (a fall signed) and each under its own parents, with the Group By on or off.</summary>
        [AvaloniaFact]
        public void CodeSearchByChangeListsTheLevelsElements()
        {
            m_Session.MainView.ShowCodeSearch();
            Drawn(m_Session.Window);
            var search = m_Session.MainView.MainContentPanel.Child.GetVisualDescendants().OfType<CodeSearch>().First();
            foreach (var (level, change, kind, name) in new[] { ("Field", "WasAddedToggle", KindOfElement.Field, "Alpha"), ("Namespace", "ChangeCodeToggle", KindOfElement.Namespace, "sample.shapes"), ("Project", "ChangeCodeToggle", KindOfElement.Project, "src"),
                ("Type", "ChangeAllToggle", KindOfElement.Type, "Square"), ("Method", "ChangeAllToggle", KindOfElement.Method, "area()"), ("Field", "ChangeAllToggle", KindOfElement.Field, "side"),
                ("All", "ChangeAllToggle", (KindOfElement)(-1), "Alpha") })
            {
                var levels = search.FindControl<ComboBox>("LevelCombo");
                levels.SelectedItem = levels.Items.OfType<ComboBoxItem>().Single(i => (string)i.Tag == level);
                var metrics = search.FindControl<ComboBox>("MetricCombo");
                metrics.SelectedItem = metrics.Items.OfType<ComboBoxItem>().Single(i => (string)i.Tag == "Change");
                Drawn(search);
                var toggle = search.FindControl<ToggleButton>(change);
                toggle.IsChecked = true;
                Click(toggle);
                var grid = search.GetVisualDescendants().OfType<TreeDataGrid>().First();
                // The rows are kept as the wait sees them, since a query started by an earlier change may still report after;
                // the toggle is unchecked again so that the next level change starts no query by change.
                CCQueryRowResult[] rows = null;
                GuiSession.WaitUntil(() => (rows = grid.Source?.Items.Cast<CCQueryRowResult>().SelectMany(Flatten).ToArray())?.Any(r => r.NodeProxy.Name == name) == true, 30);
                Assert.All(rows, r => Assert.NotEqual(0, (long)(r.NodeProxy.KindOfNode & kind)));
                Assert.All(rows, r => Assert.Contains(r.StringColumns.Values, v => System.Text.RegularExpressions.Regex.IsMatch(v, @"^\d+(min|h|d)\b")));
                if (level == "All") // the project, package, type and field added or changed
                    Assert.Superset(new HashSet<string> { "src", "sample.shapes", "Engine", "Alpha" }, rows.Select(r => r.NodeProxy.Name).ToHashSet());
                if (level == "Type")
                    Assert.Contains("-1h", rows.Single(r => r.NodeProxy.Name == "Square").StringColumns.Values); // its issue fixed
                if (level == "Method")
                {
                    // The removed area() is under the Square of the changed constructor, with every Group By on, then Projects and Namespaces off.
                    string Shape(CCQueryRowResult row) => row.NodeProxy.Name + (row.IsParent ? "(" + string.Join(" ", row.Children.Select(Shape)) + ")" : "");
                    string Rows() => string.Join(" ", grid.Source.Items.Cast<CCQueryRowResult>().Select(Shape));
                    void Flip(string check) { var button = search.GetVisualDescendants().OfType<QueryDataGrid>().First().FindControl<ToggleButton>(check); button.IsChecked = !button.IsChecked; Click(button); }
                    const string types = "Engine(compute(int,int,int,int,int,int,int) Run()) Square(Square(double) area())";
                    Assert.Equal("src(sample(sample.shapes(" + types + ")))", Rows());
                    Flip("AssemblyCheck");
                    Flip("NamespaceCheck");
                    Assert.Equal(types, Rows());
                    Flip("AssemblyCheck");
                    Flip("NamespaceCheck");
                }
                toggle.IsChecked = false;
            }
        }

        /// <summary>
        /// Quality insights: the methods with many parameters and with many variables are pinned,
        /// stay pinned once the project is opened again, and are unpinned.
        /// </summary>
        [AvaloniaFact]
        public void QualityInsightsPinAndUnpinTheMethodsWithManyParametersAndVariables()
        {
            var sections = new[] { "MethodsWithManyParams", "MethodsWithManyVars" };
            QualityInsightSummary Show()
            {
                m_Session.MainView.ShowQualityInsights();
                Drawn(m_Session.Window);
                var page = Assert.IsType<QualityInsightSummary>(m_Session.MainView.MainContentPanel.Child);
                GuiSession.WaitUntil(() => sections.All(s => page.FindControl<TextBlock>(s + "Count2").Inlines.OfType<InlineUIContainer>().Any()), 30);
                return page;
            }
            void PressPins(QualityInsightSummary page)
            {
                foreach (var section in sections)
                    Press((Control)page.FindControl<TextBlock>(section + "Count2").Inlines.OfType<InlineUIContainer>().Last().Child);
            }
            bool Pinned(QualityInsightSummary page, string section) => page.FindControl<Border>(section + "Section2").Background is ISolidColorBrush { Color: var color } && color == Color.Parse("#8B3A3A");

            PressPins(Show());
            var mainView = m_Session.MainView;
            var loaded = mainView.DashboardData;
            mainView.LoadProject(m_Session.ProjectFile);
            GuiSession.WaitUntil(() => mainView.IsProjectLoaded && mainView.DashboardData != loaded && mainView.IsAllQueriesComputed);
            var page = Show();
            Assert.All(sections, s => Assert.True(Pinned(page, s)));
            PressPins(page);
            Assert.All(sections, s => Assert.False(Pinned(page, s)));
        }

        /// <summary>Coding skills rate the naming violations over the types, methods and fields: 4 violations over many fields are "Pretty good".</summary>
        [AvaloniaFact]
        public void CodingSkillsRateNamingOverTypesMethodsAndFields()
        {
            m_Session.MainView.ShowImplSkills();
            Drawn(m_Session.Window);
            var skills = Assert.IsType<CodingSkills>(m_Session.MainView.MainContentPanel.Child);
            string Text() => string.Concat(skills.CodeImplementationSummary.Inlines.OfType<Run>().Select(r => r.Text));
            GuiSession.WaitUntil(() => Text().Contains("Naming Conventions:"), 30);
            Assert.Contains("Naming Conventions: Pretty good", Text());
        }
    }

    /// <summary>
    /// This class and the two after it: components whose pointer handlers find their target by
    /// position (a hit test) or by what was drawn, on the Java sample, each in a window of its own:
    /// the headless renderer fails on some content (charts, the call graph's drawing) and then no
    /// longer hit-tests what that window shows next.
    /// </summary>
    public class GuiCallGraphPointerTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiCallGraphPointerTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>In the call graph first reached through "Focus on", a Ctrl selection of two cards takes effect when Ctrl is released.</summary>
        [AvaloniaFact]
        public void TheCallGraphTakesTheCtrlSelectionOnRelease()
        {
            var mainView = m_Session.MainView;
            mainView.FocusOnAllCalls(GuiComponentsTests.Id("Circle"));
            GuiSession.WaitUntil(() => mainView.MainContentPanel.Child is CallGraph);
            var graph = (CallGraph)mainView.MainContentPanel.Child;
            Border Card(string name) => graph.GetVisualDescendants().OfType<Border>().FirstOrDefault(b => (b.Tag as GraphNode)?.Name == name);
            GuiSession.WaitUntil(() => Card("Shape") != null);
            Assert.Null(Card("Square"));
            Drawn(graph);
            GuiComponentsTests.Press(Card("Circle"), KeyModifiers.Control);
            GuiComponentsTests.Press(Card("Shape"), KeyModifiers.Control);
            m_Session.Window.KeyRelease(Key.LeftCtrl, RawInputModifiers.None, PhysicalKey.ControlLeft, null);
            GuiSession.WaitUntil(() => Card("Square") != null, 30);
        }
    }

    public class GuiMatrixPointerTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiMatrixPointerTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>Once the dependency matrix is zoomed, a double click opens the cell under the pointer.</summary>
        [AvaloniaFact]
        public void TheZoomedMatrixOpensTheCellUnderThePointer()
        {
            Click(m_Session.Window.DSMMenu);
            GuiSession.WaitUntil(() => m_Session.MainView.MainContentPanel.Child is MatrixView);
            var view = (MatrixView)m_Session.MainView.MainContentPanel.Child;
            CCApplication.GetInstance().PlatformProxy.OpenVerticalNode(view.m_currentMatrix.VerticalHeader[0].Id);
            Drawn(view);
            var matrix = view.FindControl<MatrixControl>("matrix");
            var zoomFactor = view.FindControl<TextBlock>("ZoomFactor");
            var zoomIn = (Button)((Panel)zoomFactor.Parent).Children[((Panel)zoomFactor.Parent).Children.IndexOf(zoomFactor) + 1];
            for (int i = 0; i < 4; i++)
            {
                Click(zoomIn);
                var animation = System.Diagnostics.Stopwatch.StartNew(); // ten frames 15 ms apart
                GuiSession.WaitUntil(() => animation.ElapsedMilliseconds > 300);
                Drawn(view);
            }
            // 20 to 29 pixels: the middle of the cell of the __Violations row and the sample.app
            // column lies in the cell of the sample.shapes column as first drawn.
            Assert.Equal(29, matrix.CellSize);
            Assert.Equal(new[] { "__Violations", "sample.app", "sample.shapes" }, view.m_currentMatrix.HorizontalHeader.Select(h => h.Name));
            var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
            matrix.RaiseEvent(new PointerPressedEventArgs(matrix, new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true), matrix, new Point(matrix.CellSize * 1.5, matrix.CellSize * 0.5), 0, properties, KeyModifiers.None, 2));
            GuiSession.WaitUntil(() => view.m_currentMatrix.HorizontalHeader.Any(h => h.Name is "Drawing" or "Circle"));
            Assert.Contains("Drawing", view.m_currentMatrix.HorizontalHeader.Select(h => h.Name));
        }
    }

    public class GuiResultGridPointerTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiResultGridPointerTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>A double click on a rule's result row opens its source once (with no editor set, the box naming its file).</summary>
        [AvaloniaFact]
        public void DoubleClickingAResultRowOpensItsSourceOnce()
        {
            var window = m_Session.Window;
            m_Session.MainView.SelectRulesGroup("Design");
            Drawn(window);
            var rules = Assert.IsType<QueriesResult>(m_Session.MainView.MainContentPanel.Child);
            var tree = rules.QueriesSummary.QueriesTreeView;
            tree.SelectedItem = tree.GetLogicalDescendants().OfType<TreeViewItem>().First(i => (i.Tag as GalveNo.GUI.Settings.Query)?.Name == "Types with fields");
            GuiSession.WaitUntil(() => GuiComponentsTests.Leaves(rules.GetVisualDescendants().OfType<QueryDataGrid>().First()).Contains("Circle"), 30);
            Drawn(window);
            var row = rules.GetVisualDescendants().OfType<TreeDataGridRow>().Single(r => (r.DataContext as CCQueryRowResult)?.NodeProxy?.Name == "Circle");
            var cell = row.GetVisualDescendants().OfType<TreeDataGridCell>().First();
            GuiComponentsTests.Press(cell);
            GuiComponentsTests.Press(cell, clickCount: 2);

            var boxes = window.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().ToList();
            foreach (var box in boxes)
                ((IxlaVel.Windows.MessageBoxViewModel)box.DataContext).OkCommand();
            Assert.EndsWith("Circle.java", ((IxlaVel.Windows.MessageBoxViewModel)Assert.Single(boxes).DataContext).Message);
        }
    }
}
