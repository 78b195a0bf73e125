using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Issue;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using SkiaSharp;
using XDepend.Proxy;
using Xunit;

namespace XDepend.Tests
{
    // The desktop proxy over the data provider, on two analysis results of the Java sample that the
    // console wrote (one process an analysis): loading the project opens a session on the most
    // recent one and computes its issues; then the screens' requests.
    public class ProviderTests : IClassFixture<ProviderTests.Session>
    {
        public class Session : IProxyNotifications, IDisposable
        {
            public readonly string Dir = Directory.CreateTempSubdirectory().FullName;
            public readonly string ProjectFile;
            public readonly IPlatformProxy Proxy = PlatformManagerFactory.CreateInstance(Programminglanguage.Java);
            public readonly ManualResetEventSlim Opened = new ManualResetEventSlim(), IssuesReady = new ManualResetEventSlim();
            public SessionData SessionData;
            public DashboardData Dashboard;

            public Session() : this(dir => "<Name>Directory:" + Path.Combine(ConsoleTests.Root, "tests/Samples/JavaSample/src") + "</Name>", "", dir => { }) { }

            /// <summary>The project's Projects (from the session's folder) and other settings; an analysis, then one more after each change.</summary>
            protected Session(Func<string, string> projects, string settings, params Action<string>[] changes)
            {
                ProjectFile = Path.Combine(Dir, "Sample.jdproj");
                File.WriteAllText(ProjectFile, "<NDepend AppName=\"JavaSample\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir>" +
                    "<Projects>" + projects(Dir) + "</Projects><Dirs /><Excludes /><Queries>" +
                    "<Group Name=\"Size\"><Query Active=\"True\"><![CDATA[// <Name>Types with fields</Name>\nwarnif count > 0 from t in Types where t.NbFields > 0 select t]]></Query></Group></Queries>" + settings + "</NDepend>");
                Assert.Equal(0, ConsoleTests.Run(ProjectFile).ExitCode);
                foreach (var change in changes)
                {
                    change(Dir);
                    Thread.Sleep(1100); // results are named after the second they are written
                    Assert.Equal(0, ConsoleTests.Run(ProjectFile).ExitCode);
                }
                Proxy.Init(this, (license, language, programmingLanguage) => { });
                Proxy.LoadProject(ProjectFile);
                Assert.True(IssuesReady.Wait(TimeSpan.FromSeconds(60)), "IssuesComputed");
            }

            public void Dispose() => Directory.Delete(Dir, true);

            public void SessionOpened(SessionData sessionData) { SessionData = sessionData; Opened.Set(); }
            public void IssuesComputed(DashboardData dashboardData) { Dashboard = dashboardData; IssuesReady.Set(); }
            public void AllQueriesComputed() { }
            public void AnalysisProgress(int progress, string text) { }
            public void AnalysisLog(string category, string text) { }
            public void AnalysisReady(string projectPath, int exitcode) { }
            public MatrixData Matrix;
            public void MatrixCalculated(MatrixData matrixData) { Matrix = matrixData; }
            public void ProjectOpened(string settings) { }
            public void ProjectError(string error) { }
            public void QueryResultAvailable(string name, uint nbOccurences, QueryStatus queryStatus) { }
            public byte[] Treemap;
            public (int Step, int Total, int Node) TourStep;
            public readonly ManualResetEventSlim TourStepDrawn = new ManualResetEventSlim();
            public void TreemapCalculated(int id, byte[] treemapData, int currentStep, int totalSteps, int nodeId, int x, int y)
            {
                Treemap = treemapData;
                if (totalSteps > 0) { TourStep = (currentStep, totalSteps, nodeId); TourStepDrawn.Set(); }
            }
            public void UpdateGraphDependencies(GraphDependenciesData graphData) { }
            public bool IsBrowser() => false;

            public NodeBaseProxy Type(string name)
            {
                NodeBaseProxy found = null;
                Proxy.GetCodeElementId("Code:T:" + name, p => found = p);
                return found;
            }
        }

