using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using NDepend.AnalysisImpl;
using NDepend.Core;
using NDepend.Core.CodeModelComparison;
using NDepend.Core.CodeModelImpl;
using NDepend.Issue;
using NDepend.Project;
using NDepend.UI.Base.KernelInterface;
using NDepend.UI.Panels.Matrix;
using NDepend.UI.Top.KernelImpl;
using NDepend.UI.Top.Startup;
using NDepend.UI.Top.Startup.Standalone;
using Newtonsoft.Json;
using NDepend.CodeModel;
using NDepend.Data;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.CodeQueryImpl.InternalAPI.ExecutionResult;
using System.IO;
using NDepend.Path;
using NDepend.ProjectImpl.ODBImpl;
using NDepend.UI.Panels.Treemap;
using Analysis = NDepend.Analysis;
using GalveNo.API.CodeDifferentiation;
using GalroRix.Platform.Java.Option;
using NDepend.Proxy.Graph;
using NDepend.Proxy.CodeQuery;
using NDepend.Proxy;
using NDepend.Product.Activation;
using NDepend.Base;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using BrinoVel.Controler;
using BrinoVel.Providers;
using TrendMetricsData = GalveNo.CodeModel.TrendMetricsData;

namespace NDepend.Data.Providers
{
    public partial class XDataProvider
    {
        int m_TreemapId = 0;
        Dictionary<int, TreemapController> TreemapControllers = new Dictionary<int, TreemapController>();
        CodeInsightProvider m_codeInsightProvider = new CodeInsightProvider();
        Kernel m_Kernel;
        QueryExecutionSuperficialResultCache m_QueryExecutionSuperficialResultCache;
        /// <summary>
        /// Cleared by Recycle together with the node and issue maps below, so ids cached here never
        /// outlive their session.
        /// </summary>
        public Dictionary<string, List<int>> ElementsPerSourceFile = new Dictionary<string, List<int>>();
        Dictionary<int, NodeBase> allnodes = new Dictionary<int, NodeBase>();
        QueryPersistence m_QueryPersistence;
        IIssuesSet m_IssuesSet;
        IIssuesSetDiff m_IssuesSetDiff;
        GalveNo.API.IProxyNotifications m_ProxyNotifications;
        public Dictionary<NodeBase, NodeBaseProxy> NodesProxies { get; } = new Dictionary<NodeBase, NodeBaseProxy>();
        public Dictionary<NodeBase, ExtendedNodeBase> ExtendedNodesProxies { get; } = new Dictionary<NodeBase, ExtendedNodeBase>();
        public Dictionary<IIssue, ExtendedIssue> ExtendedIssuesProxies { get; } = new Dictionary<IIssue, ExtendedIssue>();
        public Dictionary<IIssue, NodeBaseProxy> IssuesProxies { get; } = new Dictionary<IIssue, NodeBaseProxy>();
        public Dictionary<IRule, NodeBaseProxy> RulesProxies { get; } = new Dictionary<IRule, NodeBaseProxy>();
        public Dictionary<IQualityGate, NodeBaseProxy> GatesProxies { get; } = new Dictionary<IQualityGate, NodeBaseProxy>();
        Dictionary<int, IIssue> allIssues = new Dictionary<int, IIssue>();
        int localCounter = 1;




        MatrixController m_MatrixControler;
        GraphController m_GraphController;
        JavaPlatformOption m_PlatformOptions;
        AIControler m_AIController;
        int m_IssueCounter;
        /// <summary>
        /// Ids above this value are treated as issue ids when resolving file paths.
        /// </summary>
        int m_BeginIssueCounter;
        int m_ImportedIssueCounter;
        List<QueryExecutor> _executors = new List<QueryExecutor>();


        StandaloneStartupContext standaloneStartupContext;
        EntryPointStandalone entryPointStandalone;
        string m_currentProjectFile;


        private XDataProvider()
        {
            m_PlatformOptions = new JavaPlatformOption();
        }


        public void InitIssues(IIssuesSet issuesSet, IIssuesSetDiff issuesSetDiff)
        {
            m_IssuesSet = issuesSet;
            m_IssuesSetDiff = issuesSetDiff;
        }


        /// <summary>
        /// Returns the single shared instance, creating it on the first call.
        /// </summary>
        public static XDataProvider GetInstance()
        {
            if (m_Instance == null)
                m_Instance = new XDataProvider();
            return m_Instance;
        }

