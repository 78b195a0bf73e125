/*
 * Holds a quality gate's name, overall status and conditions, each with metric, operator,
 * threshold, actual value, status and a readable description.
 */
namespace IxlaVel.Proxy.SonarQube;
public class QualityGateResult
{
    public string GateName { get; set; }
    public string Status { get; set; }
    public List<QualityGateCondition> Conditions { get; set; } = new();
}

public class QualityGateCondition
{
    public string Metric { get; set; }
    public string Operator { get; set; }
    public string Threshold { get; set; }
    public string ActualValue { get; set; }
    public string Status { get; set; }
    public string Description { get; set; }
}
