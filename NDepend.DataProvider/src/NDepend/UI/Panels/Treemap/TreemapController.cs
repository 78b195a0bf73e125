using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.Core.CodeModelImpl;
using NDepend.Data.Providers;
using NDepend.UI.Top.KernelImpl;
using GalveNo.API.Treemap;
using SkiaSharp;

namespace NDepend.UI.Panels.Treemap
{
    /// <summary>
    /// The metric a treemap sizes its rectangles by.
    /// </summary>
    public class TreemapMetricApplied
    {
        public TreemapMetricApplied(MetricApplied metricApplied)
        {
            MetricApplied = metricApplied;
        }

        public MetricApplied MetricApplied { get; }

        /// <summary>The element's own value of the metric (as the query language gives it): lines of code unless the metric is one of those below.</summary>
        internal double GetValue(NodeBase node)
        {
            switch (MetricApplied)
            {
                case MetricApplied.CC: return node is NodeMethod m ? m.CyclomaticComplexity ?? 0 : node is NodeType t ? t.CyclomaticComplexity ?? 0 : 0;
                case MetricApplied.NbMethods: return Count(node, KindOfNode.Method);
                case MetricApplied.NbFields: return Count(node, KindOfNode.Field);
                case MetricApplied.NbTypes: return Count(node, KindOfNode.Type);
                case MetricApplied.NbNamespaces: return (node as NodeComposite)?.NbPackages ?? 0;
                case MetricApplied.NbParameters: return (node as NodeMethod)?.NbParameters ?? 0;
                case MetricApplied.NbVariables: return (node as NodeMethod)?.NbVariables ?? 0;
                case MetricApplied.MethodCa: return (node as NodeMethod)?.NbMethodsCallingMe ?? 0;
                case MetricApplied.MethodCe: return (node as NodeMethod)?.NbMethodsCalled ?? 0;
                case MetricApplied.TypeCa: return (node as NodeType)?.NbTypesUsingMe ?? 0;
                case MetricApplied.TypeCe: return (node as NodeType)?.NbTypesUsed ?? 0;
                case MetricApplied.NamespaceCa: return (node as NodePackage)?.NbPackagesUsingMe ?? 0;
                case MetricApplied.NamespaceCe: return (node as NodePackage)?.NbPackagesUsed ?? 0;
                case MetricApplied.Debt: return XDataProvider.GetInstance().IssuesSet is { } issues ? ((TimeSpan)issues.Debt(node)).TotalMinutes : 0;
                case MetricApplied.Maintainability: return node.MaintainabilityIndex;
                case MetricApplied.PercentageCoverage: return node.PercentageCoverage ?? 0;
                case MetricApplied.PercentageComment: return node.PercentageComment ?? 0;
                default: return node.NbLinesOfCode ?? 0;
            }
        }

        static int Count(NodeBase node, KindOfNode kind) => node is NodeComposite composite ? composite.FindAllChildrenOfKind(kind).Count() : 0;
    }

    /// <summary>
    /// One treemap of the code (the 2D code city) over the session's code base: the elements of
    /// the detail level below the root element, each a rectangle whose area is its metric
    /// (squarified layout), grouped by their parents; the selected elements are highlighted. At the
    /// Method level, only the MaxNodes largest methods by the size metric are drawn, MaxNodes of the
    /// city data the treemap is set up (or reset) with: the project's. Each change draws the map and
    /// sends it as a PNG (TreemapCalculated).
    /// </summary>
    public class TreemapController
    {
        readonly int m_Id;
        NodeBase m_Root;
        DetailLevel m_DetailLevel = DetailLevel.Type;
        TreemapMetricApplied m_Metric = new TreemapMetricApplied(MetricApplied.NbLinesOfCode);
        HashSet<NodeBase> m_Selected = new HashSet<NodeBase>();
        TreemapMetricApplied m_ColorMetric = new TreemapMetricApplied(MetricApplied.CC);
        bool m_ShowColor;
        CityData m_CityData;
        HashSet<NodeBase> m_Shown;
        double m_MaxColorValue;
        readonly List<KeyValuePair<SKRect, NodeBase>> m_Rectangles = new List<KeyValuePair<SKRect, NodeBase>>();

