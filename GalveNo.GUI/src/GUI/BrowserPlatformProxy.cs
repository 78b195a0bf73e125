/*
 * Connects the desktop UI to a backend process over one WebSocket that carries JSON text messages
 * in both directions. Calls go out as "request" envelopes with a GUID id. ListenAsync reads
 * replies and either completes the matching entry in _pending by "id" or routes "notification"
 * frames by event name to the handlers in _notificationHandlers. Most public methods go through
 * ExecuteServerCommandAsync, which registers a "<command>Response" handler, sends the command, and
 * later deserializes the pushed reply on the Avalonia UI thread before invoking the caller's
 * callback. InitializeAsync must run first because it sets the URI that connecting, reconnecting
 * and every send depend on. After a lost connection the pending requests are faulted and a new
 * connect loop starts, and a 30-second heartbeat runs alongside each live socket.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using GalveNo.API;
using GalveNo.API.AI.Model;
using GalveNo.API.Analysis;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Licensing;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.GUI.Notifications;

namespace GalveNo.GUI
{
    public class BrowserPlatformProxy : IPlatformProxy
    {
        /// <summary>
        /// Replaced on every connect attempt and by EnsureConnectedAsync. Sends and the read loop
        /// always read this field, so after a reconnect they use the new socket. The heartbeat
        /// keeps the instance it was started with.
        /// </summary>
        private ClientWebSocket _webSocket = new ClientWebSocket();
        /// <summary>
        /// Maps a request id to the completion source that SendRequestAsync awaits. ListenAsync
        /// removes an entry when a reply with that id arrives. The failure paths and the reader's
        /// shutdown also remove entries. It is a concurrent dictionary because callers and the read
        /// loop touch it from different threads.
        /// </summary>
        private readonly ConcurrentDictionary<string, TaskCompletionSource<string>> _pending = new();
        /// <summary>
        /// Holds one handler per event name, so registering a name again replaces the earlier
        /// handler. It is a plain Dictionary, so every access locks on the dictionary itself; the
        /// reader looks handlers up while UI code registers new ones.
        /// </summary>
        private readonly Dictionary<string, Action<string, string>> _notificationHandlers = new();
        /// <summary>
        /// Receives every decoded push notification, such as matrix, treemap, analysis and session
        /// events. It is set once in the constructor.
        /// </summary>
        private WebSocketsNotifications m_webSocketsNotifications;
        /// <summary>
        /// Set by InitializeAsync and read by AttemptConnectionAsync and SendRawAsync. Until it is
        /// set, any connect call gets a null URI.
        /// </summary>
        private string m_uri;

        /// <summary>
        /// Cancels the running heartbeat loop. StartHeartbeat replaces it with a new source each
        /// time it runs, after cancelling the old one.
        /// </summary>
        private CancellationTokenSource _heartbeatTokenSource;
        /// <summary>
        /// When true, the connect loop exits and ListenAsync does not start a reconnect after the
        /// socket drops. InitializeAsync clears it.
        /// </summary>
        private bool _isExplicitlyDisconnected = false;
        /// <summary>
        /// Counts consecutive failed connect attempts. It feeds the backoff delay and the attempt
        /// number in the log, and it goes back to zero after a successful connect.
        /// </summary>
        private int _reconnectAttempts = 0;
        /// <summary>
        /// Holds query callbacks keyed by the GUID sent as the request id. The ExecuteQueryResponse
        /// handler removes an entry when the server echoes that GUID back as the notification's
        /// requestId.
        /// </summary>
        private readonly ConcurrentDictionary<string, Action<GalveNo.API.Query.CCQueryResult>> _pendingQueryActions = new();

        /// <summary>
        /// Only stores the notification sink. No connection is opened until InitializeAsync is
        /// called.
        /// </summary>
        public BrowserPlatformProxy(WebSocketsNotifications webSocketsNotifications)
        {
            m_webSocketsNotifications = webSocketsNotifications;
        }

        /// <summary>
        /// Fixed descriptive values that the interface exposes to the UI. They are constants and
        /// are not fetched from the server.
        /// </summary>
        public string Language => "C++";
        public string ProductName => "IxlaVel";
        public string NamespaceLabel => "Namespace";
        public string NamespaceIcon => "";

        /// <summary>
        /// Stores the URI, clears the explicit-disconnect flag and awaits the whole connect loop.
        /// Because that loop retries until the socket is Open, this call does not complete while
        /// the server stays unreachable.
        /// </summary>
        public async Task InitializeAsync(string uri = "ws://localhost:5000/ws")
        {
            m_uri = uri;
            _isExplicitlyDisconnected = false;
            await AttemptConnectionAsync();
        }

        /// <summary>
        /// Retries until the socket is Open or an explicit disconnect is flagged. On success it
        /// starts the heartbeat and the reader and then leaves the loop. ListenAsync calls this
        /// method again from its finally block, which closes the reconnect cycle: connect, read
        /// until the socket drops, fail pending requests, connect again.
        /// </summary>
        private async Task AttemptConnectionAsync()
        {
            while (_webSocket.State != WebSocketState.Open && !_isExplicitlyDisconnected)
            {
                try
                {
                    Console.WriteLine($"[Client] Attempting to connect to server (Try #{_reconnectAttempts + 1})...");
                    // A ClientWebSocket instance can be connected only once. Each attempt,
                    // including one after a failed ConnectAsync, therefore needs a fresh instance.
                    _webSocket = new ClientWebSocket();
                    await _webSocket.ConnectAsync(new Uri(m_uri), CancellationToken.None);

                    Console.WriteLine("[Client] Connected successfully! Resetting tracking contexts.");
                    _reconnectAttempts = 0; // Reset retry track on success

                    // Start up clean sub-systems
                    StartHeartbeat(_webSocket);
                    // The reader is started without awaiting it, so this method can return while
                    // ListenAsync keeps running for the life of the socket. The heartbeat is
                    // started before it, on the same socket instance.
                    _ = ListenAsync();
                    break;
                }
                catch (Exception ex)
                {
                    // The counter is incremented before the delay is computed. The first failure
                    // waits 1000 ms, the third waits 3000 ms, and the fifth and every later
                    // failure wait 5000 ms until a connect succeeds.
                    _reconnectAttempts++;
                    int delayMs = Math.Min(1000 * _reconnectAttempts, 5000); // Linear backoff capped at 5 seconds

                    Console.WriteLine($"[Client] Connection failed: {ex.Message}. Retrying in {delayMs}ms...");

                    // Prevent the busy loop if the server is closed or asleep
                    await Task.Delay(delayMs);
                }
            }
        }

        /// <summary>
        /// Returns the reply's "data" element as text together with the id used. The body is
        /// string.Empty when the socket is not open, when the send throws, or when the connection
        /// breaks before a reply arrives. presetRequestId lets a caller choose the id;
        /// FireAndTrackQueryAsync uses it so the id it tracks matches the one on the wire.
        /// </summary>
        public async Task<(string body, string requestId)> SendRequestAsync(string requestType, string payload, string presetRequestId = null)
        {
            // Without a preset id, a new GUID string becomes the correlation key that the reply's
            // "id" must match.
            string requestId = presetRequestId ?? Guid.NewGuid().ToString();

            // Guard clause to block queue entries while laptop is asleep or disconnected
            if (_webSocket == null || _webSocket.State != WebSocketState.Open)
            {
                Console.WriteLine("[Proxy Warning] Cannot send '" + requestType + "'. WebSocket is closed or sleeping.");
                return (string.Empty, requestId);
            }

            // RunContinuationsAsynchronously stops SetResult, called inside ListenAsync, from
            // running the awaiting caller's code inline on the read loop. Inline code there would
            // delay reading of later frames.
            var tcs = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The entry is stored before sending. A reply that arrives quickly then finds its id,
            // instead of falling through to the notification branch.
            _pending[requestId] = tcs;

            try
            {
                var message = new MessageRequest()
                {
                    type = "request",
                    id = requestId,
                    command = requestType,
                    payload = payload
                };

                // Uses the source-generated metadata for the envelope rather than reflection.
                var json = JsonSerializer.Serialize(message, AppJsonContext.Default.MessageRequest);

                await SendRawAsync(json);
            }
            catch (Exception ex)
            {
                // Removes the entry when sending fails, because no reply for this id can come to
                // complete it.
                _pending.TryRemove(requestId, out _);
                Console.WriteLine("[Proxy Warning] Transmission failed during sleep/wake phase: " + ex.Message);
                return (string.Empty, requestId);
            }

            try
            {
                // This wait ends only when ListenAsync sets the result for this id, or when the
                // read loop exits and faults every entry still in _pending.
                string result = await tcs.Task;
                return (result, requestId);
            }
            catch
            {
                Console.WriteLine("[Proxy Warning] Task cancelled for request " + requestId + " due to connection breakdown.");
                return (string.Empty, requestId);
            }
        }

        /// <summary>
        /// Sends an "event" envelope that has no id, so no reply is ever matched to it. The payload
        /// is serialized as part of the envelope and is not pre-encoded as a string. The send task
        /// is discarded, so this returns before the frame is written.
        /// </summary>
        public void SendFireAndForget(string eventType, object payload)
        {
            var message = new
            {
                type = "event",
                @event = eventType,
                payload = payload
            };

            // Uses the reflection-based serializer overload, since the anonymous envelope type has
            // no source-generated metadata.
            var json = System.Text.Json.JsonSerializer.Serialize(message);

            _ = SendRawAsync(json);
        }

        /// <summary>
        /// The last registration for an event name wins. The lock matches the lookup in
        /// ListenAsync, which runs on the reader's thread.
        /// </summary>
        public void RegisterNotificationHandler(string eventName, Action<string, string> handler)
        {
            lock (_notificationHandlers)
            {
                _notificationHandlers[eventName] = handler;
            }
        }

        /// <summary>
        /// Reconnects only when the socket is null, Aborted or Closed, and other non-open states
        /// pass through unchanged. Unlike AttemptConnectionAsync it tries once with no retry, and
        /// it starts a reader but no heartbeat. A connect failure propagates to the sender.
        /// </summary>
        private async Task EnsureConnectedAsync(string uri = "ws://localhost:5000/ws")
        {
            if (_webSocket == null || _webSocket.State == WebSocketState.Aborted || _webSocket.State == WebSocketState.Closed)
            {
                // Disposes the dead socket before the field is pointed at a new instance.
                _webSocket?.Dispose();
                _webSocket = new ClientWebSocket();
                await _webSocket.ConnectAsync(new Uri(uri), CancellationToken.None);
                _ = ListenAsync(); // Start listening as soon as we connect
            }
        }

        /// <summary>
        /// Every outgoing message goes through here, so each send first checks the connection. Each
        /// message is written as one complete text frame, with endOfMessage set to true.
        /// </summary>
        private async Task SendRawAsync(string json)
        {
            await EnsureConnectedAsync(m_uri);

            var bytes = Encoding.UTF8.GetBytes(json);
            await _webSocket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
        }

        /// <summary>
        /// Reads whole messages while the socket is Open. ReceiveAsync may deliver one message in
        /// several pieces of at most 8192 bytes, so the inner loop appends to a MemoryStream until
        /// EndOfMessage. For example, a 20000-byte reply arrives as 8192 + 8192 + 3616 bytes and is
        /// handled once, as a single string.
        /// </summary>
        private async Task ListenAsync()
        {
            var buffer = new byte[8192];

            try
            {
                while (_webSocket.State == WebSocketState.Open)
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                            // On a close frame the client answers with a normal close and returns.
                            // The finally block still runs, so pending requests fail and a
                            // reconnect starts unless a disconnect was requested.
                            if (result.MessageType == WebSocketMessageType.Close)
                            {
                                await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                                return;
                            }
                            ms.Write(buffer, 0, result.Count);
                        } while (!result.EndOfMessage);

                        ms.Position = 0;
                        // The text is decoded only after all pieces are joined. A multi-byte UTF-8
                        // character split across two receive buffers therefore still decodes
                        // correctly.
                        string json = Encoding.UTF8.GetString(ms.ToArray());

                        try
                        {
                            using var doc = JsonDocument.Parse(json);
                            var root = doc.RootElement;

                            // Check if this is a response to a pending request by looking for "id"
                            if (root.TryGetProperty("id", out var idProp) &&
                                _pending.TryRemove(idProp.GetString() ?? string.Empty, out var tcs))
                            {
                                // For an object or array, JsonElement.ToString gives the raw JSON
                                // text. For a JSON string it gives the unquoted value.
                                var data = root.GetProperty("data").ToString();
                                tcs.SetResult(data);
                            }
                            // Otherwise, treat it as an unsolicited push notification from server
                            else if (root.TryGetProperty("type", out var typeProp) &&
                                     typeProp.GetString() == "notification")
                            {
                                // A notification must have "event" and "data"; if either is
                                // missing, GetProperty throws and the catch below drops the frame.
                                var eventName = root.GetProperty("event").GetString() ?? string.Empty;
                                var data = root.GetProperty("data").ToString();

                                // Extract the original request tracking ID sent by the server
                                string incomingRequestId = string.Empty;
                                // "requestId" is optional, and it stays empty when absent. Only
                                // the query router uses it to find its callback.
                                if (root.TryGetProperty("requestId", out var reqIdProp))
                                    incomingRequestId = reqIdProp.GetString() ?? string.Empty;

                                // Route to matching handler with safe fallback
                                Action<string, string> handler;
                                // The handler is fetched under the lock and invoked outside it, so
                                // a slow handler does not block other threads that register
                                // handlers. Events with no registered handler are dropped
                                // silently.
                                lock (_notificationHandlers)
                                {
                                    _notificationHandlers.TryGetValue(eventName, out handler);
                                }
                                if (handler != null)
                                {
                                    handler(data, incomingRequestId);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A parse or dispatch failure drops only this message, and the read
                            // loop goes on with the next frame.
                            Console.WriteLine($"Error parsing message: {ex.Message}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catch sudden abortions caused by lid close/sleep (ConnectionAborted)
                Console.WriteLine($"[Client Reader] Socket loop disconnected or faulted: {ex.Message}");
            }
            finally
            {
                // The heartbeat belongs to the socket that just stopped; a successful reconnect
                // starts a new one.
                StopHeartbeat();

                // Clean sweep: Fail all stuck requests waiting on a response so they exit gracefully
                var pendingTasks = _pending.Values.ToList();
                _pending.Clear();

                foreach (var pendingTask in pendingTasks)
                {
                    pendingTask.TrySetException(new WebSocketException("Connection broken or lost during network cycle."));
                }

                // TRIGGER AUTO-RECONNECT:
                if (!_isExplicitlyDisconnected)
                {
                    Console.WriteLine("[Client Reader] Initiating automatic reconnection sequence...");
                    // The reconnect is not awaited, so this reader ends now. A successful
                    // reconnect starts its own reader and heartbeat.
                    _ = AttemptConnectionAsync();
                }
            }
        }

        /// <summary>
        /// Cancels any earlier heartbeat, then every 30 seconds writes a ping frame directly on the
        /// captured socket. The loop ends when the token is cancelled or that socket leaves the
        /// Open state. Because Task.Delay observes the token, cancelling wakes the loop immediately
        /// through OperationCanceledException.
        /// </summary>
        private void StartHeartbeat(WebSocket socket)
        {
            _heartbeatTokenSource?.Cancel();
            _heartbeatTokenSource = new CancellationTokenSource();
            var token = _heartbeatTokenSource.Token;

            _ = Task.Run(async () =>
            {
                try
                {
                    while (!token.IsCancellationRequested && socket.State == WebSocketState.Open)
                    {
                        await Task.Delay(TimeSpan.FromSeconds(30), token);

                        if (socket.State == WebSocketState.Open)
                        {
                            // The frame is written by hand with no "id", so any answer to it never
                            // matches a pending request. It bypasses SendRawAsync, so a ping never
                            // triggers EnsureConnectedAsync.
                            var pingPayload = "{\"command\":\"ping\",\"payload\":\"\"}";
                            var bytes = Encoding.UTF8.GetBytes(pingPayload);
                            await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, token);
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Normal clean shutdown path for the heartbeat thread
                }
                catch (Exception ex)
                {
                    // Any other failure ends this heartbeat. No new one starts until the next
                    // successful connect calls StartHeartbeat.
                    Console.WriteLine($"[Client Heartbeat] Keep-alive failed: {ex.Message}");
                }
            }, token);
        }

        /// <summary>
        /// Cancels the heartbeat loop and releases its token source.
        /// </summary>
        public void Dispose()
        {
            _heartbeatTokenSource?.Cancel();
            _heartbeatTokenSource?.Dispose();
        }


        /// <summary>
        /// Cancels without disposing, so a later StartHeartbeat can still safely call Cancel on
        /// this source before replacing it.
        /// </summary>
        public void StopHeartbeat()
        {
            _heartbeatTokenSource?.Cancel();
        }

        /// <summary>
        /// Hands the callback a license object built locally, with no server round trip. It then
        /// registers the query router and the push handlers for matrix, treemap, project and
        /// analysis events. Each handler queues its work on the Avalonia UI thread with
        /// InvokeAsync, which keeps the reader free and runs the sink on the UI thread. Events that
        /// arrive before this call have no handler and are dropped.
        /// </summary>
        public void Init(IProxyNotifications proxyNotifications, Action<LicenseData, string, Programminglanguage> action)
        {
            var licence = new LicenseData();
            licence.AllowProductToRun = true;
            licence.LicenseKind = LicenseKind.FullLicense;
            licence.LicenseMessage = "trial";
            action?.Invoke(licence, "", Programminglanguage.Cpp);
            InitializeQueryNotificationRouter();
            RegisterNotificationHandler("MatrixCalculatedResponse", (msg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    try
                    {
                        // Step 1: Deserialize the flat, primitive-only wire DTO using AOT layer
                        var wireDto = System.Text.Json.JsonSerializer.Deserialize(
                            msg,
                            AppJsonContext.Default.MatrixDataWireDto
                        );

                        // System.Text.Json does not serialize multidimensional arrays, so the grid
                        // arrives as jagged arrays and is rebuilt here as rectangular arrays.
                        if (wireDto != null)
                        {
                            // Step 2: Pre-allocate clean 2D arrays based on wire row/column lengths
                            int rows = wireDto.Data?.Length ?? 0;
                            // The column count comes from row 0 only. Three rows whose first row
                            // has 4 entries give CellData[3,4], and entries past index 3 in longer
                            // rows are not copied. A null or missing first row gives zero columns,
                            // so nothing is copied.
                            int cols = rows > 0 && wireDto.Data[0] != null ? wireDto.Data[0].Length : 0;

                            int extRows = wireDto.ExtendedData?.Length ?? 0;
                            int extCols = extRows > 0 && wireDto.ExtendedData[0] != null ? wireDto.ExtendedData[0].Length : 0;

                            var matrixData = new MatrixData
                            {
                                // Explicitly map all metadata flags from the DTO
                                IsHeadersEquivalent = wireDto.IsHeadersEquivalent,
                                IsUndoItemAvailable = wireDto.IsUndoItemAvailable,
                                IsRedoItemAvailable = wireDto.IsRedoItemAvailable,

                                HorizontalHeader = wireDto.HorizontalHeader,
                                VerticalHeader = wireDto.VerticalHeader,
                                ColumnsIds = wireDto.ColumnsIds,
                                RowsIds = wireDto.RowsIds,

                                MatrixWeightMode = wireDto.MatrixWeightMode,
                                MatrixBindingMode = wireDto.MatrixBindingMode,

                                // Safe zero-based initialization avoids IndexOutOfRangeException downstream
                                Data = new CellData[rows, cols],
                                ExtendedData = new ExtendedCellData[extRows, extCols]
                            };

                            // Step 3: Spread flattened primitive values back into the 2D grid
                            for (int r = 0; r < rows; r++)
                            {
                                for (int c = 0; c < cols; c++)
                                {
                                    // The copy runs cell by cell because the jagged source and the
                                    // rectangular target have different shapes.
                                    matrixData.Data[r, c] = wireDto.Data[r][c];
                                }
                            }

                            for (int r = 0; r < extRows; r++)
                            {
                                for (int c = 0; c < extCols; c++)
                                {
                                    matrixData.ExtendedData[r, c] = wireDto.ExtendedData[r][c];
                                }
                            }

                            // Step 4: Route rich UI statistics combination block to existing structural application hooks
                            m_webSocketsNotifications.MatrixCalculated(matrixData);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while mapping, such as a row shorter than row 0, is logged
                        // here, and the grid is not delivered.
                        Console.Error.WriteLine("[Client Error] Processing Matrix wire frame transformation failed: " + ex.Message);
                    }
                });
            });

            RegisterNotificationHandler("TreemapCalculatedResponse", (msg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // The JsonDocument is created outside the try and disposed in the finally, so
                    // it is released even when a field read or the Base64 decode throws.
                    var doc = JsonDocument.Parse(msg);
                    try
                    {
                        var root = doc.RootElement;
                        // The fields identify the treemap, the progress step out of the total, the
                        // node and an x/y position. The picture itself comes from the Base64
                        // "pngBase64" field.
                        int id = root.GetProperty("id").GetInt32();
                        int currentStep = root.GetProperty("currentStep").GetInt32();
                        int totalSteps = root.GetProperty("totalSteps").GetInt32();
                        int nodeId = root.GetProperty("nodeId").GetInt32();
                        int x = root.GetProperty("x").GetInt32();
                        int y = root.GetProperty("y").GetInt32();
                        var pngBase64 = root.GetProperty("pngBase64").GetString() ?? string.Empty;

                        byte[] imageBytes = Convert.FromBase64String(pngBase64);
                        m_webSocketsNotifications.TreemapCalculated(id, imageBytes, currentStep, totalSteps, nodeId, x, y);
                    }
                    finally { doc.Dispose(); }

                });
            });

            RegisterNotificationHandler("ProjectOpenedResponse", (msg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // Passes the raw "data" text through without deserializing it.
                    m_webSocketsNotifications.ProjectOpened(msg);
                });
            });

            RegisterNotificationHandler("AnalysisProgressResponse", (rawData, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // 1. Parse the flat DTO using AOT Source Generation context
                    Console.WriteLine(rawData);
                    // The raw text is written to the console before parsing. A null DTO produces
                    // no progress call.
                    var payload = JsonSerializer.Deserialize(rawData, AppJsonContext.Default.AnalysisProgressDto);

                    if (payload != null)
                    {
                        // 2. Pass extracted primitives directly back to the existing UI listener layout
                        m_webSocketsNotifications.AnalysisProgress(payload.Progress, payload.Text);
                    }
                });
            });

            RegisterNotificationHandler("AnalysisLogResponse", (rawData, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // 1. Parse the flat DTO using AOT Source Generation context
                    var payload = JsonSerializer.Deserialize(rawData, AppJsonContext.Default.AnalysisLogDto);

                    if (payload != null)
                    {
                        // 2. Distribute strings down to the unchanged legacy receiver handler chain
                        m_webSocketsNotifications.AnalysisLog(payload.Category, payload.Text);
                    }
                });
            });

            RegisterNotificationHandler("AnalysisReadyResponse", (rawData, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // 1. Parse the flat DTO using AOT Source Generation context
                    var payload = JsonSerializer.Deserialize(rawData, AppJsonContext.Default.AnalysisReadyDto);

                    if (payload != null)
                    {
                        // 2. Pass extracted values to current backend delegate interface
                        m_webSocketsNotifications.AnalysisReady(payload.ProjectPath, payload.ExitCode);
                    }
                });
            });

            RegisterNotificationHandler("ProjectErrorResponse", (rawData, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // 1. Deserialize standard standalone string using compile-time executable map
                    var errorMessage = JsonSerializer.Deserialize(rawData, AppJsonContext.Default.String);

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        // 2. Trigger the frontend diagnostic notification layer
                        m_webSocketsNotifications.ProjectError(errorMessage);
                    }
                });
            });
        }


        #region "IPlatformProxy implementation"

        /// <summary>
        /// Registers the reply handler under command + "Response" and then sends, so the callback
        /// runs only when a notification with that event name arrives. The body that
        /// SendRequestAsync returns is not used. A later call of the same command replaces the
        /// handler, so every response after that goes to the latest callback, whatever its
        /// requestId. A string payload is sent as it is; any other object is reflection-serialized.
        /// </summary>
        private async Task ExecuteServerCommandAsync<TResponse>( string command, object payloadDto, Action<TResponse> callback, JsonTypeInfo<TResponse> typeInfo)
        {
            RegisterNotificationHandler(command + "Response", (jsonMsg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    try
                    {
                        TResponse result;

                        // Fall back to reflection-based deserialization when no type info is supplied
                        if (typeInfo != null)
                        {
                            result = JsonSerializer.Deserialize(jsonMsg, typeInfo);
                        }
                        else
                        {
                            result = JsonSerializer.Deserialize<TResponse>(jsonMsg);
                        }

                        // With a null callback the reply is still parsed and then discarded. Calls
                        // that only send commands rely on this.
                        callback?.Invoke(result);
                    }
                    catch (Exception ex)
                    {
                        // A deserialization failure is logged, and the callback is not invoked.
                        Console.WriteLine($"[Proxy Error] Failed to deserialize response for {command}: {ex.Message}");
                    }
                });
            });

            // Ensure network payload is a valid JSON string
            string serializedPayload = payloadDto is string str ? str : JsonSerializer.Serialize(payloadDto);

            // Send out to same socket queue infrastructure
            await SendRequestAsync(command, serializedPayload);
        }

        /// <summary>
        /// Registers the session, query-completion, issues and query-status handlers before sending
        /// "load". Events raised while the project loads therefore find a handler. The file path is
        /// sent as the raw payload string rather than wrapped in a JSON object.
        /// </summary>
        public async void LoadProject(string filePath)
        {
            // Register asynchronous wake-up hooks
            RegisterNotificationHandler("SessionOpened", (msg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    var session = JsonSerializer.Deserialize<SessionData>(msg, AppJsonContext.Default.SessionData);
                    m_webSocketsNotifications.SessionOpened(session);
                });
            });

            RegisterNotificationHandler("AllQueriesComputed", (msg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    m_webSocketsNotifications.AllQueriesComputed();
                });
            });

            RegisterNotificationHandler("IssuesComputed", (msg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    var dashboardData = JsonSerializer.Deserialize<GalveNo.API.Dashboard.DashboardData>(msg, AppJsonContext.Default.DashboardData);
                    m_webSocketsNotifications.IssuesComputed(dashboardData);

                });
            });

            RegisterNotificationHandler("QueryResultAvailable", (msg, reqId) =>
            {
                Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                {
                    var statusDto = JsonSerializer.Deserialize<QueryResultStatus>(msg, AppJsonContext.Default.QueryResultStatus);
                    // NbOccurences is converted to uint before it is handed to the sink, along
                    // with the query text and its status.
                    m_webSocketsNotifications.QueryResultAvailable(statusDto.Query, (uint)statusDto.NbOccurences, statusDto.Status);
                });
            });

            // Emit initialization command directly on the network socket
            var (result, requestId) = await SendRequestAsync("load", filePath);
        }


        /// <summary>
        /// One handler serves every query response. It finds the caller's callback through the
        /// requestId that the server echoes back. TryRemove makes each callback fire at most once,
        /// and a response whose id is empty or unknown is ignored.
        /// </summary>
        public void InitializeQueryNotificationRouter()
        {
            // --- QUERY EXECUTION PIPELINE ---
            RegisterNotificationHandler("ExecuteQueryResponse", (jsonMsg, reqId) =>
            {
                // 1. Check if track ID matches a tracked execution entry
                System.Console.WriteLine("test1");
                System.Console.WriteLine(reqId);
                if (!string.IsNullOrEmpty(reqId) && _pendingQueryActions.TryRemove(reqId, out var callback))
                {
                    System.Console.WriteLine("test2");
                    Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        try
                        {
                            // Deserialize structural data layer
                            var result = JsonSerializer.Deserialize(jsonMsg, AppJsonContext.Default.CCQueryResult);
                            if (result != null)
                            {
                                // Execute the callback registered by ExecuteQuery
                                callback(result);
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"[Proxy Error] Failed to parse query results for transaction {reqId}: {ex.Message}");
                        }
                    });
                }
            });
        }

        public void ExecuteQuery(string query, string scope, int page, int sorted, int pagesize, bool ascending, GroupingMode groupingMode, Action<CCQueryResult> action)
        {
            // The grouping mode travels as its integer value inside the typed request.
            var req = new ExecuteQueryRequest(query, scope, page, sorted, pagesize, ascending, (int)groupingMode);

            string serializedPayload = JsonSerializer.Serialize(req, AppJsonContext.Default.ExecuteQueryRequest);

            FireAndTrackQueryAsync(serializedPayload, action);
        }

        /// <summary>
        /// The same GUID is the key in _pendingQueryActions and the envelope id, passed to
        /// SendRequestAsync as presetRequestId. The server can therefore return it as the
        /// notification's requestId. The callback is stored before sending, so a fast response can
        /// still find it.
        /// </summary>
        private async Task FireAndTrackQueryAsync(string serializedPayload, Action<CCQueryResult> action)
        {
            // Generate a clean independent Guid string
            string generatedMessageId = Guid.NewGuid().ToString();

            // Map the track ID to the UI lambda callback
            _pendingQueryActions[generatedMessageId] = action;

            try
            {
                // Pass generatedMessageId down to SendRequestAsync so wrapper matches exactly
                 SendRequestAsync("ExecuteQuery", serializedPayload, generatedMessageId);
            }
            catch (Exception ex)
            {
                _pendingQueryActions.TryRemove(generatedMessageId, out _);
                Console.WriteLine("[Proxy Error] Socket failed to transmit query frame: " + ex.Message);
            }

            await Task.CompletedTask;
        }

        public void GenerateCompletionItems(string text, int caret, Action<System.Collections.Generic.List<string>> action)
        {
            // Uri.EscapeDataString percent-encodes the text, so quotes and backslashes cannot
            // break the hand-built JSON. For example, a"b is sent as a%22b and a space as %20, so
            // the receiver sees encoded text. The caret goes in as a bare number.
            string payload = "{\"text\":\"" + Uri.EscapeDataString(text) + "\"," + $"\"caret\":{caret}" + "}";

            this.ExecuteServerCommandAsync<System.Collections.Generic.List<string>>(
                "GenerateCompletionItems",
                payload,
                action,
                AppJsonContext.Default.ListString
            );
        }
        /// <summary>
        /// The command sent is "GetAnalysisData", so the reply must arrive as event
        /// "GetAnalysisDataResponse". No parameters are sent.
        /// </summary>
        public void GetAnalyisData(Action<AnalysisData> action)
        {
            // Fetching project analysis data takes no parameters
            this.ExecuteServerCommandAsync<AnalysisData>(
                "GetAnalysisData",
                string.Empty,
                action,
                AppJsonContext.Default.AnalysisData
            );
        }
        /// <summary>
        /// The parameters are serialized with their source-generated metadata. With a null callback
        /// and null typeInfo, any reply is parsed by reflection and then dropped.
        /// </summary>
        public void SaveProject(string path, string content)
        {
            var request = new GalveNo.API.SaveProjectParams
            {
                Path = path,
                Content = content
            };

            // 2. Serialize the parameters using the strictly typed execution context
            var payload = JsonSerializer.Serialize(request, AppJsonContext.Default.SaveProjectParams);

            // 3. Emit payload, explicitly providing null for action delegates and typeInfo mapping
            this.ExecuteServerCommandAsync<object>("SaveProject", payload, null, null);
        }

        /// <summary>
        /// The parameterless commands from here on send an empty payload and pass no callback, so
        /// they only send. Any "&lt;command&gt;Response" that comes back is parsed and discarded.
        /// </summary>
        public void UpdateMatrix()
        {
            // Passing string.Empty bypasses the need for an empty anonymous class object `new { }`
            this.ExecuteServerCommandAsync<object>(
                "UpdateMatrix",
                string.Empty,
                null,
                null
            );
        }

        /// <summary>
        /// Doubled braces in the interpolated string become literal braces, so index 7 produces
        /// {"index":7}.
        /// </summary>
        public void OpenHorizontalNode(int index)
        {
            // Manually building the JSON string is highly optimized and avoids anonymous object allocation entirely
            var payload = $"{{\"index\":{index}}}";

            this.ExecuteServerCommandAsync<object>(
                "OpenHorizontalNode",
                payload,
                null,
                null
            );
        }

        public void Triangularize()
        {
            this.ExecuteServerCommandAsync<object>(
                "Triangularize",
                string.Empty,
                null,
                null
            );
        }

        public void RemoveEmptyRows()
        {
            this.ExecuteServerCommandAsync<object>(
                "RemoveEmptyRows",
                string.Empty,
                null,
                null
            );
        }

        public void RemoveEmptyColumns()
        {
            this.ExecuteServerCommandAsync<object>(
                "RemoveEmptyColumns",
                string.Empty,
                null,
                null
            );
        }

        public void RemoveEmptyRowsColumns()
        {
            this.ExecuteServerCommandAsync<object>(
                "RemoveEmptyRowsColumns",
                string.Empty,
                null,
                null
            );
        }

        public void RemoveThirdPartyRows()
        {
            this.ExecuteServerCommandAsync<object>(
                "RemoveThirdPartyRows",
                string.Empty,
                null,
                null
            );
        }

        public void RemoveApplicationRows()
        {
            this.ExecuteServerCommandAsync<object>(
                "RemoveApplicationRows",
                string.Empty,
                null,
                null
            );
        }

        public void SwapHeaders()
        {
            this.ExecuteServerCommandAsync<object>(
                "SwapHeaders",
                string.Empty,
                null,
                null
            );
        }

        public void CopyMatrixVerticalToHorizontal()
        {
            this.ExecuteServerCommandAsync<object>(
                "CopyMatrixVerticalToHorizontal",
                string.Empty,
                null,
                null
            );
        }

        public void CopyMatrixHorizontalToVertical()
        {
            this.ExecuteServerCommandAsync<object>(
                "CopyMatrixHorizontalToVertical",
                string.Empty,
                null,
                null
            );
        }

        public void OnMatrixUndo()
        {
            this.ExecuteServerCommandAsync<object>(
                "OnMatrixUndo",
                string.Empty,
                null,
                null
            );
        }

        public void OnMatrixRedo()
        {
            this.ExecuteServerCommandAsync<object>(
                "OnMatrixRedo",
                string.Empty,
                null,
                null
            );
        }

        public void OnCellWeightChanged(string newWeight)
        {
            // Passing single primitive parameters straight as JSON properties
            var payload = "{\"newWeight\":\"" + JsonEncodedText.Encode(newWeight ?? string.Empty).ToString() + "\"}";

            this.ExecuteServerCommandAsync<object>(
                "OnCellWeightChanged",
                payload,
                null,
                null
            );
        }

        public void ViewProjectsOnMatrix()
        {
            this.ExecuteServerCommandAsync<object>(
                "ViewProjectsOnMatrix",
                string.Empty,
                null,
                null
            );
        }

        public void ViewApplicationProjectsOnMatrix()
        {
            this.ExecuteServerCommandAsync<object>(
                "ViewApplicationProjectsOnMatrix",
                string.Empty,
                null,
                null
            );
        }

        public void ViewNamespacesOnMatrix()
        {
            this.ExecuteServerCommandAsync<object>(
                "ViewNamespacesOnMatrix",
                string.Empty,
                null,
                null
            );
        }

        public void ViewApplicationNamespacesOnMatrix()
        {
            this.ExecuteServerCommandAsync<object>(
                "ViewApplicationNamespacesOnMatrix",
                string.Empty,
                null,
                null
            );
        }

        public void SetBindingNone()
        {
            this.ExecuteServerCommandAsync<object>(
                "SetBindingNone",
                string.Empty,
                null,
                null
            );
        }

        public void SetBinding()
        {
            this.ExecuteServerCommandAsync<object>(
                "SetBinding",
                string.Empty,
                null,
                null
            );
        }

        public void SetBindingIndex()
        {
            this.ExecuteServerCommandAsync<object>(
                "SetBindingIndex",
                string.Empty,
                null,
                null
            );
        }

        public void CloseHorizontalNode(int index)
        {
            // Explicitly constructing JSON string avoids runtime anonymous struct allocation
            var payload = $"{{\"index\":{index}}}";

            this.ExecuteServerCommandAsync<object>(
                "CloseHorizontalNode",
                payload,
                null,
                null
            );
        }

        public void OpenVerticalNode(int index)
        {
            var payload = $"{{\"index\":{index}}}";

            this.ExecuteServerCommandAsync<object>(
                "OpenVerticalNode",
                payload,
                null,
                null
            );
        }

        public void CloseVerticalNode(int index)
        {
            var payload = $"{{\"index\":{index}}}";

            this.ExecuteServerCommandAsync<object>(
                "CloseVerticalNode",
                payload,
                null,
                null
            );
        }

        public void OpenMatrixCell(int nodeA, int nodeB)
        {
            var payload = $"{{\"nodeA\":{nodeA},\"nodeB\":{nodeB}}}";

            this.ExecuteServerCommandAsync<object>(
                "OpenMatrixCell",
                payload,
                null,
                null
            );
        }


        /// <summary>
        /// After sending Recycle, the method clears _pending and every notification handler. That
        /// includes the handlers from Init, LoadProject and the query router, and the Recycle
        /// response handler itself, because it is registered before the first await. Push events
        /// are dropped until those handlers are registered again.
        /// </summary>
        public void Recycle()
        {
            // 1. Dispatch graceful teardown message down the socket, ignoring responses
            this.ExecuteServerCommandAsync<object>(
                "Recycle",
                string.Empty,
                null,
                null
            );

            // 2. Clear local pending request trackers and reset state
            // This ensures the client is ready for a completely fresh analysis start phase
            _pending.Clear();
            lock (_notificationHandlers)
            {
                _notificationHandlers.Clear();
            }
        }

        public void GetMetrics(int nodeBase, Action<CCMetricData> action)
        {
            // The node id is sent as a bare integer property; the reply is parsed with the metric
            // type's generated metadata.
            var payload = $"{{\"nodeBase\":{nodeBase}}}";

            this.ExecuteServerCommandAsync<CCMetricData>(
                "GetMetrics",
                payload,
                action,
                AppJsonContext.Default.CCMetricData
            );
        }

        /// <summary>
        /// The ids are joined into a JSON array: [3, 8] becomes {"nodes":[3,8]}, and a null list
        /// becomes {"nodes":[]}. The reply is a map from id to path.
        /// </summary>
        public void GetNodesPaths(List<int> nodes, Action<Dictionary<int, string>> action)
        {
            // 1. Manually format the integer list into a JSON array string manually
            var nodesJsonArray = nodes != null ? string.Join(",", nodes) : string.Empty;
            var payload = $"{{\"nodes\":[{nodesJsonArray}]}}";

            // 2. Pass the pre-registered dictionary map type info context
            this.ExecuteServerCommandAsync<Dictionary<int, string>>(
                "GetNodesPaths",
                payload,
                action,
                AppJsonContext.Default.NodePathsMap
            );
        }

        public void CreateProject(string projectName, 
            string projectPath, 
            string lang, 
            string standard,
            bool isPhysical, 
            bool isCERT, 
            bool isCWE, 
            bool isMisra, 
            bool isAutoSar, 
            bool isToOverride, 
            System.Action<string> action)
        {
        }

        public void GetSolutionConfigurations(string filepath, System.Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<string>, string> action) { }
        public void CheckIfValidCMake(string filepath, System.Action<bool> action) { }

        public void GetCodeTreeInitialData(Action<GalveNo.API.CodeModel.CodeTreeData> action)
        {
            this.ExecuteServerCommandAsync<GalveNo.API.CodeModel.CodeTreeData>(
                "GetCodeTreeInitialData",
                string.Empty,
                action,
                AppJsonContext.Default.CodeTreeData
            );
        }

        public void GetNamespaceChildren(int nodeId, Action<GalveNo.API.CodeModel.CodeTreeData> action)
        {
            var payload = $"{{\"nodeId\":{nodeId}}}";

            this.ExecuteServerCommandAsync<GalveNo.API.CodeModel.CodeTreeData>(
                "GetNamespaceChildren",
                payload,
                action,
                AppJsonContext.Default.CodeTreeData
            );
        }

        public void GetCodeInsightData(int nodeId, Action<GalveNo.API.CodeInsight.CodeInsightData> action)
        {
            var payload = $"{{\"nodeId\":{nodeId}}}";

            this.ExecuteServerCommandAsync<GalveNo.API.CodeInsight.CodeInsightData>(
                "GetCodeInsightData",
                payload,
                action,
                AppJsonContext.Default.CodeInsightData
            );
        }

        public void GetParentNamespace(int nodeId, Action<GalveNo.API.CodeModel.NodeBaseProxy> action)
        {
            var payload = $"{{\"nodeId\":{nodeId}}}";

            this.ExecuteServerCommandAsync<GalveNo.API.CodeModel.NodeBaseProxy>(
                "GetParentNamespace",
                payload,
                action,
                AppJsonContext.Default.NodeBaseProxy
            );
        }
        public void GetNodeDependencies(int codeEntity, Action<System.Collections.Generic.List<GalveNo.API.CodeModel.NodeBaseProxy>,
            System.Collections.Generic.List<GalveNo.API.CodeModel.NodeBaseProxy>,
            System.Collections.Generic.Dictionary<int, GalveNo.API.CodeModel.NodeBaseProxy>> action)
        {
            // The reply comes as a single wrapper object, which the callback unpacks into callers,
            // callees and the dependency map. That lets one generated type describe a
            // three-argument result.
            var payload = $"{{\"codeEntity\":{codeEntity}}}";

            // 1. Request data directly using the pre-registered wrapper context
            this.ExecuteServerCommandAsync<NodeDependenciesWrapper>(
                "GetNodeDependencies",
                payload,
                result =>
                {
                    // 2. Intercept the wrapper on arrival and map down the inner fields to the original 3-param callback shape
                    action?.Invoke(result.Callers, result.Callees, result.DependencyMap);
                },
                AppJsonContext.Default.NodeDependenciesWrapper
            );
        }

        /// <summary>
        /// The reply is a bare JSON integer, parsed with the Int32 metadata.
        /// </summary>
        public void CreateTreemap(Action<int> action)
        {
            // Passing an empty payload correctly bypasses anonymous object allocation
            this.ExecuteServerCommandAsync<int>(
                "CreateTreemap",
                string.Empty,
                action,
                AppJsonContext.Default.Int32
            );
        }

        public void RefreshTreemap(int id, int width, int height)
        {
            // Manually constructs the payload string avoiding anonymous object allocation
            var payload = $"{{\"id\":{id},\"width\":{width},\"height\":{height}}}";

            this.ExecuteServerCommandAsync<object>(
                "RefreshTreemap",
                payload,
                null,
                null
            );
        }

        public void GetSourceContent(int nodeId, Action<string> action)
        {
            // The reply is a JSON string, parsed with the String metadata and handed to the
            // callback.
            var payload = $"{{\"nodeId\":{nodeId}}}";

            this.ExecuteServerCommandAsync<string>(
                "GetSourceContent",
                payload,
                action,
                AppJsonContext.Default.String
            );
        }

        public void GetSourceFileData(int nodeId, Action<GalveNo.API.CodeModel.SourceFileDTO> action)
        {
            var payload = $"{{\"nodeId\":{nodeId}}}";

            // 1. Pass the pre-registered DTO type info context down to the execution executor
            this.ExecuteServerCommandAsync<GalveNo.API.CodeModel.SourceFileDTO>(
                "GetSourceFileData",
                payload,
                action,
                AppJsonContext.Default.SourceFileDTO
            );
        }

        public void CalculateConnectedComponents(int nodeId, Action<System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GalveNo.API.CodeModel.NodeBaseProxy>>> action)
        {
            var payload = $"{{\"nodeId\":{nodeId}}}";

            // Maps back through the generic executor wrapper to handle local UI thread execution cleanly
            this.ExecuteServerCommandAsync<System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GalveNo.API.CodeModel.NodeBaseProxy>>>(
                "CalculateConnectedComponents",
                payload,
                action,
                AppJsonContext.Default.ComponentConnectedMap
            );
        }

        /// <summary>
        /// No parameters are sent; the reply is parsed as a list of chats with the generated list
        /// metadata.
        /// </summary>
        public void LoadChats(Action<System.Collections.Generic.List<BrinoVelChat>> action)
        {
            // 1. Pass empty string payload to eliminate anonymous object allocations
            // 2. Provide pre-registered type info context for nested list deserialization
            this.ExecuteServerCommandAsync<System.Collections.Generic.List<BrinoVelChat>>(
                "LoadChats",
                string.Empty,
                action,
                AppJsonContext.Default.ListBrinoVelChat
            );
        }

        public void TreatQuery(int chatId, string gptquery, Action<AIResponse> action)
        {
            // 1. Escape string inputs to ensure special characters don't break manual JSON string parsing
            var payload = $"{{\"chatId\":{chatId},\"gptquery\":\"{Uri.EscapeDataString(gptquery)}\"}}";

            // 2. Pass the pre-registered DTO type info context down to the execution executor
            this.ExecuteServerCommandAsync<AIResponse>(
                "TreatQuery",
                payload,
                action,
                AppJsonContext.Default.AIResponse
            );
        }

        public void AddNewChat(string name, Action<BrinoVelChat> action)
        {
            // 1. Escape string properties cleanly without runtime anonymous object allocations
            var payload = "{\"name\":\"" + Uri.EscapeDataString(name) + "\"}";

            // 2. Pass strongly defined type info layout tracking down the callback pipeline
            this.ExecuteServerCommandAsync<BrinoVelChat>(
                "AddNewChat",
                payload,
                action,
                AppJsonContext.Default.BrinoVelChat
            );
        }

        public void InitNamedPipe(string pipe)
        {
            // 1. Escape inputs to prevent special characters from breaking manual JSON string formation
            var payload = "{\"pipe\":\"" + Uri.EscapeDataString(pipe) + "\"}";

            // 2. Dispatch fire-and-forget command with explicit null configuration mapping
            this.ExecuteServerCommandAsync<object>(
                "InitNamedPipe",
                payload,
                null,
                null
            );
        }

        public void AnalyzeProject(string projectPath, GalveNo.API.CodeModel.SonarQubeConfig sonarConfig, string outputFolder, bool isFullAnalysis)
        {
            // 1. Encapsulate multiple method parameters into our shared execution context class
            var request = new GalveNo.API.AnalyzeProjectRequest(projectPath, sonarConfig, outputFolder, isFullAnalysis);
            var payload = JsonSerializer.Serialize(request, AppJsonContext.Default.AnalyzeProjectRequest);

            // 2. Dispatch silently with explicit null configurations
            this.ExecuteServerCommandAsync<object>(
                "AnalyzeProject",
                payload,
                null,
                null
            );
        }

        public void AnalyzeProjectFromConsole(string[] args, Action<int> action)
        {
            // 1. Bundle array parameter into our lightweight execution request class
            var request = new GalveNo.API.AnalyzeConsoleRequest(args);
            var payload = JsonSerializer.Serialize(request, AppJsonContext.Default.AnalyzeConsoleRequest);

            // 2. Dispatch execution cleanly, providing the explicit pre-registered Int32 type metadata
            this.ExecuteServerCommandAsync<int>(
                "AnalyzeProjectFromConsole",
                payload,
                action,
                AppJsonContext.Default.Int32
            );
        }

        public void AbortAnalysis()
        {
            // 1. Dispatch dedicated fire-and-forget instruction using explicit null arguments
            this.ExecuteServerCommandAsync<object>(
                "AbortAnalysis",
                string.Empty,
                null,
                null
            );
        }

        public void GetMostRecentProjects(bool includeMetrics, Action<List<ProjectDescriptor>> action)
        {
        }

        public void GetAllAnalysis(string path, Action<System.Collections.Generic.List<string>, string> action)
        {
            // 1. Manually escape operational string path properties using built-in utility library calls
            var payload = "{\"path\":\"" + Uri.EscapeDataString(path) + "\"}";

            // 2. Pass using our decoupled wrapper container, pre-registered via AppJsonContext
            this.ExecuteServerCommandAsync<AllAnalysisResult>(
                "GetAllAnalysis",
                payload,
                result =>
                {
                    // 3. Deconstruct container locally to satisfy original callback handler shape
                    action?.Invoke(result.AnalysisNames, result.SelectedAnalysis);
                },
                AppJsonContext.Default.AllAnalysisResult
            );
        }

        public void CompareAnalyses(string firstproject, string firstanalysis, string secondproject, string secondanalysis)
        {
            // Explicitly construct the escaped properties into a single JSON payload string
            var payload = "{\"firstproject\":\"" + Uri.EscapeDataString(firstproject) + "\",\"firstanalysis\":\"" + Uri.EscapeDataString(firstanalysis) + "\",\"secondproject\":\"" + Uri.EscapeDataString(secondproject) + "\",\"secondanalysis\":\"" + Uri.EscapeDataString(secondanalysis) + "\"}";

            // Send the command across the socket without processing a response payload, 
            // completely eliminating the need for manual callback parsing.
            this.ExecuteServerCommandAsync<object>(
                "CompareAnalyses",
                payload,
                null,
                null
            );
        }

        public void GetItemsToCompareWith(Action<System.Collections.Generic.List<GalveNo.API.CodeModel.BaselineInfo>> action)
        {
            // 1. Pass empty string payload to strictly eliminate anonymous payload construction
            // 2. Provide the matching pre-registered AOT list type info layout tracking config
            this.ExecuteServerCommandAsync<System.Collections.Generic.List<GalveNo.API.CodeModel.BaselineInfo>>(
                "GetItemsToCompareWith",
                string.Empty,
                action,
                AppJsonContext.Default.ListBaselineInfo
            );
        }

        public void ExportNodesOnMatrix(System.Collections.Generic.List<int> nodes)
        {
            // Manually format the integer list into a JSON array string manually
            var nodesJsonArray = nodes != null ? string.Join(",", nodes) : string.Empty;
            var payload = $"{{\"nodes\":[{nodesJsonArray}]}}";

            // Dispatch the fire-and-forget command with explicit null context mappings
            this.ExecuteServerCommandAsync<object>(
                "ExportNodesOnMatrix",
                payload,
                null,
                null
            );
        }

        public void HighlightOnTreemap(int id, DetailLevel detailLevel, int width, int height, System.Collections.Generic.List<int> selectedNodes)
        {
            // The detail level is interpolated as its enum name inside quotes, and the selection
            // becomes a JSON array. For example, id 2 with nodes [4,5] gives
            // "selectedNodes":[4,5].
            var selectedNodesArray = selectedNodes != null ? string.Join(",", selectedNodes) : string.Empty;
            var payload = $"{{\"id\":{id}," +
                          $"\"detailLevel\":\"{detailLevel}\"," +
                          $"\"width\":{width}," +
                          $"\"height\":{height}," +
                          $"\"selectedNodes\":[{selectedNodesArray}]}}";

            this.ExecuteServerCommandAsync<object>(
                "HighlightOnTreemap",
                payload,
                null,
                null
            );
        }

        public void GetMovedPointIntreemap(int id, int x, int y, Action<GalveNo.API.Query.CCMetricData> action)
        {
            // 1. Manually construct the coordinate payload string
            var payload = $"{{\"id\":{id},\"x\":{x},\"y\":{y}}}";

            // 2. Dispatch using the strictly typed context mapping context
            this.ExecuteServerCommandAsync<GalveNo.API.Query.CCMetricData>(
                "GetMovedPointIntreemap",
                payload,
                action,
                AppJsonContext.Default.CCMetricData
            );
        }

        public void GetExtendedNodeBase(int nodeId, Action<GalveNo.API.CodeModel.ExtendedNodeBase> action)
        {
            // 1. Construct JSON parameter string manually to bypass reflection allocations
            var payload = $"{{\"nodeId\":{nodeId}}}";

            this.ExecuteServerCommandAsync<GalveNo.API.CodeModel.ExtendedNodeBase>(
                "GetExtendedNodeBase",
                payload,
                action,
                AppJsonContext.Default.ExtendedNodeBase
            );
        }

        public void GetCodeElementId(string fullname, Action<GalveNo.API.CodeModel.NodeBaseProxy> action)
        {
            // 1. Escape the input to ensure special characters don't break manual JSON string formatting
            var payload = "{\"fullname\":\"" + Uri.EscapeDataString(fullname) + "\"}";

            // 2. Dispatch using the strictly typed context mapping context
            this.ExecuteServerCommandAsync<GalveNo.API.CodeModel.NodeBaseProxy>(
                "GetCodeElementId",
                payload,
                action,
                AppJsonContext.Default.NodeBaseProxy
            );
        }

        public void GetMetricsData(System.Action<System.Collections.Generic.List<GalveNo.CodeModel.TrendMetricsData>, GalveNo.CodeModel.TrendMetricsData, GalveNo.CodeModel.TrendMetricsData> action)
        {
            // 1. Pass empty string payload to explicitly eliminate anonymous object allocations
            // 2. Map execution through our local wrapper container for explicit AOT type context resolution
            this.ExecuteServerCommandAsync<GalveNo.API.MetricsDataResult>(
                "GetMetricsData",
                string.Empty,
                result =>
                {
                    // 3. Deconstruct fields cleanly in memory to satisfy the original 3-param signature
                    action?.Invoke(
                        result?.MetricsList ?? new System.Collections.Generic.List<GalveNo.CodeModel.TrendMetricsData>(),
                        result?.FirstOptionalTrend,
                        result?.SecondOptionalTrend
                    );
                },
                AppJsonContext.Default.MetricsDataResult
            );
        }

        public void ExecuteChatAction(AIMessage message, Action<AIResponse> action)
        {
            // Serialize first to keep it simple, but Source Generator handles the inner object
            var messageJson = JsonSerializer.Serialize(message, AppJsonContext.Default.AIMessage);
            var payload = "{\"message\":" + messageJson + "}";

            // Pass AppJsonContext.Default.AIResponse directly as the execution wrapper expects
            this.ExecuteServerCommandAsync<AIResponse>(
                "ExecuteChatAction",
                payload,
                action,
                AppJsonContext.Default.AIResponse
            );
        }

        public void AddChatMessage(int chatId, int nodeId, BrinoVel.Model.Tokens.Links.ActionKind actionKind)
        {
            // 1. Manually build the flat JSON object payload string
            var payload = $"{{\"chatId\":{chatId}," +
                          $"\"nodeId\":{nodeId}," +
                          $"\"actionKind\":\"{actionKind}\"}}";

            // 2. Dispatch fire-and-forget command with explicit null configuration mapping
            this.ExecuteServerCommandAsync<object>(
                "AddChatMessage",
                payload,
                null,
                null
            );
        }
        public void LoadChat(int chatId, Action<BrinoVelChat> action)
        {
            // 1. Manually layout the single integer properties into our JSON request payload
            var payload = $"{{\"chatId\":{chatId}}}";

            // 2. Pass execution parameters down with the chat type info mapping context
            this.ExecuteServerCommandAsync<BrinoVelChat>(
                "LoadChat",
                payload,
                action,
                AppJsonContext.Default.BrinoVelChat
            );
        }

        public void GetAllProjectAnalysis(Action<System.Collections.Generic.List<GalveNo.CodeModel.CCAnalysis>> action)
        {
            // 1. Pass empty string payload to explicitly eliminate anonymous payload allocations
            // 2. Provide the matching pre-registered AOT list type info layout tracking config
            this.ExecuteServerCommandAsync<System.Collections.Generic.List<GalveNo.CodeModel.CCAnalysis>>(
                "GetAllProjectAnalysis",
                string.Empty,
                action,
                AppJsonContext.Default.ListCCAnalysis
            );
        }

        public void LoadSpecificAnalysis(string analysisPath)
        {
            // 1. Escape the analysis file path using standard built-in library utilities
            var payload = "{\"analysisPath\":\"" + Uri.EscapeDataString(analysisPath) + "\"}";

            // 2. Dispatch as a fire-and-forget command with explicit null configuration mapping
            this.ExecuteServerCommandAsync<object>(
                "LoadSpecificAnalysis",
                payload,
                null,
                null
            );
        }

        public void GetLogs(Action<System.Collections.Generic.List<GalveNo.API.Analysis.CLogEntry>> action)
        {
            // 1. Pass empty string payload to strictly eliminate anonymous payload construction
            // 2. Provide the matching pre-registered AOT list type info layout tracking config
            this.ExecuteServerCommandAsync<System.Collections.Generic.List<GalveNo.API.Analysis.CLogEntry>>(
                "GetLogs",
                string.Empty,
                action,
                AppJsonContext.Default.ListCLogEntry
            );
        }

        public void TryManualActivation(string manualResponse, System.Action<GalveNo.API.Licensing.LicenseData> action)
        {
        }

        public void GetIssueData(int issueId, System.Action<GalveNo.API.CodeModel.NodeBaseProxy, int, string> action)
        {
            // The reply wrapper is unpacked into the node, the line number and the description for
            // the three-argument callback.
            var payload = $"{{\"issueId\":{issueId}}}";

            // 1. Execute against wrapper class to enforce AOT-safe deserialization
            this.ExecuteServerCommandAsync<GalveNo.API.IssueDataResult>(
                "GetIssueData",
                payload,
                result => {
                    action?.Invoke(result.NodeProxy, result.LineNumber, result.Description);
                },
                AppJsonContext.Default.IssueDataResult
            );
        }

        public string GetReportPath()
        {
            return null;
        }

        public void ScopeChanged(string name, System.Collections.Generic.HashSet<int> elements)
        {
        }

        public void GetQualityInsights(string scope, Action<GalveNo.API.Dashboard.InsightsData> action)
        {
            // 1. Manually construct the string-based JSON property payload cleanly
            var payload = "{\"scope\":\"" + Uri.EscapeDataString(scope) + "\"}";

            // 2. Dispatch using the strictly typed context layout tracking config
            this.ExecuteServerCommandAsync<GalveNo.API.Dashboard.InsightsData>(
                "GetQualityInsights",
                payload,
                action,
                AppJsonContext.Default.InsightsData
            );
        }

        public void GetEditors(System.Action<bool, string, string, string, string> action)
        {
        }

        public void SaveEditorTool(bool VSPrefered, string path, string args, System.Action<string> action)
        {
        }

        public void SaveDiffTool(string path, string args, System.Action<string> action)
        {
        }

        public void ReviewSourceFileForNode(int node)
        {
            // The anonymous object is reflection-serialized with its property name unchanged, so
            // node 5 is sent as {"Node":5}. No reply is handled.
            var reviewPayload = new { Node = node };
            this.ExecuteServerCommandAsync<object>(
                "ReviewSourceFileForNode",
                reviewPayload,
                null,
                null
            );
        }

        /// <summary>
        /// The reply shape for ActivateLicenseKey. It is read by reflection, because that call
        /// passes no type info.
        /// </summary>
        public class LicenseActivationWrapper
        {
            public string ValidationMessage { get; set; } = string.Empty;
            public GalveNo.API.Licensing.LicenseData LicenseStatus { get; set; }
        }

        public void ActivateLicenseKey(string licenseKey, Action<string, LicenseData> action)
        {
            // The key is wrapped in an anonymous object and serialized by reflection as
            // {"LicenseKey":...}. The wrapper's two fields become the callback's message and
            // license arguments.
            var payload = new { LicenseKey = licenseKey };

            // Route execution using the explicit wrapper container structure
            this.ExecuteServerCommandAsync<LicenseActivationWrapper>(
                "ActivateLicenseKey",
                payload,
                result =>
                {
                    action?.Invoke(result.ValidationMessage, result.LicenseStatus);
                },
                null
            );
        }
        public void DoUpdateTreemapShowColor(int id, bool showColor, int width, int height, System.Collections.Generic.List<int> selectedNodes)
        {
            // bool.ToString gives "True" or "False", and ToLower turns that into the JSON literals
            // true and false. The command name ends in "Selected", so its reply event is
            // "DoUpdateTreemapShowColorSelectedResponse".
            var selectedNodesArray = selectedNodes != null ? string.Join(",", selectedNodes) : string.Empty;

            // Manually assemble the properties avoiding anonymous types
            var payload = $"{{\"id\":{id}," +
                          $"\"showColor\":{showColor.ToString().ToLower()}," +
                          $"\"width\":{width}," +
                          $"\"height\":{height}," +
                          $"\"selectedNodes\":[{selectedNodesArray}]}}";

            this.ExecuteServerCommandAsync<object>(
                "DoUpdateTreemapShowColorSelected",
                payload,
                null,
                null
            );
        }

        public void DoUpdateTreemapColor(int id,
            GalveNo.API.Treemap.CityData cityData,
            GalveNo.API.Treemap.MetricApplied metric,
            int width,
            int height,
            System.Collections.Generic.List<int> selectedNodes)
        {
            // Create our unified named record container without allocating a dynamic anonymous layout
            var request = new DoUpdateTreemapColorRequest(id, (int)metric, width, height, cityData, selectedNodes);

            // Serialize cleanly against the local AOT context
            var payload = JsonSerializer.Serialize(request, AppJsonContext.Default.DoUpdateTreemapColorRequest);

            this.ExecuteServerCommandAsync<object>(
                "DoUpdateTreemapColor",
                payload,
                null,
                null
            );
        }

        public void SetCurrentLanguage(string language)
        {
        }

        public void GetCurrentLanguage(System.Action<string> action)
        {
        }

        public void ExportQuery(string query, ExportToWhat exportToWhat, string scope, GalveNo.API.Query.GroupingMode groupingMode, Action<GalveNo.API.Query.CCQueryResult> action)
        {
            // Assemble the parameters into a single payload object
            var req = new
            {
                Query = query,
                ExportToWhat = exportToWhat.ToString(),
                Scope = scope,
                GroupingMode = groupingMode.ToString()
            };

            this.ExecuteServerCommandAsync<GalveNo.API.Query.CCQueryResult>(
                "ExportQueryWithScope",
                req,
                action,
                null
            );
        }

        public void OpenSourceFileForNode(int node, Action<string> action)
        {
            // The node travels as {"Node":n} through reflection, and the command name carries a
            // "WithCallback" suffix. The reply event is therefore that name plus "Response".
            var payload = new { Node = node };

            this.ExecuteServerCommandAsync<string>(
                "OpenSourceFileForNodeWithCallback",
                payload,
                action,
                AppJsonContext.Default.String
            );
        }

        public void OpenSourceFileForImportedIssue(int importedIssue, Action<string> action)
        {
            // The anonymous object is serialized as {"ImportedIssue":n}, and the reply is a JSON
            // string.
            var payload = new { ImportedIssue = importedIssue };

            this.ExecuteServerCommandAsync<string>(
                "OpenSourceFileForImportedIssue",
                payload,
                action,
                AppJsonContext.Default.String
            );
        }

        public void OpenSourceFileForIssue(int issue, Action<string> action)
        {
            // Sent as {"Issue":n} under the "WithCallback" command name. The reply is a JSON
            // string.
            var payload = new { Issue = issue };

            this.ExecuteServerCommandAsync<string>(
                "OpenSourceFileForIssueWithCallback",
                payload,
                action,
                AppJsonContext.Default.String
            );
        }

        public void GetCodeQueryTimeout(Action<int> action)
        {
        }

        public void SaveCodeQueryTimeout(int codeQueryTimeout)
        {
        }

        public void GetAllQualityGatesDesc(Action<System.Collections.Generic.Dictionary<string, string>> action)
        {
            // Leverage the pre-registered Dictionary<string, string> AOT type tracking slot
            this.ExecuteServerCommandAsync<System.Collections.Generic.Dictionary<string, string>>(
                "GetAllQualityGatesDesc",
                string.Empty,
                action,
                AppJsonContext.Default.QualityGatesDescMap
            );
        }

        /// <summary>
        /// The reply shape for GetSonarQubeRules: the rules as JSON text and an error message, both
        /// empty unless the reply sets them.
        /// </summary>
        public class SonarQubeRulesWrapper
        {
            public string RulesJson { get; set; } = string.Empty;
            public string ErrorMessage { get; set; } = string.Empty;
        }

        public void GetSonarQubeRules(GalveNo.API.CodeModel.SonarQubeConfig sonarQubeConfig, System.Action<string, string> action)
        {
            // 1. Wrap the configuration into a single payload object
            var payload = new { SonarQubeConfig = sonarQubeConfig };

            // 2. Target the decoupled execution wrapper
            this.ExecuteServerCommandAsync<BrowserPlatformProxy.SonarQubeRulesWrapper>(
                "GetSonarQubeRules",
                payload,
                result =>
                {
                    action?.Invoke(result.RulesJson, result.ErrorMessage);
                },
                null
            );
        }

        public void GetFullNodeDependencies(int codeEntity, Action<GalveNo.API.CodeModel.NodeDependenciesResult> action)
        {
            // 1. Construct payload manually to bypass anonymous allocations
            var payload = $"{{\"codeEntity\":{codeEntity}}}";

            // 2. Fetch data using the strictly defined container type
            this.ExecuteServerCommandAsync<GalveNo.API.CodeModel.NodeDependenciesResult>(
                "GetFullNodeDependencies",
                payload,
                action,
                AppJsonContext.Default.NodeDependenciesResult
            );
        }

        public void GetAllDependenciesPaths(int startNode, int endNode, Action<System.Collections.Generic.List<int>> action)
        {
            // The two endpoints are sent as numbers, and the reply is a list of node ids.
            var payload = $"{{\"startNode\":{startNode},\"endNode\":{endNode}}}";

            this.ExecuteServerCommandAsync<System.Collections.Generic.List<int>>(
                "GetAllDependenciesPaths",
                payload,
                action,
                AppJsonContext.Default.ListInt32
            );
        }

        public void GetShortestPath(int startNode, int endNode, Action<System.Collections.Generic.List<int>> action)
        {
            // Same request shape as GetAllDependenciesPaths, under a different command and reply
            // event.
            var payload = $"{{\"startNode\":{startNode},\"endNode\":{endNode}}}";

            this.ExecuteServerCommandAsync<System.Collections.Generic.List<int>>(
                "GetShortestPath",
                payload,
                action,
                AppJsonContext.Default.ListInt32
            );
        }

        public void GetImpliedChildrenDependencies(System.Collections.Generic.List<int> entries, Action<System.Collections.Generic.List<int>> action)
        {
            // Manually format the integer list into a JSON array string manually
            var entriesJsonArray = entries != null ? string.Join(",", entries) : string.Empty;
            var payload = $"{{\"entries\":[{entriesJsonArray}]}}";

            this.ExecuteServerCommandAsync<System.Collections.Generic.List<int>>(
                "GetImpliedChildrenDependencies",
                payload,
                action,
                AppJsonContext.Default.ListInt32
            );
        }

        public void GetGraphStateDataWithFullNames(System.Collections.Generic.List<int> nodes, System.Collections.Generic.List<int> addednodes, System.Collections.Generic.List<int> appendednodes, Action<System.Collections.Generic.List<string>, System.Collections.Generic.List<string>, System.Collections.Generic.List<string>> action)
        {
        }

        public void GetGraphStateData(System.Collections.Generic.List<string> nodes, System.Collections.Generic.List<string> addednodes, System.Collections.Generic.List<string> appendednodes, Action<System.Collections.Generic.List<int>, System.Collections.Generic.List<int>, System.Collections.Generic.List<int>> action)
        {
        }

        public void GetPromptMessage(int nodeId, AiPromptConfig promptConfig, PromptContextConfig promptContext, AITag tag, string extraContext, int line, Action<string> action)
        {
            // 1. Encapsulate multiple properties inside our clean named record container
            var req = new GetPromptMessageRequest(nodeId, promptConfig, promptContext, tag, extraContext, line);

            // 2. Serialize payload cleanly against the local client AOT registry
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.GetPromptMessageRequest);

            // 3. Pass typed string mapping across the executor pipeline
            this.ExecuteServerCommandAsync<string>(
                "GetPromptMessage",
                payload,
                action,
                AppJsonContext.Default.String
            );
        }

        public class GraphNamesWrapper
        {
            public System.Collections.Generic.List<string> NodesFullNames { get; set; } = new();
            public System.Collections.Generic.List<string> AddedNodesFullNames { get; set; } = new();
            public System.Collections.Generic.List<string> AppendedNodesFullNames { get; set; } = new();
        }

        public class GraphIdsWrapper
        {
            public System.Collections.Generic.List<int> NodeIds { get; set; } = new();
            public System.Collections.Generic.List<int> AddedNodeIds { get; set; } = new();
            public System.Collections.Generic.List<int> AppendedNodeIds { get; set; } = new();
        }
        public void UpdateGraphFromNodes(
            int idGraph,
            System.Collections.Generic.List<int> currentNode,
            GraphDep graphDep,
            System.Collections.Generic.HashSet<int> addedNodes,
            System.Collections.Generic.List<int> appendedNodes,
            bool isMetricsVisible,
            bool isThirdPartyVisible,
            bool isNewState,
            int elementCenter,
            int maxNodes,
            Action<GraphData> action)
        {
            // Create our single clean named record container wrapper
            var request = new UpdateGraphFromNodesRequest(
                idGraph,
                currentNode,
                (int)graphDep,
                addedNodes,
                appendedNodes,
                isMetricsVisible,
                isThirdPartyVisible,
                isNewState,
                elementCenter,
                maxNodes
            );

            // Serialize cleanly against the AOT context registry
            var payload = JsonSerializer.Serialize(request, AppJsonContext.Default.UpdateGraphFromNodesRequest);

            // Pass into the execution wrapper mapped to GraphData
            this.ExecuteServerCommandAsync<GraphData>(
                "UpdateGraphFromNodes",
                payload,
                action,
                AppJsonContext.Default.GraphData
            );
        }

        public void UpdateGraphInsideElement(
            int idGraph,
            int currentNode,
            System.Collections.Generic.HashSet<int> addedNodes,
            bool isMetricsVisible,
            bool isThirdPartyVisible,
            bool isNewState,
            int elementCenter,
            int maxNodes,
            Action<GraphData> action)
        {
            // Create our clean named record container wrapper
            var request = new UpdateGraphInsideElementRequest(
                idGraph,
                currentNode,
                addedNodes,
                isMetricsVisible,
                isThirdPartyVisible,
                isNewState,
                elementCenter,
                maxNodes
            );

            // Serialize cleanly against the AOT context registry
            var payload = JsonSerializer.Serialize(request, AppJsonContext.Default.UpdateGraphInsideElementRequest);

            // Pass into the execution wrapper mapped to GraphData
            this.ExecuteServerCommandAsync<GraphData>(
                "UpdateGraphInsideElement",
                payload,
                action,
                AppJsonContext.Default.GraphData
            );
        }

        public void GetFullCodeElementName(int id, Action<string> action)
        {
            // Manually structure the JSON primitive property payload
            var payload = $"{{\"id\":{id}}}";

            // Dispatches trip down to execution metadata layout pipeline
            this.ExecuteServerCommandAsync<string>(
                "GetFullCodeElementName",
                payload,
                action,
                AppJsonContext.Default.String
            );
        }

        public void InitTreemap(int id, int nodeId, int width, int height, GalveNo.API.Treemap.CityData cityData)
        {
            // 1. Encapsulate properties inside our unified named record type
            var req = new InitTreemapRequest(id, nodeId, width, height, cityData);

            // 2. Serialize cleanly against the local client AOT registry config
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.InitTreemapRequest);

            // 3. Dispatch fire-and-forget descriptor directly to server
            this.ExecuteServerCommandAsync<object>("InitTreemap", payload, null, null);
        }

        public void ResetMetricViewWithMe(int id, int nodeId, int width, int height, GalveNo.API.Treemap.CityData cityData)
        {
            // 1. Encapsulate properties inside our single container wrapper avoiding anonymous allocation
            var req = new ResetMetricViewRequest(id, nodeId, width, height, cityData);

            // 2. Serialize cleanly against the local client AOT registry
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.ResetMetricViewRequest);

            // 3. Dispatch fire-and-forget downstream across socket tracking
            this.ExecuteServerCommandAsync<object>("ResetMetricView", payload, null, null);
        }

        public void DoUpdateTreemapLevel(int id, DetailLevel detailLevel, int width, int height, GalveNo.API.Treemap.CityData cityData)
        {
            // Wrap parameters inside our strongly typed container record context
            var req = new DoUpdateTreemapLevelRequest(id, detailLevel.ToString(), width, height, cityData);

            // Serialize cleanly via source generator mappings
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.DoUpdateTreemapLevelRequest);

            // Dispatch instruction down the network stack
            this.ExecuteServerCommandAsync<object>("DoUpdateTreemapLevel", payload, null, null);
        }

        public void ModifyCity(int id, int width, int height, GalveNo.API.Treemap.CityData cityData, GalveNo.API.Treemap.CityCommandsData cityCommandsdata, Action<string> action)
        {
            // 1. Package all layout properties into our unified named record type
            var req = new ModifyCityRequest(id, width, height, cityData, cityCommandsdata);

            // 2. Serialize cleanly against the local client AOT registry
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.ModifyCityRequest);

            // 3. Dispatch message and target the string type parser
            this.ExecuteServerCommandAsync<string>(
                "ModifyCity",
                payload,
                action,
                AppJsonContext.Default.String
            );
        }

        public void TreatQueryForCity(string gptquery, Action<AIResponse> action)
        {
            // Escape string manually to prevent syntax breaks without anonymous allocations
            var payload = "{\"gptquery\":\"" + Uri.EscapeDataString(gptquery) + "\"}";

            this.ExecuteServerCommandAsync<AIResponse>(
                "TreatQueryForCity",
                payload,
                action,
                AppJsonContext.Default.AIResponse
            );
        }

        public void DoUpdateTreemapSize(int id,
            MetricApplied metric,
            int width,
            int height,
            GalveNo.API.Treemap.CityData cityData,
            System.Collections.Generic.List<int> selectedNodes)
        {
            // 1. Construct the named request model instance cleanly
            var req = new DoUpdateTreemapSizeRequest(id, metric.ToString(), width, height, cityData, selectedNodes);

            // 2. Serialize against our local client source generator context
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.DoUpdateTreemapSizeRequest);

            this.ExecuteServerCommandAsync<object>(
                "DoUpdateTreemapSize",
                payload,
                null,
                null
            );
        }

        public void StopTour(int id, int width, int height, GalveNo.API.Treemap.CityData cityData, GalveNo.API.Treemap.CityCommandsData cityCommandsdata)
        {
            // 1. Construct the named request model instance cleanly
            var req = new StopTourRequest(id, width, height, cityData, cityCommandsdata);

            // 2. Serialize against our local client source generator context
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.StopTourRequest);

            // 3. Dispatch fire-and-forget command down the network stack
            this.ExecuteServerCommandAsync<object>("StopTour", payload, null, null);
        }

        public void PauseTour(int id)
        {
            // Manually structure the JSON primitive property payload without anonymous objects
            var payload = $"{{\"id\":{id}}}";

            this.ExecuteServerCommandAsync<object>("PauseTour", payload, null, null);
        }

        public void GotoStepTour(int id, int step, int width, int height, GalveNo.API.Treemap.CityData cityData, GalveNo.API.Treemap.CityCommandsData cityCommandsdata)
        {
            // 1. Construct the named request model instance cleanly
            var req = new GotoStepTourRequest(id, step, width, height, cityData, cityCommandsdata);

            // 2. Serialize against our local client source generator context
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.GotoStepTourRequest);

            // 3. Dispatch fire-and-forget command down the network stack
            this.ExecuteServerCommandAsync<object>("GotoStepTour", payload, null, null);
        }

        public void StartTour(int id,
            int width,
            int height,
            GalveNo.API.Treemap.CityData cityData,
            GalveNo.API.Treemap.CityCommandsData cityCommandsdata,
            ZenithMetric metric,
            ZenithScope scope)
        {
            // 1. Package multiple parameters safely inside our unified execution container, casting the fluent outputs to strings locally
            var req = new StartTourRequest(id,
                width,
                height,
                cityData,
                cityCommandsdata,
                metric.ToString(),
                scope.ToString());

            // 2. Serialize explicitly against our local client source generator context
            var payload = JsonSerializer.Serialize(req, AppJsonContext.Default.StartTourRequest);

            // 3. Dispatch dynamic tour state change drop down the network socket pipeline
            this.ExecuteServerCommandAsync<object>("StartTour", payload, null, null);
        }

        public void GetPlatformTerminology(System.Action<GalveNo.API.PlatformTerminology> action)
        {
            // No type info is passed, so the reply is deserialized by reflection.
            this.ExecuteServerCommandAsync<GalveNo.API.PlatformTerminology>("GetPlatformTerminology", string.Empty, action, null);
        }
        public void GetDashboardData(System.Action<GalveNo.API.Dashboard.DashboardData> action)
        {
            // No parameters are sent; the reply is parsed with the generated dashboard metadata.
            this.ExecuteServerCommandAsync<GalveNo.API.Dashboard.DashboardData>(
                "GetDashboardData",
                string.Empty,
                action,
                AppJsonContext.Default.DashboardData
            );
        }

        public void GetSourceFileForImportedIssue(int importedIssue, Action<GalveNo.API.SourceFileInfo> action)
        {
            // Manually construct the JSON primitive property string formatting
            var payload = $"{{\"importedIssue\":{importedIssue}}}";

            this.ExecuteServerCommandAsync<GalveNo.API.SourceFileInfo>(
                "GetSourceFileForImportedIssue",
                payload,
                action,
                AppJsonContext.Default.SourceFileInfo
            );
        }

        public void GetSourceFileForIssue(int issue, Action<GalveNo.API.SourceFileInfo> action)
        {
            // Manually construct the JSON primitive property string formatting
            var payload = $"{{\"Issue\":{issue}}}";

            this.ExecuteServerCommandAsync<GalveNo.API.SourceFileInfo>(
                "GetSourceFileForIssue",
                payload,
                action,
                AppJsonContext.Default.SourceFileInfo
            );
        }

        public void GetSourceFileForNode(int nodeId, Action<GalveNo.API.SourceFileInfo> action)
        {
            // Manually construct the payload with the property name "Node"
            var payload = $"{{\"Node\":{nodeId}}}";

            this.ExecuteServerCommandAsync<GalveNo.API.SourceFileInfo>(
                "GetSourceFileForNode",
                payload,
                action,
                AppJsonContext.Default.SourceFileInfo
            );
        }

        #endregion
    }
}
