// Stand-in for the engine's issues (NDepend.Core.IssuesImpl): rules, their issues, quality gates, the
// set of issues of an analysis and its diff with the baseline's set. A rule is a query with warnif;
// each row of its result is an issue on the row's code element, with the debt, annual interest and
// severity the rule's columns give.
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Helpers;
using NDepend.Issue;
using NDepend.TechnicalDebt;

namespace NDepend.Core.IssuesImpl
{
    public sealed class Rule : IRule
    {
        internal Rule(string name, string category, string description, bool isCritical)
        {
            Name = name;
            Category = category;
            Description = description;
            IsCritical = isCritical;
        }

        internal string Description { get; }
        public string Name { get; }
        /// <summary>
        /// The id is the rule name in this stub, unlike NDepend rules, which carry their own rule
        /// id apart from the name.
        /// </summary>
        public string RuleId => Name;
        public string Category { get; }
        public RuleProvider Provider => RuleProvider.CodeQueryRule;
        public bool IsCritical { get; }
        public bool TryGetDescription(StringFormattingKind kind, out string ruleDescription) { ruleDescription = Description; return Description != null; }
        /// <summary>
        /// Always false with a null text in this stub, unlike NDepend, which gives the how-to-fix
        /// text of a rule that has one.
        /// </summary>
        public bool TryGetHowToFix(StringFormattingKind kind, out string ruleHowToFix) { ruleHowToFix = null; return false; }
    }

    public sealed class CodeIssue : IIssue
    {
        internal CodeIssue(IRule rule, ICodeElement codeElement, Debt debt, AnnualInterest annualInterest, Severity severity, IRecord record, NDepend.Helpers.IReadOnlyList<string> columnsNames)
        {
            Rule = rule;
            CodeElement = codeElement;
            Debt = debt;
            AnnualInterest = annualInterest;
            Severity = severity;
            Record = record;
            ColumnsNames = columnsNames;
        }

        public IRule Rule { get; }
        public ICodeElement CodeElement { get; }
        public ICodeElement CodeElementInBaseline { get; internal set; }
        /// <summary>
        /// Always false in this stub, unlike NDepend, which reports true when the issue's element
        /// was removed in the baseline.
        /// </summary>
        public bool CodeElementInBaselineWasRemoved => false;
        public Debt Debt { get; }
        public AnnualInterest AnnualInterest { get; }
        public Severity Severity { get; }
        public TimeSpan BreakingPoint => Debt.BreakingPoint(AnnualInterest);
        public double AnnualInterestPercent => Debt.AnnualInterestPercent(AnnualInterest);
        public IssueReferenceRecord ReferenceRecord => default;
        public IRecord Record { get; }
        public NDepend.Helpers.IReadOnlyList<string> ColumnsNames { get; }
        public bool SourceFileDeclAvailable => CodeElement?.SourceFileDeclAvailable ?? false;
        public ISourceDecl SourceDecl => (CodeElement as NDepend.Core.CodeModelImpl.NodeBase)?.SourceDecl;

        /// <summary>Identity across two analyses: same rule and same element full name.</summary>
        internal string Key => Rule.Name + "|" + CodeElement?.FullName;
    }

    public sealed class RuleIssues : IRuleIssues
    {
        internal RuleIssues(IRule rule, bool violated, List<IIssue> issues)
        {
            Rule = rule;
            IsRuleViolated = violated;
            Issues = new ReadOnlyWrappedList<IIssue>(issues);
        }

        public IRule Rule { get; }
        public bool IsRuleViolated { get; }
        public NDepend.Helpers.IReadOnlyList<IIssue> Issues { get; }

