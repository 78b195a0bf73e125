using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Avalonia.VisualTree;
using AvaloniaEdit.Document;
using AvaloniaGraphControl;

using IxlaVel.Windows;

using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
public partial class CallGraph : UserControl
{
    /// <summary>
    /// Recolours every node on each pointer move. All six sets start empty, so when the pointer is
    /// off any node, every node falls through to the normal colour branch below.
    /// </summary>
    private void OnNodeMouseMove(object? sender, Avalonia.Input.PointerEventArgs e)
    {
        Avalonia.Point position = e.GetPosition(this.graph);

        var usedNodes = new HashSet<int>();
        var usingMeNodes = new HashSet<int>();

        var indirectUsedNodes = new HashSet<int>();
        var indirectUsingMeNodes = new HashSet<int>();

        var directCycleNodes = new HashSet<int>();
        var indirectCycleNodes = new HashSet<int>();

        bool isDarkTheme = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;
        var hit = graph.InputHitTest(position);

        // Stays null when the pointer is not over a node. Later comparisons against borderItem
        // then never match, so no node is treated as the hovered one.
        Border? borderItem = hit is Control control ? GetBorderForNode(control) : null;
        if (borderItem != null)
        {
            ChangeBorderColors(borderItem, ColorsManager.HoveredNode, !isDarkTheme);

            var tag = borderItem.Tag;
            // ID 0 marks a node that is not a real code element. Such a node gets the hover colour
            // but no dependency highlighting, info panel or toolbar.
            if (tag is GraphNode codeEntity && codeEntity.ID != 0)
            {
                if (!codeEntity.IsThirdParty)
                    ShowToolbar(borderItem, true);

                PopulateGraphInfo(codeEntity);

                // The shared sets from the dependency maps are reused as they are, not copied.
                // Nothing below changes them, which this relies on.
                if (graphusedNodes.TryGetValue(codeEntity.ID, out var g1))
                    usedNodes = g1;

                if (graphusingMeNodes.TryGetValue(codeEntity.ID, out var g2))
                    usingMeNodes = g2;

                // Indirect sets are computed from the direct ones, so the direct sets must be
                // resolved first.
                indirectUsedNodes = GetIndirectNodes(codeEntity.ID, graphusedNodes, usedNodes);
                indirectUsingMeNodes = GetIndirectNodes(codeEntity.ID, graphusingMeNodes, usingMeNodes);

                // Cycle detection needs both the used and using-me maps. The indirect cycle call
                // takes the direct cycles so it can tell the two kinds apart.
                directCycleNodes = GetDirectCycles(codeEntity.ID, graphusedNodes, graphusingMeNodes);
                indirectCycleNodes = GetIndirectCycles(codeEntity.ID, indirectUsedNodes, indirectUsingMeNodes, directCycleNodes);

                var infoGrid = FindGrid(borderItem, "InfoIcon");
                if (infoGrid != null)
                {
                    infoGrid.IsVisible = true;
                    // The tooltip and the PointerPressed handler are added only while no tip is
                    // set. Without this check, every mouse move would stack another handler on the
                    // same grid. The counts in the tip are therefore those from the first hover.
                    if (ToolTip.GetTip(infoGrid) == null)
                    {
                        var tooltip = BuildDependencyTooltip(usedNodes.Count, indirectUsedNodes.Count, usingMeNodes.Count, indirectUsingMeNodes.Count, directCycleNodes.Count, indirectCycleNodes.Count);
                        ToolTip.SetTip(infoGrid, tooltip);

                        infoGrid.PointerPressed += (_, _) =>
                        {
                            ShowDependencies(codeEntity, borderItem);
                        };
                    }
                }
            }
        }

        // Walks the whole visual tree. Several descendants can resolve to the same border, so a
        // border may be processed more than once per move.
        foreach (Avalonia.Visual? node in graph.GetVisualDescendants())
        {
            if (node is not Control current)
                continue;

            Border? border = GetBorderForNode(current);
            if (border?.Tag is not GraphNode codeEntity)
                continue;

            Grid? depInGrid = FindGrid(border, "DepIn");
            Grid? depInIndirectGrid = FindGrid(border, "DepInIndirect");
            Grid? depOutGrid = FindGrid(border, "DepOut");
            Grid? depOutIndirectGrid = FindGrid(border, "DepOutIndirect");
            Grid? infoGrid = FindGrid(border, "InfoIcon");

            // The four dependency indicators are reset on every node before the branches below
            // turn on only the ones that apply. The info icon stays visible only on the hovered
            // node.
            if (depInGrid != null && depInIndirectGrid != null && 
                depOutGrid != null && depOutIndirectGrid != null && infoGrid != null)
            {
                depInGrid.IsVisible = false;
                depInIndirectGrid.IsVisible = false;
                depOutGrid.IsVisible = false;
                depOutIndirectGrid.IsVisible = false;
                if (border != borderItem)
                    infoGrid.IsVisible = false;
            }

            // The locked node keeps its colour, but its indicators were still reset above.
            if (border == LockedBorder) continue;

            // The order of the branches is the priority when a node is in several sets. It runs
            // direct cycle, indirect cycle, used, indirectly used, using me, then indirectly using
            // me. The hovered node itself is excluded from each branch, so it keeps the hover
            // colour.
            if (directCycleNodes.Contains(codeEntity.ID) && border != borderItem)
            {
                ChangeBorderColors(border, ColorsManager.DirectCycleNode, !isDarkTheme);
                if (depInGrid!=null && depInIndirectGrid!=null && depOutGrid!=null && depOutIndirectGrid!=null)
                {
                    depInGrid.IsVisible = true;
                    depOutGrid.IsVisible = true;
                }
            }
            else if (indirectCycleNodes.Contains(codeEntity.ID) && border != borderItem)
            {
                ChangeBorderColors(border, ColorsManager.IndirectCycleNode, !isDarkTheme);
                if (depInGrid != null && depInIndirectGrid != null && depOutGrid != null && depOutIndirectGrid != null)
                {
                    depInIndirectGrid.IsVisible = true;
                    depOutIndirectGrid.IsVisible = true;
                }
            }
            else if (usedNodes.Contains(codeEntity.ID) && border != borderItem)
            {
                // Used nodes pass a different flag from the other branches. The flag is on only in
                // dark theme outside compact mode, while the others pass it when the theme is not
                // dark.
                ChangeBorderColors(border, ColorsManager.UsedNode, isDarkTheme && !IsCompactMode);
                if (depOutGrid != null)
                    depOutGrid.IsVisible = true;
            }
            else if (indirectUsedNodes.Contains(codeEntity.ID) && border != borderItem)
            {
                ChangeBorderColors(border, ColorsManager.UsedNodeLight, isDarkTheme && !IsCompactMode);
                if (depOutIndirectGrid!=null)
                    depOutIndirectGrid.IsVisible = true;
            }
            else if (usingMeNodes.Contains(codeEntity.ID) && border != borderItem)
            {
                ChangeBorderColors(border, ColorsManager.UsingMeNode, !isDarkTheme);
                if (depInGrid!=null)
                    depInGrid.IsVisible = true;
            }
            else if (indirectUsingMeNodes.Contains(codeEntity.ID) && border != borderItem)
            {
                ChangeBorderColors(border, ColorsManager.UsingMeNodeLight, !isDarkTheme);
                if (depInIndirectGrid != null)
                    depInIndirectGrid.IsVisible = true;
            }
            else
            {
                if (depInGrid != null && depInIndirectGrid != null &&
                    depOutGrid != null && depOutIndirectGrid != null)
                {
                    depInGrid.IsVisible = false;
                    depInIndirectGrid.IsVisible = false;
                    depOutGrid.IsVisible = false;
                    depOutIndirectGrid.IsVisible = false;
                }
                if (border != borderItem)
                { 
                    if (infoGrid != null) infoGrid.IsVisible = false;
                    // In compact mode, real nodes are greyed out so the highlighted ones stand
                    // out. ID 0 nodes keep the normal colour.
                    if (IsCompactMode && codeEntity.ID != 0)
                        ChangeBorderColors(border, ColorsManager.LightGray2, !isDarkTheme);
                    else
                        ChangeBorderColors(border, GetNormalNodeColor(), !isDarkTheme);
                }
            }
        }
    }
    /// <summary>
    /// Fills the breadcrumb from the node's parent chain. The Parents count gives the depth: 0 is a
    /// project, 1 a namespace, 2 a class, 3 a method. The last level always shows the node's own
    /// name. Only counts 0 to 3 change the texts.
    /// </summary>
    private void PopulateGraphInfo(GraphNode codeEntity)
    {
        NamespaceInfo.IsVisible = false;
        ClassInfo.IsVisible = false;
        MethodInfo.IsVisible = false;
        NamespaceInfoImage.IsVisible = false;
        ClassInfoImage.IsVisible = false;
        MethodInfoImage.IsVisible = false;
        ProjectInfo.IsVisible = true;
        ProjectInfoImage.IsVisible = true;
        // A null Parents list is treated like an empty one, so the node is shown as a project.
        if (codeEntity.Parents == null || (codeEntity.Parents != null && codeEntity.Parents.Count == 0))
        {
            ProjectInfo.Text = codeEntity.Name;
        }
        else if (codeEntity.Parents.Count == 1)
        {
            ProjectInfo.Text = codeEntity.Parents[0];
            NamespaceInfo.IsVisible = true;
            NamespaceInfoImage.IsVisible = true;
            NamespaceInfo.Text = codeEntity.Name;
        }
        else if (codeEntity.Parents.Count == 2)
        {
            ProjectInfo.Text = codeEntity.Parents[0];
            NamespaceInfo.IsVisible = true;
            NamespaceInfoImage.IsVisible = true;
            NamespaceInfo.Text = codeEntity.Parents[1];
            ClassInfo.IsVisible = true;
            ClassInfoImage.IsVisible = true;
            ClassInfo.Text = codeEntity.Name;
        }
        else if (codeEntity.Parents.Count == 3)
        {
            ProjectInfo.Text = codeEntity.Parents[0];
            NamespaceInfo.IsVisible = true;
            NamespaceInfoImage.IsVisible = true;
            NamespaceInfo.Text = codeEntity.Parents[1];
            ClassInfo.IsVisible = true;
            ClassInfoImage.IsVisible = true;
            ClassInfo.Text = codeEntity.Parents[2];
            MethodInfo.IsVisible = true;
            MethodInfoImage.IsVisible = true;
            MethodInfo.Text = codeEntity.Name;
        }

    }
    /// <summary>
    /// this function saves the current graph state
    /// </summary>
    /// <param name="isNewState">if its set to true, the state is pushed to the back stack and the forward stack is cleared</param>
    private void SaveCurrentGraphState(List<int> nodes, HashSet<int> addeddependenciesnodes, List<int> appendednodes, GraphKind kind, GraphDep graphDep, bool isNewState)
    {
        // When isNewState is false, nothing is recorded. A new state clears the forward history,
        // as is usual for browser-style navigation.
        if (isNewState)
        {

            var state = new GraphState(
                nodes,
                addeddependenciesnodes,
                appendednodes,
                kind,
                graphDep,
                new Point(_panTransform.X, _panTransform.Y),
                _zoomTransform.ScaleX
            );

            _backStack.Push(state);
            _forwardStack.Clear();
        }
    }
    /// <summary>
    /// Before the previous state is popped, the current view, including pan and zoom, is pushed
    /// onto the forward stack, so Next can return to it. Nothing happens when the back stack is
    /// empty.
    /// </summary>
    private void NavigateBack(GraphPanel graphPanel)
    {
        if (_backStack.Count > 0)
        {
            var current = new GraphState(
                this.requestedNodes,
                this.addedcurrentNodes,
                this.currentAppendedNodes,
                this.currentGraphKind,
                this.currentGraphDep,
                new Point(_panTransform.X, _panTransform.Y),
                _zoomTransform.ScaleX
            );
            _forwardStack.Push(current);
            var previous = _backStack.Pop();
            RestoreGraphState(graphPanel, previous);
        }
    }
    /// <summary>
    /// Mirrors NavigateBack. The current view goes onto the back stack before the forward state is
    /// popped.
    /// </summary>
    private void NavigateForward(GraphPanel graphPanel)
    {
        if (_forwardStack.Count > 0)
        {
            var current = new GraphState(
                this.requestedNodes,
                this.addedcurrentNodes,
                this.currentAppendedNodes,
                this.currentGraphKind,
                this.currentGraphDep,
                new Point(_panTransform.X, _panTransform.Y),
                _zoomTransform.ScaleX
            );
            _backStack.Push(current);
            var next = _forwardStack.Pop();
            RestoreGraphState(graphPanel, next);
        }
    }
    /// <summary>
    /// ShowSpinner is started but not awaited, so the rebuild request is issued right away. The pan
    /// and zoom stored in the state are not used here.
    /// </summary>
    private void RestoreGraphState(GraphPanel graphPanel, GraphState state)
    {
        // restore (based on option)
        ShowSpinner();
        if (state.Kind == GraphKind.FromNodes)
        {
            CCApplication.GetInstance().PlatformProxy.UpdateGraphFromNodes(m_GraphId, state.Nodes, state.GraphDep, state.AddedNodeDependencies, state.AppendedNodes, IsMetricsVisible, isThirdPartyVisible, false, 0, m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
            {
                UpdateGraph(graphData);
            });
        }
        else if (state.Nodes.Count > 0)
        {
            CCApplication.GetInstance().PlatformProxy.UpdateGraphInsideElement(m_GraphId, state.Nodes[0], state.AddedNodeDependencies, IsMetricsVisible, isThirdPartyVisible, false, 0, m_ParentWindow.GuiSettingsData.NodeLimit, graphData =>
            {
                UpdateGraph(graphData);
            });
        }
    }

