namespace GalveNo.CodeModel;

/// <summary>
/// One row of the chart settings' metric grid: when it was measured and the value.
/// </summary>
public class MetricDescriptor
{
    public MetricDescriptor(string analysisDate, double metricValue)
    {
        AnalysisDate = analysisDate;
        MetricValue = metricValue;
    }

    public string AnalysisDate { get; }
    public double MetricValue { get; }
}