        /// <summary>
        /// The issues of a rule's result: one per row, on the row's code element; a rule with no
        /// Debt or AnnualInterest column gives the debt settings' defaults.
        /// </summary>
        internal static RuleIssues FromResult(IQueryExecutionSuccessResult result, bool isCritical, DebtSettings debtSettings)
        {
            var success = (QueryExecutionSuccessResult)result;
            var text = success.Text;
            var rule = new Rule(text.Name ?? "Rule", null, text.Description, isCritical);
            var columns = success.ColumnsNames;
            int debtIndex = success.ColumnsList.IndexOf("Debt"), interestIndex = success.ColumnsList.IndexOf("AnnualInterest"), severityIndex = success.ColumnsList.IndexOf("Severity");
            var issues = new List<IIssue>();
            if (success.IsARuleViolated)
            {
                foreach (var record in success.RecordList)
                {
                    var element = record[0].m_UntypedValue as ICodeElement;
                    var debt = debtIndex > 0 && record[debtIndex].m_UntypedValue is Debt d ? d : debtSettings?.DebtDefault ?? Debt.Zero;
                    var interest = interestIndex > 0 && record[interestIndex].m_UntypedValue is AnnualInterest a ? a : debtSettings?.AnnualInterestDefault ?? AnnualInterest.Zero;
                    var severity = severityIndex > 0 && record[severityIndex].m_UntypedValue is Severity s ? s : SeverityOf(interest, debtSettings, isCritical);
                    issues.Add(new CodeIssue(rule, element, debt, interest, severity, record, columns));
                }
            }
            return new RuleIssues(rule, success.IsARuleViolated, issues);
        }

        /// <summary>The severity the annual interest reaches in the debt settings' thresholds (critical rules: at least Critical).</summary>
        static Severity SeverityOf(AnnualInterest interest, DebtSettings settings, bool isCritical)
        {
            if (settings == null) return isCritical ? Severity.Critical : Severity.Medium;
            var value = interest.Value;
            var severity = value >= settings.Critical2Blocker_SeverityThreshold.Value ? Severity.Blocker
                : value >= settings.Major2Critical_SeverityThreshold.Value ? Severity.Critical
                : value >= settings.Minor2Major_SeverityThreshold.Value ? Severity.High
                : value >= settings.Info2Minor_SeverityThreshold.Value ? Severity.Medium : Severity.Low;
            return isCritical && severity < Severity.Critical ? Severity.Critical : severity;
        }
    }

    public sealed class QualityGate : IQualityGate
    {
        internal QualityGate(CQLinqQueryText text, double value, QualityGateStatus status)
        {
            Name = text.Name;
            Unit = text.Unit;
            QueryString = text.OriginalQueryString;
            Value = value;
            Status = status;
            var fail = text.FailIf ?? text.WarnIf;
            FailThreshold = text.FailIf?.Threshold ?? double.NaN;
            WarnThreshold = text.WarnIf?.Threshold;
            MoreIsBad = fail == null || fail.Operator.StartsWith(">");
        }

        public string Name { get; }
        public string Unit { get; }
        public string QueryString { get; }
        public QualityGateStatus Status { get; }
        public bool Pass => Status == QualityGateStatus.Pass;
        public bool Warn => Status == QualityGateStatus.Warn;
        public bool Fail => Status == QualityGateStatus.Fail;
        public double? Value { get; }
        public string ValueString => Value?.ToString("0.##") + (string.IsNullOrEmpty(Unit) ? "" : " " + Unit);
        public bool MoreIsBad { get; }
        public double FailThreshold { get; }
        public double? WarnThreshold { get; }
    }

    /// <summary>The issues of an analysis, by rule and by code element.</summary>
    public sealed class IssuesSetImpl : IIssuesSet, IIssuesSetBuilder
    {
        readonly List<IRuleIssues> m_Rules = new List<IRuleIssues>();
        readonly List<IQualityGate> m_QualityGates = new List<IQualityGate>();
        readonly DebtSettings m_DebtSettings;

        public IssuesSetImpl(ICodeBase codeBase, DebtSettings debtSettings)
        {
            CodeBase = codeBase;
            m_DebtSettings = debtSettings;
        }

