/*
 * Computes dependency-graph metrics, finds design issues from them and builds the small visuals
 * that show them. ComputeAllNodeMetrics creates one NodeMetrics per node ID, then fills in
 * betweenness and PageRank from the "used" edges. DetectDesignIssues reads the metrics already
 * stored on each GraphNode and the lists from ComputeStronglyConnectedComponents, and refills the
 * shared m_CurrentIssues list through AddIssue. A double tap on the issues grid goes to the node
 * of the selected issue. The rest builds tooltip rows and gradient brushes, and searches or
 * recolours parts of the visual tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Media;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Linq;
using GalveNo.API.CodeModel;
using GalveNo.Helpers;
using Path = Avalonia.Controls.Shapes.Path;

namespace GalveNo.GUI.Components
{
    public partial class CallGraph : UserControl
    {
        /// <summary>
        /// Runs a fixed number of power-iteration steps. Every node starts at 1/n. In each step a
        /// node gets the base (1 - damping)/n, plus damping times an equal share of the current
        /// rank of each node with an edge into it. Example: n = 4 and damping 0.85 give a base of
        /// 0.0375; a node at 0.25 with two targets adds 0.85 * 0.125 = 0.10625 to each target.
        /// Nodes with no outgoing edges pass nothing on, so the total rank can fall below 1. Every
        /// edge target must be a key in metrics, or the += lookup throws.
        /// </summary>
        private void ComputePageRank(
        Dictionary<int, NodeMetrics> metrics,
        Dictionary<int, HashSet<int>> graph,
        int iterations = 30,
        double damping = 0.85)
        {
            int n = metrics.Count;

            foreach (var m in metrics.Values)
                m.PageRank = 1.0 / n;

            for (int i = 0; i < iterations; i++)
            {
                // A fresh dictionary in each step means all contributions use the previous step's
                // ranks. They are copied back only after every node has been processed.
                var newRank = metrics.Keys.ToDictionary(id => id, id => (1 - damping) / n);

                foreach (var node in metrics.Keys)
                {
                    // Nodes with no outgoing edges are skipped, which also keeps the division
                    // below from using a zero count.
                    if (!graph.ContainsKey(node) || graph[node].Count == 0)
                        continue;

                    double contribution = metrics[node].PageRank / graph[node].Count;

                    foreach (var target in graph[node])
                    {
                        newRank[target] += damping * contribution;
                    }
                }

                foreach (var id in metrics.Keys)
                    metrics[id].PageRank = newRank[id];
            }
        }
        /// <summary>
        /// Only a row that holds a NodeDesignIssue with a non-null GraphNode leads to navigation.
        /// Any other selection does nothing.
        /// </summary>
        private void IssuesDataGrid_DoubleTapped(object? sender, Avalonia.Input.TappedEventArgs e)
        {
            if (IssuesDataGrid.SelectedItem is NodeDesignIssue issue)
            {
                GraphNode node = issue.GraphNode;
                // guard against unexpected null
                if (node != null)
                {
                    GotoCodeEntity(node.ID);
                }
            }
        }

        /// <summary>
        /// Node IDs come from the keys of both maps plus every target in the "used" map. That way
        /// every edge target PageRank writes to already has an entry. Targets listed only in the
        /// values of graphusingMeNodes do not get an entry. PageRank follows "used" edges, so nodes
        /// that many others use build up rank.
        /// </summary>
        public Dictionary<int, NodeMetrics> ComputeAllNodeMetrics(
            Dictionary<int, HashSet<int>> graphusedNodes,
            Dictionary<int, HashSet<int>> graphusingMeNodes)
        {
            var metrics = new Dictionary<int, NodeMetrics>();

            // Collect all node IDs
            var allIds = new HashSet<int>(graphusedNodes.Keys
                .Concat(graphusingMeNodes.Keys)
                .Concat(graphusedNodes.Values.SelectMany(x => x)));

            // Initialize metrics per node
            foreach (int id in allIds)
                metrics[id] = new NodeMetrics { NodeId = id };

            // Betweenness (BFS-based)
            ComputeBetweenness(metrics, graphusedNodes);

            // PageRank (iterative)
            ComputePageRank(metrics, graphusedNodes);

            return metrics;
        }

        /// <summary>
        /// Appends without checking for duplicates, so one node can carry several issues of
        /// different types.
        /// </summary>
        void AddIssue(
        GraphNode node,
        DesignIssueType type,
        string title,
        string description,
        string recommendation)
        {
            m_CurrentIssues.Add(new NodeDesignIssue
            {
                GraphNode = node,
                Type = type,
                Title = title,
                Description = description,
                Recommendation = recommendation
            });
        }
        /// <summary>
        /// Tarjan's strongly connected components algorithm. Each node gets a visit index and a
        /// lowlink, the lowest index it can reach through nodes still on the stack. Edges to IDs
        /// missing from nodes are ignored. Components are added as their roots finish, which is
        /// reverse topological order of the condensed graph. Single nodes with no cycle come back
        /// as one-element components.
        /// </summary>
        public List<List<GraphNode>> ComputeStronglyConnectedComponents(Dictionary<int, HashSet<int>> graph, Dictionary<int, GraphNode> nodes, System.Threading.CancellationToken token)
        {
            var index = 0;
            var stack = new Stack<int>();

            var indices = new Dictionary<int, int>();
            var lowlink = new Dictionary<int, int>();
            var onStack = new HashSet<int>();

            var result = new List<List<GraphNode>>();

            // Recursive depth-first visit. The shared index counter gives each node a unique,
            // increasing visit number.
            void StrongConnect(int v)
            {
                indices[v] = index;
                lowlink[v] = index;
                index++;

                stack.Push(v);
                onStack.Add(v);

                if (graph.ContainsKey(v))
                {
                    foreach (var w in graph[v])
                    {
                        if (!nodes.ContainsKey(w))
                            continue;

                        if (!indices.ContainsKey(w))
                        {
                            StrongConnect(w);
                            // After the child's subtree is done, the child's lowlink moves up. If
                            // the child can reach back to an earlier node on the stack, so can v.
                            lowlink[v] = Math.Min(lowlink[v], lowlink[w]);
                        }
                        else if (onStack.Contains(w))
                        {
                            // A target that is already visited and still on the stack is in v's
                            // current component. Visited targets off the stack belong to finished
                            // components and must not lower v's lowlink.
                            lowlink[v] = Math.Min(lowlink[v], indices[w]);
                        }
                    }
                }

                // Root of SCC
                if (lowlink[v] == indices[v])
                {
                    var component = new List<GraphNode>();
                    int w;

                    // Pops down to v, inclusive. Example: edges 1→2, 2→3, 3→1 give indices 0, 1,
                    // 2. Node 3 sees node 1 on the stack, so its lowlink becomes 0. That 0 moves
                    // up through 2 to 1, and node 1 then pops 3, 2 and 1 as one component of size
                    // 3.
                    do
                    {
                        w = stack.Pop();
                        onStack.Remove(w);
                        component.Add(nodes[w]);
                    }
                    while (w != v);

                    result.Add(component);
                }
            }

            // Cancellation is checked only before each new root. A single deep traversal runs to
            // the end once it has started.
            foreach (var v in nodes.Keys)
            {
                token.ThrowIfCancellationRequested();
                if (!indices.ContainsKey(v))
                    StrongConnect(v);
            }

            return result;
        }

        /// <summary>
        /// Sorts the betweenness values in ascending order and takes the element at floor(0.9 *
        /// count), capped at the last index. Ten values give index 9 (the maximum); 25 values give
        /// index 22. An empty input makes the index -1, and the array access throws.
        /// </summary>
        private double Betweenness90Percentile(
        IEnumerable<GraphNode> nodes)
        {
            var sorted = nodes
                .Select(n => n.Metrics.Betweenness)
                .OrderBy(x => x)
                .ToArray();

            int idx = (int)(0.9 * sorted.Length);

            return sorted[Math.Min(idx, sorted.Length - 1)];
        }

        /// <summary>
        /// Same percentile rule as the betweenness version, applied to PageRank. With 5 values,
        /// floor(4.5) = 4 picks the largest.
        /// </summary>
        private double PageRank90Percentile(
            IEnumerable<GraphNode> nodes)
        {
            var sorted = nodes
                .Select(n => n.Metrics.PageRank)
                .OrderBy(x => x)
                .ToArray();

            int idx = (int)(0.9 * sorted.Length);

            return sorted[Math.Min(idx, sorted.Length - 1)];
        }
        /// <summary>
        /// Flags are tested in this order and the first match wins. A kind with both Namespace and
        /// Type set gets 10, not 15. Kinds matching none of the listed flags get 12.
        /// </summary>
        int GetCeThreshold(KindOfElement kind)
        {
            if (kind.HasFlag(KindOfElement.Namespace))
                return 10;

            if (kind.HasFlag(KindOfElement.Project))
                return 20;

            if (kind.HasFlag(KindOfElement.Type) || kind.HasFlag(KindOfElement.Interface) || kind.HasFlag(KindOfElement.Enum))
                return 15;

            if ((kind & (KindOfElement.Assembly | KindOfElement.NuGetPackage | KindOfElement.PackageGroup)) != 0)
                return 10;

            return 12;
        }
        /// <summary>
        /// Clears m_CurrentIssues first, so a null or empty node sequence leaves the list empty.
        /// Percentile thresholds are taken over all nodes, third-party ones included, but only
        /// non-third-party nodes get the per-node checks. The cycle pass at the end does not check
        /// IsThirdParty. The checks are independent, so one node can collect several issues.
        /// </summary>
        public void DetectDesignIssues(IEnumerable<GraphNode> nodes, IEnumerable<List<GraphNode>> stronglyConnectedComponents)
        {
            m_CurrentIssues.Clear();

            var nodeList = nodes?.ToList();
            if (nodeList == null || nodeList.Count == 0)
                return;

            var betweennessList = nodeList.Select(n => n.Metrics.Betweenness).ToList();
            var pageRankList = nodeList.Select(n => n.Metrics.PageRank).ToList();
            var afferentList = nodeList.Select(n => (double)n.Metrics.AfferentCoupling).ToList();

            double b90 = Percentile(betweennessList, 0.9);
            double pr90 = Percentile(pageRankList, 0.9);
            double ca90 = Percentile(afferentList, 0.9);

            foreach (var node in nodeList)
            {
                if (node.IsThirdParty)
                    continue;

                var m = node.Metrics;
                string nodeName = node.Name;
                if (nodeName == "")
                    nodeName = "Global namespace";
                string nodeType = GetNodeType(node.Kind);

                // The outgoing-coupling limit depends on the node's kind, so namespaces, projects
                // and types are judged against different cut-offs.
                int ceThreshold = GetCeThreshold(node.Kind);

                // Requiring a positive percentile stops a graph where most values are 0 from
                // marking every zero-valued node as "high". Example: if b90 is 0, no node is high
                // on betweenness.
                bool highBetweenness = m.Betweenness >= b90 && b90 > 0;
                bool highPageRank = m.PageRank >= pr90 && pr90 > 0;
                bool highAfferent = m.AfferentCoupling >= ca90 && ca90 > 0;

                string baseDetail =
                    $"Ce={m.EfferentCoupling}, Ca={m.AfferentCoupling}, " +
                    $"Instability={m.Instability:0.00}, " +
                    $"Betweenness={m.Betweenness:0.00}, PageRank={m.PageRank:0.0000}";
                // OVER-COUPLED + CENTRAL
                if (m.EfferentCoupling > ceThreshold && highBetweenness)
                {
                    // Needs both outgoing coupling strictly above the kind's limit and betweenness
                    // at or above the 90th percentile.
                    AddIssue(
                        node,
                        DesignIssueType.LowCohesion,
                        $"{nodeName} is an over-coupled {nodeType}",
                        $"Outgoing coupling exceeds architectural threshold ({m.EfferentCoupling} > {ceThreshold}) " +
                        $"and node is structurally central. {baseDetail}",
                        "Split responsibilities and reduce outgoing dependencies.");
                }


                // Only IsCohesive equal to false raises this. The 0.80 in the text is message
                // wording; LCOM is not compared here.
                if (node.IsCohesive == false)
                {
                    AddIssue(
                        node,
                        DesignIssueType.LowCohesion,
                        $"{nodeName} has low cohesion",
                        $"The LCOM value ({node.LCOM:F2}) exceeds the acceptable threshold (0.80), " +
                        $"indicating that the component's responsibilities may be too dispersed.",
                        "Consider separating unrelated responsibilities to improve cohesion. You can review its cohesion clusters on the Code Insight page.");
                }

                // EXTREMELY UNSTABLE
                if (m.Instability > 0.8 && m.EfferentCoupling > ceThreshold)
                {
                    // Instability above 0.8 together with outgoing coupling above the kind's
                    // limit. The same node may also get the over-coupled issue above.
                    AddIssue(
                        node,
                        DesignIssueType.HighInstabilityHighCoupling,
                        $"{nodeName} is a highly unstable {nodeType}",
                        $"High instability ({m.Instability:0.00}) combined with strong outgoing coupling " +
                        $"(Ce={m.EfferentCoupling}, threshold={ceThreshold}). {baseDetail}",
                        "Reduce outgoing dependencies and introduce abstractions.");
                }


                // HIGHLY RIGID
                if (highAfferent && m.Instability < 0.2)
                {
                    // Incoming coupling in the top tenth combined with instability below 0.2.
                    AddIssue(
                        node,
                        DesignIssueType.HighLowInstabilityHighCoupling,
                        $"{nodeName} is a highly rigid {nodeType}",
                        $"High incoming coupling (Ca={m.AfferentCoupling}) and low instability " +
                        $"indicate change resistance. {baseDetail}",
                        "Introduce interfaces or abstraction layers.");
                }

                // HUB
                if (m.EfferentCoupling > ceThreshold && highAfferent && highPageRank)
                {
                    // A hub needs all three: outgoing coupling above the limit, plus incoming
                    // coupling and PageRank both in the top tenth.
                    AddIssue(
                        node,
                        DesignIssueType.HubComponent,
                        $"{nodeName} is a hub {nodeType}",
                        $"High incoming and outgoing dependencies with strong structural influence. {baseDetail}",
                        "Refactor into smaller, cohesive components.");
                }

                // CRITICAL
                if (highBetweenness || highPageRank)
                {
                    // Any node high on betweenness or PageRank gets this issue. A node high on
                    // betweenness but not PageRank also gets the bottleneck issue below.
                    AddIssue(
                        node,
                        DesignIssueType.CriticalNode,
                        $"{nodeName} is a critical {nodeType}",
                        $"Plays a central role in dependency flow or influence. {baseDetail}",
                        "Consider redundancy or architectural decoupling.");
                }

                // BOTTLENECK
                if (highBetweenness && !highPageRank)
                {
                    AddIssue(
                        node,
                        DesignIssueType.BottleneckNode,
                        $"{nodeName} is a bottleneck {nodeType}",
                        $"Acts as a bridge between components and may become a single point of failure. {baseDetail}",
                        "Reduce dependency concentration or introduce alternative paths.");
                }

                // CHANGE RIPPLE RISK
                if (highAfferent && m.AfferentCoupling > 5)
                {
                    // The fixed floor of more than 5 incoming dependencies keeps small graphs from
                    // flagging nodes. Example: a 90th percentile of 2 would otherwise flag a node
                    // with Ca = 2.
                    AddIssue(
                        node,
                        DesignIssueType.HighTransitiveInfluence,
                        $"{nodeName} has high change ripple risk",
                        $"Many components depend on this node (Ca={m.AfferentCoupling}). {baseDetail}",
                        "Stabilize its API and minimize outward impact.");
                }
            }

            // CYCLICAL DEPENDENCIES
            foreach (var component in stronglyConnectedComponents)
            {
                // Single-node components are skipped, so only cycles of two or more nodes are
                // reported, and a lone self-loop is not.
                if (component.Count <= 1)
                    continue;

                // Each member gets its own issue, so a cycle of 3 nodes adds 3 entries that all
                // cite size 3.
                foreach (var node in component)
                {
                    string nodeType = GetNodeType(node.Kind);

                    string nodeName = node.Name;
                    if (nodeName == "")
                        nodeName = "Global namespace";

                    AddIssue(
                        node,
                        DesignIssueType.CyclicDependency,
                        $"{nodeName} is part of a cyclic {nodeType} dependency",
                        $"Belongs to a dependency cycle of size {component.Count}.",
                        "Break circular dependencies to improve modularity.");
                }
            }
        }

        /// <summary>
        /// Only direct children that are Borders are skipped. For other children, the child itself
        /// and all of its visual descendants of type T are returned, including any inside Borders
        /// further down.
        /// </summary>
        IEnumerable<T> GetDescendantsExceptNestedBorders<T>(Border root)
        where T : Visual
        {
            foreach (var child in root.GetVisualChildren())
            {
                // Stop recursion at nested Border
                if (child is Border)
                    continue;

                if (child is T match)
                    yield return match;

                foreach (var descendant in child.GetVisualDescendants().OfType<T>())
                    yield return descendant;
            }
        }
        /// <summary>
        /// Depth-first search that returns the first Grid in visual order whose Tag equals the
        /// given string. Borders are skipped at every level, through FindGridRecursive. Returns
        /// null if nothing matches. A Grid whose Tag is a non-string object makes the cast throw.
        /// </summary>
        Avalonia.Controls.Grid FindGrid(Avalonia.Controls.Border rootBorder, string tag)
        {
            foreach (var child in rootBorder.GetVisualChildren())
            {
                if (child is Border) continue; // skip nested Borders

                if (child is Grid grid && (string)grid.Tag == tag)
                    return grid;

                // Recursive search in children, skipping nested Borders
                var found = FindGridRecursive(child, tag);
                if (found != null)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// Same match and Border-skipping rule as FindGrid, applied one level at a time. The first
        /// match found deep in the tree is passed straight back up.
        /// </summary>
        Grid FindGridRecursive(Visual visual, string tag)
        {
            foreach (var child in visual.GetVisualChildren())
            {
                if (child is Border) continue; // skip nested Borders

                if (child is Grid grid && (string)grid.Tag == tag)
                    return grid;

                var found = FindGridRecursive(child, tag);
                if (found != null)
                    return found;
            }
            return null;
        }
        /// <summary>
        /// The fixed 30-unit width for the red count keeps the labels lined up across cycle rows.
        /// </summary>
        Control CreateCycleRow(int value, string text)
        {
            var panel = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                Spacing = 6
            };

            var valueText = new TextBlock
            {
                Text = value.ToString(),
                Foreground = Brushes.Red,
                FontWeight = FontWeight.SemiBold,
                Width = 30
            };

            var label = new TextBlock
            {
                Text = text
            };

            panel.Children.Add(valueText);
            panel.Children.Add(label);

            return panel;
        }
        /// <summary>
        /// Outgoing rows draw a blue arrow pointing right; incoming rows draw a green arrow
        /// pointing left. dashed adds a 2-on/2-off dash pattern to the shaft only.
        /// </summary>
        Control CreateRow(bool isOutgoing, bool dashed, int value, string text)
        {
            var panel = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                Spacing = 6,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
            };

            // The arrow, its shaft and head, and the count text all share this one colour, so
            // direction can be read from colour as well as arrow shape.
            Color color = isOutgoing ? Colors.Blue : Colors.Green;

            // Container for arrow (so tip aligns perfectly)
            var arrowContainer = new Grid
            {
                Width = 20,
                Height = 8
            };

            // Arrow shaft
            var shaft = new Path
            {
                Stroke = new SolidColorBrush(color),
                StrokeThickness = 2,
                StrokeDashArray = dashed ? new Avalonia.Collections.AvaloniaList<double> { 2, 2 } : null,
                Data = isOutgoing
                    ? Geometry.Parse("M 0,4 L 12,4")
                    : Geometry.Parse("M 8,4 L 20,4")
            };

            // Arrow head
            var head = new Path
            {
                Fill = new SolidColorBrush(color),
                Data = isOutgoing
                    ? Geometry.Parse("M 12 0 L 20 4 L 12 8 Z")
                    : Geometry.Parse("M 8 0 L 0 4 L 8 8 Z")
            };

            // Shaft and head sit in one 20x8 grid. Outgoing: the shaft spans x 0–12 and the head's
            // tip is at x 20. Incoming: the head's tip is at x 0 and the shaft spans x 8–20.
            arrowContainer.Children.Add(shaft);
            arrowContainer.Children.Add(head);

            // Number
            var valueText = new TextBlock
            {
                Text = value.ToString(),
                Foreground = new SolidColorBrush(color),
                FontWeight = FontWeight.SemiBold,
                Width = 28
            };

            // Label
            var label = new TextBlock
            {
                Text = text
            };

            panel.Children.Add(arrowContainer);
            panel.Children.Add(valueText);
            panel.Children.Add(label);

            return panel;
        }
        /// <summary>
        /// Builds the panel in a fixed order: header, four direct and indirect dependency rows, two
        /// cycle rows, then a boxed help note.
        /// </summary>
        Control BuildDependencyTooltip(
            int usedDirect,
            int usedIndirect,
            int usingDirect,
            int usingIndirect,
            int directCycles,
            int indirectCycles)
        {
            var stack = new StackPanel
            {
                Spacing = 6,
                Margin = new Avalonia.Thickness(6)
            };

            // Header
            stack.Children.Add(new TextBlock
            {
                Text = "Dependencies Summary",
                FontWeight = FontWeight.Bold
            });

            stack.Children.Add(CreateRow(true, false, usedDirect, "Used directly"));
            stack.Children.Add(CreateRow(true, true, usedIndirect, "Used indirectly"));
            stack.Children.Add(CreateRow(false, false, usingDirect, "Using me directly"));
            stack.Children.Add(CreateRow(false, true, usingIndirect, "Using me indirectly"));
            stack.Children.Add(CreateCycleRow(directCycles, "Direct cycles"));
            stack.Children.Add(CreateCycleRow(indirectCycles, "Indirect cycles"));

            var helpText = new Border
            {
                Margin = new Avalonia.Thickness(0, 8, 0, 0),
                Padding = new Avalonia.Thickness(6),
                Background = new SolidColorBrush(Color.Parse("#F2F4F8")),
                CornerRadius = new Avalonia.CornerRadius(4),
                Child = new TextBlock
                {
                    Text = "Click the ℹ icon to view dependencies in grids",
                    Foreground = Brushes.Gray,
                    TextWrapping = Avalonia.Media.TextWrapping.Wrap
                }
            };

            stack.Children.Add(helpText);
            return stack;
        }
        /// <summary>
        /// Moves each channel toward 255 by the given fraction, truncated to a byte. Example: R =
        /// 100 with amount 0.5 gives 100 + 155 * 0.5 = 177.5, stored as 177. The Min caps the
        /// result at 255.
        /// </summary>
        private static Color Lighten(Color color, double amount)
        {
            return Color.FromRgb(
                (byte)Math.Min(255, color.R + (255 - color.R) * amount),
                (byte)Math.Min(255, color.G + (255 - color.G) * amount),
                (byte)Math.Min(255, color.B + (255 - color.B) * amount)
            );
        }

        /// <summary>
        /// Scales each channel toward 0 by the given fraction. Example: R = 200 with amount 0.25
        /// gives 150.
        /// </summary>
        private static Color Darken(Color color, double amount)
        {
            return Color.FromRgb(
                (byte)(color.R * (1 - amount)),
                (byte)(color.G * (1 - amount)),
                (byte)(color.B * (1 - amount))
            );
        }
        /// <summary>
        /// Vertical gradient: the top is lightened by MinScale, the middle is the base colour, and
        /// the bottom is darkened by the same amount.
        /// </summary>
        IBrush CreateGradientBrush(Color baseColor)
        {
            var brush = new LinearGradientBrush
            {
                StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
                EndPoint = new RelativePoint(0, 1, RelativeUnit.Relative),
                GradientStops = new GradientStops
                {
                    new GradientStop(Lighten(baseColor, MinScale), 0),
                    new GradientStop(baseColor, 0.5),
                    new GradientStop(Darken(baseColor, MinScale), 1)
                }
            };
            return brush;
        }
        /// <summary>
        /// With useGradient, a new gradient brush is built from the brush's colour; otherwise the
        /// given brush is assigned as it is. Only the background changes here.
        /// </summary>
        private void ChangeBorderColors(Avalonia.Controls.Border border, SolidColorBrush backcolor, bool isBlackFont, bool useGradient = true)
        {
            if (useGradient)
            {
                border.Background = CreateGradientBrush(backcolor.Color);
            }
            else
            {
                border.Background = backcolor;
            }
        }

        /// <summary>
        /// Walks the visual tree. TextBlocks with non-null text other than the exact strings "A" to
        /// "E" are recoloured. Any other child, including those excluded TextBlocks, is searched
        /// further.
        /// </summary>
        void SetForegroundForTextBoxes(Visual parent, IBrush foreground, bool isBlack)
        {
            foreach (var child in parent.GetVisualChildren())
            {
                if (child is TextBlock tb && tb.Text != null && tb.Text != "A" && tb.Text != "B" && tb.Text != "C" && tb.Text != "D" && tb.Text != "E")
                {
                    // TextBlocks without the "usednodes" tag take the given foreground. Tagged
                    // ones get a link brush chosen by isBlack, but only outside compact mode; in
                    // compact mode they keep their current colour.
                    if (tb.Tag == null || (tb.Tag != null && tb.Tag.ToString() != "usednodes"))
                        tb.Foreground = foreground;
                    else if (tb.Tag.ToString() == "usednodes" && !IsCompactMode)
                    {
                        if (isBlack)
                            tb.Foreground = ColorsManager.LinkForeground2;
                        else
                            tb.Foreground = ColorsManager.LinkForeground;
                    }
                }
                else
                {
                    SetForegroundForTextBoxes(child, foreground, isBlack);
                }
            }
        }
    }
}
