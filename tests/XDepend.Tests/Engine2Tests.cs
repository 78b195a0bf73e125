using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using GalroRix.CodeStructureContainer.JavaProvider;
using GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider;
using NDepend.AnalysisImpl;
using NDepend.Attributes;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Core.CodeQueryImpl.InternalAPI.Edition;
using NDepend.Core.CodeQueryImpl.TopLevelImpl;
using NDepend.Issue;
using NDepend.UI.Base.KernelInterface;
using NDepend.UI.Top.KernelImpl;
using NDepend.Core.ProjectImpl;
using NDepend.Data.Providers;
using NDepend.Path;
using NDepend.UI.Base.KernelInterface.Load;
using NDepend.UI.Top.Startup.Standalone;
using Xunit;

namespace XDepend.Tests
{
    // The engine's second part on a tiny hand-built Java model: CQLinq compiled and run with Roslyn,
    // a project analysed in process (rules, issues, stored result, trend metrics, report), and the
    // stored result loaded back into a kernel session.
    public class Engine2Tests
    {
        /// <summary>A platform that returns a model built by hand: Order (total, 12 lines) and Money (add, 3 lines).</summary>
        sealed class HandBuiltPlatform : IPlatformAnalysis
        {
            internal bool WithNegate;

            public PlatformAnalysisOutput Go(PlatformAnalysisInput input)
            {
                JavaProviderImpl.s_pIn = input;
                var project = new NodeAssemblyAnalyzed(input.OutputFolder.ToString());
                var order = new NodeTypeAnalyzed("shop.Order", "");
                var money = new NodeTypeAnalyzed("shop.Money", "");
                order.SetAssemblyParent(project);
                money.SetAssemblyParent(project);
                var total = order.AddMethod("shop.Order.total()", "total()");
                var add = money.AddMethod("shop.Money.add(shop.Money)", "add(Money)");
                total.SetNbLinesOfCode(12);
                add.SetNbLinesOfCode(3);
                total.AddNodeThatIUse(add);
                if (WithNegate) money.AddMethod("shop.Money.negate()", "negate()");
                project.GetClassFromDiagnostics().AddIssue("/src/shop/Order.java", 7, "UnusedLocal", "shop", "Order", "total", 2, "Avoid unused locals", "PMD", "bestpractices");
                project.secondPass();
                return new PlatformAnalysisOutput(new List<NodeProjectForAnalysis> { project }, new Dictionary<CodeRuleAttribute, NodeBase>(), 0, false);
            }

            public PlatformIncrementalAnalysisResultCode GoIncremental(PlatformIncrementalAnalysisInput input, out PlatformIncrementalAnalysisOutput output) =>
                throw new NotSupportedException();
        }

        internal static NodeApplication Model(bool withNegate = false)
        {
            var input = new PlatformAnalysisInput(new string[0], new List<IAbsoluteDirectoryPath>(), Directory.CreateTempSubdirectory().FullName.ToAbsoluteDirectoryPath(), new AnalysisLogger());
            return new NodeApplication(new HandBuiltPlatform { WithNegate = withNegate }.Go(input), input.IdGenerator);
        }

        static IQueryExecutionSuccessResult Run(string query, ICodeBase codeBase)
        {
            var compiled = CQLinqCompiler.Compile(query, codeBase, null);
            Assert.False(compiled.HasErrors);
            var result = CQLinqRunner.Execute(compiled.QueryCompiledSuccess, new QueryExecutionContext(codeBase) { JustMyCode = codeBase.Application });
            Assert.True(result.Status == QueryExecutionStatus.Success, result.Exception?.ToString());
            return result.SuccessResult;
        }

        [Fact]
        public void QueryCompilesAndReturnsItsRows()
        {
            var result = Run("// <Name>Methods by size</Name>\nfrom m in Methods where m.NbLinesOfCode > 5 select new { m, m.NbLinesOfCode }", Model());

            Assert.Equal(new[] { "m", "NbLinesOfCode" }, result.ColumnsNames);
            var row = Assert.Single(result.Records);
            Assert.Equal("total()", ((IMethod)row[0].m_UntypedValue).Name);
            Assert.Equal(RecordCellType.Method, row[0].m_RecordCellType);
            Assert.Equal(12u, (uint?)row[1].m_UntypedValue);
            Assert.Equal(RecordCellType.Method, result.KindOfMatch);
            // Imported issues are cells of their own kind, not fields.
            Assert.Equal(RecordCellType.ImportedIssue, Run("from issue in ImportedIssues select new { issue, issue.ToolName }", Model()).KindOfMatch);
        }

