using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Notifications;
using Xunit;

namespace XDepend.Tests
{
    // The browser client's proxy against the server (XDependServer) started as the README starts it:
    // the Java sample analysed and loaded over the WebSocket, then the screens' commands sent as
    // the client sends them come back in the form the client reads.
    public class BrowserClientTests
    {
        /// <summary>
        /// The client's proxy connected to the server on port, the project analysed and loaded
        /// through it (its rules run, as the screens wait for); the notifications named in pushed
        /// are kept there as they arrive.
        /// </summary>
        static async Task<BrowserPlatformProxy> ConnectAndLoad(int port, string dir, string project, ConcurrentDictionary<string, string> pushed)
        {
            // Init registers the query router; the screens' notifications are not needed here.
            var proxy = new BrowserPlatformProxy(new WebSocketsNotifications(null));
            proxy.Init(null, null);
            var connected = proxy.InitializeAsync($"ws://127.0.0.1:{port}/ws");
            Assert.Same(connected, await Task.WhenAny(connected, Task.Delay(TimeSpan.FromSeconds(60))));

            var analysed = new TaskCompletionSource<string>();
            var opened = new TaskCompletionSource<string>();
            proxy.RegisterNotificationHandler("AnalysisReadyResponse", (data, id) => analysed.TrySetResult(data));
            proxy.RegisterNotificationHandler("AllQueriesComputed", (data, id) => opened.TrySetResult(data));
            foreach (var name in pushed.Keys)
                proxy.RegisterNotificationHandler(name, (data, id) => pushed[name] += data + "\n");
            proxy.AnalyzeProject(project, null, Path.Combine(dir, "out"), true);
            Assert.Same(analysed.Task, await Task.WhenAny(analysed.Task, Task.Delay(TimeSpan.FromMinutes(3))));
            _ = proxy.SendRequestAsync("load", project);
            Assert.Same(opened.Task, await Task.WhenAny(opened.Task, Task.Delay(TimeSpan.FromMinutes(1))));
            return proxy;
        }

        /// <summary>What the proxy hands the callback of one call.</summary>
        static async Task<T> Answer<T>(Action<Action<T>> call)
        {
            var answer = new TaskCompletionSource<T>();
            call(result => answer.TrySetResult(result));
            Assert.Same(answer.Task, await Task.WhenAny(answer.Task, Task.Delay(TimeSpan.FromMinutes(1))));
            return answer.Task.Result;
        }

        [AvaloniaFact]
        public async Task ExecuteQueryHandsTheServersRowsToItsCallback()
        {
            using var process = ServerTests.StartServer(out int port, out string dir, out string project);
            try
            {
                var proxy = await ConnectAndLoad(port, dir, project, new());
                var rows = await Answer<CCQueryResult>(a => proxy.ExecuteQuery("from t in Application.Types select t", "", 1, 0, 50, true, GroupingMode.Default, a));
                Assert.Contains(rows.Rows, row => row.NodeProxy.Name == "Circle");
            }
            finally
            {
                process.Kill(true);
                process.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        // The code tree, code insight of a type (dependencies, source), call graph, trend metrics,
        // logs, quality gates, the rule's issue count, dependency matrix, code city and saving the
        // settings, each through the proxy's own call and the client's reading of the answer.
        [AvaloniaFact]
        public async Task TheScreensCommandsComeBackInTheFormTheClientReads()
        {
            using var process = ServerTests.StartServer(out int port, out string dir, out string project);
            try
            {
                var pushed = new ConcurrentDictionary<string, string>(new[] { "QueryResultAvailable", "MatrixCalculatedResponse", "TreemapCalculatedResponse" }.ToDictionary(n => n, n => ""));
                var proxy = await ConnectAndLoad(port, dir, project, pushed);

                var tree = await Answer<CodeTreeData>(a => proxy.GetCodeTreeInitialData(a));
                var shapes = tree.Childs.Values.SelectMany(c => c).First(n => n.Name == "sample.shapes");
                var types = await Answer<CodeTreeData>(a => proxy.GetNamespaceChildren(shapes.Id, a));
                int circle = types.Parents.First(n => n.Name == "Circle").Id;
                var insight = await Answer<CodeInsightData>(a => proxy.GetCodeInsightData(circle, a));
                var users = await Answer<List<NodeBaseProxy>>(a => proxy.GetNodeDependencies(circle, (used, usingMe, parents) => a(usingMe)));
                var source = await Answer<SourceFileDTO>(a => proxy.GetSourceFileData(circle, a));
                var graph = await Answer<GraphData>(a => proxy.UpdateGraphFromNodes(1, new() { circle }, GraphDep.Both, new(), new(), false, false, true, circle, 50, a));
                var trend = await Answer<List<TrendMetricsData>>(a => proxy.GetMetricsData((all, current, baseline) => a(all)));
                var logs = await Answer<List<CLogEntry>>(a => proxy.GetLogs(a));
                var gates = await Answer<Dictionary<string, string>>(a => proxy.GetAllQualityGatesDesc(a));
                int treemap = await Answer<int>(a => proxy.CreateTreemap(a));
                proxy.InitTreemap(treemap, 0, 400, 300, new CityData());
                proxy.ExportNodesOnMatrix(new() { circle });
                proxy.SaveProject(project, File.ReadAllText(project).Replace("</NDepend>", "<!-- saved --></NDepend>"));
                for (int i = 0; i < 300 && (pushed.Values.Any(v => v == "") || !File.ReadAllText(project).Contains("saved")); i++)
                    await Task.Delay(200);

                var rule = pushed["QueryResultAvailable"].Split('\n', StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => JsonSerializer.Deserialize(s, AppJsonContext.Default.QueryResultStatus)).First(s => s.Query.Contains("Types with fields"));
                var matrix = JsonSerializer.Deserialize(pushed["MatrixCalculatedResponse"].Split('\n')[0], AppJsonContext.Default.MatrixDataWireDto);
                var city = JsonDocument.Parse(pushed["TreemapCalculatedResponse"].Split('\n')[0]).RootElement;
                Assert.Multiple(
                    () => Assert.Equal("Circle", insight.NodeBaseProxy.Name),
                    () => Assert.Contains(users, n => n.Name == "Drawing"),
                    () => Assert.Contains("class Circle", source.Content),
                    () => Assert.Contains(graph.Nodes, n => n.CodeElementId == circle),
                    () => Assert.NotEmpty(trend),
                    () => Assert.NotEmpty(logs),
                    () => Assert.Contains("Few issues", gates.Keys),
                    () => Assert.Equal(4, rule.NbOccurences),
                    () => Assert.Contains(matrix.HorizontalHeader, h => h.Id == circle),
                    () => Assert.NotEmpty(Convert.FromBase64String(city.GetProperty("pngBase64").GetString())),
                    () => Assert.Contains("<!-- saved -->", File.ReadAllText(project)));
            }
            finally
            {
                process.Kill(true);
                process.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
