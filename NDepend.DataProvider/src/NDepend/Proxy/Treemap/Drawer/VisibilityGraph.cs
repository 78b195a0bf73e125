/*
 * Builds a directed graph for AStar from obstacle rectangles: four waypoint nodes per rectangle,
 * linked pairwise by a Geometry.ClearStrict test. The constructor runs Build at once, and a later
 * call clears and recomputes the graph from Obstacles.
 */
using NDepend.Proxy.Treemap.Drawer;
using NDepend.UI.Panels.Treemap;
using System.Collections.Generic;

namespace NDepend.Proxy.Treemap.Drawer
{
    public class VisibilityGraph
    {
        public List<RectXZ> Obstacles { get; private set; }
        public List<Node> Nodes = new List<Node>();
        public Dictionary<Node, List<Node>> Edges = new Dictionary<Node, List<Node>>();

        public VisibilityGraph(List<RectXZ> rects)
        {
            Obstacles = rects;
            Build();
        }

        public void Build()
        {
            Nodes.Clear(); Edges.Clear();
            float offset = 30f;

            foreach (var r in Obstacles)
            {
                // Each waypoint sits 30 units outside the midpoint of one side; X=0, Z=0, W=100,
                // D=40 gives (50,-30), (50,70), (-30,20) and (130,20).
                Nodes.Add(new Node(new Point2(r.X + r.W / 2, r.Z - offset), "static")); // C
                Nodes.Add(new Node(new Point2(r.X + r.W / 2, r.Z + r.D + offset), "static")); // C'
                Nodes.Add(new Node(new Point2(r.X - offset, r.Z + r.D / 2), "static"));  // D
                Nodes.Add(new Node(new Point2(r.X + r.W + offset, r.Z + r.D / 2), "static")); // D'
            }

            // Each ordered pair is tested separately, so edges are directed; a node with no edge
            // gets no key in Edges.
            for (int i = 0; i < Nodes.Count; i++)
                for (int j = 0; j < Nodes.Count; j++)
                {
                    if (i == j) continue;
                    var a = Nodes[i]; var b = Nodes[j];
                    if (!Geometry.ClearStrict(a.Pos, b.Pos, Obstacles, null, null))
                    {
                        if (!Edges.ContainsKey(a)) Edges[a] = new List<Node>();
                        Edges[a].Add(b);
                    }
                }
        }
    }
}