        [Fact]
        public void TopLevelLetsAndSelectGiveAScalar()
        {
            var result = Run("let big = Methods.Where(m => m.NbLinesOfCode > 5)\nlet all = Methods\nselect 100.0 * big.Count() / all.Count()", Model());

            Assert.True(result.IsSingleScalarResult);
            Assert.Equal(50.0, result.SingleScalarValue);
        }

        [Fact]
        public void CompileErrorCarriesItsLine()
        {
            var query = "let x = 1\nfrom t in Types\nwhere t.NoSuchMember > 1\nselect t";
            var compiled = CQLinqCompiler.Compile(query, Model(), null);

            Assert.True(compiled.HasErrors);
            var error = compiled.QueryCompiledError.Errors.First();
            Assert.Contains("NoSuchMember", error.Description);
            Assert.Equal(query.IndexOf("NoSuchMember"), error.SubStringStartPos);
        }

        [Fact]
        public void AnalysisStoresTheResultAndTheLoaderOpensASessionOnIt()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(dir, "shop.rdproj");
            File.WriteAllText(file,
                "<NDepend AppName=\"Shop\" Platform=\"Java\"><OutputDir KeepXmlFiles=\"False\">./out</OutputDir><Projects><Name>Directory:" + dir + "</Name></Projects>" +
                "<Queries><Group Name=\"Size\"><Query Active=\"True\"><![CDATA[// <Name>Avoid big methods</Name>\n" +
                "warnif count > 0 from m in Methods where m.NbLinesOfCode > 10 select new { m, Debt = ((int)m.NbLinesOfCode.Value * 2).ToMinutes().ToDebt() }]]></Query>" +
                "<Query Active=\"True\"><![CDATA[// <QualityGate Name=\"Few issues\" Unit=\"issues\" />\nfailif value > 5 issues\nIssues.Count()]]></Query></Group></Queries></NDepend>");
            // .rdproj: no real platform is registered for it, so the hand-built one replaces none.
            InProcessAnalysis.RegisterPlatform(".rdproj", new HandBuiltPlatform());

            var logger = new AnalysisLogger();
            var log = new List<string>();
            logger.OnLog += (category, message) => log.Add(message);
            int exit = new InProcessAnalysis().Analyze(file.ToAbsoluteFilePath(), logger, out var resultRef);

            Assert.True(exit == InProcessAnalysis.ExitSuccess, string.Join("\n", log));
            Assert.EndsWith(".cdar", resultRef.AnalysisResultFilePath.ToString());
            Assert.True(File.Exists(Path.Combine(dir, "out", "IxlaVelReport.html")));
            var trend = MetricsProvider.LoadMetricsFromFolder(Path.Combine(dir, "out", "TrendMetrics")).Single();
            Assert.Equal(1, trend.MetricsValues["# Issues"]);
            Assert.Equal(0.4, trend.MetricsValues["Debt (man-hours)"], 3);
            Assert.Equal(1, trend.MetricsValues["# Quality Gates"]);
            Assert.Equal(0, trend.MetricsValues["# Quality Gates Fail"]);

            var kernel = new EntryPointStandalone().InitKernel(new string[0], new StandaloneStartupContext(new InProcessAnalysis(), null));
            var opened = new ManualResetEventSlim();
            kernel.App.Events.OnSessionOpened += opened.Set;
            kernel.App.Loader.Load(new LoadingActionCollection { new LoadingAction_LoadAnalysisResult(AnalysisMode.Standalone, resultRef) });