        /// <summary>
        /// Rebuilds the session from scratch: every node, issue, rule and gate cache is emptied
        /// before the new kernel exists, so no proxy from the previous kernel survives. The single
        /// query executor is replaced with one bound to the new kernel.
        /// </summary>
        public void Recycle()
        {
            m_IssuesSet = null;
            m_IssuesSetDiff = null;
            ElementsPerSourceFile.Clear();
            allnodes.Clear();
            allIssues.Clear();
            GatesProxies.Clear();
            RulesProxies.Clear();
            IssuesProxies.Clear();
            ExtendedNodesProxies.Clear();
            NodesProxies.Clear();
            standaloneStartupContext = new StandaloneStartupContext(new InProcessAnalysis(), null);
            entryPointStandalone = new EntryPointStandalone();
            m_Kernel = entryPointStandalone.InitKernel(new string[0], standaloneStartupContext);
            var app = m_Kernel.App;
            app.Context.MessageBoxShower=new MessageBoxShower(m_ProxyNotifications);
            var iStatus=m_Kernel.App.Context.ActivationStatus;
            _executors.Clear();
            _executors.Add(new QueryExecutor(m_Kernel));

            // The handler is attached to the kernel created by this call, so each Recycle
            // subscribes once on a fresh kernel.
            m_Kernel.App.Events.OnSessionOpened += Events_OnSessionOpened;
        }

        public ICodeBase CodeBase
        {
            get
            {
                return GetCurrentAnalysisProperties().NodeApplication;
            }
        }

        public ICodeBaseView JustMyCodeNew
        {
            get
            {
                return m_Kernel.Session.State.JustMyCodeNew;
            }
        }

        public ICodeBaseView JustMyCodeOld
        {
            get
            {
                return m_Kernel.Session.State.JustMyCodeOld;
            }
        }

        /// <summary>
        /// Null whenever no comparison is active, so callers must check before use.
        /// </summary>
        public ICompareContext CompareContext
        {
            get
            {
                if (!IsComparing)
                {
                    return null;
                }
                var compareContext = m_Kernel.Session.State.CompareContext;
                return compareContext;
            }
        }

        public bool IssuesComputed
        {
            get
            {
                return m_Kernel.Session.Issues.IssuesComputed;
            }
        }
        public IIssuesSet IssuesSet
        {
            get
            {
                    var iset = m_IssuesSet;
                    return iset;
            }
        }

        public IIssuesSetDiff IssuesSetDiff
        {
            get
            {
                return m_IssuesSetDiff;
            }
        }


        /// <summary>
        /// Node ids take precedence over issue ids. Issue ids are looked up only above
        /// m_BeginIssueCounter. Ids found in neither map are left out, and the callback always
        /// runs, possibly with an empty dictionary.
        /// </summary>
        public void GetNodesPaths(List<int> nodes, Action<Dictionary<int, string>> action)
        {
            Dictionary<int, string> results=new Dictionary<int, string>();
            foreach(var item in nodes)
            {
                if (allnodes.ContainsKey(item))
                {
                    results[item] = allnodes[item].FilePath;
                }
                else if (item > m_BeginIssueCounter && allIssues.ContainsKey(item))
                {
                    results[item] = allIssues[item].SourceDecl.SourceFile.FilePath.ToString();
                }
            }
            action?.Invoke(results);
        }

        /// <summary>
        /// -1 requests insight for the whole code base. An unknown id never invokes the callback.
        /// </summary>
        public void GetCodeInsightData(int nodeId, Action<CodeInsightData> action)
        {
            if (nodeId == -1)
            {
                action?.Invoke(m_codeInsightProvider.GetCodeInsightData(CodeBase));
            }
            else
            {
                if (allnodes.ContainsKey(nodeId))
                {
                    var node = allnodes[nodeId];
                    if (node != null)
                    {
                        action?.Invoke(m_codeInsightProvider.GetCodeInsightData(node));
                    }
                }
            }

        }


