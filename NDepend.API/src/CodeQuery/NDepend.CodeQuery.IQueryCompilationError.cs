namespace NDepend.CodeQuery
{
	/// <summary>
	/// Represents an error raised while compiling a code query.
	/// </summary>
	public interface IQueryCompilationError
	{
		string Description { get; }

		/// <summary>
		/// The error points at a span of the query text: for "abc" with start 1 and length 2, the
		/// span is "bc".
		/// </summary>
		int SubStringStartPos { get; }

		int SubStringLength { get; }
	}
}
