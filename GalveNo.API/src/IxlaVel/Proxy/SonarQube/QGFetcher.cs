/*
 * Reads a project's quality gate status from the SonarQube web API and adds readable condition
 * descriptions. The first request returns the overall status, the conditions and the gate id. A
 * second request for that gate's definition supplies the gate name and, by matching each defined
 * condition to a fetched one, a description. Both requests use relative URLs, so the injected
 * HttpClient needs a base address.
 */
using System.Net.Http;
using System.Text.Json;

namespace IxlaVel.Proxy.SonarQube;

internal class QGFetcher
{
    private readonly HttpClient _http;
    public QGFetcher(HttpClient http) => _http = http;

    public async Task<QualityGateResult> GetQualityGateAsync(string projectKey)
    {
        var json = await _http.GetStringAsync($"/api/qualitygates/project_status?projectKey={projectKey}");

        using var doc = JsonDocument.Parse(json);

        // Any missing required JSON property makes GetProperty throw, so the method fails instead
        // of returning a partial result. Only actualValue is optional and becomes null.
        var projectStatus = doc.RootElement.GetProperty("projectStatus");
        var result = new QualityGateResult
        {
            Status = projectStatus.GetProperty("status").GetString()
        };

        // Bedingungen holen
        var conditions = projectStatus.GetProperty("conditions");
        foreach (var c in conditions.EnumerateArray())
        {
            result.Conditions.Add(new QualityGateCondition
            {
                Metric = c.GetProperty("metricKey").GetString(),
                Operator = c.GetProperty("comparator").GetString(),
                Threshold = c.GetProperty("errorThreshold").GetString(),
                ActualValue = c.TryGetProperty("actualValue", out var val) ? val.GetString() : null,
                Status = c.GetProperty("status").GetString()
                // Description hier nicht verfügbar → wird separat aufgelöst
            });
        }

        // Quality Gate-ID holen
        var gateId = projectStatus.GetProperty("qualityGate").GetProperty("id").GetInt32();

        // Zweiter API-Call: QG-Definition holen für Namen & Descriptions
        await FillGateDescriptions(result, gateId);

        return result;
    }

    private async Task FillGateDescriptions(QualityGateResult result, int gateId)
    {
        var json = await _http.GetStringAsync($"/api/qualitygates/show?id={gateId}");

        using var doc = JsonDocument.Parse(json);

        var gate = doc.RootElement.GetProperty("qualityGate");
        result.GateName = gate.GetProperty("name").GetString();

        var defs = gate.GetProperty("conditions");
        foreach (var def in defs.EnumerateArray())
        {
            var metric = def.GetProperty("metric").GetString();
            var op = def.GetProperty("op").GetString();
            var threshold = def.GetProperty("error").GetString();

            // Übereinstimmende Condition anhand von Metric, Operator, Threshold
            var match = result.Conditions.FirstOrDefault(c =>
                c.Metric == metric && c.Operator == op && c.Threshold == threshold);

            if (match != null)
            {
                match.Description = BuildDescription(metric, op, threshold);
            }
        }
    }

    /// <summary>
    /// Maps known metric keys and the LT/GT/LE/GE operators to labels, falling back to the raw
    /// value. So ("coverage","LT","80") gives "Code coverage must be less than 80", and an unknown
    /// metric "foo" gives "foo must be less than 80".
    /// </summary>
    private static string BuildDescription(string metric, string op, string threshold)
    {
        var metricLabel = metric switch
        {
            "coverage" => "Code coverage",
            "bugs" => "Number of bugs",
            "vulnerabilities" => "Vulnerabilities",
            "code_smells" => "Code smells",
            "duplicated_lines_density" => "Duplicated code",
            _ => metric
        };

        var opLabel = op switch
        {
            "LT" => "must be less than",
            "GT" => "must be greater than",
            "LE" => "must be ≤",
            "GE" => "must be ≥",
            _ => op
        };

        return $"{metricLabel} {opLabel} {threshold}";
    }
}