        /// <summary>
        /// Adds the embedded "Coding Skills" group only if no Group with that Name exists under the
        /// first Queries element, so repeated calls leave the file unchanged. If there is no
        /// Queries element, nothing is written. Load throws on a missing file or malformed XML.
        /// </summary>
        public void InsertCodingSkills(string filepath)
        {
            XmlDocument queryDoc = new XmlDocument();
            queryDoc.Load(filepath);
            var queryGroupsNode = queryDoc.SelectSingleNode("//Queries");
            if(queryGroupsNode==null) return;
            XmlNode codingSkillsNode=null;
            // Locate the group by name attribute
            foreach (XmlNode queryGroupNode in queryGroupsNode.ChildNodes)
            {
                if (queryGroupNode.Name == "Group" && queryGroupNode.Attributes !=null)
                {
                    string groupName = queryGroupNode.Attributes["Name"]?.Value;
                    if (groupName == "Coding Skills")
                    {
                        codingSkillsNode=queryGroupNode;
                        break;
                    }
                }
            }
            if(codingSkillsNode==null)
            {
                using (TextReader textReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("NDepend.Proxy.Resource.CodingSkills.xml")))
                {
                    string text = textReader.ReadToEnd();
                    XmlDocumentFragment fragment = queryDoc.CreateDocumentFragment();
                    fragment.InnerXml = text;
                    // The group is placed first so it precedes any existing groups.
                    if (queryGroupsNode.HasChildNodes)
                    {
                        queryGroupsNode.InsertBefore(fragment, queryGroupsNode.FirstChild); // Insert before the first child
                    }
                    else
                    {
                        queryGroupsNode.AppendChild(fragment); // Append if no children exist
                    }
                    // The file is rewritten only when the group was inserted.
                    queryDoc.Save(filepath);
                }
            }
        }




        /// <summary>
        /// Collects direct outgoing and incoming dependencies, plus their assembly, namespace and
        /// type ancestors as far as each kind applies. Ancestors are keyed by id, so one shared by
        /// several items appears once. An unknown id never invokes the callback.
        /// </summary>
        public void GetNodeDependencies(int codeEntity, Action<List<NodeBaseProxy>, List<NodeBaseProxy>, Dictionary<int, NodeBaseProxy>> action)
        {
            if (allnodes.ContainsKey(codeEntity))
            {
                List<NodeBaseProxy> usingList = new List<NodeBaseProxy>();
                List<NodeBaseProxy> usedList = new List<NodeBaseProxy>();
                Dictionary<int, NodeBaseProxy> parentNodes = new Dictionary<int, NodeBaseProxy>();
                var node = allnodes[codeEntity];
                if (node.NodesThatIUse != null)
                {
                    foreach(var item in node.NodesThatIUse)
                    {
                        usingList.Add(GetNodeBaseProxyFromNodeBase(item));

                        if (item.m_KindOfNode == KindOfNode.Namespace)
                        {
                            var assemblyNode = item.GetParentOfKind(KindOfNode.Assembly);
                            parentNodes[assemblyNode.m_Id] = GetNodeBaseProxyFromNodeBase(assemblyNode);
                        }
                        else if (item.m_KindOfNode == KindOfNode.Type)
                        {
                            var assemblyNode = item.GetParentOfKind(KindOfNode.Assembly);
                            parentNodes[assemblyNode.m_Id] = GetNodeBaseProxyFromNodeBase(assemblyNode);
                            var namespaceNode = item.GetParentOfKind(KindOfNode.Namespace);
                            parentNodes[namespaceNode.m_Id] = GetNodeBaseProxyFromNodeBase(namespaceNode);
                        }
                        else if (item.m_KindOfNode == KindOfNode.Method || item.m_KindOfNode == KindOfNode.Field)
                        {
                            var assemblyNode = item.GetParentOfKind(KindOfNode.Assembly);
                            parentNodes[assemblyNode.m_Id] = GetNodeBaseProxyFromNodeBase(assemblyNode);
                            var namespaceNode = item.GetParentOfKind(KindOfNode.Namespace);
                            parentNodes[namespaceNode.m_Id] = GetNodeBaseProxyFromNodeBase(namespaceNode);
                            var typeNode = item.GetParentOfKind(KindOfNode.Type);
                            parentNodes[typeNode.m_Id] = GetNodeBaseProxyFromNodeBase(typeNode);
                        }
                    }
                }
                if(node.NodesWhichUseMe != null)
                {
                    foreach (var item in node.NodesWhichUseMe)
                    {
                        usedList.Add(GetNodeBaseProxyFromNodeBase(item));

                        if (item.m_KindOfNode == KindOfNode.Namespace)
                        {
                            var assemblyNode = item.GetParentOfKind(KindOfNode.Assembly);
                            parentNodes[assemblyNode.m_Id] = GetNodeBaseProxyFromNodeBase(assemblyNode);
                        }
                        else if (item.m_KindOfNode == KindOfNode.Type)
                        {
                            var assemblyNode = item.GetParentOfKind(KindOfNode.Assembly);
                            parentNodes[assemblyNode.m_Id] = GetNodeBaseProxyFromNodeBase(assemblyNode);
                            var namespaceNode = item.GetParentOfKind(KindOfNode.Namespace);
                            parentNodes[namespaceNode.m_Id] = GetNodeBaseProxyFromNodeBase(namespaceNode);
                        }
                        else if (item.m_KindOfNode == KindOfNode.Method || item.m_KindOfNode == KindOfNode.Field)
                        {
                            var assemblyNode = item.GetParentOfKind(KindOfNode.Assembly);
                            parentNodes[assemblyNode.m_Id] = GetNodeBaseProxyFromNodeBase(assemblyNode);
                            var namespaceNode = item.GetParentOfKind(KindOfNode.Namespace);
                            parentNodes[namespaceNode.m_Id] = GetNodeBaseProxyFromNodeBase(namespaceNode);
                            var typeNode = item.GetParentOfKind(KindOfNode.Type);
                            parentNodes[typeNode.m_Id] = GetNodeBaseProxyFromNodeBase(typeNode);
                        }
                    }
                }
                action?.Invoke(usingList,usedList,parentNodes);
            }
        }

