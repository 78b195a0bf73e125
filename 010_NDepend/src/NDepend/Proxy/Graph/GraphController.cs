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
            var shown = nodes.Concat(appendedNodes).Where(n => n != null && (isThirdPartyVisible || !n.IsThirdParty)).Distinct().ToList();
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
