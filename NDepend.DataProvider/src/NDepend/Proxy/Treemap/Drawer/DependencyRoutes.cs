/*
 * Routes dependency lines between rectangular zones on a treemap so they avoid crossing other
 * zones. The constructor builds a VisibilityGraph from all zones once; each Route call adds a
 * temporary start and goal node to it, links them to every node they can see, runs AStar.Find,
 * then removes those nodes and edges again so the graph is the same for the next call. Geometry
 * supplies the blocked-segment test, and PortSelector picks where a route leaves the source and
 * enters the target. RouteDependencies runs Route once per used node of a building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.Core.CodeModelImpl;
using NDepend.UI.Panels.Treemap;

namespace NDepend.Proxy.Treemap.Drawer
{
    public static class Geometry
    {
        /// <summary>
        /// True when segment ab crosses segment cd with strictly opposite orientations on both
        /// sides (tolerance 0.001), or when an endpoint lies on the other segment. Example:
        /// a=(0,0), b=(2,2), c=(0,2), d=(2,0) gives d1=4, d2=-4, d3=-4, d4=4, so true.
        /// </summary>
        public static bool SegmentIntersect(Point2 a, Point2 b, Point2 c, Point2 d)
        {
            float d1 = Orient(a, b, c);
            float d2 = Orient(a, b, d);
            float d3 = Orient(c, d, a);
            float d4 = Orient(c, d, b);

            if (((d1 > 0.001f && d2 < -0.001f) || (d1 < -0.001f && d2 > 0.001f)) &&
                ((d3 > 0.001f && d4 < -0.001f) || (d3 < -0.001f && d4 > 0.001f)))
            {
                return true;
            }

            // Collinear cases: an orientation near zero only counts if the point also falls within
            // the other segment's bounding box.
            if (Math.Abs(d1) < 0.001f && OnSegment(a, c, b)) return true;
            if (Math.Abs(d2) < 0.001f && OnSegment(a, d, b)) return true;
            if (Math.Abs(d3) < 0.001f && OnSegment(c, a, d)) return true;
            if (Math.Abs(d4) < 0.001f && OnSegment(c, b, d)) return true;

            return false;
        }

        /// <summary>
        /// Cross product of (b-a) and (c-a); its sign tells which side of line ab point c is on,
        /// and zero means collinear.
        /// </summary>
        private static float Orient(Point2 a, Point2 b, Point2 c)
        {
            return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
        }

        /// <summary>
        /// Bounding-box test only; it means "on the segment" only because callers first check that
        /// p is collinear with a and b.
        /// </summary>
        private static bool OnSegment(Point2 a, Point2 p, Point2 b)
        {
            return p.X <= Math.Max(a.X, b.X) && p.X >= Math.Min(a.X, b.X) &&
                   p.Y <= Math.Max(a.Y, b.Y) && p.Y >= Math.Min(a.Y, b.Y);
        }

        /// <summary>
        /// Returns true when the segment ab is blocked, not when it is clear: each zone except the
        /// two ignored ones is grown by 10 units per side, and any endpoint strictly inside it or
        /// any crossing of its border blocks the segment. Callers link nodes when this returns
        /// false.
        /// </summary>
        public static bool ClearStrict(Point2 a, Point2 b, List<RectXZ> rects, RectXZ? ignore1 = null, RectXZ? ignore2 = null)
        {
            foreach (var r in rects)
            {
                if ((ignore1.HasValue && r.Equals(ignore1.Value)) || (ignore2.HasValue && r.Equals(ignore2.Value)))
                {
                    continue;
                }

                // Expand the block slightly so streets don't snap perfectly against the building's border
                float margin = 10f;
                float mX1 = r.X - margin;
                float mX2 = r.X + r.W + margin;
                float mZ1 = r.Z - margin;
                float mZ2 = r.Z + r.D + margin;

                // Check if either endpoint is strictly inside the block
                if (a.X > mX1 && a.X < mX2 && a.Y > mZ1 && a.Y < mZ2) return true;
                if (b.X > mX1 && b.X < mX2 && b.Y > mZ1 && b.Y < mZ2) return true;

                // Check if line intersects any boundary
                Point2 r1 = new Point2(mX1, mZ1);
                Point2 r2 = new Point2(mX2, mZ1);
                Point2 r3 = new Point2(mX2, mZ2);
                Point2 r4 = new Point2(mX1, mZ2);

                if (SegmentIntersect(a, b, r1, r2) ||
                    SegmentIntersect(a, b, r2, r3) ||
                    SegmentIntersect(a, b, r3, r4) ||
                    SegmentIntersect(a, b, r4, r1))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// No Equals override here, so dictionary keys and == on nodes compare references; each Route
    /// call creates new start and goal instances.
    /// </summary>
    public class Node
    {
        public Point2 Pos;
        public string Tag;
        public Node(Point2 pos, string tag = "") { Pos = pos; Tag = tag; }
    }

    public static class PortSelector
    {
        /// <summary>
        /// Picks the side of the source facing the target along the dominant axis, placed offset
        /// units outside that side's midpoint. Example: center (50,50), target (200,80) gives
        /// dx=150 &gt; dy=30, so the right side. Equal |dx| and |dy| fall to the vertical branch.
        /// </summary>
        public static Node GetStart(RectXZ from, Point2 target, float offset)
        {
            var center = from.Center;
            float dx = target.X - center.X;
            float dy = target.Y - center.Y;

            if (Math.Abs(dx) > Math.Abs(dy))
                return dx > 0 ? new Node(new Point2(from.X + from.W + offset, from.Z + from.D / 2f), "start")
                              : new Node(new Point2(from.X - offset, from.Z + from.D / 2f), "start");
            else
                return dy > 0 ? new Node(new Point2(from.X + from.W / 2f, from.Z + from.D + offset), "start")
                              : new Node(new Point2(from.X + from.W / 2f, from.Z - offset), "start");
        }

        /// <summary>
        /// Returns whichever of the four side midpoints, each pushed offset units outward, is
        /// nearest to from; ties keep the earlier of right, left, bottom, top.
        /// </summary>
        public static Node GetGoal(RectXZ to, Point2 from, float offset)
        {
            var r = new Point2(to.X + to.W + offset, to.Z + to.D / 2f);
            var l = new Point2(to.X - offset, to.Z + to.D / 2f);
            var b = new Point2(to.X + to.W / 2f, to.Z + to.D + offset);
            var t = new Point2(to.X + to.W / 2f, to.Z - offset);

            float dR = Point2.DistanceSquared(from, r);
            float dL = Point2.DistanceSquared(from, l);
            float dB = Point2.DistanceSquared(from, b);
            float dT = Point2.DistanceSquared(from, t);

            float min = dR;
            Point2 target = r;

            if (dL < min) { min = dL; target = l; }
            if (dB < min) { min = dB; target = b; }
            if (dT < min) { target = t; }

            return new Node(target, "goal");
        }
    }

    public class DependencyRoutes
    {
        private VisibilityGraph graph;
        /// <summary>
        /// Distance that ports sit outside a zone edge, larger than the 10-unit margin in
        /// ClearStrict.
        /// </summary>
        private const float StreetOffset = 30f;
        private List<RectXZ> projectObstacles = new List<RectXZ>();

        public DependencyRoutes(IEnumerable<RectXZ> projectZones)
        {
            projectObstacles = projectZones.ToList();
            graph = new VisibilityGraph(projectObstacles);
        }

        /// <summary>
        /// May return null when AStar.Find does. The graph is shared, so the temporary nodes must
        /// be removed before returning.
        /// </summary>
        public List<Point2> Route(RectXZ sourceZone, RectXZ targetZone)
        {
            Node start = PortSelector.GetStart(sourceZone, targetZone.Center, StreetOffset);
            Node goal = PortSelector.GetGoal(targetZone, sourceZone.Center, StreetOffset);

            // Temporarily track the nodes we add so we can safely remove them later
            var tempTracking = new Dictionary<Node, List<Node>>();

            // Both nodes are in Nodes before either is connected, so connecting start also
            // considers goal.
            graph.Nodes.Add(start);
            graph.Nodes.Add(goal);

            ConnectTemporaryNode(start, tempTracking, sourceZone, targetZone);
            ConnectTemporaryNode(goal, tempTracking, sourceZone, targetZone);

            // Link the direct path between start and goal if there is one, 
            // so that overlapping obstacles at a source/target don't break A* entirely
            if (!Geometry.ClearStrict(start.Pos, goal.Pos, projectObstacles, sourceZone, targetZone))
            {
                LinkNodes(start, goal, tempTracking);
            }

            // The rest of this method reads path as a list of Point2.
            var path = AStar.Find(graph, start, goal);

            // Walks the path and stops at the first point within 2 units, on each axis, of a
            // target-side port. That point is replaced by the exact port, later points are
            // dropped, and only then does path become the shortened list; if no point matches,
            // path is left unchanged. Example: a point at (131.5,50.5) near port (130,50) ends the
            // path at (130,50).
            if (path != null && path.Count >= 2)
            {
                // Replace the generic "goal" port with the exact canvas position used for rendering
                Point2[] canvasPorts = new Point2[]
                {
                    new Point2(targetZone.X + targetZone.W + StreetOffset, targetZone.Z + targetZone.D / 2f),
                    new Point2(targetZone.X - StreetOffset, targetZone.Z + targetZone.D / 2f),
                    new Point2(targetZone.X + targetZone.W / 2f, targetZone.Z + targetZone.D + StreetOffset),
                    new Point2(targetZone.X + targetZone.W / 2f, targetZone.Z - StreetOffset)
                };

                List<Point2> cleanPath = new List<Point2> { path[0] };
                for (int i = 1; i < path.Count; i++)
                {
                    Point2 pt = path[i];
                    bool isCanvasPort = false;

                    foreach (var canvasPt in canvasPorts)
                    {
                        if (MathF.Abs(pt.X - canvasPt.X) < 2f && MathF.Abs(pt.Y - canvasPt.Y) < 2f)
                        {
                            cleanPath.Add(canvasPt);
                            isCanvasPort = true;
                            break;
                        }
                    }

                    if (isCanvasPort)
                    {
                        path = cleanPath;
                        break;
                    }

                    cleanPath.Add(pt);
                }
            }

            // Cleanup: remove temp nodes from the graph and restore original adjacency
            graph.Nodes.Remove(start);
            graph.Nodes.Remove(goal);
            foreach (var kvp in tempTracking)
            {
                if (graph.Edges.ContainsKey(kvp.Key))
                {
                    foreach (var target in kvp.Value)
                        graph.Edges[kvp.Key].Remove(target);
                }
            }
            graph.Edges.Remove(start);
            graph.Edges.Remove(goal);

            return path;
        }

        /// <summary>
        /// Links tempNode to every graph node it can reach without crossing a zone other than src
        /// or dst.
        /// </summary>
        private void ConnectTemporaryNode(Node tempNode, Dictionary<Node, List<Node>> tempTracking, RectXZ src, RectXZ dst)
        {
            foreach (var other in graph.Nodes)
            {
                if (tempNode == other) continue;
                if (!Geometry.ClearStrict(tempNode.Pos, other.Pos, projectObstacles, src, dst))
                {
                    LinkNodes(tempNode, other, tempTracking);
                }
            }
        }

        /// <summary>
        /// Adds an undirected edge by adding each node to the other's list, creating lists as
        /// needed, and records both directions for cleanup.
        /// </summary>
        private void LinkNodes(Node a, Node b, Dictionary<Node, List<Node>> tempTracking)
        {
            if (!graph.Edges.ContainsKey(a)) graph.Edges[a] = new List<Node>();
            if (!graph.Edges.ContainsKey(b)) graph.Edges[b] = new List<Node>();

            graph.Edges[a].Add(b);
            graph.Edges[b].Add(a);

            if (!tempTracking.ContainsKey(a)) tempTracking[a] = new List<Node>();
            if (!tempTracking.ContainsKey(b)) tempTracking[b] = new List<Node>();
            tempTracking[a].Add(b);
            tempTracking[b].Add(a);
        }

        /// <summary>
        /// Computes routes to all dependencies of the given building.
        /// </summary>
        public Dictionary<BuildingData, List<Point2>> RouteDependencies(
            BuildingData source,
            Dictionary<BuildingData, RectXZ> buildingToZoneMap)
        {
            var result = new Dictionary<BuildingData, List<Point2>>();

            // Returns an empty map when the building has no usage list or no zone.
            if (source.NodeBase?.NodesThatIUse == null) return result;
            if (!buildingToZoneMap.TryGetValue(source, out var sourceZone)) return result;

            foreach (var dep in source.NodeBase.NodesThatIUse)
            {
                // Skip dependencies on itself
                if (dep == source.NodeBase)
                    continue;

                // Linear search over the keys for the building wrapping this dependency; used
                // nodes with no building are skipped.
                var targetBuilding = buildingToZoneMap.Keys.FirstOrDefault(b => b.NodeBase == dep);
                if (targetBuilding != null && buildingToZoneMap.TryGetValue(targetBuilding, out var targetZone))
                {
                    // Zones are compared by value, so two buildings in equal rectangles get a
                    // straight center-to-center line instead of a routed one.
                    if (sourceZone.Equals(targetZone))
                    {
                        // Both buildings share the same zone: connect their centers directly
                        result[targetBuilding] = new List<Point2> { sourceZone.Center, targetZone.Center };
                    }
                    else
                    {
                        result[targetBuilding] = Route(sourceZone, targetZone);
                    }
                }
            }
            return result;
        }
    }
}
