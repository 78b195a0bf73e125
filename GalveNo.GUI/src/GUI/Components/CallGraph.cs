/*
 * Builds and drives an interactive call-graph view: it wires input, panning and option switches
 * once, asks the platform proxy for graph data, and hands each result to UpdateGraph through a
 * callback. GraphData is turned into a drawable Graph in one of two ways. The normal build makes
 * one node per code element with one edge per dependency. The compact build folds elements into
 * parent groups and draws at most one edge per ordered pair of groups. Both builds clear and
 * refill the shared graphusedNodes and graphusingMeNodes adjacency maps, and each build then
 * starts a background issue analysis over them without waiting for it. Each new analysis cancels
 * the one before it through _analysisCts, and its results reach IssuesDataGrid on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AvaloniaGraphControl;
using SkiaSharp;
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Controls;
using Avalonia.Threading;
using GalveNo.API.Graph;
using GalveNo.Helpers;
using Avalonia.Controls.Presenters;
using Avalonia.Themes.Fluent;
using GalveNo.CodeModel;
using GalveNo.API.CodeModel;
using GalveNo;
using IxlaVel.Windows;
using System.Threading;



namespace GalveNo.GUI.Components;

public partial class CallGraph : UserControl
{
    /// <summary>
    /// Sets up the control and loads the first graph. The isInitialized flag is set before any
    /// subscription, so a second call does nothing and no handler gets attached twice.
    /// </summary>
    public void InitGraph()
    {
        if (!isInitialized)
        {
            // Do not re-subscribe if already done
            isInitialized = true;
            // Graph_PointerPressed is one of several PointerPressed handlers on graph; the panning
            // lambda added further down also runs for the same presses.
            graph.PointerPressed += Graph_PointerPressed;
            graph.InvalidateVisual();
            // Apply both pan and zoom transforms to the graph
            _transformGroup.Children.Add(_panTransform);
            _transformGroup.Children.Add(_zoomTransform);
            graph.RenderTransform = _zoomTransform;
            #region CallbackHandler
            // The handlers attached below are routed through this control's own elements.
            SizeChanged += CallGraph_SizeChanged;
            NodeToSearch.TextChanged += NodeToSearch_TextChanged;
            NodeToSearch.PointerEntered += NodeToSearch_PointerEntered;
            // Because handledEventsToo is false, OnNodePressed and OnNodeMouseMove are skipped for
            // any pointer event that an earlier handler has already marked handled.
            graph.AddHandler(InputElement.PointerPressedEvent, OnNodePressed, handledEventsToo: false);
            graph.AddHandler(InputElement.PointerMovedEvent, OnNodeMouseMove, handledEventsToo: false);
            // The key handler is attached to the top level here if the control is in a visual tree,
            // and again (once) each time it enters one, so a control initialised while detached
            // gets it too.
            TopLevel.GetTopLevel(this)?.AddHandler(
                InputElement.KeyUpEvent,
                OnKeyUp,
                handledEventsToo: false);
            // Removing before adding keeps exactly one OnKeyUp subscription on the top level, even
            // if the control is attached, detached and attached again.
            AttachedToVisualTree += (_, _) =>
            {
                var topLevel = TopLevel.GetTopLevel(this);
                topLevel?.RemoveHandler(InputElement.KeyUpEvent, OnKeyUp);
                topLevel?.AddHandler(InputElement.KeyUpEvent, OnKeyUp, handledEventsToo: false);
            };

            // Each option switch gets its own handler. CompactSwitch's handler rebuilds the graph
            // right away, and the others are defined outside this document.
            ThirdPartySwitch.IsCheckedChanged += ThirdPartySwitch_IsCheckedChanged;
            DependencySwitch.IsCheckedChanged += DependencySwitch_IsCheckedChanged;
            IssuesSwitch.IsCheckedChanged += IssuesSwitch_IsCheckedChanged;
            MetricsSwitch.IsCheckedChanged += MetricsSwitch_IsCheckedChanged;
            CompactSwitch.IsCheckedChanged += CompactSwitch_IsCheckedChanged;
            #endregion

            // These two locals are captured by all six panning lambdas below, so the container and
            // the graph share a single pan state. A drag that starts on one and moves over the
            // other keeps panning.
            var _lastPanPosition = new Point(0, 0);
            bool _isPanning = false;
            // Only a left press starts a pan. The start position is taken relative to
            // ScrollViewer1 rather than the zoomed graph, so deltas are in viewport pixels
            // whatever the zoom.
            CenterContainer.PointerPressed += (sender, e) =>
            {
                // Optional: Check if left mouse button was pressed
                if (e.GetCurrentPoint(graph).Properties.IsLeftButtonPressed)
                {
                    _isPanning = true;
                    _lastPanPosition = e.GetPosition(ScrollViewer1);
                    CenterContainer.Cursor = new Cursor(StandardCursorType.Hand);
                    e.Handled = true; // Prevent the event from being passed further
                }
            };

            // Any release ends the pan, whichever button it was, and restores the arrow cursor.
            CenterContainer.PointerReleased += (sender, e) =>
            {
                _isPanning = false;
                CenterContainer.Cursor = new Cursor(StandardCursorType.Arrow);
                e.Handled = true; // Prevent the event from being passed further
            };

            CenterContainer.PointerMoved += (sender, e) =>
            {
                // Moves are ignored unless a left press began a pan.
                if (_isPanning)
                {
                    // Cancel panning if both content extent is smaller than viewport
                    if (ScrollViewer1.Extent.Width <= ScrollViewer1.Viewport.Width &&
                        ScrollViewer1.Extent.Height <= ScrollViewer1.Viewport.Height)
                        return;

                    // The delta is measured from the last move and not from the press, so each
                    // event scrolls only by the newest movement.
                    var currentPos = e.GetPosition(ScrollViewer1);
                    var deltaPos = currentPos - _lastPanPosition;

                    // Calculate and clamp new offset
                    var newOffset = ScrollViewer1.Offset - deltaPos;

                    // Clamp offset values to valid ranges
                    var maxX = Math.Max(0, GraphCanvas.Width - ScrollViewer1.Viewport.Width);
                    var maxY = Math.Max(0, GraphCanvas.Height - ScrollViewer1.Viewport.Height);
                    newOffset = new Vector(
                        Math.Clamp(newOffset.X, 0, maxX),
                        Math.Clamp(newOffset.Y, 0, maxY)
                    );

                    ScrollViewer1.Offset = newOffset;

                    // Storing the current position makes the next move event measure only its own
                    // step.
                    _lastPanPosition = currentPos;
                    e.Handled = true;
                }
            };

            // The same pan logic is repeated on graph itself, sharing _isPanning and
            // _lastPanPosition, so dragging directly on the graph scrolls too. Here the cursor
            // change applies to graph, not to CenterContainer.
            graph.PointerPressed += (sender, e) =>
            {
                // Optional: Check if left mouse button was pressed
                if (e.GetCurrentPoint(graph).Properties.IsLeftButtonPressed)
                {
                    _isPanning = true;
                    _lastPanPosition = e.GetPosition(ScrollViewer1);
                    graph.Cursor = new Cursor(StandardCursorType.Hand);
                    e.Handled = true; // Prevent the event from being passed further
                }
            };

            graph.PointerReleased += (sender, e) =>
            {
                _isPanning = false;
                graph.Cursor = new Cursor(StandardCursorType.Arrow);
                e.Handled = true; // Prevent the event from being passed further
            };

            // Same clamped offset update as the container's move handler: the offset moves against
            // the pointer delta and stays within the canvas-minus-viewport range.
            graph.PointerMoved += (sender, e) =>
            {
                if (_isPanning)
                {
                    // Cancel panning if both content extent is smaller than viewport
                    if (ScrollViewer1.Extent.Width <= ScrollViewer1.Viewport.Width &&
                        ScrollViewer1.Extent.Height <= ScrollViewer1.Viewport.Height)
                        return;

                    var currentPos = e.GetPosition(ScrollViewer1);
                    var deltaPos = currentPos - _lastPanPosition;

                    // Calculate and clamp new offset
                    var newOffset = ScrollViewer1.Offset - deltaPos;

                    // Clamp offset values to valid ranges
                    var maxX = Math.Max(0, GraphCanvas.Width - ScrollViewer1.Viewport.Width);
                    var maxY = Math.Max(0, GraphCanvas.Height - ScrollViewer1.Viewport.Height);
                    newOffset = new Vector(
                        Math.Clamp(newOffset.X, 0, maxX),
                        Math.Clamp(newOffset.Y, 0, maxY)
                    );

                    ScrollViewer1.Offset = newOffset;

                    _lastPanPosition = currentPos;
                    e.Handled = true;
                }
            };
            // The first load passes -1 and an empty set, with the node limit taken from the parent
            // window's settings. The reply goes to UpdateGraph with an empty completion action.
            CCApplication.GetInstance().PlatformProxy.UpdateGraphInsideElement(m_GraphId, -1, new HashSet<int>(), true, true, true, 0, m_ParentWindow.GuiSettingsData.NodeLimit, (GraphData graphData) =>
            {
                UpdateGraph(graphData, () =>
                {
                });
            });
        }
    }

    #region CallbackGui

    /// <summary>
    /// Stores the new compact flag and reloads the current graph so it is rebuilt in the chosen
    /// mode. Nothing is requested when requestedNodes is empty or the graph kind matches neither
    /// branch; the flag then only affects the next build.
    /// </summary>
    private void CompactSwitch_IsCheckedChanged(object? sender, RoutedEventArgs e)
    {
        IsCompactMode = CompactSwitch.IsChecked.Value;
        if (currentGraphKind == GraphKind.FromNodes && requestedNodes.Count > 0)
        {
            // A FromNodes graph is reloaded around the first requested node only, keeping the
            // current added nodes and the metrics and third-party visibility settings.
            CCApplication.GetInstance().PlatformProxy.UpdateGraphInsideElement(m_GraphId, requestedNodes[0], addedcurrentNodes, IsMetricsVisible, isThirdPartyVisible, true, 0, m_ParentWindow.GuiSettingsData.NodeLimit, (GraphData graphData) => {
                UpdateGraph(graphData, null);
            });
        }
        else if (currentGraphKind == GraphKind.FromDependencies && requestedNodes.Count > 0)
        {
            // A FromDependencies graph is reloaded from the whole requestedNodes list, together
            // with currentGraphDep and the appended nodes.
            CCApplication.GetInstance().PlatformProxy.UpdateGraphFromNodes(m_GraphId, requestedNodes, currentGraphDep, addedcurrentNodes, currentAppendedNodes, IsMetricsVisible, isThirdPartyVisible, true, 0, m_ParentWindow.GuiSettingsData.NodeLimit,
                (GraphData graphData) =>
                {
                    UpdateGraph(graphData, null);
                });
        }
    }

    /// <summary>
    /// Shows the spinner, then asks for the implied child dependencies of currentNodes. A non-empty
    /// answer rebuilds the graph from those nodes and then calls CleanDependencies.
    /// </summary>
    private async void ShowInternals_Click(object? sender, RoutedEventArgs e)
    {
        await ShowSpinner();
        CCApplication.GetInstance().PlatformProxy.GetImpliedChildrenDependencies(currentNodes, (List<int> nodes) =>
        {
            // Hide the spinner after receiving the update
            if (nodes.Count > 0) {
                UpdateGraphFromNodes(nodes, 0);
                CleanDependencies();
            }
            else {
                // With no internal dependencies, no rebuild happens, so the spinner is hidden here
                // before the message box is shown.
                HideSpinner();
                IxlaVel.Windows.MessageBox.Show(this, "Call Graph", "No internal dependencies found", MessageKind.Info);
            }
        }); 
    }

    /// <summary>
    /// Each click opens a new tips window; no earlier instance is reused.
    /// </summary>
    private void Tips_Click(object? sender, RoutedEventArgs e)
    {
        GraphTipsControl tips = new GraphTipsControl();
        tips.Show();
    }

    /// <summary>
    /// Each click opens a new colour legend window.
    /// </summary>
    private void ColorsMap_Click(object? sender, RoutedEventArgs e)
    {
        GraphColorsMap colors = new GraphColorsMap();
        colors.Show();
    }

    /// <summary>
    /// The search is re-run whenever the pointer enters the box, so results for the current text
    /// reappear without typing.
    /// </summary>
    private void NodeToSearch_PointerEntered(Object? sender, PointerEventArgs e)
    {
        // PerformSearch when entering the search bar
        string query = NodeToSearch.Text?.Trim() ?? string.Empty;
        // Blank or whitespace-only text clears the results and closes the popup instead of
        // searching.
        if (string.IsNullOrWhiteSpace(query))
        {
            codeSearch.ClearResults();
            SearchPopup.IsOpen = false;
        }
        else
        {
            // The popup is opened only when closed, so an open popup is not opened a second time
            // before results refresh.
            if (!SearchPopup.IsOpen)
                OpenSearchPopup();
            codeSearch.PerformSearch(query);
        }
    }

    /// <summary>
    /// Turns wheel input into zoom instead of scrolling.
    /// </summary>
    private void OnScrollViewerWheelChanged(object? sender, PointerWheelEventArgs e)
    {
        // Block the ScrollViewer from also scrolling.
        e.Handled = true;

        // Zoom with mouse wheel / touchpad
        double delta = e.Delta.Y;
        // The factor is 1 + 0.05 per wheel unit: a delta of +1 gives 1.05, and a delta of -1 gives
        // 0.95. That value is passed to ApplyZoom.
        double newZoom = 1.0 + delta * 0.05; // Adjust sensitivity as needed

        ApplyZoom(newZoom);
    }

    /// <summary>
    /// Fills the two dependency trees, one for the nodes used and one for the nodes using this, and
    /// expands them fully so every level shows at once.
    /// </summary>
    public void UpdateGraphDependencies(GraphDependenciesData dependencies)
    {
        UsedListdataGrid.UpdateTreeDataGrid(dependencies.UsedNodes, true, "", "");
        UsedListdataGrid.ExpandAll();
        UsingMeListdataGrid.UpdateTreeDataGrid(dependencies.UsingmeNodes, true, "", "");
        UsingMeListdataGrid.ExpandAll();
    }

    /// <summary>
    /// Computes design issues off the UI thread. Starting a new run cancels the token of the
    /// previous one, so only the latest graph's results normally reach the grid.
    /// </summary>
    private async Task RunAnalysisAsync(Dictionary<int, HashSet<int>> graphusedNodes, Dictionary<int, GraphNode> nodes)
    {
        _analysisCts?.Cancel();
        _analysisCts = new CancellationTokenSource();
        var token = _analysisCts.Token;

        try
        {
            // Heavy work on background thread
            var computedIssues = await Task.Run(() =>
            {
                // The token is checked between the phases so a superseded run stops before its
                // next expensive step.
                token.ThrowIfCancellationRequested();

                // Strongly connected components of the used-nodes graph are computed first,
                // because DetectDesignIssues takes them as input.
                var stronglyConnectedComponents =
                    ComputeStronglyConnectedComponents(
                        graphusedNodes, nodes, token);

                token.ThrowIfCancellationRequested();

                DetectDesignIssues(
                    nodes.Values,
                    stronglyConnectedComponents);

                token.ThrowIfCancellationRequested();
                // ToList returns a copy of m_CurrentIssues, so the grid is bound to a snapshot
                // rather than the live collection.
                return m_CurrentIssues.ToList();
            }, token);

            // UI update on UI thread
            if (!token.IsCancellationRequested)
            {
                // Grid and text updates must run on the UI thread, so the results are marshalled
                // back through the dispatcher.
                Dispatcher.UIThread.Invoke(() =>
                {
                    // Clearing ItemsSource before setting the new list makes the grid drop its old
                    // rows and rebind.
                    IssuesDataGrid.ItemsSource = null;
                    IssuesDataGrid.ItemsSource = computedIssues;
                    NbIssues.Text = computedIssues.Count.ToString();
                });
            }
        }
        catch (OperationCanceledException)
        {
            // Ignore cancellations
        }
        catch (Exception)
        { }
    }

    #endregion


    /// <summary>
    /// Build a Graph
    /// </summary>
    /// <param name="graphData"></param>
    /// <returns></returns>
    private Graph BuildNormalGraph(GraphData graphData)
    {
        // Builds the flat graph: one GraphNode per code element and one edge per dependency whose
        // two ends are both present.
        var newGraph = new Graph();

        // Step 1: Create node objects
        bool isDarkTheme = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
        Dictionary<Int32, GraphNode> nodes = new Dictionary<Int32, GraphNode>();
        // The shared adjacency maps are emptied so they describe only this graph.
        graphusedNodes.Clear();
        graphusingMeNodes.Clear();
        // Each palette, bitmap and string lookup is guarded by ContainsKey, so an id missing from
        // the resources leaves that property at its GraphNode default.
        foreach (BasicGraphNode basicNode in graphData.Nodes)
        {
            var newNode = new GraphNode(basicNode);

            // Copy the color
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.ColorId))
                newNode.Color = CreateGradientBrush(ColorsManager.GetBrush(graphData.ResourcesData.ColorPalette[basicNode.ColorId], isDarkTheme).Color);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.ParentColorId))
                newNode.ParentColor = ColorsManager.GetBrush(graphData.ResourcesData.ColorPalette[basicNode.ParentColorId], isDarkTheme);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.DebtRatioBackColorId))
                newNode.DebtRatioBackColor = (graphData.ResourcesData.ColorPalette[basicNode.DebtRatioBackColorId]);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.DebtRatioForeColorId))
                newNode.DebtRatioForeColor = (graphData.ResourcesData.ColorPalette[basicNode.DebtRatioForeColorId]);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.MaintainabilityColorId))
                newNode.MaintainabilityColor = (graphData.ResourcesData.ColorPalette[basicNode.MaintainabilityColorId]);

            // Copy the border
            if (basicNode.IsThirdParty)
            {
                newNode.BorderColor = ColorsManager.ThirdBorderNode;
                newNode.BorderColorBrush = ColorsManager.ThirdBorderNodeBrush;
            }
            else
            {
                newNode.BorderColor = ColorsManager.BorderNode;
                newNode.BorderColorBrush = ColorsManager.BorderNodeBrush;
            }

            // Copy the bitmap icon
            newNode.Bitmap = BitmapManager.GetBitmap(basicNode.KindOfElement);

            // Copy the parent icon
            if (graphData.ResourcesData.BitmapResources.ContainsKey(basicNode.ParentBitmapId))
                newNode.ParentBitmap = BitmapManager.GetBitmapByKind(graphData.ResourcesData.BitmapResources[basicNode.ParentBitmapId]);
            if (graphData.ResourcesData.StringResources.ContainsKey(basicNode.ParentNameResId))
                newNode.ParentName = graphData.ResourcesData.StringResources[basicNode.ParentNameResId];
            // Parent names are resolved through the string resources; parents whose name id is
            // unknown are skipped, so Parents can be shorter than basicNode.Parents.
            if (basicNode.Parents != null && basicNode.Parents.Count > 0)
            {
                newNode.Parents = new List<string>();
                foreach (var parent in basicNode.Parents)
                {
                    if (graphData.ResourcesData.StringResources.ContainsKey(parent.NameId))
                        newNode.Parents.Add(graphData.ResourcesData.StringResources[parent.NameId]);
                }
            }

            // Efferent coupling is the count of elements this one uses, and afferent coupling is
            // the count using it.
            newNode.Metrics.EfferentCoupling = newNode.NbUsed;
            newNode.Metrics.AfferentCoupling = newNode.NbUsingMe;

            // Nodes are keyed by CodeElementId; a later node with the same id replaces the earlier
            // one.
            nodes[basicNode.CodeElementId] = newNode;
        }
        // Step 2: Create edges
        foreach (KeyValuePair<int, Int32> edge in graphData.Edges)
        {
            // Edges pointing at an element that is not in the node list are dropped. They are
            // neither drawn nor recorded in the adjacency maps.
            if (nodes.ContainsKey(edge.Key) && nodes.ContainsKey(edge.Value))
            {
                GraphNode source = nodes[edge.Key];
                GraphNode target = nodes[edge.Value];
                // Nodes enter newGraph only through the edges added here.
                var edgen = new AvaloniaGraphControl.Edge(source, target);
                // By Default dependencies follow direction are accurate
                newGraph.Edges.Add(edgen);
                // Save relationship
                if (!graphusedNodes.ContainsKey(edge.Key)) // leaves node may have no "usedeNodes"
                    graphusedNodes[edge.Key] = new HashSet<int>();
                // The maps are kept in both directions, and HashSets absorb duplicate edges. The
                // edge 5→9 adds 9 to graphusedNodes[5] and 5 to graphusingMeNodes[9].
                graphusedNodes[edge.Key].Add(edge.Value);
                if (!graphusingMeNodes.ContainsKey(edge.Value)) // rooot node may have no "usingmeNodes"
                    graphusingMeNodes[edge.Value] = new HashSet<int>();
                graphusingMeNodes[edge.Value].Add(edge.Key);
            }
        }
        // Run the analysis as the graph is built
        RunAnalysisAsync(graphusedNodes, nodes);
        return newGraph;
    }

    /// <summary>
    /// Give the extrern node color
    /// </summary>
    /// <returns></returns>
    private SolidColorBrush GetNormalNodeColor()
    {
        // Couleurs traditionnelles des nœuds normaux
        bool isDarkTheme = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
        // Node colour follows the current theme variant.
        if (isDarkTheme)
            return ColorsManager.DarkNormalNode;
        else
            return ColorsManager.NormalNode;
    }

    /// <summary>
    /// Give the kind of any parent node
    /// </summary>
    /// <returns></returns>
    private KindOfElement GetParentKind(KindOfElement kind)
    {
        // if the node kind match a group node <--> it s a directory
        if ((kind & (KindOfElement.File |
                                                KindOfElement.Function |
                                                        KindOfElement.Macro |
                                                                KindOfElement.Data |
                                                                            KindOfElement.Class |
                                                                                KindOfElement.Struct |
                                                                                        KindOfElement.Interface |
                                                                                                KindOfElement.Project |
                                                                                                            KindOfElement.Parameter |
                                                                                                                    KindOfElement.Assembly)) > 0)
            return KindOfElement.Namespace;
        else if ((kind & (KindOfElement.Function |
                                            KindOfElement.Macro |
                                                    KindOfElement.Data |
                                                           KindOfElement.Class |
                                                                KindOfElement.Struct |
                                                                            KindOfElement.Enum |
                                                                                            KindOfElement.Interface )) > 0 )
            return KindOfElement.File;
        else if ((kind & KindOfElement.File) > 0)
            return KindOfElement.Assembly;
        else
            return KindOfElement.Assembly;
    }

    /// <summary>
    /// Build the parent group nodees
    /// </summary>
    /// <param name="graphData">Data of the graph returned</param>
    /// <param name="nodes">Current nodes to build</param>
    /// <param name="groupThreshold">Couting to clss the sought </param>
    /// <returns></returns>
    private Dictionary<string, GraphNode> BuildHierarchicalGroups(GraphData graphData, Dictionary<int, GraphNode> nodes, ref Dictionary<int, string> nodeToGroup, int groupThreshold = 100)
    {
        // Maps each element to a group path and creates one group node per distinct path.
        // nodeToGroup is cleared and refilled so the caller can route edges to groups.
        // groupThreshold is not read.
        nodeToGroup.Clear();
        var groups = new Dictionary<string, GraphNode>();

        // Step 1: Assign parent groups to nodes
        foreach (var basicNode in graphData.Nodes)
        {
            if (nodes.ContainsKey(basicNode.CodeElementId))
            {
                var node = nodes[basicNode.CodeElementId];
                // The group path is the resolved parent names joined with "#", or the element's
                // own name if it has none. Parents ["App", "Core", "Parser"] give
                // "App#Core#Parser", which is shown as "App.Core.Parser".
                var groupPath = node.Parents != null && node.Parents.Count > 0 ? string.Join("#", node.Parents) : node.Name;
                // Special warapp for Jsons files
                if ((node.Kind & ((KindOfElement)(KindOfElement.File | KindOfElement.Directory | KindOfElement.Data))) != 0 &&
                    node.Name.Contains("/"))
                {
                    // Files, directories and data whose name contains "/" are grouped by their
                    // folder instead. For "config/app/settings.json" the group becomes
                    // "config/app", the node is renamed "settings.json", and the folder is
                    // appended to its Parents.
                    groupPath = node.Name.Substring(0, node.Name.LastIndexOf("/"));
                    node.Name = node.Name.Substring(node.Name.LastIndexOf("/") + 1);
                    node.Parents.Add(groupPath);
                }
                nodeToGroup[basicNode.CodeElementId] = groupPath;
                // Coupling metrics are set here because the compact build does not set them when
                // creating nodes.
                node.Metrics.EfferentCoupling = node.NbUsed;
                node.Metrics.AfferentCoupling = node.NbUsingMe;

                // Create group if not exists - per parent directories
                // ### GROUPS ###
                if (!groups.ContainsKey(groupPath))
                {
                    // The first element met for a path decides the group's border, icon and parent
                    // details; later elements with the same path only join its children.
                    var parentNode = new BasicGraphNode();
                    parentNode.Parents = node.RealParents.SkipLast(1).ToList();

                    var group = new GraphNode(parentNode);

                    if (basicNode.IsThirdParty)
                    {
                        group.BorderColor = ColorsManager.ThirdBorderNode;
                        group.BorderColorBrush = ColorsManager.ThirdBorderNodeBrush;
                    }
                    else
                    {
                        group.BorderColor = ColorsManager.BorderNode;
                        group.BorderColorBrush = ColorsManager.BorderNodeBrush;
                    }
                    if ((node.Kind & ((KindOfElement) (KindOfElement.File | KindOfElement.Directory | KindOfElement.Data))) != 0)
                        group.NamespaceBitmap = BitmapManager.Folder;
                    else
                        group.NamespaceBitmap = BitmapManager.NodeIcon_Namespace;
                    // With a known parent id, a new group node gets that id and the normal node
                    // colour. With ParentId 0, the element itself becomes the group, and its Name
                    // and Parents are then rewritten to the group's values.
                    if (node.ParentId != 0)
                    {
                        parentNode.CodeElementId = node.ParentId;
                        group.Color = CreateGradientBrush(GetNormalNodeColor().Color);
                        group.ParentColor = node.ParentColor;                    
                    }
                    else
                    {
                        group = node;
                        group.ProjectName = group.Name;
                    }
                    if (node.Parents != null)
                        group.Parents = node.Parents.SkipLast(1).ToList();
                    // The "#" separators become dots for display.
                    group.Name = groupPath.Replace("#", ".");
                    parentNode.KindOfElement = GetParentKind(node.Kind);
                    group.Bitmap = BitmapManager.GetBitmap(parentNode.KindOfElement);
                    group.IsGroupNode = true;
                    group.CompactChildren = new List<GraphNode>();
                    // The first three parent names fill the project, namespace and type labels,
                    // and namespace and type are shown only when present.
                    if (node.Parents != null)
                    {
                        if (node.Parents.Count > 0)
                            group.ProjectName = node.Parents[0];
                        if (node.Parents.Count > 1)
                        {
                            group.NamespaceName = node.Parents[1];
                            group.IsNamespaceVisible = true;
                        }
                        if (node.Parents.Count > 2)
                        {
                            group.TypeName = node.Parents[2];
                            group.IsTypeVisible = true;
                        }
                    }
                    groups[groupPath] = group;
                }

                // Only elements with a Parents list are listed as children of the group.
                if (node.Parents != null)
                    groups[groupPath].CompactChildren.Add(node);
                // Column count grows with the number of children: up to 15 gives 1 column, 16–20
                // gives 2, 21–45 gives 3, and more gives 4. So 18 children are laid out in 2
                // columns.
                groups[groupPath].ColumnCount = groups[groupPath].CompactChildren?.Count switch
                {
                    <= 15 => 1,
                    <= 20 => 2,
                    <= 45 => 3,
                    _ => 4,
                };
            }
        }

        return groups;
    }

    /// <summary>
    /// Build the groups nodes
    /// </summary>
    /// <param name="graphData"></param>
    /// <returns></returns>
    private Graph BuildCompactGraph(GraphData graphData)
    {
        // Builds the grouped graph. Element nodes are created as in the normal build, then folded
        // into parent groups, and only group-to-group edges are drawn.
        var newGraph = new Graph();

        // Step 1: Create node objects
        bool isDarkTheme = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
        Dictionary<string, GraphNode> groups = new Dictionary<string, GraphNode>();
        Dictionary<int, string> nodeToGroup = new Dictionary<int, string>();
        Dictionary<int, GraphNode> nodes = new Dictionary<Int32, GraphNode>();

        // The adjacency maps are cleared here too; below they receive element-level and
        // group-level entries side by side.
        graphusedNodes.Clear();
        graphusingMeNodes.Clear();

        // First create all GraphNode objects
        foreach (BasicGraphNode basicNode in graphData.Nodes)
        {
            GraphNode newNode = new GraphNode(basicNode);

            // Copy the color
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.ColorId))
                newNode.Color = CreateGradientBrush(ColorsManager.GetBrush(graphData.ResourcesData.ColorPalette[basicNode.ColorId], isDarkTheme).Color);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.ParentColorId))
                newNode.ParentColor = ColorsManager.GetBrush(graphData.ResourcesData.ColorPalette[basicNode.ParentColorId], isDarkTheme);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.DebtRatioBackColorId))
                newNode.DebtRatioBackColor = (graphData.ResourcesData.ColorPalette[basicNode.DebtRatioBackColorId]);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.DebtRatioForeColorId))
                newNode.DebtRatioForeColor = (graphData.ResourcesData.ColorPalette[basicNode.DebtRatioForeColorId]);
            if (graphData.ResourcesData.ColorPalette.ContainsKey(basicNode.MaintainabilityColorId))
                newNode.MaintainabilityColor = (graphData.ResourcesData.ColorPalette[basicNode.MaintainabilityColorId]);

            // Copy the border
            if (basicNode.IsThirdParty)
            {
                newNode.BorderColor = ColorsManager.ThirdBorderNode;
                newNode.BorderColorBrush = ColorsManager.ThirdBorderNodeBrush;
            }
            else
            {
                newNode.BorderColor = ColorsManager.BorderNode;
                newNode.BorderColorBrush = ColorsManager.BorderNodeBrush;
            }

            // Copy the bitmap icon
            newNode.Bitmap = BitmapManager.GetBitmap(basicNode.KindOfElement);

            // Copy the parent icon
            if (graphData.ResourcesData.BitmapResources.ContainsKey(basicNode.ParentBitmapId))
                newNode.ParentBitmap = BitmapManager.GetBitmapByKind(graphData.ResourcesData.BitmapResources[basicNode.ParentBitmapId]);
            if (graphData.ResourcesData.StringResources.ContainsKey(basicNode.ParentNameResId))
                newNode.ParentName = graphData.ResourcesData.StringResources[basicNode.ParentNameResId];
            if (basicNode.Parents != null && basicNode.Parents.Count > 0)
            {
                newNode.Parents = new List<string>();
                foreach (var parent in basicNode.Parents)
                {
                    if (graphData.ResourcesData.StringResources.ContainsKey(parent.NameId))
                        newNode.Parents.Add(graphData.ResourcesData.StringResources[parent.NameId]);
                }
            }
            // Unlike the normal build, coupling metrics are not set here; BuildHierarchicalGroups
            // sets them.
            nodes[basicNode.CodeElementId] = newNode;
        }

        // PASS 2 - NOW build hierarchy from the populated nodes dictionary
        groups = BuildHierarchicalGroups(graphData, nodes, ref nodeToGroup);

        // The compact graph uses the MDS layout method of the graph panel.
        graph.LayoutMethod = GraphPanel.LayoutMethods.MDS;

        // Step 2: Create edges - map nodes to parent groups
        HashSet<(string, string)> addedEdges = new HashSet<(string, string)>();

        foreach (KeyValuePair<int, int> edge in graphData.Edges)
        {
            // Every element edge is recorded in the adjacency maps before the group checks,
            // including edges whose ends belong to no group.
            if (!graphusedNodes.ContainsKey(edge.Key)) // leaves node may have no "usedeNodes"
                graphusedNodes[edge.Key] = new HashSet<int>();
            graphusedNodes[edge.Key].Add(edge.Value);
            if (!graphusingMeNodes.ContainsKey(edge.Value)) // rooot node may have no "usingmeNodes"
                graphusingMeNodes[edge.Value] = new HashSet<int>();
            graphusingMeNodes[edge.Value].Add(edge.Key);
            if (!nodeToGroup.ContainsKey(edge.Key) || !nodeToGroup.ContainsKey(edge.Value))
                continue; // Skip if nodes not found

            string sourceGroup = nodeToGroup[edge.Key];
            string targetGroup = nodeToGroup[edge.Value];

            // Skip self-references
            if (sourceGroup == targetGroup)
                continue;

            // The key is ordered, so A→B and B→A are both drawn as separate edges.
            var edgeKey = (sourceGroup, targetGroup);
            if (addedEdges.Contains(edgeKey))
                continue;

            if (groups.ContainsKey(sourceGroup) && groups.ContainsKey(targetGroup))
            {
                var edgeg = new AvaloniaGraphControl.Edge(groups[sourceGroup], groups[targetGroup]);
                newGraph.Edges.Add(edgeg);

                // Add dependencies
                if (!graphusedNodes.ContainsKey(groups[sourceGroup].ID)) // leaves node may not have "usedeNodes"
                    graphusedNodes[groups[sourceGroup].ID] = new HashSet<int>();
                graphusedNodes[groups[sourceGroup].ID].Add(groups[targetGroup].ID);
                if (!graphusingMeNodes.ContainsKey(groups[targetGroup].ID)) // rooot node may not have "usingmeNodes"
                    graphusingMeNodes[groups[targetGroup].ID] = new HashSet<int>();
                graphusingMeNodes[groups[targetGroup].ID].Add(groups[sourceGroup].ID);
                addedEdges.Add(edgeKey);
            }
        }

        // Add a glowing groups
        foreach (var kvp in groups)
        {
            // A group counts as connected if it has any used or using-me entry under its own ID.
            var grp = kvp.Value;
            var grpID = grp.ID;
            bool hasUsedEdges = graphusedNodes.ContainsKey(grpID) &&
                                        graphusedNodes[grpID].Count > 0;

            bool hasUsingMeEdges = graphusingMeNodes.ContainsKey(grpID) &&
                                          graphusingMeNodes[grpID].Count > 0;

            // Add a glowing loop only if the node is neither source nor target of any edge
            if (!hasUsedEdges && !hasUsingMeEdges)
            {
                newGraph.Edges.Add(
                    new AvaloniaGraphControl.Edge(grp,
                                                  grp,
                                                  (object?)null,
                                                  AvaloniaGraphControl.Edge.Symbol.None,
                                                  AvaloniaGraphControl.Edge.Symbol.Arrow));
                if (!graphusedNodes.ContainsKey(grpID))
                    graphusedNodes[grpID] = new HashSet<int>();
                if (!graphusingMeNodes.ContainsKey(grpID))
                    graphusingMeNodes[grpID] = new HashSet<int>();
                // The group is also recorded as using itself, so later checks on the maps see it
                // as having edges.
                graphusedNodes[grpID].Add(grpID);
                graphusingMeNodes[grpID].Add(grpID);
            }
        }

        // Run the analysis as the graph is build
        RunAnalysisAsync(graphusedNodes, nodes);
        return newGraph;
    }
}
