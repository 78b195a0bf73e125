using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.Core.CodeModelImpl;
using NDepend.Data.Providers;
using NDepend.UI.Panels.Matrix.Base;
using NDepend.UI.Panels.Matrix.Header;
using NDepend.UI.Panels.Matrix.SessionContext;
using NDepend.UI.Top.KernelImpl;
using GalveNo.API.CodeModel;
using GalveNo.API.Matrix;

namespace NDepend.UI.Panels.Matrix
{
    /// <summary>
    /// The dependency matrix over the session's code base: the code elements of the vertical
    /// header are the rows, those of the horizontal header the columns; a header starts with the
    /// application's projects and its nodes open down to members. A cell tells whether the row
    /// element uses the column element (or the reverse, or both: a cycle) and weighs the
    /// dependency by the weight mode (# members used by default). The states of the two headers
    /// can be undone and redone. With binding, opening or closing a node does it in both headers.
    /// The sub-matrix and the two header controls of the desktop matrix are not built (null).
    /// </summary>
    public class MatrixController
    {
        readonly Kernel m_Kernel;
        HeaderConfig m_Horizontal;
        HeaderConfig m_Vertical;
        readonly List<KeyValuePair<HeaderConfig, HeaderConfig>> m_Undo = new List<KeyValuePair<HeaderConfig, HeaderConfig>>();
        readonly List<KeyValuePair<HeaderConfig, HeaderConfig>> m_Redo = new List<KeyValuePair<HeaderConfig, HeaderConfig>>();
        MatrixWeightMode m_WeightMode = MatrixWeightMode.Default;
        MatrixBindingMode m_BindingMode = MatrixBindingMode.Bind;

        public MatrixController(Kernel kernel, object parent, out object subMatrixController, out object headerControlHorizontal, out object headerControlVertical)
        {
            m_Kernel = kernel;
            m_Horizontal = new HeaderConfig(kernel, ThirdPartyNodeMode.Forbid);
            m_Vertical = new HeaderConfig(kernel, ThirdPartyNodeMode.Forbid);
            subMatrixController = null;
            headerControlHorizontal = null;
            headerControlVertical = null;
        }

        public SessionContextMatrixController SessionContextMatrixController { get; } = new SessionContextMatrixController();

        /// <summary>Keeps the two headers as they are before a change, for undo.</summary>
        void Change(Action change)
        {
            m_Undo.Add(new KeyValuePair<HeaderConfig, HeaderConfig>(m_Horizontal.Clone(), m_Vertical.Clone()));
            m_Redo.Clear();
            change();
        }

        static HeaderConfigNode Find(HeaderConfig header, int id) => header.RootNode.Find(n => n.CodeNode.m_Id == id && n != header.RootNode);

        void OpenOrClose(HeaderConfig header, HeaderConfig other, int id, bool open)
        {
            Change(() =>
            {
                foreach (var h in m_BindingMode == MatrixBindingMode.None ? new[] { header } : new[] { header, other })
                {
                    var node = Find(h, id);
                    if (node == null) continue;
                    if (open) h.Open(node);
                    else h.Close(node);
                }
            });
        }

        public void OpenHorizontalNode(int id) => OpenOrClose(m_Horizontal, m_Vertical, id, true);
        public void CloseHorizontalNode(int id) => OpenOrClose(m_Horizontal, m_Vertical, id, false);
        public void OpenVerticalNode(int id) => OpenOrClose(m_Vertical, m_Horizontal, id, true);
        public void CloseVerticalNode(int id) => OpenOrClose(m_Vertical, m_Horizontal, id, false);

        /// <summary>Opens the row element and the column element of a cell.</summary>
        public void OpenMatrixCell(int nodeA, int nodeB)
        {
            Change(() =>
            {
                var row = Find(m_Vertical, nodeA);
                var column = Find(m_Horizontal, nodeB);
                if (row != null) m_Vertical.Open(row);
                if (column != null) m_Horizontal.Open(column);
            });
        }

        public void SwapHeaders() => Change(() => { var h = m_Horizontal; m_Horizontal = m_Vertical; m_Vertical = h; });
        public void CopyMatrixVerticalToHorizontal() => Change(() => m_Horizontal = m_Vertical.Clone());
        public void CopyMatrixHorizontalToVertical() => Change(() => m_Vertical = m_Horizontal.Clone());

        public void Undo() => Swap(m_Undo, m_Redo);
        public void Redo() => Swap(m_Redo, m_Undo);

