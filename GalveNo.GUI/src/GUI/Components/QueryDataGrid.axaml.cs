/*
 * Shows the results of a code query in a tree data grid, with a scope picker, grouping toggles, a
 * metrics panel and paging. Scope names come from the main view's config settings and the menu is
 * rebuilt whenever they change; picking a scope re-runs the stored query in that scope. A
 * tunnelling pointer handler finds the result row under the pointer, loads that element's metrics
 * into the property grid, and raises click events or opens the source on a double press. Paging
 * and export reuse the stored query, scope, grouping flags and last sort column, so results stay
 * consistent across pages.
 */
using CodeElementKind = GalveNo.API.CodeModel.KindOfElement;
using Avalonia.Interactivity;
using Avalonia.Media;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using Avalonia.Controls;
using System.Linq;
using Avalonia.Styling;
using Avalonia.Media.Imaging;
using System.Collections.Generic;
using Avalonia.Markup.Xaml;
using GalveNo.Helpers;
using GalveNo.GUI.Settings;
using Avalonia.Controls.Primitives;
using Newtonsoft.Json;
using Avalonia.Controls.Models.TreeDataGrid;
using Avalonia.Platform.Storage;
using System;
using GalveNo.API.Localization;
using LoadingIndicators.Avalonia;
using Avalonia.Threading;
using Avalonia.Layout;
using Avalonia.Input;
using Avalonia.VisualTree;
using System.Text.Json;

namespace GalveNo.GUI.Components;

public partial class QueryDataGrid : UserControl
{
    // Define an event
    public event EventHandler<NodeBaseProxy>? NodeDoubleClicked;
    public event EventHandler<NodeBaseProxy>? NodeClicked;
    public event EventHandler<CCQueryRowResult>? RowDoubleClicked;
    public event EventHandler? NoElementsFound;
    /// <summary>
    /// Grouping flags read by GetGroupingMode; only project, namespace and type are folded into the
    /// mode there.
    /// </summary>
    private bool m_IsProjectChecked = true;
    private bool m_IsNamespaceChecked = true;
    private bool m_IsTypeChecked = true;
    private bool m_IsFileChecked = false;
    private bool m_IsFolderChecked = false;
    /// <summary>
    /// Name of the active scope, passed to every ExecuteQuery; PopulateScopeFlyout keeps it only if
    /// the rebuilt menu still lists it.
    /// </summary>
    private string m_Scope = "Solution";
    private CCQueryResult? currentResult;
    /// <summary>
    /// Pages are 1-based; NextPage_Click only moves forward while m_CurrentPage is below m_NbPages.
    /// </summary>
    private int m_CurrentPage = 1;
    private int m_NbPages = 1;
    private int m_FirstColumnWidth = 200;
    private MainView? m_MainWindow;
    private string? m_currentDescription;
    private int? _lastSortedColumnIndex = null;
    private Dictionary<string, VirtualFolderElement> virtualFolders = new Dictionary<string, VirtualFolderElement>();
    private Dictionary<string, VirtualFileElement> virtualFiles = new Dictionary<string, VirtualFileElement>();
    private string m_currentQuery;
    /// <summary>
    /// Width of the metrics column (column 2 of DataGridContainer), saved before it is collapsed to
    /// zero so it can be restored when metrics are shown again.
    /// </summary>
    private double latestGridWidth = 260;
    // The grouping row of each result row and its label, and the folder row of each row when
    // grouping by folder; rebuilt with every result.
    private Dictionary<CCQueryRowResult, NodeBaseProxy> _rowGroups = new Dictionary<CCQueryRowResult, NodeBaseProxy>();
    private Dictionary<CCQueryRowResult, string> _groupLabels = new Dictionary<CCQueryRowResult, string>();
    private Dictionary<CCQueryRowResult, NodeBaseProxy> m_rowParents = new Dictionary<CCQueryRowResult, NodeBaseProxy>();
    private int? _currentSortColumn;

    public QueryDataGrid(MainView mainWindow)
    {
        InitializeComponent();
        m_MainWindow = mainWindow;
        // Needs the main view before the menu can be built, because the scope names and the
        // "Define New Scope" action both come from it.
        PopulateScopeFlyout(mainWindow.ConfigSettings.Scopes.Select(s => s.Name).ToList());
        // Subscribe to stock event
        AddHandler(InputElement.PointerPressedEvent, TreeDataGrid_PointerPressed, RoutingStrategies.Tunnel);
        m_MainWindow.ConfigSettings.ScopesChanged += ConfigSettings_ScopesChanged;
    }

