// Stand-in for the engine's side of the NDepend.API bootstrap (NDepend.Core.APIInitializerImplCore and
// NDepend.AnalysisImpl.APIInitializerImplAnalysis): the implementations NDependServicesProvider hands
// to the NDepend.API extension method classes (queries, debt formatting, code model projections and
// usages, naming patterns, default JustMyCode and issues).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using NDepend.Analysis;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Core.IssuesImpl;
using NDepend.Helpers;
using NDepend.Issue;
using NDepend.Path;
using NDepend.Project;
using NDepend.Reserved.CQLinq;
using NDepend.TechnicalDebt;
using NDepend.Trend;

namespace NDepend.Core
{
    sealed class APIInitializerImplCore : NDependServicesProvider.IAPIInitializerCore
    {
        public IProjectManager ProjectManager { get; } = new NDepend.Core.ProjectImpl.ProjectManager();
        public IAnalysisManager AnalysisManager => null;
        public ExtensionMethodsHelpers.IExtensionMethodsHelpers ExtensionMethodsHelpersImpl { get; } = new Empty();
        public ExtensionMethodsCQLinqDependency.IExtensionMethodsCQLinqDependency ExtensionMethodsCQLinqDependencyImpl { get; } = new CQLinqDependency();
        public ExtensionMethodsProjection.IExtensionMethodsProjection ExtensionMethodsProjectionImpl { get; } = Projection.Create();
        public ExtensionMethodsNaming.IExtensionMethodsNaming ExtensionMethodsNamingImpl { get; } = new Naming();
        public ExtensionMethodsSequenceUsage.IExtensionMethodsSequenceUsage ExtensionMethodsSequenceUsageImpl { get; } = new SequenceUsage();
        public ExtensionMethodsProjectAnalysis.IExtensionMethodsProjectAnalysis ExtensionMethodsProjectAnalysisImpl { get; } = new NDepend.Core.ProjectImpl.ExtensionMethodsProjectImpl();
        public ExtensionMethodsProject.IExtensionMethodsProject ExtensionMethodsProjectImpl { get; } = new NDepend.Core.ProjectImpl.ExtensionMethodsProjectImpl();
        public ExtensionMethodsQuery.IExtensionMethodsQuery ExtensionMethodsQuery { get; } = new Query();
        public ExtensionMethodsTrend.IExtensionMethodsTrend ExtensionMethodsTrend { get; } = new Trend();
        public ExtensionMethodsDebt.IExtensionMethodsDebt ExtensionMethodsDebt { get; } = new Debt();
        public ExtensionMethodsFailure.IExtensionMethodsFailure ExtensionMethodsFailure { get; } = new Empty();
        public ExtensionMethodsMisc.IExtensionMethodsMisc ExtensionMethodsMisc { get; } = new Misc();
        public ExtensionMethodsIssue.IExtensionMethodsIssue ExtensionMethodsIssue { get; } = new Empty();

        sealed class Empty : ExtensionMethodsHelpers.IExtensionMethodsHelpers, ExtensionMethodsFailure.IExtensionMethodsFailure, ExtensionMethodsIssue.IExtensionMethodsIssue
        {
        }

        /// <summary>The names a generated dependency query matches by: each is the name itself.</summary>
        sealed class CQLinqDependency : ExtensionMethodsCQLinqDependency.IExtensionMethodsCQLinqDependency
        {
            public string AllowNoMatch(string codeElementName) => codeElementName;
            public string FromProject(string codeElementName, string assemblyName) => codeElementName;
            public string MatchProject(string assemblyName) => assemblyName;
            public string MatchPackage(string namespaceName) => namespaceName;
            public string MatchType(string typeFullName) => typeFullName;
            public string MatchMethod(string methodFullName) => methodFullName;
            public string MatchField(string fieldFullName) => fieldFullName;
        }

