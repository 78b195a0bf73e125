/*
 * Two abstract base classes implement the query-result interfaces without holding any state or
 * running any logic. Each property is redeclared as abstract, so a concrete subclass must supply
 * every getter itself. All members are read-only properties, so instances expose results but offer
 * no way to change them.
 */
namespace NDepend.CodeQuery
{
    /// <summary>
    /// A subclass must report the query text, status, success result, exception and duration; this
    /// class adds no defaults for any of them.
    /// </summary>
    internal abstract class IQueryExecutionResultContract : IQueryExecutionResult
    {
        public abstract string OriginalQueryString { get; }

        public abstract QueryExecutionStatus Status { get; }

        public abstract IQueryExecutionSuccessResult SuccessResult { get; }

        public abstract System.Exception Exception { get; }

        public abstract System.TimeSpan ExecutionDuration { get; }
    }
    /// <summary>
    /// A subclass must provide every detail of a successful run: the code base, compare context,
    /// records, matched elements, issues, rules and quality gates, column names and scalar value.
    /// </summary>
    internal abstract class IQueryExecutionSuccessResultContract : IQueryExecutionSuccessResult
    {
        public abstract NDepend.CodeModel.ICodeBase CodeBaseOnWhichQueryHasBeenExecuted { get; }

        public abstract NDepend.CodeModel.ICompareContext CompareContextOnWhichQueryHasBeenExecuted { get; }

        public abstract string OriginalQueryString { get; }

        public abstract bool IsARuleViolated { get; }

        public abstract NDepend.Issue.QualityGateStatus QualityGateStatus { get; }

        public abstract KindOfCodeQueryExpression KindOfCodeQueryExpression { get; }

        public abstract NDepend.Helpers.IReadOnlyList<RecordBase> Records { get; }

        public abstract RecordCellType KindOfMatch { get; }

        public abstract bool IsSingleScalarResult { get; }

        /// <summary>
        /// The nullable type allows a result with no scalar value.
        /// </summary>
        public abstract double? SingleScalarValue { get; }

        public abstract NDepend.Helpers.IReadOnlyList<NDepend.CodeModel.ICodeElement> TargetCodeElements { get; }

        public abstract NDepend.Helpers.IReadOnlyList<NDepend.CodeModel.ICodeElement> MatchedCodeElements { get; }

        public abstract NDepend.Helpers.IReadOnlyList<NDepend.Issue.IIssue> MatchedIssues { get; }

        public abstract NDepend.Helpers.IReadOnlyList<NDepend.Issue.IRule> MatchedRules { get; }

        public abstract NDepend.Helpers.IReadOnlyList<NDepend.Issue.IQualityGate> MatchedQualityGates { get; }

        public abstract NDepend.Helpers.IReadOnlyList<string> ColumnsNames { get; }

        public abstract string Description { get; }
    }
}