    private Button? FindParentButton(Control control)
    {
        while (control != null)
        {
            if (control is Button button)
                return button;

            control = control.Parent as Control;
        }
        return null;
    }
    /// <summary>
    /// Presses on a node's buttons are left alone, so the toolbar buttons keep their own click
    /// handling.
    /// </summary>
    private async void OnNodePressed(object? sender, Avalonia.Input.PointerPressedEventArgs e)
    {
        if (sender is not Control control) return;
        if (FindParentButton(control) is Button button)
        {

        }
        else
        {
            var hit = control as Border;
            // Only presses whose border is named nodeBorder start a selection. Presses inside a
            // node are mapped up to that border.
            if (hit is not null && !hit.Name.Contains("nodeBorder")) return;
            var border = FindParentByName(hit, "nodeBorder");
            if (border is null) return;

            // ID 0 nodes can be neither selected nor used for a multi-selection, whether the node
            // comes from DataContext or from Tag.
            if (border.DataContext is GraphNode node && node.ID == 0) return;
            if (border.Tag is GraphNode node2 && node2.ID == 0) return;

            var point = e.GetPosition((Visual)GraphCanvas);

            // === 1. CTRL key (multi-selection) ===
            if ((e.KeyModifiers & KeyModifiers.Control) != 0)
            {
                // With both Ctrl and Alt held, one press goes through both blocks. Both share
                // _multiSelectedBorders, so the same border is added only once.
                if(IsHoldingItem) ShowToolbar(border, false);
                if (!_multiSelectedBorders.Contains(border))
                {
                    _multiSelectedBorders.Add(border);
                    // Apply temporary selection highlight (blue border)
                    border.BorderBrush = new SolidColorBrush(Color.Parse("#FF0078D7"));
                    // Increase thickness slightly if not already
                    if (border.BorderThickness.Left < 3)
                        border.BorderThickness = new Thickness(3);
                }

                _isCtrlSelecting = true;
            }

            // === 2. ALT key (multi-selection by graph dependencies) ===
            if ((e.KeyModifiers & KeyModifiers.Alt) != 0 && hit is not null)
            {
                if (IsHoldingItem) ShowToolbar(border, false);

                if (!_multiSelectedBorders.Contains(border))
                {
                    _multiSelectedBorders.Add(border);
                    // Apply temporary highlight for Alt-selection (blue border)
                    border.BorderBrush = new SolidColorBrush(Color.Parse("#FF0078D7"));
                    // Increase thickness slightly if not already
                    if (border.BorderThickness.Left < 3)
                        border.BorderThickness = new Thickness(3);
                }

                _isAltSelecting = true;
            }
        }

    }

