/*
 * Holds a snapshot of a graph view: the node ids shown, the added dependency and appended node
 * ids, the graph kind and dependency settings, and the pan offset and zoom level.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using GalveNo.API.Graph;

namespace GalveNo.GUI
{
    public class GraphState
    {
        public List<int> Nodes { get; set; }
        public HashSet<int> AddedNodeDependencies { get; set; }
        public List<int> AppendedNodes { get; set; }
        public Point PanOffset { get; set; }
        public double ZoomLevel { get; set; }
        public GraphKind Kind { get; set; }
        public GraphDep GraphDep { get; set; }
        
        public GraphState(List<int> nodes, HashSet<int> addedNodeDependencies, List<int> appendedNodes, GraphKind kind, GraphDep graphDep, Point panOffset, double zoomLevel)
        {
            // Only the node list is copied here. The dependency set and the appended list are
            // stored as the caller's own objects, so later changes to them show up in this state.
            Nodes = nodes.ToList();
            AddedNodeDependencies = addedNodeDependencies;
            AppendedNodes = appendedNodes;
            GraphDep = graphDep;
            Kind = kind;
            PanOffset = panOffset;
            ZoomLevel = zoomLevel;
        }
    }
}
