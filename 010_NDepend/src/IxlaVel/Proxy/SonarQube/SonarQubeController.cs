using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using GalveNo.API.CodeModel;

namespace IxlaVel.Proxy.SonarQube
{
    /// <summary>
    /// Runs the SonarQube scanner on the project of the properties file and reads the quality
    /// gate the server gives it; both are logged. The server is the one of the settings.
    /// </summary>
    public class SonarQubeController
    {
        readonly string m_Server;
        readonly string m_Token;
        readonly string m_ProjectPropertiesPath;

        public SonarQubeController(string server, string token, string projectPropertiesPath)
        {
            m_Server = server;
            m_Token = token;
            m_ProjectPropertiesPath = projectPropertiesPath;
        }

        internal HttpClient CreateClient()
        {
            var http = new HttpClient { BaseAddress = new Uri(m_Server) };
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(m_Token + ":")));
            return http;
        }

        /// <summary>The sonar.projectKey of the properties file.</summary>
        string GetProjectKey()
        {
            return File.ReadAllLines(m_ProjectPropertiesPath)
                .Select(l => l.Split('=', 2))
                .Where(p => p.Length == 2 && p[0].Trim() == "sonar.projectKey")
                .Select(p => p[1].Trim())
                .FirstOrDefault();
        }

        public async Task TreatSonarQubeExecution(SonarQubeConfig config, string outputFolder, Action<string> log)
        {
            if (!config.OnlyUseSonarQubeData && !string.IsNullOrEmpty(config.ScannerPath))
            {
                var startInfo = new ProcessStartInfo(config.ScannerPath)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WorkingDirectory = Path.GetDirectoryName(m_ProjectPropertiesPath),
                };
                startInfo.ArgumentList.Add("-Dsonar.host.url=" + m_Server);
                startInfo.ArgumentList.Add("-Dsonar.token=" + m_Token);
                startInfo.ArgumentList.Add("-Dproject.settings=" + m_ProjectPropertiesPath);
                foreach (var arg in (config.ScannerArgs ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    startInfo.ArgumentList.Add(arg);
                using (var process = new Process { StartInfo = startInfo })
                {
                    process.OutputDataReceived += (s, e) => { if (e.Data != null) log?.Invoke(e.Data); };
                    process.ErrorDataReceived += (s, e) => { if (e.Data != null) log?.Invoke(e.Data); };
                    process.Start();
                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    await process.WaitForExitAsync();
                    log?.Invoke("SonarQube scanner exit code: " + process.ExitCode);
                }
            }
            using (var http = CreateClient())
            {
                var gate = await new QGFetcher(http).GetQualityGateAsync(GetProjectKey());
                log?.Invoke("SonarQube quality gate " + gate.GateName + ": " + gate.Status);
                foreach (var condition in gate.Conditions)
                    log?.Invoke("  " + condition.Metric + " " + condition.Operator + " " + condition.Threshold + ": " + condition.ActualValue + " (" + condition.Status + ")");
            }
        }
    }

    /// <summary>
    /// The rules of the SonarQube server, as the "SonarQube" query group the rules page takes
    /// (SonarGroups): one query a rule over the issues imported from SonarQube, in the form of the
    /// queries SarifRuleFetcher writes for a SARIF tool.
    /// </summary>
    public class SonarRuleFetcher
    {
        readonly string m_Server;
        readonly string m_Token;

        public SonarRuleFetcher(string server, string token, string projectPropertiesPath)
        {
            m_Server = server;
            m_Token = token;
        }

        /// <summary>The action gets the group's XML, or null and the error.</summary>
        public async void GetSonarQubeRulesAsync(string projectPropertiesPath, Action<string, string> action)
        {
            try
            {
                using (var http = new SonarQubeController(m_Server, m_Token, projectPropertiesPath).CreateClient())
                {
                    var json = await http.GetStringAsync("/api/rules/search?ps=500");
                    using (var doc = System.Text.Json.JsonDocument.Parse(json))
                    {
                        var group = new XElement("Group", new XAttribute("Name", "SonarQube"), new XAttribute("Active", "True"), new XAttribute("ShownInReport", "False"));
                        foreach (var rule in doc.RootElement.GetProperty("rules").EnumerateArray())
                        {
                            var key = rule.GetProperty("key").GetString();
                            group.Add(new XElement("Query", new XAttribute("Active", "True"), new XAttribute("DisplayList", "True"), new XAttribute("DisplayStat", "True"), new XAttribute("DisplaySelectionView", "False"), new XAttribute("IsCriticalRule", "False"),
                                new XCData("//<Name>" + rule.GetProperty("name").GetString() + "</Name>\n//<RuleID>" + key + "</RuleID>\n" +
                                    "warnif count > 0\nfrom issue in ImportedIssues\nwhere issue.ToolName == \"SonarQube\"\n   && issue.Type == \"" + key + "\"\n" +
                                    "select new {\n    issue,\n    FileName = issue.SourceDecl.SourceFile.FileName,\n    Line = issue.BeginLine,\n    Debt = 10.ToMinutes().ToDebt()\n}")));
                        }
                        action?.Invoke(new XElement("SonarGroups", group).ToString(), null);
                    }
                }
            }
            catch (Exception e)
            {
                action?.Invoke(null, e.Message);
            }
        }
    }
}
