/*
 * Models one matrix header as a tree of HeaderConfigNode objects rooted at the application node,
 * whose leaves are the entries actually shown. The tree is built either from the open session's
 * projects or from a given list of code nodes, each inserted together with its ancestors. Open,
 * Close, OpenAndDestroyBrother and DestroyBrother then expand or collapse parts of the tree by
 * replacing children, reading the package hierarchy mode from the kernel options on each call. The
 * third-party mode is fixed at construction and decides whether framework projects are dropped or
 * kept after the application's own. Leaf lists, selection queries and the background bit array are
 * all computed by walking the tree in preorder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NDepend.Base;
using NDepend.Core;
using NDepend.Core.CodeModelImpl;
using GalveNo.Helpers.Collections;
using NDepend.UI.Base.KernelInterface;
using NDepend.UI.Panels.Matrix.Base;

namespace NDepend.UI.Panels.Matrix.Header
{
    internal sealed class HeaderConfig
    {
        /// <summary>
        /// Used for the session state at construction and for the package hierarchy option each
        /// time nodes are opened or inserted; clones receive the same kernel.
        /// </summary>
        private readonly IKernel m_Kernel;
        /// <summary>
        /// Null until a session tree or a code node list has built it; IsInitialized reports this,
        /// and most members dereference it without checking.
        /// </summary>
        private HeaderConfigNode m_RootNode;
        private readonly ThirdPartyNodeMode m_ThirdPartyNodeMode;

        internal HeaderConfig(IKernel kernel, ThirdPartyNodeMode thirdPartyNodeMode)
        {
            m_Kernel = kernel;
            m_ThirdPartyNodeMode = thirdPartyNodeMode;

            // When no session is open the root stays null, so IsInitialized is false and the tree
            // members cannot be used yet.
            if (AppStatusHelper.IsSession(m_Kernel.App.Status))
            {
                Reset(m_Kernel.Session.State);
            }
        }
        /// <summary>
        /// Rebuilds the root as a single level: the application node with one leaf per project,
        /// application projects first and then, in Allow mode, framework projects, each group
        /// ordered by name without regard to case. Every child of the application node is cast to
        /// NodeProject.
        /// </summary>
        private void Reset(ISessionState sessionState)
        {
            IAnalysisProperties aCurrentAnalysisProperties = sessionState.CurrentAnalysisProperties;
            NodeApplication nodeApplication = aCurrentAnalysisProperties.NodeApplication;
            m_RootNode = new HeaderConfigNode(nodeApplication, null);

            List<NodeBase> listAllProject = new List<NodeBase>(nodeApplication.Children);

            // Take/Sort all application projects
            List<NodeBase> listOfProject = listAllProject.FindAll(node => !((NodeProject)node).IsFrameworkProject);

            // if framework is accepted
            if (m_ThirdPartyNodeMode == ThirdPartyNodeMode.Allow)
            {
                // It is faster to add the third party projects than calling List.InsertRange(0, listOfProject)
                List<NodeBase> listOfFrameworkProject = listAllProject.FindAll(node => ((NodeProject)node).IsFrameworkProject);
                listOfProject.AddRange(listOfFrameworkProject);
            }

            // In both cases we need to sort now
            listOfProject.BugFreeSort(CompareCodeNodeForSortingAlphabetically);

            // Projects are added without children, so each one starts as a leaf entry of the
            // header.
            foreach (NodeProject nodeProject in listOfProject)
            {
                m_RootNode.Children.Add(new HeaderConfigNode(nodeProject, m_RootNode));
            }
        }
        /// <summary>
        /// Builds the tree from arbitrary code nodes; the list is copied first so the caller's list
        /// is neither reordered nor filtered.
        /// </summary>
        internal HeaderConfig(IKernel kernel, IList<NodeBase> listOfCodeNode, ThirdPartyNodeMode thirdPartyNodeMode)
        {
            m_Kernel = kernel;
            m_ThirdPartyNodeMode = thirdPartyNodeMode;

            List<NodeBase> listOfCodeNode2 = new List<NodeBase>(listOfCodeNode);

            if (m_ThirdPartyNodeMode == ThirdPartyNodeMode.Forbid)
            {
                ListOfNodeHelper.EliminateFrameworkProjectsNodes(listOfCodeNode2);
            }
            else
            {
                // Since we build the tree, it is better to put the third party projects node at the end of the list
                ListOfNodeHelper.MoveFrameworkNodesAtTheEnd(listOfCodeNode2);
            }

            // The first node of the filtered list supplies the application root, so an empty list
            // after filtering throws.
            m_RootNode = BuildHeaderConfigNodeTreeFromListOfCodeNode(listOfCodeNode2);
        }
        internal HeaderConfigNode RootNode
        {
            get
            {
                return m_RootNode;
            }
        }
        internal bool IsInitialized
        {
            get
            {
                return m_RootNode != null;
            }
        }
        internal ThirdPartyNodeMode ThirdPartyNodeMode
        {
            get
            {
                return m_ThirdPartyNodeMode;
            }
        }
        /// <summary>
        /// Replaces the root with a deep copy, detaching this tree from node objects that other
        /// holders may reference; layout and selection state of the nodes is not carried over.
        /// </summary>
        internal void InternallyCloneRootNode()
        {
            m_RootNode = m_RootNode.Clone();
        }
        /// <summary>
        /// Gives one bit per leaf, in preorder, that flips whenever a leaf's parent or framework
        /// flag differs from the previous leaf's, so neighbouring groups alternate. Example: a1 and
        /// a2 under P, b1 under Q, then framework c1 under Q give false, false, true, false. With
        /// no leaves the array is empty.
        /// </summary>
        internal BitArray BuildBitArrayForOneOnTwoBackgroundInit()
        {
            List<HeaderConfigNode> listOfChildrenHeaderConfigNode = GetListOfChildrenHeaderConfigNode();
            BitArray bitArray = new BitArray(listOfChildrenHeaderConfigNode.Count);

            for (int i = 0; i < listOfChildrenHeaderConfigNode.Count; i++)
            {
                if (i == 0)
                {
                   bitArray[0] = false;
                }
                else if (listOfChildrenHeaderConfigNode[i].Parent != listOfChildrenHeaderConfigNode[i - 1].Parent
                    || listOfChildrenHeaderConfigNode[i].CodeNode.IsFramework != listOfChildrenHeaderConfigNode[i-1].CodeNode.IsFramework)
                {
                    bitArray[i] = !bitArray[i - 1];
                }
                else
                    bitArray[i] = bitArray[i - 1];
            }
            return bitArray;
        }
        /// <summary>
        /// Orders by name ignoring case; when both nodes are projects, framework projects sort
        /// after application projects before names are compared, so a framework 'Alpha' comes after
        /// an application 'Zeta'.
        /// </summary>
        private static int CompareCodeNodeForSortingAlphabetically(NodeBase nodeA, NodeBase nodeB)
        {
            if (nodeA.m_KindOfNode != KindOfNode.Project || nodeB.m_KindOfNode != KindOfNode.Project)
                return string.Compare(nodeA.m_Name, nodeB.m_Name, true);

            NodeProject nodeProjectA = nodeA as NodeProject;
            NodeProject nodeProjectB = nodeB as NodeProject;

            if (nodeProjectA.IsFrameworkProject && !nodeProjectB.IsFrameworkProject)
                return 1;
            if (!nodeProjectA.IsFrameworkProject && nodeProjectB.IsFrameworkProject)
                return -1;

            return string.Compare(nodeA.m_Name, nodeB.m_Name, true);
        }
        private static int CompareHeaderConfigNodeForSortingAlphabetically(HeaderConfigNode headerConfigNodeA, HeaderConfigNode headerConfigNodeB)
        {
            return CompareCodeNodeForSortingAlphabetically(headerConfigNodeA.CodeNode, headerConfigNodeB.CodeNode);
        }
        /// <summary>
        /// Rebuilds the leaf list on each read, so every access costs a full tree walk.
        /// </summary>
        internal int Count
        {
            get
            {
                return GetListOfChildrenCodeNode().Count;
            }
        }
        /// <summary>
        /// Collects the code node of every leaf (State Child) in preorder; a root without children
        /// yields an empty list because its own state is Application.
        /// </summary>
        internal List<NodeBase> GetListOfChildrenCodeNode()
        {
            List<NodeBase> list = new List<NodeBase>();
            m_RootNode.ForEach(node =>
                               {
                                   if (node.State == HeaderConfigNodeState.Child)
                                   {
                                       list.Add(node.CodeNode);
                                   }
                               });
            return list;
        }
        /// <summary>
        /// Same walk as GetListOfChildrenCodeNode, but returns the header nodes so their parents
        /// and layout stay reachable.
        /// </summary>
        internal List<HeaderConfigNode> GetListOfChildrenHeaderConfigNode()
        {
            List<HeaderConfigNode> list = new List<HeaderConfigNode>();
            m_RootNode.ForEach(node =>
                               {
                                   if (node.State == HeaderConfigNodeState.Child)
                                   {
                                       list.Add(node);
                                   }
                               });
            return list;
        }
        internal List<HeaderConfigNode> GetApplicationProjectsHeaderConfigNodes()
        {
            return GetApplicationOrFrameworkProjectsHeaderConfigNodes(false);
        }
        internal List<HeaderConfigNode> GetFrameworkProjectsHeaderConfigNodes()
        {
            return GetApplicationOrFrameworkProjectsHeaderConfigNodes(true);
        }
        /// <summary>
        /// Looks only at the root's direct children and keeps those whose IsFrameworkProject equals
        /// bTest; each child is cast to NodeProject, so a non-project at that level throws.
        /// </summary>
        private List<HeaderConfigNode> GetApplicationOrFrameworkProjectsHeaderConfigNodes(bool bTest)
        {
            List<HeaderConfigNode> ProjectsNodes = new List<HeaderConfigNode>();
            foreach (HeaderConfigNode node in m_RootNode.Children)
            {
                NodeProject aProject = (NodeProject)node.CodeNode;
                if (aProject.IsFrameworkProject == bTest)
                {
                    ProjectsNodes.Add(node);
                }
            }
            return ProjectsNodes;
        }
        /// <summary>
        /// Appends the nodes in the given order and reparents them to this root, without sorting
        /// and without removing them from a former parent's Children list.
        /// </summary>
        internal void InsertProjectsHeaderConfigNodes(List<HeaderConfigNode> ProjectsNodes)
        {
            foreach (HeaderConfigNode node in ProjectsNodes)
            {
                m_RootNode.Children.Add(node);
                node.Parent = m_RootNode;
            }
        }
        /// <summary>
        /// Leaves the root with no children; the removed nodes keep their Parent reference.
        /// </summary>
        internal void RemoveAllProjectsHeaderConfigNodes()
        {
            m_RootNode.Children.Clear();
        }
        /// <summary>
        /// Equal only when both third-party modes match and both trees hold the same code nodes in
        /// the same positions and order; both roots must be non-null.
        /// </summary>
        internal static bool AreEquals(HeaderConfig h1, HeaderConfig h2)
        {
            if (h1.m_ThirdPartyNodeMode != h2.m_ThirdPartyNodeMode) return false;

            return HeaderConfigNode.AreEquals(h1.m_RootNode, h2.m_RootNode);
        }
        /// <summary>
        /// The new instance runs the session constructor, so with an open session it first builds a
        /// fresh project tree; that tree survives only when this root is null, otherwise it is
        /// replaced by a deep copy of this root.
        /// </summary>
        internal HeaderConfig Clone()
        {
            HeaderConfig headerConfig = new HeaderConfig(m_Kernel, m_ThirdPartyNodeMode);
            if (m_RootNode != null)
                headerConfig.m_RootNode = m_RootNode.Clone();
            return headerConfig;
        }
        /// <summary>
        /// Compares only the leaf code nodes, ignoring tree shape, order and third-party mode,
        /// after removing framework project nodes from both lists; only count and membership are
        /// checked, not how often each node occurs.
        /// </summary>
        internal static bool AreEquivalent(HeaderConfig h1, HeaderConfig h2)
        {
            List<NodeBase> h1list = h1.GetListOfChildrenCodeNode();
            List<NodeBase> h2list = h2.GetListOfChildrenCodeNode();

            ListOfNodeHelper.EliminateFrameworkProjectsNodes(h1list);
            ListOfNodeHelper.EliminateFrameworkProjectsNodes(h2list);

            if (h1list.Count != h2list.Count)
                return false;

            foreach (NodeBase cn in h1list)
            {
                if (!h2list.Contains(cn))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Collapses a node by dropping its children, making it a leaf. If it is an only child, its
        /// parent is cleared and reopened as well, which refills the parent with all its
        /// displayable children, so the level above is shown again in full.
        /// </summary>
        internal void Close(HeaderConfigNode node)
        {
            node.Children.Clear();
            if (!node.HasBrother)
            {
                HeaderConfigNode parentNode = node.Parent;
                parentNode.Children.Clear();
                PrivateOpen(parentNode);
            }
        }
        internal void OpenAndDestroyBrother(NodeBase codeNode)
        {
            // Uses the first header node in preorder whose code node matches.
            HeaderConfigNode node = m_RootNode.Find(headerConfigNodeTmp => headerConfigNodeTmp.CodeNode == codeNode);
            OpenAndDestroyBrother(node);
        }
        /// <summary>
        /// Expands the node, then strips the siblings of it and of each ancestor, leaving a single
        /// path from the root down to the new leaves; nothing changes when CanBeOpened is false.
        /// </summary>
        internal void OpenAndDestroyBrother(HeaderConfigNode node)
        {
            if (node.CodeNode.CanBeOpened)
            {
                PrivateOpen(node);
                DestroyBrother(node);
            }
        }
        internal void Open(HeaderConfigNode node)
        {
            // Opens only composite nodes with at least one child code node; any other node is left
            // as it is.
            if (node.CodeNode is NodeComposite && node.CodeNode.Children != null && node.CodeNode.Children.Length > 0)
            {
                PrivateOpen(node);
            }
        }
        /// <summary>
        /// Keeps only the given node among its parent's children, then repeats for the parent until
        /// a direct child of the root is reached, so the root ends with a single child.
        /// </summary>
        internal void DestroyBrother(HeaderConfigNode node)
        {
            node.Parent.Children.RemoveAll(nodeBrother => (nodeBrother != node));
            if (node.Parent != null && node.Parent.Parent != null)
                DestroyBrother(node.Parent);
        }
        /// <summary>
        /// Adds a header child for each code child returned for the current package hierarchy mode
        /// whose IsSerializable is false and whose kind is displayable in that mode, after dropping
        /// framework projects in Forbid mode, then sorts all of the node's children. Existing
        /// children are not cleared here; Close clears them before reopening a parent.
        /// </summary>
        private void PrivateOpen(HeaderConfigNode node)
        {
            List<NodeBase> listCodeNodeChild = null;

            PackageHierarchyMode packageHierarchyMode = m_Kernel.App.Options.PackageHierarchyMode;

            switch (packageHierarchyMode)
            {
                case PackageHierarchyMode.Flat:
                    listCodeNodeChild = CodeModelHelper.GetListOfCodenodeChildren_PackageHierarchyMode_Flat(node.CodeNode);
                    break;
                case PackageHierarchyMode.Tree:
                    listCodeNodeChild = CodeModelHelper.GetListOfCodenodeChildren_PackageHierarchyMode_Tree(node.CodeNode);
                    break;
            }

            if (m_ThirdPartyNodeMode == ThirdPartyNodeMode.Forbid)
            {
                ListOfNodeHelper.EliminateFrameworkProjectsNodes(listCodeNodeChild);
            }

            foreach (NodeBase codeNodeChild in listCodeNodeChild)
            {
                if (!codeNodeChild.IsSerializable
                   && KindOfNodeHelper.IsDisplayableInTreeviewNode(codeNodeChild.m_KindOfNode
                                                                  , packageHierarchyMode))
                {
                    node.Children.Add(new HeaderConfigNode(codeNodeChild, node));
                }
            }
            node.Children.BugFreeSort(CompareHeaderConfigNodeForSortingAlphabetically);
        }
        /// <summary>
        /// Inserts nodes in list order and keeps that order among siblings; a listed node that is
        /// also an ancestor of another listed node ends as a parent rather than a leaf.
        /// </summary>
        private HeaderConfigNode BuildHeaderConfigNodeTreeFromListOfCodeNode(List<NodeBase> listOfCodeNode)
        {
            NodeApplication application = (NodeApplication)listOfCodeNode[0].GetParentOfKind(KindOfNode.Application);
            HeaderConfigNode headerConfigRootNode = new HeaderConfigNode(application, null);

            foreach (NodeBase codeNode in listOfCodeNode)
            {
                RecursiveInsert(headerConfigRootNode, codeNode);
            }
            return headerConfigRootNode;
        }
        /// <summary>
        /// Returns the header node for the code node, creating it and any missing ancestors.
        /// Projects go under the root; directories, file code bases and namespaces under their
        /// project (Flat) or package root parent, falling back to the project (Tree); files under
        /// their FileCodeBase; types and methods under their NameSpace. Example in Flat mode:
        /// inserting method M of namespace N in project P into an empty root creates P, then N
        /// under P, then M under N.
        /// </summary>
        private HeaderConfigNode RecursiveInsert(HeaderConfigNode nodeRoot, NodeBase codeNode)
        {
            // Each call searches the whole tree from the root, so every insertion step walks the
            // tree once.
            HeaderConfigNode existingNode = nodeRoot.Find(node => node.CodeNode == codeNode);
            if (existingNode != null)
                return existingNode;

            HeaderConfigNode nodeParent = null;
            switch (codeNode.m_KindOfNode)
            {
                case KindOfNode.Project:
                    nodeParent = nodeRoot;
                    break;
                case KindOfNode.Directory:
                case KindOfNode.FileCodeBase:
                case KindOfNode.NameSpace:
                    NodeBase parentNodeCode = null;
                    switch (m_Kernel.App.Options.PackageHierarchyMode)
                    {
                        case PackageHierarchyMode.Flat:
                            parentNodeCode = codeNode.GetParentOfKind(KindOfNode.Project);
                            break;
                        case PackageHierarchyMode.Tree:
                            parentNodeCode = codeNode.GetPackageRootParent();
                            if (parentNodeCode == null)
                                parentNodeCode = codeNode.GetParentOfKind(KindOfNode.Project);
                            break;
                    }
                    nodeParent = RecursiveInsert(nodeRoot, parentNodeCode);

                    break;
                case KindOfNode.File:
                    nodeParent = RecursiveInsert(nodeRoot, codeNode.GetParentOfKind(KindOfNode.FileCodeBase));
                    break;
                case KindOfNode.Type:
                case KindOfNode.Method:
                    nodeParent = RecursiveInsert(nodeRoot, codeNode.GetParentOfKind(KindOfNode.NameSpace));
                    break;
            }

            HeaderConfigNode newNode = new HeaderConfigNode(codeNode, nodeParent);
            nodeParent.Children.Add(newNode);
            return newNode;
        }
        internal void ChangeAllNodeSelection(HeaderConfigNodeSelectedState state)
        {
            // Applies to every node, the root included.
            m_RootNode.ForEach(node => node.SelectedState = state);
        }
        internal List<NodeBase> GetListOfSelectedCodeNode()
        {
            List<NodeBase> listOfSelectedCodeNode = new List<NodeBase>();
            // Collects, in preorder and at any depth, the code nodes whose state is Selected or
            // SelectedRangeRoot.
            m_RootNode.ForEach(node =>
            {
                if (
                   (node.SelectedState == HeaderConfigNodeSelectedState.Selected)
                   || (node.SelectedState == HeaderConfigNodeSelectedState.SelectedRangeRoot)
                   )
                {
                    listOfSelectedCodeNode.Add(node.CodeNode);
                }
            });

            return listOfSelectedCodeNode;
        }
    }
}
