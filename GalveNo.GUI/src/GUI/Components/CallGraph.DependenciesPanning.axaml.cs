/*
 * Fills the side panel's "elements used" and "elements using me" grids for a selected graph node,
 * lets the user pan the graph by left-dragging, and routes pointer presses on node borders.
 * PopulateDependencies highlights the node and asks the platform proxy for its dependencies; its
 * callback builds two query results filtered by m_currentMaxLevel and rebuilds the Level flyout,
 * whose items change m_currentMaxLevel and repopulate the same node. InitializePanning attaches
 * drag handlers to both CenterContainer and graph, which share one panning flag and last position
 * held in captured locals. Control_OnPointerPressed checks double-click, right-click, Ctrl/Alt,
 * then tagged buttons and text blocks, and otherwise populates the panel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using AvaloniaGraphControl;
using LoadingIndicators.Avalonia;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components;

public partial class CallGraph : UserControl
{
    /// <summary>
    ///  PopulateDependencies also populate right panenl used/using me
    /// </summary>
    public void PopulateDependencies(GraphNode codeNode)
    {
        // Runs before the highlight below so that the colours set for the new selection are
        // applied after it.
        restoreBordersColor();
        var codeNodeBorder = SearchCodeEntity(codeNode.ID);
        if (codeNodeBorder != null)
        {
            codeNodeBorder.Background = ColorsManager.SelectedNode;
            codeNodeBorder.BorderBrush = ColorsManager.SelectedNode;
            codeNodeBorder.BorderThickness = new Thickness(2);
        }
        // The interpolated constant always yields "Level 1", whatever m_currentMaxLevel currently
        // holds.
        LevelButton.Content = $"Level {1}";
        m_CurrentElementInDependenciesGrid = codeNode.ID;
        
        // Everything that reads the dependency results happens inside this callback; codeNode is
        // captured and reused later by the level menu items.
        CCApplication.GetInstance().PlatformProxy.GetFullNodeDependencies(codeNode.ID,
            Dependencies =>
            {
                CCQueryResult queryResultUsed = new CCQueryResult();
                queryResultUsed.Parents = Dependencies.Parents;
                queryResultUsed.Columns.Add(Localization.Loc("elements used:"));
                queryResultUsed.Columns.Add(Localization.Loc("Level"));

                if (Dependencies.UsedDistances != null)
                {
                    // Sorted by ascending distance so nearer nodes come first, e.g. {A:3, B:1}
                    // lists B then A.
                    foreach (var kvp in Dependencies.UsedDistances.OrderBy(x => x.Value))
                    {
                        NodeBaseProxy codeNodeProxy = kvp.Key;
                        int distance = kvp.Value;
                        // Distance 0 and distances above the chosen maximum are dropped, e.g. with
                        // m_currentMaxLevel 2 a node at distance 3 is skipped.
                        if (codeNodeProxy is null || distance == 0 || distance > m_currentMaxLevel) continue;
                        CCQueryRowResult queryRowResult = new CCQueryRowResult();
                        queryRowResult.NodeProxy = codeNodeProxy;
                        // Cycle membership wins over the distance text, so a node in DirectCycles
                        // shows "Direct Cycle" even at distance 1.
                        if (Dependencies.DirectCycles.Contains(queryRowResult.NodeProxy))
                        {
                            queryRowResult.StringColumns[1] = "Direct Cycle";
                        }
                        else if (Dependencies.IndirectCycles.Contains(queryRowResult.NodeProxy))
                        {
                            queryRowResult.StringColumns[1] = "Indirect Cycle";
                        }
                        else
                        {
                            // Distance 1 shows "1"; distance 3 shows "3 (indirect)".
                            queryRowResult.StringColumns[1] = (distance == 1) ? "1" : $"{distance} (indirect)";
                        }
                        queryResultUsed.Rows.Add(queryRowResult);
                    }
                }
                // When no row passed the filters, one empty row is added so the grid is given a
                // row rather than an empty list.
                if (queryResultUsed.Rows.Count == 0)
                    queryResultUsed.Rows.Add(new CCQueryRowResult());
                UsedListdataGrid.UpdateTreeDataGrid(queryResultUsed, true, "", "");
                UsedListdataGrid.ExpandAll();

                // Same construction for the reverse direction, using the same level limit and the
                // same cycle sets.
                CCQueryResult queryResultUsingMe = new CCQueryResult();
                queryResultUsingMe.Parents = Dependencies.Parents;
                queryResultUsingMe.Columns.Add(Localization.Loc("elements using me:"));
                queryResultUsingMe.Columns.Add(Localization.Loc("Level"));

                if (Dependencies.UsingMeDistances != null)
                {
                    foreach (var kvp in Dependencies.UsingMeDistances.OrderBy(x => x.Value))
                    {
                        NodeBaseProxy codeNodeProxy = kvp.Key;
                        int distance = kvp.Value;
                        if (codeNodeProxy is null || distance == 0 || distance > m_currentMaxLevel) continue;
                        CCQueryRowResult queryRowResult = new CCQueryRowResult();
                        queryRowResult.NodeProxy = codeNodeProxy;
                        if (Dependencies.DirectCycles.Contains(queryRowResult.NodeProxy))
                        {
                            queryRowResult.StringColumns[1] = "Direct Cycle";
                        }
                        else if (Dependencies.IndirectCycles.Contains(queryRowResult.NodeProxy))
                        {
                            queryRowResult.StringColumns[1] = "Indirect Cycle";
                        }
                        else
                        {
                            queryRowResult.StringColumns[1] = (distance == 1) ? "1" : $"{distance} (indirect)";
                        }
                        queryResultUsingMe.Rows.Add(queryRowResult);
                    }
                }
                if (queryResultUsingMe.Rows.Count == 0)
                    queryResultUsingMe.Rows.Add(new CCQueryRowResult());
                UsingMeListdataGrid.UpdateTreeDataGrid(queryResultUsingMe, true, "", "");
                UsingMeListdataGrid.ExpandAll();

                ElementBitmap.Source = codeNode.Bitmap;
                ElementName.Text = codeNode.Name;
                // Collects the distinct positive distances from both maps without applying
                // m_currentMaxLevel, so the menu also offers levels above the current limit; e.g.
                // used {1,2} and using-me {2,4} give {1,2,4}.
                var currentLevels = new HashSet<int>();
                if (Dependencies.UsedDistances != null)
                {
                    foreach (var kvp in Dependencies.UsedDistances)
                    {
                        if (kvp.Key != null && kvp.Value > 0)
                            currentLevels.Add(kvp.Value);
                    }
                }
                if (Dependencies.UsingMeDistances != null)
                {
                    foreach (var kvp in Dependencies.UsingMeDistances)
                    {
                        if (kvp.Key != null && kvp.Value > 0)
                            currentLevels.Add(kvp.Value);
                    }
                }
                var flyout = LevelButton.Flyout as MenuFlyout;
                // Rebuilt on every population so the entries match the levels of the node just
                // shown.
                flyout.Items.Clear();
                foreach (int level in currentLevels.OrderBy(x => x))
                {
                    var menuItem = new MenuItem
                    {
                        Header = $"Level {level}",
                        Tag = level
                    };

                    // Selecting a level stores it as the new limit and reruns PopulateDependencies
                    // for the same node, which issues a fresh request and rebuilds this menu.
                    menuItem.Click += (s, e) =>
                    {
                        LevelButton.Flyout?.Hide();
                        int selectedLevel = (int)((MenuItem)s).Tag;
                        CurrentMaxLevelBox.Text = selectedLevel.ToString();
                        m_currentMaxLevel = selectedLevel;
                        PopulateDependencies(codeNode);
                    };
                    flyout.Items.Add(menuItem);
                }
                // If the current limit is one of the present levels it is displayed; otherwise the
                // box shows the highest level but m_currentMaxLevel itself is left unchanged, e.g.
                // levels {1,2,4} with limit 3 shows "4" while filtering still uses 3.
                if (currentLevels.Count > 0)
                {
                    int newLevel = currentLevels.Max();
                    if (!currentLevels.Contains(m_currentMaxLevel))
                    {
                        CurrentMaxLevelBox.Text = newLevel.ToString();
                    }
                    else
                        CurrentMaxLevelBox.Text = m_currentMaxLevel.ToString();
                }
                else
                {
                    // No positive distance in either map, so the box falls back to "1".
                    CurrentMaxLevelBox.Text = "1";
                }
            });
    }

    /// <summary>
    /// The panning state lives in locals captured by the handlers below and is shared by both
    /// controls; each call adds another set of handlers with its own state.
    /// </summary>
    private void InitializePanning()
    {
        bool _isPanning = false;
        Point _lastPanPosition = default;

        void OnPanMoved(object? sender, PointerEventArgs e)
        {
            if (_isPanning)
            {
                // When the content fits the viewport in both directions there is nothing to
                // scroll, and the event is left unhandled.
                if (this.ScrollViewer1.Extent.Width <= this.ScrollViewer1.Viewport.Width &&
                    this.ScrollViewer1.Extent.Height <= this.ScrollViewer1.Viewport.Height)
                {
                    return;
                }

                var position = e.GetPosition(this.ScrollViewer1);
                // The delta is subtracted from the offset, so dragging right by 10 moves the
                // offset left by 10 and the content follows the pointer.
                var delta = position - _lastPanPosition;

                // compute new position of scrollbar
                var newOffset = this.ScrollViewer1.Offset - delta;

                // keep the offset between the min and max limits
                var maxX = Math.Max(0, this.GraphCanvas.Width - this.ScrollViewer1.Viewport.Width);
                // Limits come from the canvas size minus the viewport, floored at 0; e.g. a
                // 2000-wide canvas in an 800-wide viewport allows X from 0 to 1200.
                var maxY = Math.Max(0, this.GraphCanvas.Height - this.ScrollViewer1.Viewport.Height);

                newOffset = new Vector(
                    Math.Clamp(newOffset.X, 0, maxX),
                    Math.Clamp(newOffset.Y, 0, maxY)
                );

                // apply the new value
                this.ScrollViewer1.Offset = newOffset;

                // Updated after every move so the next delta is measured from this point, not from
                // the press.
                _lastPanPosition = position;
                e.Handled = true;
            }
        }

        // Positions are taken relative to ScrollViewer1, the same frame OnPanMoved uses, so the
        // deltas are consistent.
        CenterContainer.PointerPressed += (sender, e) =>
        {
            if (e.GetCurrentPoint(this.graph).Properties.IsLeftButtonPressed)
            {
                _isPanning = true;
                _lastPanPosition = e.GetPosition(this.ScrollViewer1);
                this.CenterContainer.Cursor = new Cursor(StandardCursorType.SizeAll);
                e.Handled = true;
            }
        };
        // Any release ends panning, whichever button was pressed.
        CenterContainer.PointerReleased += (sender, e) =>
        {
            _isPanning = false;
            this.CenterContainer.Cursor = new Cursor(StandardCursorType.Arrow);
            e.Handled = true;
        };
        CenterContainer.PointerMoved += OnPanMoved;

        // Same handlers on the graph itself; since the flag is shared, a drag started on one
        // control keeps panning while moving over the other.
        graph.PointerPressed += (sender, e) =>
        {
            if (e.GetCurrentPoint(this.graph).Properties.IsLeftButtonPressed)
            {
                _isPanning = true;
                _lastPanPosition = e.GetPosition(this.ScrollViewer1);
                this.graph.Cursor = new Cursor(StandardCursorType.SizeAll);
                e.Handled = true;
            }
        };
        graph.PointerReleased += (sender, e) =>
        {
            _isPanning = false;
            this.graph.Cursor = new Cursor(StandardCursorType.Arrow);
            e.Handled = true;
        };
        graph.PointerMoved += OnPanMoved;
    }

    /// <summary>
    /// Hit-tests the graph, maps the hit control to its node border and exits unless that border's
    /// Tag is a GraphNode.
    /// </summary>
    protected async void Control_OnPointerPressed(object sender, PointerPressedEventArgs e)
    {
        if (graph is null)
            return;

        var point = e.GetPosition(this.graph);
        var hit = this.graph.InputHitTest(point);
        if (hit is null)
            return;
        
        if (hit is not Control control)
            return;
        
        var borderItem = this.GetBorderForNode(control);
        if (borderItem?.Tag is not GraphNode codeEntity)
            return;

        // A double-click clears both tracked node lists and asks the proxy to rebuild the graph
        // inside this element, capped by the configured node limit, with the spinner shown first.
        if (e.ClickCount == 2)
        {
            ShowSpinner();
            this.addedcurrentNodes.Clear();
            currentAppendedNodes.Clear();
                    
            CCApplication.GetInstance().PlatformProxy.UpdateGraphInsideElement(m_GraphId, codeEntity.ID, this.addedcurrentNodes, IsMetricsVisible, isThirdPartyVisible,true, 0, m_ParentWindow.GuiSettingsData.NodeLimit, 
                    OnGraphInsideElementUpdated);
            return;
        }
        if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
        {
            // Builds a lightweight proxy for the context menu; name and kind fall back to empty
            // and default when Underlying is null.
            var atom = new NodeBaseProxy() {
                Name = codeEntity.Underlying?.Name ?? "",
                KindOfNode = codeEntity.Underlying?.KindOfElement ?? default,
                Id = codeEntity.ID
            };
            GlobalMenus.ShowFor(this, atom, e.GetCurrentPoint(this).Position, true); 
            e.Handled = true;
            
            return;
        }
        // The Control modifier is stored here; Ctrl or Alt adds the border to the multi-selection
        // at most once and marks it red, without populating the panel.
        bool leftClickDown = e.KeyModifiers.HasFlag(KeyModifiers.Control);
        bool altClickDown = e.KeyModifiers.HasFlag(KeyModifiers.Alt);
        if (leftClickDown || altClickDown)
        {
            _isCtrlSelecting = leftClickDown;
            _isAltSelecting = altClickDown;
            if (!_multiSelectedBorders.Contains(borderItem))
            {
                _multiSelectedBorders.Add(borderItem);
                borderItem.BorderBrush = Brushes.Red;
                borderItem.BorderThickness = new Thickness(2);
            }

            e.Handled = true;
            return;
        }
        
        // Runs before the button tags are checked, so the panel is updated even when a button
        // action follows.
        PopulateDependencies(codeEntity);

        // The first matching tag decides the direction, using a one-node list focused on the
        // clicked node.
        Button? btn = FindParentButton(e.Source as Control);
        if (btn?.Tag?.ToString() == "usedandusingonly") {
            UpdateGraphFromNodes(new List<int>(){codeEntity.ID}, codeEntity.ID, false, GraphDep.UsedAndUsingMe);
            return;
        }
        if (btn?.Tag?.ToString() == "usedonly") {
            UpdateGraphFromNodes(new List<int>(){codeEntity.ID}, codeEntity.ID, false, GraphDep.Used);
            return;
        }
        if (btn?.Tag?.ToString() == "usingmeonly") {
            UpdateGraphFromNodes(new List<int>(){codeEntity.ID}, codeEntity.ID, false, GraphDep.UsingMe);
            return;
        }
        if (btn?.Tag?.ToString() =="codeinsight") {
            m_ParentWindow?.ShowInCodeInsight(codeEntity.ID);
            return;
        }

        // "showdependencies" records the border's position on GraphCanvas and adds the node before
        // expanding; outside the Dependencies graph kind it expands inside the first requested
        // node, if there is one.
        if (e.Source is TextBlock tb && tb.Tag is string tag) {
            if (tag == "showdependencies") {
                this.oldPosition = borderItem.TranslatePoint(new Point(0,0), GraphCanvas);
                this.addedcurrentNodes.Add(codeEntity.ID);
                if(currentGraphKind == GraphKind.Dependencies)
                    UpdateGraphFromNodes(requestedNodes, codeEntity.ID, true, GraphDep.UsedAndUsingMe);
                else
                if (requestedNodes.Count > 0)
                {
                    UpdateGraphInsideNode(requestedNodes[0], codeEntity.ID);
                }
                
            } else if (tag == "usednodes") {
                DependencySwitch.IsChecked = true;
            }
            return;
        }

        // Reached only for a plain click that matched no button or tagged text block.
        borderItem.Background = ColorsManager.SelectedNode;
    }
}
