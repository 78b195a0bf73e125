// Stand-in for the engine's code model (NDepend.Core.CodeModelImpl): the composite node (a node
// with children: application, project, package, type) and the leaf node (method, field).
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;

namespace NDepend.Core.CodeModelImpl
{
    public abstract class NodeComposite : NodeBase
    {
        NodeBase[] m_Children = Array.Empty<NodeBase>();

        public override NodeBase[] Children => m_Children;

        /// <summary>Sets the children; a child with no parent yet gets this node as parent.</summary>
        public void SetChildren(NodeBase[] children)
        {
            m_Children = children ?? Array.Empty<NodeBase>();
            foreach (var child in m_Children)
            {
                if (child.m_Parent == null) child.m_Parent = this;
            }
        }

        /// <summary>All the nodes below this one (any depth) of kind <paramref name="kind"/>.</summary>
        public IEnumerable<NodeBase> FindAllChildrenOfKind(KindOfNode kind) => RecursiveNodes().Where(n => n.m_KindOfNode == kind);

        internal IEnumerable<NodeBase> RecursiveNodes() => MeAndRecursiveNodes().Skip(1);

        /// <summary>The nodes below this one but the platform's issues holder type and what it holds (the imported issues): they are not code.</summary>
        IEnumerable<NodeBase> CodeNodes() => RecursiveNodes().Where(n => !NDepend.Core.IssuesImpl.ImportedIssueNode.IsHolder(n) && !NDepend.Core.IssuesImpl.ImportedIssueNode.IsHolder(n.m_Parent));

        /// <summary>Afferent coupling: the types outside this element that use a type inside it (set by the linking).</summary>
        public uint TypeCa { get; internal set; }

        /// <summary>Efferent coupling: the types outside this element used by a type inside it (set by the linking).</summary>
        public uint TypeCe { get; internal set; }

        #region ICodeElementParent
        public IEnumerable<ICodeElement> DirectChildren => Children.OfType<ICodeElement>();
        public IEnumerable<ICodeElement> MeAndDirectChildren => new ICodeElement[] { this }.Concat(DirectChildren);
        public IEnumerable<ICodeElement> RecursiveChildren => RecursiveNodes().OfType<ICodeElement>();
        public IEnumerable<ICodeElement> MeAndRecursiveChildren => MeAndRecursiveNodes().OfType<ICodeElement>();
        public IEnumerable<IPackage> ChildPackages => RecursiveNodes().OfType<IPackage>();
        public IEnumerable<IType> ChildTypes => CodeNodes().OfType<IType>();
        public IEnumerable<IMember> ChildTypesAndMembers => CodeNodes().OfType<IMember>();
        public IEnumerable<IMember> ChildMembers => CodeNodes().Where(n => n is IMethod || n is IField).OfType<IMember>();
        public IEnumerable<IMethod> ChildMethods => RecursiveNodes().OfType<IMethod>();
        public IEnumerable<IField> ChildFields => CodeNodes().OfType<IField>();
        public uint? NbMethods => (uint)ChildMethods.Count();
        public uint? NbFields => (uint)ChildFields.Count();
        public uint? NbTypes => (uint)ChildTypes.Count();
        public ushort? NbPackages => (ushort)ChildPackages.Count();
        #endregion
    }

    /// <summary>A node with no children: a method or a field.</summary>
    public abstract class NodeLeaf : NodeBase
    {
    }
}
