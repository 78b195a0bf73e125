/*
 * Helpers for the query results grid: scrolling the tree grid to its top, returning to the main
 * window's scopes view, showing edit-source errors in an alert, and expanding or collapsing a
 * whole row hierarchy. The expand and collapse helpers are static and recursive, so they work on
 * any HierarchicalRow of query results.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using Avalonia.Threading;
using IxlaVel.Windows;
using Newtonsoft.Json;
using Avalonia.Controls.Models.TreeDataGrid;
using AvaloniaEdit;
using GalveNo.API;
using GalveNo.API.Query;

namespace GalveNo.GUI.Components
{
    public partial class QueryDataGrid : UserControl
    {
        private void ScrollTreeDataGridToTop(Avalonia.Controls.TreeDataGrid grid)
        {
            // Looks up the template child named PART_ScrollViewer on the treeDataGrid field; if no
            // such ScrollViewer exists yet, nothing scrolls.
            if (treeDataGrid.GetTemplateChildren().FirstOrDefault(x => x.Name == "PART_ScrollViewer") is ScrollViewer scrollViewer)
            {
                scrollViewer.ScrollToHome();
            }
        }

        private void GoBack(object? sender, RoutedEventArgs _)
        {
            m_MainWindow.ShowScopes();
        }

        private void EditSourceForRows(string error)
        {
            // A null or empty string shows nothing; any other text appears as an alert titled Edit
            // Source.
            if (error != null && error != "")
                MessageBox.Show(this, "Edit Source", error, MessageKind.Alert);
        }

        private void EditSrcDocs(string error)
        {
            if (error != null && error != "")
                MessageBox.Show(this, "Edit Source", error, MessageKind.Alert);
        }

        private void EditAssemblySrc(string error)
        {
            if (error != null && error != "")
                MessageBox.Show(this, "Edit Source", error, MessageKind.Alert);
        }

        internal static void ExpandRecursivelyAllNodes(HierarchicalRow<CCQueryRowResult> node)
        {
            // Sets the flag on each node before its children, depth first, so the recursion goes
            // as deep as the tree.
            node.IsExpanded = true;
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    ExpandRecursivelyAllNodes(child);
                }
            }
        }

        internal static void CollapserRecursivelyAllNodes(HierarchicalRow<CCQueryRowResult> node)
        {
            // Mirrors the expand walk; a null Children list ends that branch.
            node.IsExpanded = false;
            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    CollapserRecursivelyAllNodes(child);
                }
            }
        }
    }
}
