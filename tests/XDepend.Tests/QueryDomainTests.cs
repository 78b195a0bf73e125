using System.Linq;
using Avalonia.Headless.XUnit;
using GalveNo.GUI.Components;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.CodeModelComparison;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Core.IssuesImpl;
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
            var compiled = CQLinqCompiler.Compile(query, codeBase, compare);
            Assert.True(!compiled.HasErrors, compiled.QueryCompiledError?.Errors.FirstOrDefault()?.Description);
            var result = CQLinqRunner.Execute(compiled.QueryCompiledSuccess, new QueryExecutionContext(codeBase) { JustMyCode = codeBase.Application, IssuesSet = issues });
            Assert.True(result.Status == QueryExecutionStatus.Success, result.Exception?.ToString());
            return result.SuccessResult;
        }

        [Fact]
        public void AnElementsIssuesComeFromTheSessionsIssuesSet()
        {
            var model = Engine2Tests.Model();
            var issues = new IssuesSetImpl(model, new DebtSettings());
            issues.AddRule(RuleIssues.FromResult(Run("// <Name>Big</Name>\nwarnif count > 0 from m in Methods where m.NbLinesOfCode > 10 select m", model), false, new DebtSettings()));

            var result = Run("from m in Methods where m.Issues().Any() select new { m, Debt = m.Issues().Sum(i => i.Debt.Value.TotalMinutes) }", model, null, issues);

            Assert.Equal("total()", ((IMethod)Assert.Single(result.Records)[0].m_UntypedValue).Name);
        }

        [Fact]
        public void DiffQueriesReadTheCompareContextWhenTheirRowsAreRead()
        {
            var older = Engine2Tests.Model();
            var newer = Engine2Tests.Model(withNegate: true);
            var compare = new CompareContext(older, newer);

            var added = Run("from m in Methods where m.WasAdded() select new { m }", newer, compare);
            var changed = Run("from t in Types where !t.IsGlobal && (t.WasAdded() || t.CodeWasChanged()) select new { t }", newer, compare);
            var removed = Run("from t in codeBase.OlderVersion().Application.Types where t.WasRemoved() select new { t }", newer, compare);

            Assert.Equal("negate()", ((IMethod)Assert.Single(added.Records)[0].m_UntypedValue).Name);
            Assert.Equal("Money", ((IType)Assert.Single(changed.Records)[0].m_UntypedValue).Name);
            Assert.Empty(removed.Records);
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

            var compiled = CQLinqCompiler.Compile(query.CodeEditor.Text, Engine2Tests.Model(), null);

            Assert.True(!compiled.HasErrors, compiled.QueryCompiledError?.Errors.FirstOrDefault()?.Description);
        }
    }
}
