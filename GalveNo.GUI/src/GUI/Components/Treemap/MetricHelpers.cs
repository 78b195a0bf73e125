using GalveNo.API.Treemap;

namespace GalveNo.GUI.Components.Treemap
{
  /// <summary>
  /// The metrics the treemap offers for the size of its cells at each detail level.
  /// </summary>
  internal static class SizeMetricHelper
  {
    static public MetricApplied[] GetSizeMetricsFromDetailLevel(DetailLevel detailLevel)
    {
      switch (detailLevel)
      {
        case DetailLevel.Method:
          return new[] { MetricApplied.NbLinesOfCode, MetricApplied.CC, MetricApplied.NbParameters, MetricApplied.NbVariables, MetricApplied.MethodCa, MetricApplied.MethodCe };
        case DetailLevel.Type:
          return new[] { MetricApplied.NbLinesOfCode, MetricApplied.NbMethods, MetricApplied.NbFields, MetricApplied.TypeCa, MetricApplied.TypeCe };
        case DetailLevel.Namespace:
          return new[] { MetricApplied.NbLinesOfCode, MetricApplied.NbTypes, MetricApplied.NbMethods, MetricApplied.NamespaceCa, MetricApplied.NamespaceCe };
        default:
          return new[] { MetricApplied.NbLinesOfCode, MetricApplied.NbNamespaces, MetricApplied.NbTypes, MetricApplied.NbMethods };
      }
    }
  }

  /// <summary>
  /// The metrics the treemap offers for the colour of its cells at each detail level: the size
  /// metrics, then debt, maintainability and coverage.
  /// </summary>
  internal static class ColorMetricHelper
  {
    static public MetricApplied[] GetColorMetricsFromDetailLevel(DetailLevel detailLevel)
    {
      var sizeMetrics = SizeMetricHelper.GetSizeMetricsFromDetailLevel(detailLevel);
      var metrics = new MetricApplied[sizeMetrics.Length + 4];
      metrics[0] = MetricApplied.Debt;
      metrics[1] = MetricApplied.Maintainability;
      metrics[2] = MetricApplied.PercentageCoverage;
      metrics[3] = MetricApplied.PercentageComment;
      sizeMetrics.CopyTo(metrics, 4);
      return metrics;
    }
  }
}
