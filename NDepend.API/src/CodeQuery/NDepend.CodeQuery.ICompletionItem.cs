namespace NDepend.CodeQuery
{
using NDepend.Helpers;
	/// <summary>
	/// Represents a completion item proposed while editing a code query.
	/// </summary>
	public interface ICompletionItem
	{
		string Text { get; }

		string DocumentationXml { get; }

		KindOfCompletionItem Kind { get; }

		/// <summary>
		/// Other signatures of the same item, for the editor to show alongside it.
		/// </summary>
		IReadOnlyList<ICompletionItem> Overloads { get; }
	}
}
