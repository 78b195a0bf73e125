using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using GalveNo.API.Query;
using GalveNo.GUI;
using GalveNo.GUI.Notifications;
using Xunit;

namespace XDepend.Tests
{
    // The browser client's proxy against the server (part 006) started as the README starts it:
    // the Java sample analysed and loaded over the WebSocket, a query sent through ExecuteQuery
    // comes back to its callback (by its request id) with the sample's types as rows.
    public class BrowserClientTests
    {
        [AvaloniaFact]
        public async Task ExecuteQueryHandsTheServersRowsToItsCallback()
        {
            using var process = ServerTests.StartServer(out int port, out string dir, out string project);
            try
            {
                // Init registers the query router; the screens' notifications are not needed here.
                var proxy = new BrowserPlatformProxy(new WebSocketsNotifications(null));
                proxy.Init(null, null);
                var connected = proxy.InitializeAsync($"ws://127.0.0.1:{port}/ws");
                Assert.Same(connected, await Task.WhenAny(connected, Task.Delay(TimeSpan.FromSeconds(60))));

                var analysed = new TaskCompletionSource<string>();
                var opened = new TaskCompletionSource<string>();
                proxy.RegisterNotificationHandler("AnalysisReadyResponse", (data, id) => analysed.TrySetResult(data));
                proxy.RegisterNotificationHandler("SessionOpened", (data, id) => opened.TrySetResult(data));
                proxy.AnalyzeProject(project, null, Path.Combine(dir, "out"), true);
                Assert.Same(analysed.Task, await Task.WhenAny(analysed.Task, Task.Delay(TimeSpan.FromMinutes(3))));
                _ = proxy.SendRequestAsync("load", project);
                Assert.Same(opened.Task, await Task.WhenAny(opened.Task, Task.Delay(TimeSpan.FromMinutes(1))));

                var rows = new TaskCompletionSource<CCQueryResult>();
                proxy.ExecuteQuery("from t in Application.Types select t", "", 1, 0, 50, true, GroupingMode.Default, result => rows.TrySetResult(result));
                Assert.Same(rows.Task, await Task.WhenAny(rows.Task, Task.Delay(TimeSpan.FromMinutes(1))));
                Assert.Contains(rows.Task.Result.Rows, row => row.NodeProxy.Name == "Circle");
            }
            finally
            {
                process.Kill(true);
            }
        }
    }
}
