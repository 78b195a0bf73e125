/*
 * Declares how code queries and groups of queries are created and edited through one controller.
 * Most edits come in pairs: a Can method that returns false with a failure reason, and a Do method
 * that makes the change. Callers can ask with the Can method first and then act.
 */
using System.Collections.Generic;
namespace NDepend.CodeQuery
{
	/// <summary>
	/// Controls the creation and the edition of queries and groups of queries.
	/// </summary>
	public interface IController
	{
		/// <summary>
		/// Root of the tree; groups sit under it and queries sit inside groups.
		/// </summary>
		IGroupOfGroups RootParent { get; }

		IQuery CreateQuery(bool isActive, string queryString, bool displayStatInReport, bool displayListInReport, bool displaySelectionViewInReport, bool isCriticalRule);

		IGroup CreateGroup(string name, bool isActive, bool shownInReport, ICollection<IQuery> childQueries, ICollection<IGroup> childGroups);

		bool CanChangeGroupName(IGroup group, out string failureReason);

		/// <summary>
		/// Unlike CanChangeGroupName, this check is also given the proposed name.
		/// </summary>
		bool CanSetGroupName(IGroup group, string newName, out string failureReason);

		IGroup DoChangeGroupName(IGroup group, string newName);

		bool CanChangeGroupActivation(IGroup group, out string failureReason);

		IGroup DoChangeGroupActivation(IGroup group, bool active);

		bool CanChangeGroupShownInReport(IGroup group, out string failureReason);

		void DoChangeGroupShownInReport(IGroup group, bool shownInReport);

		bool CanChangeQueryActivation(IQuery query, out string failureReason);

		void DoChangeQueryActivation(IQuery query, bool active);

		/// <summary>
		/// This edit has no Can counterpart among these members.
		/// </summary>
		void DoUpdateQueryObject(IQuery oldQuery, IQuery newQuery);

		bool CanInsertGroupUnder(IGroupOfGroups setParent, out string failureReason);

		/// <summary>
		/// Takes an index, while DoAddGroup does not; both share the CanInsertGroupUnder check.
		/// </summary>
		void DoInsertGroup(IGroup groupToInsert, IGroupOfGroups oldSetParent, int index);

		void DoAddGroup(IGroup groupToAdd, IGroupOfGroups oldSetParent);

		bool CanDeleteGroup(IGroup groupToDelete, out string failureReason);

		void DoDeleteGroup(IGroup groupToDelete);

		bool CanDeleteQuery(IQuery queryToDelete, out string failureReason);

		void DoDeleteQuery(IQuery queryToDelete);

		bool CanInsertQueryUnder(IGroup groupParent, out string failureReason);

		void DoInsertQuery(IQuery queryToInsert, IGroup groupParentOldObj, int index);

		void DoAddQuery(IQuery queryToAdd, IGroup groupParentOldObj);
	}
}
