/*
 * Outcome of running a code query: a status beside a success result and an exception, plus the
 * execution time. The success result carries the code base and compare context used, the records
 * with their column names, and the matched code elements, issues, rules and quality gates.
 */
using System;
using NDepend.CodeModel;
using NDepend.Issue;
namespace NDepend.CodeQuery
{
using NDepend.Helpers;
	/// <summary>
	/// Represents the result of a code query execution.
	/// </summary>
	public interface IQueryExecutionResult
	{
		string OriginalQueryString { get; }

		/// <summary>
		/// QueryExecutionStatus.Error is the same value as Exception.
		/// </summary>
		QueryExecutionStatus Status { get; }

		IQueryExecutionSuccessResult SuccessResult { get; }

		Exception Exception { get; }

		TimeSpan ExecutionDuration { get; }
	}

	/// <summary>
	/// Represents the result of a successful code query execution.
	/// </summary>
	public interface IQueryExecutionSuccessResult
	{
		ICodeBase CodeBaseOnWhichQueryHasBeenExecuted { get; }

		ICompareContext CompareContextOnWhichQueryHasBeenExecuted { get; }

		string OriginalQueryString { get; }

		bool IsARuleViolated { get; }

		QualityGateStatus QualityGateStatus { get; }

		KindOfCodeQueryExpression KindOfCodeQueryExpression { get; }

		/// <summary>
		/// Record rows, whose columns are named in ColumnsNames.
		/// </summary>
		IReadOnlyList<RecordBase> Records { get; }

		RecordCellType KindOfMatch { get; }

		bool IsSingleScalarResult { get; }

		double? SingleScalarValue { get; }

		IReadOnlyList<ICodeElement> TargetCodeElements { get; }

		IReadOnlyList<ICodeElement> MatchedCodeElements { get; }

		IReadOnlyList<IIssue> MatchedIssues { get; }

		IReadOnlyList<IRule> MatchedRules { get; }

		IReadOnlyList<IQualityGate> MatchedQualityGates { get; }

		IReadOnlyList<string> ColumnsNames { get; }

		string Description { get; }
	}
}