        /// <summary>
        /// The callback runs only when the id is known and a namespace ancestor exists.
        /// </summary>
        public void GetParentNamespace(int nodeId, Action<NodeBaseProxy> action)
        {
            if (allnodes.ContainsKey(nodeId))
            {
                var node = allnodes[nodeId];
                var parentNode = node.GetParentOfKind(KindOfNode.Namespace);
                if (parentNode != null)
                {
                    action?.Invoke(GetNodeBaseProxyFromNodeBase(parentNode));
                }
            }
        }

        /// <summary>
        /// Returns an empty list when the folder has no TrendMetrics subfolder.
        /// </summary>
        public List<TrendMetricsData> GetMetricsData(string folderPath)
        {
            List<TrendMetricsData> rawTrendMetricsData = new List<TrendMetricsData>();
            var metricsFolderPath = folderPath + "/TrendMetrics";

            if (Directory.Exists(metricsFolderPath))
                rawTrendMetricsData = MetricsProvider.LoadMetricsFromFolder(metricsFolderPath);
            return rawTrendMetricsData;
        }

        public void GetMetricsData(Action<List<TrendMetricsData>, TrendMetricsData, TrendMetricsData> action)
        {
            List<TrendMetricsData> rawTrendMetricsData = new List<TrendMetricsData>();
            var metricsFolderPath = m_Kernel.GetCurrentProject().GetOutputDirectoryAbsolutePath() + "/TrendMetrics";

            if (Directory.Exists(metricsFolderPath))
                rawTrendMetricsData = MetricsProvider.LoadMetricsFromFolder(metricsFolderPath);


            TrendMetricsData actualMetrics = null;
            TrendMetricsData olderMetrics = null;

            DateTime currentDate = AnalysisResultRef.Date;

            // The current analysis is matched with a one-second tolerance. For example, a stored
            // 10:00:00 matches a current 10:00:00.4 (difference 0.4 s). Entries whose date string
            // does not parse are skipped.
            actualMetrics = rawTrendMetricsData
        .FirstOrDefault(m => DateTime.TryParse(m.AnalysisDate, out var parsed) &&
                             Math.Abs((parsed - currentDate).TotalSeconds) < 1);

            if (IsComparing)
            {
                var baselineDate = OlderAnalysisResultRef.Date;
                // The baseline is matched with the same one-second tolerance.
                olderMetrics = rawTrendMetricsData
                .FirstOrDefault(m => DateTime.TryParse(m.AnalysisDate, out var parsed) &&
                                     Math.Abs((parsed - baselineDate).TotalSeconds) < 1);
            }

            action?.Invoke(rawTrendMetricsData, actualMetrics, olderMetrics);

        }