        /// <summary>Name patterns: a regex, or a wildcard where * stands for any text.</summary>
        sealed class Naming : ExtensionMethodsNaming.IExtensionMethodsNaming
        {
            public bool TryBuildRegexMatch(string regexString, out Predicate<string> predicate, out string failureReason)
            {
                try
                {
                    // A CQLinq regex ending with \i ignores case.
                    var ignoreCase = regexString.EndsWith("\\i");
                    var regex = new Regex(ignoreCase ? regexString[..^2] : regexString, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
                    predicate = regex.IsMatch;
                    failureReason = null;
                    return true;
                }
                catch (ArgumentException e)
                {
                    predicate = null;
                    failureReason = e.Message;
                    return false;
                }
            }

            public Predicate<string> BuildWildcardMatch(string wildcardPatternString)
            {
                var regex = new Regex("^" + Regex.Escape(wildcardPatternString).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
                return regex.IsMatch;
            }
        }

        /// <summary>
        /// The projections (ChildTypes, ParentProjects, UsAndChildMethods, OrderByHierarchy...) of a
        /// sequence of code elements: the method's name says the direction (Child / Parent / Nested),
        /// the kinds (Projects, Packages, Types, Methods, Fields, Members) and whether the elements
        /// themselves are kept (UsAnd / UsAndOur).
        /// </summary>
        class Projection : DispatchProxy
        {
            internal static ExtensionMethodsProjection.IExtensionMethodsProjection Create() => Create<ExtensionMethodsProjection.IExtensionMethodsProjection, Projection>();

            static readonly (string word, Func<NodeBase, bool> test)[] s_Kinds =
            {
                ("Projects", n => n is NodeProject), ("Packages", n => n is NodePackage), ("Types", n => n is NodeType),
                ("Methods", n => n is NodeMethod), ("Fields", n => n is NodeField), ("Members", n => n is NodeMethod || n is NodeField),
            };

            protected override object Invoke(MethodInfo method, object[] args)
            {
                var elements = ((System.Collections.IEnumerable)args[0]).Cast<NodeBase>().ToList();
                var itemType = method.ReturnType.GetGenericArguments()[0];
                IEnumerable<NodeBase> result;
                if (method.Name == "OrderByHierarchy")
                {
                    result = elements.OrderBy(n => n.FullName, StringComparer.Ordinal);
                }
                else
                {
                    var name = method.Name;
                    bool us = name.StartsWith("UsAnd");
                    var parts = name.Replace("UsAndOur", "").Replace("UsAnd", "").Split(new[] { "And" }, StringSplitOptions.RemoveEmptyEntries);
                    var found = new List<NodeBase>();
                    foreach (var part in parts)
                    {
                        bool parent = part.StartsWith("Parent");
                        bool nested = part.StartsWith("Nested") || part == "TypesAndOurNestedTypes";
                        var kinds = s_Kinds.Where(k => part.Contains(k.word) || (k.word == "Packages" && part.EndsWith("PackagesTypesAndMembers"))).ToList();
                        if (part.Contains("PackagesTypes")) kinds = s_Kinds.Where(k => k.word != "Projects").ToList();
                        if (part == "Members" && !parent) kinds = s_Kinds.Where(k => k.word == "Members").ToList();
                        foreach (var e in elements)
                        {
                            var related = parent ? Ancestors(e) : nested ? e.MeAndRecursiveNodes().Skip(1).Where(n => n is NodeType) : e.MeAndRecursiveNodes().Skip(1);
                            found.AddRange(related.Where(n => kinds.Any(k => k.test(n)) || (nested && n is NodeType)));
                        }
                    }
                    result = (us ? elements.Concat(found) : found).Distinct();
                }
                var cast = typeof(Enumerable).GetMethod(nameof(Enumerable.Cast)).MakeGenericMethod(itemType);
                return cast.Invoke(null, new object[] { result.Where(n => itemType.IsInstanceOfType(n)).ToList() });
            }

            static IEnumerable<NodeBase> Ancestors(NodeBase node)
            {
                for (var p = node.m_Parent; p != null; p = p.m_Parent) yield return p;
                if (node.m_ProjectParent != null) yield return node.m_ProjectParent;
            }
        }

        /// <summary>Uses, inheritance, creation and field assignment over the code model's edges.</summary>
        sealed class SequenceUsage : ExtensionMethodsSequenceUsage.IExtensionMethodsSequenceUsage
        {
            sealed class Metric<T> : ICodeMetric<T, ushort> where T : class, ICodeElement
            {
                sealed class Value : ICodeMetricValue<T, ushort>
                {
                    public T CodeElement { get; internal set; }
                    ushort ICodeMetricValue<T, ushort>.Value => V;
                    internal ushort V;
                }

                readonly Dictionary<T, ushort> m_Values;
                internal Metric(Dictionary<T, ushort> values) { m_Values = values; }
                public int DefinitionDomainCount => m_Values.Count;
                public IEnumerable<T> DefinitionDomain => m_Values.Keys;
                public bool DefinedFor(T codeElement) => m_Values.ContainsKey(codeElement);
                public ushort? ValueOf(T codeElement) => m_Values.TryGetValue(codeElement, out var v) ? v : (ushort?)null;
                public ushort? this[T codeElement] => ValueOf(codeElement);
                public IEnumerable<T> ElementsWithValue(ushort value) => m_Values.Where(kv => kv.Value == value).Select(kv => kv.Key);
                public IEnumerable<ushort> Values => m_Values.Values;
                public ushort? MinValue => m_Values.Count == 0 ? (ushort?)null : m_Values.Values.Min();
                public ushort? MaxValue => m_Values.Count == 0 ? (ushort?)null : m_Values.Values.Max();
                public IEnumerator<ICodeMetricValue<T, ushort>> GetEnumerator() => m_Values.Select(kv => (ICodeMetricValue<T, ushort>)new Value { CodeElement = kv.Key, V = kv.Value }).GetEnumerator();
                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
            }

            static NodeBase N(object o) => (NodeBase)o;
            static bool Uses(object user, object used) => ((IUser)user).IsUsing((ICodeElement)used);

            /// <summary>The depth at which each element reaches one of the targets along the edges, 0 for a direct link.</summary>
            static Dictionary<T, ushort> Depths<T>(IEnumerable<T> from, IEnumerable<ICodeElement> targets, Func<NodeBase, IEnumerable<NodeBase>> next) where T : class, ICodeElement
            {
                var targetSet = new HashSet<NodeBase>(targets.Cast<NodeBase>());
                var result = new Dictionary<T, ushort>();
                foreach (var start in from)
                {
                    var seen = new HashSet<NodeBase> { N(start) };
                    var frontier = next(N(start)).ToList();
                    for (ushort depth = 0; frontier.Count > 0; depth++)
                    {
                        if (frontier.Any(targetSet.Contains)) { result[start] = depth; break; }
                        frontier = frontier.Where(seen.Add).SelectMany(next).Where(n => !seen.Contains(n)).Distinct().ToList();
                    }
                }
                return result;
            }

            public IEnumerable<TUsed> UsedByAny<TUsed, TUser>(IEnumerable<TUsed> used, IEnumerable<TUser> users) where TUsed : class, ICodeElement where TUser : class, IUser => used.Where(u => users.Any(x => Uses(x, u)));
            public IEnumerable<TUsed> UsedByAll<TUsed, TUser>(IEnumerable<TUsed> used, IEnumerable<TUser> users) where TUsed : class, ICodeElement where TUser : class, IUser => used.Where(u => users.All(x => Uses(x, u)));
            public IEnumerable<TUsed> IndirectlyUsedByAny<TUsed, TUser>(IEnumerable<TUsed> used, IEnumerable<TUser> users) where TUsed : class, ICodeElement where TUser : class, IUser => DepthOfIsUsedByAny(used, users).DefinitionDomain;
            public ICodeMetric<TUsed, ushort> DepthOfIsUsedByAny<TUsed, TUser>(IEnumerable<TUsed> used, IEnumerable<TUser> users) where TUsed : class, ICodeElement where TUser : class, IUser =>
                new Metric<TUsed>(Depths(used, users.Cast<ICodeElement>(), n => n.NodesWhichUseMe));
            public IEnumerable<TUser> UsingAny<TUser, TUsed>(IEnumerable<TUser> users, IEnumerable<TUsed> used) where TUser : class, IUser where TUsed : class, ICodeElement => users.Where(u => used.Any(x => Uses(u, x)));
            public IEnumerable<TUser> UsingAll<TUser, TUsed>(IEnumerable<TUser> users, IEnumerable<TUsed> used) where TUser : class, IUser where TUsed : class, ICodeElement => users.Where(u => used.All(x => Uses(u, x)));
            public IEnumerable<TUser> IndirectlyUsingAny<TUser, TUsed>(IEnumerable<TUser> users, IEnumerable<TUsed> used) where TUser : class, IUser where TUsed : class, ICodeElement => DepthOfIsUsingAny(users, used).DefinitionDomain;
            public ICodeMetric<TUser, ushort> DepthOfIsUsingAny<TUser, TUsed>(IEnumerable<TUser> users, IEnumerable<TUsed> used) where TUser : class, IUser where TUsed : class, ICodeElement =>
                new Metric<TUser>(Depths(users.Cast<ICodeElement>(), used.Cast<ICodeElement>(), n => n.NodesThatIUse).ToDictionary(kv => (TUser)(object)kv.Key, kv => kv.Value));
            public IEnumerable<TTagged> TaggedWithAnyAttributes<TTagged>(IEnumerable<TTagged> tagged, IEnumerable<IType> attributes) where TTagged : class, IAnnotationTarget => tagged.Where(t => attributes.Any(a => ((NodeBase)(object)t).HasAnnotation(a)));
            public IEnumerable<TTagged> TaggedWithAllAttributes<TTagged>(IEnumerable<TTagged> tagged, IEnumerable<IType> attributes) where TTagged : class, IAnnotationTarget => tagged.Where(t => attributes.All(a => ((NodeBase)(object)t).HasAnnotation(a)));
            public IEnumerable<IType> ThatDeriveFromAny(IEnumerable<IType> types, IEnumerable<IType> bases) => types.Where(t => t.BaseClasses.Intersect(bases).Any());
            public IEnumerable<IType> ThatDirectlyDeriveFromAny(IEnumerable<IType> types, IEnumerable<IType> bases) => types.Where(t => bases.Contains(t.BaseClass));
            public ICodeMetric<IType, ushort> DepthOfDeriveFromAny(IEnumerable<IType> types, IEnumerable<IType> bases) =>
                new Metric<IType>(types.Select(t => (t, d: t.BaseClasses.TakeWhile(b => !bases.Contains(b)).Count())).Where(x => x.d < x.t.BaseClasses.Count()).ToDictionary(x => x.t, x => (ushort)x.d));
            public IEnumerable<IType> ThatImplementAny(IEnumerable<IType> types, IEnumerable<IType> interfaces) => types.Where(t => t.InterfacesImplemented.Intersect(interfaces).Any());
            public IEnumerable<IType> ThatImplementAll(IEnumerable<IType> types, IEnumerable<IType> interfaces) => types.Where(t => interfaces.All(i => t.InterfacesImplemented.Contains(i)));
            public IEnumerable<IMethod> ThatAssignAnyFields(IEnumerable<IMethod> methods, IEnumerable<IField> fields) => methods.Where(m => m.FieldsAssigned.Intersect(fields).Any());
            public IEnumerable<IMethod> ThatIndirectlyAssignAnyFields(IEnumerable<IMethod> methods, IEnumerable<IField> fields) => DepthOfAssignAnyFields(methods, fields).DefinitionDomain;
            public ICodeMetric<IMethod, ushort> DepthOfAssignAnyFields(IEnumerable<IMethod> methods, IEnumerable<IField> fields) =>
                new Metric<IMethod>(Depths(methods.Cast<ICodeElement>(), methods.Where(m => m.FieldsAssigned.Intersect(fields).Any()).Cast<ICodeElement>(), n => n.NodesThatIUse.Prepend(n).OfType<NodeMethod>()).ToDictionary(kv => (IMethod)kv.Key, kv => kv.Value));
            public IEnumerable<IMethod> ThatCreateAny(IEnumerable<IMethod> methods, IEnumerable<IType> types) => methods.Where(m => types.Any(m.CreateA));
            public IEnumerable<IMethod> ThatIndirectlyCreateAny(IEnumerable<IMethod> methods, IEnumerable<IType> types) => DepthOfCreateAny(methods, types).DefinitionDomain;
            public ICodeMetric<IMethod, ushort> DepthOfCreateAny(IEnumerable<IMethod> methods, IEnumerable<IType> types) =>
                new Metric<IMethod>(Depths(methods.Cast<ICodeElement>(), methods.Where(m => types.Any(m.CreateA)).Cast<ICodeElement>(), n => n.NodesThatIUse.Prepend(n).OfType<NodeMethod>()).ToDictionary(kv => (IMethod)kv.Key, kv => kv.Value));
        }

        /// <summary>The NDepend.API query API over the CQLinq compiler and runner.</summary>
        sealed class Query : ExtensionMethodsQuery.IExtensionMethodsQuery
        {
            static NDepend.Helpers.IReadOnlyList<T> List<T>(IEnumerable<T> seq) => new ReadOnlyWrappedList<T>(seq.ToList());

            sealed class Unresolved : IQueryCompiledUnresolved
            {
                public string OriginalQueryString { get; internal set; }
                public IQueryCompiled Resolve(ICodeBase codeBase) => CQLinqCompiler.Compile(OriginalQueryString, codeBase, null);
                public IQueryCompiled Resolve(ICompareContext compareContext) => CQLinqCompiler.Compile(OriginalQueryString, compareContext.NewerCodeBase, compareContext);
            }

            public IQueryCompiled Compile(string queryString, ICodeBase codeBase) => CQLinqCompiler.Compile(queryString, codeBase, null);
            public IQueryCompiled Compile(string queryString, ICompareContext compareContext) => CQLinqCompiler.Compile(queryString, compareContext.NewerCodeBase, compareContext);
            public NDepend.Helpers.IReadOnlyList<IQueryCompiled> CompileMany(IEnumerable<string> queryStrings, ICodeBase codeBase) => List(queryStrings.Select(q => Compile(q, codeBase)));
            public NDepend.Helpers.IReadOnlyList<IQueryCompiled> CompileMany(IEnumerable<string> queryStrings, ICompareContext compareContext) => List(queryStrings.Select(q => Compile(q, compareContext)));
            public IQueryCompiledUnresolved CompileNoResolve(string queryString) => new Unresolved { OriginalQueryString = queryString };
            public NDepend.Helpers.IReadOnlyList<IQueryCompiledUnresolved> CompileManyNoResolve(IEnumerable<string> queryStrings) => List(queryStrings.Select(CompileNoResolve));
            public IQueryExecutionResult Execute(IQueryCompiledSuccess queryCompiledSuccess, QueryExecutionContext context) => CQLinqRunner.Execute(queryCompiledSuccess, context);
            public string ConvertToCQLinq(IQueryCompiledSuccess queryCompiledSuccess) => queryCompiledSuccess.OriginalQueryString;
            public KindOfCodeQuerySyntax GetKindOfCodeQuerySyntax(string queryString) => KindOfCodeQuerySyntax.CQLinq;

            public ICodeBaseView ComputeJustMyCode(IGroupOfGroups groupOfGroups, ICodeBase codeBase) =>
                QueriesRunner.Run(codeBase, null, groupOfGroups.AllQueriesRecursive.Where(q => CQLinqCompiler.Compile(q.QueryString, codeBase, null).KindOfCodeQueryExpression == KindOfCodeQueryExpression.NotMyCode), null, null).JustMyCode;

            public bool TryGetQueryName(string queryString, out string queryName) => (queryName = new CQLinqQueryText(queryString).Name) != null;
            public bool TryGetQueryDescription(string queryString, StringFormattingKind kind, out string description) => (description = new CQLinqQueryText(queryString).Description) != null;
            public bool TryGetRuleHowToFix(string ruleString, StringFormattingKind kind, out string ruleHowToFix) { ruleHowToFix = null; return false; }

            public bool IsActiveAndAllParentGroupActive(IQuery query) => query.IsActive && (query.Parent == null || IsActiveAndAllParentGroupActive(query.Parent));
            public bool IsActiveAndAllParentGroupActive(IGroup group) => group.IsActive && (!(group.Parent is IGroup parent) || IsActiveAndAllParentGroupActive(parent));

            public IRule GetRule(IQuery query)
            {
                var text = new CQLinqQueryText(query.QueryString);
                return text.Kind == KindOfCodeQueryExpression.Rule ? new Rule(text.Name, query.Parent?.Name, text.Description, query.IsCriticalRule) : null;
            }

            public IRuleIssues GetIssues(IRule rule, IQueryExecutionSuccessResult result, IssueReferenceRecord issueReferenceRecord) => RuleIssues.FromResult(result, rule.IsCritical, null);
            public IQualityGate GetQualityGate(IQueryExecutionSuccessResult result) => (result as NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult.IQueryExecutionSuccessResultInternal)?.GetQualityGate();
        }

        sealed class Trend : ExtensionMethodsTrend.IExtensionMethodsTrend
        {
            public ITrendStore GetTrendStoreFromDirectory(IAbsoluteDirectoryPath dir) => throw new NotSupportedException("The trend metrics are read from TrendMetrics/*.xml by MetricsProvider.");
        }

        sealed class Debt : ExtensionMethodsDebt.IExtensionMethodsDebt
        {
            public IDebtFormatter CreateDebtFormatter(DebtSettings debtSettings) => new DebtFormatter(debtSettings);
        }

        sealed class Misc : ExtensionMethodsMisc.IExtensionMethodsMisc
        {
            public ICodeBaseView GetDefaultJustMyCode(ICodeBase codeBase) => codeBase.Application;
            public IIssuesSet GetDefaultIssuesSet(ICodeBase codeBase) => new IssuesSetImpl(codeBase, null);
            public IIssuesSetDiff GetDefaultIssuesSetDiff(ICodeBase codeBase) => new IssuesSetDiffImpl(null, null, null);
        }
    }