            Assert.True(opened.Wait(TimeSpan.FromSeconds(30)));
            var codeBase = kernel.Session.State.CurrentAnalysisProperties.NodeApplication;
            Assert.Equal(new[] { "add(Money)", "total()" }, codeBase.Methods.Select(m => m.Name).OrderBy(n => n));
            var total = codeBase.Methods.Single(m => m.Name == "total()");
            Assert.Equal("add(Money)", total.MethodsCalled.Single().Name);
            Assert.Equal("Shop", kernel.GetCurrentProject().Properties.Name);
            var imported = Assert.Single(codeBase.ImportedIssues);
            Assert.Equal("PMD", imported.ToolName);
            Assert.Equal(7, imported.BeginLine);
            Assert.Same(total, imported.RelatedMethod);

            // As the data provider does on OnSessionOpened: run the session's queries in the background.
            var computer = QueryManagerInternalAPI.CreateAsyncQueryComputer(new QueryEditionContext(kernel, null), new QueryExecutionSuperficialResultCache(), () => true);
            var done = new ManualResetEventSlim();
            IIssuesSet issues = null;
            var violations = new Dictionary<string, int>();
            computer.OnIssuesComputed += (set, diff) => issues = set;
            computer.OnQuerySuperficialResultComputed += (name, r) => violations[name] = r.NbViolations;
            computer.OnAllQueriesComputed += done.Set;
            computer.CompileAndRunAllQueries(Kernel.m_GlobalQueriesController);

            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal("total()", issues.AllIssues.Single().CodeElement.Name);
            Assert.Equal(1, violations.Single(v => v.Key.Contains("<Name>Avoid big methods</Name>")).Value);
            Assert.Equal(AppStatus.Analysed, kernel.App.Status);
        }

        [Fact]
        public void CompletionOffersTheMembersAfterADotAndTheDomainsOtherwise()
        {
            var manager = new QueryManagerImpl();

            var members = manager.GenerateCompletionItems("from t in Types where t.NbLi", 28);
            var domains = manager.GenerateCompletionItems("from t in Ty", 12);

            Assert.Contains(members, i => i.Text == "NbLinesOfCode" && i.Kind == KindOfCompletionItem.Property);
            Assert.Equal("Types", Assert.Single(domains).Text);
        }

        [Fact]
        public void ASecondResultIsComparedWithTheFirstByFullName()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(dir, "shop.cdproj");
            string queries = "<Queries><Group Name=\"All\"><Query Active=\"True\"><![CDATA[// <Name>Every method</Name>\nwarnif count > 0 from m in Methods select m]]></Query></Group></Queries>";
            File.WriteAllText(file, "<NDepend AppName=\"Shop\"><OutputDir>./out</OutputDir>" + queries + "</NDepend>");
            ProjectHelper.TryLoadProjectFromFile(file.ToAbsoluteFilePath(), out var project, out _);
            project.BaselineInUI.ProjectMode = NDepend.Project.BaselineProjectMode.CurrentProject;
            var older = Model();
            var newer = Model(withNegate: true);
            // total()'s expression is edited (same lines and complexity), add() only in its layout and comment.
            string source = Path.Combine(dir, "Shop.java");
            foreach (var model in new[] { older, newer })
                foreach (var (method, line) in new[] { ("total()", 1u), ("add(Money)", 4u) })
                    ((NodeBase)model.Methods.Single(m => m.Name == method)).AddSourceFileDecl(new NDepend.Helpers.SourceCode.PositionInSourceFile(new NDepend.Helpers.SourceCode.SourceFile(source.ToAbsoluteFilePath(), Mono.Cecil.Cil.DocumentLanguage.Cpp, null), line, line + 2));
            File.WriteAllText(source, "int total(int a) {\n  return a + 1;\n}\nint add(int a) {\n  return a; // sum\n}\n");
            InProcessAnalysis.Store(project, older, new DateTime(2026, 1, 1), out _);
            File.WriteAllText(source, "int total(int a) {\n  return a * 2;\n}\nint add(int a) {\n  return  a;   /* the sum */\n}\n");
            InProcessAnalysis.Store(project, newer, new DateTime(2026, 1, 2), out var newerRef);