        IRuleIssues Of(IRule rule) => m_Rules.FirstOrDefault(r => r.Rule == rule || r.Rule.Name == rule?.Name);
        static Debt SumDebt(IEnumerable<IIssue> issues) => new Debt(TimeSpan.FromTicks(issues.Sum(i => i.Debt.Value.Ticks)));
        static AnnualInterest SumInterest(IEnumerable<IIssue> issues) => new AnnualInterest(issues.Aggregate(TimeSpan.Zero, (s, i) => s + i.AnnualInterest.Value));
        static bool IsIn(IIssue issue, ICodeElement element)
        {
            if (issue.CodeElement != null && issue.CodeElement.Parents.Contains(element as ICodeElementParent)) return true;
            return issue.CodeElement != null && issue.CodeElement == element;
        }

        public ICodeBase CodeBase { get; }
        public IDebtFormatter DebtFormatter => m_DebtSettings.CreateDebtFormatter();
        public IIssuesSetBuilder Builder => this;
        public IEnumerable<IQualityGate> AllQualityGates => m_QualityGates;
        public IEnumerable<IRule> AllRules => m_Rules.Select(r => r.Rule);
        public IEnumerable<IIssue> AllIssues => m_Rules.SelectMany(r => r.Issues);
        public uint AllIssuesCount => (uint)AllIssues.Count();
        public Debt AllDebt => SumDebt(AllIssues);
        public AnnualInterest AllAnnualInterest => SumInterest(AllIssues);
        public TimeSpan AllBreakingPoint => AllDebt.BreakingPoint(AllAnnualInterest);
        public double AllAnnualInterestPercent => AllDebt.AnnualInterestPercent(AllAnnualInterest);
        public NDepend.Helpers.IReadOnlyList<IIssue> Issues(IRule rule) => Of(rule)?.Issues ?? new ReadOnlyWrappedList<IIssue>(new IIssue[0]);
        public Debt Debt(IRule rule) => SumDebt(Issues(rule));
        public AnnualInterest AnnualInterest(IRule rule) => SumInterest(Issues(rule));
        public bool IsViolated(IRule rule) => Of(rule)?.IsRuleViolated ?? false;
        public TimeSpan BreakingPoint(IRule rule) => Debt(rule).BreakingPoint(AnnualInterest(rule));
        public double AnnualInterestPercent(IRule rule) => Debt(rule).AnnualInterestPercent(AnnualInterest(rule));
        public bool HasIssue(ICodeElement codeElement) => Issues(codeElement).Any();
        public bool HasDebt(ICodeElement codeElement) => Debt(codeElement) != NDepend.TechnicalDebt.Debt.Zero;
        public bool HasAnnualInterest(ICodeElement codeElement) => AnnualInterest(codeElement).Value != TimeSpan.Zero;
        public IEnumerable<IIssue> Issues(ICodeElement codeElement) => AllIssues.Where(i => i.CodeElement == codeElement);
        public Debt Debt(ICodeElement codeElement) => SumDebt(Issues(codeElement));
        public AnnualInterest AnnualInterest(ICodeElement codeElement) => SumInterest(Issues(codeElement));
        public TimeSpan BreakingPoint(ICodeElement codeElement) => Debt(codeElement).BreakingPoint(AnnualInterest(codeElement));
        public double AnnualInterestPercent(ICodeElement codeElement) => Debt(codeElement).AnnualInterestPercent(AnnualInterest(codeElement));
        public uint AllIssuesCountIn(ICodeElement codeElement) => (uint)AllIssuesIn(codeElement).Count();
        public IEnumerable<IIssue> AllIssuesIn(ICodeElement codeElement) => AllIssues.Where(i => IsIn(i, codeElement));
        public Debt AllDebtIn(ICodeElement codeElement) => SumDebt(AllIssuesIn(codeElement));
        public AnnualInterest AllAnnualInterestIn(ICodeElement codeElement) => SumInterest(AllIssuesIn(codeElement));
        public TimeSpan AllBreakingPointIn(ICodeElement codeElement) => AllDebtIn(codeElement).BreakingPoint(AllAnnualInterestIn(codeElement));
        public double AllAnnualInterestPercentIn(ICodeElement codeElement) => AllDebtIn(codeElement).AnnualInterestPercent(AllAnnualInterestIn(codeElement));