        void Swap(List<KeyValuePair<HeaderConfig, HeaderConfig>> from, List<KeyValuePair<HeaderConfig, HeaderConfig>> to)
        {
            if (from.Count == 0) return;
            to.Add(new KeyValuePair<HeaderConfig, HeaderConfig>(m_Horizontal, m_Vertical));
            var state = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            m_Horizontal = state.Key;
            m_Vertical = state.Value;
        }

        /// <summary>The weight the screens name ("Direct: # types" ...).</summary>
        public void SetWeight(string weight)
        {
            m_WeightMode = weight.Contains("depth") ? MatrixWeightMode.DepthOfUse
                : weight.Contains("namespaces") ? MatrixWeightMode.NbNamespaces
                : weight.Contains("types") ? MatrixWeightMode.NbTypes
                : weight.Contains("methods") ? MatrixWeightMode.NbMethods
                : weight.Contains("fields") ? MatrixWeightMode.NbFields
                : MatrixWeightMode.NbMembers;
        }

        public void SetBinding(MatrixBindingMode bindingMode) => m_BindingMode = bindingMode;

        /// <summary>
        /// Both headers show the projects (the application's only, or with the third-party ones),
        /// or the namespaces of those projects.
        /// </summary>
        public void View(bool namespaces, bool applicationOnly)
        {
            Change(() =>
            {
                var mode = applicationOnly ? ThirdPartyNodeMode.Forbid : ThirdPartyNodeMode.Allow;
                m_Horizontal = new HeaderConfig(m_Kernel, mode);
                if (namespaces)
                {
                    foreach (var project in m_Horizontal.RootNode.Children.ToList())
                        m_Horizontal.Open(project);
                }
                m_Vertical = m_Horizontal.Clone();
            });
        }

        /// <summary>The headers hold these elements (and the parents they need).</summary>
        public void ViewNodes(List<NodeBase> nodes)
        {
            if (nodes.Count == 0) return;
            Change(() =>
            {
                m_Horizontal = new HeaderConfig(m_Kernel, nodes, ThirdPartyNodeMode.Allow);
                m_Vertical = m_Horizontal.Clone();
            });
        }

        /// <summary>
        /// Removes the rows (columns) with no dependency, and with both, those of neither; where all
        /// of them are empty, they stay, so the matrix keeps a row and a column to draw.
        /// </summary>
        public void RemoveEmpty(bool rows, bool columns)
        {
            var rowNodes = m_Vertical.GetListOfChildrenHeaderConfigNode();
            var columnNodes = m_Horizontal.GetListOfChildrenHeaderConfigNode();
            var depth = m_WeightMode == MatrixWeightMode.DepthOfUse ? DepthOfUse() : null;
            Change(() =>
            {
                var emptyRows = rows ? rowNodes.Where(r => columnNodes.All(c => Relation(r.CodeNode, c.CodeNode, depth) < DependencyRelation.A_Uses_B)).ToList() : new List<HeaderConfigNode>();
                var emptyColumns = columns ? columnNodes.Where(c => rowNodes.All(r => Relation(r.CodeNode, c.CodeNode, depth) < DependencyRelation.A_Uses_B)).ToList() : new List<HeaderConfigNode>();
                if (emptyRows.Count < rowNodes.Count)
                    Remove(m_Vertical, emptyRows);
                if (emptyColumns.Count < columnNodes.Count)
                    Remove(m_Horizontal, emptyColumns);
            });
        }

        /// <summary>Removes the rows of the third-party code, or of the application's code.</summary>
        public void RemoveRows(bool thirdParty)
        {
            Change(() => Remove(m_Vertical, m_Vertical.GetListOfChildrenHeaderConfigNode().Where(r => r.CodeNode.IsThirdParty == thirdParty)));
        }

        static void Remove(HeaderConfig header, IEnumerable<HeaderConfigNode> nodes)
        {
            foreach (var node in nodes.ToList())
            {
                // A parent left with no child goes too.
                var current = node;
                while (current.Parent != null && current.Parent != header.RootNode && current.Parent.Children.Count == 1)
                    current = current.Parent;
                current.Parent?.Children.Remove(current);
            }
        }