        public TreemapController(int id, Kernel kernel, object parent)
        {
            m_Id = id;
            m_Root = kernel.Session.State.CurrentAnalysisProperties.NodeApplication;
        }

        public void SetInitialSessionContextState(int width, int height, CityData cityData)
        {
            m_Root = (NodeBase)XDataProvider.GetInstance().CodeBase;
            m_CityData = cityData;
            Draw(width, height);
        }

        public void DoUpdateDetailLevel(DetailLevel detailLevel, int width, int height, CityData cityData)
        {
            m_DetailLevel = detailLevel;
            Draw(width, height);
        }

        public void DoUpdateDetailLevel(DetailLevel detailLevel, int width, int height, HashSet<NodeBase> selectedCodeElements)
        {
            m_DetailLevel = detailLevel;
            m_Selected = selectedCodeElements;
            Draw(width, height);
        }

        public void DoUpdateSizeMetricApplied(TreemapMetricApplied metric, int width, int height, CityData cityData, HashSet<NodeBase> selectedCodeElements)
        {
            m_Metric = metric;
            m_Selected = selectedCodeElements;
            Draw(width, height);
        }

        /// <summary>Colours the elements by the colour metric (green for its lowest value, red for its highest) or not.</summary>
        public void DoUpdateShowColor(bool showColor, int width, int height, HashSet<NodeBase> selectedCodeElements)
        {
            m_ShowColor = showColor;
            m_Selected = selectedCodeElements;
            Draw(width, height);
        }

        public void DoUpdateColorMetricApplied(TreemapMetricApplied metric, int width, int height, HashSet<NodeBase> selectedCodeElements)
        {
            m_ColorMetric = metric;
            m_ShowColor = true;
            m_Selected = selectedCodeElements;
            Draw(width, height);
        }

        public void ResetMetricViewWithMe(NodeBase node, int width, int height, CityData cityData)
        {
            m_Root = node;
            m_CityData = cityData;
            Draw(width, height);
        }

        List<NodeBase> m_Tour = new List<NodeBase>();
        int m_TourStep;
        System.Threading.Timer m_TourTimer;

        /// <summary>How much an element stands out for a tour.</summary>
        static double TourValue(NodeBase node, ZenithMetric metric)
        {
            var provider = XDataProvider.GetInstance();
            switch (metric)
            {
                case ZenithMetric.Complex: return node is NodeMethod m ? m.CyclomaticComplexity ?? 0 : node is NodeType t ? t.CyclomaticComplexity ?? 0 : 0;
                case ZenithMetric.Coupled: return node.NodesThatIUse.Count() + node.NodesWhichUseMe.Count();
                case ZenithMetric.Popular: return node.NodesWhichUseMe.Count();
                case ZenithMetric.Buggy: return provider.GetNbIssuesForCodeElement(node);
                case ZenithMetric.Modified: return provider.CompareContext != null && provider.CompareContext.WasChanged(node) ? node.NbLinesOfCode ?? 1 : 0;
                default: return node.NbLinesOfCode ?? 0;
            }
        }

        /// <summary>
        /// Visits the elements of the detail level that stand out most by the metric (the 10 or 20
        /// first), one every two seconds, each highlighted with its place sent along; a paused tour
        /// goes on from its step.
        /// </summary>
        public void StartTour(int width, int height, ZenithMetric metric, ZenithScope scope)
        {
            PauseTour();
            if (m_TourStep == 0 || m_Tour.Count == 0)
            {
                var kind = KindOf(m_DetailLevel);
                m_Tour = (m_Root as NodeComposite)?.FindAllChildrenOfKind(kind).Where(n => !n.IsThirdParty && TourValue(n, metric) > 0)
                    .OrderByDescending(n => TourValue(n, metric)).Take((int)scope).ToList() ?? new List<NodeBase>();
            }
            if (m_Tour.Count == 0) return;
            m_TourTimer = new System.Threading.Timer(_ =>
            {
                lock (m_Tour)
                {
                    if (m_TourStep >= m_Tour.Count)
                    {
                        PauseTour();
                        return;
                    }
                    GotoStepTour(m_TourStep++, width, height);
                }
            }, null, 0, 2000);
        }

        public void PauseTour()
        {
            m_TourTimer?.Dispose();
            m_TourTimer = null;
        }

