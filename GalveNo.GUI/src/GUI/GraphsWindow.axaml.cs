/*
 * Shows saved graph states as children of one expanded root node in a tree view and reports the
 * user's choice through GraphSelected. UpdateGraphs clears and rebuilds the whole tree on each
 * call. A left-button double-click on an item tagged with a graph stores that graph in SavedGraph,
 * then raises the event with it. The close button raises the event with null.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using System.Collections.Generic;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;

namespace GalveNo.GUI;

public partial class GraphsWindow : UserControl
{
    public event Action<SavedGraphState?>? GraphSelected;

    public SavedGraphState? SavedGraph { get; set; }

    public GraphsWindow()
    {
        InitializeComponent();
        // Registered with handledEventsToo, so presses already marked handled by child elements
        // still reach the handler.
        GraphsTreeView.AddHandler(PointerPressedEvent, GraphsTreeView_PointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);
    }
    
    public void UpdateGraphs(List<SavedGraphState> graphs)
    {
        GraphsTreeView.Items.Clear();
        var root = TreeViewHelper.CreateTreeViewItem("Available Graphs", "avares://XDepend.GUI/Assets/graph.png", true, false);
        root.IsExpanded = true;
        foreach (var graph in graphs)
        {
            var graphItem = TreeViewHelper.CreateTreeViewItem(graph.Name, "avares://XDepend.GUI/Assets/graph.png", true, false);
            // The Tag lets the double-click handler recover the graph; the untagged root is
            // ignored there.
            graphItem.Tag = graph;
            root.Items.Add(graphItem);
        }
        GraphsTreeView.Items.Add(root);
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        // Null rather than a graph lets listeners tell closing from a selection.
        GraphSelected?.Invoke(null);
    }

    private void GraphsTreeView_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var point = e.GetCurrentPoint(this);
        if (!point.Properties.IsLeftButtonPressed)
            return;
            
        if (e.ClickCount == 2)
        {
            Control? source = e.Source as Control;
            // Climbs parents from the element hit to its enclosing TreeViewItem, ending at null if
            // there is none.
            while (source != null && !(source is TreeViewItem))
            {
                source = source.Parent as Control;
            }
            
            if (source is TreeViewItem item)
            {
                if (item.Tag is SavedGraphState graph)
                {
                    SavedGraph = graph;
                    GraphSelected?.Invoke(graph);
                }
            }
        }
    }
}