        /// <summary>
        /// Orders the children of each node of both headers so that an element comes before the
        /// elements it uses: the cells of the uses fall on one side of the diagonal, but for the
        /// cycles.
        /// </summary>
        public void Triangularize()
        {
            Change(() =>
            {
                foreach (var header in new[] { m_Horizontal, m_Vertical })
                    header.RootNode.ForEach(node => Order(node.Children));
            });
        }

        void Order(List<HeaderConfigNode> children)
        {
            var ordered = new List<HeaderConfigNode>();
            var left = new List<HeaderConfigNode>(children);
            while (left.Count > 0)
            {
                // First the elements no other element left uses; in a cycle, the one used least.
                var next = left.OrderBy(n => left.Count(o => o != n && Relation(o.CodeNode, n.CodeNode) >= DependencyRelation.A_Uses_B && Relation(o.CodeNode, n.CodeNode) != DependencyRelation.B_Uses_A))
                    .ThenBy(n => n.CodeNode.m_Name, StringComparer.OrdinalIgnoreCase).First();
                ordered.Add(next);
                left.Remove(next);
            }
            children.Clear();
            children.AddRange(ordered);
        }

        static IEnumerable<NodeBase> MeAndDescendants(NodeBase node) => new[] { node }.Concat(node.Children.SelectMany(MeAndDescendants));

        /// <summary>How the row element stands to the column element (with depth, indirect uses count).</summary>
        static DependencyRelation Relation(NodeBase a, NodeBase b, Func<NodeBase, NodeBase, uint> depth = null)
        {
            if (a == b) return DependencyRelation.A_Equals_B;
            if (b.GetParentOfKind(a.m_KindOfNode) == a) return DependencyRelation.A_IsParentOf_B;
            if (a.GetParentOfKind(b.m_KindOfNode) == b) return DependencyRelation.B_IsParentOf_A;
            bool aUsesB = depth != null ? depth(a, b) > 0 : a.IsUsing(b), bUsesA = depth != null ? depth(b, a) > 0 : b.IsUsing(a);
            return aUsesB && bUsesA ? DependencyRelation.Both : aUsesB ? DependencyRelation.A_Uses_B : bUsesA ? DependencyRelation.B_Uses_A : DependencyRelation.None;
        }

        /// <summary>
        /// The elements a uses, directly or through elements of its kind, with the length of the
        /// shortest chain of uses that reaches each (1: used directly).
        /// </summary>
        static Dictionary<NodeBase, uint> Depths(NodeBase a)
        {
            var depths = new Dictionary<NodeBase, uint>();
            var seen = new HashSet<NodeBase> { a };
            var level = new List<NodeBase> { a };
            for (uint depth = 1; level.Count > 0; depth++)
            {
                var next = new List<NodeBase>();
                foreach (var used in level.SelectMany(MeAndDescendants).SelectMany(n => n.NodesThatIUse))
                {
                    depths.TryAdd(used, depth);
                    var unit = used.m_KindOfNode == a.m_KindOfNode ? used : used.GetParentOfKind(a.m_KindOfNode) ?? used;
                    if (seen.Add(unit)) next.Add(unit);
                }
                level = next;
            }
            return depths;
        }

        /// <summary>The depth of use of b by a (0: a does not reach b), each a's depths kept for the next calls.</summary>
        static Func<NodeBase, NodeBase, uint> DepthOfUse()
        {
            var depths = new Dictionary<NodeBase, Dictionary<NodeBase, uint>>();
            return (a, b) =>
            {
                if (!depths.TryGetValue(a, out var reached)) depths[a] = reached = Depths(a);
                var min = MeAndDescendants(b).Min(n => reached.TryGetValue(n, out var d) ? d : uint.MaxValue);
                return min == uint.MaxValue ? 0 : min;
            };
        }

        /// <summary>The elements of a that use b, counted by the weight mode (with depth: the depth of use of b by a).</summary>
        uint Weight(NodeBase a, NodeBase b, Func<NodeBase, NodeBase, uint> depth)
        {
            var used = new HashSet<NodeBase>(MeAndDescendants(b));
            var users = MeAndDescendants(a).Where(n => n.NodesThatIUse.Any(used.Contains));
            switch (m_WeightMode)
            {
                case MatrixWeightMode.NbNamespaces: return (uint)users.Count(n => n.m_KindOfNode == KindOfNode.Namespace);
                case MatrixWeightMode.NbTypes: return (uint)users.Count(n => n is NodeType);
                case MatrixWeightMode.NbMethods: return (uint)users.Count(n => n is NodeMethod);
                case MatrixWeightMode.NbFields: return (uint)users.Count(n => n is NodeField);
                case MatrixWeightMode.DepthOfUse: return depth(a, b);
                default: return (uint)users.Count(n => n is NodeMethod || n is NodeField);
            }
        }

