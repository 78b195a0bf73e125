/*
 * Holds one code issue: its key, rule, severity, type, message, file and line, project, status,
 * resolution, creation time and optional update time.
 */
namespace IxlaVel.Proxy.SonarQube;

public class SonarIssue
{
    public string Key { get; set; }
    public string Rule { get; set; }
    public string Severity { get; set; }
    public string Message { get; set; }
    public string File { get; set; }
    public int Line { get; set; }
    public string Project { get; set; }
    public string Type { get; set; }
    public string Status { get; set; }
    public string Resolution { get; set; }
    public DateTime CreationDate { get; set; }
    public DateTime? UpdateDate { get; set; }
}