        public void StopTour(int width, int height)
        {
            PauseTour();
            m_TourStep = 0;
            m_Selected = new HashSet<NodeBase>();
            Draw(width, height);
        }

        public void GotoStepTour(int step, int width, int height)
        {
            if (step < 0 || step >= m_Tour.Count) return;
            m_TourStep = step;
            m_Selected = new HashSet<NodeBase> { m_Tour[step] };
            Draw(width, height, step + 1, m_Tour.Count, m_Tour[step]);
        }

        public void Highlight(HashSet<NodeBase> selectedCodeElements, int width, int height)
        {
            m_Selected = selectedCodeElements;
            Draw(width, height);
        }

        public void Refresh(int width, int height)
        {
            Draw(width, height);
        }

        /// <summary>The element drawn at the point, or null.</summary>
        public NodeBase GetMovedPointIntreemap(int x, int y)
        {
            lock (m_Rectangles)
                return m_Rectangles.LastOrDefault(r => r.Key.Contains(x, y)).Value;
        }

        static KindOfNode KindOf(DetailLevel detailLevel)
        {
            switch (detailLevel)
            {
                case DetailLevel.Method: return KindOfNode.Method;
                case DetailLevel.Field: return KindOfNode.Field;
                case DetailLevel.Namespace: return KindOfNode.Namespace;
                case DetailLevel.Assembly: return KindOfNode.Assembly;
                default: return KindOfNode.Type;
            }
        }

        /// <summary>The size of an element of the level: none for a method left out.</summary>
        double Size(NodeBase node) => m_Shown == null || m_Shown.Contains(node) ? m_Metric.GetValue(node) : 0;

        /// <summary>The children of a node that hold elements of the level, with their size.</summary>
        List<KeyValuePair<NodeBase, double>> Items(NodeBase node, KindOfNode kind)
        {
            var items = new List<KeyValuePair<NodeBase, double>>();
            foreach (var child in node.Children.Where(c => !c.IsThirdParty))
            {
                double value = child.m_KindOfNode == kind ? Size(child)
                    : child is NodeComposite composite ? composite.FindAllChildrenOfKind(kind).Sum(Size) : 0;
                if (value > 0) items.Add(new KeyValuePair<NodeBase, double>(child, value));
            }
            return items.OrderByDescending(i => i.Value).ToList();
        }

        void Draw(int width, int height, int currentStep = 0, int totalSteps = 0, NodeBase stepNode = null)
        {
            width = Math.Max(width, 1);
            height = Math.Max(height, 1);
            lock (m_Rectangles)
            {
                m_Rectangles.Clear();
                var kind = KindOf(m_DetailLevel);
                m_Shown = kind == KindOfNode.Method && m_CityData != null && m_Root is NodeComposite all
                    ? new HashSet<NodeBase>(all.FindAllChildrenOfKind(kind).Where(n => !n.IsThirdParty).OrderByDescending(m_Metric.GetValue).Take(m_CityData.MaxNodes)) : null;
                m_MaxColorValue = m_ShowColor && m_Root is NodeComposite root ? root.FindAllChildrenOfKind(kind).Where(n => !n.IsThirdParty).Select(m_ColorMetric.GetValue).DefaultIfEmpty(0).Max() : 0;
                using (var surface = SKSurface.Create(new SKImageInfo(width, height)))
                {
                    var canvas = surface.Canvas;
                    canvas.Clear(SKColors.White);
                    Layout(canvas, m_Root, new SKRect(0, 0, width, height), kind, 0);
                    using (var image = surface.Snapshot())
                    using (var png = image.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        var center = m_Rectangles.FirstOrDefault(r => r.Value == stepNode).Key;
                        XDataProvider.GetInstance().ProxyNotifications.TreemapCalculated(m_Id, png.ToArray(), currentStep, totalSteps, (stepNode ?? m_Root).m_Id, (int)center.MidX, (int)center.MidY);
                    }
                }
            }
        }