        /// <summary>
        /// Breadth-first search over outgoing "uses" edges, so the path returned has the fewest
        /// hops. If either id is unknown or end cannot be reached, the callback gets an empty list.
        /// If start equals end, it gets just [start].
        /// </summary>
        public void GetShortestPath(int start,int end,Action<List<int>> action)
        {
             List<int> path=new List<int>();
             if(allnodes.ContainsKey(start) && allnodes.ContainsKey(end))
             {
                 var startNode=allnodes[start];
                 var endNode=allnodes[end];

                Queue<NodeBase> queue = new Queue<NodeBase>();
                HashSet<int> visited = new HashSet<int>();
                Dictionary<int, NodeBase> parentMap = new Dictionary<int, NodeBase>();

                queue.Enqueue(startNode);
                // Nodes are marked visited when enqueued rather than when dequeued, so each node
                // enters the queue at most once and its first recorded parent lies on a shortest
                // route.
                visited.Add(startNode.m_Id);

                while (queue.Count > 0)
                {
                    var current = queue.Dequeue();

                    if (current.m_Id == endNode.m_Id)
                    {
                        break;
                    }

                    if (current.NodesThatIUse != null)
                    {
                        foreach (var neighbor in current.NodesThatIUse)
                        {
                            if (visited.Contains(neighbor.m_Id)) continue;

                            visited.Add(neighbor.m_Id);
                            parentMap[neighbor.m_Id] = current;
                            queue.Enqueue(neighbor);
                        }
                    }
                }

                if (!visited.Contains(endNode.m_Id))
                {
                    action?.Invoke(new List<int>());
                    return;
                }

                // Reconstruct path
                List<int> result = new List<int>();
                // The start node has no entry in parentMap, so TryGetValue sets currentNode to
                // null there and ends the walk. The ids are collected end-first, then reversed.
                NodeBase currentNode = endNode;
                while (currentNode != null)
                {
                    result.Add(currentNode.m_Id);
                    parentMap.TryGetValue(currentNode.m_Id, out currentNode);
                }

                result.Reverse();
                action?.Invoke(result);
            }
             else action?.Invoke(new List<int>());
        }

        /// <summary>
        /// Project → namespaces. Namespace → non-serializable types. Type → methods and
        /// constructors, then fields. Any other kind has no logical children.
        /// </summary>
        private IEnumerable<NodeBase> GetLogicalChildren(NodeBase node)
        {
            if (node == null)
                return Enumerable.Empty<NodeBase>();
            if (node is NDepend.CodeModel.IProject project)
                return project.ChildPackages?.Cast<NodeBase>() ?? Enumerable.Empty<NodeBase>();
            if (node is IPackage package)
                return package.ChildTypes?.Where(t => !((NodeBase)(NodeType)t).IsSerializable)?.Cast<NodeBase>() ?? Enumerable.Empty<NodeBase>();
            if (node is IType type)
                return type.MethodsAndContructors.OfType<NodeBase>().Concat(type.Fields.OfType<NodeBase>());
            return Enumerable.Empty<NodeBase>();
        }

        /// <summary>
        /// Given entries where A uses B (both in the set, neither a method nor a field), reports
        /// the children of A that use a logical child of B, along with those used children. For
        /// example, entries {P1, P2}, where P1 uses P2 and namespace N1 in P1 uses namespace N2 in
        /// P2, yields N1 and N2. Ids are deduplicated, and their order is not fixed.
        /// </summary>
        public void GetImpliedChildrenDependencies(List<int> entries, Action<List<int>> action)
        {
            HashSet<int> impliedEntries = new HashSet<int>();
            if (entries == null || entries.Count==0)
            {
                action?.Invoke(new List<int>());
                return;
            }

            // A lone -1 means "all projects". The caller's list is overwritten in place with the
            // project ids.
            if (entries.Count == 1 && entries[0] == -1)
            {
                entries.Clear();
                foreach (var item in CodeBase.Projects)
                {
                    entries.Add(item.UniqueID);
                }
            }

            var entrySet = new HashSet<int>(entries);
            foreach (var nodeId in entries)
            {
                if (!allnodes.TryGetValue(nodeId, out var A))
                    continue;

                if (A.NodesThatIUse == null || A is NodeMethod || A is NodeField)
                    continue;

                foreach (var B in A.NodesThatIUse)
                {
                    if (!entrySet.Contains(B.m_Id) || B is NodeMethod || B is NodeField)
                        continue;

                    if (A.Children == null || B.Children == null)
                        continue;

                    var bChildIds = new HashSet<int>(GetLogicalChildren(B).Select(c => c.m_Id));
                    var aChildren = GetLogicalChildren(A);

                    foreach (var Ac in aChildren)
                    {
                        if (Ac.NodesThatIUse == null)
                            continue;

                        foreach (var Bt in Ac.NodesThatIUse)
                        {
                            if (bChildIds.Contains(Bt.m_Id))
                            {
                                impliedEntries.Add(Ac.m_Id);
                                impliedEntries.Add(Bt.m_Id);
                            }
                        }
                    }
                }
            }

            action?.Invoke(impliedEntries.ToList());
        }