    private void ConfigSettings_ScopesChanged(object? sender, EventArgs e)
    {
        // Rebuilds the whole menu from the current scope list; the selected scope survives only if
        // its name is still present.
        PopulateScopeFlyout(m_MainWindow.ConfigSettings.Scopes.Select(s => s.Name).ToList());
    }

    public QueryDataGrid(MainView mainWindow, bool hideMetrics)
    {
        InitializeComponent();
        m_MainWindow = mainWindow;

        PopulateScopeFlyout(mainWindow.ConfigSettings.Scopes.Select(s => s.Name).ToList());
        // Subscribe to stock event
        AddHandler(InputElement.PointerPressedEvent, TreeDataGrid_PointerPressed, RoutingStrategies.Tunnel);
        if (hideMetrics)
        {
            HideMetrics();
        }
        m_MainWindow.ConfigSettings.ScopesChanged += ConfigSettings_ScopesChanged;
    }

    Dictionary<int, bool> _columnSortDirections = new(); // true = ascending, false = descending
    Dictionary<int, TextBlock> _columnArrows = new();
    /// <summary>
    /// The list is modified in place: the localized "Solution" entry is inserted at index 0. For
    /// example, scopes ["Core", "UI"] give menu entries Solution, Core, UI, then "Define New
    /// Scope...".
    /// </summary>
    private void PopulateScopeFlyout(List<string> _scopes)
    {
        // Captured before the rebuild so the previous choice can be restored at the end.
        var callScope = m_Scope;
        _scopes.Insert(0, Localization.Loc("Solution"));
        var flyout = ScopeDropDown.Flyout as MenuFlyout;
        flyout.Items.Clear();
        foreach (var localScope in _scopes)
        {
            var item = new MenuItem
            {
                Header = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 6,
                    Children =
            {
                new Image
                {
                    Source = BitmapManager.Scope,
                    Width = 16,
                    Height = 16
                },
                new TextBlock
                {
                    Text = localScope,
                    TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis,
                    MaxWidth = 60
                }
            }
                },
                Icon = BitmapManager.Scope
            };

            // Each handler captures its own localScope, so a click sets that scope's name and
            // re-runs the last query with it.
            item.Click += (_, __) =>
            {
                CurrentScope.Text = $"{Localization.Loc("Scope:")}{localScope}";
                m_Scope = localScope;
                UpdateWithQuery(m_currentQuery);
            };

            flyout.Items.Add(item);
        }