        /// <summary>The rating of the debt ratio (debt over the effort to develop the element), by the debt settings' thresholds.</summary>
        public DebtRating? DebtRating(ICodeElement codeElement)
        {
            var ratio = DebtRatio(codeElement);
            var s = m_DebtSettings;
            if (ratio == null || s == null) return null;
            return ratio < s.A2B_RatingThreshold ? NDepend.TechnicalDebt.DebtRating.A : ratio < s.B2C_RatingThreshold ? NDepend.TechnicalDebt.DebtRating.B
                : ratio < s.C2D_RatingThreshold ? NDepend.TechnicalDebt.DebtRating.C : ratio < s.D2E_RatingThreshold ? NDepend.TechnicalDebt.DebtRating.D : NDepend.TechnicalDebt.DebtRating.E;
        }

        /// <summary>The debt above the rating's upper threshold of the debt ratio: debt - threshold% of the effort to develop the element (none below it).</summary>
        public Debt? CostToReachRating(ICodeElement codeElement, DebtRating ratingToReach)
        {
            var ratio = DebtRatio(codeElement);
            if (ratio == null) return null;
            var s = m_DebtSettings;
            var threshold = new[] { s.A2B_RatingThreshold, s.B2C_RatingThreshold, s.C2D_RatingThreshold, s.D2E_RatingThreshold, double.MaxValue }[(int)ratingToReach];
            return new Debt(ratio < threshold ? TimeSpan.Zero : TimeSpan.FromTicks((long)Math.Round(AllDebtIn(codeElement).Value.Ticks * (1 - threshold / ratio.Value))));
        }

        public Debt? CostToReachBetterRating(ICodeElement codeElement) => DebtRating(codeElement) is NDepend.TechnicalDebt.DebtRating r && r != NDepend.TechnicalDebt.DebtRating.A ? CostToReachRating(codeElement, r - 1) : null;

        public double? DebtRatio(ICodeElement codeElement)
        {
            var loc = (codeElement as ICodeContainer)?.NbLinesOfCode ?? (codeElement as IMethod)?.NbLinesOfCode;
            if (loc == null || loc == 0 || m_DebtSettings == null) return null;
            var effort = TimeSpan.FromTicks(m_DebtSettings.EstimatedEffortToDevelopOneLogicalLineOfCode.Ticks * (long)loc.Value);
            return 100.0 * AllDebtIn(codeElement).Value.Ticks / effort.Ticks;
        }

        public Debt AllDebtIn(string ruleCategory) => SumDebt(m_Rules.Where(r => r.Rule.Category == ruleCategory).SelectMany(r => r.Issues));
        public AnnualInterest AllAnnualInterestIn(string ruleCategory) => SumInterest(m_Rules.Where(r => r.Rule.Category == ruleCategory).SelectMany(r => r.Issues));
        public TimeSpan AllBreakingPointIn(string ruleCategory) => AllDebtIn(ruleCategory).BreakingPoint(AllAnnualInterestIn(ruleCategory));
        public double AllAnnualInterestPercentIn(string ruleCategory) => AllDebtIn(ruleCategory).AnnualInterestPercent(AllAnnualInterestIn(ruleCategory));
        public bool IsRulePresent(IRule rule) => Of(rule) != null;

        #region IIssuesSetBuilder
        public IIssuesSet IssuesSet => this;
        public void AddRule(IRuleIssues ruleIssues) { RemoveRule(ruleIssues.Rule); m_Rules.Add(ruleIssues); }
        public void RemoveRule(IRule rule) => m_Rules.RemoveAll(r => r.Rule.Name == rule.Name);
        public void AddQualityGate(IQualityGate qualityGate) { RemoveQualityGate(qualityGate); m_QualityGates.Add(qualityGate); }
        public void RemoveQualityGate(IQualityGate qualityGate) => m_QualityGates.RemoveAll(q => q.Name == qualityGate.Name);
        #endregion
    }

