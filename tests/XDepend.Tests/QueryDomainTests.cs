using System.IO;
using System.Linq;
using System.Threading;
using Avalonia.Headless.XUnit;
using GalveNo.GUI.Components;
using GalveNo.GUI.Model;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.CodeModelComparison;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Core.IssuesImpl;
using NDepend.Core.Results;
using NDepend.Path;
using NDepend.TechnicalDebt;
using Xunit;

namespace XDepend.Tests
{
    // The CQLinq forms the GUI's generated queries use on code elements (Issues(), WasAdded(),
    // CodeWasChanged(), codeBase.OlderVersion(), IsGlobal), run on Engine2Tests' hand-built model.
    public class QueryDomainTests
    {
        static IQueryExecutionSuccessResult Run(string query, ICodeBase codeBase, ICompareContext compare = null, NDepend.Issue.IIssuesSet issues = null)
        {
            // Compilation takes the compare context, so diff forms such as WasAdded() compile only
            // when one is given.
            var compiled = CQLinqCompiler.Compile(query, codeBase, compare);
            // The assertion messages carry the first compile error or the run's exception.
            Assert.True(!compiled.HasErrors, compiled.QueryCompiledError?.Errors.FirstOrDefault()?.Description);
            // JustMyCode is the whole application, so no element is filtered out.
            var result = CQLinqRunner.Execute(compiled.QueryCompiledSuccess, new QueryExecutionContext(codeBase) { JustMyCode = codeBase.Application, IssuesSet = issues });
            Assert.True(result.Status == QueryExecutionStatus.Success, result.Exception?.ToString());
            return result.SuccessResult;
        }

        [Fact]
        public void AnElementsIssuesComeFromTheSessionsIssuesSet()
        {
            var model = Engine2Tests.Model();
            var issues = new IssuesSetImpl(model, new DebtSettings());
            // The rule's issues go into the set before the query runs, because Issues() reads them
            // from the context's IssuesSet.
            issues.AddRule(RuleIssues.FromResult(Run("// <Name>Big</Name>\nwarnif count > 0 from m in Methods where m.NbLinesOfCode > 10 select m", model), false, new DebtSettings()));

            var result = Run("from m in Methods where m.Issues().Any() select new { m, Debt = m.Issues().Sum(i => i.Debt.Value.TotalMinutes) }", model, null, issues);

            // Only total() is expected to carry an issue of that rule in the hand-built model.
            Assert.Equal("total()", ((IMethod)Assert.Single(result.Records)[0].m_UntypedValue).Name);
        }

        [Fact]
        public void DiffQueriesReadTheCompareContextWhenTheirRowsAreRead()
        {
            var older = Engine2Tests.Model();
            // The newer model adds negate(), which makes it an added method and Money a changed
            // type.
            var newer = Engine2Tests.Model(withNegate: true);
            var compare = new CompareContext(older, newer);

            var added = Run("from m in Methods where m.WasAdded() select new { m }", newer, compare);
            var changed = Run("from t in Types where !t.IsGlobal && (t.WasAdded() || t.CodeWasChanged()) select new { t }", newer, compare);
            var removed = Run("from t in codeBase.OlderVersion().Application.Types where t.WasRemoved() select new { t }", newer, compare);
            ((NDepend.Core.CodeModelImpl.NodeBase)newer.Application.Methods.First(m => m.Name == "total()")).SetBooleanAttribute(NDepend.Core.CodeModelImpl.BooleanAttributes1.IsDeprecated);
            var obsolete = Run("from m in Methods where m.BecameObsolete() select new { m }", newer, compare);

            Assert.Equal("negate()", ((IMethod)Assert.Single(added.Records)[0].m_UntypedValue).Name);
            Assert.Equal("Money", ((IType)Assert.Single(changed.Records)[0].m_UntypedValue).Name);
            // Nothing is removed between the two models, so the query reading the older version
            // yields no rows.
            Assert.Empty(removed.Records);
            Assert.Equal("total()", ((IMethod)Assert.Single(obsolete.Records)[0].m_UntypedValue).Name);
        }
    }

    // The dashboard's diff and rule queries (DashboardQueryGenerator) on two analyses of the Java
    // sample, the second with a class added: the rows the diff forms (IsInNewerBuild(), AllDebtDiff(),
    // issue WasAdded(), EffortToDevelop(), rule IsViolated()/Issues()) give.
    public class CQLinqFormsTests
    {
        [Fact]
        public void DashboardDiffAndRuleQueriesRunOnTheSampleAgainstItsBaseline()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var sample = Path.Combine(ConsoleTests.Root, "tests/Samples/JavaSample");
            var project = Path.Combine(dir, "JavaSample.jdproj");
            File.Copy(Path.Combine(sample, "JavaSample.jdproj"), project);
            Directory.CreateDirectory(Path.Combine(dir, "src/sample/shapes"));
            foreach (var file in Directory.GetFiles(Path.Combine(sample, "src/sample/shapes")))
                File.Copy(file, Path.Combine(dir, "src/sample/shapes", Path.GetFileName(file)));
            Assert.Equal(0, ConsoleTests.Run(project).ExitCode);
            Thread.Sleep(1100); // results are named after the second they are written
            // Triangle has a field, so it is a new type that raises one new "Types with fields"
            // issue.
            File.AppendAllText(Path.Combine(dir, "src/sample/shapes/Circle.java"), "\nclass Triangle extends Shape { double side; double area() { return side * side / 2; } }\n");
            Assert.Equal(0, ConsoleTests.Run(project).ExitCode);

