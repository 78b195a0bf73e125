using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.Core.CodeModelImpl;
using NDepend.Data.Providers;
using GalveNo.API.Graph;

namespace NDepend.Proxy.Graph
{
    /// <summary>
    /// Builds the graph the call graph screen draws from code elements: one node for each element
    /// asked for (the appended ones included, third-party ones only when they are shown), and an
    /// edge for each use between two of them.
    /// </summary>
    public class GraphController
    {
        public GraphData BuildGraphFromNodes(List<NodeBase> nodes, GraphDep graphDep, HashSet<int> addedNodes, List<NodeBase> appendedNodes, bool isMetricsVisible, bool isThirdPartyVisible, int maxNodes)
        {
            var graphData = new GraphData { GraphDep = graphDep, AddedNodes = addedNodes ?? new HashSet<int>(), AppendedNodes = appendedNodes.Select(n => n.m_Id).ToList() };
            // The asked elements bring the elements they use and/or that use them, as graphDep
            // says (a path shows only its own elements); an expanded element (addedNodes) shown
            // brings both.
            bool uses = graphDep is not (GraphDep.UsingMe or GraphDep.UsersFromAppOfSelectedNode or GraphDep.Path or GraphDep.Shortest);
            bool usingMe = graphDep is not (GraphDep.Used or GraphDep.UsedByAppOfSelectedNode or GraphDep.Outgoing or GraphDep.Path or GraphDep.Shortest);
            var all = nodes.Where(n => n != null).SelectMany(n => new[] { n }.Concat(uses ? n.NodesThatIUse : Enumerable.Empty<NodeBase>()).Concat(usingMe ? n.NodesWhichUseMe : Enumerable.Empty<NodeBase>()))
                .Concat(appendedNodes).Distinct().ToList();
            for (int i = 0; i < all.Count; i++)
                if (graphData.AddedNodes.Contains(all[i].m_Id))
                    all.AddRange(all[i].NodesThatIUse.Concat(all[i].NodesWhichUseMe).Where(n => !all.Contains(n)).Distinct().ToList());
            var shown = all.Where(n => n != null && (isThirdPartyVisible || !n.IsThirdParty)).Distinct().ToList();
            if (maxNodes > 0 && shown.Count > maxNodes)
            {
                graphData.Warning = shown.Count + " elements: only the first " + maxNodes + " are shown.";
                shown = shown.Take(maxNodes).ToList();
            }
            var ids = new HashSet<int>(shown.Select(n => n.m_Id));
            foreach (var node in shown)
            {
                graphData.Nodes.Add(new BasicGraphNode
                {
                    CodeElementId = node.m_Id,
                    Name = node.m_Name,
                    KindOfElement = XDataProvider.GetKindOfElement(node),
                    IsRealNode = true,
                    IsVisible = true,
                    IsThirdParty = node.IsThirdParty,
                    IsMetricsVisible = isMetricsVisible,
                    LOC = node.NbLinesOfCode?.ToString() ?? "",
                    NbUsed = node.NodesThatIUse.Count(),
                    NbUsingMe = node.NodesWhichUseMe.Count(),
                    // Cohesive unless its LCOM passes the 0.80 the call graph's issue names.
                    LCOM = (node as NodeType)?.LCOM ?? 0,
                    IsCohesive = !((node as NodeType)?.LCOM > 0.8f),
                });
                foreach (var used in node.NodesThatIUse)
                {
                    if (used != node && ids.Contains(used.m_Id))
                        graphData.Edges.Add(new KeyValuePair<int, int>(node.m_Id, used.m_Id));
                }
            }
            return graphData;
        }
    }
}