        List<MatrixHeaderItem> HeaderItems(HeaderConfig header)
        {
            var provider = XDataProvider.GetInstance();
            var items = new List<MatrixHeaderItem>();
            var byNode = new Dictionary<HeaderConfigNode, MatrixHeaderItem>();
            header.RootNode.ForEach(node =>
            {
                if (node == header.RootNode) return;
                var item = new MatrixHeaderItem
                {
                    Id = node.CodeNode.m_Id,
                    Name = node.CodeNode.m_Name,
                    KindOfNode = XDataProvider.GetKindOfElement(node.CodeNode),
                    NodeBase = provider.GetNodeBaseProxyFromNodeBase(node.CodeNode),
                    IsParent = node.CodeNode.Children.Length > 0,
                    IsExpanded = node.Children.Count > 0,
                };
                item.Added = item.NodeBase.IsAdded;
                item.Changed = item.NodeBase.IsChanged;
                if (node.Parent != null && byNode.TryGetValue(node.Parent, out var parentItem)) item.Parent = parentItem;
                byNode[node] = item;
                if (node.State == HeaderConfigNodeState.Child) items.Add(item);
            });
            return items;
        }

        public MatrixData GetMatrixData()
        {
            var provider = XDataProvider.GetInstance();
            var rows = m_Vertical.GetListOfChildrenCodeNode();
            var columns = m_Horizontal.GetListOfChildrenCodeNode();
            var data = new MatrixData
            {
                HorizontalHeader = HeaderItems(m_Horizontal),
                VerticalHeader = HeaderItems(m_Vertical),
                ColumnsIds = columns.Select(n => n.m_Id).ToList(),
                RowsIds = rows.Select(n => n.m_Id).ToList(),
                Data = new CellData[columns.Count, rows.Count],
                ExtendedData = new ExtendedCellData[rows.Count, columns.Count],
                IsHeadersEquivalent = HeaderConfig.AreEquivalent(m_Horizontal, m_Vertical),
                IsUndoItemAvailable = m_Undo.Count > 0,
                IsRedoItemAvailable = m_Redo.Count > 0,
                MatrixWeightMode = m_WeightMode,
                MatrixBindingMode = m_BindingMode,
            };
            var depth = DepthOfUse();
            for (int r = 0; r < rows.Count; r++)
            {
                for (int c = 0; c < columns.Count; c++)
                {
                    var relation = Relation(rows[r], columns[c], m_WeightMode == MatrixWeightMode.DepthOfUse ? depth : null);
                    var cell = new CellData
                    {
                        NodeA = provider.GetNodeBaseProxyFromNodeBase(rows[r]),
                        NodeB = provider.GetNodeBaseProxyFromNodeBase(columns[c]),
                        Relation = relation,
                        Cycle = relation == DependencyRelation.Both,
                    };
                    if (relation == DependencyRelation.A_Uses_B || relation == DependencyRelation.Both)
                        cell.Weight = Weight(rows[r], columns[c], depth);
                    else if (relation == DependencyRelation.B_Uses_A)
                        cell.Weight = Weight(columns[c], rows[r], depth);
                    data.Data[c, r] = cell;
                    data.ExtendedData[r, c] = new ExtendedCellData();
                }
            }
            return data;
        }
    }
}

namespace NDepend.UI.Panels.Matrix.SessionContext
{
    /// <summary>
    /// One state of the matrix the user can go back to.
    /// </summary>
    public class SessionContextStateMatrixItem
    {
    }

    /// <summary>
    /// The undo and redo lists of the matrix states kept in the session.
    /// </summary>
    public class SessionContextMatrixController
    {
        List<SessionContextStateMatrixItem> m_UndoItems = new List<SessionContextStateMatrixItem>();
        List<SessionContextStateMatrixItem> m_RedoItems = new List<SessionContextStateMatrixItem>();

        public void SetUndoMatrixItems(List<SessionContextStateMatrixItem> undoItems, List<SessionContextStateMatrixItem> redoItems)
        {
            m_UndoItems = undoItems ?? new List<SessionContextStateMatrixItem>();
            m_RedoItems = redoItems ?? new List<SessionContextStateMatrixItem>();
        }
    }
}
