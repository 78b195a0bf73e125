// Stand-in for the GraphPanel control of the AvaloniaGraphControl package (not served): shows a
// Graph, each node object through the DataTemplates in scope and each edge as a Connection, at
// the places computed by the AutomaticGraphLayout package (MSAGL).
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.Core.Routing;
using Microsoft.Msagl.Layout.MDS;
using Microsoft.Msagl.Miscellaneous;
using MsaglEdge = Microsoft.Msagl.Core.Layout.Edge;
using MsaglNode = Microsoft.Msagl.Core.Layout.Node;
using MsaglPoint = Microsoft.Msagl.Core.Geometry.Point;

namespace AvaloniaGraphControl
{
    public class GraphPanel : Control
    {
        public enum LayoutMethods
        {
            /// <summary>Multidimensional scaling: related nodes are placed near each other.</summary>
            MDS,
            /// <summary>Nodes are placed on the cells of a grid in random order.</summary>
            Random
        }

        public static readonly StyledProperty<Graph?> GraphProperty =
            AvaloniaProperty.Register<GraphPanel, Graph?>(nameof(Graph));

        public static readonly StyledProperty<LayoutMethods> LayoutMethodProperty =
            AvaloniaProperty.Register<GraphPanel, LayoutMethods>(nameof(LayoutMethod));

        private const double Margin = 20;
        private const double NodeSeparation = 30;