    /// <summary>The newer issues set against the older one: issues match by rule name and element full name.</summary>
    public sealed class IssuesSetDiffImpl : IIssuesSetDiff, IIssuesSetDiffBuilder
    {
        public IssuesSetDiffImpl(IIssuesSet newer, IIssuesSet older, ICompareContext compareContext)
        {
            NewerIssuesSet = newer ?? new IssuesSetImpl(compareContext?.NewerCodeBase, null);
            OlderIssuesSet = older ?? new IssuesSetImpl(compareContext?.OlderCodeBase, null);
            CompareContext = compareContext;
        }

        static string Key(IIssue i) => i.Rule.Name + "|" + i.CodeElement?.FullName;
        IIssue Find(IIssuesSet set, IIssue issue) => set.AllIssues.FirstOrDefault(i => Key(i) == Key(issue));
        static T ByName<T>(IEnumerable<T> seq, Func<T, string> name, T x) where T : class => seq.FirstOrDefault(y => name(y) == name(x));
        static IEnumerable<IIssue> Minus(IEnumerable<IIssue> a, IEnumerable<IIssue> b) { var keys = new HashSet<string>(b.Select(Key)); return a.Where(i => !keys.Contains(Key(i))); }
        static IEnumerable<IIssue> In(IEnumerable<IIssue> issues, ICodeElement e) => issues.Where(i => i.CodeElement?.FullName == e.FullName);
        static Debt D(IEnumerable<IIssue> s) => new Debt(TimeSpan.FromTicks(s.Sum(i => i.Debt.Value.Ticks)));
        static AnnualInterest A(IEnumerable<IIssue> s) => new AnnualInterest(s.Aggregate(TimeSpan.Zero, (a, i) => a + i.AnnualInterest.Value));

        public IIssuesSet NewerIssuesSet { get; }
        public IIssuesSet OlderIssuesSet { get; }
        public ICompareContext CompareContext { get; }
        public IIssuesSetDiffBuilder Builder => this;
        public Debt AllDebtDiff => new Debt(NewerIssuesSet.AllDebt.Value - OlderIssuesSet.AllDebt.Value);
        public AnnualInterest AllAnnualInterestDiff => new AnnualInterest(NewerIssuesSet.AllAnnualInterest.Value - OlderIssuesSet.AllAnnualInterest.Value);
        public TimeSpan AllBreakingPointDiff => NewerIssuesSet.AllBreakingPoint - OlderIssuesSet.AllBreakingPoint;
        public double AllAnnualInterestPercentDiff => NewerIssuesSet.AllAnnualInterestPercent - OlderIssuesSet.AllAnnualInterestPercent;
        public IEnumerable<IIssue> AllIssuesAdded => Minus(NewerIssuesSet.AllIssues, OlderIssuesSet.AllIssues);
        public IEnumerable<IIssue> AllIssuesFixed => Minus(OlderIssuesSet.AllIssues, NewerIssuesSet.AllIssues);

        public IQualityGate NewerVersion(IQualityGate q) => ByName(NewerIssuesSet.AllQualityGates, g => g.Name, q);
        public IQualityGate OlderVersion(IQualityGate q) => ByName(OlderIssuesSet.AllQualityGates, g => g.Name, q);
        public bool IsInNewerIssuesSet(IQualityGate q) => NewerVersion(q) != null;
        public bool IsInOlderIssuesSet(IQualityGate q) => OlderVersion(q) != null;
        public bool IsPresentInBothIssuesSet(IQualityGate q) => IsInNewerIssuesSet(q) && IsInOlderIssuesSet(q);
        public double? ValueDiff(IQualityGate q) => NewerVersion(q)?.Value - OlderVersion(q)?.Value;

