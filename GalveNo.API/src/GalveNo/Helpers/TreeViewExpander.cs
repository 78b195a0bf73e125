/*
 * Helpers that locate, select and reveal items in an Avalonia tree view, climbing the visual tree
 * to find an enclosing item and the logical parents to expand the ones above it.
 */
using Avalonia.Controls;
using Avalonia.VisualTree;
using System.Collections.Generic;
using System.Linq;

namespace GalveNo.Helpers
{
    public class TreeViewExpander
    {
        /// <summary>
        /// Checks ancestors only, from the visual parent upward, returning the nearest TreeViewItem
        /// or null.
        /// </summary>
        public static TreeViewItem GetParentTreeViewItem(Avalonia.Visual control)
        {
            while (control != null)
            {
                control = control.GetVisualParent();
                if (control is TreeViewItem)
                {
                    return (TreeViewItem)control;
                }
            }
            return null;
        }

        public static void ExpandAndSelectItem(TreeView treeView, TreeViewItem treeViewItem)
        {
            treeView.SelectedItem = treeViewItem;
            if (treeViewItem != null)
            {
                ExpandParents(treeViewItem);
                treeViewItem.BringIntoView();  // Ensure the item is visible
            }
        }

        /// <summary>
        /// Keeps only entries that are TreeViewItem controls; other item objects are skipped.
        /// </summary>
        public static List<TreeViewItem> GetChildTreeViewItems(TreeViewItem parentItem)
        {
            if (parentItem.Items != null)
            {
                return parentItem.Items.OfType<TreeViewItem>().ToList();
            }

            return null;
        }

        private static void ExpandParents(TreeViewItem item)
        {
            // Stops at the first logical parent that is not a TreeViewItem, such as the TreeView
            // itself.
            var parentItem = item.Parent as TreeViewItem;
            if (parentItem != null)
            {
                parentItem.IsExpanded = true;
                ExpandParents(parentItem);  // Recursively expand all parents
            }
        }
    }
}
