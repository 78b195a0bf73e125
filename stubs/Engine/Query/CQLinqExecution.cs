// Stand-in for the engine's CQLinq runner (NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult):
// runs a compiled query over the code model with the domain names CQLinq offers (codeBase,
// Application, JustMyCode, Types, Methods, Issues, ...) and turns what it returns into the NDepend.API
// RecordBase rows, a scalar value, a rule's issues or a quality gate's status.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;
using NDepend.Core.IssuesImpl;
using NDepend.Helpers;
using NDepend.Issue;
using NDepend.TechnicalDebt;

namespace NDepend.Core.CodeQueryImpl.InternalAPI.Compilation
{
    /// <summary>The names a CQLinq query can use (the globals of its script).</summary>
    public sealed class CQLinqContext
    {
        internal CQLinqContext(QueryExecutionContext context, ICompareContext compareContext)
        {
            codeBase = context.CodeBase;
            this.context = context;
            this.compareContext = compareContext;
            var justMyCode = context.JustMyCode;
            JustMyCode = justMyCode;
            Application = codeBase.Application;
            ThirdParty = codeBase.ThirdParty;
            NDepend.Reserved.CQLinq.ExtensionMethodsCQLinqEngine.Register(this);
        }

        // Read when a query uses them: the context falls back to the code base's defaults otherwise.
        IIssuesSet m_IssuesSet => context.IssuesSet;
        IIssuesSetDiff m_IssuesSetDiff => context.IssuesSetDiff;

        public readonly ICodeBase codeBase;
        public readonly QueryExecutionContext context;
        public readonly ICompareContext compareContext;
        public readonly ICodeBaseView Application;
        public readonly ICodeBaseView ThirdParty;
        public readonly ICodeBaseView JustMyCode;
        public ICodeBase codeBaseInBaseline => compareContext?.OlderCodeBase;

        public IEnumerable<NDepend.CodeModel.IProject> Projects => Application.Projects;
        public IEnumerable<NDepend.CodeModel.IProject> Assemblies => Application.Projects;
        public IEnumerable<IPackage> Packages => Application.Packages;
        public IEnumerable<IPackage> Namespaces => Application.Namespaces;
        public IEnumerable<IType> Types => Application.Types;
        public IEnumerable<IMethod> Methods => Application.Methods;
        public IEnumerable<IField> Fields => Application.Fields;
        public IEnumerable<IMember> Members => Application.Members;
        public IEnumerable<ICodeElement> CodeElements => Application.CodeElements;
        public IEnumerable<IImportedIssue> ImportedIssues => codeBase.ImportedIssues;

        public IEnumerable<IIssue> Issues => m_IssuesSet?.AllIssues ?? Enumerable.Empty<IIssue>();
        public IEnumerable<IRule> Rules => m_IssuesSet?.AllRules ?? Enumerable.Empty<IRule>();
        public IEnumerable<IQualityGate> QualityGates => m_IssuesSet?.AllQualityGates ?? Enumerable.Empty<IQualityGate>();
        public IEnumerable<IIssue> IssuesInBaseline => m_IssuesSetDiff?.OlderIssuesSet?.AllIssues ?? Enumerable.Empty<IIssue>();
        public IEnumerable<IRule> RulesInBaseline => m_IssuesSetDiff?.OlderIssuesSet?.AllRules ?? Enumerable.Empty<IRule>();
        public IEnumerable<IQualityGate> QualityGatesInBaseline => m_IssuesSetDiff?.OlderIssuesSet?.AllQualityGates ?? Enumerable.Empty<IQualityGate>();

        readonly Dictionary<string, NDepend.Reserved.CQLinq.CQLinqNamedElements> m_Named = new Dictionary<string, NDepend.Reserved.CQLinq.CQLinqNamedElements>();

        /// <summary>The code elements of this full name, which the compiler passes to a dependency form written with a name (a.IsUsing("N.T")).</summary>
        public NDepend.Reserved.CQLinq.CQLinqNamedElements Named(string fullName)
        {
            lock (m_Named)
            {
                if (!m_Named.TryGetValue(fullName, out var named)) m_Named[fullName] = named = new NDepend.Reserved.CQLinq.CQLinqNamedElements(codeBase.CodeElements.Where(e => e.FullName == fullName).ToList());
                return named;
            }
        }
    }

    /// <summary>Runs compiled queries.</summary>
    public static class CQLinqRunner
    {
        static readonly TimeSpan s_DefaultTimeOut = TimeSpan.FromSeconds(10);

