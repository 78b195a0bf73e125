using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GalveNo.API;
using Xunit;

namespace XDepend.Tests
{
    // The server (XDependServer) started as the README starts it, on a free port: /hello and /config
    // answer, and over /ws the Java sample is analysed (the console, through NDependRunner),
    // loaded, and queried, as the browser client does it.
    public class ServerTests
    {
        /// <summary>
        /// The server started as its own process on a free port, and the Java sample's project
        /// copied into a folder of its own (LoadProject rewrites the project file).
        /// </summary>
        internal static Process StartServer(out int port, out string dir, out string project)
        {
            var testDir = new DirectoryInfo(System.AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = testDir.Parent.Parent.Parent.Parent.Parent.FullName;
            var server = Path.Combine(root, "build", "XDependServer", "bin", testDir.Parent.Name, "net10.0", "XDependServer.dll");
            dir = Directory.CreateTempSubdirectory().FullName;
            project = Path.Combine(dir, "JavaSample.jdproj");
            // The sample's own project (its rule and quality gate), its output and sources named from here.
            File.WriteAllText(project, File.ReadAllText(Path.Combine(root, "tests/Samples/JavaSample/JavaSample.jdproj"))
                .Replace("./IxlaVelOut", "./out").Replace("Directory:src", "Directory:" + Path.Combine(root, "tests/Samples/JavaSample/src")));

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(server);
            start.ArgumentList.Add(port.ToString());
            var process = Process.Start(start);
            process.BeginOutputReadLine();
            return process;
        }

        [Fact]
        public async Task ServerAnalysesLoadsAndQueriesTheJavaSampleOverTheWebSocket()
        {
            using var process = StartServer(out int port, out string dir, out string project);
            try
            {
                using var http = new HttpClient();
                string hello = null;
                for (int i = 0; i < 150 && hello == null; i++)
                {
                    try { hello = await http.GetStringAsync($"http://127.0.0.1:{port}/hello"); }
                    catch (HttpRequestException) { await Task.Delay(200); }
                }
                Assert.Equal("Hello from endpoint!", hello);
                Assert.Contains($"\"webSocketUrl\":\"ws://127.0.0.1:{port}/ws\"", await http.GetStringAsync($"http://127.0.0.1:{port}/config"));

                using var socket = new ClientWebSocket();
                using var timeout = new CancellationTokenSource(System.TimeSpan.FromMinutes(3));
                await socket.ConnectAsync(new System.Uri($"ws://127.0.0.1:{port}/ws"), timeout.Token);
                var events = new List<string>();

                var analyze = new AnalyzeProjectRequest(project, null, Path.Combine(dir, "out"), true);
                await SendAsync(socket, "AnalyzeProject", JsonSerializer.Serialize(analyze, AppJsonContext.Default.AnalyzeProjectRequest), timeout.Token);
                var ready = JsonSerializer.Deserialize((await ReceiveAsync(socket, "AnalysisReadyResponse", events, timeout.Token)).GetProperty("data").GetString(), AppJsonContext.Default.AnalysisReadyDto);
                Assert.Equal(0, ready.ExitCode);
                Assert.Contains("AnalysisProgressResponse", events);
                Assert.Contains("AnalysisLogResponse", events);

                await SendAsync(socket, "load", project, timeout.Token);
                await ReceiveAsync(socket, "SessionOpened", events, timeout.Token);

                var query = new ExecuteQueryRequest("from t in Application.Types select t", "", 1, 0, 50, true, 0);
                await SendAsync(socket, "ExecuteQuery", JsonSerializer.Serialize(query, AppJsonContext.Default.ExecuteQueryRequest), timeout.Token, "query-1");
                var reply = await ReceiveAsync(socket, "ExecuteQueryResponse", events, timeout.Token);
                Assert.Equal("query-1", reply.GetProperty("requestId").GetString());
                var result = JsonSerializer.Deserialize(reply.GetProperty("data").GetString(), AppJsonContext.Default.CCQueryResult);
                Assert.NotEmpty(result.Rows);

                // The client's name, key and reading of the reply (a JSON string) for a source file.
                await SendAsync(socket, "OpenSourceFileForNodeWithCallback", "{\"Node\":" + result.Rows[0].NodeProxy.Id + "}", timeout.Token);
                var file = await ReceiveAsync(socket, "OpenSourceFileForNodeWithCallbackResponse", events, timeout.Token);
                Assert.Equal(result.Rows[0].NodeProxy.FilePath, JsonSerializer.Deserialize(file.GetProperty("data").GetString(), AppJsonContext.Default.String));
            }
            finally
            {
                process.Kill(true);
                process.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        static Task SendAsync(ClientWebSocket socket, string command, string payload, CancellationToken token, string id = "1")
        {
            var message = new MessageRequest { type = "request", id = id, command = command, payload = payload };
            var bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message, AppJsonContext.Default.MessageRequest));
            return socket.SendAsync(bytes, WebSocketMessageType.Text, true, token);
        }

        /// <summary>Reads the frames up to the first notification named eventName; the names read go to events.</summary>
        static async Task<JsonElement> ReceiveAsync(ClientWebSocket socket, string eventName, List<string> events, CancellationToken token)
        {
            var buffer = new byte[8192];
            while (true)
            {
                using var frame = new MemoryStream();
                WebSocketReceiveResult received;
                do
                {
                    received = await socket.ReceiveAsync(buffer, token);
                    frame.Write(buffer, 0, received.Count);
                }
                while (!received.EndOfMessage);
                var root = JsonDocument.Parse(frame.ToArray()).RootElement;
                events.Add(root.GetProperty("event").GetString());
                if (events[^1] == eventName)
                    return root;
            }
        }
    }
}
