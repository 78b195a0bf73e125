/*
 * Holds an exit code together with collected log text.
 */
namespace IxlaVel.Proxy.SonarQube;

public class SonarScanResult
{
    public int ExitCode { get; set; }
    public string Logs { get; set; }
}
