/*
 * Classifies a query; Unknown is 0, so an unset value reads Unknown.
 */
namespace GalveNo.GUI.Settings;

public enum QueryType
{
    Unknown,
    Query,
    Rule,
    QualityGate,
    TrendMetric
}
