// Stand-in for the engine's query tree (NDepend.Core.API.Controller and the NDepend.API IGroup / IQuery it
// makes): the groups and queries of a project's Queries element, as the queries explorer edits them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NDepend.CodeQuery;
using NDepend.Helpers;
using NDepend.Path;

namespace NDepend.Core.API
{
    public enum WhatToSaveKind
    {
        NothingToSave,
        SaveModifiedRules,
        SaveModifiedRuleFile,
    }

    public sealed class WhatToSave
    {
        public WhatToSaveKind Kind { get; set; }
        public RootGroupRuleFileInfo RuleFileInfo { get; set; }
    }

    public enum DeleteOccurBeforeInsertInADragDropOp
    {
        No,
        Yes,
    }

    /// <summary>The controller with the events the queries explorer's persistence listens to.</summary>
    public interface IControllerAugmented : IController
    {
        event Action<IController, WhatToSave> RootParentChanged;
        event Action<IController, IGroup, IGroup> GroupObjectChanged;
        event Action<IController, IGroup> GroupInserted;
        event Action<IController, IGroup, DeleteOccurBeforeInsertInADragDropOp> GroupDeleted;
    }

    /// <summary>Owns a tree of groups and queries; the Do* operations change it in place and raise the events.</summary>
    public sealed class Controller : IControllerAugmented
    {
        public Controller()
        {
            Root = new QueryGroup(this, null, "", true, true);
        }

        internal QueryGroup Root { get; }
        public IGroupOfGroups RootParent => Root;

        public event Action<IController, WhatToSave> RootParentChanged;
        public event Action<IController, IGroup, IGroup> GroupObjectChanged;
        public event Action<IController, IGroup> GroupInserted;
        public event Action<IController, IGroup, DeleteOccurBeforeInsertInADragDropOp> GroupDeleted;

        void Changed() => RootParentChanged?.Invoke(this, new WhatToSave { Kind = WhatToSaveKind.SaveModifiedRules });

        /// <summary>The controller over a project's Queries element: one group per Group element, one query per Query element.</summary>
        public static Controller FromProject(NDepend.Project.IProject project)
        {
            var controller = new Controller();
            var queries = (project as NDepend.Core.ProjectImpl.Project)?.Root.Element("Queries");
            if (queries != null)
            {
                var rules = new QueryGroup(controller, controller.Root, "Rules", true, true);
                controller.Root.m_Groups.Add(rules);
                foreach (var group in queries.Elements("Group")) rules.m_Groups.Add(ReadGroup(controller, rules, group));
            }
            // One root group per rule file the project references.
            foreach (var ruleFile in project?.RuleFiles.RuleFilesRef ?? new ReadOnlyWrappedList<NDepend.Project.IRuleFileRef>(new NDepend.Project.IRuleFileRef[0]))
            {
                var path = ruleFile.Path?.ToString();
                if (path == null || !System.IO.File.Exists(path)) continue;
                var group = new QueryGroup(controller, controller.Root, System.IO.Path.GetFileNameWithoutExtension(path), ruleFile.IsActive, true)
                {
                    RuleFileInfo = new RootGroupRuleFileInfo(ruleFile, path.ToAbsoluteFilePath()),
                };
                foreach (var child in XDocument.Load(path).Root.Elements("Group")) group.m_Groups.Add(ReadGroup(controller, group, child));
                controller.Root.m_Groups.Add(group);
            }
            return controller;
        }

        static QueryGroup ReadGroup(Controller controller, QueryGroup parent, XElement element)
        {
            var group = new QueryGroup(controller, parent, (string)element.Attribute("Name") ?? "", (string)element.Attribute("Active") != "False", (string)element.Attribute("ShownInReport") != "False");
            foreach (var child in element.Elements())
            {
                if (child.Name == "Group") group.m_Groups.Add(ReadGroup(controller, group, child));
                else if (child.Name == "Query")
                {
                    group.m_Queries.Add(new CodeQuery(controller, group, child.Value, (string)child.Attribute("Active") != "False",
                        (string)child.Attribute("DisplayList") != "False", (string)child.Attribute("DisplayStat") != "False",
                        (string)child.Attribute("DisplaySelectionView") == "True", (string)child.Attribute("IsCriticalRule") == "True"));
                }
            }
            return group;
        }