        readonly Session m_Session;

        public ProviderTests(Session session)
        {
            m_Session = session;
        }

        [Fact]
        public void LoadingTheProjectOpensTheSessionAndComputesItsIssues()
        {
            Assert.True(m_Session.Opened.IsSet);
            Assert.Equal(m_Session.ProjectFile, m_Session.SessionData.SettingsPath);
            Assert.Contains("Coding Skills", m_Session.SessionData.Settings);
            Assert.True(m_Session.Dashboard.DashboardSummary.NbTypes >= 4);
            Assert.Equal("JavaSample", m_Session.Dashboard.DashboardSummary.ProjectName);
            Assert.True(m_Session.Dashboard.DashboardIssues.Allissues > 0);
            Assert.Equal((0, 1, 0), (m_Session.Dashboard.DashboardRules.PassRules, m_Session.Dashboard.DashboardRules.WarnRules, m_Session.Dashboard.DashboardRules.CriticalRules));
        }

        [Fact]
        public void ExecuteQueryReturnsRows()
        {
            CCQueryResult result = null;
            var done = new ManualResetEventSlim();
            m_Session.Proxy.ExecuteQuery("from t in Types where t.Name == \"Circle\" || t.Name == \"Square\" select t", "", 0, 0, 100, true, GroupingMode.Default, r => { result = r; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal(new[] { "Circle", "Square" }, result.Rows.Select(r => r.NodeProxy.Name).OrderBy(n => n));
        }

        [Fact]
        public void CodeInsightAndDependenciesOfAType()
        {
            var square = m_Session.Type("sample.shapes.Square");
            CodeInsightData insight = null;
            m_Session.Proxy.GetCodeInsightData(square.Id, d => insight = d);
            Assert.Equal("Square", insight.NodeBaseProxy.Name);
            Assert.Equal("sample.shapes", insight.ParentNamespace.Name);

            List<NodeBaseProxy> used = null, usingMe = null;
            Dictionary<int, NodeBaseProxy> parents = null;
            m_Session.Proxy.GetNodeDependencies(square.Id, (u, um, p) => { used = u; usingMe = um; parents = p; });
            Assert.Contains(used, p => p.Name == "Shape");
            Assert.Contains(usingMe, p => p.Name == "Drawing");
            Assert.Contains(parents.Values, p => p.Name == "sample.app");
        }

        [Fact]
        public void TheSourceOfATypeAndTheLogOfTheAnalysis()
        {
            SourceFileDTO source = null;
            m_Session.Proxy.GetSourceFileData(m_Session.Type("sample.shapes.Circle").Id, s => source = s);
            Assert.EndsWith("Circle.java", source.FilePath);
            Assert.Contains("class Circle", source.Content.Split('\n')[source.Line - 1]);

            List<CLogEntry> logs = null;
            m_Session.Proxy.GetLogs(l => logs = l);
            Assert.Contains(logs, l => l.Kind == LogKind.Info && l.Message == "Parsing source files using PMD.");
        }

        [Fact]
        public void TheMatrixOpensAProjectAndShowsWhichNamespaceUsesWhich()
        {
            m_Session.Proxy.UpdateMatrix();
            var project = Assert.Single(m_Session.Matrix.RowsIds);
            m_Session.Proxy.OpenVerticalNode(project);

            var matrix = m_Session.Matrix;
            var names = matrix.VerticalHeader.Where(h => matrix.RowsIds.Contains(h.Id)).Select(h => h.Name).ToList();
            Assert.Contains("sample.app", names);
            // Bound headers: the columns open with the rows.
            Assert.Equal(names, matrix.HorizontalHeader.Where(h => matrix.ColumnsIds.Contains(h.Id)).Select(h => h.Name));
            int app = names.IndexOf("sample.app"), shapes = names.IndexOf("sample.shapes");
            // Cells are indexed [column, row].
            Assert.Equal(DependencyRelation.A_Uses_B, matrix.Data[shapes, app].Relation);
            Assert.True(matrix.Data[shapes, app].Weight > 0);
            Assert.Equal(DependencyRelation.B_Uses_A, matrix.Data[app, shapes].Relation);
            Assert.True(m_Session.Matrix.IsUndoItemAvailable);
        }

        [Fact]
        public void TheTreemapIsDrawnAndKnowsTheTypeUnderThePoint()
        {
            int id = 0;
            m_Session.Proxy.CreateTreemap(i => id = i);
            m_Session.Proxy.InitTreemap(id, -1, 300, 200, new GalveNo.API.Treemap.CityData());

            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, m_Session.Treemap.Take(4));
            CCMetricData pointed = null;
            m_Session.Proxy.GetMovedPointIntreemap(id, 150, 100, m => pointed = m);
            Assert.NotNull(pointed);

            // A shift-click asks for the dependencies of the type at its point: Circle is drawn highlighted with
            // the types it uses and that use it, not Square; the reset link's empty command clears them.
            var at = new Dictionary<string, (int X, int Y)>();
            for (int x = 5; x < 300; x += 10)
                for (int y = 5; y < 200; y += 10)
                    m_Session.Proxy.GetMovedPointIntreemap(id, x, y, m => at.TryAdd(m.NodeBaseProxy.Name, (x, y)));
            foreach (var command in new[] { new CityCommandsData { NodeCenterX = at["Circle"].X, NodeCenterY = at["Circle"].Y, HighLightDependencies = true }, new CityCommandsData() })
            {
                m_Session.Proxy.ModifyCity(id, 300, 200, new CityData(), command);
                using (var map = SKBitmap.Decode(m_Session.Treemap))
                    Assert.Equal(command.HighLightDependencies ? new[] { "Circle", "Drawing", "Shape" } : new string[0], at.Keys.Where(n => map.GetPixel(at[n].X, at[n].Y) == SKColors.Orange).Order());
            }

            // Coloured by % comment, Circle (no comment) is green; sized by # types using me, Drawing (used by none) is left out.
            m_Session.Proxy.DoUpdateTreemapColor(id, new CityData(), MetricApplied.PercentageComment, 300, 200, new List<int>());
            using (var map = SKBitmap.Decode(m_Session.Treemap))
                Assert.Equal(SKColor.FromHsl(120, 70, 60), map.GetPixel(at["Circle"].X, at["Circle"].Y));
            m_Session.Proxy.DoUpdateTreemapSize(id, MetricApplied.TypeCa, 300, 200, new CityData(), new List<int>());
            var sized = new HashSet<string>();
            for (int x = 5; x < 300; x += 10)
                for (int y = 5; y < 200; y += 10)
                    m_Session.Proxy.GetMovedPointIntreemap(id, x, y, m => sized.Add(m.NodeBaseProxy.Name));
            Assert.Equal(new[] { "Circle", "Shape", "Square" }, sized.Order());

            // The tour of the biggest types starts at the biggest.
            m_Session.Proxy.StartTour(id, 300, 200, new GalveNo.API.Treemap.CityData(), null, GalveNo.API.Treemap.ZenithMetric.Biggest, GalveNo.API.Treemap.ZenithScope.Top10);
            Assert.True(m_Session.TourStepDrawn.Wait(TimeSpan.FromSeconds(30)));
            m_Session.Proxy.PauseTour(id);
            Assert.Equal(1, m_Session.TourStep.Step);
            Assert.True(m_Session.TourStep.Total >= 4);
            Assert.Equal(m_Session.Type("sample.app.Drawing").Id, m_Session.TourStep.Node);
        }

        [Fact]
        public void GetMetricsDescribesEachMetricItSends()
        {
            CCMetricData data = null;
            m_Session.Proxy.GetMetrics(m_Session.Type("sample.shapes.Circle").Id, d => data = d);
            var sent = data.ImplementationData.Concat(data.DesignData).Concat(data.IssuesData).Concat(data.CoverageData).Select(m => m.Key);
            Assert.Equal(sent.OrderBy(k => k), data.MetricDescriptions.Keys.OrderBy(k => k));
        }

        [Fact]
        public void CompareAnalysesOpensTheNewerWithTheOlderAsBaseline()
        {
            var results = Directory.GetFiles(Path.Combine(m_Session.Dir, "out"), "*.jdar").OrderBy(f => f).ToList();
            Assert.Equal(2, results.Count);
            m_Session.Opened.Reset();
            m_Session.IssuesReady.Reset();
            // In the dashboard's order: the current one, then the baseline clicked.
            m_Session.Proxy.CompareAnalyses(m_Session.ProjectFile, results[1], m_Session.ProjectFile, results[0]);
            Assert.True(m_Session.IssuesReady.Wait(TimeSpan.FromSeconds(60)));
            var summary = m_Session.Dashboard.DashboardSummary;
            Assert.True(summary.IsComparing);
            Assert.Equal(summary.NbTypes, summary.OldNbTypes);
            Assert.Equal(summary.NbThirdParty, summary.OldNbThirdParty);
            Assert.Equal(0, summary.AddedTypes + summary.RemovedTypes);
        }
    }