    /// <summary>Durations as money and as man-days, man-months and man-years of the debt settings' working time.</summary>
    sealed class DebtFormatter : IDebtFormatter
    {
        internal DebtFormatter(DebtSettings debtSettings)
        {
            DebtSettings = debtSettings;
        }

        public DebtSettings DebtSettings { get; }
        double HoursPerDay => DebtSettings.NumberOfWorkHourPerDay;
        double DaysPerYear => DebtSettings.NumberOfWorkDayPerYear;
        static string N(double v) => v.ToString("0.##", CultureInfo.InvariantCulture);

        public string ToString(TimeSpan duration) => ToString(duration, DebtSettings.DebtStringFormat);

        public string ToString(TimeSpan duration, string format) => (format ?? DebtStringFormat.TAG_MAN_DAY)
            .Replace(DebtStringFormat.TAG_MONEY_DETAILLED, ToMoneyStringDetailled(duration)).Replace(DebtStringFormat.TAG_MONEY, ToMoneyString(duration))
            .Replace(DebtStringFormat.TAG_MAN_DAY_DOUBLE, N(ToManDay(duration))).Replace(DebtStringFormat.TAG_MAN_DAY_DETAILLED, ToManDayStringDetailled(duration)).Replace(DebtStringFormat.TAG_MAN_DAY, ToManDayString(duration))
            .Replace(DebtStringFormat.TAG_MAN_MONTH_DOUBLE, N(ToManMonth(duration))).Replace(DebtStringFormat.TAG_MAN_MONTH_DETAILLED, ToManMonthStringDetailled(duration)).Replace(DebtStringFormat.TAG_MAN_MONTH, ToManMonthString(duration))
            .Replace(DebtStringFormat.TAG_MAN_YEAR_DOUBLE, N(ToManYear(duration))).Replace(DebtStringFormat.TAG_MAN_YEAR_DETAILLED, ToManYearStringDetailled(duration)).Replace(DebtStringFormat.TAG_MAN_YEAR, ToManYearString(duration));

