// Stand-in for the engine's metric computation on the code model (NDepend.Core.CodeModelImpl):
// after the linking, the dependencies are lifted from members to types, packages and projects, and
// the couplings, maintainability index and cohesion are computed from the nodes.
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;

namespace NDepend.Core.CodeModelImpl
{
    static class CodeModelMetrics
    {
        internal static void Compute(NodeApplication application)
        {
            var types = application.FindAllChildrenOfKind(KindOfNode.Type).OfType<NodeType>().ToList();

            // Lift: a type uses the types owning what it and its members use.
            foreach (var type in types)
            {
                foreach (var user in new NodeBase[] { type }.Concat(type.Children.Where(c => !(c is NodeType))).ToList())
                {
                    foreach (var used in user.m_NodesThatIUse.ToList())
                    {
                        var usedType = OwnerType(used);
                        if (usedType != null && usedType != type) type.AddNodeThatIUse(usedType);
                    }
                }
            }
            // Lift again: packages and projects use the packages and projects of the types their types use.
            foreach (var type in types)
            {
                foreach (var usedType in type.m_NodesThatIUse.OfType<NodeType>().ToList())
                {
                    var package = type.GetParentOfKind(KindOfNode.Namespace);
                    var usedPackage = usedType.GetParentOfKind(KindOfNode.Namespace);
                    if (package != null && usedPackage != null && package != usedPackage) package.AddNodeThatIUse(usedPackage);
                    var project = type.m_ProjectParent;
                    var usedProject = usedType.m_ProjectParent;
                    if (project != null && usedProject != null && project != usedProject) project.AddNodeThatIUse(usedProject);
                }
            }

            foreach (var composite in application.RecursiveNodes().OfType<NodeComposite>())
            {
                SetCoupling(composite);
            }

            foreach (var method in application.FindAllChildrenOfKind(KindOfNode.Method).OfType<NodeMethod>())
            {
                method.m_MaintainabilityIndex = MaintainabilityIndex(method);
            }
            foreach (var composite in application.MeAndRecursiveNodes().OfType<NodeComposite>())
            {
                var methods = composite.RecursiveNodes().OfType<NodeMethod>().Where(m => m.IsThirdParty == composite.IsThirdParty).ToList();
                composite.m_MaintainabilityIndex = methods.Count == 0 ? 100 : (int)Math.Round(methods.Average(m => m.m_MaintainabilityIndex));
            }
        }

        /// <summary>The type a node belongs to: itself for a type, the declaring type for a member.</summary>
        static NodeType OwnerType(NodeBase node)
        {
            for (var n = node; n != null; n = n.m_Parent)
            {
                if (n is NodeType type) return type;
            }
            return null;
        }

        /// <summary>
        /// Ca: the types outside the element using a type inside it; Ce: the types outside it used by
        /// a type inside it. For a type, outside means any other type.
        /// </summary>
        static void SetCoupling(NodeComposite composite)
        {
            var inside = composite is NodeType ? new HashSet<NodeType> { (NodeType)composite } : composite.RecursiveNodes().OfType<NodeType>().ToHashSet();
            composite.TypeCa = (uint)inside.SelectMany(t => t.m_NodesWhichUseMe.OfType<NodeType>()).Where(t => !inside.Contains(t)).Distinct().Count();
            composite.TypeCe = (uint)inside.SelectMany(t => t.m_NodesThatIUse.OfType<NodeType>()).Where(t => !inside.Contains(t)).Distinct().Count();
        }

        /// <summary>
        /// The maintainability index on a 0-100 scale:
        /// max(0, (171 - 5.2 ln(Halstead volume) - 0.23 CC - 16.2 ln(LOC)) * 100 / 171).
        /// </summary>
        internal static int MaintainabilityIndex(NodeMethod method)
        {
            double volume = Math.Max(1, method.ProgramVolume);
            double loc = Math.Max(1, method.NbLinesOfCode ?? 0);
            double mi = (171 - 5.2 * Math.Log(volume) - 0.23 * method.CC - 16.2 * Math.Log(loc)) * 100 / 171;
            return (int)Math.Round(Math.Max(0, Math.Min(100, mi)));
        }

        /// <summary>
        /// LCOM = 1 - sum(MF) / (M * F); LCOMHS = (M - sum(MF) / F) / (M - 1); M the methods, F the
        /// instance fields, MF the number of the methods using a field. Null without method or field.
        /// </summary>
        internal static float? LCOM(NodeType type, bool hendersonSellers)
        {
            var methods = type.Children.OfType<NodeMethod>().Where(m => !m.IsStatic && !m.IsConstructor).ToList();
            var fields = type.Children.OfType<NodeField>().Where(f => !f.IsStatic).ToList();
            int m = methods.Count, f = fields.Count;
            if (m == 0 || f == 0 || (hendersonSellers && m == 1)) return null;
            double sumMF = fields.Sum(field => methods.Count(method => method.m_NodesThatIUse.Contains(field)));
            return hendersonSellers ? (float)((m - sumMF / f) / (m - 1)) : (float)(1 - sumMF / (m * f));
        }

        /// <summary>True when the nodes, through the uses between them, form at least one cycle.</summary>
        internal static bool ContainsCycle(IEnumerable<NodeBase> nodes)
        {
            var set = nodes.ToHashSet();
            var state = new Dictionary<NodeBase, int>();
            bool Visit(NodeBase n)
            {
                state[n] = 1;
                foreach (var used in n.m_NodesThatIUse)
                {
                    if (!set.Contains(used)) continue;
                    state.TryGetValue(used, out var s);
                    if (s == 1 || (s == 0 && Visit(used))) return true;
                }
                state[n] = 2;
                return false;
            }
            return set.Any(n => !state.ContainsKey(n) && Visit(n));
        }

        internal static Visibility VisibilityOf(NodeBase node)
        {
            if (node.IsPublic) return Visibility.Public;
            if (node.IsProtected) return Visibility.Protected;
            if (node.IsPrivate) return Visibility.Private;
            if (node.IsInternal) return Visibility.Internal;
            return Visibility.None;
        }
    }
}
