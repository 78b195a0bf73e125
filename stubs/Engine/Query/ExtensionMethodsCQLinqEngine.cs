// Stand-in for the engine's CQLinq extension methods on code elements (m.Issues(), t.AllIssues(),
// t.Debt(), t.DebtDiff(), t.EffortToDevelop(), t.WasAdded(), t.WasRemoved(), m.CodeWasChanged(),
// t.IsInNewerBuild(), n.IsUsedDifferently(), t.OlderVersion(), codeBase.OlderVersion(), t.IsGlobal), on issues
// (i.WasAdded(), i.WasFixed(), i.DebtDiff()), rules (r.IsViolated(), r.Debt(), r.OlderVersion()),
// quality gates (qg.OlderVersion(), qg.ValueDiff()), debts (ToManDay()) and the query's context
// (context.CompareContext, context.DebtFormatter) that query texts use. They read the issues set and
// the compare context of the query run whose code base holds the element: rows are enumerated after
// the script returns, so the run's context stays reachable from its code bases.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using NDepend.CodeModel;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.CodeQuery;
using NDepend.Issue;
using NDepend.TechnicalDebt;

namespace NDepend.Reserved.CQLinq
{
    public static class ExtensionMethodsCQLinqEngine
    {
        static readonly ConditionalWeakTable<ICodeBase, CQLinqContext> s_Contexts = new ConditionalWeakTable<ICodeBase, CQLinqContext>();
        static readonly ConditionalWeakTable<QueryExecutionContext, CQLinqContext> s_ByExecutionContext = new ConditionalWeakTable<QueryExecutionContext, CQLinqContext>();
        /// <summary>The run on this thread: debts and durations (ToManDay()) have no code base to find it by.</summary>
        [ThreadStatic] static CQLinqContext s_Current;

        internal static void Register(CQLinqContext context)
        {
            s_Current = context;
            s_ByExecutionContext.AddOrUpdate(context.context, context);
            foreach (var codeBase in new[] { context.codeBase, context.compareContext?.OlderCodeBase, context.compareContext?.NewerCodeBase })
            {
                if (codeBase != null) s_Contexts.AddOrUpdate(codeBase, context);
            }
        }

        static ICodeBase CodeBase(ICodeElement codeElement) => codeElement as ICodeBase ?? (codeElement as NDepend.Core.CodeModelImpl.NodeBase)?.ParentCodeBase;

        static CQLinqContext Context(ICodeElement codeElement)
        {
            var codeBase = CodeBase(codeElement);
            return codeBase != null && s_Contexts.TryGetValue(codeBase, out var context) ? context : null;
        }

        static ICompareContext Compare(ICodeElement codeElement) => Context(codeElement)?.compareContext;
        /// <summary>The issues set of the element's build: the baseline's for an element of the older code base.</summary>
        static IIssuesSet IssuesSet(ICodeElement codeElement)
        {
            var context = Context(codeElement);
            return context == null ? null : CodeBase(codeElement) == context.codeBase ? context.context.IssuesSet : context.context.IssuesSetDiff?.OlderIssuesSet;
        }
        static IIssuesSetDiff IssuesSetDiff(ICodeElement codeElement) => Context(codeElement)?.context.IssuesSetDiff;

        /// <summary>A rule or a quality gate has no code base: the issues set of a run (or of its baseline) that holds it.</summary>
        static IIssuesSet IssuesSetOf<T>(T ruleOrGate, Func<IIssuesSet, IEnumerable<T>> all, out IIssuesSetDiff diff) where T : class
        {
            foreach (var kv in s_Contexts)
            {
                diff = kv.Value.context.IssuesSetDiff;
                foreach (var set in new[] { kv.Value.context.IssuesSet, diff?.OlderIssuesSet })
                {
                    if (set != null && all(set).Contains(ruleOrGate)) return set;
                }
            }
            diff = null;
            return null;
        }

        static IIssuesSet IssuesSetOf(IRule rule) => IssuesSetOf(rule, s => s.AllRules, out _);
        static IIssuesSetDiff IssuesSetDiffOf(IRule rule) { IssuesSetOf(rule, s => s.AllRules, out var diff); return diff; }
        static IIssuesSetDiff IssuesSetDiffOf(IQualityGate gate) { IssuesSetOf(gate, s => s.AllQualityGates, out var diff); return diff; }

        public static IEnumerable<IIssue> Issues(this ICodeElement codeElement) => IssuesSet(codeElement)?.Issues(codeElement) ?? Enumerable.Empty<IIssue>();
        public static IEnumerable<IIssue> AllIssues(this ICodeElement codeElement) => IssuesSet(codeElement)?.AllIssuesIn(codeElement) ?? Enumerable.Empty<IIssue>();
        public static uint AllIssuesCount(this ICodeElement codeElement) => IssuesSet(codeElement)?.AllIssuesCountIn(codeElement) ?? 0;
        public static Debt Debt(this ICodeElement codeElement) => IssuesSet(codeElement)?.Debt(codeElement) ?? NDepend.TechnicalDebt.Debt.Zero;
        public static Debt AllDebt(this ICodeElement codeElement) => IssuesSet(codeElement)?.AllDebtIn(codeElement) ?? NDepend.TechnicalDebt.Debt.Zero;
        public static Debt DebtDiff(this ICodeElement codeElement) => IssuesSetDiff(codeElement)?.DebtDiff(codeElement) ?? NDepend.TechnicalDebt.Debt.Zero;
        public static Debt AllDebtDiff(this ICodeElement codeElement) => IssuesSetDiff(codeElement)?.AllDebtDiffIn(codeElement) ?? NDepend.TechnicalDebt.Debt.Zero;
        public static DebtRating? DebtRating(this ICodeElement codeElement) => IssuesSet(codeElement)?.DebtRating(codeElement);
        public static TimeSpan? EffortToDevelop(this ICodeElement codeElement) => Context(codeElement)?.context.DebtSettings.CreateDebtFormatter().EffortToDevelop(codeElement);