        public double ToMoney(TimeSpan duration) => duration.TotalHours * DebtSettings.MoneyPerManHour;
        public double? ToMoney(TimeSpan? duration) => duration.HasValue ? ToMoney(duration.Value) : (double?)null;
        public double ToMoney(NDepend.TechnicalDebt.Debt debt) => ToMoney(debt.Value);
        public double? ToMoney(NDepend.TechnicalDebt.Debt? debt) => debt.HasValue ? ToMoney(debt.Value.Value) : (double?)null;
        public double ToMoney(AnnualInterest annualInterest) => ToMoney(annualInterest.Value);
        public double? ToMoney(AnnualInterest? annualInterest) => annualInterest.HasValue ? ToMoney(annualInterest.Value.Value) : (double?)null;
        public string ToMoneyString(TimeSpan duration) => DebtSettings.CurrencyLocation == BeforeAfter.Before ? DebtSettings.Currency + N(Math.Round(ToMoney(duration))) : N(Math.Round(ToMoney(duration))) + DebtSettings.Currency;
        public string ToMoneyStringDetailled(TimeSpan duration) => DebtSettings.CurrencyLocation == BeforeAfter.Before ? DebtSettings.Currency + N(ToMoney(duration)) : N(ToMoney(duration)) + DebtSettings.Currency;

