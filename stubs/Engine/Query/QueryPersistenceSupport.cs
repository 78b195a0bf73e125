// Stand-in for the engine's query persistence support (NDepend.Core.API, NDepend.Base.Pair): which root
// group a group belongs to (the project's rules or a rule file), the rule file references, the
// saving of a rule file, and the project's queries (IProjectCodeQueries) over its Queries element.
using System;
using System.Linq;
using System.Xml.Linq;
using NDepend.CodeQuery;
using NDepend.Path;
using NDepend.Project;

namespace NDepend.Base
{
    public sealed class Pair<L, R>
    {
        public Pair(L left, R right)
        {
            Left = left;
            Right = right;
        }

        public L Left { get; }
        public R Right { get; }
    }
}

namespace NDepend.Core.API
{
    public enum RootGroupKind
    {
        RootRulesGroup,
        RootRuleFileGroup,
    }

    public sealed class RuleFileRef : IRuleFileRef
    {
        public RuleFileRef(IFilePath path, bool isActive)
        {
            Path = path;
            IsActive = isActive;
        }

        public IFilePath Path { get; }
        public bool IsActive { get; }
    }

    public sealed class RootGroupRuleFileInfo
    {
        public RootGroupRuleFileInfo(IRuleFileRef ruleFileRef, IAbsoluteFilePath absoluteRuleFilePath)
        {
            RuleFileRef = ruleFileRef;
            AbsoluteRuleFilePath = absoluteRuleFilePath;
        }

        public IRuleFileRef RuleFileRef { get; }
        public IAbsoluteFilePath AbsoluteRuleFilePath { get; }
    }

    public static class ExtensionMethodsRootGroup
    {
        /// <summary>The group right under the root parent that holds this group.</summary>
        static QueryGroup RootGroup(IGroup group)
        {
            var g = (QueryGroup)group;
            while (g.ParentGroup != null && !g.ParentGroup.IsRootParent) g = g.ParentGroup;
            return g;
        }

        public static RootGroupKind GetRootGroupKind(this IGroup group) => RootGroup(group).RuleFileInfo != null ? RootGroupKind.RootRuleFileGroup : RootGroupKind.RootRulesGroup;

        public static RootGroupRuleFileInfo GetRootGroupRuleFileInfo(this IGroup group) => RootGroup(group).RuleFileInfo;
    }

    public static class RuleFilePersistenceHelper
    {
        /// <summary>Writes the group's queries as a rule file (a Queries element with the groups and queries).</summary>
        public static bool TrySaveRuleFile(IAbsoluteFilePath filePath, IGroup rootGroup, out string failureReason)
        {
            try
            {
                new XDocument(new XElement("Queries", ProjectCodeQueries.ToXml(rootGroup).Elements())).Save(filePath.ToString());
                failureReason = null;
                return true;
            }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
            {
                failureReason = e.Message;
                return false;
            }
        }
    }

    /// <summary>The project's queries: the groups of its Queries element.</summary>
    public sealed class ProjectCodeQueries : IProjectCodeQueries
    {
        readonly NDepend.Core.ProjectImpl.Project m_Project;

        public ProjectCodeQueries(IProject project)
        {
            m_Project = (NDepend.Core.ProjectImpl.Project)project;
        }

        XElement Queries => m_Project.Element("Queries");

        /// <summary>A group holding one group per Group element.</summary>
        public IGroup CodeQueriesSet
        {
            get
            {
                var rules = (QueryGroup)Controller.FromProject(m_Project).RootParent.ChildGroups.FirstOrDefault();
                return rules ?? new QueryGroup(new Controller(), null, "Rules", true, true);
            }
            set => Queries.ReplaceNodes(ToXml(value).Elements());
        }

        public void SetDefaultCodeQueries() => Queries.RemoveNodes();

        public bool AreActive
        {
            get => (string)Queries.Attribute("Active") != "False";
            set => Queries.SetAttributeValue("Active", value ? "True" : "False");
        }

        internal static XElement ToXml(IGroup group) =>
            new XElement("Group", new XAttribute("Name", group.Name), new XAttribute("Active", group.IsActive ? "True" : "False"), new XAttribute("ShownInReport", group.ShownInReport ? "True" : "False"),
                group.ChildQueries.Select(q => new XElement("Query", new XAttribute("Active", q.IsActive ? "True" : "False"), new XAttribute("DisplayList", q.DisplayListInReport ? "True" : "False"),
                    new XAttribute("DisplayStat", q.DisplayStatInReport ? "True" : "False"), new XAttribute("DisplaySelectionView", q.DisplaySelectionViewInReport ? "True" : "False"),
                    new XAttribute("IsCriticalRule", q.IsCriticalRule ? "True" : "False"), new XCData(q.QueryString))),
                group.ChildGroups.Select(ToXml));
    }
}