        public IRule NewerVersion(IRule r) => ByName(NewerIssuesSet.AllRules, x => x.Name, r);
        public IRule OlderVersion(IRule r) => ByName(OlderIssuesSet.AllRules, x => x.Name, r);
        public bool IsInNewerIssuesSet(IRule r) => NewerVersion(r) != null;
        public bool IsInOlderIssuesSet(IRule r) => OlderVersion(r) != null;
        public bool IsPresentInBothIssuesSet(IRule r) => IsInNewerIssuesSet(r) && IsInOlderIssuesSet(r);
        public bool IsNotViolatedAnymore(IRule r) => IsInOlderIssuesSet(r) && OlderIssuesSet.IsViolated(OlderVersion(r)) && !(IsInNewerIssuesSet(r) && NewerIssuesSet.IsViolated(NewerVersion(r)));
        public bool WasNotViolatedAndIsViolated(IRule r) => IsInNewerIssuesSet(r) && NewerIssuesSet.IsViolated(NewerVersion(r)) && !(IsInOlderIssuesSet(r) && OlderIssuesSet.IsViolated(OlderVersion(r)));
        public IEnumerable<IIssue> IssuesAdded(IRule r) => AllIssuesAdded.Where(i => i.Rule.Name == r.Name);
        public IEnumerable<IIssue> IssuesFixed(IRule r) => AllIssuesFixed.Where(i => i.Rule.Name == r.Name);
        public Debt DebtDiff(IRule r) => new Debt(NewerIssuesSet.Debt(r).Value - OlderIssuesSet.Debt(r).Value);
        public AnnualInterest AnnualInterestDiff(IRule r) => new AnnualInterest(NewerIssuesSet.AnnualInterest(r).Value - OlderIssuesSet.AnnualInterest(r).Value);
        public TimeSpan BreakingPointDiff(IRule r) => NewerIssuesSet.BreakingPoint(r) - OlderIssuesSet.BreakingPoint(r);
        public double AnnualInterestPercentDiff(IRule r) => NewerIssuesSet.AnnualInterestPercent(r) - OlderIssuesSet.AnnualInterestPercent(r);

        public IIssue NewerVersion(IIssue i) => Find(NewerIssuesSet, i);
        public IIssue OlderVersion(IIssue i) => Find(OlderIssuesSet, i);
        public bool IsInNewerIssuesSet(IIssue i) => NewerVersion(i) != null;
        public bool IsInOlderIssuesSet(IIssue i) => OlderVersion(i) != null;
        public bool IsPresentInBothIssuesSet(IIssue i) => IsInNewerIssuesSet(i) && IsInOlderIssuesSet(i);
        public bool WasAdded(IIssue i) => IsInNewerIssuesSet(i) && !IsInOlderIssuesSet(i);
        public bool WasFixed(IIssue i) => IsInOlderIssuesSet(i) && !IsInNewerIssuesSet(i);
        public Debt DebtDiff(IIssue i) => new Debt((NewerVersion(i)?.Debt.Value ?? TimeSpan.Zero) - (OlderVersion(i)?.Debt.Value ?? TimeSpan.Zero));
        public AnnualInterest AnnualInterestDiff(IIssue i) => new AnnualInterest((NewerVersion(i)?.AnnualInterest.Value ?? TimeSpan.Zero) - (OlderVersion(i)?.AnnualInterest.Value ?? TimeSpan.Zero));
        public TimeSpan BreakingPointDiff(IIssue i) => (NewerVersion(i)?.BreakingPoint ?? TimeSpan.Zero) - (OlderVersion(i)?.BreakingPoint ?? TimeSpan.Zero);
        public double AnnualInterestPercentDiff(IIssue i) => (NewerVersion(i)?.AnnualInterestPercent ?? 0) - (OlderVersion(i)?.AnnualInterestPercent ?? 0);
        public bool SeverityChanged(IIssue i) => IsPresentInBothIssuesSet(i) && NewerVersion(i).Severity != OlderVersion(i).Severity;
        public bool SeverityDecreased(IIssue i) => IsPresentInBothIssuesSet(i) && NewerVersion(i).Severity < OlderVersion(i).Severity;
        public bool SeverityIncreased(IIssue i) => IsPresentInBothIssuesSet(i) && NewerVersion(i).Severity > OlderVersion(i).Severity;

