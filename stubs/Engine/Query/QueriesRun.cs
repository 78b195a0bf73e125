// Stand-in for the engine's run of a project's queries (NDepend.Core.CodeQueryImpl.InternalAPI:
// QueryManagerInternalAPI, IAsyncComputer, JustMyCodeBoth): the notmycode queries give JustMyCode,
// the rules give the issues, then the quality gates and trend metrics run with the issues known.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.API;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Core.CodeQueryImpl.InternalAPI.Edition;
using NDepend.Core.IssuesImpl;
using NDepend.Issue;
using NDepend.TechnicalDebt;
using NDepend.UI.Base.KernelInterface;

namespace NDepend.Core.CodeQueryImpl.InternalAPI
{
    public sealed class JustMyCodeBoth
    {
        internal JustMyCodeBoth(ICodeBaseView newer, ICodeBaseView older)
        {
            JustMyCodeNew = newer;
            JustMyCodeOld = older;
        }

        public ICodeBaseView JustMyCodeNew { get; }
        public ICodeBaseView JustMyCodeOld { get; }
    }

    /// <summary>What running all the queries of a project over one code base gave.</summary>
    public sealed class QueriesRunResult
    {
        public ICodeBaseView JustMyCode;
        public IssuesSetImpl IssuesSet;
        /// <summary>The superficial result of each query, by query name (or text when it has none), in the queries' order.</summary>
        public List<KeyValuePair<string, QueryExecutionSuperficialResult>> Superficial = new List<KeyValuePair<string, QueryExecutionSuperficialResult>>();
        /// <summary>The values of the trend metric queries, by metric name.</summary>
        public List<KeyValuePair<string, double>> TrendMetrics = new List<KeyValuePair<string, double>>();
    }

    public static class QueriesRunner
    {
        public static QueriesRunResult Run(ICodeBase codeBase, ICompareContext compareContext, IEnumerable<IQuery> queries, DebtSettings debtSettings, IIssuesSet olderIssuesSet)
        {
            var result = new QueriesRunResult { IssuesSet = new IssuesSetImpl(codeBase, debtSettings) };
            var compiled = queries.Where(IsActive).Select(q => (query: q, compiled: CQLinqCompiler.Compile(q.QueryString, codeBase, compareContext))).ToList();
            var diff = new IssuesSetDiffImpl(result.IssuesSet, olderIssuesSet, compareContext);

            QueryExecutionContext Context() => new QueryExecutionContext(codeBase)
            {
                JustMyCode = result.JustMyCode ?? codeBase.Application,
                IssuesSet = result.IssuesSet,
                IssuesSetDiff = diff,
                DebtSettings = debtSettings,
            };

            IQueryExecutionResult Execute(IQueryCompiled c, string name)
            {
                var superficial = new QueryExecutionSuperficialResult { KindOfCodeQueryExpression = c.KindOfCodeQueryExpression };
                result.Superficial.Add(new KeyValuePair<string, QueryExecutionSuperficialResult>(c.OriginalQueryString, superficial));
                if (c.HasErrors)
                {
                    superficial.CurrentStatus = QueryExecutionCurrentStatus.CannotExecuteBecauseParsingIssue;
                    return null;
                }
                var r = CQLinqRunner.Execute(c.QueryCompiledSuccess, Context());
                superficial.CurrentStatus = r.Status == QueryExecutionStatus.Success ? QueryExecutionCurrentStatus.Success
                    : r.Status == QueryExecutionStatus.TimeOut ? QueryExecutionCurrentStatus.NotExecutedBecauseTimeout : QueryExecutionCurrentStatus.ExecutionException;
                if (r.SuccessResult != null)
                {
                    superficial.NbNodesMatched = r.SuccessResult.Records.Count;
                    superficial.NbViolations = r.SuccessResult.IsARuleViolated ? r.SuccessResult.Records.Count : 0;
                }
                return r;
            }

            string NameOf(IQueryCompiled c) => ((QueryCompiled)c).Text.Name ?? c.OriginalQueryString;

            // JustMyCode: the application code minus what the notmycode queries match.
            var notMyCode = new HashSet<ICodeElement>();
            foreach (var (query, c) in compiled.Where(x => x.compiled.KindOfCodeQueryExpression == KindOfCodeQueryExpression.NotMyCode))
            {
                var r = Execute(c, NameOf(c));
                if (r?.SuccessResult != null) notMyCode.UnionWith(r.SuccessResult.MatchedCodeElements);
            }
            result.JustMyCode = codeBase.Application.CreateSubView(e => !notMyCode.Contains(e));

            foreach (var (query, c) in compiled.Where(x => x.compiled.HasErrors || (x.compiled.KindOfCodeQueryExpression != KindOfCodeQueryExpression.NotMyCode && x.compiled.KindOfCodeQueryExpression != KindOfCodeQueryExpression.QualityGate && x.compiled.KindOfCodeQueryExpression != KindOfCodeQueryExpression.TrendMetric)))
            {
                var r = Execute(c, NameOf(c));
                if (r?.SuccessResult != null && c.KindOfCodeQueryExpression == KindOfCodeQueryExpression.Rule)
                {
                    result.IssuesSet.AddRule(RuleIssues.FromResult(r.SuccessResult, query.IsCriticalRule, debtSettings));
                }
            }

            // Gates and trend metrics read the issues, so they run last.
            foreach (var (query, c) in compiled.Where(x => !x.compiled.HasErrors && (x.compiled.KindOfCodeQueryExpression == KindOfCodeQueryExpression.QualityGate || x.compiled.KindOfCodeQueryExpression == KindOfCodeQueryExpression.TrendMetric)))
            {
                var r = Execute(c, NameOf(c));
                var success = r?.SuccessResult as NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult.IQueryExecutionSuccessResultInternal;
                if (success == null) continue;
                if (c.KindOfCodeQueryExpression == KindOfCodeQueryExpression.QualityGate) result.IssuesSet.AddQualityGate(success.GetQualityGate());
                else result.TrendMetrics.Add(new KeyValuePair<string, double>(NameOf(c), success.IsSingleScalarResult ? success.SingleScalarValue ?? 0 : success.Records.Count));
            }
            return result;
        }