        public double ToManDay(TimeSpan duration) => duration.TotalHours / HoursPerDay;
        public double? ToManDay(TimeSpan? duration) => duration.HasValue ? ToManDay(duration.Value) : (double?)null;
        public double ToManDay(NDepend.TechnicalDebt.Debt debt) => ToManDay(debt.Value);
        public double? ToManDay(NDepend.TechnicalDebt.Debt? debt) => debt.HasValue ? ToManDay(debt.Value.Value) : (double?)null;
        public double ToManDay(AnnualInterest annualInterest) => ToManDay(annualInterest.Value);
        public double? ToManDay(AnnualInterest? annualInterest) => annualInterest.HasValue ? ToManDay(annualInterest.Value.Value) : (double?)null;

        public int ToManDay(TimeSpan duration, out TimeSpan residualHoursMinutesSeconds)
        {
            int days = (int)Math.Floor(ToManDay(duration));
            residualHoursMinutesSeconds = duration - TimeSpan.FromHours(days * HoursPerDay);
            return days;
        }

        /// <summary>"3d 4h", "5h 30min" or "12min": whole man-days, then hours, then minutes; a negative duration leads with "-".</summary>
        public string ToManDayString(TimeSpan duration)
        {
            if (duration < TimeSpan.Zero) return "-" + ToManDayString(duration.Negate());
            int days = ToManDay(duration, out var rest);
            if (days > 0) return days + "d" + (rest.Hours > 0 ? " " + rest.Hours + "h" : "");
            if (rest.Hours > 0) return rest.Hours + "h" + (rest.Minutes > 0 ? " " + rest.Minutes + "min" : "");
            return rest.Minutes + "min";
        }

