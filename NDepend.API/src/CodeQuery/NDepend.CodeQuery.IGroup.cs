/*
 * A group of queries that, by extending IGroupOfGroups, can also hold child groups.
 */
namespace NDepend.CodeQuery
{
using NDepend.Helpers;
	/// <summary>
	/// Represents a group of queries.
	/// </summary>
	public interface IGroup : IGroupOfGroups, IControllerChild
	{
		IGroupOfGroups Parent { get; }

		string Name { get; }

		/// <summary>
		/// Each setter and query-list edit returns an IGroup, so callers go on with the returned
		/// group.
		/// </summary>
		IGroup SetName(string newName);

		bool IsActive { get; }

		IGroup SetIsActive(bool newIsActive);

		bool ShownInReport { get; }

		IGroup SetShownInReport(bool newShownInReport);

		bool IsExtractedFromCode { get; }

		IReadOnlyList<IQuery> ChildQueries { get; }

		int ChildQueriesCount { get; }

		bool ContainsQuery(IQuery query);

		IQuery GetQueryAt(int index);

		int IndexOfQuery(IQuery query);

		IGroup AddQuery(IQuery queryToAdd);

		IGroup RemoveQuery(IQuery queryToRemove);

		IGroup ReplaceQuery(IQuery queryToReplace, IQuery newQuery);

		IGroup MoveQueryToIndex(int index, IQuery queryToMove);

		/// <summary>
		/// Takes the controller that the copy will belong to.
		/// </summary>
		IGroup CloneDeep(IController controller);
	}
}