            // Result names follow the second of writing, so sorting by name puts the baseline at 0
            // and the newer analysis at 1.
            var results = Directory.GetFiles(Path.Combine(dir, "IxlaVelOut"), "*.jdar").OrderBy(f => f).Select(f => AnalysisResultStore.Load(f.ToAbsoluteFilePath())).ToList();
            var compare = new CompareContext(results[0], results[1]);
            NDepend.Core.ProjectImpl.ProjectHelper.TryLoadProjectFromFile(project.ToAbsoluteFilePath(), out var loaded, out _);
            var queries = NDepend.Core.API.Controller.FromProject(loaded).RootParent.AllQueriesRecursive.ToList();
            // The baseline runs first because its issue set is passed into the newer run.
            var older = QueriesRunner.Run(results[0], null, queries, new DebtSettings(), null);
            var newer = QueriesRunner.Run(results[1], compare, queries, new DebtSettings(), older.IssuesSet);
            // IssuesSetDiff pairs the newer issues with the baseline's issues through the same
            // compare context.
            var context = new QueryExecutionContext(results[1]) { JustMyCode = newer.JustMyCode, IssuesSet = newer.IssuesSet, IssuesSetDiff = new IssuesSetDiffImpl(newer.IssuesSet, older.IssuesSet, compare) };
            IQueryExecutionSuccessResult Run(string query)
            {
                var compiled = CQLinqCompiler.Compile(query, results[1], compare);
                Assert.True(!compiled.HasErrors, compiled.QueryCompiledError?.Errors.FirstOrDefault()?.Description);
                var result = CQLinqRunner.Execute(compiled.QueryCompiledSuccess, context);
                Assert.True(result.Status == QueryExecutionStatus.Success, result.Exception?.ToString());
                return result.SuccessResult;
            }
            // Cell requires exactly one record. A column name not in the result gives index -1,
            // which throws.
            object Cell(IQueryExecutionSuccessResult r, string column) => Assert.Single(r.Records)[r.ColumnsNames.ToList().IndexOf(column)].m_UntypedValue;

            var types = Run(DashboardQueryGenerator.GetTypesDiffQuery());
            var effort = Run(DashboardQueryGenerator.GetEffortDiffQuery());
            var rules = Run(DashboardQueryGenerator.GetQueryToMatchRulesViolated());

            Assert.Equal("Triangle", ((IType)Cell(types, "t")).Name);
            Assert.Equal("Types with fields", ((NDepend.Issue.IIssue)Assert.Single((System.Collections.Generic.IEnumerable<NDepend.Issue.IIssue>)Cell(types, "NewIssues"))).Rule.Name);
            Assert.True((double)Cell(effort, "EffortToDevelop_ManDay") > 0);
            // The rules query must list every issue of the newer run.
            Assert.Equal(newer.IssuesSet.AllIssuesCount, (uint)((System.Collections.Generic.IEnumerable<NDepend.Issue.IIssue>)Cell(rules, "Issues")).Count());
            // No rows come back, as the only rule with a new issue was already violated in the
            // baseline.
            Assert.Empty(Run(DashboardQueryGenerator.GetQueryToMatchRulesNewlyViolated()).Records);
            // The baseline's elements read the baseline's issues.
            Assert.Equal((int)older.IssuesSet.AllIssuesCount, Run("from t in codeBase.OlderVersion().Application.Types from i in t.AllIssues() select i").Records.Count);
            Directory.Delete(dir, true);
        }
    }

    public class CodeQuestQueryTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public CodeQuestQueryTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>Code Quest opens a tab on CodeQuery's default query and runs it: the text must compile.</summary>
        [AvaloniaFact]
        public void CodeQuestsDefaultQueryCompiles()
        {
            var query = new CodeQuery(m_Session.MainView);

            // The default text is compiled against the hand-built model with no compare context.
            var compiled = CQLinqCompiler.Compile(query.CodeEditor.Text, Engine2Tests.Model(), null);

            Assert.True(!compiled.HasErrors, compiled.QueryCompiledError?.Errors.FirstOrDefault()?.Description);
        }
    }
}