    // === Helper functions for graph loading ===
    private void HandleMultiSelection(List<int> selectedIds)
    {
        if (selectedIds.Count == 0) return;

        UpdateGraphFromNodes(selectedIds,selectedIds[0], false, GraphDep.UsedAndUsersOfSelectedNodes);
    }
    private void HandleAltMultiSelection(List<int> selectedIds)
    {
        if (selectedIds.Count == 0) return;

        UpdateGraphFromNodes(selectedIds, selectedIds[0], false, GraphDep.Path);
    }

    /// <summary>
    /// The selection is applied when the modifier key is released, not on each click. Ctrl builds a
    /// graph of used and using elements. Alt builds a path graph between the selected nodes.
    /// </summary>
    private void OnKeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
        {
            if (_isCtrlSelecting && _multiSelectedBorders.Count > 0)
            {
                // Borders whose Tag is not a GraphNode are dropped. If none remain, the Handle
                // method returns without changing the graph.
                var selectedIds = _multiSelectedBorders
                    .Select(b => (b.Tag as GraphNode)?.ID)
                    .Where(id => id.HasValue)
                    .Select(id => id!.Value)
                    .ToList();

                HandleMultiSelection(selectedIds);

                // Clear temporary highlights
                foreach (var b in _multiSelectedBorders)
                {
                    // The highlight is removed by setting the thickness to 0. The blue brush is
                    // left on the border.
                    b.BorderThickness = new Thickness(0);
                }
                _multiSelectedBorders.Clear();
            }
            _isCtrlSelecting = false;
        }
        else if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
        {
            if (_isAltSelecting && _multiSelectedBorders.Count > 0)
            {
                var selectedIds = _multiSelectedBorders
                    .Select(b => (b.Tag as GraphNode)?.ID)
                    .Where(id => id.HasValue)
                    .Select(id => id!.Value)
                    .ToList();

                HandleAltMultiSelection(selectedIds);

                // Clear temporary highlights
                foreach (var b in _multiSelectedBorders)
                {
                    b.BorderThickness = new Thickness(0);
                }
                _multiSelectedBorders.Clear();
            }
            _isAltSelecting = false;
        }
    }

    /// <summary>
    /// Resets the side panel to empty grids. Setting m_CurrentElementInDependenciesGrid to 0 means
    /// no element is selected, and the Show buttons check for that value.
    /// </summary>
    private void CleanDependencies()
    {
        // creating an empty datagrid
        var queryusedResult = new CCQueryResult();
        queryusedResult.Columns.Add(Localization.Loc("elements used:"));
        queryusedResult.Columns.Add(Localization.Loc("Level"));
        UsedListdataGrid.UpdateTreeDataGrid(queryusedResult, true);

        var queryusingmeResult = new CCQueryResult();
        queryusingmeResult.Columns.Add(Localization.Loc("elements using me:"));
        queryusingmeResult.Columns.Add(Localization.Loc("Level"));
        UsingMeListdataGrid.UpdateTreeDataGrid(queryusingmeResult, true);

        // default text
        ElementName.Text = Localization.Loc("Click on a graph node");
        ElementBitmap.Source = BitmapManager.Graph;
        m_CurrentElementInDependenciesGrid = 0;
    }