    // The screens' figures through the desktop proxy, on a small Java project made for them: p holds
    // the cycle A -> B -> C -> A, A's long method and C's call to Math, p.sub the routes S -> X -> Y -> Z
    // and S -> Y. Code To Analyze lists its folder twice (absolute and relative, as the GUI stores it), the
    // default debt is one hour, and it is analysed three times the same day, a type added each time (the
    // last with a field).
    public class ProviderScreensTests : IClassFixture<ProviderScreensTests.Figures>
    {
        public sealed class Figures : ProviderTests.Session
        {
            public Figures() : base(Sources, "<ProjectDebtSettings><DebtSettings><DebtDefault>36000000000</DebtDefault><EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode>175</EstimatedNumberOfManDayToDevelop1000LogicalLinesOfCode></DebtSettings></ProjectDebtSettings>",
                dir => Write(dir, "p/sub/V", "", ""), dir => Write(dir, "p/sub/W", "int w;", "")) { }

            static string Sources(string dir)
            {
                string Body(int n) => string.Concat(Enumerable.Range(0, n).Select(i => $"s += s * {i} + x; if (s > {i}) {{ s -= {i}; }} else {{ s ^= {i}; }}\n"));
                Write(dir, "p/A", "B b;", "public int run(int x) { int s = 0;\n" + Body(40) + "return s + b.go(); }");
                Write(dir, "p/B", "C c;", "public int go() { int s = 0, x = 1;\n" + Body(30) + "return s + c.hop(); }");
                Write(dir, "p/C", "A a;", "public int hop() { return a == null ? 0 : Math.abs(1); }");
                Write(dir, "p/sub/S", "X x; Y y;", "public int start() { return x.one() + y.two(); }");
                Write(dir, "p/sub/X", "Y y;", "public int one() { return y.two(); }");
                Write(dir, "p/sub/Y", "Z z;", "public int two() { return z.three(); }");
                Write(dir, "p/sub/Z", "", "public int three() { return 3; } public int four() { return 4; }");
                return "<Name>Directory:src</Name><Name>Directory:" + Path.Combine(dir, "src") + "</Name>";
            }