        public static bool WasAdded(this IIssue issue) => IssuesSetDiff(issue.CodeElement)?.WasAdded(issue) ?? false;
        public static bool WasFixed(this IIssue issue) => IssuesSetDiff(issue.CodeElement)?.WasFixed(issue) ?? false;
        public static Debt DebtDiff(this IIssue issue) => IssuesSetDiff(issue.CodeElement)?.DebtDiff(issue) ?? NDepend.TechnicalDebt.Debt.Zero;

        public static bool IsViolated(this IRule rule) => IssuesSetOf(rule)?.IsViolated(rule) ?? false;
        public static IEnumerable<IIssue> Issues(this IRule rule) => (IEnumerable<IIssue>)IssuesSetOf(rule)?.Issues(rule) ?? Enumerable.Empty<IIssue>();
        public static Debt Debt(this IRule rule) => IssuesSetOf(rule)?.Debt(rule) ?? NDepend.TechnicalDebt.Debt.Zero;
        public static AnnualInterest AnnualInterest(this IRule rule) => IssuesSetOf(rule)?.AnnualInterest(rule) ?? NDepend.TechnicalDebt.AnnualInterest.Zero;
        public static TimeSpan BreakingPoint(this IRule rule) => IssuesSetOf(rule)?.BreakingPoint(rule) ?? TimeSpan.Zero;
        public static IRule OlderVersion(this IRule rule) => IssuesSetDiffOf(rule)?.OlderVersion(rule);
        public static bool IsPresentInBothIssuesSet(this IRule rule) => IssuesSetDiffOf(rule)?.IsPresentInBothIssuesSet(rule) ?? false;
        public static IQualityGate OlderVersion(this IQualityGate qualityGate) => IssuesSetDiffOf(qualityGate)?.OlderVersion(qualityGate);
        public static double? ValueDiff(this IQualityGate qualityGate) => IssuesSetDiffOf(qualityGate)?.ValueDiff(qualityGate);

        static IDebtFormatter Formatter => (s_Current?.context.DebtSettings ?? new DebtSettings()).CreateDebtFormatter();
        public static double ToManDay(this Debt debt) => Formatter.ToManDay(debt);
        public static double ToManDay(this AnnualInterest annualInterest) => Formatter.ToManDay(annualInterest);
        public static double? ToManDay(this TimeSpan? duration) => Formatter.ToManDay(duration);

        public static bool WasAdded(this ICodeElement codeElement) => Compare(codeElement)?.WasAdded(codeElement) ?? false;
        public static bool WasRemoved(this ICodeElement codeElement) => Compare(codeElement)?.WasRemoved(codeElement) ?? false;
        public static bool WasChanged(this ICodeElement codeElement) => Compare(codeElement)?.WasChanged(codeElement) ?? false;
        public static bool CodeWasChanged(this ICodeContainer codeContainer) => Compare(codeContainer)?.CodeWasChanged(codeContainer) ?? false;
        public static bool CommentsWereChanged(this ICodeContainer codeContainer) => Compare(codeContainer)?.CommentsWereChanged(codeContainer) ?? false;
        public static bool VisibilityWasChanged(this IMember member) => Compare(member)?.VisibilityWasChanged(member) ?? false;
        public static bool BecameObsolete(this IMember member) => Compare(member)?.BecameObsolete(member) ?? false;
        public static bool IsInNewerBuild(this ICodeElement codeElement) => Compare(codeElement)?.IsInNewerBuild(codeElement) ?? false;
        public static bool IsInOlderBuild(this ICodeElement codeElement) => Compare(codeElement)?.IsInOlderBuild(codeElement) ?? false;
        public static bool IsPresentInBothBuilds(this ICodeElement codeElement) => Compare(codeElement)?.IsPresentInBothBuilds(codeElement) ?? false;
        public static bool IsUsedRecently(this ICodeElement codeElement) => Compare(codeElement)?.IsUsedRecently(codeElement) ?? false;
        public static bool IsNotUsedAnymore(this ICodeElement codeElement) => Compare(codeElement)?.IsNotUsedAnymore(codeElement) ?? false;
        public static bool IsUsedDifferently(this ICodeElementParent codeElementParent) => Compare(codeElementParent)?.IsUsedDifferently(codeElementParent) ?? false;
        public static T OlderVersion<T>(this T codeElement) where T : class, ICodeElement => Compare(codeElement)?.OlderVersion(codeElement);
        public static T NewerVersion<T>(this T codeElement) where T : class, ICodeElement => Compare(codeElement)?.NewerVersion(codeElement);
        public static ICodeBase OlderVersion(this ICodeBase codeBase) => Compare(codeBase)?.OlderCodeBase;

        extension(IType type)
        {
            /// <summary>The type that holds a source's global functions and variables; the model builds none.</summary>
            public bool IsGlobal => false;
        }

        extension(QueryExecutionContext context)
        {
            public ICompareContext CompareContext => s_ByExecutionContext.TryGetValue(context, out var c) ? c.compareContext : null;
            public IDebtFormatter DebtFormatter => context.DebtSettings.CreateDebtFormatter();
        }
    }
}
