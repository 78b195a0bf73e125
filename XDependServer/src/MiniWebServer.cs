/*
 * Hosts an ASP.NET Core server that listens on loopback only, serves a browser UI from a wwwroot
 * folder, and carries a JSON command protocol over the single WebSocket path /ws. Each text
 * message is read as a MessageRequest. Its command is looked up in the static _handlers table, and
 * the handler parses the nested payload JSON and calls the XDataProvider singleton. Query-type
 * calls get their answer through a callback, which sends it back through the shared static
 * notifications object. Messages from one socket are awaited one at a time in arrival order, but a
 * callback reply may come after later messages have been read. ModifyCity adds a per-socket
 * semaphore, so each connection has at most one city change in flight.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Avalonia.Threading;
using NDepend.Data.Providers;
using IxlaVel.Platform.HigherLevel;
using IxlaVel.Proxy;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Primitives;
using NDepend.UI.Top.KernelImpl;
using GalveNo.API; // Gives access to the AppJsonContext
using GalveNo.API.Graph;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using XDependServer;

public class MiniWebServer
{
    /// <summary>
    /// Holds the running host between StartAsync and StopAsync. It is null before the first start
    /// and after a stop, and StopAsync checks for that.
    /// </summary>
    private IHost _host;
    /// <summary>
    /// Shared by every handler and every connection, because all handlers are static. Each accepted
    /// socket is registered on it through InitWebSocket. Constructing another MiniWebServer
    /// replaces it, so handlers always use the most recently created instance.
    /// </summary>
    static XDataProviderNotifications notifications;

    public MiniWebServer()
    {
        // Both flags are set before InitCpp.Go and the provider's Init run, so any code reached
        // from those calls already sees them set.
        PlatformProxy.IsBrowser = true;
        Kernel.IsBrowser = true;
        InitCpp.Go();
        // The provider posts the analysis' progress and log lines to the Avalonia dispatcher. The
        // server runs no Avalonia application, so a background thread runs the queued jobs.
        new Thread(() => { while (true) { Dispatcher.UIThread.RunJobs(); Thread.Sleep(20); } }) { IsBackground = true }.Start();
        // Must exist before Init below, because the provider receives this exact instance; the /ws
        // middleware and every handler send through the same object.
        notifications = new ();
        // Hands the notifications sink to the provider. The callback takes licenseData, error and
        // language but has an empty body, so those values are discarded here.
        XDataProvider.GetInstance().Init(notifications,(licenseData, error, language) =>
        {
        });

    }

    public async Task StartAsync(int port = 5000)
    {
        // The UI folder is found relative to the executable rather than the working directory. For
        // example, a base directory of <root>/bin/ resolves to <root>/VSCode/wwwroot.
        string exeFolder = AppDomain.CurrentDomain.BaseDirectory;
        string relativePath = Path.Combine(exeFolder, "..", "VSCode", "wwwroot");
        // GetFullPath collapses the ".." segment, so the logged path and every
        // PhysicalFileProvider below use the normalised form.
        String contentRoot = Path.GetFullPath(relativePath);

        Console.WriteLine($"[Server Launch] Target Web UI ContentRoot resolved to:\n -> {contentRoot}");

        // A missing folder only prints a warning; startup is not stopped here.
        if (!Directory.Exists(contentRoot))
        {
            Console.WriteLine("[Server Critical Warning] The resolved directory DOES NOT exist!");
            Console.WriteLine("Please ensure your deployment layout matches or check the directory coordinates.");
        }

        // The pipeline order below matters. Static files are tried twice around a path-rewriting
        // step. WebSocket traffic on /ws is intercepted before routing, and only what is left
        // reaches the endpoints.
        _host = Host
            .CreateDefaultBuilder()
            .ConfigureWebHostDefaults(webBuilder =>
            {
                webBuilder.UseUrls($"http://127.0.0.1:{port}");
                webBuilder.ConfigureServices(services =>
                   {
                    // 1. Register CORS for local Angular testing
                    services.AddCors(options =>
                    {
                        // A credentialed CORS policy cannot use a wildcard origin, so the one
                        // allowed origin is named explicitly. Requests from any other web origin
                        // get no CORS headers.
                        options.AddDefaultPolicy(policy =>
                            policy.WithOrigins("http://localhost:7170")
                                  .AllowAnyHeader()
                                  .AllowAnyMethod()
                                  .AllowCredentials());
                    });
                    // Registers the services that UseRouting and UseEndpoints need later in
                    // Configure.
                    services.AddRouting();
                })
                .Configure(app =>
                {
                    // Apply CORS policy globally
                    app.UseCors();

                    // Configure custom MIME type registry mapping binary extensions
                    var provider = new FileExtensionContentTypeProvider();
                    // These entries set content types for the extensions the UI downloads. Static
                    // files are served only for extensions the provider can type, so an extension
                    // missing from this table would not be served.
                    provider.Mappings[".dat"] = "application/octet-stream";
                    provider.Mappings[".dll"] = "application/octet-stream";
                    provider.Mappings[".wasm"] = "application/wasm";
                    provider.Mappings[".pdb"] = "application/octet-stream";
                    provider.Mappings[".gz"] = "application/x-gzip";

                    // Must run before UseStaticFiles because it only rewrites the path. A request
                    // for "/" becomes a request for a default document inside contentRoot, which
                    // the static file pass then serves.
                    app.UseDefaultFiles(new DefaultFilesOptions
                    {
                        FileProvider = new PhysicalFileProvider(contentRoot)
                    });

                    // First pass: serves any file that exists under the requested name and lets
                    // misses fall through to the rewrite step below. Its OnPrepareResponse also
                    // fixes headers when a client asks for a .gz name directly.
                    app.UseStaticFiles(new StaticFileOptions
                    {
                        FileProvider = new PhysicalFileProvider(contentRoot),
                        RequestPath = "",
                        ContentTypeProvider = provider,
                        OnPrepareResponse = ctx =>
                        {
                            // Safely check if path is null to fix compiler warnings
                            string path = ctx.Context.Request.Path.Value ?? "";

                            // A plain .wasm file gets application/wasm explicitly, so the response
                            // type does not depend on the provider's table alone.
                            if (path.EndsWith(".wasm", StringComparison.OrdinalIgnoreCase))
                            {
                                ctx.Context.Response.ContentType = "application/wasm";
                            }
                            else if (path.EndsWith(".wasm.gz", StringComparison.OrdinalIgnoreCase))
                            {
                                // A name ending in ".wasm.gz" fails the ".wasm" test above, so it
                                // reaches this branch. The response is typed as the inner wasm
                                // content, and the gzip encoding header makes the browser
                                // decompress it.
                                ctx.Context.Response.ContentType = "application/wasm";
                                ctx.Context.Response.Headers["Content-Encoding"] = "gzip";
                            }
                            else if (path.EndsWith(".js.gz", StringComparison.OrdinalIgnoreCase))
                            {
                                // Same idea for compressed scripts: the response is typed as
                                // JavaScript and marked gzip, so the browser runs the decompressed
                                // script.
                                ctx.Context.Response.ContentType = "application/javascript; charset=utf-8";
                                ctx.Context.Response.Headers["Content-Encoding"] = "gzip";
                            }
                        }
                    });
                    // Runs only for requests the first static pass did not satisfy. Example: a
                    // request for /app/x.wasm where only x.wasm.gz exists on disk misses the first
                    // pass, is rewritten here to /app/x.wasm.gz, and is then served by the second
                    // pass with gzip headers. The browser still sees its original URL.
                    app.Use(async (context, next) =>
                    {
                        // A null path is treated as empty, which matches neither suffix and passes
                        // through unchanged.
                        var path = context.Request.Path.Value ?? "";

                        if (path.EndsWith(".wasm", StringComparison.OrdinalIgnoreCase) ||
                            path.EndsWith(".js", StringComparison.OrdinalIgnoreCase))
                        {
                            // Maps the URL path onto the disk. For example, "/_framework/a.js"
                            // becomes contentRoot plus "_framework" and "a.js" joined with the
                            // platform separator.
                            var physicalPath = Path.Combine(
                                contentRoot,
                                path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar)
                            );

                            // The rewrite happens only when the plain file is missing and its .gz
                            // sibling exists. If neither exists, the request continues unchanged
                            // to the later middleware.
                            if (!File.Exists(physicalPath) && File.Exists(physicalPath + ".gz"))
                            {
                                // Changing Request.Path affects only the middleware that runs
                                // after this one, which is why the second static file pass below
                                // is needed to pick up the .gz name.
                                context.Request.Path = path + ".gz";
                            }
                        }

                        // Every request continues down the pipeline, rewritten or not.
                        await next();
                    });

                    // Second pass: serves the rewritten .gz paths. It repeats the first pass's
                    // options, so unrewritten misses behave the same here.
                    app.UseStaticFiles(new StaticFileOptions
                    {
                        FileProvider = new PhysicalFileProvider(contentRoot),
                        RequestPath = "",
                        ContentTypeProvider = provider,
                        OnPrepareResponse = ctx =>
                        {
                            var path = ctx.Context.Request.Path.Value ?? "";

                            // The rewritten path now ends in .gz, so these branches give the
                            // compressed body the inner content type and the gzip encoding the
                            // browser needs to decode it.
                            if (path.EndsWith(".wasm.gz", StringComparison.OrdinalIgnoreCase))
                            {
                                ctx.Context.Response.ContentType = "application/wasm";
                                ctx.Context.Response.Headers["Content-Encoding"] = "gzip";
                            }
                            else if (path.EndsWith(".js.gz", StringComparison.OrdinalIgnoreCase))
                            {
                                ctx.Context.Response.ContentType = "application/javascript; charset=utf-8";
                                ctx.Context.Response.Headers["Content-Encoding"] = "gzip";
                            }
                        }
                    });
                    // 2. Launch the native .NET WebSocket pipeline
                    app.UseWebSockets();

                    // Handles /ws itself and never calls next for that path, so the routing and
                    // endpoints below never see WebSocket traffic.
                    app.Use(async (context, next) =>
                    {
                        // 1. Separate WebSocket traffic
                        if (context.Request.Path == "/ws")
                        {
                            // The Origin check applies only to upgrade requests. A refused upgrade
                            // gets 403 and no socket is accepted; plain requests to /ws skip this
                            // check and fall to the 400 branch.
                            if (context.WebSockets.IsWebSocketRequest && !IsAllowedWebSocketOrigin(context))
                            {
                                context.Response.StatusCode = StatusCodes.Status403Forbidden;
                            }
                            else if (context.WebSockets.IsWebSocketRequest)
                            {
                                // The HTTP request stays open for the whole life of the socket.
                                // This middleware returns only when HandleWebSocketAsync ends, and
                                // the using then disposes the socket.
                                using var webSocket = await context.WebSockets.AcceptWebSocketAsync();
                                // Registered before the receive loop starts, so notifications
                                // already holds this socket when the first handler runs.
                                // GraphCalculated and SendCompletionItemsResolved take no socket
                                // argument and rely on this registration.
                                notifications.InitWebSocket(webSocket);
                                await HandleWebSocketAsync(webSocket);
                            }
                            else
                            {
                                // A non-upgrade request to /ws gets 400 Bad Request and no body.
                                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                            }
                        }
                        else
                        {
                            // Pass along to MapGet endpoints and static file routes
                            await next();
                        }
                    });
                    // Placed after the /ws middleware, so only non-WebSocket paths that no static
                    // file served reach endpoint matching.
                    app.UseRouting();

                    app.UseEndpoints(endpoints =>
                    {
                        // A fixed plain-text reply, usable to check that the HTTP side is up.
                        endpoints.MapGet("/hello", async context =>
                        {
                            await context.Response.WriteAsync("Hello from endpoint!");
                        });
                        // Tells a page where to open its socket. The URL is built from the same
                        // port the host listens on, so the two always agree.
                        endpoints.MapGet("/config", async context =>
                        {
                            // Program.ProjectPath is read at request time, so a change made to it
                            // after startup shows up in later /config replies.
                            var serverConfig = new
                            {
                                webSocketUrl = $"ws://127.0.0.1:{port}/ws",
                                projectPath = Program.ProjectPath
                            };

                            context.Response.ContentType = "application/json";
                            await context.Response.WriteAsJsonAsync(serverConfig);
                        });
                    });

                });
            })
            .Build();

        // Returns once the host is listening. It does not wait for shutdown, so the caller must
        // keep the process alive and later call StopAsync.
        await _host.StartAsync();
        Console.WriteLine($"✅ Web server running at http://localhost:{port}");
    }

    /// <summary>
    /// The payload is used as-is as the project path: it is not parsed as JSON and not
    /// percent-decoded, unlike most other handlers. Nothing is sent back from here; any outcome
    /// reaches the client only through notifications.
    /// </summary>
    static async Task HandleLoadAsync(MessageRequest message, WebSocket socket)
    {
        var filepath = message.payload;
        XDataProvider.GetInstance().LoadProject(filepath);
    }

    /// <summary>
    /// Reads the integer importedIssue from the payload. The reply arrives through the callback,
    /// tagged with the event name "GetSourceFileForImportedIssueResponse". A bad payload is logged
    /// here and not rethrown, so the client gets no reply for it.
    /// </summary>
    static async Task HandleGetSourceFileForImportedIssueAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int importedIssue = doc.RootElement.GetProperty("importedIssue").GetInt32();

            XDataProvider.GetInstance().GetSourceFileForImportedIssue(importedIssue, (sourceInfo) =>
            {
                notifications.SendSourceFileResolved(socket, "GetSourceFileForImportedIssueResponse", sourceInfo);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error in HandleGetSourceFileForImportedIssueAsync: " + ex.Message);
        }
        await Task.CompletedTask;
    }
    /// <summary>
    /// Same shape as the imported-issue lookup, but the payload property is "Issue" with a capital
    /// I. Property names are matched exactly, so "issue" would throw, be logged, and get no reply.
    /// </summary>
    static async Task HandleGetSourceFileForIssueAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int issue = doc.RootElement.GetProperty("Issue").GetInt32();

            XDataProvider.GetInstance().GetSourceFileForIssue(issue, (sourceInfo) =>
            {
                notifications.SendSourceFileResolved(socket, "GetSourceFileForIssueResponse", sourceInfo);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error in HandleGetSourceFileForIssueAsync: " + ex.Message);
        }
        await Task.CompletedTask;
    }
    /// <summary>
    /// Same pattern again, keyed on the "Node" property, with the reply tagged
    /// "GetSourceFileForNodeResponse".
    /// </summary>
    static async Task HandleGetSourceFileForNodeAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int nodeId = doc.RootElement.GetProperty("Node").GetInt32();

            XDataProvider.GetInstance().GetSourceFileForNode(nodeId, (sourceInfo) =>
            {
                notifications.SendSourceFileResolved(socket, "GetSourceFileForNodeResponse", sourceInfo);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error in HandleGetSourceFileForNodeAsync: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    
    /// <summary>
    /// Deserialises a SaveProjectParams with the source-generated context. A payload of JSON null
    /// yields null and nothing is saved. Errors go to standard error rather than standard output,
    /// unlike the other handlers.
    /// </summary>
    static async Task HandleSaveProjectAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            string payloadJson = message.payload;
            var args = JsonSerializer.Deserialize<SaveProjectParams>(payloadJson, AppJsonContext.Default.SaveProjectParams);

            if (args != null)
            {
                XDataProvider.GetInstance().SaveProject(args.Path, args.Content);
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"[Server Router Error] SaveProject command failed execution: {ex.Message}");
        }
        await Task.CompletedTask;
    }
    /// <summary>
    /// Public, unlike the other handlers, but wired the same way through _handlers. It has no local
    /// try, so malformed JSON reaches the receive loop's JsonException catch and is logged there.
    /// </summary>
    public static async Task HandleGetPromptMessageAsync(MessageRequest message, WebSocket socket)
    {
        var request = JsonSerializer.Deserialize<GetPromptMessageRequest>(message.payload, AppJsonContext.Default.GetPromptMessageRequest);

        if (request != null)
        {
            // All six request fields go to the provider unchanged. The reply is a single string,
            // serialised with the String type info and tagged "GetPromptMessageResponse".
            var extraContext = request.extraContext;
            XDataProvider.GetInstance().GetPromptMessage(
             request.nodeId,
             request.promptConfig,
             request.promptContext,
             request.tag,
             extraContext,
             request.line,
             (promptResult) =>
             {
                 notifications.SendContextResponse(socket, "GetPromptMessageResponse", promptResult, AppJsonContext.Default.String);
             });
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Never reached through the socket, because the receive loop drops every "ping" command before
    /// the table lookup. It would do nothing even if called.
    /// </summary>
    static async Task HandlePingAsync(MessageRequest message, WebSocket socket)
    {
        await Task.CompletedTask;
    }


    /// <summary>
    /// Needs no payload. The reply is the CodeTreeData the provider passes to the callback.
    /// </summary>
    static async Task HandleGetCodeTreeInitialDataAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().GetCodeTreeInitialData((data) =>
        {
            notifications.SendContextResponse(socket, "GetCodeTreeInitialDataResponse", data, AppJsonContext.Default.CodeTreeData);
        });
        await Task.CompletedTask;
    }



    /// <summary>
    /// The payload property is "nodeBase", not "nodeId" as in most node handlers. A missing or
    /// non-integer value is logged and gets no reply.
    /// </summary>
    static async Task HandleGetMetricsAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int nodeBaseId = doc.RootElement.GetProperty("nodeBase").GetInt32();

            XDataProvider.GetInstance().GetMetrics(nodeBaseId, (metricData) =>
            {
                notifications.SendContextResponse(socket, "GetMetricsResponse", metricData, AppJsonContext.Default.CCMetricData);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetMetrics item context: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// The provider's three callback values are packed into one MetricsDataResult, so the client
    /// receives them in a single message.
    /// </summary>
    static async Task HandleGetMetricsDataAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            XDataProvider.GetInstance().GetMetricsData((metricsList, trend1, trend2) =>
            {
                var resultPayload = new MetricsDataResult
                {
                    MetricsList = metricsList,
                    FirstOptionalTrend = trend1,
                    SecondOptionalTrend = trend2
                };
                notifications.SendContextResponse(socket, "GetMetricsDataResponse", resultPayload, AppJsonContext.Default.MetricsDataResult);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error extracting structural compilation metrics data: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Needs no payload. The baseline list from the callback is sent as a ListBaselineInfo.
    /// </summary>
    static async Task HandleGetItemsToCompareWithAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().GetItemsToCompareWith((baselines) =>
        {
            notifications.SendContextResponse(socket, "GetItemsToCompareWithResponse", baselines, AppJsonContext.Default.ListBaselineInfo);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The source text is sent with SendStringResponse rather than a typed serialiser. A missing
    /// "nodeId" is logged here and gets no reply.
    /// </summary>
    static async Task HandleGetSourceContentAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int nodeId = doc.RootElement.GetProperty("nodeId").GetInt32();

            XDataProvider.GetInstance().GetSourceContent(nodeId, (rawSourceCode) =>
            {
                notifications.SendStringResponse(socket, "GetSourceContentResponse", rawSourceCode);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetSourceContent item context: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Needs no payload. The provider's gates map is sent as a QualityGatesDescMap; a synchronous
    /// failure inside the call is logged.
    /// </summary>
    static async Task HandleGetAllQualityGatesDescAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            XDataProvider.GetInstance().GetAllQualityGatesDesc((gatesMap) =>
            {
                notifications.SendContextResponse(socket, "GetAllQualityGatesDescResponse", gatesMap, AppJsonContext.Default.QualityGatesDescMap);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error extracting compliance quality gates dictionary lookup: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// The file path is taken as sent, without percent-decoding. A missing "filepath" property
    /// throws, and the receive loop logs the exception. A JSON null value becomes an empty string.
    /// </summary>
    static async Task HandleGetSolutionConfigurationsAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string filepath = doc.RootElement.GetProperty("filepath").GetString() ?? string.Empty;

        XDataProvider.GetInstance().GetSolutionConfigurations(filepath, (configs, platforms, defaultConfig) =>
        {
            // The three callback values are combined into one SolutionConfigResult so the client
            // gets them in one reply.
            var resultPayload = new SolutionConfigResult
            {
                Configurations = configs,
                Platforms = platforms,
                DefaultConfig = defaultConfig
            };
            notifications.SendContextResponse(socket, "GetSolutionConfigurationsResponse", resultPayload, AppJsonContext.Default.SolutionConfigResult);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads the "nodes" array as a list of integers; JSON null becomes an empty list. Nothing is
    /// sent back from here. The failure log reuses the GetNodesPaths wording.
    /// </summary>
    static async Task ExportNodesOnMatrixAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            var nodesArray = doc.RootElement.GetProperty("nodes");
            var nodes = JsonSerializer.Deserialize(nodesArray.GetRawText(), AppJsonContext.Default.ListInt32) ?? new();
            XDataProvider.GetInstance().ExportNodesOnMatrix(nodes);
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetNodesPaths batch extraction request: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// The "nodes" property is re-serialised to raw text and deserialised as integers, so an array
    /// like [3, 7] becomes a two-item list and null becomes an empty list. The reply maps nodes to
    /// paths.
    /// </summary>
    static async Task HandleGetNodesPathsAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);

            // 1. Safely pull back the embedded array of code element IDs sent by the browser
            var nodesArray = doc.RootElement.GetProperty("nodes");

            // 2. Use your native AppJsonContext source-generated serializer method frame
            var nodes = JsonSerializer.Deserialize(nodesArray.GetRawText(), AppJsonContext.Default.ListInt32) ?? new();

            // 3. Pipe down to the native engine provider block
            XDataProvider.GetInstance().GetNodesPaths(nodes, (pathsMap) =>
            {
                // 4. Return the paths dictionary back down the pipe
                notifications.SendContextResponse(socket, "GetNodesPathsResponse", pathsMap, AppJsonContext.Default.NodePathsMap);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetNodesPaths batch extraction request: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// The provider returns the data directly instead of through a callback, so the reply is sent
    /// before this handler returns.
    /// </summary>
    static async Task HandleGetAnalyisDataAsync(MessageRequest message, WebSocket socket)
    {
        var analysisData = XDataProvider.GetInstance().GetAnalysisData();
        notifications.SendContextResponse(socket, "GetAnalysisDataResponse", analysisData, AppJsonContext.Default.AnalysisData);
        await Task.CompletedTask;
    }


    /// <summary>
    /// Also synchronous: the list of analyses is fetched and sent in the same call.
    /// </summary>
    static async Task HandleGetAllProjectAnalysisAsync(MessageRequest message, WebSocket socket)
    {
        var projectAnalyses = XDataProvider.GetInstance().GetAllProjectAnalysis();
        notifications.SendContextResponse(socket, "GetAllProjectAnalysisResponse", projectAnalyses, AppJsonContext.Default.ListCCAnalysis);
        await Task.CompletedTask;
    }

    
    /// <summary>
    /// Each of the four strings is percent-decoded, so "a%20b" becomes "a b". JSON null becomes an
    /// empty string before decoding. No reply is sent from here.
    /// </summary>
    static async Task HandleCompareAnalysesAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;
        string fProj = Uri.UnescapeDataString(root.GetProperty("firstproject").GetString() ?? string.Empty);
        string fAna = Uri.UnescapeDataString(root.GetProperty("firstanalysis").GetString() ?? string.Empty);
        string sProj = Uri.UnescapeDataString(root.GetProperty("secondproject").GetString() ?? string.Empty);
        string sAna = Uri.UnescapeDataString(root.GetProperty("secondanalysis").GetString() ?? string.Empty);

        XDataProvider.GetInstance().CompareAnalyses(fProj, fAna, sProj, sAna);
        await Task.CompletedTask;
    }

    /// <summary>
    /// The path is percent-decoded before use. Any outcome reaches the client only through
    /// notifications.
    /// </summary>
    static async Task HandleLoadSpecificAnalysisAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string path = Uri.UnescapeDataString(doc.RootElement.GetProperty("analysisPath").GetString() ?? string.Empty);

        // Trigger the execution pipeline without needing a response callback
        XDataProvider.GetInstance().LoadSpecificAnalysis(path);

        await Task.CompletedTask;
    }


    /// <summary>
    /// Needs no payload. The log entries from the callback are sent as a ListCLogEntry.
    /// </summary>
    static async Task HandleGetLogsAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().GetLogs((logEntries) =>
        {
            notifications.SendContextResponse(socket, "GetLogsResponse", logEntries, AppJsonContext.Default.ListCLogEntry);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The path is percent-decoded. The callback's names and selected analysis are combined into
    /// one AllAnalysisResult.
    /// </summary>
    static async Task HandleGetAllAnalysisAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string path = Uri.UnescapeDataString(doc.RootElement.GetProperty("path").GetString() ?? string.Empty);

        XDataProvider.GetInstance().GetAllAnalysis(path, (analysisNames, selected) =>
        {
            var resultPayload = new AllAnalysisResult
            {
                AnalysisNames = analysisNames,
                SelectedAnalysis = selected
            };
            notifications.SendContextResponse(socket, "GetAllAnalysisResponse", resultPayload, AppJsonContext.Default.AllAnalysisResult);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The two paths are used without percent-decoding. "isFullAnalysis" must be a JSON boolean, so
    /// a string "true" throws and is logged. "sonarConfig" is deserialised from its raw JSON text.
    /// </summary>
    static async Task HandleAnalyzeProjectAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            var root = doc.RootElement;

            string rawProjectPath = root.GetProperty("projectPath").GetString() ?? string.Empty;
            string projectPath = rawProjectPath;

            string rawOutFolder = root.GetProperty("outputFolder").GetString() ?? string.Empty;
            string outFolder = rawOutFolder;

            bool isFull = root.GetProperty("isFullAnalysis").GetBoolean();
            var sonarConfig = JsonSerializer.Deserialize(root.GetProperty("sonarConfig").GetRawText(), AppJsonContext.Default.SonarQubeConfig);

            // Dispatch to native engine runtime pipeline
            XDataProvider.GetInstance().AnalyzeProject(projectPath, sonarConfig, outFolder, isFull);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error parsing or running project analysis: " + ex.Message);
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Deserialises an AnalyzeConsoleRequest and passes its args to the provider. The exit code
    /// comes back through the callback and is sent as an integer reply.
    /// </summary>
    static async Task HandleAnalyzeProjectFromConsoleAsync(MessageRequest message, WebSocket socket)
    {
        var request = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.AnalyzeConsoleRequest);
        XDataProvider.GetInstance().AnalyzeProjectFromConsole(request.args, (exitCode) =>
        {
            notifications.SendIntResponse(socket, "AnalyzeProjectFromConsoleResponse", exitCode);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Needs no payload and sends no reply.
    /// </summary>
    static async Task HandleAbortAnalysisAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().AbortAnalysis();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads the integer "issueId". The callback's node proxy, line number and description are
    /// packed into one IssueDataResult.
    /// </summary>
    static async Task HandleGetIssueDataAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int issueId = doc.RootElement.GetProperty("issueId").GetInt32();

        XDataProvider.GetInstance().GetIssueData(issueId, (proxy, line, desc) =>
        {
            var resultPayload = new IssueDataResult
            {
                NodeProxy = proxy,
                LineNumber = line,
                Description = desc
            };
            notifications.SendContextResponse(socket, "GetIssueDataResponse", resultPayload, AppJsonContext.Default.IssueDataResult);
        });
        await Task.CompletedTask;
    }

    

    /// <summary>
    /// Registered under "OpenSourceFileForNodeWithCallback". The reply event name adds
    /// "WithCallback", so it differs from this handler's own name.
    /// </summary>
    static async Task HandleOpenSourceFileForNodeAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int node = doc.RootElement.GetProperty("Node").GetInt32();

        XDataProvider.GetInstance().OpenSourceFileForNode(node, (sourcePath) =>
        {
            notifications.SendStringResponse(socket, "OpenSourceFileForNodeWithCallbackResponse", sourcePath);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads the "Node" integer and sends no reply from here.
    /// </summary>
    static async Task HandleReviewSourceFileForNodeAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int node = doc.RootElement.GetProperty("Node").GetInt32();
        XDataProvider.GetInstance().ReviewSourceFileForNode(node);
        await Task.CompletedTask;
    }

    /// <summary>
    /// The key is passed unchanged. JSON null becomes an empty string, which is still sent to the
    /// provider.
    /// </summary>
    static async Task HandleActivateLicenseKeyAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string licenseKey = doc.RootElement.GetProperty("LicenseKey").GetString() ?? string.Empty;

        XDataProvider.GetInstance().ActivateLicenseKey(licenseKey, (validationMessage, licenseData) =>
        {
            // The client reads the reply by reflection, as its LicenseActivationWrapper.
            var reply = new { ValidationMessage = validationMessage, LicenseStatus = licenseData };
            // The reply object is serialised to text first and placed in the data field. The outer
            // notification therefore carries it as a string, with the event name
            // "ActivateLicenseKeyResponse". The send task is discarded, so send errors are not
            // observed here.
            _ = notifications.SendNotificationAsync(socket, new RequestNotification { type = "notification", @event = "ActivateLicenseKeyResponse", data = JsonSerializer.Serialize(reply) });
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Needs no payload and sends no reply.
    /// </summary>
    static async Task HandleRecycleAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().Recycle();
        await Task.CompletedTask;
    }

    /// <summary>
    /// The pipe name is percent-decoded before it is handed to the provider.
    /// </summary>
    static async Task HandleInitNamedPipeAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string pipe = Uri.UnescapeDataString(doc.RootElement.GetProperty("pipe").GetString() ?? string.Empty);
        XDataProvider.GetInstance().InitNamedPipe(pipe);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Both enum fields are parsed by name with Enum.Parse, which throws on an unknown name.
    /// Because there is no local try, the receive loop logs the failure and the client gets no
    /// reply.
    /// </summary>
    static async Task HandleExportQueryWithScopeAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        XDataProvider.GetInstance().ExportQuery(
            root.GetProperty("Query").GetString(),
            Enum.Parse<ExportToWhat>(root.GetProperty("ExportToWhat").GetString()),
            root.GetProperty("Scope").GetString(),
            Enum.Parse<GroupingMode>(root.GetProperty("GroupingMode").GetString()),
            (queryResult) =>
            {
                notifications.SendContextResponse(socket, "ExportQueryWithScopeResponse", queryResult, AppJsonContext.Default.CCQueryResult);
            });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "SonarQubeConfig" from its raw JSON text. The reply follows the same string-in-data
    /// pattern as license activation, under the event "GetSonarQubeRulesResponse".
    /// </summary>
    static async Task HandleGetSonarQubeRulesAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var config = JsonSerializer.Deserialize(doc.RootElement.GetProperty("SonarQubeConfig").GetRawText(), AppJsonContext.Default.SonarQubeConfig);

        XDataProvider.GetInstance().GetSonarQubeRules(config, (rulesJson, errorMessage) =>
        {
            // The client reads the reply by reflection, as its SonarQubeRulesWrapper.
            var reply = new { RulesJson = rulesJson, ErrorMessage = errorMessage };
            _ = notifications.SendNotificationAsync(socket, new RequestNotification { type = "notification", @event = "GetSonarQubeRulesResponse", data = JsonSerializer.Serialize(reply) });
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Synchronous like GetAnalysisData: the dashboard data is fetched and sent within this call.
    /// </summary>
    static async Task HandleGetDashboardDataAsync(MessageRequest message, WebSocket socket)
    {
        var dashboardData = XDataProvider.GetInstance().GetDashboardData();
        notifications.SendContextResponse(socket, "GetDashboardDataResponse", dashboardData, AppJsonContext.Default.DashboardData);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Uses the capitalised "ImportedIssue" property, whereas GetSourceFileForImportedIssue reads
    /// "importedIssue". Each handler expects its own exact casing.
    /// </summary>
    static async Task HandleOpenSourceFileForImportedIssueAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int importedIssue = doc.RootElement.GetProperty("ImportedIssue").GetInt32();

        XDataProvider.GetInstance().OpenSourceFileForImportedIssue(importedIssue, (sourcePath) =>
        {
            notifications.SendStringResponse(socket, "OpenSourceFileForImportedIssueResponse", sourcePath);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Registered under "OpenSourceFileForIssueWithCallback", and it replies with the same suffixed
    /// event name.
    /// </summary>
    static async Task HandleOpenSourceFileForIssueAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int issue = doc.RootElement.GetProperty("Issue").GetInt32();

        XDataProvider.GetInstance().OpenSourceFileForIssue(issue, (sourcePath) =>
        {
            notifications.SendStringResponse(socket, "OpenSourceFileForIssueWithCallbackResponse", sourcePath);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "nodeId". The reply is typed as an ExtendedNodeBase.
    /// </summary>
    static async Task HandleGetExtendedNodeBaseAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int nodeId = doc.RootElement.GetProperty("nodeId").GetInt32();

        XDataProvider.GetInstance().GetExtendedNodeBase(nodeId, (extendedData) =>
        {
            notifications.SendContextResponse(socket, "GetExtendedNodeBaseResponse", extendedData, AppJsonContext.Default.ExtendedNodeBase);
        });
        await Task.CompletedTask;
    }

    

    /// <summary>
    /// Answers with CodeTreeData, the same type as the initial tree, so one node's children are
    /// sent in the same shape as the tree itself.
    /// </summary>
    static async Task HandleGetNamespaceChildrenAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int nodeId = doc.RootElement.GetProperty("nodeId").GetInt32();

        XDataProvider.GetInstance().GetNamespaceChildren(nodeId, (data) =>
        {
            notifications.SendContextResponse(socket, "GetNamespaceChildrenResponse", data, AppJsonContext.Default.CodeTreeData);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "nodeId". The reply is typed as CodeInsightData.
    /// </summary>
    static async Task HandleGetCodeInsightDataAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int nodeId = doc.RootElement.GetProperty("nodeId").GetInt32();

        XDataProvider.GetInstance().GetCodeInsightData(nodeId, (data) =>
        {
            notifications.SendContextResponse(socket, "GetCodeInsightDataResponse", data, AppJsonContext.Default.CodeInsightData);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "nodeId". The reply is a NodeBaseProxy.
    /// </summary>
    static async Task HandleGetParentNamespaceAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int nodeId = doc.RootElement.GetProperty("nodeId").GetInt32();

        XDataProvider.GetInstance().GetParentNamespace(nodeId, (proxyNode) =>
        {
            notifications.SendContextResponse(socket, "GetParentNamespaceResponse", proxyNode, AppJsonContext.Default.NodeBaseProxy);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "nodeId". The reply is a SourceFileDTO.
    /// </summary>
    static async Task HandleGetSourceFileDataAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int nodeId = doc.RootElement.GetProperty("nodeId").GetInt32();

        XDataProvider.GetInstance().GetSourceFileData(nodeId, (sourceDto) =>
        {
            notifications.SendContextResponse(socket, "GetSourceFileDataResponse", sourceDto, AppJsonContext.Default.SourceFileDTO);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "nodeId". The reply is a ComponentConnectedMap.
    /// </summary>
    static async Task HandleCalculateConnectedComponentsAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int nodeId = doc.RootElement.GetProperty("nodeId").GetInt32();

        XDataProvider.GetInstance().CalculateConnectedComponents(nodeId, (componentMap) =>
        {
            notifications.SendContextResponse(socket, "CalculateConnectedComponentsResponse", componentMap, AppJsonContext.Default.ComponentConnectedMap);
        });
        await Task.CompletedTask;
    }


    
    /// <summary>
    /// The "message" property is deserialised into an AIMessage. The provider's answer is sent as
    /// an AIResponse tagged "ExecuteChatActionResponse".
    /// </summary>
    static async Task HandleExecuteChatActionAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var aiMessage = JsonSerializer.Deserialize(doc.RootElement.GetProperty("message").GetRawText(), AppJsonContext.Default.AIMessage);

        XDataProvider.GetInstance().ExecuteChatAction(aiMessage!, (aiResponse) =>
        {
            notifications.SendContextResponse(socket, "ExecuteChatActionResponse", aiResponse, AppJsonContext.Default.AIResponse);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads the integer "chatId". The reply is a BrinoVelChat.
    /// </summary>
    static async Task HandleLoadChatAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int chatId = doc.RootElement.GetProperty("chatId").GetInt32();

        XDataProvider.GetInstance().LoadChat(chatId, (aiChat) =>
        {
            notifications.SendContextResponse(socket, "LoadChatResponse", aiChat, AppJsonContext.Default.BrinoVelChat);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// actionKind is parsed by name with Enum.Parse, so an unknown name throws and the receive loop
    /// logs it. No reply is sent from here.
    /// </summary>
    static async Task HandleAddChatMessageAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        int chatId = root.GetProperty("chatId").GetInt32();
        int nodeId = root.GetProperty("nodeId").GetInt32();
        var actionKind = Enum.Parse<BrinoVel.Model.Tokens.Links.ActionKind>(root.GetProperty("actionKind").GetString());

        XDataProvider.GetInstance().AddChatMessage(chatId, nodeId, actionKind);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Needs no payload. The chat list is sent as a ListBrinoVelChat.
    /// </summary>
    static async Task HandleLoadChatsAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().LoadChats((chatsList) =>
        {
            notifications.SendContextResponse(socket, "LoadChatsResponse", chatsList, AppJsonContext.Default.ListBrinoVelChat);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The name is percent-decoded before the chat is created. The new chat comes back through the
    /// callback.
    /// </summary>
    static async Task HandleAddNewChatAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string name = Uri.UnescapeDataString(doc.RootElement.GetProperty("name").GetString() ?? string.Empty);

        XDataProvider.GetInstance().AddNewChat(name, (newChat) =>
        {
            notifications.SendContextResponse(socket, "AddNewChatResponse", newChat, AppJsonContext.Default.BrinoVelChat);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The query text is percent-decoded, so a query containing "%3F" arrives at the provider as
    /// "?".
    /// </summary>
    static async Task HandleTreatQueryAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        int chatId = root.GetProperty("chatId").GetInt32();
        string gptquery = Uri.UnescapeDataString(root.GetProperty("gptquery").GetString() ?? string.Empty);

        XDataProvider.GetInstance().TreatQuery(chatId, gptquery, (aiResponse) =>
        {
            notifications.SendContextResponse(socket, "TreatQueryResponse", aiResponse, AppJsonContext.Default.AIResponse);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Same as TreatQuery but without a chatId, and the reply is tagged
    /// "TreatQueryForCityResponse".
    /// </summary>
    static async Task HandleTreatQueryForCityAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string gptquery = Uri.UnescapeDataString(doc.RootElement.GetProperty("gptquery").GetString() ?? string.Empty);

        XDataProvider.GetInstance().TreatQueryForCity(gptquery, (aiResponse) =>
        {
            notifications.SendContextResponse(socket, "TreatQueryForCityResponse", aiResponse, AppJsonContext.Default.AIResponse);
        });
        await Task.CompletedTask;
    }

    
    /// <summary>
    /// Needs no payload. The new treemap id is sent back as a plain integer reply.
    /// </summary>
    static async Task HandleCreateTreemapAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().CreateTreemap((treemapId) =>
        {
            // We can simply pass the raw integer value back directly!
            notifications.SendIntResponse(socket, "CreateTreemapResponse", treemapId);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The scope is percent-decoded. The reply goes through a dedicated send method rather than the
    /// generic typed response.
    /// </summary>
    static async Task HandleGetQualityInsightsAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = System.Text.Json.JsonDocument.Parse(message.payload);
            string scope = Uri.UnescapeDataString(doc.RootElement.GetProperty("scope").GetString() ?? string.Empty);

            XDataProvider.GetInstance().GetQualityInsights(scope, (insightsData) =>
            {
                // Dispatch back down the pipe using our custom event matching the VS Code plugin contract
                notifications.SendQualityInsightsResolved(socket, insightsData);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetQualityInsights scope boundary: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "codeEntity". The callback's three values are sent together in one dependencies reply.
    /// </summary>
    static async Task HandleGetNodeDependenciesAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int codeEntity = doc.RootElement.GetProperty("codeEntity").GetInt32();

        XDataProvider.GetInstance().GetNodeDependencies(codeEntity, (callers, callees, map) =>
        {
            notifications.SendNodeDependenciesResolved(socket, callers, callees, map);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads "codeEntity" and forwards the provider's single result object unchanged.
    /// </summary>
    static async Task HandleGetFullNodeDependenciesAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int codeEntity = doc.RootElement.GetProperty("codeEntity").GetInt32();

        XDataProvider.GetInstance().GetFullNodeDependencies(codeEntity, (result) =>
        {
            notifications.SendFullNodeDependenciesResolved(socket, result);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Registered as "GetAllDependenciesPaths" but calls GetAllPaths. The reply is a flat list of
    /// integer node ids.
    /// </summary>
    static async Task HandleGetAllDependenciesPathsAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        int startNode = root.GetProperty("startNode").GetInt32();
        int endNode = root.GetProperty("endNode").GetInt32();

        XDataProvider.GetInstance().GetAllPaths(startNode, endNode, (pathNodes) =>
        {
            notifications.SendIntListResponse(socket, "GetAllDependenciesPathsResponse", pathNodes);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The "entries" array becomes a list of integers, or an empty list when it is null. The
    /// resolved ids come back as an integer list.
    /// </summary>
    static async Task HandleGetImpliedChildrenDependenciesAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var entries = JsonSerializer.Deserialize(doc.RootElement.GetProperty("entries").GetRawText(), AppJsonContext.Default.ListInt32) ?? new();

        XDataProvider.GetInstance().GetImpliedChildrenDependencies(entries, (resolvedIds) =>
        {
            notifications.SendIntListResponse(socket, "GetImpliedChildrenDependenciesResponse", resolvedIds);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Same payload shape as GetAllDependenciesPaths, startNode and endNode, but asks for the
    /// shortest path.
    /// </summary>
    static async Task HandleGetShortestPathAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        int startNode = root.GetProperty("startNode").GetInt32();
        int endNode = root.GetProperty("endNode").GetInt32();

        XDataProvider.GetInstance().GetShortestPath(startNode, endNode, (pathNodes) =>
        {
            notifications.SendIntListResponse(socket, "GetShortestPathResponse", pathNodes);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// The full name is percent-decoded. The reply is a node proxy sent through
    /// SendNodeProxyResponse.
    /// </summary>
    static async Task HandleGetCodeElementIdAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        string fullname = Uri.UnescapeDataString(doc.RootElement.GetProperty("fullname").GetString() ?? string.Empty);

        XDataProvider.GetInstance().GetCodeElementId(fullname, (proxyNode) =>
        {
            notifications.SendNodeProxyResponse(socket, "GetCodeElementIdResponse", proxyNode);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads an integer "id". The resolved name is sent back as a plain string.
    /// </summary>
    static async Task HandleGetFullCodeElementNameAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int id = doc.RootElement.GetProperty("id").GetInt32();

        XDataProvider.GetInstance().GetFullCodeElementName(id, (resolvedName) =>
        {
            notifications.SendStringResponse(socket, "GetFullCodeElementNameResponse", resolvedName);
        });
        await Task.CompletedTask;
    }

    /// <summary>
    /// Takes all three lists as integers and answers through SendGraphStateFullNamesResolved. All
    /// three properties must be present, or GetProperty throws and the error is logged.
    /// </summary>
    static async Task HandleGetGraphStateDataWithFullNamesAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            var root = doc.RootElement;

            // Deserialize all integer id lists from JSON structures
            var nodes = JsonSerializer.Deserialize(root.GetProperty("nodes").GetRawText(), AppJsonContext.Default.ListInt32) ?? new();
            var addednodes = JsonSerializer.Deserialize(root.GetProperty("addednodes").GetRawText(), AppJsonContext.Default.ListInt32) ?? new();
            var appendednodes = JsonSerializer.Deserialize(root.GetProperty("appendednodes").GetRawText(), AppJsonContext.Default.ListInt32) ?? new();

            XDataProvider.GetInstance().GetGraphStateDataWithFullNames(nodes, addednodes, appendednodes, (resNodes, resAdded, resAppended) =>
            {
                notifications.SendGraphStateFullNamesResolved(socket, resNodes, resAdded, resAppended);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetGraphStateDataWithFullNames: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Mirrors the previous handler but reads the three lists as strings, and answers through
    /// SendGraphStateIdsResolved.
    /// </summary>
    static async Task HandleGetGraphStateDataAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            var root = doc.RootElement;

            var nodes = JsonSerializer.Deserialize(root.GetProperty("nodes").GetRawText(), AppJsonContext.Default.ListString) ?? new();
            var addednodes = JsonSerializer.Deserialize(root.GetProperty("addednodes").GetRawText(), AppJsonContext.Default.ListString) ?? new();
            var appendednodes = JsonSerializer.Deserialize(root.GetProperty("appendednodes").GetRawText(), AppJsonContext.Default.ListString) ?? new();

            XDataProvider.GetInstance().GetGraphStateData(nodes, addednodes, appendednodes, (resNodes, resAdded, resAppended) =>
            {
                notifications.SendGraphStateIdsResolved(socket, resNodes, resAdded, resAppended);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetGraphStateData: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    // ==========================================
    // TREEMAP MODULE HANDLERS
    // ==========================================

    static async Task HandleGetMovedPointIntreemapAsync(MessageRequest message, WebSocket socket)
    {
        // Reads the integers id, x and y. The callback's metric data goes back through
        // SendMovedPointMetricResolved.
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            var root = doc.RootElement;

            int id = root.GetProperty("id").GetInt32();
            int x = root.GetProperty("x").GetInt32();
            int y = root.GetProperty("y").GetInt32();

            XDataProvider.GetInstance().GetMovedPointIntreemap(id, x, y, (metricData) =>
            {
                notifications.SendMovedPointMetricResolved(socket, metricData);
            });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing GetMovedPointIntreemap tracking sequence: " + ex.Message);
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Deserialises the whole payload as an InitTreemapRequest. Missing cityData drops the request
    /// with a log line, and no reply is sent in either case.
    /// </summary>
    static async Task HandleInitTreemapAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            // 1. Deserialize using the AppJsonContext registry instance
            var req = JsonSerializer.Deserialize<InitTreemapRequest>(message.payload, AppJsonContext.Default.InitTreemapRequest);

            // 2. Validate structural state variables before invoking native layouts
            if (req != null && req.cityData != null)
            {
                XDataProvider.GetInstance().InitTreemap(req.id, req.nodeId, req.width, req.height, req.cityData);
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming InitTreemap request due to a null payload or missing CityData.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing InitTreemap serialization: {ex.Message}");
        }

        await Task.CompletedTask;
    }
    
    /// <summary>
    /// Requires both cityData and cityCommandsdata. A request missing either one is logged and
    /// dropped.
    /// </summary>
    static async Task HandleStartTourAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            var req = JsonSerializer.Deserialize<StartTourRequest>(message.payload, AppJsonContext.Default.StartTourRequest);

            if (req != null && req.cityData != null && req.cityCommandsdata != null)
            {
                // Convert string token maps back into true target Enum references using modern parsing logic
                bool valuesParsed = Enum.TryParse<ZenithMetric>(req.metric, out var parsedMetric)
                                 & Enum.TryParse<ZenithScope>(req.scope, out var parsedScope);

                if (valuesParsed)
                {
                    XDataProvider.GetInstance().StartTour(
                        req.id,
                        req.width,
                        req.height,
                        req.cityData,
                        req.cityCommandsdata,
                        parsedMetric,
                        parsedScope
                    );
                }
                else
                {
                    // Logs both raw strings, so a valid metric paired with a bad scope still shows
                    // which value failed.
                    Console.WriteLine($"[Server] Warning: Failed parsing enums for StartTour. Metric: '{req.metric}', Scope: '{req.scope}'");
                }
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming StartTour request due to missing datasets.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing StartTour serialization: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Same null guards as StartTour, but no enums are parsed and no reply is sent.
    /// </summary>
    static async Task HandleStopTourAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            var req = JsonSerializer.Deserialize<StopTourRequest>(message.payload, AppJsonContext.Default.StopTourRequest);

            if (req != null && req.cityData != null && req.cityCommandsdata != null)
            {
                XDataProvider.GetInstance().StopTour(req.id, req.width, req.height, req.cityData, req.cityCommandsdata);
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming StopTour request due to missing datasets.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing StopTour serialization: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads only "id". It has no local try, so a bad payload is logged by the receive loop.
    /// </summary>
    static async Task HandlePauseTourAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        int id = doc.RootElement.GetProperty("id").GetInt32();
        XDataProvider.GetInstance().PauseTour(id);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Requires cityData and cityCommandsdata. The step number is passed to the provider unchecked.
    /// </summary>
    static async Task HandleGotoStepTourAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            var req = JsonSerializer.Deserialize<GotoStepTourRequest>(message.payload, AppJsonContext.Default.GotoStepTourRequest);

            if (req != null && req.cityData != null && req.cityCommandsdata != null)
            {
                XDataProvider.GetInstance().GotoStepTour(
                    req.id,
                    req.step,
                    req.width,
                    req.height,
                    req.cityData,
                    req.cityCommandsdata
                );
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming GotoStepTour request due to missing datasets.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing GotoStepTour serialization: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Maps each wire command to its handler with the default ordinal comparer, so command names
    /// are case-sensitive apart from the ping check in the receive loop. A duplicate key in this
    /// initializer would throw when the class is first used.
    /// </summary>
    private static readonly Dictionary<string, HandleMessageDelegate> _handlers = new(){
        { "ping", HandlePingAsync },
        { "load", HandleLoadAsync },
        { "CalculateGraph", HandleCalculateGraph },
        { "ExecuteQuery", HandleExecuteQueryAsync },
        { "GenerateCompletionItems", HandleGenerateCompletionItemsAsync },
        { "UpdateGraphFromNodes", HandleUpdateGraphFromNodesAsync },
        { "UpdateGraphInsideElement", HandleUpdateGraphInsideElementAsync },
        { "CreateTreemap", HandleCreateTreemapAsync },
        { "InitTreemap", HandleInitTreemapAsync },
        { "StartTour", HandleStartTourAsync },
        { "StopTour", HandleStopTourAsync },
        { "PauseTour", HandlePauseTourAsync },
        { "GotoStepTour", HandleGotoStepTourAsync },
        { "ModifyCity", HandleModifyCityAsync },
        { "DoUpdateTreemapLevel", HandleDoUpdateTreemapLevelAsync },
        { "HighlightOnTreemap", HandleHighlightOnTreemapAsync },
        { "RefreshTreemap", HandleRefreshTreemapAsync },
        { "DoUpdateTreemapShowColorSelected", HandleDoUpdateTreemapShowColorAsync },
        { "DoUpdateTreemapSize", HandleDoUpdateTreemapSizeAsync },
        { "DoUpdateTreemapColor", HandleDoUpdateTreemapColorAsync },
        { "ResetMetricView", HandleResetMetricViewWithMeAsync },
        { "GetMovedPointIntreemap", HandleGetMovedPointIntreemapAsync },
        { "GetGraphStateDataWithFullNames", HandleGetGraphStateDataWithFullNamesAsync },
        { "GetGraphStateData", HandleGetGraphStateDataAsync },
        { "GetNodeDependencies", HandleGetNodeDependenciesAsync },
        { "GetFullNodeDependencies", HandleGetFullNodeDependenciesAsync },
        { "GetAllDependenciesPaths", HandleGetAllDependenciesPathsAsync },
        { "GetImpliedChildrenDependencies", HandleGetImpliedChildrenDependenciesAsync },
        { "GetShortestPath", HandleGetShortestPathAsync },
        { "GetCodeElementId", HandleGetCodeElementIdAsync },
        { "GetFullCodeElementName", HandleGetFullCodeElementNameAsync },
        { "GetQualityInsights", HandleGetQualityInsightsAsync },
        { "SaveProject", HandleSaveProjectAsync },
        { "GetCodeTreeInitialData", HandleGetCodeTreeInitialDataAsync },
        { "GetNamespaceChildren", HandleGetNamespaceChildrenAsync },
        { "GetCodeInsightData", HandleGetCodeInsightDataAsync },
        { "GetParentNamespace", HandleGetParentNamespaceAsync },
        { "GetSourceFileData", HandleGetSourceFileDataAsync },
        { "CalculateConnectedComponents", HandleCalculateConnectedComponentsAsync },
        { "GetNodesPaths", HandleGetNodesPathsAsync },
        { "ExecuteChatAction", HandleExecuteChatActionAsync },
        { "LoadChat", HandleLoadChatAsync },
        { "AddChatMessage", HandleAddChatMessageAsync },
        { "LoadChats", HandleLoadChatsAsync },
        { "AddNewChat", HandleAddNewChatAsync },
        { "TreatQuery", HandleTreatQueryAsync },
        { "TreatQueryForCity", HandleTreatQueryForCityAsync },
        { "OpenSourceFileForNodeWithCallback", HandleOpenSourceFileForNodeAsync },
        { "ReviewSourceFileForNode", HandleReviewSourceFileForNodeAsync },
        { "ActivateLicenseKey", HandleActivateLicenseKeyAsync },
        { "OpenSourceFileForImportedIssue", HandleOpenSourceFileForImportedIssueAsync },
        { "OpenSourceFileForIssueWithCallback", HandleOpenSourceFileForIssueAsync },
        { "GetExtendedNodeBase", HandleGetExtendedNodeBaseAsync},
        { "GetItemsToCompareWith", HandleGetItemsToCompareWithAsync},
        { "GetSolutionConfigurations", HandleGetSolutionConfigurationsAsync},
        { "GetAnalysisData", HandleGetAnalyisDataAsync},
        { "GetAllProjectAnalysis", HandleGetAllProjectAnalysisAsync},
        { "CompareAnalyses", HandleCompareAnalysesAsync},
        { "LoadSpecificAnalysis", HandleLoadSpecificAnalysisAsync},
        { "GetLogs", HandleGetLogsAsync},
        { "GetAllAnalysis", HandleGetAllAnalysisAsync},
        { "AnalyzeProject", HandleAnalyzeProjectAsync},
        { "AnalyzeProjectFromConsole", HandleAnalyzeProjectFromConsoleAsync},        
        { "AbortAnalysis", HandleAbortAnalysisAsync},
        { "GetIssueData", HandleGetIssueDataAsync},
        { "GetSourceContent", HandleGetSourceContentAsync},
        { "GetAllQualityGatesDesc", HandleGetAllQualityGatesDescAsync},
        { "GetMetricsData", HandleGetMetricsDataAsync},
        { "GetMetrics", HandleGetMetricsAsync},
        { "GetPromptMessage", HandleGetPromptMessageAsync},
        { "UpdateMatrix", HandleUpdateMatrixAsync},
        { "Triangularize", HandleTriangularizeAsync},
        { "SwapHeaders", HandleSwapHeadersAsync},
        { "CopyMatrixVerticalToHorizontal", HandleCopyMatrixVerticalToHorizontalAsync},
        { "CopyMatrixHorizontalToVertical", HandleCopyMatrixHorizontalToVerticalAsync},
        { "OpenHorizontalNode", HandleOpenHorizontalNodeAsync},
        { "CloseHorizontalNode", HandleCloseHorizontalNodeAsync},
        { "OpenVerticalNode", HandleOpenVerticalNodeAsync},
        { "CloseVerticalNode", HandleCloseVerticalNodeAsync},
        { "OpenMatrixCell", HandleOpenMatrixCellAsync},
        { "RemoveEmptyRows", HandleRemoveEmptyRowsAsync},
        { "RemoveEmptyColumns", HandleRemoveEmptyColumnsAsync},
        { "RemoveEmptyRowsColumns", HandleRemoveEmptyRowsColumnsAsync},
        { "RemoveThirdPartyRows", HandleRemoveThirdPartyRowsAsync},
        { "RemoveApplicationRows", HandleRemoveApplicationRowsAsync},
        { "ViewProjectsOnMatrix", HandleViewProjectsOnMatrixAsync},
        { "ViewApplicationProjectsOnMatrix", HandleViewApplicationProjectsOnMatrixAsync},
        { "ViewNamespacesOnMatrix", HandleViewNamespacesOnMatrixAsync},
        { "ViewApplicationNamespacesOnMatrix", HandleViewApplicationNamespacesOnMatrixAsync},
        { "OnMatrixUndo", HandleOnMatrixUndoAsync},
        { "OnMatrixRedo", HandleOnMatrixRedoAsync},
        { "OnCellWeightChanged", HandleOnCellWeightChangedAsync},
        { "SetBindingNone", HandleSetBindingNoneAsync},
        { "SetBinding", HandleSetBindingAsync},
        { "SetBindingIndex", HandleSetBindingIndexAsync},
        { "GetSourceFileForImportedIssue", HandleGetSourceFileForImportedIssueAsync},
        { "GetSourceFileForIssue", HandleGetSourceFileForIssueAsync},
        { "GetSourceFileForNode", HandleGetSourceFileForNodeAsync},
        {"ExportNodesOnMatrix", ExportNodesOnMatrixAsync},
        { "Recycle", HandleRecycleAsync},
        { "InitNamedPipe", HandleInitNamedPipeAsync},
        { "ExportQueryWithScope", HandleExportQueryWithScopeAsync},
        { "GetSonarQubeRules", HandleGetSonarQubeRulesAsync},
        { "GetDashboardData", HandleGetDashboardDataAsync}
        };

    /// <summary>
    /// The common shape of every entry in _handlers. The returned task is awaited by the receive
    /// loop before the next message is read.
    /// </summary>
    private delegate Task HandleMessageDelegate(MessageRequest message, WebSocket socket);

    /// <summary>
    /// Deserialises into the anonymous template's type and reads it through dynamic, so the payload
    /// must carry "text" and "caret" with matching names. The result is produced synchronously and
    /// sent without a socket argument, going to the socket registered on notifications.
    /// </summary>
    static async Task HandleGenerateCompletionItemsAsync(MessageRequest message, WebSocket socket)
    {
        var template = new { text = "", caret = 0 };
        dynamic data = JsonSerializer.Deserialize(message.payload, template.GetType());

        if (data != null)
        {
            // Read the string text and the integer caret position
            string directText = Uri.UnescapeDataString((string)data.text);
            int directCaret = (int)data.caret;

            // Execute native code element extraction tracking logic
            var resultList = XDataProvider.GetInstance().GenerateCompletionItems(directText, directCaret);

            // Dispatch structured response callback straight to the browser client
            notifications.SendCompletionItemsResolved(resultList);
        }
    }

    /// <summary>
    /// Holds one semaphore per socket, used only by ModifyCity. Entries are created on first use
    /// and removed by CleanUpSocketContext when the socket ends.
    /// </summary>
    private static readonly ConcurrentDictionary<WebSocket, SemaphoreSlim> _perSocketLocks = new ConcurrentDictionary<WebSocket, SemaphoreSlim>();

   

    /// <summary>
    /// Runs the receive loop for one connection until it closes or fails. It reassembles fragmented
    /// frames, decodes them as UTF-8 JSON, and awaits the matching handler.
    /// </summary>
    static async Task HandleWebSocketAsync(WebSocket socket)
    {
        Console.WriteLine("[Server] WebSocket connected.");

        // Each read takes at most 4096 bytes. A 10,000-byte message therefore needs at least three
        // reads, for example 4096, 4096 and 1808, before EndOfMessage is set.
        var buffer = new byte[1024 * 4];

        try
        {
            while (socket.State == WebSocketState.Open)
            {
                // A fresh stream per message keeps fragments of different messages apart. It is
                // disposed at the end of each iteration, including on continue.
                using var ms = new MemoryStream();
                WebSocketReceiveResult result;

                do
                {
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);

                    // A close frame gets a normal-closure reply and ends the loop at once, which
                    // still runs the finally block below.
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        Console.WriteLine("[Server] Client initiated clean close handshake.");
                        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                        return;
                    }

                    ms.Write(buffer, 0, result.Count);

                } while (!result.EndOfMessage);

                ms.Seek(0, SeekOrigin.Begin);
                // Every complete message is decoded as UTF-8, whatever its frame type, so binary
                // frames are read the same way as text.
                var json = Encoding.UTF8.GetString(ms.ToArray());

                try
                {
                    // Utilizing your existing AppJsonContext instance for high-speed native processing
                    var message = JsonSerializer.Deserialize<MessageRequest>(json, AppJsonContext.Default.MessageRequest);

                    if (message != null)
                    {
                        // A ping in any letter case is dropped without a reply or a handler call.
                        if (string.Equals(message.command, "ping", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        if (_handlers.TryGetValue(message.command, out var handler))
                        {
                            // Awaiting here means a slow handler delays reading the next message
                            // on this socket. Most handlers return as soon as they have called the
                            // provider.
                            await handler(message, socket);
                        }
                        else
                        {
                            Console.WriteLine("[Server] Unknown command: " + message.command);
                        }
                    }
                }
                catch (JsonException je)
                {
                    Console.WriteLine("[Server] Invalid JSON string: " + je.Message);
                }
                catch (Exception he) when (he is not WebSocketException)
                {
                    Console.WriteLine("[Server] Command processing failure: " + he.Message);
                }
            }
        }
        catch (WebSocketException wse) when (wse.WebSocketErrorCode == WebSocketError.ConnectionClosedPrematurely || wse.InnerException is System.IO.IOException)
        {
            Console.WriteLine("[Server] Client dropped connection abruptly (Inactivity timeout or window closed).");
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] General connection processing failure: " + ex.Message);
        }
        finally
        {
            // Runs on every exit path, so the ModifyCity semaphore for this socket is always
            // removed and disposed.
            CleanUpSocketContext(socket);
            socket.Dispose();
            Console.WriteLine("[Server] WebSocket resources disposed safely.");
        }
    }

    /// <summary>
    /// Allows at most one ModifyCity per socket at a time. The semaphore is released by the
    /// provider's callback, by the error paths, or by a 300 ms watchdog, whichever happens first.
    /// </summary>
    static async Task HandleModifyCityAsync(MessageRequest message, WebSocket socket)
    {
        // Retrieve or initialize a thread lock exclusively for this specific client socket connection
        var syncLock = _perSocketLocks.GetOrAdd(socket, _ => new SemaphoreSlim(1, 1));

        // Attempt to lock without waiting indefinitely.
        // If the browser fires a barrage of requests before the first one finishes,
        // this rejects subsequent requests without stalling the connection.
        if (!await syncLock.WaitAsync(50))
        {
            return;
        }

        // This flag is shared by the callback, the catch and the watchdog, and each release path
        // checks it first, so one request does not release the semaphore twice.
        bool lockReleased = false;
        try
        {
            var req = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.ModifyCityRequest);

            if (req != null && req.cityData != null)
            {
                // cityCommandsdata is not null-checked here, unlike in the tour handlers; only
                // cityData is required.
                XDataProvider.GetInstance().ModifyCity(req.id, req.width, req.height, req.cityData, req.cityCommandsdata, (cityUpdateString) =>
                {
                    try
                    {
                        // Attempt to dispatch data back up the pipe if the outbound socket is active
                        notifications.SendStringResponse(socket, "ModifyCityResponse", cityUpdateString);
                    }
                    catch (Exception sendEx)
                    {
                        // Catch outbound transmission faults (e.g. client abruptly dropped connection)
                        Console.WriteLine("[Server] Outbound Socket Frame Failed: " + sendEx.Message);
                    }
                    finally
                    {
                        // Always release the semaphore lock inside the engine callback,
                        // regardless of whether socket delivery succeeded or failed.
                        if (!lockReleased)
                        {
                            lockReleased = true;
                            syncLock.Release();
                        }
                    }
                });
            }
            else
            {
                Console.WriteLine("[Server] Warning: Invalid request data payload layers.");
                // Safe early unlock guard
                lockReleased = true;
                syncLock.Release();
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Serialization crash inside ModifyCity execution: {ex.Message}");
            // Safe failure unlock guard
            if (!lockReleased)
            {
                lockReleased = true;
                syncLock.Release();
            }
        }

        // Watchdog: if the engine never fires its callback,
        // the lock is freed after 300ms.
        _ = Task.Delay(300).ContinueWith(_ =>
        {
            if (!lockReleased)
            {
                lockReleased = true;
                syncLock.Release();
                Console.WriteLine("[Server Guard] Watchdog recovered hung engine lock for ModifyCity.");
            }
        });

        await Task.CompletedTask;
    }

    // Accepts non-browser clients (no Origin), pages served from this machine (localhost or 127.0.0.1, any port) and VS Code webviews
    private static bool IsAllowedWebSocketOrigin(HttpContext context)
    {
        // A request with no Origin header yields an empty string, which the first test accepts.
        string origin = context.Request.Headers["Origin"].ToString();
        return string.IsNullOrEmpty(origin)
            || (Uri.TryCreate(origin, UriKind.Absolute, out var originUri) && originUri.IsLoopback)
            || origin.StartsWith("vscode-webview://", StringComparison.OrdinalIgnoreCase);
    }

    // Expose a clean hook block inside your connection disconnect parameters
    public static void CleanUpSocketContext(WebSocket socket)
    {
        // TryRemove makes this a no-op for sockets that never sent ModifyCity, so calling it for
        // every closed connection is harmless.
        if (_perSocketLocks.TryRemove(socket, out var syncLock))
        {
            syncLock.Dispose();
        }
    }

    /// <summary>
    /// detailLevel arrives as a name and is parsed with Enum.TryParse. An unknown name is logged
    /// and the update is skipped, rather than thrown.
    /// </summary>
    static async Task HandleDoUpdateTreemapLevelAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            var req = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.DoUpdateTreemapLevelRequest);

            if (req != null && req.cityData != null)
            {
                // Cast the incoming string representation back down to its native domain Enum space
                if (Enum.TryParse<DetailLevel>(req.detailLevel, out var parsedLevel))
                {
                    XDataProvider.GetInstance().DoUpdateTreemapLevel(
                        req.id,
                        parsedLevel,
                        req.width,
                        req.height,
                        req.cityData
                    );
                }
                else
                {
                    Console.WriteLine($"[Server] Warning: Could not parse DetailLevel string token '{req.detailLevel}' into enum representation.");
                }
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming DoUpdateTreemapLevel request due to a null payload or missing CityData.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing DoUpdateTreemapLevel serialization: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Unlike DoUpdateTreemapLevel, this handler uses Enum.Parse, so an unknown detailLevel throws
    /// and the receive loop logs it. No reply is sent from here.
    /// </summary>
    static async Task HandleHighlightOnTreemapAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        int id = root.GetProperty("id").GetInt32();

        // Cast back down into your domain Enum structure
        DetailLevel detailLevel = Enum.Parse<DetailLevel>(root.GetProperty("detailLevel").GetString());

        int width = root.GetProperty("width").GetInt32();
        int height = root.GetProperty("height").GetInt32();

        // Extract selectedNodes elements passed from the client
        var selectedNodes = JsonSerializer.Deserialize(root.GetProperty("selectedNodes").GetRawText(), AppJsonContext.Default.ListInt32) ?? new();

        XDataProvider.GetInstance().HighlightOnTreemap(id, detailLevel, width, height, selectedNodes);

        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads id, width and height as integers. No reply is sent from here.
    /// </summary>
    static async Task HandleRefreshTreemapAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        int id = root.GetProperty("id").GetInt32();
        int width = root.GetProperty("width").GetInt32();
        int height = root.GetProperty("height").GetInt32();

        XDataProvider.GetInstance().RefreshTreemap(id, width, height);
        await Task.CompletedTask;
    }

    /// <summary>
    /// showColor must be a JSON boolean, and a missing selectedNodes property throws. JSON null for
    /// selectedNodes becomes an empty list.
    /// </summary>
    static async Task HandleDoUpdateTreemapShowColorAsync(MessageRequest message, WebSocket socket)
    {
        using var doc = JsonDocument.Parse(message.payload);
        var root = doc.RootElement;

        int id = root.GetProperty("id").GetInt32();
        bool showColor = root.GetProperty("showColor").GetBoolean();
        int width = root.GetProperty("width").GetInt32();
        int height = root.GetProperty("height").GetInt32();

        var selectedNodes = JsonSerializer.Deserialize(root.GetProperty("selectedNodes").GetRawText(), AppJsonContext.Default.ListInt32) ?? new();

        XDataProvider.GetInstance().DoUpdateTreemapShowColor(id, showColor, width, height, selectedNodes);

        await Task.CompletedTask;
    }

    /// <summary>
    /// metric arrives as a name and is parsed with Enum.TryParse. A null selectedNodes is replaced
    /// by an empty list before the call.
    /// </summary>
    static async Task HandleDoUpdateTreemapSizeAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            var req = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.DoUpdateTreemapSizeRequest);

            if (req != null && req.cityData != null)
            {
                // Safely parse the string layout frames back down into the C# Enum domain space
                if (Enum.TryParse<MetricApplied>(req.metric, out var parsedMetric))
                {
                    XDataProvider.GetInstance().DoUpdateTreemapSize(
                        req.id,
                        parsedMetric,
                        req.width,
                        req.height,
                        req.cityData,
                        req.selectedNodes ?? new()
                    );
                }
                else
                {
                    Console.WriteLine($"[Server] Warning: Could not parse MetricApplied string token '{req.metric}' into enum representation.");
                }
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming DoUpdateTreemapSize request due to a null payload or missing CityData.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing DoUpdateTreemapSize serialization: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Here metric arrives as an integer rather than a name, unlike DoUpdateTreemapSize.
    /// </summary>
    static async Task HandleDoUpdateTreemapColorAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            // Deserialize utilizing your new typed expanded request structure
            var req = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.DoUpdateTreemapColorRequest);

            if (req != null && req.cityData != null)
            {
                // 1. Safely cast the raw integer token back down into your native domain Enum space
                if (Enum.IsDefined(typeof(MetricApplied), (MetricApplied)req.metric))
                {
                    MetricApplied parsedMetric = (MetricApplied)req.metric;

                    XDataProvider.GetInstance().DoUpdateTreemapColor(
                        req.id,
                        req.cityData,
                        parsedMetric,
                        req.width,
                        req.height,
                        req.selectedNodes ?? new()
                    );
                }
                else
                {
                    Console.WriteLine($"[Server] Warning: Provided integer '{req.metric}' maps to an undefined MetricApplied value.");
                }
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming DoUpdateTreemapColor request due to a null payload or missing CityData.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing DoUpdateTreemapColor serialization: {ex.Message}");
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Registered under "ResetMetricView". Requires cityData and passes nodeId through unchanged.
    /// </summary>
    static async Task HandleResetMetricViewWithMeAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            var req = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.ResetMetricViewRequest);

            if (req != null && req.cityData != null)
            {
                XDataProvider.GetInstance().ResetMetricViewWithMe(
                    req.id,
                    req.nodeId,
                    req.width,
                    req.height,
                    req.cityData
                );
            }
            else
            {
                Console.WriteLine("[Server] Warning: Dropped incoming ResetMetricView request due to a null payload or missing CityData.");
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing ResetMetricView serialization: {ex.Message}");
        }

        await Task.CompletedTask;
    }


    /// <summary>
    /// The one handler that returns the client's request id with its result, so the client can
    /// match each answer to the query it sent.
    /// </summary>
    static async Task HandleExecuteQueryAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            // Keep a reference to the client request ID passed down the protocol pipeline
            string clientRequestId = message.id;

            using var doc = JsonDocument.Parse(message.payload);
            var root = doc.RootElement;

            string rawQuery = root.GetProperty("query").GetString() ?? string.Empty;
            string query = rawQuery;

            string rawScope = root.GetProperty("scope").GetString() ?? string.Empty;
            string scope = rawScope;

            // Paging and sorting values must be JSON numbers. Note that the size property is
            // spelled "pagesize" in lowercase.
            int page = root.GetProperty("page").GetInt32();
            int sorted = root.GetProperty("sorted").GetInt32();
            int pageSize = root.GetProperty("pagesize").GetInt32();
            bool ascending = root.GetProperty("ascending").GetBoolean();

            // groupingMode is sent as an integer and cast directly, with no range check, whereas
            // ExportQueryWithScope parses the same enum by name.
            var groupingMode = (GroupingMode)root.GetProperty("groupingMode").GetInt32();

            XDataProvider.GetInstance().ExecuteQuery(
                query, scope, page, sorted, pageSize, ascending, groupingMode,
                (queryResult) =>
                {
                    // Replies through QueryExecuted, keyed by the saved request id, rather than
                    // through the generic typed response.
                    notifications.QueryExecuted(socket, clientRequestId, queryResult);
                });
        }
        catch (Exception ex)
        {
            Console.WriteLine("[Server] Error parsing and executing query tracking instance: " + ex.Message);
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Every nullable collection is replaced with an empty one before the call. graphDep is cast
    /// from its integer form. The reply is sent without a socket, so it goes to the socket
    /// registered on notifications.
    /// </summary>
    static async Task HandleUpdateGraphFromNodesAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            var req = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.UpdateGraphFromNodesRequest);
            if (req != null)
            {
                XDataProvider.GetInstance().UpdateGraphFromNodes(
                    req.idGraph,
                    req.currentNode ?? new List<int>(),
                    (GraphDep)req.graphDep,
                    req.addedNodes ?? new HashSet<int>(),
                    req.appendedNodes ?? new List<int>(),
                    req.isMetricsVisible,
                    req.isThirdPartyVisible,
                    req.isNewState,
                    req.elementCenter,
                    req.maxNodes,
                    // Fire back down the pipeline only when calculations are completely processed
                    (graphData) => notifications.GraphCalculated("UpdateGraphFromNodesResponse", graphData)
                );
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing UpdateGraphFromNodes: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    static async Task HandleUpdateGraphInsideElementAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            // Always passes the zero value of GraphDep, whatever the payload holds. currentNode is
            // passed without a null fallback.
            var req = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.UpdateGraphInsideElementRequest);
            if (req != null)
            {
                XDataProvider.GetInstance().UpdateGraphInsideElement(
                req.idGraph,
                req.currentNode,
                default(GraphDep),
                req.addedNodes ?? new HashSet<int>(),
                req.isMetricsVisible,
                req.isThirdPartyVisible,
                req.isNewState,
                req.elementCenter,
                req.maxNodes,
                // Fire back down the pipeline only when calculations are completely processed
                (graphData) => notifications.GraphCalculated("UpdateGraphInsideElementResponse", graphData)
                );
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server] Error processing UpdateGraphInsideElement: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    static async Task HandleCalculateGraph(MessageRequest message, WebSocket socket)
    {
        var graphRequestData = JsonSerializer.Deserialize(message.payload, AppJsonContext.Default.GraphRequestData);
    }

    /// <summary>
    /// Needs no payload and sends no reply from here; the matrix handlers that follow share this
    /// shape.
    /// </summary>
    static async Task HandleUpdateMatrixAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().UpdateMatrix();
        await Task.CompletedTask;
    }




    static async Task HandleTriangularizeAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().Triangularize();
        await Task.CompletedTask;
    }

    static async Task HandleSwapHeadersAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().SwapHeaders();
        await Task.CompletedTask;
    }

    static async Task HandleCopyMatrixVerticalToHorizontalAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().CopyMatrixVerticalToHorizontal();
        await Task.CompletedTask;
    }

    static async Task HandleCopyMatrixHorizontalToVerticalAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().CopyMatrixHorizontalToVertical();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads an integer "index". Failures are logged locally, and nothing is sent back.
    /// </summary>
    static async Task HandleOpenHorizontalNodeAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int index = doc.RootElement.GetProperty("index").GetInt32();
            XDataProvider.GetInstance().OpenHorizontalNode(index);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server Error] OpenHorizontalNode failed: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    static async Task HandleCloseHorizontalNodeAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int index = doc.RootElement.GetProperty("index").GetInt32();
            XDataProvider.GetInstance().CloseHorizontalNode(index);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server Error] CloseHorizontalNode failed: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Reads the two integers "nodeA" and "nodeB" and passes them in that order.
    /// </summary>
    static async Task HandleOpenMatrixCellAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int nodeA = doc.RootElement.GetProperty("nodeA").GetInt32();
            int nodeB = doc.RootElement.GetProperty("nodeB").GetInt32();
            XDataProvider.GetInstance().OpenMatrixCell(nodeA, nodeB);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server Error] OpenMatrixCell failed: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    static async Task HandleOpenVerticalNodeAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int index = doc.RootElement.GetProperty("index").GetInt32();
            XDataProvider.GetInstance().OpenVerticalNode(index);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server Error] OpenVerticalNode failed: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    static async Task HandleCloseVerticalNodeAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            int index = doc.RootElement.GetProperty("index").GetInt32();
            XDataProvider.GetInstance().CloseVerticalNode(index);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server Error] CloseVerticalNode failed: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Calls the provider directly; this and the following row and view handlers need no payload.
    /// </summary>
    static async Task HandleRemoveEmptyRowsAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().RemoveEmptyRows();
        await Task.CompletedTask;
    }

    static async Task HandleRemoveEmptyColumnsAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().RemoveEmptyColumns();
        await Task.CompletedTask;
    }

    static async Task HandleRemoveEmptyRowsColumnsAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().RemoveEmptyRowsColumns();
        await Task.CompletedTask;
    }

    static async Task HandleRemoveThirdPartyRowsAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().RemoveThirdPartyRows();
        await Task.CompletedTask;
    }

    static async Task HandleRemoveApplicationRowsAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().RemoveApplicationRows();
        await Task.CompletedTask;
    }

    static async Task HandleViewProjectsOnMatrixAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().ViewProjectsOnMatrix();
        await Task.CompletedTask;
    }

    static async Task HandleViewApplicationProjectsOnMatrixAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().ViewApplicationProjectsOnMatrix();
        await Task.CompletedTask;
    }

    static async Task HandleViewNamespacesOnMatrixAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().ViewNamespacesOnMatrix();
        await Task.CompletedTask;
    }

    static async Task HandleViewApplicationNamespacesOnMatrixAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().ViewApplicationNamespacesOnMatrix();
        await Task.CompletedTask;
    }

    static async Task HandleOnMatrixUndoAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().OnMatrixUndo();
        await Task.CompletedTask;
    }

    static async Task HandleOnMatrixRedoAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().OnMatrixRedo();
        await Task.CompletedTask;
    }

    /// <summary>
    /// newWeight is read as a string and passed unchanged. A JSON number in that property makes
    /// GetString throw, and the error is logged here.
    /// </summary>
    static async Task HandleOnCellWeightChangedAsync(MessageRequest message, WebSocket socket)
    {
        try
        {
            using var doc = JsonDocument.Parse(message.payload);
            string newWeight = doc.RootElement.GetProperty("newWeight").GetString()!;
            XDataProvider.GetInstance().OnCellWeightChanged(newWeight);
        }
        catch (Exception ex)
        {
            Console.WriteLine($"[Server Error] OnCellWeightChanged failed: {ex.Message}");
        }
        await Task.CompletedTask;
    }

    /// <summary>
    /// Calls the provider with no arguments; the two binding handlers below are the same.
    /// </summary>
    static async Task HandleSetBindingNoneAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().SetBindingNone();
        await Task.CompletedTask;
    }

    static async Task HandleSetBindingAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().SetBinding();
        await Task.CompletedTask;
    }

    static async Task HandleSetBindingIndexAsync(MessageRequest message, WebSocket socket)
    {
        XDataProvider.GetInstance().SetBindingIndex();
        await Task.CompletedTask;
    }

    /// <summary>
    /// The null check makes repeated or premature calls harmless. Clearing _host after disposal
    /// lets a later StartAsync build a fresh host.
    /// </summary>
    public async Task StopAsync()
    {
        if (_host != null)
        {
            await _host.StopAsync();
            _host.Dispose();
            _host = null;
            Console.WriteLine("🛑 Web server stopped.");
        }
    }
}