            static void Write(string dir, string type, string fields, string methods)
            {
                var file = Path.Combine(dir, "src", type + ".java");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "package " + Path.GetDirectoryName(type).Replace('/', '.') + ";\npublic class " + Path.GetFileName(type) + " {\n" + fields + "\n" + methods + "\n}\n");
            }
        }

        readonly Figures m_Session;

        public ProviderScreensTests(Figures session)
        {
            m_Session = session;
        }

        T Get<T>(Action<Action<T>> call)
        {
            T result = default;
            call(r => result = r);
            return result;
        }

        [Fact]
        public void TheCodeTreeShowsTheSubPackageBelowItsParent()
        {
            var tree = Get<CodeTreeData>(m_Session.Proxy.GetCodeTreeInitialData);
            var p = Assert.Single(tree.Childs[Assert.Single(tree.Parents).Id]);
            Assert.Equal("p.sub", Assert.Single(tree.Childs[p.Id]).Name);
        }

        /// <summary>
        /// The dependencies of A label its longer cycle; S reaches Z in two steps (through Y) although
        /// the walk first meets it through X; All Paths from S to Z answers once with both paths up to
        /// Z; a saved graph with a field reopens with it.
        /// </summary>
        [Fact]
        public void CallGraphCyclesLevelsPathsAndSavedGraph()
        {
            var a = Get<NodeDependenciesResult>(r => m_Session.Proxy.GetFullNodeDependencies(m_Session.Type("p.A").Id, r));
            Assert.Equal(new[] { "B", "C" }, a.IndirectCycles.Select(n => n.Name).OrderBy(n => n));
            var s = m_Session.Type("p.sub.S");
            var used = Get<NodeDependenciesResult>(r => m_Session.Proxy.GetFullNodeDependencies(s.Id, r)).UsedDistances;
            Assert.Equal(2, used[m_Session.Type("p.sub.Z")]);

            var paths = new List<List<int>>();
            m_Session.Proxy.GetAllDependenciesPaths(s.Id, m_Session.Type("p.sub.Z").Id, paths.Add);
            Assert.Equal(new[] { "p.sub.S", "p.sub.X", "p.sub.Y", "p.sub.Z" }.Select(t => m_Session.Type(t).Id).OrderBy(i => i), Assert.Single(paths).OrderBy(i => i));

            var field = Get<NodeBaseProxy>(r => m_Session.Proxy.GetCodeElementId("p.sub.S.x", r));
            List<string> names = null;
            m_Session.Proxy.GetGraphStateDataWithFullNames(new List<int> { field.Id }, new List<int>(), new List<int>(), (n, added, appended) => names = n);
            List<int> reopened = null;
            m_Session.Proxy.GetGraphStateData(names, new List<string>(), new List<string>(), (n, added, appended) => reopened = n);
            Assert.Equal(new[] { field.Id }, reopened);
        }

