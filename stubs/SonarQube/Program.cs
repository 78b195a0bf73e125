// Stands in for the SonarQube server that IxlaVel.Proxy.SonarQube (SonarQubeController,
// SonarRuleFetcher, QGFetcher, SonarCoverageFetcher) reads. It listens on 127.0.0.1 (port from the
// first argument, default 9000) and holds the analysis of the sources folder given as the second
// argument, as a scanner would have sent it: one rule (standard output used for logging), its
// issues found in the files, no coverage (no test report was sent), and one quality gate on
// coverage and issues. Every answer is computed from those files and the request:
//   GET /api/rules/search                              the rule
//   GET /api/issues/search?componentKeys=<key>         the rule's issues in the files
//   GET /api/qualitygates/project_status?projectKey=   the gate's conditions measured on the files
//   GET /api/qualitygates/show?id=1                    the gate's definition
//   GET /api/components/tree?component=<key>&p=<page>  the source files, 500 a page
//   GET /api/sources/lines?key=<key>:<path>            the lines of a file, code lines not hit
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace SonarQube
{
    public static class Program
    {
        const string RuleKey = "stub:StandardOutput";
        static readonly string[] SourceExtensions = { ".java", ".c", ".cpp", ".h", ".hpp", ".rs" };
        static string s_SourcesDir = "";

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9000;
            s_SourcesDir = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("SonarQube stand-in listening on http://127.0.0.1:" + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                var query = HttpUtility.ParseQueryString(context.Request.Url!.Query);
                JsonNode? answer = context.Request.Url.AbsolutePath switch
                {
                    "/api/rules/search" => new JsonObject { ["rules"] = new JsonArray(new JsonObject { ["key"] = RuleKey, ["name"] = "Standard outputs should not be used directly to log anything", ["severity"] = "MAJOR" }) },
                    "/api/issues/search" => Issues(query["componentKeys"] ?? ""),
                    "/api/qualitygates/project_status" => ProjectStatus(query["projectKey"] ?? ""),
                    "/api/qualitygates/show" => new JsonObject { ["qualityGate"] = new JsonObject { ["id"] = 1, ["name"] = "Stand-in way", ["conditions"] = new JsonArray(
                        new JsonObject { ["metric"] = "coverage", ["op"] = "LT", ["error"] = "80" }, new JsonObject { ["metric"] = "violations", ["op"] = "GT", ["error"] = "0" }) } },
                    "/api/components/tree" => Components(query["component"] ?? "", int.Parse(query["p"] ?? "1")),
                    "/api/sources/lines" => Lines(query["key"] ?? ""),
                    _ => null,
                };
                if (answer == null)
                    context.Response.StatusCode = 404;
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
        }

        static List<string> Files() => Directory.GetFiles(s_SourcesDir, "*", SearchOption.AllDirectories)
            .Where(f => SourceExtensions.Contains(Path.GetExtension(f))).Select(f => Path.GetRelativePath(s_SourcesDir, f).Replace('\\', '/')).OrderBy(f => f).ToList();

        // A code line: not blank, not only a brace, not a comment.
        static bool IsCode(string line)
        {
            var t = line.Trim();
            return t.Length > 0 && t != "{" && t != "}" && !t.StartsWith("//") && !t.StartsWith("/*") && !t.StartsWith("*");
        }

        static JsonObject Issues(string projectKey)
        {
            var issues = new JsonArray();
            foreach (var file in Files())
            {
                var lines = File.ReadAllLines(Path.Combine(s_SourcesDir, file));
                for (int i = 0; i < lines.Length; i++)
                    if (lines[i].Contains("System.out.") || lines[i].Contains("System.err.") || lines[i].Contains("printf("))
                        issues.Add(new JsonObject { ["key"] = file + ":" + (i + 1), ["rule"] = RuleKey, ["severity"] = "MAJOR", ["component"] = projectKey + ":" + file,
                            ["project"] = projectKey, ["line"] = i + 1, ["message"] = "Replace this use of the standard output by a logger.", ["type"] = "CODE_SMELL", ["status"] = "OPEN" });
            }
            return new JsonObject { ["total"] = issues.Count, ["issues"] = issues };
        }

        static JsonObject ProjectStatus(string projectKey)
        {
            int violations = Issues(projectKey)["issues"]!.AsArray().Count;
            var conditions = new JsonArray(
                new JsonObject { ["status"] = "ERROR", ["metricKey"] = "coverage", ["comparator"] = "LT", ["errorThreshold"] = "80", ["actualValue"] = "0.0" },
                new JsonObject { ["status"] = violations > 0 ? "ERROR" : "OK", ["metricKey"] = "violations", ["comparator"] = "GT", ["errorThreshold"] = "0", ["actualValue"] = violations.ToString() });
            return new JsonObject { ["projectStatus"] = new JsonObject { ["status"] = "ERROR", ["conditions"] = conditions, ["qualityGate"] = new JsonObject { ["id"] = 1 } } };
        }

        static JsonObject Components(string projectKey, int page)
        {
            var files = Files();
            var components = new JsonArray(files.Skip((page - 1) * 500).Take(500)
                .Select(f => (JsonNode)new JsonObject { ["key"] = projectKey + ":" + f, ["path"] = f, ["qualifier"] = "FIL" }).ToArray());
            return new JsonObject { ["paging"] = new JsonObject { ["pageIndex"] = page, ["pageSize"] = 500, ["total"] = files.Count }, ["components"] = components };
        }

        static JsonObject Lines(string fileKey)
        {
            var path = Path.Combine(s_SourcesDir, fileKey.Substring(fileKey.IndexOf(':') + 1));
            var lines = File.ReadAllLines(path);
            var sources = new JsonArray();
            for (int i = 0; i < lines.Length; i++)
            {
                var line = new JsonObject { ["line"] = i + 1, ["code"] = lines[i] };
                if (IsCode(lines[i]))
                    line["lineHits"] = 0;
                sources.Add(line);
            }
            return new JsonObject { ["sources"] = sources };
        }
    }
}