        public IQuery CreateQuery(bool isActive, string queryString, bool displayStatInReport, bool displayListInReport, bool displaySelectionViewInReport, bool isCriticalRule) =>
            new CodeQuery(this, null, queryString, isActive, displayListInReport, displayStatInReport, displaySelectionViewInReport, isCriticalRule);

        public IGroup CreateGroup(string name, bool isActive, bool shownInReport, ICollection<IQuery> childQueries, ICollection<IGroup> childGroups)
        {
            var group = new QueryGroup(this, null, name, isActive, shownInReport);
            foreach (var q in childQueries ?? new IQuery[0]) group.AddQuery(q);
            foreach (var g in childGroups ?? new IGroup[0]) group.AddGroup(g);
            return group;
        }

        public bool CanChangeGroupName(IGroup group, out string failureReason) { failureReason = null; return true; }
        public bool CanSetGroupName(IGroup group, string newName, out string failureReason) { failureReason = string.IsNullOrEmpty(newName) ? "A group needs a name." : null; return failureReason == null; }
        public IGroup DoChangeGroupName(IGroup group, string newName) => ChangeGroup(group, g => g.Name = newName);
        public bool CanChangeGroupActivation(IGroup group, out string failureReason) { failureReason = null; return true; }
        public IGroup DoChangeGroupActivation(IGroup group, bool active) => ChangeGroup(group, g => g.IsActive = active);
        public bool CanChangeGroupShownInReport(IGroup group, out string failureReason) { failureReason = null; return true; }
        public void DoChangeGroupShownInReport(IGroup group, bool shownInReport) => ChangeGroup(group, g => g.ShownInReport = shownInReport);
        public bool CanChangeQueryActivation(IQuery query, out string failureReason) { failureReason = null; return true; }
        public void DoChangeQueryActivation(IQuery query, bool active) { ((CodeQuery)query).IsActive = active; Changed(); }
        public void DoUpdateQueryObject(IQuery oldQuery, IQuery newQuery) { ((QueryGroup)oldQuery.Parent)?.ReplaceQuery(oldQuery, newQuery); Changed(); }
        public bool CanInsertGroupUnder(IGroupOfGroups setParent, out string failureReason) { failureReason = null; return true; }
        public void DoInsertGroup(IGroup groupToInsert, IGroupOfGroups oldSetParent, int index) { ((QueryGroup)oldSetParent).InsertGroup(index, groupToInsert); GroupInserted?.Invoke(this, groupToInsert); Changed(); }
        public void DoAddGroup(IGroup groupToAdd, IGroupOfGroups oldSetParent) => DoInsertGroup(groupToAdd, oldSetParent, oldSetParent.ChildGroupsCount);
        public bool CanDeleteGroup(IGroup groupToDelete, out string failureReason) { failureReason = null; return true; }
        public void DoDeleteGroup(IGroup groupToDelete) { ((QueryGroup)groupToDelete.Parent).RemoveGroup(groupToDelete); GroupDeleted?.Invoke(this, groupToDelete, DeleteOccurBeforeInsertInADragDropOp.No); Changed(); }
        public bool CanDeleteQuery(IQuery queryToDelete, out string failureReason) { failureReason = null; return true; }
        public void DoDeleteQuery(IQuery queryToDelete) { ((QueryGroup)queryToDelete.Parent).RemoveQuery(queryToDelete); Changed(); }
        public bool CanInsertQueryUnder(IGroup groupParent, out string failureReason) { failureReason = null; return true; }
        public void DoInsertQuery(IQuery queryToInsert, IGroup groupParentOldObj, int index) { ((QueryGroup)groupParentOldObj).InsertQuery(index, queryToInsert); Changed(); }
        public void DoAddQuery(IQuery queryToAdd, IGroup groupParentOldObj) => DoInsertQuery(queryToAdd, groupParentOldObj, groupParentOldObj.ChildQueriesCount);

