/*
 * A single code query held in a group (Parent), with its text, report display flags and activation
 * state.
 */
namespace NDepend.CodeQuery
{
	/// <summary>
	/// Represents a code query.
	/// </summary>
	public interface IQuery : IControllerChild
	{
		IGroup Parent { get; }

		IGroupOfGroups RootParent { get; }

		bool EqualsTo(IQuery queryToCompareWith);

		/// <summary>
		/// Takes the controller that the clone will belong to.
		/// </summary>
		IQuery Clone(IController controller);

		bool IsActive { get; }

		IQuery SetIsActive(bool isActive);

		bool IsExtractedFromCode { get; }

		bool DisplayListInReport { get; }

		bool DisplayStatInReport { get; }

		bool DisplaySelectionViewInReport { get; }

		bool IsCriticalRule { get; }

		string QueryString { get; }
	}
}
