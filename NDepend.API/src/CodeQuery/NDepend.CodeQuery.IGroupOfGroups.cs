/*
 * A set of query groups that also knows the root of its tree; IsRootParent tells whether it is
 * that root.
 */
namespace NDepend.CodeQuery
{
using NDepend.Helpers;
	/// <summary>
	/// Represents a set of groups of queries.
	/// </summary>
	public interface IGroupOfGroups : IControllerChild
	{
		IGroupOfGroups RootParent { get; }

		bool IsRootParent { get; }

		IReadOnlyList<IGroup> ChildGroups { get; }

		int ChildGroupsCount { get; }

		bool ContainsGroup(IGroup group);

		IGroup GetGroupAt(int index);

		int IndexOfGroup(IGroup group);

		/// <summary>
		/// Unlike ChildGroups, this list and AllGroupsRecursive also reach into nested groups.
		/// </summary>
		IReadOnlyList<IQuery> AllQueriesRecursive { get; }

		IReadOnlyList<IGroup> AllGroupsRecursive { get; }

		/// <summary>
		/// Each edit returns an IGroupOfGroups for the caller to keep using.
		/// </summary>
		IGroupOfGroups AddGroup(IGroup groupToAdd);

		IGroupOfGroups RemoveGroup(IGroup groupToRemove);

		IGroupOfGroups ReplaceGroup(IGroup groupToReplace, IGroup newGroup);

		IGroupOfGroups MoveGroupToIndex(int index, IGroup groupToMove);

		IGroupOfGroups AddRange(System.Collections.Generic.IEnumerable<IGroup> groups);

		IGroupOfGroups CloneDeep(IController controller);
	}
}
