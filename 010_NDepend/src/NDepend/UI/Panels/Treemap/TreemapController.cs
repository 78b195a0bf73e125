using System;
using System.Collections.Generic;
using NDepend.Core.CodeModelImpl;
using NDepend.UI.Top.KernelImpl;
using GalveNo.API.Treemap;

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
    }

    /// <summary>
    /// The controller of one treemap (code city) over the session's code base. The drawing is not
    /// written yet: every call says so.
    /// </summary>
    public class TreemapController
    {
        const string NotWritten = "The treemap is not drawn yet.";

        public TreemapController(int id, Kernel kernel, object parent)
        {
            Id = id;
        }

        public int Id { get; }

        public void SetInitialSessionContextState(int width, int height, CityData cityData) { throw new NotSupportedException(NotWritten); }
        public void DoUpdateDetailLevel(DetailLevel detailLevel, int width, int height, CityData cityData) { throw new NotSupportedException(NotWritten); }
        public void DoUpdateDetailLevel(DetailLevel detailLevel, int width, int height, HashSet<NodeBase> selectedCodeElements) { throw new NotSupportedException(NotWritten); }
        public void DoUpdateSizeMetricApplied(TreemapMetricApplied metric, int width, int height, CityData cityData, HashSet<NodeBase> selectedCodeElements) { throw new NotSupportedException(NotWritten); }
        public void ResetMetricViewWithMe(NodeBase node, int width, int height, CityData cityData) { throw new NotSupportedException(NotWritten); }
        public NodeBase GetMovedPointIntreemap(int x, int y) { throw new NotSupportedException(NotWritten); }
    }
}
