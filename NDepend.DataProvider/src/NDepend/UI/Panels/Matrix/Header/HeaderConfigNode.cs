/*
 * Pairs a code node with a parent link and an ordered child list, plus drawing state (lego size
 * and position, plus/minus state, rectangles, pointed and selected states) that other code sets
 * and reads. The node's role in the tree is not stored but derived from its parent and child
 * counts, and its depth is likewise computed by walking up. ForEach, Find and FindAll visit the
 * node first and then each child subtree in list order. Parent and Children are exposed directly,
 * so callers that move nodes must keep both sides consistent themselves.
 */
using System;
using System.Collections.Generic;
using NDepend.Core.CodeModelDependency;
using NDepend.Core.CodeModelImpl;
using NDepend.UI.Panels.Matrix.Base;

namespace NDepend.UI.Panels.Matrix.Header
{
    internal sealed class HeaderConfigNode : INodeTree<NodeBase>
    {
        /// <summary>
        /// Fixed for the node's lifetime; Clone gives the copy this same code node.
        /// </summary>
        private readonly NodeBase m_CodeNode;
        private HeaderConfigNode m_Parent;
        /// <summary>
        /// The interface setter replaces this list rather than changing it, so a list obtained
        /// earlier through Children is then detached from the node.
        /// </summary>
        private List<HeaderConfigNode> m_Children = new List<HeaderConfigNode>();
        /// <summary>
        /// These layout and interaction fields only hold values assigned from outside; they start
        /// at their defaults and Clone does not copy them.
        /// </summary>
        private LegoSize m_LegoSize;
        private LegoPosition m_LegoPosition;
        private MinusPlusState m_MinusPlusState;
        private System.Drawing.Rectangle m_MinusPlusRectangle;
        private System.Drawing.Rectangle m_TextRectangle;
        private System.Drawing.Rectangle m_LayoutRectangle;
        private HeaderConfigNodePointedState m_PointedState = HeaderConfigNodePointedState.None;
        private HeaderConfigNodeSelectedState m_SelectedState = HeaderConfigNodeSelectedState.None;

