/*
 * Turns analysis-library callbacks and request-handler results into JSON "notification" frames
 * sent over a WebSocket. Each method builds a RequestNotification with a fixed or caller-given
 * event name and puts its payload, serialized to a string, into data. Most payloads use
 * source-generated AppJsonContext metadata. Each method then hands the frame to
 * SendNotificationAsync on a thread-pool task that nobody awaits. Callbacks without a socket
 * parameter use the socket stored by InitWebSocket, so it must be called before those events fire,
 * while request handlers pass their own socket. A single semaphore lets only one send from this
 * instance run at a time.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text.Json;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Issue;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;

namespace XDependServer
{
    class XDataProviderNotifications : IProxyNotifications
    {
        /// <summary>
        /// Null until InitWebSocket runs; every callback that takes no socket argument sends
        /// through this one.
        /// </summary>
        WebSocket? socket = null;

        /// <summary>
        /// Later calls replace the stored socket, so the socket-less callbacks always go to the
        /// most recently set client.
        /// </summary>
        public void InitWebSocket(WebSocket webSocket)
        {
            socket = webSocket;
        }

        /// <summary>
        /// The parameter hides the field, so the frame goes to whichever socket the caller passes.
        /// When that socket is not Open, for example after the client closed it, the frame is
        /// dropped silently. Serialization happens before the lock, so a payload that fails to
        /// serialize never waits on the semaphore.
        /// </summary>
        public async Task SendNotificationAsync(WebSocket socket, RequestNotification notification)
        {
            if (socket.State == System.Net.WebSockets.WebSocketState.Open)
            {
                var json = JsonSerializer.Serialize(notification, AppJsonContext.Default.RequestNotification);
                var buffer = System.Text.Encoding.UTF8.GetBytes(json);

                // Ensure this specific call is fully finished before moving on
                await _sendLock.WaitAsync();
                // Send failures are logged here and not rethrown, so the callers' ContinueWith
                // handlers only see exceptions raised before this point, such as serialization
                // errors.
                try
                {
                    await socket.SendAsync(new ArraySegment<byte>(buffer),
                        WebSocketMessageType.Text, true, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    // Log the failure
                    Console.Error.WriteLine($"Error sending WebSocket message: {ex}");
                }
                finally
                {
                    // Released in finally so a failed send cannot leave the lock held and block
                    // every later frame.
                    _sendLock.Release();
                }
              
            }
        }

        /// <summary>
        /// One permit, because a .NET WebSocket does not allow overlapping SendAsync calls. Frames
        /// from concurrent Task.Run calls wait here, but tasks may start in any order and
        /// SemaphoreSlim does not queue waiters strictly first-in-first-out. Two notifications
        /// raised back to back can therefore reach the client in either order.
        /// </summary>
        readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

        public async void IssuesComputed(DashboardData dashboardData)
        {
            // The data field is a string, so the serialized dashboard is embedded as an escaped
            // JSON string inside the frame, and the client has to parse it a second time.
            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "IssuesComputed";
            notification.data = JsonSerializer.Serialize(dashboardData, AppJsonContext.Default.DashboardData);

            // Nothing awaits the task, so the callback returns before the frame is sent, and the
            // continuation only logs faults.
            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        Console.Error.WriteLine($"Notification failed: {t.Exception}");
                    }
                });
        }



        /// <summary>
        /// Sends to the socket passed in rather than the stored one. It is the only event here that
        /// carries requestId. Exceptions while building or serializing the frame are caught and
        /// logged below and never reach the caller.
        /// </summary>
        public async void QueryExecuted(WebSocket socket, string clientRequestId, CCQueryResult queryResult)
        {
            try
            {
                RequestNotification notification = new RequestNotification();
                notification.type = "notification";
                notification.@event = "ExecuteQueryResponse";
                // CRITICAL: Ensure the client's request ID makes it back onto the packet
                notification.requestId = clientRequestId;
                string jsonString = JsonSerializer.Serialize(queryResult, AppJsonContext.Default.CCQueryResult);
                notification.data = jsonString;
                Task.Run(() => SendNotificationAsync(socket, notification))
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            // Log it with the request ID so you know which transaction failed
                            Console.Error.WriteLine($"[Server Error] Notification failed for transaction {clientRequestId}: {t.Exception}");
                        }
                    });
            }
            catch (Exception ex)
            {
                Console.WriteLine("[Server Error] Failed inside QueryExecuted frame builder: " + ex.Message);
            }
        }


        /// <summary>
        /// The event name comes from the caller, so one method answers several request kinds that
        /// all reply with a SourceFileInfo.
        /// </summary>
        public void SendSourceFileResolved(WebSocket socket, string responseEventName, SourceFileInfo sourceInfo)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = responseEventName; // Fires back the correct literal event type name
            notification.data = JsonSerializer.Serialize(sourceInfo, AppJsonContext.Default.SourceFileInfo);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null) Console.Error.WriteLine($"[Server] Delivery failure for {responseEventName}: {t.Exception}");
                });
        }


        /// <summary>
        /// A null MatrixData sends nothing at all.
        /// </summary>
        public void MatrixCalculated(MatrixData matrixData)
        {
            // Guard against library nulls
            if (matrixData == null) return;

            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "MatrixCalculatedResponse";

            try
            {
                // 1. Dimensions extraction mapping
                int dataRows = matrixData.Data?.GetLength(0) ?? 0;
                int dataCols = matrixData.Data?.GetLength(1) ?? 0;
                int extRows = matrixData.ExtendedData?.GetLength(0) ?? 0;
                int extCols = matrixData.ExtendedData?.GetLength(1) ?? 0;

                // 2. MATERIALIZE the 2D Data array into a jagged array
                CellData[][] flattenedData = new CellData[dataRows][];
                for (int i = 0; i < dataRows; i++)
                {
                    flattenedData[i] = new CellData[dataCols];
                    for (int j = 0; j < dataCols; j++)
                    {
                        flattenedData[i][j] = matrixData.Data[i, j];
                    }
                }

                // 3. MATERIALIZE the ExtendedData 2D array into a jagged array
                ExtendedCellData[][] flattenedExtData = new ExtendedCellData[extRows][];
                // Same copy for ExtendedData; its dimensions are independent of Data's, so the two
                // arrays may differ in size.
                for (int i = 0; i < extRows; i++)
                {
                    flattenedExtData[i] = new ExtendedCellData[extCols];
                    for (int j = 0; j < extCols; j++)
                    {
                        flattenedExtData[i][j] = matrixData.ExtendedData[i, j];
                    }
                }

                // 4. Construct the JSON-friendly Clone using your dedicated DTO class
                var cleanPayload = new MatrixDataWireDto
                {
                    IsHeadersEquivalent = matrixData.IsHeadersEquivalent,
                    IsUndoItemAvailable = matrixData.IsUndoItemAvailable,
                    IsRedoItemAvailable = matrixData.IsRedoItemAvailable,

                    HorizontalHeader = matrixData.HorizontalHeader,
                    VerticalHeader = matrixData.VerticalHeader,
                    ColumnsIds = matrixData.ColumnsIds,
                    RowsIds = matrixData.RowsIds,

                    MatrixWeightMode = matrixData.MatrixWeightMode,
                    MatrixBindingMode = matrixData.MatrixBindingMode,

                    // Safe raw arrays!
                    Data = flattenedData,
                    ExtendedData = flattenedExtData
                };

                // 5. Serialize cleanly down to the local web client context
                notification.data = JsonSerializer.Serialize(cleanPayload, AppJsonContext.Default.MatrixDataWireDto);

                // 6. Fire off transmission asynchronously
                Task.Run(() => SendNotificationAsync(socket, notification))
                    .ContinueWith(t =>
                    {
                        if (t.Exception != null)
                        {
                            Console.Error.WriteLine($"[Server] Matrix DTO delivery execution failure: {t.Exception.Message}");
                        }
                    });
            }
            catch (Exception ex)
            {
                // Any failure while copying or serializing is logged, and no frame is sent for
                // that matrix.
                Console.Error.WriteLine($"[Server Error] Mapping layout tracking schemas failed: {ex.Message}");
            }
        }


        /// <summary>
        /// Wraps the query name, occurrence count and status in a QueryResultStatus so the client
        /// receives all three together under QueryResultAvailable.
        /// </summary>
        public void QueryResultAvailable(string name, uint nbOccurences, QueryStatus queryStatus)
        {
            // Setup the matching payload container so the client understands it
            QueryResultStatus queryStatusContainer = new QueryResultStatus();
            queryStatusContainer.Query = name;
            queryStatusContainer.NbOccurences = (int)nbOccurences; // Cast uint down to standard int
            queryStatusContainer.Status = queryStatus;

            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "QueryResultAvailable";
            notification.data = JsonSerializer.Serialize(queryStatusContainer, AppJsonContext.Default.QueryResultStatus);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        Console.Error.WriteLine($"Notification failed: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// Reports this proxy as a browser client on every call.
        /// </summary>
        public bool IsBrowser()
        {
            return true;
        }

        /// <summary>
        /// Sent through the stored socket, so it reaches the client that InitWebSocket last
        /// registered.
        /// </summary>
        public async void SessionOpened(SessionData sessionData)
        {
            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "SessionOpened";
            notification.data = JsonSerializer.Serialize(sessionData, AppJsonContext.Default.SessionData);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        Console.Error.WriteLine($"Notification failed: {t.Exception}");
                    }
                });
        }



        /// <summary>
        /// The caller chooses the event name, so different graph computations share this frame
        /// builder while the client tells them apart by event.
        /// </summary>
        public void GraphCalculated(string notificationName, GraphData graphData)
        {
            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = notificationName;
            notification.data = JsonSerializer.Serialize(graphData, AppJsonContext.Default.GraphData);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        Console.Error.WriteLine($"Notification failed: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// Wraps a standard integer result inside an event frame and dispatches it to the client.
        /// </summary>
        public void SendIntResponse(WebSocket socket, string eventName, int numericalData)
        {
            // data holds the number's decimal text, for example 42 becomes "42", which is also
            // valid JSON for a client that parses data.
            var notification = new RequestNotification
            {
                type = "notification",
                @event = eventName,
                data = numericalData.ToString()
            };

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                        Console.Error.WriteLine($"[{eventName}] Dispatch failed: {t.Exception}");
                });
        }

        /// <summary>
        /// textData is sent as a JSON string literal, quoted and escaped, as the client reads it.
        /// </summary>
        public void SendStringResponse(WebSocket socket, string eventName, string textData)
        {
            // For example, hello becomes the seven characters "hello" including the quotes, unlike
            // SendIntResponse, which sends bare digits.
            var notification = new RequestNotification
            {
                type = "notification",
                @event = eventName,
                data = JsonSerializer.Serialize(textData, AppJsonContext.Default.String)
            };

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                        Console.Error.WriteLine($"[{eventName}] Dispatch failed: {t.Exception}");
                });
        }

        /// <summary>
        /// The list is serialized as a JSON array, for example ["Foo","Bar"], and goes to the
        /// stored socket rather than a caller-given one.
        /// </summary>
        public void SendCompletionItemsResolved(List<string> items)
        {
            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "GenerateCompletionItemsResponse";
            notification.data = JsonSerializer.Serialize(items, AppJsonContext.Default.ListString);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) {
                        Console.Error.WriteLine($"[Server] Completion notification failed: {t.Exception}");
                    }
                });
        }

        public void UpdateGraphDependencies(GraphDependenciesData graphData)
        {
            // This client does not intend to respond back to graph dependency updates
        }

        /// <summary>
        /// settings is not re-serialized, so the caller's text reaches the client unchanged and
        /// must already be in the form the client expects.
        /// </summary>
        public void ProjectOpened(string settings)
        {
            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "ProjectOpenedResponse";
            notification.data = settings; // Passed exactly as the raw string from your event body

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) {
                        Console.Error.WriteLine($"[Server] ProjectOpened broadcast notification delivery failure: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// Sets no data; the event name alone signals that every query has finished.
        /// </summary>
        public void AllQueriesComputed()
        {
            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "AllQueriesComputed";

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        Console.Error.WriteLine($"Notification failed: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// Failures log only the inner exception's message, because a faulted task wraps its error
        /// in an AggregateException.
        /// </summary>
        public void AnalysisProgress(int progress, string text)
        {
            AnalysisProgressDto dataModel = new AnalysisProgressDto()
            {
                Progress = progress,
                Text = text
            };

            RequestNotification notification = new RequestNotification()
            {
                type = "notification",
                @event = "AnalysisProgressResponse",
                data = JsonSerializer.Serialize(dataModel, AppJsonContext.Default.AnalysisProgressDto)
            };

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine("[Server] Progress dispatch failed: " + t.Exception.InnerException?.Message);
                });
        }

        /// <summary>
        /// Category and text travel together in one AnalysisLogDto under AnalysisLogResponse,
        /// through the stored socket.
        /// </summary>
        public void AnalysisLog(string category, string text)
        {
            AnalysisLogDto dataModel = new AnalysisLogDto()
            {
                Category = category,
                Text = text
            };

            RequestNotification notification = new RequestNotification()
            {
                type = "notification",
                @event = "AnalysisLogResponse",
                data = JsonSerializer.Serialize(dataModel, AppJsonContext.Default.AnalysisLogDto)
            };

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine("[Server] Log dispatch failed: " + t.Exception.InnerException?.Message);
                });
        }

        /// <summary>
        /// Reports the analyzed project path together with the analysis exit code under
        /// AnalysisReadyResponse.
        /// </summary>
        public void AnalysisReady(string projectPath, int exitcode)
        {
            AnalysisReadyDto dataModel = new AnalysisReadyDto()
            {
                ProjectPath = projectPath,
                ExitCode = exitcode
            };

            RequestNotification notification = new RequestNotification()
            {
                type = "notification",
                @event = "AnalysisReadyResponse",
                data = JsonSerializer.Serialize(dataModel, AppJsonContext.Default.AnalysisReadyDto)
            };

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine("[Server] Ready notification failed: " + t.Exception.InnerException?.Message);
                });
        }

        /// <summary>
        /// The error text is sent as a quoted and escaped JSON string literal, the same encoding as
        /// SendStringResponse.
        /// </summary>
        public void ProjectError(string error)
        {
            RequestNotification notification = new RequestNotification()
            {
                type = "notification",
                @event = "ProjectErrorResponse",
                data = JsonSerializer.Serialize(error, AppJsonContext.Default.String)
            };

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) {
                        Console.Error.WriteLine($"[Server] ProjectError notification failed: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// Uses an anonymous type and the reflection-based Serialize overload instead of
        /// AppJsonContext. The JSON keys are the member names Nodes, AddedNodes and AppendedNodes
        /// under the default naming, and the client must match them exactly.
        /// </summary>
        public void SendGraphStateFullNamesResolved(WebSocket socket, List<string> nodes, List<string> addednodes, List<string> appendednodes)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "GetGraphStateDataWithFullNamesResponse";

            // Instantly package and flatten the arrays into a lightweight wrapper class
            var payload = new { Nodes = nodes, AddedNodes = addednodes, AppendedNodes = appendednodes };
            notification.data = JsonSerializer.Serialize(payload);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine($"[Server] FullNames query transmission error: {t.Exception}");
                });
        }

        /// <summary>
        /// Null lists or a null map are replaced by empty ones, so the client gets [] or {} instead
        /// of null. The int keys of the map are written as JSON property-name strings, for example
        /// {"7": {...}}.
        /// </summary>
        public void SendNodeDependenciesResolved(WebSocket socket, List<NodeBaseProxy> callers, List<NodeBaseProxy> callees, Dictionary<int, NodeBaseProxy> map)
        {
            var notification = new RequestNotification { type = "notification", @event = "GetNodeDependenciesResponse" };
            var payload = new NodeDependenciesWrapper
            {
                Callers = callers ?? new List<NodeBaseProxy>(),
                Callees = callees ?? new List<NodeBaseProxy>(),
                DependencyMap = map ?? new Dictionary<int, NodeBaseProxy>()
            };
            notification.data = JsonSerializer.Serialize(payload, AppJsonContext.Default.NodeDependenciesWrapper);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine($"[Server] Direct dependency map transmission failed: {t.Exception}");
                });
        }

        /// <summary>
        /// Sends the whole dependency result in one frame under GetFullNodeDependenciesResponse.
        /// </summary>
        public void SendFullNodeDependenciesResolved(WebSocket socket, NodeDependenciesResult result)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "GetFullNodeDependenciesResponse";
            notification.data = JsonSerializer.Serialize(result, AppJsonContext.Default.NodeDependenciesResult);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine($"[Server] Full dependency tree transmission failed: {t.Exception}");
                });
        }

        /// <summary>
        /// For example, the list 1, 2, 3 is sent as the data string "[1,2,3]".
        /// </summary>
        public void SendIntListResponse(WebSocket socket, string eventName, List<int> dataList)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = eventName;
            notification.data = JsonSerializer.Serialize(dataList, AppJsonContext.Default.ListInt32);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine($"[Server] List<int> packet response failure for {eventName}: {t.Exception}");
                });
        }

        /// <summary>
        /// The caller supplies the JsonTypeInfo that matches T, usually from
        /// AppJsonContext.Default. A new payload type then needs only a context entry, not a new
        /// method.
        /// </summary>
        public void SendContextResponse<T>(WebSocket socket, string eventName, T payloadData, System.Text.Json.Serialization.Metadata.JsonTypeInfo<T> typeInfo)
        {
            var notification = new RequestNotification
            {
                type = "notification",
                @event = eventName,
                data = JsonSerializer.Serialize(payloadData, typeInfo)
            };

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t =>
                {
                    if (t.Exception != null)
                    {
                        Console.Error.WriteLine($"[Server] Channel write error for execution command {eventName}: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// Sends the serialized InsightsData under GetQualityInsightsResponse to the socket passed
        /// in.
        /// </summary>
        public void SendQualityInsightsResolved(WebSocket socket, InsightsData insightsData)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "GetQualityInsightsResponse";
            notification.data = JsonSerializer.Serialize(insightsData, AppJsonContext.Default.InsightsData);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) {
                        Console.Error.WriteLine($"[Server] Quality insights packet delivery failure: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// The event name comes from the caller, so several node lookups can reply with a single
        /// NodeBaseProxy.
        /// </summary>
        public void SendNodeProxyResponse(WebSocket socket, string eventName, NodeBaseProxy proxy)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = eventName;
            notification.data = JsonSerializer.Serialize(proxy, AppJsonContext.Default.NodeBaseProxy);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine($"[Server] NodeBaseProxy packet response failure for {eventName}: {t.Exception}");
                });
        }

        /// <summary>
        /// Same anonymous-type shape and key names as the full-name variant, but it carries node
        /// ids and is sent under GetGraphStateDataResponse.
        /// </summary>
        public void SendGraphStateIdsResolved(WebSocket socket, List<int> nodes, List<int> addednodes, List<int> appendednodes)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "GetGraphStateDataResponse";

            // Encapsulate result values into an anonymous status container for transmission
            var payload = new { Nodes = nodes, AddedNodes = addednodes, AppendedNodes = appendednodes };
            notification.data = JsonSerializer.Serialize(payload);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) Console.Error.WriteLine($"[Server] Index mapping query transmission error: {t.Exception}");
                });
        }

        /// <summary>
        /// Sends the metric data for a moved treemap point under GetMovedPointIntreemapResponse.
        /// </summary>
        public void SendMovedPointMetricResolved(WebSocket socket, CCMetricData metricData)
        {
            var notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "GetMovedPointIntreemapResponse";

            notification.data = JsonSerializer.Serialize(metricData, AppJsonContext.Default.CCMetricData);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) {
                        Console.Error.WriteLine($"[Server] Treemap metrics response delivery failure: {t.Exception}");
                    }
                });
        }

        /// <summary>
        /// Sends one step of a treemap render; currentStep and totalSteps let the client track
        /// progress across several frames for the same id.
        /// </summary>
        public void TreemapCalculated(int id, byte[] pngData, int currentStep, int totalSteps, int nodeId, int x, int y)
        {
            RequestNotification notification = new RequestNotification();
            notification.type = "notification";
            notification.@event = "TreemapCalculatedResponse";

            // Base64 turns every 3 bytes into 4 characters, so a 300-byte PNG becomes 400
            // characters. A null pngData makes this call throw ArgumentNullException to the caller
            // before any task starts.
            var base64Image = Convert.ToBase64String(pngData);
            // The keys are the literal property names, and the client must match them exactly.
            var payload = new
            {
                id = id,
                pngBase64 = base64Image,
                currentStep = currentStep,
                totalSteps = totalSteps,
                nodeId = nodeId,
                x = x,
                y = y,
            };
            notification.data = JsonSerializer.Serialize(payload);

            Task.Run(() => SendNotificationAsync(socket, notification))
                .ContinueWith(t => {
                    if (t.Exception != null) {
                        Console.Error.WriteLine($"[Server] Treemap step update delivery failure for ID {id}: {t.Exception}");
                    }
                });
        }
    }
}