        /// <summary>Code Quest: the summary lists the top projects, namespaces and types; nothing is offered to complete inside a string.</summary>
        [Fact]
        public void CodeQuestSummaryListsTheTopsAndNoCompletionInAString()
        {
            CCQueryResult result = null;
            var done = new ManualResetEventSlim();
            m_Session.Proxy.ExecuteQuery("from m in Methods where m.ParentNamespace.Name == \"p.sub\" select m", "", 0, 0, 100, true, GroupingMode.Default, r => { result = r; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            var statistics = result.ResultStatistics;
            Assert.Equal(5, statistics.TopProjects["src"]);
            Assert.Equal(5, statistics.TopNamespaces["p.sub"]);
            Assert.Equal(2, statistics.TopTypes["Z"]);
            var query = "from t in Types where t.FullName == \"";
            Assert.Empty(Get<List<string>>(r => m_Session.Proxy.GenerateCompletionItems(query, query.Length, r)));
        }

        /// <summary>The worst methods and types come first; the project's chart counts each of its types once; the solution's maintainability is its only project's (Math's method is not counted).</summary>
        [Fact]
        public void CodeInsightListsTheLeastMaintainableFirstAndChartsTypes()
        {
            var project = Get<CodeTreeData>(m_Session.Proxy.GetCodeTreeInitialData).Parents.Single();
            var insight = Get<CodeInsightData>(r => m_Session.Proxy.GetCodeInsightData(project.Id, r));
            Assert.Equal(new[] { "run(int)", "go()" }, insight.HardlyMaintainableMethods.Select(m => m.Name));
            Assert.Equal(new[] { "A", "B" }, insight.MostComplexTypes.Select(t => t.Name));
            Assert.Equal(insight.NbTypes, insight.M1 + insight.M2 + insight.M3 + insight.M4 + insight.M5);
            Assert.Equal(insight.MaintainabilityIndex, Get<CodeInsightData>(r => m_Session.Proxy.GetCodeInsightData(-1, r)).MaintainabilityIndex);
        }

        /// <summary>
        /// One project (its folder is listed twice) with two namespaces; the maintainability Code
        /// Insight shows for the solution; the debt of its seven issues at one hour each, in the
        /// dashboard and in the trend metrics; the effort to develop its 80 lines (175 man-days a 1000)
        /// is 112h, so the debt ratio is 6.25%, B, and A costs the debt above 5% of it, 7h - 5.6h; compared with the
        /// second analysis, the debt diff is a rise of 1h and the baseline's trend metrics are that
        /// analysis's, not the day's first; compared with an analysis with the same comment, the
        /// baseline's comment % is the same.
        /// </summary>
        [Fact]
        public void TheDashboardCountsDebtAndComparesWithTheBaseline()
        {
            var summary = m_Session.Dashboard.DashboardSummary;
            Assert.Equal((1, 2), (summary.NbProjects, summary.NbNamespaces));
            Assert.Equal(Get<CodeInsightData>(r => m_Session.Proxy.GetCodeInsightData(-1, r)).MaintainabilityIndex, summary.MaintainabilityIndex);
            Assert.Equal("7h", m_Session.Dashboard.DashboardIssues.Debt);
            Assert.Equal((summary.Loc * 175 / 1000.0, "A", "1h 24min"), (summary.Effort, m_Session.Dashboard.DashboardIssues.DebtBetterRating, m_Session.Dashboard.DashboardIssues.CostToReachBetterRating));

            var results = Directory.GetFiles(Path.Combine(m_Session.Dir, "out"), "*.jdar").OrderBy(f => f).ToList();
            m_Session.IssuesReady.Reset();
            m_Session.Proxy.CompareAnalyses(m_Session.ProjectFile, results[2], m_Session.ProjectFile, results[1]);
            Assert.True(m_Session.IssuesReady.Wait(TimeSpan.FromSeconds(60)));
            GalveNo.CodeModel.TrendMetricsData current = null, baseline = null;
            m_Session.Proxy.GetMetricsData((all, c, b) => (current, baseline) = (c, b));
            Assert.Equal("+1h", m_Session.Dashboard.DashboardIssues.DebtDiff);
            Assert.Equal(7, current.MetricsValues["Debt (man-hours)"]);
            Assert.Equal(current.MetricsValues["# Types"] - 1, baseline.MetricsValues["# Types"]);

            // Two analyses with the same comment: the baseline's comment % is its own, the same.
            var w = Path.Combine(m_Session.Dir, "src/p/sub/W.java");
            File.WriteAllText(w, File.ReadAllText(w).Replace("int w;", "// w\nint w;"));
            for (int i = 0; i < 2; i++)
            {
                Thread.Sleep(1100); // results are named after the second they are written
                Assert.Equal(0, ConsoleTests.Run(m_Session.ProjectFile).ExitCode);
            }
            results = Directory.GetFiles(Path.Combine(m_Session.Dir, "out"), "*.jdar").OrderBy(f => f).ToList();
            m_Session.IssuesReady.Reset();
            m_Session.Proxy.CompareAnalyses(m_Session.ProjectFile, results[4], m_Session.ProjectFile, results[3]);
            Assert.True(m_Session.IssuesReady.Wait(TimeSpan.FromSeconds(60)));
            summary = m_Session.Dashboard.DashboardSummary;
            Assert.Equal((true, summary.CommentPercent), (summary.CommentPercent > 0, summary.OldCommentPercent));
        }
    }
}
