// Stands in for the online AI service that BrinoVel.Controler.GptManager posts to. It listens on
// 127.0.0.1 (port from the first argument, default 5290, the default of ai.xml's ServiceAddress)
// and answers, from the question it gets and nothing else:
//   POST /aiquery {"query": "<question>"} -> {"query": "<CQLinq query>"} when the question names a
//                                            kind of code element, else {"text": "<answer>"}
//   POST /aifix   {"query": "<issue to fix>"} -> {"text": "<answer>"}
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace AIService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5290;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("AI service stand-in listening on http://127.0.0.1:" + port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                string question = (string?)JsonNode.Parse(body)?["query"] ?? "";
                JsonObject answer;
                if (context.Request.Url!.AbsolutePath == "/aiquery")
                    answer = AnswerQuery(question);
                else if (context.Request.Url.AbsolutePath == "/aifix")
                    answer = new JsonObject { ["text"] = "To fix this issue, change the code it points at so that it no longer matches the rule: " + question };
                else
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    continue;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        // The kind of code element, the metric (lines of code, complexity) and a number named in
        // the question make the query: "methods with more than 30 lines" gives
        // from m in Methods where m.NbLinesOfCode > 30 select new {m, m.NbLinesOfCode}
        static JsonObject AnswerQuery(string question)
        {
            string q = question.ToLowerInvariant();
            string[][] domains = { new[] { "method", "m", "Methods" }, new[] { "type", "t", "Types" }, new[] { "class", "t", "Types" },
                                   new[] { "namespace", "n", "Namespaces" }, new[] { "project", "p", "Projects" }, new[] { "field", "f", "Fields" } };
            string[]? domain = domains.FirstOrDefault(d => q.Contains(d[0]));
            if (domain == null)
                return new JsonObject { ["text"] = "I can query methods, types, namespaces, projects and fields; which of them is \"" + question + "\" about?" };

            string v = domain[1];
            string? metric = q.Contains("line") || q.Contains("loc") ? "NbLinesOfCode" : q.Contains("complex") ? "CyclomaticComplexity" : null;
            Match number = Regex.Match(q, @"\d+");
            string query = "from " + v + " in " + domain[2];
            if (metric == null)
                query += " select new {" + v + "}";
            else if (number.Success)
                query += " where " + v + "." + metric + " > " + number.Value + " select new {" + v + ", " + v + "." + metric + "}";
            else
                query += " orderby " + v + "." + metric + " descending select new {" + v + ", " + v + "." + metric + "}";
            return new JsonObject { ["query"] = query };
        }
    }
}