        /// <summary>A query runs when it and every group above it are active.</summary>
        static bool IsActive(IQuery query)
        {
            if (!query.IsActive) return false;
            for (var g = query.Parent; g != null; g = g.Parent as IGroup)
            {
                if (!g.IsActive) return false;
            }
            return true;
        }
    }

    public interface IAsyncComputer
    {
        event Action<IIssuesSet, IIssuesSetDiff> OnIssuesComputed;
        event Action<JustMyCodeBoth> OnJustMyCodeComputed;
        event Action<string, QueryExecutionSuperficialResult> OnQuerySuperficialResultComputed;
        event Action OnAllQueriesComputed;
        void CompileAndRunAllQueries(IControllerAugmented controller);
    }

    /// <summary>Runs every query of the session in the background, then reports JustMyCode, each query's outcome, the issues and the end.</summary>
    sealed class AsyncComputer : IAsyncComputer
    {
        readonly QueryEditionContext m_Context;
        readonly QueryExecutionSuperficialResultCache m_Cache;
        readonly Func<bool> m_GoOn;

        internal AsyncComputer(QueryEditionContext context, QueryExecutionSuperficialResultCache cache, Func<bool> goOn)
        {
            m_Context = context;
            m_Cache = cache;
            m_GoOn = goOn;
        }

        public event Action<IIssuesSet, IIssuesSetDiff> OnIssuesComputed;
        public event Action<JustMyCodeBoth> OnJustMyCodeComputed;
        public event Action<string, QueryExecutionSuperficialResult> OnQuerySuperficialResultComputed;
        public event Action OnAllQueriesComputed;

        public void CompileAndRunAllQueries(IControllerAugmented controller)
        {
            var kernel = m_Context.Kernel;
            var session = kernel.Session;
            Task.Run(() =>
            {
                var queries = controller.RootParent.AllQueriesRecursive.ToList();
                var state = session.State;
                var debtSettings = session.Issues.DebtSettings;
                QueriesRunResult older = null;
                if (state.OlderAnalysisProperties != null)
                {
                    older = QueriesRunner.Run(state.OlderAnalysisProperties.NodeApplication, null, queries, debtSettings, null);
                }
                var newer = QueriesRunner.Run(state.CurrentAnalysisProperties.NodeApplication, state.CompareContext, queries, debtSettings, older?.IssuesSet);
                state.JustMyCodeNew = newer.JustMyCode;
                state.JustMyCodeOld = older?.JustMyCode;
                OnJustMyCodeComputed?.Invoke(new JustMyCodeBoth(newer.JustMyCode, older?.JustMyCode));
                foreach (var kv in newer.Superficial)
                {
                    if (!m_GoOn()) return;
                    lock (m_Cache.m_Results) m_Cache.m_Results[kv.Key] = kv.Value;
                    OnQuerySuperficialResultComputed?.Invoke(kv.Key, kv.Value);
                }
                OnIssuesComputed?.Invoke(newer.IssuesSet, new NDepend.Core.IssuesImpl.IssuesSetDiffImpl(newer.IssuesSet, older?.IssuesSet, state.CompareContext));
                kernel.App.Status = AppStatus.Analysed;
                OnAllQueriesComputed?.Invoke();
            });
        }
    }

    public static class QueryManagerInternalAPI
    {
        public static IAsyncComputer CreateAsyncQueryComputer(QueryEditionContext context, QueryExecutionSuperficialResultCache cache, Func<bool> goOn) =>
            new AsyncComputer(context, cache, goOn);
    }
}