        public static IQueryExecutionResult Execute(IQueryCompiledSuccess compiledSuccess, QueryExecutionContext context)
        {
            var compiled = (QueryCompiled)compiledSuccess;
            var watch = Stopwatch.StartNew();
            try
            {
                var globals = new CQLinqContext(context, compiled.CompareContextOnWhichToExecute);
                var timeOut = context.CQLinqQueryExecTimeOut ?? s_DefaultTimeOut;
                var task = Task.Run(() => compiled.Script.RunAsync(globals));
                if (!task.Wait(timeOut))
                {
                    return new QueryExecutionResult(compiled.OriginalQueryString, QueryExecutionStatus.TimeOut, null, null, watch.Elapsed);
                }
                var value = task.Result.ReturnValue;
                var success = new QueryExecutionSuccessResult(compiled, context, value);
                return new QueryExecutionResult(compiled.OriginalQueryString, QueryExecutionStatus.Success, success, null, watch.Elapsed);
            }
            catch (Exception e)
            {
                var inner = e is AggregateException a && a.InnerException != null ? a.InnerException : e;
                inner = inner is TargetInvocationException t && t.InnerException != null ? t.InnerException : inner;
                return new QueryExecutionResult(compiled.OriginalQueryString, QueryExecutionStatus.Exception, null, inner, watch.Elapsed);
            }
        }

        #region records
        static readonly Type[] s_ElementInterfaces =
        {
            typeof(IMethod), typeof(IField), typeof(IType), typeof(IPackage), typeof(NDepend.CodeModel.IProject), typeof(IIssue), typeof(IRule),
            typeof(IQualityGate), typeof(IMember), typeof(ICodeContainer), typeof(ICodeElementParent), typeof(ICodeElement),
        };

        /// <summary>The type a record cell is declared with: the NDepend.API interface of a code element or sequence, or the value's own type.</summary>
        internal static Type CellType(Type type)
        {
            if (RecordCellTypeHelper.GetEnumValFromType(type) != RecordCellType.Unknow) return type;
            var element = s_ElementInterfaces.FirstOrDefault(i => i.IsAssignableFrom(type));
            if (element != null) return element;
            var seq = type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (seq != null && type != typeof(string))
            {
                var item = CellType(seq.GetGenericArguments()[0]);
                var seqType = typeof(IEnumerable<>).MakeGenericType(item);
                if (RecordCellTypeHelper.GetEnumValFromType(seqType) != RecordCellType.Unknow) return seqType;
            }
            return typeof(object);
        }

        internal static bool IsAnonymous(Type type) => type.Name.Contains("AnonymousType");

