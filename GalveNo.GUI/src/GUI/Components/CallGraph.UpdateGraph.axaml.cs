/*
 * Turns graph data returned by the platform proxy into the call graph view, and re-requests that
 * data when the user changes switches, adds nodes or opens an element. Each request passes the
 * current state (requestedNodes, addedcurrentNodes, currentAppendedNodes, the metrics and
 * third-party flags and the node limit) to PlatformProxy.UpdateGraphFromNodes or
 * UpdateGraphInsideElement with a callback that calls UpdateGraph. UpdateGraph saves the previous
 * state, adopts the new one, builds a compact or normal graph and then focuses, colours and
 * centers it. Header warnings are built from localized inline spans with clickable links. The code
 * also includes reachability, cycle and betweenness helpers over adjacency dictionaries.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using AvaloniaEdit;
using AvaloniaGraphControl;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;
using static AvaloniaGraphControl.GraphPanel;

namespace GalveNo.GUI.Components
{
    /// <summary>
    /// Interaction logic for CallGraph.axaml
    /// </summary>
    public partial class CallGraph : UserControl
    {
        /// <summary>
        /// Callback target for every graph request in this class. The state fields it overwrites
        /// here are the ones the switch handlers later send back to the proxy to rebuild the same
        /// graph. The optional action runs only after the graph is centered or focused.
        /// </summary>
        public void UpdateGraph(GraphData graphData, Action? action = null)
        {
            // The header is hidden first because it is shown again below only when a warning
            // applies to the new data.
            m_currentMiniToolbar = null;
            GraphHeaderLabel.IsVisible = false;

            // The "ExceedLimit" warning takes priority over the compact-mode header, which is
            // skipped further down when this warning is present.
            if(graphData.Warning == "ExceedLimit")
                ShowGraphHeaderForMaxNodes();

            // The theme is read once here because the posted lambdas below use it after this
            // method has returned.
            bool isDark = Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;

            // The previous graph is saved before its fields are overwritten. With dependency
            // direction Both, the full list of displayed node ids is saved; otherwise only the
            // requested nodes are saved. If neither list is set, nothing is saved.
            if (currentGraphDep == GraphDep.Both && currentNodes != null)
                SaveCurrentGraphState(currentNodes, addedcurrentNodes, currentAppendedNodes, currentGraphKind, currentGraphDep, graphData.NewState);
            else if (requestedNodes != null)
                SaveCurrentGraphState(requestedNodes, addedcurrentNodes, currentAppendedNodes, currentGraphKind, currentGraphDep, graphData.NewState);

            // From here on, the fields describe the graph in graphData, so later switch changes
            // re-request this graph rather than the old one.
            currentGraphKind = graphData.GraphKind;
            currentGraphDep = graphData.GraphDep;
            requestedNodes = graphData.RequestedNodes;
            addedcurrentNodes = graphData.AddedNodes;
            currentAppendedNodes = graphData.AppendedNodes;

            // currentNodesSet holds only the requested nodes, while currentNodes holds the id of
            // every node that graphData returns.
            currentNodesSet = new HashSet<int>(requestedNodes);
            currentNodes = graphData.Nodes.Select(n => n.CodeElementId).ToList<int>();

            // The compact view is used when the node count is above CompactLimit or when compact
            // mode is already on. For example, with a limit of 300, a 301-node result is built
            // compact and gets the compact header unless the max-nodes warning was already shown.
            if (graphData.Nodes.Count > m_ParentWindow.GuiSettingsData.CompactLimit || IsCompactMode)
            {
                // No compact header is shown when IsCompactMode is already set, only when the size
                // alone forced the switch.
                if (!IsCompactMode)
                {
                    if (graphData.Warning != "ExceedLimit")
                        ShowGraphHeaderForCompactGraph();
                }

                IsCurrentlyCompact = true;
                graph.Graph = BuildCompactGraph(graphData);
            }
            else
            {
                IsCurrentlyCompact = false;
                graph.Graph = BuildNormalGraph(graphData);
                // The layout method is set only for the normal graph; the compact branch leaves it
                // unchanged.
                graph.LayoutMethod = LayoutMethods.Random;
            }

            // The focused-element path runs only when ElementCenter is neither 0 nor -1. The
            // handlers in this class pass 0 when they want no element focused.
            if (graphData.ElementCenter != 0 && graphData.ElementCenter != -1)
            {
                // Both posts run at Background priority, so they execute after the new graph has
                // been measured and arranged. The first sizes GraphCanvas to the graph bounds
                // before the second scrolls within it.
                Dispatcher.UIThread.Post(() =>
                {
                    var bounds = graph.Bounds;
                    GraphCanvas.Width = bounds.Width;
                    GraphCanvas.Height = bounds.Height;

                    HideSpinner();
                    graph.InvalidateVisual();
                    GraphCanvas.InvalidateMeasure();
                    GraphCanvas.InvalidateVisual();

                }, DispatcherPriority.Background);

                Dispatcher.UIThread.Post(() =>
                {
                    // The view is scrolled so that the focused node ends up where oldPosition was.
                    // For example, if oldPosition is (100,50) and the node is now at (400,250),
                    // the offset grows by (300,200). With no oldPosition, it grows by the node's
                    // full canvas position.
                    var border = SearchCodeEntity(graphData.ElementCenter);
                    if (border != null)
                    {
                        var posBorder = border.TranslatePoint(new Point(0, 0), GraphCanvas);
                        Point delta = posBorder.Value;
                        if (oldPosition.HasValue)
                            delta = posBorder.Value - oldPosition.Value;

                        var offset = ScrollViewer1.Offset;
                        ScrollViewer1.Offset = new Vector(offset.X + delta.X, offset.Y + delta.Y);

                        ChangeBorderColors(border, ColorsManager.SelectedBlue, true, true);
                    }
                    else
                        CenterGraph();

                    // Edges are recoloured here, after layout, because the Connection visuals only
                    // exist once the graph has been rendered. Each one is remeasured so the new
                    // brush takes effect.
                    if (isDark)
                    {
                        foreach (var item in graph.GetVisualDescendants())
                        {
                            if (item is not Control)
                                continue;

                            if (item is Connection c)
                            {
                                c.Brush = Brushes.White;
                                c.InvalidateMeasure();
                            }
                        }
                    }

                    // Runs last, so callers see the graph already focused and coloured.
                    action?.Invoke();
                }, DispatcherPriority.Background);
            }
            else
            {
                // With no element to focus, all steps run synchronously in the calling invocation
                // instead of being posted.
                HideSpinner();
                CenterGraph();

                if (isDark)
                {
                    foreach (var item in graph.GetVisualDescendants())
                    {
                        if (item is not Control)
                            continue;

                        if (item is Connection c)
                        {
                            c.Brush = Brushes.White;
                            c.InvalidateMeasure();
                        }
                    }
                }

                action?.Invoke();
            }
        }

        /// <summary>
        /// The switch has no effect while the compact graph is shown. Otherwise it re-requests the
        /// current graph kind with the new metrics flag and focus 0. An inside-element graph is
        /// rebuilt from the first requested node.
        /// </summary>
        private void MetricsSwitch_IsCheckedChanged(object? sender, RoutedEventArgs e)
        {
            if (IsCurrentlyCompact) return;
            IsMetricsVisible = (bool)MetricsSwitch.IsChecked;
            ShowSpinner();

            if (currentGraphKind == GraphKind.GraphInsideElement && requestedNodes.Count > 0)
            {
                CCApplication.GetInstance().PlatformProxy.UpdateGraphInsideElement(m_GraphId,
                    requestedNodes[0], addedcurrentNodes, IsMetricsVisible, isThirdPartyVisible, true, 0, maxNodes: m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
                {
                    UpdateGraph(graphData);
                });
            }
            else if (currentGraphKind == GraphKind.GraphFromNodes && requestedNodes.Count > 0)
            {
                CCApplication.GetInstance().PlatformProxy.UpdateGraphFromNodes(m_GraphId, requestedNodes, currentGraphDep, addedcurrentNodes, currentAppendedNodes, IsMetricsVisible, isThirdPartyVisible, true, 0, maxNodes: m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
                {
                    UpdateGraph(graphData);
                });
            }
        }

        /// <summary>
        /// Before collapsing row 2 of CenterContainer, its current height is stored in
        /// latestIssuesHeight, so that showing the panel again restores the size the user left it
        /// at.
        /// </summary>
        private void IssuesSwitch_IsCheckedChanged(object? sender, RoutedEventArgs e)
        {
            if (IssuesSwitch.IsChecked.GetValueOrDefault())
            {
                IssuesPanel.IsVisible = true;
                bottomSplitter.IsVisible = true;
                CenterContainer.RowDefinitions[2].Height = new GridLength(latestIssuesHeight);
            }
            else
            {
                IssuesPanel.IsVisible = false;
                bottomSplitter.IsVisible = false;
                latestIssuesHeight = CenterContainer.RowDefinitions[2].Height.Value;
                CenterContainer.RowDefinitions[2].Height = new GridLength(0);
            }
        }
        public int GraphId { get => m_GraphId; set => m_GraphId = value; }
        /// <summary>
        /// Mirrors the issues switch, but for column 2 of GraphContainer, using latestGridWidth to
        /// restore the dependencies panel width.
        /// </summary>
        private void DependencySwitch_IsCheckedChanged(object? sender, RoutedEventArgs e)
        {
            if (DependencySwitch.IsChecked.Value)
            {
                DependenciesGrid.IsVisible = true;
                splitter.IsVisible = true;
                GraphContainer.ColumnDefinitions[2].Width = new GridLength(latestGridWidth);
            }
            else
            {
                DependenciesGrid.IsVisible = false;
                splitter.IsVisible = false;
                latestGridWidth = GraphContainer.ColumnDefinitions[2].Width.Value;
                GraphContainer.ColumnDefinitions[2].Width = new GridLength(0);
            }
        }

        /// <summary>
        /// Returns true and centers the node only when its border is found among the displayed
        /// nodes; otherwise returns false and leaves the view unchanged.
        /// </summary>
        public bool GotoCodeEntity(int codeEntity)
        {
            Border? border = SearchCodeEntity(codeEntity);
            if (border != null)
            {             
                CenterNode(border);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Anchors the popup under the search box only when it is not already open, so repeated
        /// calls keep the existing placement.
        /// </summary>
        private void OpenSearchPopup()
        {
            if (!SearchPopup.IsOpen)
            {
                SearchPopup.PlacementTarget = NodeToSearch;
                SearchPopup.Placement = PlacementMode.BottomEdgeAlignedLeft;
                SearchPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Empty or whitespace input clears the results and closes the popup. Otherwise the popup
        /// is opened if needed and a search runs on every text change.
        /// </summary>
        private void NodeToSearch_TextChanged(object? sender, TextChangedEventArgs e)
        {
            string query = NodeToSearch.Text?.Trim() ?? string.Empty;

            if (string.IsNullOrWhiteSpace(query))
            {
                codeSearch.ClearResults();
                SearchPopup.IsOpen = false;
                return;
            }

            if (!SearchPopup.IsOpen)
            {
                OpenSearchPopup();
                // Focus is returned to the text box after opening the popup, so typing continues
                // in the box.
                NodeToSearch.Focus();
            }

            codeSearch.PerformSearch(query);
        }     

        public async void UpdateGraphFromQuery(string query)
        {
        }

        /// <summary>
        /// Builds the compact-mode header from Runs and a clickable TextBlock wrapped in an
        /// InlineUIContainer. The limit is interpolated before Loc is called, so the looked-up text
        /// already contains the number.
        /// </summary>
        private Avalonia.Controls.Documents.Inline GetCompactGraphWarningMessage()
        {
            var messageSpan = new Span();

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc($"The graph node count exceeds the compact mode limit ({m_ParentWindow.GuiSettingsData.CompactLimit} nodes). "),
            });

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc("Automatically switching to compact view. "),
            });

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc("You can change this limit in the "),
            });

            var gotoSettings = new TextBlock
            {
                Text = Localization.Loc("Settings"),
                Cursor = new Cursor(StandardCursorType.Hand),
                Foreground = ColorsManager.CornflowerBlue,
                TextDecorations = TextDecorations.Underline,
            };
            // Clicking the embedded link opens the GUI settings through the parent window.
            gotoSettings.PointerPressed += (_, _) => OpenGuiSettings();
            messageSpan.Inlines.Add(new InlineUIContainer { Child = gotoSettings });

            messageSpan.Inlines.Add(new Run
            {
                Text = ".",
            });
            return messageSpan;
        }
        /// <summary>
        /// Builds the max-nodes header with two links: one to the dependency matrix export and one
        /// to the settings. The node limit is inserted into the first sentence before it is
        /// localized.
        /// </summary>
        private Avalonia.Controls.Documents.Inline GetMaxNodesWarningMessage()
        {
            var messageSpan = new Span();

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc($"The graph contains more nodes than the maximum allowed ({m_ParentWindow.GuiSettingsData.NodeLimit} nodes). "),
            });

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc("For better performance with large graphs, use the "),
            });

            var gotoMatrix = new TextBlock
            {
                Text = Localization.Loc("Dependency Matrix"),
                Cursor = new Cursor(StandardCursorType.Hand),
                Foreground = ColorsManager.CornflowerBlue,
                TextDecorations = TextDecorations.Underline,
            };
            gotoMatrix.PointerPressed += (_, _) => OpenDependencyMatrix();
            messageSpan.Inlines.Add(new InlineUIContainer { Child = gotoMatrix });

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc(" instead. "),
            });

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc("You can also increase the node limit in the "),
            });

            var gotoSettings = new TextBlock
            {
                Text = Localization.Loc("Settings"),
                Cursor = new Cursor(StandardCursorType.Hand),
                Foreground = ColorsManager.CornflowerBlue,
                TextDecorations = TextDecorations.Underline,
            };
            gotoSettings.PointerPressed += (_, _) => OpenGuiSettings();
            messageSpan.Inlines.Add(new InlineUIContainer { Child = gotoSettings });

            messageSpan.Inlines.Add(new Run
            {
                Text = ".",
            });
            return messageSpan;
        }

        /// <summary>
        /// The separating spaces are added outside Loc, so the localized phrases themselves carry
        /// no leading or trailing space.
        /// </summary>
        private Avalonia.Controls.Documents.Inline GetWarningMessage()
        {
            var messageSpan = new Span();

            messageSpan.Inlines.Add(new Run
            {
                Text = Localization.Loc("This is a big call graph, it's recommended to switch to") + " ",
            });

            var gotoMatrix = new TextBlock
            {
                Text = Localization.Loc("Dependency Matrix"),
                Cursor = new Cursor(StandardCursorType.Hand),
                Foreground = ColorsManager.CornflowerBlue,
                TextDecorations = TextDecorations.Underline,
                Margin = new Thickness(0),
            };
            gotoMatrix.PointerPressed += (_, _) => OpenDependencyMatrix();
            messageSpan.Inlines.Add(new InlineUIContainer { Child = gotoMatrix });

            messageSpan.Inlines.Add(new Run
            {
                Text = " " + Localization.Loc("or explore a graph of a specific set of elements") + " ",
            });

            messageSpan.Inlines.Add(new Run
            {
                Text = ".",
            });
            return messageSpan;
        }

        private void OpenDependencyMatrix()
        {
            ExportToMatrix();
        }

        private void OpenGuiSettings()
        {
            m_ParentWindow.GotoGuiSettings();
        }

        private void OpenCodeInsight()
        {
            m_ParentWindow.ShowInCodeInsight(-1);
        }

        private void ShowGraphHeaderForMaxNodes()
        {
            GraphHeaderLabel.IsVisible = true;
            GraphHeaderWarning.Inlines.Clear();
            GraphHeaderWarning.Inlines.Add(GetMaxNodesWarningMessage());
        }

        private void ShowGraphHeaderForCompactGraph()
        {
            GraphHeaderLabel.IsVisible = true;
            GraphHeaderWarning.Inlines.Clear();
            GraphHeaderWarning.Inlines.Add(GetCompactGraphWarningMessage());
        }

        /// <summary>
        /// The warning is shown only when groups is above 200. For example, 201 groups shows it and
        /// 200 keeps the header hidden.
        /// </summary>
        private void ShowGraphHeader(int groups)
        {
            GraphHeaderLabel.IsVisible = false;
            if (groups > 200)
            {
                GraphHeaderLabel.IsVisible = true;
                GraphHeaderWarning.Inlines.Clear();
                GraphHeaderWarning.Inlines.Add(GetWarningMessage());
            }
            else
            {
                GraphHeaderLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Only sets the switch. When the value actually changes, ThirdPartySwitch_IsCheckedChanged
        /// runs and re-requests the graph.
        /// </summary>
        public void EnableThirdParty(bool enabled)
        {
            if(enabled)
            {
                ThirdPartySwitch.IsChecked = true;
            }
            else
            {
                ThirdPartySwitch.IsChecked = false;
            }
        }

        /// <summary>
        /// The awaited empty Render-priority invocation lets the spinner be drawn before the
        /// request starts. The added and appended sets are cleared, so the element graph starts
        /// without nodes appended to the previous graph.
        /// </summary>
        public async void UpdateGraphInsideNode(int currentNode, int elementCenter)
        {
            ShowSpinner();

            await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

            addedcurrentNodes.Clear();
            currentAppendedNodes.Clear();

            CCApplication.GetInstance().PlatformProxy.UpdateGraphInsideElement(m_GraphId,
                currentNode, addedcurrentNodes, IsMetricsVisible, isThirdPartyVisible, true, elementCenter, maxNodes: m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
                {
                    UpdateGraph(graphData);
                });
        }

        /// <summary>
        /// The state is copied before the request, so the current fields stay unchanged until
        /// UpdateGraph receives the new data. The added node is passed as the element to focus.
        /// </summary>
        public void AddToGraph(int node, bool withDeps = false)
        {
            ShowSpinner();

            if (!isInitialized)
                InitGraph();

            if (!requestedNodes.Contains(node) | withDeps)
            {
                var newRequestedNodes = new List<int>(requestedNodes);
                var newAppendedNodes = new List<int>(currentAppendedNodes);
                var newAddedcurrentNodes = new HashSet<int>(addedcurrentNodes);

                // With dependencies, the node is added to the requested, appended and added sets.
                // Without them, it is only appended.
                if (withDeps)
                {
                    newRequestedNodes.Add(node);
                    newAppendedNodes.Add(node);
                    newAddedcurrentNodes.Add(node);
                }
                else
                {
                    newAppendedNodes.Add(node);
                }

                CCApplication.GetInstance().PlatformProxy.UpdateGraphFromNodes(m_GraphId, newRequestedNodes,
                        currentGraphDep, newAddedcurrentNodes, newAppendedNodes, IsMetricsVisible,
                        isThirdPartyVisible, true, node, maxNodes: m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
                {
                    UpdateGraph(graphData);
                });
            }
            else
            {
                GotoCodeEntity(node);
                HideSpinner();
            }
        }
        /// <summary>
        /// Unless isAppend is set, the appended and added sets are cleared before the request. The
        /// shared collections themselves are passed to the proxy, not copies.
        /// </summary>
        public void UpdateGraphFromNodes(List<int> nodes, int elementCenter, bool isAppend = false, GraphDep graphDep = GraphDep.Outgoing)
        {
            ShowSpinner();

            if (!isInitialized)
                InitGraph();

            if (!isAppend)
            {
                addedcurrentNodes.Clear();
                currentAppendedNodes.Clear();
            }

            CCApplication.GetInstance().PlatformProxy.UpdateGraphFromNodes(m_GraphId, nodes,
                        graphDep, addedcurrentNodes, currentAppendedNodes, IsMetricsVisible,
                        isThirdPartyVisible, true, elementCenter, maxNodes: m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
            {
                UpdateGraph(graphData);
            });
        }

        /// <summary>
        /// For node-based graphs, the appended and added nodes are kept. For other kinds, they are
        /// cleared and the graph inside the first requested node is rebuilt. When nothing has been
        /// requested, no request is made.
        /// </summary>
        private void ThirdPartySwitch_IsCheckedChanged(object? sender, RoutedEventArgs e)
        {
            isThirdPartyVisible = ThirdPartySwitch.IsChecked.Value;
            if (currentGraphKind == GraphKind.GraphFromNodes)
            {
                CCApplication.GetInstance().PlatformProxy.UpdateGraphFromNodes(m_GraphId, requestedNodes, currentGraphDep,
                    addedcurrentNodes, currentAppendedNodes, IsMetricsVisible, isThirdPartyVisible, true, 0, maxNodes: m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
                {
                    UpdateGraph(graphData);
                });
            }
            else if (requestedNodes.Count > 0)
            {
                addedcurrentNodes.Clear();
                currentAppendedNodes.Clear();

                CCApplication.GetInstance().PlatformProxy.UpdateGraphInsideElement(m_GraphId,
                    requestedNodes[0], addedcurrentNodes, IsMetricsVisible, isThirdPartyVisible, true, 0, maxNodes: m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
                {
                    UpdateGraph(graphData);
                });
            }
        }
        /// <summary>
        /// Walks up the visual tree from the given control and returns the first Border whose Tag
        /// is a GraphNode. Returns null when the root is reached without finding one.
        /// </summary>
        private Border? GetBorderForNode(Control? visual)
        {
            while (visual != null)
            {
                if (visual is Border border && border.Tag is GraphNode)
                    return border;

                visual = visual.GetVisualParent() as Control;
            }
            return null;
        }

        /// <summary>
        /// Returns the first StackPanel named "NodeToolbar" among the border's visual descendants,
        /// or null if there is none.
        /// </summary>
        private StackPanel? FindToolbar(Border? border)
        {
            return border.GetVisualDescendants()
                         .OfType<StackPanel>()
                         .FirstOrDefault(x => x.Name == "NodeToolbar");
        }

        private void ShowToolbar(Border? border, bool show)
        {
        }

        /// <summary>
        /// Breadth-first search over the adjacency dictionary, starting from the direct neighbours
        /// of startId. The visited set stops loops from repeating. Direct nodes and the start are
        /// then removed. For example, with edges 1→2, 2→3 and 3→1, start 1 and direct {2}, the
        /// search reaches {2,3,1} and returns {3}.
        /// </summary>
        private HashSet<int> GetIndirectNodes(int startId, Dictionary<int, HashSet<int>> graphDictionary, HashSet<int> directNodes)
        {
            var indirectCallers = new HashSet<int>();
            var queue = new Queue<int>();

            if (graphDictionary.ContainsKey(startId))
            {
                foreach (var neigh in graphDictionary[startId])
                {
                    queue.Enqueue(neigh);
                }
            }

            while (queue.Count > 0)
            {
                int current = queue.Dequeue();

                if (!indirectCallers.Add(current))
                {
                    continue;
                }

                if (graphDictionary.ContainsKey(current))
                {
                    foreach (var neigh in graphDictionary[current])
                    {
                        queue.Enqueue(neigh);
                    }
                }
            }

            indirectCallers.ExceptWith(directNodes);
            indirectCallers.Remove(startId);

            return indirectCallers;
        }
        /// <summary>
        /// Returns the neighbours of nodeId that also list nodeId as a neighbour in the same
        /// dictionary, that is, two-node cycles. Returns an empty set when nodeId has no entry.
        /// </summary>
        private HashSet<int> GetDirectCycles(int nodeId, Dictionary<int, HashSet<int>> graphUsed, Dictionary<int, HashSet<int>> graphUsing)
        {
            var directCycles = new HashSet<int>();

            if (!graphUsed.ContainsKey(nodeId))
                return directCycles;

            foreach (var neigh in graphUsed[nodeId])
            {
                if (graphUsed.ContainsKey(neigh) && graphUsed[neigh].Contains(nodeId))
                {
                    directCycles.Add(neigh);
                }
            }
            return directCycles;
        }

        /// <summary>
        /// Nodes that are both reachable from and able to reach nodeId lie on a cycle through it.
        /// Direct cycles and the node itself are excluded. For example, reachable-from {2,3,4},
        /// reachable-to {2,3,5} and direct {2} give {3}.
        /// </summary>
        private HashSet<int> GetIndirectCycles(int nodeId, 
            HashSet<int> allReachableFromMe, HashSet<int> allReachableToMe, HashSet<int> directCycles)
        {
            var indirectCycles = new HashSet<int>(allReachableFromMe);
            indirectCycles.IntersectWith(allReachableToMe);
            indirectCycles.ExceptWith(directCycles);
            indirectCycles.Remove(nodeId);

            return indirectCycles;
        }
               
        /// <summary>
        /// Brandes betweenness for an unweighted directed graph. From each source, a BFS counts
        /// shortest paths (sigma) and records predecessors. Nodes are then popped in reverse BFS
        /// order to accumulate dependencies. Results are added to the existing Betweenness values.
        /// Every neighbour in graph must also be a key in metrics, or the dictionary lookups throw.
        /// </summary>
        private void ComputeBetweenness(Dictionary<int, NodeMetrics> metrics, Dictionary<int, HashSet<int>> graph)
        {
            foreach (int source in metrics.Keys)
            {
                var stack = new Stack<int>();
                var predecessors = metrics.Keys.ToDictionary(v => v, v => new List<int>());
                var sigma = metrics.Keys.ToDictionary(v => v, v => 0.0);
                var dist = metrics.Keys.ToDictionary(v => v, v => -1);

                sigma[source] = 1;
                dist[source] = 0;
                var queue = new Queue<int>();
                queue.Enqueue(source);

                while (queue.Count > 0)
                {
                    int v = queue.Dequeue();
                    stack.Push(v);

                    if (!graph.ContainsKey(v))
                        continue;

                    foreach (int w in graph[v])
                    {
                        // A distance of -1 marks an unvisited node. The first visit sets its level
                        // and queues it.
                        if (dist[w] < 0)
                        {
                            queue.Enqueue(w);
                            dist[w] = dist[v] + 1;
                        }
                        // Counts every shortest path that reaches w through v, whether w was just
                        // discovered or already found at this level.
                        if (dist[w] == dist[v] + 1)
                        {
                            sigma[w] += sigma[v];
                            predecessors[w].Add(v);
                        }
                    }
                }

                var delta = metrics.Keys.ToDictionary(v => v, v => 0.0);
                while (stack.Count > 0)
                {
                    int w = stack.Pop();
                    foreach (int v in predecessors[w])
                    {
                        // The share of w's dependency passed to v is the fraction of shortest
                        // paths to w that go through v. For example, in the chain 1→2→3 from
                        // source 1, node 2 receives 1×(1+0)=1 and node 1 receives 1×(1+1)=2.
                        delta[v] += (sigma[v] / sigma[w]) * (1.0 + delta[w]);
                    }
                    // The source is excluded, so in the chain example only node 2 gains
                    // betweenness, with a value of 1.
                    if (w != source)
                        metrics[w].Betweenness += delta[w];
                }
            }
        }
    }
}
