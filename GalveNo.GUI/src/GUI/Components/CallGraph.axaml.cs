/*
 * Hosts an interactive graph of code elements, with two dependency grids beside it and a code
 * search popup. The public constructor wires the grid, search, wheel and button events to handlers
 * in this class. Clicking a row in either grid records that node and which grid it came from. The
 * shortest-path and all-paths actions use that choice to call the platform proxy, and their
 * callbacks redraw through UpdateGraphFromNodes. Double-clicks in the grids or the search results
 * go to GotoCodeEntity. The search double-click also builds a one-node graph when GotoCodeEntity
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AvaloniaEdit;
using IxlaVel;
using IxlaVel.Windows;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Svg.Skia;
using Avalonia.Threading;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using AvaloniaGraphControl;
using LoadingIndicators.Avalonia;

namespace GalveNo.GUI.Components
{
    public partial class CallGraph : UserControl
    {
        Point _panStartPosition;
        private bool _isPanning = false;
        private TranslateTransform _panTransform = new TranslateTransform();
        bool IsMetricsVisible = true;
        bool IsCompactMode = false;
        MainView m_ParentWindow;
        const double ZoomFactor = 1.2; // Zoom step per scroll click
        const double MinScale = 0.2;
        const double MaxScale = 3.0;
        ScaleTransform _zoomTransform = new ScaleTransform();
        private int m_GraphId;
        bool IsCurrentlyCompact = false;
        /// <summary>
        /// Two maps, each from an int key to a set of int ids, so adding an id that is already
        /// present leaves its set unchanged.
        /// </summary>
        Dictionary<int, HashSet<int>> graphusedNodes = new();
        Dictionary<int, HashSet<int>> graphusingMeNodes = new();
        List<Graph> graphs = new List<Graph>();
        int currentGraph = 0;

        /// <summary>
        /// Two stacks of GraphState, one for back and one for forward.
        /// </summary>
        Stack<GraphState> _backStack = new Stack<GraphState>();
        Stack<GraphState> _forwardStack = new Stack<GraphState>();

        GraphKind currentGraphKind = GraphKind.Standard;
        GraphDep currentGraphDep = GraphDep.Both;
        HashSet<int> addedcurrentNodes = new();
        List<int> currentAppendedNodes = new();
        Graph initialStateGraph;
        HashSet<int> currentNodesSet = new HashSet<int>();
        StackPanel m_currentMiniToolbar;

        List<int> requestedNodes;
        List<int> currentNodes;
        NodeBaseProxy m_CurrentNodeSelected;
        bool isUsingDependencySelected = false;
        int m_CurrentElementInDependenciesGrid;
        int m_currentMaxLevel = 3;
        Point? oldPosition;
        static Action<object> cwp;
        TransformGroup _transformGroup = new TransformGroup();
        bool isThirdPartyVisible = true;
        Dictionary<string, SolidColorBrush> colorsByProject = new();
        /// <summary>
        /// Ten fixed opaque brushes, alongside colorsByProject, which maps a string key to a brush.
        /// </summary>
        List<SolidColorBrush> colors = new()
{
    new SolidColorBrush(Color.Parse("#2196F3"), 1.0),   // Blue
    new SolidColorBrush(Color.Parse("#F44336"), 1.0),   // Red
    new SolidColorBrush(Color.Parse("#4CAF50"), 1.0),   // Green
    new SolidColorBrush(Color.Parse("#FFC107"), 1.0),   // Amber
    new SolidColorBrush(Color.Parse("#9C27B0"), 1.0),   // Purple
    new SolidColorBrush(Color.Parse("#FF9800"), 1.0),   // Orange
    new SolidColorBrush(Color.Parse("#00BCD4"), 1.0),   // Cyan
    new SolidColorBrush(Color.Parse("#E91E63"), 1.0),   // Pink
    new SolidColorBrush(Color.Parse("#607D8B"), 1.0),   // Blue Grey
    new SolidColorBrush(Color.Parse("#8BC34A"), 1.0)    // Light Green
};
        public bool isInitialized = false;
        Border? CurrentBorder;
        List<Edge>? _originalEdges;
        double latestGridWidth = 315;
        double latestIssuesHeight = 250;
        List<NodeDesignIssue> m_CurrentIssues = new List<NodeDesignIssue>();
        private readonly List<Border> _multiSelectedBorders = new List<Border>();
        private bool _isCtrlSelecting = false;
        private bool _isAltSelecting = false;
        private Border LockedBorder = null;
        /// <summary>
        /// Builds the control without a parent view, so m_ParentWindow stays null. It calls
        /// InitGraph instead of InitializeGraph and subscribes to none of the grid, search or
        /// button events that the public constructor wires.
        /// </summary>
        private CallGraph()
        {
            InitializeComponent();
            UsedListdataGrid.HideToolBar();
            UsingMeListdataGrid.HideToolBar();
            InitGraph();
            SetTooltips();
        }
        /// <summary>
        /// Nullable, and it stays null until something assigns it.
        /// </summary>
        private CancellationTokenSource? _analysisCts;

        public CallGraph(MainView parent)
        {
            InitializeComponent();
            // NodeTemplate is registered before InitializeGraph runs.
            DataTemplates.Add(NodeTemplate);
            UsedListdataGrid.HideToolBar();
            UsingMeListdataGrid.HideToolBar();
            InitializeGraph();


            m_ParentWindow = parent;
            SetTooltips();
            UsedListdataGrid.HideMetrics();
            UsingMeListdataGrid.HideMetrics();

            // A bubbling handler only sees wheel events that reach the ScrollViewer, so any child
            // that handles the wheel first keeps this handler from running.
            ScrollViewer1.AddHandler(InputElement.PointerWheelChangedEvent, OnScrollViewerWheelChanged, RoutingStrategies.Bubble);
            // Presses on a node card's buttons come here too (the buttons mark them handled).
            graph.AddHandler(InputElement.PointerPressedEvent, Control_OnPointerPressed, RoutingStrategies.Bubble, handledEventsToo: true);


            UsedListdataGrid.RowDoubleClicked += UsedListdataGrid_RowDoubleClicked;
            UsingMeListdataGrid.RowDoubleClicked += UsingMeListdataGrid_RowDoubleClicked;
            UsedListdataGrid.NodeClicked += UsedListdataGrid_NodeClicked;
            UsingMeListdataGrid.NodeClicked += UsingMeListdataGrid_NodeClicked;
            ExportToMatrixButton.Click += ExportToMatrixButton_Click;
            codeSearch.SetLightMode();
            // Init receives m_ParentWindow, so the assignment above must come before this call.
            codeSearch.Init(m_ParentWindow);
            codeSearch.NodeDoubleClicked += CodeSearch_NodeDoubleClicked;
            ShowShortestPath.Click += ShowShortestPath_Click;
        }

        /// <summary>
        /// A node picked in the using-me grid clears the flag, and ShowShortestPath_Click then
        /// reverses the path direction.
        /// </summary>
        private void UsingMeListdataGrid_NodeClicked(object? sender, NodeBaseProxy e)
        {
            m_CurrentNodeSelected = e;
            isUsingDependencySelected = false;
        }

        /// <summary>
        /// A node picked in the used grid sets the flag, so the grid's element becomes the start of
        /// the path.
        /// </summary>
        private void UsedListdataGrid_NodeClicked(object? sender, NodeBaseProxy e)
        {
            m_CurrentNodeSelected = e;
            isUsingDependencySelected = true;
        }

        private void ShowShortestPath_Click(object? sender, RoutedEventArgs e)
        {
            // Nothing is sent to the proxy until a node has been picked in one of the grids,
            // because m_CurrentNodeSelected stays null until then.
            if (m_CurrentNodeSelected != null)
            {
                int graphremovedNode = m_CurrentElementInDependenciesGrid;
                int toFind = m_CurrentNodeSelected.Id;
                // Example: if the grid element is 10 and node 42 was picked, the used grid sends
                // GetShortestPath(10, 42) and the using-me grid sends GetShortestPath(42, 10).
                if (!isUsingDependencySelected)
                {
                    toFind = m_CurrentElementInDependenciesGrid;
                    graphremovedNode = m_CurrentNodeSelected.Id;
                }
                ShowSpinner();
                // The callback reads m_CurrentElementInDependenciesGrid when it runs, not when the
                // request was sent, and passes it as the focus node with GraphDep.Shortest.
                CCApplication.GetInstance().PlatformProxy.GetShortestPath(graphremovedNode, toFind, (nodes) =>
                {

                    UpdateGraphFromNodes(nodes, m_CurrentElementInDependenciesGrid, false, GraphDep.Shortest);
                });
            }
            else
            {
                MessageBox.Show(this, "Shortest Path", "Please choose a code element from the lists before asking the shortest path", MessageKind.Info);
            }
        }

        public void HideExtraBars()
        {

            // Hides the save and tips toolbars, leaving the rest of the controls visible.
            SaveToolBar.IsVisible = false;
            TipsBar.IsVisible = false;
        }

        //Return all paths between a node in a grid to the selected node (graph removed node to current selected)
        private void ShowAllPaths_Click(object? sender, RoutedEventArgs e)
        {
            // Without a picked node this returns silently, with no message and no spinner. The
            // path always runs from the grid element to the picked node, whichever grid it came
            // from.
            if (m_CurrentNodeSelected != null)
            {


                CCApplication.GetInstance().PlatformProxy.GetAllDependenciesPaths(m_CurrentElementInDependenciesGrid, m_CurrentNodeSelected.Id, (nodes) =>
                {
                    // The result is drawn with GraphDep.Shortest, the same kind
                    // ShowShortestPath_Click uses.
                    UpdateGraphFromNodes(nodes, m_CurrentElementInDependenciesGrid, false, GraphDep.Shortest);
                });
            }

        }

        private void CodeSearch_NodeDoubleClicked(object? sender, NodeBaseProxy node)
        {

            // The popup closes before navigating, even when navigation falls back to a new graph.
            SearchPopup.IsOpen = false;
            if (!GotoCodeEntity(node.Id))
            {
                // Fallback when GotoCodeEntity returns false: a graph of just this node, centred
                // on it, with GraphDep.Both.
                UpdateGraphFromNodes(new List<int> { node.Id }, node.Id, false, GraphDep.Both);
            }

        }

        private void ExportToMatrixButton_Click(object? sender, RoutedEventArgs e)
        {
            ExportToMatrix();
        }

        private void ExportToMatrix()
        {
            // Sends requestedNodes, the node list last requested for the graph, rather than the
            // nodes currently shown.
            m_ParentWindow.ExportToMatrix(requestedNodes);
        }

        private void UsingMeListdataGrid_RowDoubleClicked(object? sender, CCQueryRowResult e)
        {
            // Rows without a NodeProxy are ignored, and the result of GotoCodeEntity is not used.
            if (e.NodeProxy != null)
                GotoCodeEntity(e.NodeProxy.Id);
        }

        private void UsedListdataGrid_RowDoubleClicked(object? sender, CCQueryRowResult e)
        {
            if (e.NodeProxy != null)
                GotoCodeEntity(e.NodeProxy.Id);
        }

        private void SetTooltips()
        {

            // Each text goes through Localization.Loc before it becomes a tooltip, so it appears
            // in the current UI language when a translation exists.
            ToolTip.SetTip(ShowInternalsButton, Localization.Loc("Show the internal dependencies of the current graph"));
            ToolTip.SetTip(ExportToMatrixButton, Localization.Loc("Export to Dependency Matrix"));
            ToolTip.SetTip(ExportToPngButton, Localization.Loc("Export to a png image"));
            ToolTip.SetTip(ZoomInButton, Localization.Loc("Zoom In"));
            ToolTip.SetTip(ZoomOutButton, Localization.Loc("Zoom Out"));
            ToolTip.SetTip(ResetZoomButton, Localization.Loc("Reset Zoom"));
            ToolTip.SetTip(CompactSwitch, Localization.Loc("Compact graph (easy to explore in case of many nodes)\nTo easily show the dependencies use the dependencies grid available from the graph toolbar."));
            ToolTip.SetTip(ShowColorMapButton, Localization.Loc("Color legend explaining the meaning of each dependency color in the graph."));
            ToolTip.SetTip(BackButton, Localization.Loc("Go Back"));
            ToolTip.SetTip(NextButton, Localization.Loc("Go Forward"));
            ToolTip.SetTip(ThirdPartySwitch, Localization.Loc("Show/Hide Third Party Elements"));
            ToolTip.SetTip(DependencySwitch, Localization.Loc("Show/Hide Dependencies Grids"));
            ToolTip.SetTip(MetricsSwitch, Localization.Loc("Show/Hide Metrics"));
        }
    }
}