        IGroup ChangeGroup(IGroup group, Action<QueryGroup> change)
        {
            var g = (QueryGroup)group;
            var old = g.CloneShallow();
            change(g);
            GroupObjectChanged?.Invoke(this, old, g);
            Changed();
            return g;
        }
    }

    /// <summary>A group of queries and groups; the root group (no parent) is the tree's root parent.</summary>
    sealed class QueryGroup : IGroup
    {
        internal readonly List<IGroup> m_Groups = new List<IGroup>();
        internal readonly List<IQuery> m_Queries = new List<IQuery>();

        internal QueryGroup(Controller controller, QueryGroup parent, string name, bool isActive, bool shownInReport)
        {
            Controller = controller;
            ParentGroup = parent;
            Name = name;
            IsActive = isActive;
            ShownInReport = shownInReport;
        }

        internal QueryGroup ParentGroup { get; set; }
        /// <summary>Set on the root group of a rule file.</summary>
        internal RootGroupRuleFileInfo RuleFileInfo { get; set; }
        internal QueryGroup CloneShallow() => new QueryGroup((Controller)Controller, ParentGroup, Name, IsActive, ShownInReport) { RuleFileInfo = RuleFileInfo };

        public IController Controller { get; }
        public IGroupOfGroups Parent => ParentGroup;
        public IGroupOfGroups RootParent => ParentGroup == null ? this : ParentGroup.RootParent;
        public bool IsRootParent => ParentGroup == null;
        public string Name { get; internal set; }
        public bool IsActive { get; internal set; }
        public bool ShownInReport { get; internal set; }
        public bool IsExtractedFromCode => false;
        public IGroup SetName(string newName) { Name = newName; return this; }
        public IGroup SetIsActive(bool newIsActive) { IsActive = newIsActive; return this; }
        public IGroup SetShownInReport(bool newShownInReport) { ShownInReport = newShownInReport; return this; }

        public NDepend.Helpers.IReadOnlyList<IQuery> ChildQueries => new ReadOnlyWrappedList<IQuery>(m_Queries);
        public int ChildQueriesCount => m_Queries.Count;
        public bool ContainsQuery(IQuery query) => m_Queries.Contains(query);
        public IQuery GetQueryAt(int index) => m_Queries[index];
        public int IndexOfQuery(IQuery query) => m_Queries.IndexOf(query);
        public IGroup AddQuery(IQuery queryToAdd) => InsertQuery(m_Queries.Count, queryToAdd);
        public IGroup RemoveQuery(IQuery queryToRemove) { m_Queries.Remove(queryToRemove); return this; }
        public IGroup ReplaceQuery(IQuery queryToReplace, IQuery newQuery) { int i = m_Queries.IndexOf(queryToReplace); if (i >= 0) { m_Queries[i] = newQuery; ((CodeQuery)newQuery).ParentGroup = this; } return this; }
        public IGroup MoveQueryToIndex(int index, IQuery queryToMove) { m_Queries.Remove(queryToMove); m_Queries.Insert(index, queryToMove); return this; }

        internal IGroup InsertQuery(int index, IQuery query)
        {
            ((CodeQuery)query).ParentGroup = this;
            m_Queries.Insert(index, query);
            return this;
        }