        public string ToManDayStringDetailled(TimeSpan duration)
        {
            int days = ToManDay(duration, out var rest);
            return days + " man-day" + (days == 1 ? "" : "s") + " " + rest.Hours + "h " + rest.Minutes + "min";
        }

        public double ToManMonth(TimeSpan duration) => ToManDay(duration) * 12 / DaysPerYear;
        public double? ToManMonth(TimeSpan? duration) => duration.HasValue ? ToManMonth(duration.Value) : (double?)null;
        public double ToManMonth(NDepend.TechnicalDebt.Debt debt) => ToManMonth(debt.Value);
        public double? ToManMonth(NDepend.TechnicalDebt.Debt? debt) => debt.HasValue ? ToManMonth(debt.Value.Value) : (double?)null;
        public double ToManMonth(AnnualInterest annualInterest) => ToManMonth(annualInterest.Value);
        public double? ToManMonth(AnnualInterest? annualInterest) => annualInterest.HasValue ? ToManMonth(annualInterest.Value.Value) : (double?)null;

        public int ToManMonth(TimeSpan duration, out int residualDays, out TimeSpan residualHoursMinutesSeconds)
        {
            int months = (int)Math.Floor(ToManMonth(duration));
            residualDays = ToManDay(duration - TimeSpan.FromHours(months * DaysPerYear / 12 * HoursPerDay), out residualHoursMinutesSeconds);
            return months;
        }

