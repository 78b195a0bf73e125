using System.Collections;
using System.Collections.Generic;
namespace NDepend.Helpers
{
	/// <summary>
	/// Position before or after.
	/// </summary>
	public enum BeforeAfter
	{
		/// <summary>
		/// The default 0 is After.
		/// </summary>
		After = 0,
		Before = 1
	}

	/// <summary>
	/// Read-only collection.
	/// </summary>
	public interface IReadOnlyCollection<T> : IEnumerable<T>, IEnumerable
	{
		/// <summary>
		/// Declared in this namespace, so a file that also imports System.Collections.Generic must
		/// qualify the name to avoid ambiguity.
		/// </summary>
		int Count { get; }
	}

	/// <summary>
	/// Read-only list.
	/// </summary>
	public interface IReadOnlyList<T> : IReadOnlyCollection<T>, IEnumerable<T>, IEnumerable
	{
		T this[int index] { get; }
	}

	/// <summary>
	/// Kind of string formatting.
	/// </summary>
	public enum StringFormattingKind
	{
		Raw = 0,
		Readable = 1,
		Html = 2,
		Rtf = 3
	}

	/// <summary>
	/// Icon showing a trend.
	/// </summary>
	public enum TrendIcon
	{
		RedUp = 0,
		RedDown = 1,
		GreenUp = 2,
		GreenDown = 3,
		Constant = 4
	}
}