#if false // a second PopulateDependencies(GraphNode); the one in CallGraph.DependenciesPanning.axaml.cs is built
    private void PopulateDependencies(GraphNode codeNode)
    {
        int codenodeid = codeNode.ID;
        UsedListdataGrid.HideToolBar();
        UsingMeListdataGrid.HideToolBar();
        // Set before the asynchronous request, so the Show buttons act on this element even before
        // its lists arrive.
        m_CurrentElementInDependenciesGrid = codenodeid;
        CCApplication.GetInstance().PlatformProxy.GetFullNodeDependencies(codenodeid, nodeDependenciesResult =>
        {
            CCQueryResult codeElementUsedResult;
            CCQueryResult codeElementUsingMeResult;

            var nodeResult = nodeDependenciesResult as NodeDependenciesResult;

            // A NodeDependenciesResult carries transitive lists. Any other result falls back to
            // direct used and using elements.
            if (nodeResult != null)
            {
                codeElementUsedResult = nodeResult.TransitiveUsedNodesQueryResult;
                codeElementUsingMeResult = nodeResult.TransitiveUsersNodesQueryResult;
            }
            else
            {
                codeElementUsedResult = nodeDependenciesResult.DirectUsedNodes;
                codeElementUsingMeResult = nodeDependenciesResult.DirectUsersNodes;

            }

            // Both results are expected to hold at least two columns, the element and its level,
            // and only their headers are relocalized.
            codeElementUsedResult.Columns[0].Columnt.Header = Localization.Loc("elements used:");
            codeElementUsedResult.Columns[1].Columnt.Header = Localization.Loc("Level");
            UsedListdataGrid.UpdateTreeDataGrid(codeElementUsedResult, true);

            codeElementUsingMeResult.Columns[0].Columnt.Header = Localization.Loc("elements using me:");
            codeElementUsingMeResult.Columns[1].Columnt.Header = Localization.Loc("Level");
            UsingMeListdataGrid.UpdateTreeDataGrid(codeElementUsingMeResult, true);
        });


    }