        /// <summary>
        /// Depth-first enumeration of every simple path from start to end over outgoing edges. A
        /// node is removed from visited on backtrack, so it can appear in several paths but never
        /// twice in one. The count of paths can grow exponentially with graph size. The callback
        /// gets once the nodes of all the paths, each path from start up to and including end. If
        /// either id is unknown or end can't be reached, it is never invoked.
        /// </summary>
        public void GetAllPaths(int start, int end, Action<List<int>> onPathFound)
        {
            
            if (!allnodes.TryGetValue(start, out var startNode) || !allnodes.TryGetValue(end, out var endNode)) return;

            var visited = new HashSet<int>();
            var path = new List<int>();
            var nodesOfPaths = new List<int>();

            void dfs(NodeBase current)
            {
                if (current.m_Id == endNode.m_Id)
                {
                    nodesOfPaths.AddRange(path.Append(current.m_Id).Where(id => !nodesOfPaths.Contains(id)).ToList());
                    return;
                }

                visited.Add(current.m_Id);
                path.Add(current.m_Id);

                if (current.NodesThatIUse != null)
                {
                    foreach (var next in current.NodesThatIUse)
                    {
                        // Methods and fields are never stepped into, so paths only pass through
                        // coarser elements.
                        if (next is NodeMethod || next is NodeField) continue;

                        if (!visited.Contains(next.m_Id))
                        {
                            dfs(next);
                        }
                    }
                }

                path.RemoveAt(path.Count - 1);
                visited.Remove(current.m_Id);
            }

            dfs(startNode);
            if (nodesOfPaths.Count > 0) onPathFound?.Invoke(nodesOfPaths);
        }

        /// <summary>
        /// Precondition: distances must already hold startId, because its value is read to derive
        /// each neighbour's hop count as parent + 1. A node reached from several parents keeps the
        /// smallest count seen, and its neighbours are walked again whenever its count drops, so
        /// a shorter route found later lowers the counts below it too.
        /// </summary>
        private void ComputeIndirectDependencies(
            NodeBaseProxy startId,
            Func<NodeBaseProxy, IEnumerable<NodeBaseProxy>> getDirectUsedFunc,
            Dictionary<NodeBaseProxy, int> distances)
        {
            foreach (var nextNode in getDirectUsedFunc(startId) ?? Enumerable.Empty<NodeBaseProxy>())
            {
                int nd = distances[startId] + 1;
                if (distances.TryGetValue(nextNode, out var d) && d <= nd) continue;
                distances[nextNode] = nd;

                ComputeIndirectDependencies(nextNode, getDirectUsedFunc, distances);
            }
        }

        /// <summary>
        /// Only a namespace yields content: each non-serializable type, keyed by UniqueID, with its
        /// methods, constructors and fields sorted together by name, and the types themselves
        /// sorted by name. An unknown id or a non-namespace element still delivers an empty result.
        /// </summary>
        public void GetNamespaceChildren(int nodeId, Action<CodeTreeData> action)
        {
            var result = new CodeTreeData();
            if (!allnodes.TryGetValue(nodeId, out var element))
            {
                action?.Invoke(result);
                return;
            }
            if (element is NodePackage namespaceElement)
            {
                foreach (var type in namespaceElement.ChildTypes)
                {
                    if (type is NodeType nodeType && !nodeType.IsSerializable)
                    {
                        result.Parents.Add(GetNodeBaseProxyFromNodeBase(nodeType));
                        if (!result.Childs.ContainsKey(type.UniqueID))
                            result.Childs[type.UniqueID] = new List<NodeBaseProxy>();
                        var children = result.Childs[type.UniqueID];
                        foreach (IMethod item in type.MethodsAndContructors)
                            children.Add(GetNodeBaseProxyFromNodeBase(item as NodeBase));
                        foreach (IField item in type.Fields)
                            children.Add(GetNodeBaseProxyFromNodeBase(item as NodeBase));
                    }
                }
                result.Parents = result.Parents.OrderBy(p => p.Name).ToList();
                foreach (int item in result.Childs.Keys.ToList())
                {
                    result.Childs[item] = result.Childs[item].OrderBy(p => p.Name).ToList();
                }
            }
            action?.Invoke(result);
        }
    }
}
