using NDepend.CodeModel;
namespace NDepend.CodeQuery
{
using NDepend.Helpers;
	/// <summary>
	/// Represents a compiled code query.
	/// </summary>
	public interface IQueryCompiled
	{
		string OriginalQueryString { get; }

		KindOfCodeQuerySyntax KindOfCodeQuerySyntax { get; }

		KindOfCodeQueryExpression KindOfCodeQueryExpression { get; }

		/// <summary>
		/// When true, read QueryCompiledError; otherwise read QueryCompiledSuccess.
		/// </summary>
		bool HasErrors { get; }

		IQueryCompiledSuccess QueryCompiledSuccess { get; }

		IQueryCompiledError QueryCompiledError { get; }
	}

	/// <summary>
	/// Represents a code query whose compilation failed.
	/// </summary>
	public interface IQueryCompiledError : IQueryCompiled
	{
		IReadOnlyList<IQueryCompilationError> Errors { get; }
	}

	/// <summary>
	/// Represents a code query successfully compiled.
	/// </summary>
	public interface IQueryCompiledSuccess : IQueryCompiled
	{
		ICodeBase CodeBaseOnWhichToExecute { get; }

		ICompareContext CompareContextOnWhichToExecute { get; }

		/// <summary>
		/// Each RelyOnX flag reflects one bit of RelyOn; when CompareContext is set, the query runs
		/// against CompareContextOnWhichToExecute rather than a single code base.
		/// </summary>
		bool RelyOnCompareContext { get; }

		bool RelyOnJustMyCode { get; }

		bool RelyOnCodeCoverageData { get; }

		bool RelyOnIssuesSet { get; }

		bool RelyOnIssuesSetDiff { get; }

		bool RelyOnQualityGates { get; }

		QueryRelyOn RelyOn { get; }

		RecordCellType KindOfMatch { get; }
	}

	/// <summary>
	/// Represents a compiled code query not yet resolved against a code base.
	/// </summary>
	public interface IQueryCompiledUnresolved
	{
		string OriginalQueryString { get; }

		/// <summary>
		/// A query compiled once can be bound to several code bases or to several comparisons.
		/// </summary>
		IQueryCompiled Resolve(ICodeBase codeBase);

		IQueryCompiled Resolve(ICompareContext compareContext);
	}
}