#endif

    private void CallGraph_SizeChanged(object? sender, SizeChangedEventArgs e)
    {

    }

    /// <summary>
    /// Awaiting an empty callback at Render priority yields once, so the spinner can be drawn
    /// before the caller starts its work.
    /// </summary>
    public async Task ShowSpinner()
    {
        SpinnerBorder.IsVisible = true;

        // Wait for the UI to actually update visibility
        Spinner.IsActive = true;
        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
        Spinner.UpdateLayout();
        SpinnerBorder.UpdateLayout();
        await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() => { }, Avalonia.Threading.DispatcherPriority.Render);
    }
    /// <summary>
    /// Posted at Render priority, so it runs after rendering work queued before it.
    /// </summary>
    public void HideSpinner()
    {
        Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
        {
            SpinnerBorder.IsVisible = false;
            Spinner.IsActive = false;
        }, Avalonia.Threading.DispatcherPriority.Render);
    }

    private void ShowDependencies(GraphNode entity, Border border)
    {
        var nodeCenter = border.TranslatePoint(new Avalonia.Point(0,0), GraphCanvas);
        DependencySwitch.IsChecked = true;
        PopulateDependencies(entity);
        DependenciesGrid.IsVisible = true;
        splitter.IsVisible = true;
        GraphContainer.ColumnDefinitions[2].Width = new GridLength(latestGridWidth);
    }
    private void ShowDependenciesGrid_Click(object sender, RoutedEventArgs e)
    {
        var border = GetBorderForNode((Control)sender);
        if (border is not null && border.Tag is GraphNode entity)
        {
            ShowDependencies(entity, border);
        }

    }
    private void ShowDependencies_Click(object sender, RoutedEventArgs e)
    {
        var border = GetBorderForNode((Control)sender);
        if (border is not null && border.Tag is GraphNode entity)
        {
            // Records where the expanded node was on the canvas before the graph is rebuilt.
            this.oldPosition = border.TranslatePoint(new Avalonia.Point(0, 0), GraphCanvas);

            // The node is added to the expanded set, so it stays expanded when the graph is later
            // rebuilt or saved.
            this.addedcurrentNodes.Add(entity.ID);

            if (currentGraphKind == GraphKind.FromNodes)
                this.UpdateGraphFromNodes(requestedNodes, entity.ID, false, GraphDep.UsedAndUsersOfSelectedNodes);
            else
            {
                if (requestedNodes.Count > 0)
                    this.UpdateGraphInsideNode(requestedNodes[0], entity.ID);
            }
        }
    }
    private void ShowAllUsage_Click(object sender, RoutedEventArgs e)
    {
        if (m_CurrentElementInDependenciesGrid != 0)
        {
            this.UpdateGraphFromNodes(new List<int> { m_CurrentElementInDependenciesGrid }, m_CurrentElementInDependenciesGrid, false, GraphDep.UsedAndUsersOfSelectedNodes);
        }
        else
        { 
            MessageBox.Show(this, "Depednencies", "Please choose a code element from graph", MessageKind.Info);
        }
    }
    private void ShowOnlyUsed_Click(object sender, RoutedEventArgs e)
    {
        if (m_CurrentElementInDependenciesGrid != 0)
        {
            this.UpdateGraphFromNodes(new List<int> { m_CurrentElementInDependenciesGrid }, m_CurrentElementInDependenciesGrid, false, GraphDep.UsedByAppOfSelectedNode);
        }
                else
        { 
            MessageBox.Show(this, "Depednencies", "Please choose a code element from graph", MessageKind.Info);
        }
    }

    private void ShowOnlyUsingMe_Click(object sender, RoutedEventArgs e)
    {
        if (m_CurrentElementInDependenciesGrid != 0)
        {
            this.UpdateGraphFromNodes(new List<int> { m_CurrentElementInDependenciesGrid }, m_CurrentElementInDependenciesGrid, false, GraphDep.UsersFromAppOfSelectedNode);
        }
        else
        { 
            MessageBox.Show(this, "Depednencies", "Please choose a code element from graph", MessageKind.Info);
        }
    }

    /// <summary>
    /// An existing graph with the same name is removed only after the user agrees to overwrite it.
    /// Cancelling leaves it untouched.
    /// </summary>
    private async void Save_Click(object? sender, RoutedEventArgs e)
    {
        var result = await MessageBox.Show(this, "Call Graph", "", MessageKind.Naming);
        if (result.DialogResult)
        {

            var oldGraph = m_ParentWindow.ConfigSettings.GetGraphByName(result.Name);
            if (oldGraph != null)
            {
                var res = await MessageBox.Show(this, "Graphs", "Graph already exists, do you want to override it?", MessageKind.Alert);
                if (!res.DialogResult) return;
                m_ParentWindow.ConfigSettings.Graphs.SavedGraphs.Remove(oldGraph);
            }


            var graphState = new SavedGraphState();
            graphState.Name = result.Name;
            graphState.Kind = currentGraphKind;
            graphState.GraphDep = currentGraphDep;

            var nodes = new List<int>();
            // Path graphs are saved from the nodes currently shown. Other graphs are saved from
            // the nodes that were requested.
            if (currentGraphDep == GraphDep.Path && currentNodes != null) nodes = currentNodes;
            else if (requestedNodes != null) nodes = requestedNodes;

            // Ids are turned into full names before saving, so the saved state can be resolved
            // back to ids by name when loaded. Each list is stored as one string joined with '#'.
            CCApplication.GetInstance().PlatformProxy.GetGraphStateDataWithFullNames(nodes, addedcurrentNodes.ToList(), currentAppendedNodes, (extended_nodes, extended_addedcurrentNodes, extended_appendedNodes) =>
            {
                graphState.Nodes = string.Join("#", extended_nodes);
                graphState.AddedNodeDependencies = string.Join("#", extended_addedcurrentNodes);
                graphState.AppendedNodes = string.Join("#", extended_appendedNodes);

                // Add current graph to the saved graphs list
                if (m_ParentWindow.ConfigSettings.Graphs == null)
                    m_ParentWindow.ConfigSettings.Graphs = new Graphs();
                m_ParentWindow.ConfigSettings.Graphs.SavedGraphs.Add(graphState);

                // Save settings
                m_ParentWindow.SaveProject();
            });
        }
    }

    private void Load_Click(object? sender, RoutedEventArgs e)
    {
        var graphsWindow = new GraphsWindow();
        if (m_ParentWindow.ConfigSettings.Graphs == null)
            m_ParentWindow.ConfigSettings.Graphs = new Graphs();
        graphsWindow.UpdateGraphs(m_ParentWindow.ConfigSettings.Graphs.SavedGraphs);
        
        // Traverse the visual tree to locate our specific structural overlays dynamically
        var modalOverlay = m_ParentWindow.FindControl<Grid>("ModalOverlay");
        var modalPresenter = m_ParentWindow.FindControl<ContentControl>("ModalContentPresenter");

        if (modalOverlay == null || modalPresenter == null)
        {
            Debug.WriteLine("[Error] Modal dialogue layout structure parts missing from DOM.");
            return;
        }

        // Restore the selected graph
        graphsWindow.GraphSelected += selectedGraph =>
        {
            modalOverlay.IsVisible = false;
            modalPresenter.Content = null;

            if (selectedGraph != null)
            {
                // StringSplitOptions.None keeps empty entries. An empty saved field becomes a list
                // holding one empty string, not an empty list.
                var nodes = selectedGraph.Nodes.Split("#", StringSplitOptions.None).ToList();
                var addedNodeDependencies = selectedGraph.AddedNodeDependencies.Split("#", StringSplitOptions.None).ToList();
                var appendedNodes = selectedGraph.AppendedNodes.Split("#", StringSplitOptions.None).ToList();

                // resolve the saved names back to node ids
                CCApplication.GetInstance().PlatformProxy.GetGraphStateData(nodes, addedNodeDependencies, appendedNodes, (savednodes, savedaddedcurrentNodes, savedappendedNodes) =>
                {
                    // states for the restored graph and for navigating back
                    var restoreState = new GraphState(
                        savednodes,
                        savedaddedcurrentNodes.ToHashSet(),
                        savedappendedNodes,
                        selectedGraph.Kind,
                        selectedGraph.GraphDep,
                        new Point(0, 0),
                        1.0);

                    // The view before loading is pushed so Back can return to it. The forward
                    // stack is not cleared here.
                    var changeState = new GraphState(
                        this.requestedNodes,
                        this.addedcurrentNodes,
                        this.currentAppendedNodes,
                        this.currentGraphKind,
                        this.currentGraphDep,
                        new Point(_panTransform.X, _panTransform.Y),
                        _zoomTransform.ScaleX
                    );
                    _backStack.Push(changeState);

                    RestoreGraphState(graph, restoreState);
                });
            }
        };

        modalPresenter.Content = graphsWindow;
        modalOverlay.IsVisible = true;
    }
    private void ZoomIn_Click(object? sender, RoutedEventArgs e)
    {
        ApplyZoom(ZoomFactor);
    }
    private void ZoomOut_Click(object? sender, RoutedEventArgs e)
    {
        // Zoom out uses 1/1.2. At scale 1.0, this gives about 0.833.
        ApplyZoom(1.0 / 1.2);
    }
    private void ResetZoom_Click(object? sender, RoutedEventArgs e)
    {
        ResetZoom();
    }

    private void Back_Click(object? sender, RoutedEventArgs e)
    {
        NavigateBack(graph);
    }
    private void Next_Click(object? sender, RoutedEventArgs e)
    {
        NavigateForward(graph);
    }
    private void Graph_PointerWheelChanged(object? sender, Avalonia.Input.PointerWheelEventArgs e)
    {
        double zoom = e.Delta.Y > 0 ? ZoomFactor : 1.0 / 1.2;
        ApplyZoom(zoom);
        // Marked handled so the ScrollViewer does not also scroll on the same wheel step.
        e.Handled = true;
    }
    private void ApplyZoom(double factor)
    {
        // --- 1. Calculate new scale ---
        double oldScale = _zoomTransform.ScaleX;
        // The scale stays between MinScale and 3.0. A factor that would pass a limit is cut off at
        // it.
        double newScale = Math.Clamp(oldScale * factor, MinScale, 3.0);

        // Avoid unnecessary transform churn when already at a zoom limit.
        if (Math.Abs(newScale - oldScale) < 0.0001)
            return;

        // --- 3. Update canvas size ---
        var originalBounds = graph.Bounds;
        // The canvas is resized to the graph bounds times the new scale, so the scroll extent
        // covers the zoomed graph.
        GraphCanvas.Width = originalBounds.Width * newScale;
        GraphCanvas.Height = originalBounds.Height * newScale;

        // --- 4. Apply scale ---
        _zoomTransform.ScaleX = newScale;
        _zoomTransform.ScaleY = newScale;

        // --- 5. Adjust ScrollViewer offset so zoom is centered ---
        // Get current viewport center
        double viewWidth = ScrollViewer1.Viewport.Width;
        double viewHeight = ScrollViewer1.Viewport.Height;
        // The viewport centre in scaled canvas units, which is the point kept fixed while zooming.
        double offsetX = ScrollViewer1.Offset.X + viewWidth / 2.0;
        double offsetY = ScrollViewer1.Offset.Y + viewHeight / 2.0;

        // Adjust scroll offset to keep center after zoom
        double scaleDelta = newScale / oldScale;
        // Dividing by the old scale gives the centre in unscaled units. Multiplying by the new
        // scale and subtracting half the viewport puts that point back in the centre. For example,
        // with an 800-wide viewport at offset 0, zooming from 1.0 to 1.2 gives a centre of 400,
        // which becomes 480, so the new offset X is 80.
        double newOffsetX = offsetX / oldScale;
        double newOffsetY = offsetY / oldScale;

        ScrollViewer1.Offset = new Vector(
            newOffsetX * newScale - viewWidth / 2.0,
            newOffsetY * newScale - viewHeight / 2.0
        );
    }

    /// <summary>
    /// Only unchecks the switch. Hiding the grid is left to whatever reacts to the switch.
    /// </summary>
    public void CloseDependenciesGrid(object? sender, RoutedEventArgs e)
    {
        DependencySwitch.IsChecked = false;
    }

}
}