        void Layout(SKCanvas canvas, NodeBase node, SKRect rect, KindOfNode kind, int depth)
        {
            var items = Items(node, kind);
            double total = items.Sum(i => i.Value);
            if (total <= 0) return;
            foreach (var placed in Squarify(items, rect, total))
            {
                var child = placed.Key;
                var r = placed.Value;
                // A root-level namespace holds the packages: it is a group, they are the elements.
                if ((child.m_KindOfNode == kind && !(child is NodePackageContainer)) || !(child is NodeComposite))
                {
                    m_Rectangles.Add(new KeyValuePair<SKRect, NodeBase>(r, child));
                    var color = m_Selected.Contains(child) ? SKColors.Orange
                        : m_ShowColor ? SKColor.FromHsl((float)(120 * (1 - (m_MaxColorValue > 0 ? m_ColorMetric.GetValue(child) / m_MaxColorValue : 0))), 70, 60)
                        : SKColor.FromHsl(210, 50, 85 - 10 * (depth % 3));
                    using (var fill = new SKPaint { Color = color })
                    using (var border = new SKPaint { Color = SKColors.DimGray, Style = SKPaintStyle.Stroke })
                    {
                        canvas.DrawRect(r, fill);
                        canvas.DrawRect(r, border);
                    }
                    DrawName(canvas, child.m_Name, r);
                }
                else
                {
                    // A group: its frame, then its elements inside.
                    using (var frame = new SKPaint { Color = SKColors.Black, Style = SKPaintStyle.Stroke, StrokeWidth = 2 })
                        canvas.DrawRect(r, frame);
                    var inner = SKRect.Inflate(r, -2, -2);
                    if (inner.Width > 2 && inner.Height > 2)
                        Layout(canvas, child, inner, kind, depth + 1);
                }
            }
        }

        /// <summary>The element's name in the middle of its rectangle, when it fits there.</summary>
        static void DrawName(SKCanvas canvas, string name, SKRect r)
        {
            using (var text = new SKPaint { Color = SKColors.Black, TextSize = 11, IsAntialias = true })
            {
                float width = string.IsNullOrEmpty(name) ? 0 : text.MeasureText(name);
                if (width == 0 || width > r.Width - 4 || text.TextSize > r.Height - 4) return;
                canvas.DrawText(name, r.MidX - width / 2, r.MidY + text.TextSize / 3, text);
            }
        }

        /// <summary>
        /// Squarified treemap: the items, largest first, fill rows along the shorter side of the
        /// free rectangle while that makes the row's rectangles closer to squares.
        /// </summary>
        static IEnumerable<KeyValuePair<NodeBase, SKRect>> Squarify(List<KeyValuePair<NodeBase, double>> items, SKRect rect, double total)
        {
            double scale = rect.Width * rect.Height / total;
            var free = rect;
            int i = 0;
            while (i < items.Count)
            {
                double side = Math.Min(free.Width, free.Height);
                var row = new List<KeyValuePair<NodeBase, double>> { items[i] };
                double rowArea = items[i].Value * scale;
                double worst = Worst(row, rowArea, side, scale);
                int j = i + 1;
                while (j < items.Count)
                {
                    double area = rowArea + items[j].Value * scale;
                    row.Add(items[j]);
                    double w = Worst(row, area, side, scale);
                    if (w > worst)
                    {
                        row.RemoveAt(row.Count - 1);
                        break;
                    }
                    worst = w;
                    rowArea = area;
                    j++;
                }
                bool horizontal = free.Width >= free.Height;
                float thickness = (float)(rowArea / side);
                float offset = 0;
                foreach (var item in row)
                {
                    float length = (float)(item.Value * scale / thickness);
                    yield return new KeyValuePair<NodeBase, SKRect>(item.Key, horizontal
                        ? new SKRect(free.Left, free.Top + offset, free.Left + thickness, free.Top + offset + length)
                        : new SKRect(free.Left + offset, free.Top, free.Left + offset + length, free.Top + thickness));
                    offset += length;
                }
                free = horizontal ? new SKRect(free.Left + thickness, free.Top, free.Right, free.Bottom) : new SKRect(free.Left, free.Top + thickness, free.Right, free.Bottom);
                i += row.Count;
            }
        }

        /// <summary>The worst aspect ratio of a row of rectangles along a side.</summary>
        static double Worst(List<KeyValuePair<NodeBase, double>> row, double rowArea, double side, double scale)
        {
            double max = row.Max(r => r.Value) * scale, min = row.Min(r => r.Value) * scale;
            double s2 = side * side, a2 = rowArea * rowArea;
            return Math.Max(s2 * max / a2, a2 / (s2 * min));
        }
    }
}