        public string ToManMonthString(TimeSpan duration) => N(ToManMonth(duration)) + " man-months";
        public string ToManMonthStringDetailled(TimeSpan duration) { int m = ToManMonth(duration, out var d, out var r); return m + " man-months " + d + "d " + r.Hours + "h"; }

        public double ToManYear(TimeSpan duration) => ToManDay(duration) / DaysPerYear;
        public double? ToManYear(TimeSpan? duration) => duration.HasValue ? ToManYear(duration.Value) : (double?)null;
        public double ToManYear(NDepend.TechnicalDebt.Debt debt) => ToManYear(debt.Value);
        public double? ToManYear(NDepend.TechnicalDebt.Debt? debt) => debt.HasValue ? ToManYear(debt.Value.Value) : (double?)null;
        public double ToManYear(AnnualInterest annualInterest) => ToManYear(annualInterest.Value);
        public double? ToManYear(AnnualInterest? annualInterest) => annualInterest.HasValue ? ToManYear(annualInterest.Value.Value) : (double?)null;

        public int ToManYear(TimeSpan duration, out int residualDays, out TimeSpan residualHoursMinutesSeconds)
        {
            int years = (int)Math.Floor(ToManYear(duration));
            residualDays = ToManDay(duration - TimeSpan.FromHours(years * DaysPerYear * HoursPerDay), out residualHoursMinutesSeconds);
            return years;
        }

        public string ToManYearString(TimeSpan duration) => N(ToManYear(duration)) + " man-years";
        public string ToManYearStringDetailled(TimeSpan duration) { int y = ToManYear(duration, out var d, out var r); return y + " man-years " + d + "d " + r.Hours + "h"; }