        private readonly Dictionary<object, ContentPresenter> m_Nodes = new(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<object, Size> m_LaidOutSizes = new(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<object, Rect> m_NodeRects = new(ReferenceEqualityComparer.Instance);
        private readonly List<Connection> m_Connections = new();
        private bool m_ItemsDirty;
        private bool m_LayoutDirty;
        private Size m_Extent;

        public Graph? Graph
        {
            get => GetValue(GraphProperty);
            set => SetValue(GraphProperty, value);
        }

        public LayoutMethods LayoutMethod
        {
            get => GetValue(LayoutMethodProperty);
            set => SetValue(LayoutMethodProperty, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == GraphProperty)
            {
                if (change.OldValue is Graph { Edges: INotifyCollectionChanged oldEdges })
                    oldEdges.CollectionChanged -= OnEdgesChanged;
                if (change.NewValue is Graph { Edges: INotifyCollectionChanged newEdges })
                    newEdges.CollectionChanged += OnEdgesChanged;
                OnEdgesChanged(this, null);
            }
            else if (change.Property == LayoutMethodProperty)
            {
                m_LayoutDirty = true;
                InvalidateMeasure();
            }
        }

        private void OnEdgesChanged(object? sender, NotifyCollectionChangedEventArgs? e)
        {
            m_ItemsDirty = true;
            InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            if (m_ItemsDirty)
            {
                m_ItemsDirty = false;
                m_LayoutDirty = true;
                RebuildChildren();
            }

            foreach (var (node, presenter) in m_Nodes)
            {
                presenter.Measure(Size.Infinity);
                if (!m_LaidOutSizes.TryGetValue(node, out var size) || size != presenter.DesiredSize)
                    m_LayoutDirty = true;
            }
            foreach (var connection in m_Connections)
                connection.Measure(Size.Infinity);

            if (m_LayoutDirty)
            {
                m_LayoutDirty = false;
                RunLayout();
            }
            return m_Extent;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var (node, presenter) in m_Nodes)
                presenter.Arrange(m_NodeRects.TryGetValue(node, out var rect) ? rect : default);
            foreach (var connection in m_Connections)
                connection.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// One presenter per node object (kept while the object stays in the graph, so its visual
        /// keeps its state) and one Connection per edge, drawn below the nodes.
        /// </summary>
        private void RebuildChildren()
        {
            foreach (var connection in m_Connections)
                VisualChildren.Remove(connection);
            m_Connections.Clear();

            var edges = Graph?.Edges.ToList() ?? new List<Edge>();
            var nodes = new HashSet<object>(ReferenceEqualityComparer.Instance);
            foreach (var edge in edges)
            {
                nodes.Add(edge.Tail);
                nodes.Add(edge.Head);
            }

            foreach (var stale in m_Nodes.Keys.Where(n => !nodes.Contains(n)).ToList())
            {
                var presenter = m_Nodes[stale];
                VisualChildren.Remove(presenter);
                LogicalChildren.Remove(presenter);
                m_Nodes.Remove(stale);
                m_LaidOutSizes.Remove(stale);
            }

            foreach (var edge in edges)
            {
                foreach (var node in new[] { edge.Tail, edge.Head })
                {
                    if (m_Nodes.ContainsKey(node))
                        continue;
                    var presenter = new ContentPresenter { Content = node };
                    m_Nodes[node] = presenter;
                    LogicalChildren.Add(presenter);
                    VisualChildren.Add(presenter);
                }
                m_Connections.Add(new Connection(edge));
            }
            VisualChildren.InsertRange(0, m_Connections);
        }

        private void RunLayout()
        {
            m_NodeRects.Clear();
            m_LaidOutSizes.Clear();
            if (m_Nodes.Count == 0)
            {
                m_Extent = default;
                return;
            }

            var geometryGraph = new GeometryGraph();
            var msaglNodes = new Dictionary<object, MsaglNode>(ReferenceEqualityComparer.Instance);
            foreach (var (node, presenter) in m_Nodes)
            {
                var size = presenter.DesiredSize;
                m_LaidOutSizes[node] = size;
                var boundary = CurveFactory.CreateRectangle(Math.Max(size.Width, 1), Math.Max(size.Height, 1), new MsaglPoint());
                var msaglNode = new MsaglNode(boundary, node);
                msaglNodes[node] = msaglNode;
                geometryGraph.Nodes.Add(msaglNode);
            }

            var msaglEdges = new List<MsaglEdge>();
            foreach (var connection in m_Connections)
            {
                var msaglEdge = new MsaglEdge(msaglNodes[connection.Edge.Tail], msaglNodes[connection.Edge.Head]);
                if (connection.Edge.TailSymbol == Edge.Symbol.Arrow)
                    msaglEdge.EdgeGeometry.SourceArrowhead = new Arrowhead();
                if (connection.Edge.HeadSymbol == Edge.Symbol.Arrow)
                    msaglEdge.EdgeGeometry.TargetArrowhead = new Arrowhead();
                geometryGraph.Edges.Add(msaglEdge);
                msaglEdges.Add(msaglEdge);
            }

            var settings = new MdsLayoutSettings { NodeSeparation = NodeSeparation };
            settings.EdgeRoutingSettings.EdgeRoutingMode = EdgeRoutingMode.Spline;
            if (LayoutMethod == LayoutMethods.MDS)
            {
                LayoutHelpers.CalculateLayout(geometryGraph, settings, null);
            }
            else
            {
                PlaceOnShuffledGrid(geometryGraph);
                LayoutHelpers.RouteAndLabelEdges(geometryGraph, settings, geometryGraph.Edges, 0, null);
            }

            geometryGraph.UpdateBoundingBox();
            var box = geometryGraph.BoundingBox;
            Point ToPanel(MsaglPoint p) => new Point(p.X - box.Left + Margin, p.Y - box.Bottom + Margin);

            foreach (var (node, msaglNode) in msaglNodes)
            {
                var size = m_LaidOutSizes[node];
                var center = ToPanel(msaglNode.Center);
                m_NodeRects[node] = new Rect(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);
            }

            for (int i = 0; i < m_Connections.Count; i++)
            {
                var connection = m_Connections[i];
                var msaglEdge = msaglEdges[i];
                var route = new List<Point>();
                if (msaglEdge.Curve is { } curve)
                {
                    int steps = curve is LineSegment ? 1 : 24;
                    for (int s = 0; s <= steps; s++)
                        route.Add(ToPanel(curve[curve.ParStart + (curve.ParEnd - curve.ParStart) * s / steps]));
                }
                else
                {
                    route.Add(ToPanel(msaglEdge.Source.Center));
                    route.Add(ToPanel(msaglEdge.Target.Center));
                }
                connection.Route = route;
                connection.TailTip = msaglEdge.EdgeGeometry.SourceArrowhead is { } tail && msaglEdge.Curve != null ? ToPanel(tail.TipPosition) : null;
                connection.HeadTip = msaglEdge.EdgeGeometry.TargetArrowhead is { } head && msaglEdge.Curve != null ? ToPanel(head.TipPosition) : null;
                connection.InvalidateVisual();
            }

            m_Extent = new Size(box.Width + 2 * Margin, box.Height + 2 * Margin);
        }

        /// <summary>
        /// Random layout: the nodes take the cells of a square grid, large enough for the biggest
        /// node, in a shuffled order (seeded, so the same graph gets the same picture).
        /// </summary>
        private static void PlaceOnShuffledGrid(GeometryGraph geometryGraph)
        {
            var nodes = geometryGraph.Nodes.ToList();
            double cellWidth = nodes.Max(n => n.Width) + NodeSeparation;
            double cellHeight = nodes.Max(n => n.Height) + NodeSeparation;
            int columns = (int)Math.Ceiling(Math.Sqrt(nodes.Count));
            var cells = Enumerable.Range(0, nodes.Count).ToArray();
            new Random(nodes.Count).Shuffle(cells);
            for (int i = 0; i < nodes.Count; i++)
                nodes[i].Center = new MsaglPoint(cells[i] % columns * cellWidth, cells[i] / columns * cellHeight);
        }
    }
}