        /// <summary>
        /// Parent is null only for the root, which makes State report Application.
        /// </summary>
        internal HeaderConfigNode(NodeBase codeNode, HeaderConfigNode parent)
        {
            m_CodeNode = codeNode;
            m_Parent = parent;
        }
        /// <summary>
        /// Recursively compares code nodes and child counts position by position, so the same nodes
        /// in another order are unequal; layout and selection state are ignored.
        /// </summary>
        internal static bool AreEquals(HeaderConfigNode n1, HeaderConfigNode n2)
        {
            if (n1.m_CodeNode != n2.m_CodeNode) return false;
            if (n1.m_Children.Count != n2.m_Children.Count) return false;
            for (int i = 0; i < n1.m_Children.Count; i++)
            {
                if (!AreEquals(n1.m_Children[i], n2.m_Children[i]))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Copies structure only: each copy gets the same code node and its copied children are
        /// reparented to it, while layout, pointed and selected state fall back to defaults. The
        /// returned copy has no parent.
        /// </summary>
        internal HeaderConfigNode Clone()
        {
            HeaderConfigNode n = new HeaderConfigNode(m_CodeNode, null);
            foreach (HeaderConfigNode child in m_Children)
            {
                HeaderConfigNode newChild = child.Clone();
                n.m_Children.Add(newChild);
                newChild.Parent = n;
            }
            return n;
        }
        internal NodeBase CodeNode
        {
            get
            {
                return m_CodeNode;
            }
        }
        internal KindOfNode KindOfCodeNode
        {
            get
            {
                return m_CodeNode.m_KindOfNode;
            }
        }

        internal HeaderConfigNode Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }
        internal List<HeaderConfigNode> Children
        {
            get
            {
                return m_Children;
            }
        }
        /// <summary>
        /// The count includes this node, so true means the parent has at least two children; the
        /// root has no parent to read.
        /// </summary>
        internal bool HasBrother
        {
            get
            {
                return m_Parent.Children.Count > 1;
            }
        }
        /// <summary>
        /// The root never counts as a parent here, because its state is Application.
        /// </summary>
        internal bool IsParent
        {
            get
            {
                return State == HeaderConfigNodeState.ParentWithoutBrother || State == HeaderConfigNodeState.ParentWithBrother;
            }
        }
        /// <summary>
        /// The root is depth 1 and a project directly below it is 2; the value is recomputed by
        /// walking up on every read.
        /// </summary>
        internal uint Deep
        {
            get
            {
                return m_Parent == null ? 1 : m_Parent.Deep + 1;
            }
        }
        /// <summary>
        /// Example: a non-root node with children that is its parent's only child is
        /// ParentWithoutBrother, the same node with a sibling is ParentWithBrother, and any
        /// non-root node without children is Child.
        /// </summary>
        internal HeaderConfigNodeState State
        {
            get
            {
                if (m_Parent == null)
                    return HeaderConfigNodeState.Application;

                if (m_Children.Count == 0)
                    return HeaderConfigNodeState.Child;

                return m_Parent.m_Children.Count == 1 ? HeaderConfigNodeState.ParentWithoutBrother : HeaderConfigNodeState.ParentWithBrother;
            }
        }

        /// <summary>
        /// Visits this node, then each child subtree in list order (preorder).
        /// </summary>
        internal void ForEach(Action<HeaderConfigNode> action)
        {
            action(this);
            for (int i = 0; i < m_Children.Count; i++)
            {
                m_Children[i].ForEach(action);
            }
        }
        /// <summary>
        /// Returns the first match in preorder, or null when no node matches.
        /// </summary>
        internal HeaderConfigNode Find(Predicate<HeaderConfigNode> predicate)
        {
            if (predicate(this))
                return this;

            for (int i = 0; i < m_Children.Count; i++)
            {
                HeaderConfigNode found = m_Children[i].Find(predicate);
                if (found != null)
                    return found;
            }
            return null;
        }
        /// <summary>
        /// Collects every match in the same preorder as ForEach.
        /// </summary>
        internal List<HeaderConfigNode> FindAll(Predicate<HeaderConfigNode> predicate)
        {
            var result = new List<HeaderConfigNode>();
            ForEach(node =>
            {
                if (predicate(node))
                {
                    result.Add(node);
                }
            });

            return result;
        }
        internal LegoSize LegoSize
        {
            get
            {
                return m_LegoSize;
            }
            set
            {
                m_LegoSize = value;
            }
        }
        internal LegoPosition LegoPosition
        {
            get
            {
                return m_LegoPosition;
            }
            set
            {
                m_LegoPosition = value;
            }
        }
        internal HeaderConfigNodePointedState PointedState
        {
            get
            {
                return m_PointedState;
            }
            set
            {
                m_PointedState = value;
            }
        }
        internal HeaderConfigNodeSelectedState SelectedState
        {
            get
            {
                return m_SelectedState;
            }
            set
            {
                m_SelectedState = value;
            }
        }
        internal MinusPlusState MinusPlusState
        {
            get
            {
                return m_MinusPlusState;
            }
            set
            {
                m_MinusPlusState = value;
            }
        }
        internal System.Drawing.Rectangle MinusPlusRectangle
        {
            get
            {
                return m_MinusPlusRectangle;
            }
            set
            {
                m_MinusPlusRectangle = value;
            }
        }
        internal System.Drawing.Rectangle TextRectangle
        {
            get
            {
                return m_TextRectangle;
            }
            set
            {
                m_TextRectangle = value;
            }
        }
        internal System.Drawing.Rectangle LayoutRectangle
        {
            get
            {
                return m_LayoutRectangle;
            }
            set
            {
                m_LayoutRectangle = value;
            }
        }

        // Explicit interface implementation
        IList<INodeTree<NodeBase>> INodeTree<NodeBase>.Children
        {
            // Returns a new list on every read, so adding to or removing from it leaves this node
            // unchanged.
            get
            {
                List<INodeTree<NodeBase>> listChildren = new List<INodeTree<NodeBase>>();
                foreach (HeaderConfigNode child in m_Children)
                {
                    listChildren.Add(child);
                }
                return listChildren;
            }
            // Replaces the child list with the given items, each cast to HeaderConfigNode so other
            // implementations throw, and does not set their Parent.
            set
            {
                m_Children = new List<HeaderConfigNode>();
                foreach (HeaderConfigNode child in value)
                {
                    m_Children.Add(child);
                }
            }
        }
        NodeBase INodeTree<NodeBase>.Node
        {
            // Exposes the wrapped code node to code that works on INodeTree.
            get
            {
                return m_CodeNode;
            }
        }
    }
}
