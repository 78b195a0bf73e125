using System;
using System.Collections.Generic;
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

                // The server's coverage and issues, as the files the project imports afterwards
                // (MainView adds them to its coverage files and plugins).
                Directory.CreateDirectory(outputFolder);
                var coverage = await new SonarCoverageFetcher(http).GetProjectCoverageAsync(m_ProjectPropertiesPath);
                CoberturaExporter.Export(coverage, Path.Combine(outputFolder, "sonarqube-coverage.xml"));
                var issues = await GetIssuesAsync(http);
                WriteSarif(issues, Path.Combine(outputFolder, "sonarqube-results.sarif"));
                log?.Invoke("SonarQube: coverage of " + coverage.Count + " files and " + issues.Count + " issues exported");
            }
        }

        async Task<List<SonarIssue>> GetIssuesAsync(HttpClient http)
        {
            var projectKey = GetProjectKey();
            using (var doc = System.Text.Json.JsonDocument.Parse(await http.GetStringAsync("/api/issues/search?componentKeys=" + Uri.EscapeDataString(projectKey) + "&ps=500")))
            {
                return doc.RootElement.GetProperty("issues").EnumerateArray().Select(i => new SonarIssue
                {
                    Key = i.GetProperty("key").GetString(),
                    Rule = i.GetProperty("rule").GetString(),
                    Severity = i.GetProperty("severity").GetString(),
                    Message = i.GetProperty("message").GetString(),
                    File = i.GetProperty("component").GetString().Substring(projectKey.Length + 1),
                    Line = i.TryGetProperty("line", out var line) ? line.GetInt32() : 0,
                    Project = projectKey,
                    Type = i.GetProperty("type").GetString(),
                    Status = i.GetProperty("status").GetString(),
                }).ToList();
            }
        }

        /// <summary>The issues as a SARIF log of the tool "SonarQube", file paths made absolute from the properties file's folder.</summary>
        void WriteSarif(List<SonarIssue> issues, string path)
        {
            var baseDir = Path.GetDirectoryName(m_ProjectPropertiesPath);
            var rules = new System.Text.Json.Nodes.JsonArray(issues.Select(i => i.Rule).Distinct()
                .Select(r => (System.Text.Json.Nodes.JsonNode)new System.Text.Json.Nodes.JsonObject { ["id"] = r, ["name"] = r }).ToArray());
            var results = new System.Text.Json.Nodes.JsonArray(issues.Select(i => (System.Text.Json.Nodes.JsonNode)new System.Text.Json.Nodes.JsonObject
            {
                ["ruleId"] = i.Rule,
                ["level"] = i.Severity == "BLOCKER" || i.Severity == "CRITICAL" ? "error" : i.Severity == "INFO" ? "note" : "warning",
                ["message"] = new System.Text.Json.Nodes.JsonObject { ["text"] = i.Message },
                ["locations"] = new System.Text.Json.Nodes.JsonArray(new System.Text.Json.Nodes.JsonObject
                {
                    ["physicalLocation"] = new System.Text.Json.Nodes.JsonObject
                    {
                        ["artifactLocation"] = new System.Text.Json.Nodes.JsonObject { ["uri"] = Path.GetFullPath(Path.Combine(baseDir, i.File)) },
                        ["region"] = new System.Text.Json.Nodes.JsonObject { ["startLine"] = i.Line },
                    },
                }),
            }).ToArray());
            var run = new System.Text.Json.Nodes.JsonObject { ["tool"] = new System.Text.Json.Nodes.JsonObject { ["driver"] = new System.Text.Json.Nodes.JsonObject { ["name"] = "SonarQube", ["rules"] = rules } }, ["results"] = results };
            File.WriteAllText(path, new System.Text.Json.Nodes.JsonObject { ["version"] = "2.1.0", ["runs"] = new System.Text.Json.Nodes.JsonArray(run) }.ToJsonString());
        }
    }

    /// <summary>
    /// The rules of the SonarQube server, as the query group the rules page puts under its
    /// "SonarQube" group (SonarGroups; named apart from it, as groups are looked up by name): one
    /// query a rule over the issues imported from SonarQube, in the form of the queries
    /// SarifRuleFetcher writes for a SARIF tool.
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
                        var group = new XElement("Group", new XAttribute("Name", "SonarQube Rules"), new XAttribute("Active", "True"), new XAttribute("ShownInReport", "False"));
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