        public NDepend.Helpers.IReadOnlyList<IGroup> ChildGroups => new ReadOnlyWrappedList<IGroup>(m_Groups);
        public int ChildGroupsCount => m_Groups.Count;
        public bool ContainsGroup(IGroup group) => m_Groups.Contains(group);
        public IGroup GetGroupAt(int index) => m_Groups[index];
        public int IndexOfGroup(IGroup group) => m_Groups.IndexOf(group);
        public NDepend.Helpers.IReadOnlyList<IQuery> AllQueriesRecursive => new ReadOnlyWrappedList<IQuery>(m_Queries.Concat(m_Groups.SelectMany(g => g.AllQueriesRecursive)).ToList());
        public NDepend.Helpers.IReadOnlyList<IGroup> AllGroupsRecursive => new ReadOnlyWrappedList<IGroup>(m_Groups.SelectMany(g => new[] { g }.Concat(g.AllGroupsRecursive)).ToList());
        public IGroupOfGroups AddGroup(IGroup groupToAdd) => InsertGroup(m_Groups.Count, groupToAdd);
        public IGroupOfGroups RemoveGroup(IGroup groupToRemove) { m_Groups.Remove(groupToRemove); return this; }
        public IGroupOfGroups ReplaceGroup(IGroup groupToReplace, IGroup newGroup) { int i = m_Groups.IndexOf(groupToReplace); if (i >= 0) { m_Groups[i] = newGroup; ((QueryGroup)newGroup).ParentGroup = this; } return this; }
        public IGroupOfGroups MoveGroupToIndex(int index, IGroup groupToMove) { m_Groups.Remove(groupToMove); m_Groups.Insert(index, groupToMove); return this; }
        public IGroupOfGroups AddRange(IEnumerable<IGroup> groups) { foreach (var g in groups) AddGroup(g); return this; }

        internal IGroupOfGroups InsertGroup(int index, IGroup group)
        {
            ((QueryGroup)group).ParentGroup = this;
            m_Groups.Insert(index, group);
            return this;
        }

        IGroupOfGroups IGroupOfGroups.CloneDeep(IController controller) => CloneDeep(controller);

        public IGroup CloneDeep(IController controller)
        {
            var clone = new QueryGroup((Controller)controller, null, Name, IsActive, ShownInReport) { RuleFileInfo = RuleFileInfo };
            foreach (var q in m_Queries) clone.AddQuery(q.Clone(controller));
            foreach (var g in m_Groups) clone.AddGroup(g.CloneDeep(controller));
            return clone;
        }
    }

    sealed class CodeQuery : IQuery
    {
        internal CodeQuery(Controller controller, QueryGroup parent, string queryString, bool isActive, bool displayList, bool displayStat, bool displaySelectionView, bool isCriticalRule)
        {
            Controller = controller;
            ParentGroup = parent;
            QueryString = queryString;
            IsActive = isActive;
            DisplayListInReport = displayList;
            DisplayStatInReport = displayStat;
            DisplaySelectionViewInReport = displaySelectionView;
            IsCriticalRule = isCriticalRule;
        }

        internal QueryGroup ParentGroup { get; set; }
        public IController Controller { get; }
        public IGroup Parent => ParentGroup;
        public IGroupOfGroups RootParent => ParentGroup?.RootParent;
        public bool EqualsTo(IQuery other) => other != null && other.QueryString == QueryString && other.IsActive == IsActive && other.IsCriticalRule == IsCriticalRule;
        public IQuery Clone(IController controller) => new CodeQuery((Controller)controller, null, QueryString, IsActive, DisplayListInReport, DisplayStatInReport, DisplaySelectionViewInReport, IsCriticalRule);
        public bool IsActive { get; internal set; }
        public IQuery SetIsActive(bool isActive) { IsActive = isActive; return this; }
        public bool IsExtractedFromCode => false;
        public bool DisplayListInReport { get; }
        public bool DisplayStatInReport { get; }
        public bool DisplaySelectionViewInReport { get; }
        public bool IsCriticalRule { get; }
        public string QueryString { get; }
    }
}
