/*
 * Finds a route between two nodes of a visibility graph by A* search, ranking nodes by cost so far
 * plus Heuristic's distance to the goal. Find tracks best costs and predecessors in dictionaries,
 * then Reconstruct turns the predecessor chain into positions from start to goal. It returns an
 * empty list when the goal can't be reached.
 */
using NDepend.Proxy.Treemap.Drawer;
using System;
using System.Collections.Generic;

namespace NDepend.Proxy.Treemap.Drawer
{
    public class AStar
    {
        public static List<Point2> Find(VisibilityGraph g, Node start, Node goal)
        {
            var open = new List<Node> { start };
            var cameFrom = new Dictionary<Node, Node>();
            var gScore = new Dictionary<Node, float>();
            var fScore = new Dictionary<Node, float>();

            foreach (var n in g.Nodes) { 
                gScore[n] = float.MaxValue; 
                fScore[n] = float.MaxValue;
            }
            gScore[start] = 0;
            fScore[start] = Heuristic(start, goal);

            while (open.Count > 0)
            {
                // The open list is re-sorted on every pass, so index 0 holds the lowest fScore.
                open.Sort((a, b) => fScore[a].CompareTo(fScore[b]));
                var cur = open[0];

                if (cur == goal)
                    return Reconstruct(cameFrom, cur);

                open.RemoveAt(0);

                if (!g.Edges.ContainsKey(cur)) continue;

                foreach (var next in g.Edges[cur])
                {
                    float tentative = gScore[cur] + Point2.Distance(cur.Pos, next.Pos);
                    // Each neighbour must be in g.Nodes, because gScore[next] is read without a
                    // check.
                    if (tentative < gScore[next])
                    {
                        cameFrom[next] = cur;
                        gScore[next] = tentative;
                        fScore[next] = tentative + Heuristic(next, goal);
                        if (!open.Contains(next)) open.Add(next);
                    }
                }
            }
            // The open list ran out, so the goal is unreachable.
            return new List<Point2>();
        }

        private static float Heuristic(Node a, Node b) => Point2.Distance(a.Pos, b.Pos);

        /// <summary>
        /// Walks the predecessors back from the goal; for example, G→A→S gives [G, A, S], reversed
        /// to [S, A, G]. Start never gets an entry, so the loop ends there.
        /// </summary>
        private static List<Point2> Reconstruct(Dictionary<Node, Node> came, Node cur)
        {
            var path = new List<Point2> { cur.Pos };
            while (came.ContainsKey(cur))
            {
                cur = came[cur];
                path.Add(cur.Pos);
            }
            path.Reverse();
            return path;
        }
    }
}