        public IEnumerable<IIssue> IssuesAdded(ICodeElement e) => In(AllIssuesAdded, e);
        public IEnumerable<IIssue> IssuesFixed(ICodeElement e) => In(AllIssuesFixed, e);
        public Debt DebtDiff(ICodeElement e) => new Debt(D(In(NewerIssuesSet.AllIssues, e)).Value - D(In(OlderIssuesSet.AllIssues, e)).Value);
        public AnnualInterest AnnualInterestDiff(ICodeElement e) => new AnnualInterest(A(In(NewerIssuesSet.AllIssues, e)).Value - A(In(OlderIssuesSet.AllIssues, e)).Value);
        public TimeSpan BreakingPointDiff(ICodeElement e) => DebtDiff(e).BreakingPoint(AnnualInterestDiff(e));
        public double AnnualInterestPercentDiff(ICodeElement e) => DebtDiff(e).AnnualInterestPercent(AnnualInterestDiff(e));
        public Debt AllDebtDiffIn(ICodeElement e) => new Debt(NewerIssuesSet.AllDebtIn(e).Value - (Older(e) == null ? TimeSpan.Zero : OlderIssuesSet.AllDebtIn(Older(e)).Value));
        public AnnualInterest AllAnnualInterestDiffIn(ICodeElement e) => new AnnualInterest(NewerIssuesSet.AllAnnualInterestIn(e).Value - (Older(e) == null ? TimeSpan.Zero : OlderIssuesSet.AllAnnualInterestIn(Older(e)).Value));
        public TimeSpan AllBreakingPointDiffIn(ICodeElement e) => AllDebtDiffIn(e).BreakingPoint(AllAnnualInterestDiffIn(e));
        public double AllAnnualInterestPercentDiffIn(ICodeElement e) => AllDebtDiffIn(e).AnnualInterestPercent(AllAnnualInterestDiffIn(e));
        public double? DebtRatioDiff(ICodeElement e) => NewerIssuesSet.DebtRatio(e) - (Older(e) == null ? null : OlderIssuesSet.DebtRatio(Older(e)));
        public bool DebtRatingChanged(ICodeElement e) => Older(e) != null && NewerIssuesSet.DebtRating(e) != OlderIssuesSet.DebtRating(Older(e));
        public bool DebtRatingImproved(ICodeElement e) => Older(e) != null && NewerIssuesSet.DebtRating(e) < OlderIssuesSet.DebtRating(Older(e));
        public bool DebtRatingWorsened(ICodeElement e) => Older(e) != null && NewerIssuesSet.DebtRating(e) > OlderIssuesSet.DebtRating(Older(e));
        ICodeElement Older(ICodeElement e) => CompareContext?.OlderVersion(e);

        #region IIssuesSetDiffBuilder
        public IIssuesSetDiff IssuesSetDiff => this;
        public void AddRule(IRuleIssues newerRuleIssues, IRuleIssues olderRuleIssues) { NewerIssuesSet.Builder.AddRule(newerRuleIssues); OlderIssuesSet.Builder.AddRule(olderRuleIssues); }
        public void AddRuleInNewerIssuesSetOnly(IRuleIssues newerRuleIssues) => NewerIssuesSet.Builder.AddRule(newerRuleIssues);
        public void AddRuleInOlderIssuesSetOnly(IRuleIssues olderRuleIssues) => OlderIssuesSet.Builder.AddRule(olderRuleIssues);
        public void RemoveRule(IRule rule) { NewerIssuesSet.Builder.RemoveRule(rule); OlderIssuesSet.Builder.RemoveRule(rule); }
        public void AddQualityGate(IQualityGate newer, IQualityGate older) { NewerIssuesSet.Builder.AddQualityGate(newer); OlderIssuesSet.Builder.AddQualityGate(older); }
        public void AddQualityGateInNewerIssuesSetOnly(IQualityGate newer) => NewerIssuesSet.Builder.AddQualityGate(newer);
        public void AddQualityGateInOlderIssuesSetOnly(IQualityGate older) => OlderIssuesSet.Builder.AddQualityGate(older);
        public void RemoveQualityGate(IQualityGate qualityGate) { NewerIssuesSet.Builder.RemoveQualityGate(qualityGate); OlderIssuesSet.Builder.RemoveQualityGate(qualityGate); }
        #endregion
    }
}