            var kernel = new EntryPointStandalone().InitKernel(new string[0], new StandaloneStartupContext(new InProcessAnalysis(), null));
            var opened = new ManualResetEventSlim();
            kernel.App.Events.OnSessionOpened += opened.Set;
            kernel.App.Loader.Load(new LoadingActionCollection { new LoadingAction_LoadAnalysisResult(AnalysisMode.Standalone, newerRef) });

            Assert.True(opened.Wait(TimeSpan.FromSeconds(30)));
            var state = kernel.Session.State;
            var compare = state.CompareContext;
            var types = state.CurrentAnalysisProperties.NodeApplication.Types.ToList();
            Assert.True(compare.WasAdded(state.CurrentAnalysisProperties.NodeApplication.Methods.Single(m => m.Name == "negate()")));
            Assert.True(compare.WasChanged(types.Single(t => t.Name == "Money")));
            Assert.True(compare.WasChanged(types.Single(t => t.Name == "Order")));
            Assert.False(compare.WasChanged(state.CurrentAnalysisProperties.NodeApplication.Methods.Single(m => m.Name == "add(Money)")));
            // The package shop and its container shop are matched each with its own.
            Assert.IsType<NodePackageContainer>(compare.OlderVersion(((NodeBase)types[0]).m_Parent.m_Parent));
            Assert.Equal(new DateTime(2026, 1, 1), state.OlderAnalysisProperties.AnalysisResult.AnalysisResultRef.Date);
            // Compared the other way round, Money only lost negate(): it and its package are changed.
            var reversed = new NDepend.Core.CodeModelComparison.CompareContext(newer, older);
            var money = older.Types.Single(t => t.Name == "Money");
            Assert.True(reversed.WasChanged(money) && reversed.WasChanged(money.ParentPackage));
            // The analysis compares as its BuildComparisonSetting says: none (DontCompare) here, another project's most recent result there.
            Assert.Equal(0, MetricsProvider.LoadMetricsFromFolder(Path.Combine(dir, "out", "TrendMetrics")).Last().MetricsValues["# New Issues since Baseline"]);
            string setting = "ProjectMode=\"AnotherProject\" BuildMode=\"Recent\" ProjectFileToCompareWith=\"" + file + "\"";
            File.WriteAllText(Path.Combine(dir, "copy.cdproj"), "<NDepend AppName=\"Copy\"><OutputDir>./copy</OutputDir>" + queries + "<BuildComparisonSetting " + setting + " /><BaselineInUISetting " + setting + " /></NDepend>");
            ProjectHelper.TryLoadProjectFromFile(Path.Combine(dir, "copy.cdproj").ToAbsoluteFilePath(), out var copy, out _);
            InProcessAnalysis.Store(copy, Model(), new DateTime(2026, 1, 3), out var copyRef);
            Assert.Equal(1, MetricsProvider.LoadMetricsFromFolder(Path.Combine(dir, "copy", "TrendMetrics")).Single().MetricsValues["# Issues Fixed since Baseline"]);
            Assert.Equal(newerRef.AnalysisResultFilePath.ToString(), NDepend.Core.AnalysisImpl.BaselineStore.BaselineStoreHelpers.GetBaselineRef(copyRef)?.AnalysisResultFilePath.ToString());
            // Another project that is this one: a result is compared with the one before it, never with itself.
            project.BaselineInUI.ProjectMode = NDepend.Project.BaselineProjectMode.AnotherProject;
            project.BaselineInUI.OtherProjectFilePath = file.ToAbsoluteFilePath();
            Assert.Equal(new DateTime(2026, 1, 1), NDepend.Core.AnalysisImpl.BaselineStore.BaselineStoreHelpers.GetBaselineRef(newerRef)?.Date);
        }

        [Fact]
        public void TheActivationRefusesEveryKey()
        {
            var entryPoint = new EntryPointStandalone();
            var kernel = entryPoint.InitKernel(new string[0], new StandaloneStartupContext(new InProcessAnalysis(), null));

            Assert.False(kernel.App.Context.ActivationStatus.AllowProductToRun);
            Assert.False(entryPoint.ActivateLicenseKey("ANY-KEY", out var error).AllowProductToRun);
            Assert.NotNull(error);
            Assert.False(entryPoint.ActivateManualTrial("response").AllowProductToRun);
        }
    }
}