        var definemenu = new MenuItem
        {
            Header = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 6,
                Children =
                {
                    new Image
                    {
                        Source = BitmapManager.Scope,
                        Width = 16,
                        Height = 16
                    },
                    new TextBlock
                    {
                        Text =Localization.Loc("Define New Scope...")
                    }
                }
            },
            Icon = BitmapManager.Scope
        };

        definemenu.Click += (_, __) => m_MainWindow?.ShowScopes();
        flyout.Items.Add(definemenu);

        // Keeps the previous scope if it is still listed; otherwise it falls back to the first
        // entry, which is the localized "Solution".
        if (callScope != null && _scopes.Contains(callScope))
        {
            m_Scope = callScope;
            CurrentScope.Text = $"{Localization.Loc("Scope:")}{callScope}";
        }
        else
        {
            m_Scope = _scopes.FirstOrDefault();
            CurrentScope.Text = $"{Localization.Loc("Scope:")}{m_Scope}";
        }
    }

    public void HideMetrics()
    {
        MetricsCheck.IsChecked = false;
        MetricsCheck.IsVisible = false;
        propertyGridContainer.IsVisible = false;
        splitter.IsVisible = false;
        // Stores the current metrics-column width before zeroing it, so Metrics_Click can restore
        // the same width later.
        latestGridWidth = DataGridContainer.ColumnDefinitions[2].Width.Value;
        DataGridContainer.ColumnDefinitions[2].Width = new Avalonia.Controls.GridLength(0);
    }

    private void TreeDataGrid_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Position is taken relative to this control; GlobalMenus.ShowFor below uses it to place
        // the context menu.
        var pointerPoint = e.GetCurrentPoint(this);

        var visual = this.InputHitTest(e.GetPosition(this));
        if (visual is Control control)
        {
            // Whatever child element was hit, walking up to the TreeDataGridRow gives the row
            // whose DataContext is the result item.
            var row = control.FindAncestorOfType<Avalonia.Controls.Primitives.TreeDataGridRow>();
            if (row != null)
            {
                var dataContext = row.DataContext;
                if (dataContext is CCQueryRowResult queryRowResult)
                {
                    if (queryRowResult.GetRootNode() is NodeBaseProxy codeElement)
                    {
                        // Metrics arrive through a callback, so the property grid is updated after
                        // the click and double-click handling below has already run.
                        CCApplication.GetInstance().PlatformProxy.GetMetrics(codeElement.Id, (data) =>
                        {
                            if (data == null) return; // third-party elements have no metrics
                            // Make sure property grid is visible if metrics can be displayed
                            var showMetrics = MetricsCheck.IsChecked == true && data.MetricDescriptions.Count > 0;
                            propertyGridContainer.IsVisible = showMetrics;
                            splitter.IsVisible = showMetrics;
                            if (MetricsCheck.IsChecked == true)
                            {
                                // The current width is recorded first; a collapsed column (width
                                // 0) is then reopened at 260.
                                latestGridWidth = (int)DataGridContainer.ColumnDefinitions[2].Width.Value;
                                if (DataGridContainer.ColumnDefinitions[2].Width.Value == 0)
                                {
                                    DataGridContainer.ColumnDefinitions[2].Width = new Avalonia.Controls.GridLength(260);
                                }
                            }
                            m_currentDescription = data.TypeDescription;
                            propertyGrid.UpdatePropertyGrid(data, codeElement);
                            // CardManager.HighlightNode(codeElement.Id); (no card view is declared anywhere)
                        });

                        // On a double press the first press arrives with ClickCount 1 and raises
                        // NodeClicked, and the second arrives with ClickCount 2.
                        if (e.ClickCount == 1)
                        {
                            NodeClicked?.Invoke(this, codeElement);
                        }

                        if (e.ClickCount == 2)
                        {
                            // In the browser build the file is opened through the VS Code bridge,
                            // whether or not anyone handles the double-click events.
                            if (CCApplication.IsBrowser)
                            {
                                // The lookup depends on the element kind: literal strings use the
                                // imported-issue lookup, any kind with the Issue flag uses the
                                // issue lookup, and everything else uses the node lookup.
                                if (codeElement.KindOfNode == CodeElementKind.LiteralString) // Strings are not sorted by the parser for the moment, so use whole path
                                    CCApplication.GetInstance().PlatformProxy.GetSourceFileForImportedIssue(codeElement.Id, (result) => IxlaVelBrowser.Browser.VsCodeBridge.OpenFileAtLine(result.FilePath, result.Line));
                                else if ((codeElement.KindOfNode & CodeElementKind.Issue) != 0) // Issues may not be sorted by the parser, so use whole path
                                    CCApplication.GetInstance().PlatformProxy.GetSourceFileForIssue(codeElement.Id, (result) => IxlaVelBrowser.Browser.VsCodeBridge.OpenFileAtLine(result.FilePath, result.Line));
                                else
                                    CCApplication.GetInstance().PlatformProxy.GetSourceFileForNode(codeElement.Id, (result) => IxlaVelBrowser.Browser.VsCodeBridge.OpenFileAtLine(result.FilePath, result.Line));
                            }

                            // Both events are raised before the check below, so any subscriber to
                            // either one suppresses the default open-source behaviour.
                            NodeDoubleClicked?.Invoke(this, codeElement);
                            RowDoubleClicked?.Invoke(this, queryRowResult);

                            // If the NodeDoubleClicked or RowDoubleClicked are handled by the UI code using this control, do not call default behavior
                            if (NodeDoubleClicked == null && RowDoubleClicked == null)
                            {
                                // Uses the same three-way choice by kind as the browser branch,
                                // with EditSourceForRows as the callback.
                                if (codeElement.KindOfNode == CodeElementKind.LiteralString) // Strings are not sorted by the parser for the moment, so use whole path
                                    CCApplication.GetInstance().PlatformProxy.OpenSourceFileForImportedIssue(codeElement.Id, EditSourceForRows);
                                else if ((codeElement.KindOfNode & CodeElementKind.Issue) != 0) // Issues may not be sorted by the parser, so use whole path
                                    CCApplication.GetInstance().PlatformProxy.OpenSourceFileForIssue(codeElement.Id, EditSourceForRows);
                                else
                                    CCApplication.GetInstance().PlatformProxy.OpenSourceFileForNode(codeElement.Id, EditSourceForRows);
                            }
                        }

                        if (pointerPoint.Properties.IsRightButtonPressed)
                        {
                            GlobalMenus.ShowFor(this, codeElement, pointerPoint.Position, false);
                            // Marking the event handled stops the grid from also processing the
                            // right press after the context menu is shown.
                            e.Handled = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Without a main view no scope menu is built; InitMainWindow must be called later to fill it
    /// and to follow scope changes.
    /// </summary>
    public QueryDataGrid()
    {
        InitializeComponent();
        // Subscribe to stock event
        AddHandler(InputElement.PointerPressedEvent, TreeDataGrid_PointerPressed, RoutingStrategies.Tunnel);
        // Opens the metrics column at the default 260.
        DataGridContainer.ColumnDefinitions[2].Width = new Avalonia.Controls.GridLength(latestGridWidth);
    }

    /// <summary>
    /// Used with the parameterless constructor: it stores the main view, builds the scope menu and
    /// subscribes to scope changes, like the other constructors do.
    /// </summary>
    public void InitMainWindow(MainView mainWindow)
    {
        m_MainWindow = mainWindow;
        PopulateScopeFlyout(mainWindow.ConfigSettings.Scopes.Select(s => s.Name).ToList());
        m_MainWindow.ConfigSettings.ScopesChanged += ConfigSettings_ScopesChanged;
    }

    public void HideToolBar()
    {
        GraphToolbar.IsVisible = false;
        InvalidateVisual();
    }

    public void GetSelectedItemPosition(PointerPressedEventArgs pointerEventArgs, ref string filepath, ref int line)
    {
        var visual = this.treeDataGrid.InputHitTest(pointerEventArgs.GetPosition(this.treeDataGrid));
        if (visual is Control control)
        {
            var row = control.FindAncestorOfType<Avalonia.Controls.Primitives.TreeDataGridRow>();
            if (row != null)
            {
                var dataContext = row.DataContext;
                if (dataContext is CCQueryRowResult queryRowResult)
                {
                    if (queryRowResult.NodeProxy != null)
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// Combines the checked flags into one GroupingMode. With the defaults (project, namespace and
    /// type all on) the result is Namespace | Type | Project; with all three off it stays at the
    /// default value.
    /// </summary>
    private GroupingMode GetGroupingMode()
    {
        GroupingMode mode = default;
        if (m_IsNamespaceChecked) mode = mode | GroupingMode.Namespace;
        if (m_IsTypeChecked) mode = mode | GroupingMode.Type;
        if (m_IsProjectChecked) mode = mode | GroupingMode.Project;
        return mode;
    }

    private void ItemMenu_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var selectedItem = treeDataGrid.RowSelection.SelectedItem;
        var rowResult = selectedItem as CCQueryRowResult;
        if (rowResult != null)
        {
        }
    }

    /// <summary>
    /// Sets both the checkboxes and the backing flags, so the next query built through
    /// GetGroupingMode uses the new grouping.
    /// </summary>
    public void ResetGrouping(bool project, bool @namespace, bool type)
    {
        AssemblyCheck.IsChecked = project;
        NamespaceCheck.IsChecked = @namespace;
        TypeCheck.IsChecked = type;

        m_IsProjectChecked = project;
        m_IsNamespaceChecked = @namespace;
        m_IsTypeChecked = type;
    }

    public void ExpandAllRows(HierarchicalTreeDataGridSource<CCQueryRowResult> dataSource)
    {
        if (dataSource == null || dataSource.Rows == null) return;
        if (dataSource != null && dataSource.Rows != null)
        {
            // The rows are copied first, because expanding can insert child rows into
            // dataSource.Rows while the loop runs.
            foreach (var row in dataSource.Rows.ToList())
            {
                if (row is HierarchicalRow<CCQueryRowResult> hierarchicalRow)
                {
                    ExpandRecursivelyAllNodes(hierarchicalRow);
                }
            }
        }
    }

    public void CollapseAllRows(HierarchicalTreeDataGridSource<CCQueryRowResult> dataSource)
    {
        if (dataSource == null || dataSource.Rows == null) return;
        // Iterates over a copy for the same reason as ExpandAllRows, since collapsing removes rows
        // from dataSource.Rows.
        foreach (var row in dataSource.Rows.ToList())
        {
            if (row is HierarchicalRow<CCQueryRowResult> hierarchicalRow)
            {
                CollapserRecursivelyAllNodes(hierarchicalRow);
            }
        }
    }

    private async void Metrics_Click(object? sender, RoutedEventArgs e)
    {
        // Showing restores the width saved in latestGridWidth; hiding saves the current width and
        // then collapses the column to zero. HideMetrics follows the same order.
        if (MetricsCheck.IsChecked.Value)
        {
            propertyGridContainer.IsVisible = true;
            splitter.IsVisible = true;
            DataGridContainer.ColumnDefinitions[2].Width = new Avalonia.Controls.GridLength(latestGridWidth);
        }
        else
        {
            propertyGridContainer.IsVisible = false;
            splitter.IsVisible = false;
            latestGridWidth = DataGridContainer.ColumnDefinitions[2].Width.Value;
            DataGridContainer.ColumnDefinitions[2].Width = new Avalonia.Controls.GridLength(0);
        }
    }

    private async void ExportToGraph_Click(object? sender, RoutedEventArgs e)
    {
        if (currentResult == null) return;

        // The nodes are delivered to a callback, and the export runs only when the callback is
        // invoked.
        GetAllResultNodes((nodes) =>
        {
            m_MainWindow.ExportToGraph(nodes);
        });
    }

    private async void ExportToMatrix_Click(object? sender, RoutedEventArgs e)
    {
        if (currentResult == null) return;

        GetAllResultNodes((nodes) =>
        {
            m_MainWindow.ExportToMatrix(nodes);
        });
    }

    private async void ExportToTreemap_Click(object? sender, RoutedEventArgs e)
    {
        if (currentResult == null) return;

        GetAllResultNodes((nodes) =>
        {
            // currentResult is read inside the callback, so the match kind is taken from whatever
            // result is current at that moment.
            m_MainWindow.HighlightInTreemap(nodes, currentResult.KindofMatch);
        });
    }

    public void HidePropertyGrid()
    {
        propertyGridContainer.IsVisible = false;
    }

    /// <summary>
    /// Handles selection made without a pointer press, such as keyboard navigation. Only the first
    /// selected item is used, and the property grid is refreshed without changing its visibility.
    /// </summary>
    private void RowSelection_SelectionChanged(object? sender, Avalonia.Controls.Selection.TreeSelectionModelSelectionChangedEventArgs e)
    {
        if (e.SelectedItems == null || e.SelectedItems.Count == 0) return;
        var selectedItem = e.SelectedItems.First();
        if (selectedItem is CCQueryRowResult rowResult)
        {
            if (rowResult.GetRootNode() is NodeBaseProxy codeElement)
            {
                CCApplication.GetInstance().PlatformProxy.GetMetrics(codeElement.Id, (data) =>
                {
                    m_currentDescription = data.TypeDescription;
                    propertyGrid.UpdatePropertyGrid(data, codeElement);
                    // CardManager.HighlightNode(codeElement.Id); (no card view is declared anywhere)
                });
            }
        }
    }

    private async void NextPage_Click(object? sender, RoutedEventArgs e)
    {
        // Does nothing on the last page. For example, on page 3 of 3 the click is ignored, while
        // on page 1 of 3 page 2 is requested.
        if (m_CurrentPage < m_NbPages)
        {
            ShowSpinner();
            m_CurrentPage++;
            var ascending = true;
            // Without an earlier sort the page keeps the query's own order (-1), as Execute asked
            // for the first page. Otherwise it repeats the last column and direction, so the new
            // page keeps the same order.
            var sorted = -1;
            if (_lastSortedColumnIndex != null) sorted = _lastSortedColumnIndex.Value;
            // Ascending is used when no direction is stored. If column 2 was last sorted
            // descending, the request passes sort column 2 with ascending set to false.
            if (_lastSortedColumnIndex != null && _columnSortDirections.TryGetValue(_lastSortedColumnIndex.Value, out bool previousDirection))
            {
                ascending = previousDirection;
            }
            // Rows per page come from the project parser settings, and the grouping is rebuilt
            // from the current flags. The callback replaces the grid contents (UpdateTreeDataGrid
            // with false) and then expands all rows.
            CCApplication.GetInstance().PlatformProxy.ExecuteQuery(m_currentQuery, m_Scope, m_CurrentPage, sorted, m_MainWindow.ConfigSettings.ProjectParserSettings.RowsPerPage, ascending,
                GetGroupingMode(), (result) => { UpdateTreeDataGrid(result, false); ExpandAll(); });

        }
    }
}