        internal static RecordBase ToRecord(object row, Type itemType, PropertyInfo[] properties)
        {
            var values = properties == null ? new[] { row } : properties.Select(p => p.GetValue(row)).ToArray();
            var types = (properties == null ? new[] { itemType } : properties.Select(p => p.PropertyType)).Select(CellType).ToArray();
            var recordType = RecordBase.RecordTypes[types.Length - 1].MakeGenericType(types);
            var ctor = recordType.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0];
            return (RecordBase)ctor.Invoke(values);
        }
        #endregion
    }

    sealed class QueryExecutionResult : IQueryExecutionResult
    {
        internal QueryExecutionResult(string query, QueryExecutionStatus status, IQueryExecutionSuccessResult success, Exception exception, TimeSpan duration)
        {
            OriginalQueryString = query;
            Status = status;
            SuccessResult = success;
            Exception = exception;
            ExecutionDuration = duration;
        }

        public string OriginalQueryString { get; }
        public QueryExecutionStatus Status { get; }
        public IQueryExecutionSuccessResult SuccessResult { get; }
        public Exception Exception { get; }
        public TimeSpan ExecutionDuration { get; }
    }

    /// <summary>What a query gave: its rows (or scalar), and for a rule or a quality gate what it says.</summary>
    sealed class QueryExecutionSuccessResult : NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult.IQueryExecutionSuccessResultInternal
    {
        readonly QueryCompiled m_Compiled;
        readonly List<RecordBase> m_Records = new List<RecordBase>();
        readonly List<string> m_ColumnsNames = new List<string>();
        readonly QualityGate m_QualityGate;

        internal QueryExecutionSuccessResult(QueryCompiled compiled, QueryExecutionContext context, object value)
        {
            m_Compiled = compiled;
            CodeBaseOnWhichQueryHasBeenExecuted = context.CodeBase;
            CompareContextOnWhichQueryHasBeenExecuted = compiled.CompareContextOnWhichToExecute;
            var text = compiled.Text;
            if (value is IEnumerable seq && !(value is string))
            {
                var itemType = seq.GetType().GetInterfaces().Concat(new[] { seq.GetType() })
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))?.GetGenericArguments()[0] ?? typeof(object);
                var properties = CQLinqRunner.IsAnonymous(itemType) ? itemType.GetProperties().Take(RecordBase.MAX_ARITY).ToArray() : null;
                if (properties != null) m_ColumnsNames.AddRange(properties.Select(p => p.Name));
                else m_ColumnsNames.Add(CQLinqRunner.CellType(itemType).Name.TrimStart('I').ToLower() + "s");
                foreach (var row in seq)
                {
                    m_Records.Add(CQLinqRunner.ToRecord(row, itemType, properties));
                }
                var firstType = properties != null ? properties[0].PropertyType : itemType;
                KindOfMatch = RecordCellTypeHelper.GetEnumValFromType(CQLinqRunner.CellType(firstType));
                compiled.KindOfMatch = KindOfMatch;
            }
            else
            {
                IsSingleScalarResult = true;
                SingleScalarValue = value == null ? (double?)null : Convert.ToDouble(value);
            }

            double conditionValue = IsSingleScalarResult ? SingleScalarValue ?? 0 : m_Records.Count;
            if (text.Kind == KindOfCodeQueryExpression.Rule)
            {
                IsARuleViolated = text.WarnIf?.IsTrue(conditionValue) ?? text.FailIf?.IsTrue(conditionValue) ?? false;
            }
            if (text.Kind == KindOfCodeQueryExpression.QualityGate)
            {
                var status = text.FailIf != null && text.FailIf.IsTrue(conditionValue) ? QualityGateStatus.Fail
                    : text.WarnIf != null && text.WarnIf.IsTrue(conditionValue) ? QualityGateStatus.Warn : QualityGateStatus.Pass;
                m_QualityGate = new QualityGate(text, conditionValue, status);
                QualityGateStatus = status;
                if (!IsSingleScalarResult)
                {
                    IsSingleScalarResult = true;
                }
                SingleScalarValue = null;
            }
        }

        public ICodeBase CodeBaseOnWhichQueryHasBeenExecuted { get; }
        public ICompareContext CompareContextOnWhichQueryHasBeenExecuted { get; }
        public string OriginalQueryString => m_Compiled.OriginalQueryString;
        public bool IsARuleViolated { get; }
        public QualityGateStatus QualityGateStatus { get; }
        public KindOfCodeQueryExpression KindOfCodeQueryExpression => m_Compiled.KindOfCodeQueryExpression;
        public NDepend.Helpers.IReadOnlyList<RecordBase> Records => new ReadOnlyWrappedList<RecordBase>(m_Records);
        public RecordCellType KindOfMatch { get; }
        public bool IsSingleScalarResult { get; }
        public double? SingleScalarValue { get; }
        public NDepend.Helpers.IReadOnlyList<ICodeElement> TargetCodeElements => MatchedCodeElements;
        public NDepend.Helpers.IReadOnlyList<ICodeElement> MatchedCodeElements => FirstCells<ICodeElement>();
        public NDepend.Helpers.IReadOnlyList<IIssue> MatchedIssues => FirstCells<IIssue>();
        public NDepend.Helpers.IReadOnlyList<IRule> MatchedRules => FirstCells<IRule>();
        public NDepend.Helpers.IReadOnlyList<IQualityGate> MatchedQualityGates => FirstCells<IQualityGate>();
        public NDepend.Helpers.IReadOnlyList<string> ColumnsNames => new ReadOnlyWrappedList<string>(m_ColumnsNames);
        public string Description => m_Compiled.Text.Description;
        public QueryRelyOn RelyOn => m_Compiled.RelyOn;
        public IQualityGate GetQualityGate() => m_QualityGate;
        public bool DoWeShowSeverityIconWithInterest() => KindOfCodeQueryExpression == KindOfCodeQueryExpression.Rule && m_ColumnsNames.Contains("AnnualInterest");

        internal CQLinqQueryText Text => m_Compiled.Text;
        internal List<RecordBase> RecordList => m_Records;
        internal List<string> ColumnsList => m_ColumnsNames;

        NDepend.Helpers.IReadOnlyList<T> FirstCells<T>() where T : class =>
            new ReadOnlyWrappedList<T>(m_Records.Select(r => r[0].m_UntypedValue as T).Where(x => x != null).ToList());
    }
}
