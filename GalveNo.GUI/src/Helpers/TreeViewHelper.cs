/*
 * Static helpers for Avalonia tree controls that keep no state: they find the enclosing
 * TreeViewItem, select an item and expand its ancestors, list child items, find the first leaf row
 * of a TreeDataGrid, and build an item header from an icon and localized text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Layout;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.VisualTree;
using GalveNo.API.Localization;

namespace GalveNo.Helpers;

public class TreeViewHelper
{
    /// <summary>
    /// Starts from the visual parent, so a control that is itself a TreeViewItem is skipped;
    /// returns the nearest enclosing item, or null once the root is passed.
    /// </summary>
    public static TreeViewItem? GetParentTreeViewItem(Visual control)
    {
        while (control != null)
        {
            control = control.GetVisualParent();
            if (control is TreeViewItem item)
            {
                return item;
            }
        }
        return null;
    }
    
    public static void ExpandAndSelectItem(TreeView treeView, TreeViewItem? treeViewItem)
    {
        // Select TreeViewItem
        treeView.SelectedItem = treeViewItem;

        if (treeViewItem != null)
        {
            // Expand parents
            ExpandParents(treeViewItem);

            // Bring into view
            treeViewItem.BringIntoView();
        }
    }
    
    /// <summary>
    /// Only entries that are TreeViewItem instances are kept, so plain data items are dropped; null
    /// comes back only when Items is null.
    /// </summary>
    public static List<TreeViewItem>? GetChildTreeViewItems(TreeViewItem parentItem)
    {
        if (parentItem.Items != null)
        {
            return parentItem.Items.OfType<TreeViewItem>().ToList();
        }
        
        return null;
    }
    
    private static void ExpandParents(TreeViewItem item)
    {
        // Walks the logical Parent chain recursively and stops at the first ancestor that is not a
        // TreeViewItem, such as the TreeView itself.
        var parentItem = item.Parent as TreeViewItem;
        if (parentItem != null)
        {
            parentItem.IsExpanded = true;
            ExpandParents(parentItem);
        }
    }
    
    public static TreeDataGridRow? FindFirstLeafTreeViewItem(Visual visual)
    {
        // Depth-first over visual children: a row is a leaf when no TreeDataGridRow lies below it;
        // otherwise its children are searched, so the first leaf in visual order wins.
        if (visual is TreeDataGridRow item)
        {
            var _result = item.FindDescendantOfType<TreeDataGridRow>();
            if (_result == null)
            {
                return item;
            }
        }
        
        foreach (var child in visual.GetVisualChildren())
        {
            var result = FindFirstLeafTreeViewItem(child);
            if (result != null)
            {
                return result;
            }
        }
        
        return null;
    }
    
    // Add TreeViewItem with icon
    public static TreeViewItem CreateTreeViewItem(
        string text,
        string iconPath,  
        bool isEnabled = true, 
        bool isSection = false)
    {
        TreeViewItem item = new TreeViewItem();
        item.IsEnabled = isEnabled;
        StackPanel panel = new StackPanel();
        panel.Orientation = Orientation.Horizontal;

        Image icon = new Image
        {
            Source = new Bitmap(AssetLoader.Open(new Uri(iconPath))),
            Width = 16,
            Height = 16,
            Margin = new Thickness(0, 0, 5, 0)  // Margin between Icon and text
        };

        TextBlock label = new TextBlock
        {
            Text = text.Loc(),
            FontSize = 14,
            VerticalAlignment = VerticalAlignment.Center  // Text center vertical alignment
        };

        panel.Children.Add(icon);
        panel.Children.Add(label);
        item.Header = panel;

        return item;
    }
}
