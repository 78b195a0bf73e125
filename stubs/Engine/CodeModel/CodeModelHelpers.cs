// Stand-in for the engine's code-model helpers (NDepend.Core.CodeModelImpl): node kinds, the
// children shown under a node in flat or tree package mode, framework-node filtering, and the
// interface a platform implements to compare code elements across analyses.
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;

namespace NDepend.Core.CodeModelImpl
{
    /// <summary>How packages are shown under a project: all in one list, or below their root-level namespaces.</summary>
    public enum PackageHierarchyMode
    {
        Flat,
        Tree,
    }

    /// <summary>What a platform tells the engine about its code model.</summary>
    public interface IPlatformCodeModelHelpers
    {
        double NbILInstPerLineOfCode { get; }

        /// <summary>True when the two elements (of two analyses) may be the same element, e.g. renamed by the compiler.</summary>
        bool ArePotentiallyEquivalentCodeElements(ICodeElement codeElementA, ICodeElement codeElementB);
    }

    public static class KindOfNodeHelper
    {
        /// <summary>Method or field.</summary>
        public static bool IsMF(KindOfNode kind) => kind == KindOfNode.Method || kind == KindOfNode.Field;

        /// <summary>Projects, namespaces, types, methods and fields are shown in code trees.</summary>
        public static bool IsDisplayableInTreeviewNode(KindOfNode kind, PackageHierarchyMode packageHierarchyMode) =>
            kind == KindOfNode.Assembly || kind == KindOfNode.Namespace || kind == KindOfNode.Type || IsMF(kind);
    }

    public static class CodeModelHelper
    {
        /// <summary>The children of a node, with the packages of a project listed directly under it.</summary>
        public static List<NodeBase> GetListOfCodenodeChildren_PackageHierarchyMode_Flat(NodeBase node)
        {
            if (node is NodeProject project) return project.ChildPackages.Cast<NodeBase>().ToList();
            return node.Children.ToList();
        }

        /// <summary>The children of a node, with the packages of a project below their root-level namespaces.</summary>
        public static List<NodeBase> GetListOfCodenodeChildren_PackageHierarchyMode_Tree(NodeBase node) => node.Children.ToList();
    }

    public static class ListOfNodeHelper
    {
        public static void EliminateFrameworkProjectsNodes(List<NodeBase> nodes) => nodes.RemoveAll(n => n.IsFrameworkProject);

        /// <summary>Moves the framework nodes after the others, keeping the order within each group.</summary>
        public static void MoveFrameworkNodesAtTheEnd(List<NodeBase> nodes)
        {
            var reordered = nodes.Where(n => !n.IsFrameworkProject).Concat(nodes.Where(n => n.IsFrameworkProject)).ToList();
            nodes.Clear();
            nodes.AddRange(reordered);
        }
    }
}