        /// <summary>The rating of the debt over the effort to develop the element (its lines of code).</summary>
        public DebtRating? ToDebtRating(NDepend.TechnicalDebt.Debt debt, ICodeElement codeElement)
        {
            var ratio = ToDebtRatio(debt, codeElement);
            if (ratio == null) return null;
            var s = DebtSettings;
            return ratio < s.A2B_RatingThreshold ? DebtRating.A : ratio < s.B2C_RatingThreshold ? DebtRating.B : ratio < s.C2D_RatingThreshold ? DebtRating.C : ratio < s.D2E_RatingThreshold ? DebtRating.D : DebtRating.E;
        }

        public NDepend.TechnicalDebt.Debt? CostToReachRating(NDepend.TechnicalDebt.Debt debt, ICodeElement codeElement, DebtRating ratingToReach) => null;
        public NDepend.TechnicalDebt.Debt? CostToReachBetterRating(NDepend.TechnicalDebt.Debt debt, ICodeElement codeElement) => null;

        public double? ToDebtRatio(NDepend.TechnicalDebt.Debt debt, ICodeElement codeElement)
        {
            var effort = EffortToDevelop(codeElement);
            return effort == null || effort.Value.Ticks == 0 ? (double?)null : 100.0 * debt.Value.Ticks / effort.Value.Ticks;
        }

        public string ToDebtRatioString(NDepend.TechnicalDebt.Debt debt, ICodeElement codeElement) => ToDebtRatio(debt, codeElement) is double r ? N(r) + "%" : "";

        public Severity ToSeverity(AnnualInterest annualInterest)
        {
            var v = annualInterest.Value;
            var s = DebtSettings;
            return v >= s.Critical2Blocker_SeverityThreshold.Value ? Severity.Blocker : v >= s.Major2Critical_SeverityThreshold.Value ? Severity.Critical
                : v >= s.Minor2Major_SeverityThreshold.Value ? Severity.High : v >= s.Info2Minor_SeverityThreshold.Value ? Severity.Medium : Severity.Low;
        }

        public AnnualInterest AnnualInterestThreshold(Severity severity)
        {
            var s = DebtSettings;
            switch (severity)
            {
                case Severity.Blocker: return s.Critical2Blocker_SeverityThreshold;
                case Severity.Critical: return s.Major2Critical_SeverityThreshold;
                case Severity.High: return s.Minor2Major_SeverityThreshold;
                case Severity.Medium: return s.Info2Minor_SeverityThreshold;
                default: return AnnualInterest.Zero;
            }
        }

        public TimeSpan? EffortToDevelop(ICodeElement codeElement)
        {
            var loc = (codeElement as ICodeContainer)?.NbLinesOfCode ?? (codeElement as IMethod)?.NbLinesOfCode;
            return loc == null ? (TimeSpan?)null : TimeSpan.FromTicks(DebtSettings.EstimatedEffortToDevelopOneLogicalLineOfCode.Ticks * (long)loc.Value);
        }
    }
}

namespace NDepend.AnalysisImpl
{
    sealed class APIInitializerImplAnalysis : NDependServicesProvider.IAPIInitializerAnalysis
    {
        public ExtensionMethodsProjectAnalysis.IExtensionMethodsProjectRunAnalysis ExtensionMethodsProjectRunAnalysis { get; } = new Impl();
        public NDepend.CodeModel.ExtensionMethodsTooling.IExtensionMethodsTooling ExtensionMethodsToolingImpl { get; } = new Impl();
        public ExtensionMethodsQuery.IQueryOptionsReader QueryOptionsReaderImpl { get; } = new Impl();

        sealed class Impl : ExtensionMethodsProjectAnalysis.IExtensionMethodsProjectRunAnalysis, NDepend.CodeModel.ExtensionMethodsTooling.IExtensionMethodsTooling, ExtensionMethodsQuery.IQueryOptionsReader
        {
            public bool TryOpenSource(ICodeElement codeElement, out string failureReason) { failureReason = "No source editor is available."; return false; }
            public bool TryCompareSourceWith(ISourceDecl sourceDecl, ISourceDecl sourceDeclOther, out string failureReason) { failureReason = "No source comparer is available."; return false; }
            public TimeSpan GetCQLinqExecutionTimeOut() => TimeSpan.FromSeconds(10);
        }
    }
}

// Imported by the platform's API initializer; no type is taken from it.
namespace NDepend.DotNet.NDependServices { }
