/*
 * Shows the code base as a lazily loaded tree inside a "Solution" root, with a search box whose
 * popup results jump to nodes in the tree. Init stores the main view and loads the namespace
 * skeleton. Each namespace item starts with an untagged placeholder child. Expanding an item
 * through its chevron, or selecting a node that is not loaded yet, swaps that placeholder for
 * children fetched through the platform proxy. ItemsById maps node ids to their items so that
 * selection by id can find loaded nodes.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using GalveNo.CodeModel;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.CodeModel;
using GalveNo.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI.Components;

public partial class CodeTreeView : UserControl
{
	TreeViewItem solutionItem;
	/// <summary>
	/// Maps node ids to tree items; on a duplicate id the item created last wins. Unloaded
	/// placeholders register under id 0, as does the solution root.
	/// </summary>
	Dictionary<int, TreeViewItem>  ItemsById = new Dictionary<int, TreeViewItem>();
	/// <summary>
	/// Keyed by display text, so two nodes with the same visible name share one entry and the later
	/// item wins.
	/// </summary>
	Dictionary<string,TreeViewItem> _allTreeItems = new Dictionary<string,TreeViewItem>();
    private MainView m_MainView;

    /// <summary>
    /// Ids of namespaces whose children have already been fetched, so a namespace is never queried
    /// twice.
    /// </summary>
    private HashSet<int> m_FilledNamespaces = new HashSet<int>();

    /// <summary>
    /// When true, "__Globals" entries are dropped and no members are listed under the children of a
    /// filled namespace.
    /// </summary>
    bool m_showOnlyContainers;

    public CodeTreeView()
	{
		InitializeComponent();
        codeSearch.SetLightMode();
		codeSearch.NodeDoubleClicked += CodeSearch_NodeDoubleClicked;
        SearchTextBox.TextChanged += SearchTextBox_TextChanged;
    }

    /// <summary>
    /// A double click on a search result closes the popup and moves the tree selection to that
    /// node.
    /// </summary>
    private void CodeSearch_NodeDoubleClicked(object sender, GalveNo.API.CodeModel.NodeBaseProxy node)
    {
        SearchPopup.IsOpen = false;
        SetectCodeElement(node.Id);
    }

    /// <summary>
    /// Must run before any tree building, because naming lazy items reads
    /// m_MainView.ConfigSettings. The optional action runs once the initial data has been handled,
    /// even when no data came back.
    /// </summary>
    public void Init(MainView mainView, bool showOnlyContainers = false, Action action = null)
    {
        this.m_MainView = mainView;
        m_showOnlyContainers = showOnlyContainers;
        codeSearch.Init(mainView);
        InitTreeviews(action);
    }

    public string GetSimpleNamespaceName(string fullName, bool isPhysical = false)
    {
        if (string.IsNullOrWhiteSpace(fullName))
            return string.Empty;

        if (isPhysical)
        {
            fullName = fullName.Replace('\\', '/');
            fullName = fullName.Replace("/*", "");
			int lastSlash = fullName.LastIndexOf('/');
			if (lastSlash >= 0 && lastSlash < fullName.Length - 1)
			{
				return fullName.Substring(lastSlash + 1);
			}
            return fullName;
        }

        var anon = fullName.IndexOf("anonymous_namespace{", StringComparison.Ordinal);
        if (anon >= 0)
        {
	        return fullName.Substring(anon);
        }
        if (GalveNo.CodeModel.CCApplication.GetInstance().Programminglanguage != Programminglanguage.Cpp)
        {
	        int lastDot = fullName.LastIndexOf('.');
	        if (lastDot >= 0 && lastDot < fullName.Length - 1)
	        {
		        return fullName.Substring(lastDot + 1);
	        }
        }

        return fullName;
	}

    /// <summary>
    /// Rebuilds the tree from the proxy's initial data: a Solution root, one item per top-level
    /// parent, and a lazy branch for each child namespace listed in Childs.
    /// </summary>
    public void InitTreeviews(Action action)
	{
		CodeBaseTreeView.Items.Clear();
		// The root's item is stored under id 0, but its tagged node uses id -1, which
		// SetectCodeElement treats as the root.
		solutionItem = CreateTreeViewItem(null, "Solution", 0, BitmapManager.GetBitmap(KindOfElement.Solution));
		var nd = new GalveNo.API.CodeModel.NodeBaseProxy();
        nd.Name = "Solution";
		nd.KindOfNode = KindOfElement.Solution;
		nd.Id = -1;
		solutionItem.Tag = nd;
        var ccApp = GalveNo.CodeModel.CCApplication.GetInstance();

        ccApp.PlatformProxy.GetCodeTreeInitialData((result) =>
        {
            try
            {
                if (result?.Parents == null)
                {
                    action?.Invoke();
                    return;
                }
                // The items are cleared again inside the callback because the proxy answers later
                // and the tree may have changed in the meantime.
                CodeBaseTreeView.Items.Clear();
                foreach (var parent in result.Parents)
                {
	                Bitmap bitmap = BitmapManager.GetBitmap(parent.KindOfNode);

	                TreeViewItem parentItem = CreateTreeViewItem(parent, parent.Name, parent.Id, bitmap, true);
	                if (parentItem == null)
		                continue;
	                parentItem.Tag = parent;

	                if (result.Childs != null && result.Childs.TryGetValue(parent.Id, out var childs))
	                {
		                foreach (var child in childs)
		                {
			                CreateLazyTreeViewItemForNamespace(result, child, parentItem);
		                }
	                }

	                solutionItem.Items.Add(parentItem);
                }

                CodeBaseTreeView.Items.Add(solutionItem);

                // Tunnel routing lets this handler see the press on the expander before the
                // TreeViewItem handles it. Expansion itself is detected from that press, not from
                // an expanded event.
                CodeBaseTreeView.AddHandler(InputElement.PointerPressedEvent, OnTreeViewItemExpanded, RoutingStrategies.Tunnel);
                solutionItem.IsExpanded = true;
                action?.Invoke();
            }
            catch (Exception)
            {
            }
        });

    }

    private void SearchTextBox_GotFocus(object sender, Avalonia.Input.GotFocusEventArgs e)
    {
        OpenSearchPopup();
    }

    private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        var query = SearchTextBox.Text?.Trim() ?? string.Empty;

        if (string.IsNullOrWhiteSpace(query))
        {
            codeSearch.ClearResults();
            SearchPopup.IsOpen = false;
            return;
        }

        if (!SearchPopup.IsOpen)
            OpenSearchPopup();

        codeSearch.PerformSearch(query);
    }

    private void OpenSearchPopup()
    {
        if (!SearchPopup.IsOpen)
        {
            SearchPopup.PlacementTarget = SearchTextBox;
            SearchPopup.Placement = Avalonia.Controls.PlacementMode.BottomEdgeAlignedLeft;
            SearchPopup.IsOpen = true;
        }
    }

    /// <summary>
    /// Despite its name, this selects the solution root, and does so only when at least one project
    /// has been added under it.
    /// </summary>
    public void SelectFirstProject()
	{
		if (solutionItem != null && solutionItem.Items.Count > 0)
			CodeBaseTreeView.SelectedItem = solutionItem;
	}

    public NodeBaseProxy GetSelectedCodeElement()
    {
	    if (CodeBaseTreeView.SelectedItem != null && CodeBaseTreeView.SelectedItem is TreeViewItem selectedItem &&
	        selectedItem.Tag is NodeBaseProxy nd)
	    {
		    return nd;
	    }

	    return null;
    }

    private void FilteredListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
    }

    /// <summary>
    /// Climbs the logical Parent chain from the clicked element to the nearest TreeViewItem, or
    /// returns null if none exists.
    /// </summary>
    private TreeViewItem GetParentTreeViewItem(Control child)
    {
        var parent = child.Parent;
        while (parent != null)
        {
            if (parent is TreeViewItem)
                return parent as TreeViewItem;
            parent = parent.Parent;
        }
        return null;
    }

    /// <summary>
    /// Handles presses on an expander chevron: the Path itself, or a Border whose child is a Path.
    /// </summary>
    private async void OnTreeViewItemExpanded(object sender, RoutedEventArgs e)
    {
        if (e.Source is Avalonia.Controls.Shapes.Path || (e.Source is Border && (e.Source as Border).Child != null && (e.Source as Border).Child is Avalonia.Controls.Shapes.Path))
        {
            var treeViewItem = GetParentTreeViewItem(e.Source as Control);
            if (treeViewItem != null)
            {
                // An untagged first child is the placeholder, so only branches that have not been
                // loaded are fetched.
                if (treeViewItem.Items.Count > 0 && ((Control)treeViewItem.Items[0]).Tag == null)
                {
                    var codeEntity = treeViewItem.Tag;
                    if (codeEntity != null)
                    {
                        var ns = codeEntity as NodeBaseProxy;
                        if (ns != null)
                        {
                            ShowSpinner();

                            // Yields at render priority so the spinner gets drawn before the tree
                            // is filled.
                            await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);

                            if (treeViewItem.Items.Count > 0)
                                treeViewItem.Items.RemoveAt(0);

                            FillTreeViewItemForNamespace(ns, treeViewItem);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds an item with a 16-pixel icon and its text, and registers it in both lookup tables.
    /// Added nodes are shown in bold. A removed node gets a strikethrough, which replaces the
    /// underline of a changed node when both flags are set.
    /// </summary>
    private TreeViewItem CreateTreeViewItem(NodeBaseProxy nodeBase, string text, int Id, Bitmap bitmap, bool isEnabled = true)
    {
	    var item = new TreeViewItem();
        ItemsById[Id] = item;
        _allTreeItems[text] = item;
        item.IsEnabled = isEnabled;
        // The text colour follows the theme in effect when the item is created and does not change
        // if the theme switches later.
        var textColor = new SolidColorBrush(Application.Current?.RequestedThemeVariant == ThemeVariant.Dark ? Colors.White : Colors.Black);
        item.Foreground = textColor;
        StackPanel panel = new StackPanel { Orientation = Avalonia.Layout.Orientation.Horizontal };
        Image image = new Image { Source = bitmap, Width = 16, Height = 16, Margin = new Thickness(0, 0, 5, 0) };
        TextBlock textBlock = new TextBlock { Text = text, VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center };
        textBlock.FontSize = 14;
        if (nodeBase != null)
        {
	        if (nodeBase.IsAdded)
		        textBlock.FontWeight = FontWeight.Bold;
	        if (nodeBase.IsChanged)
		        textBlock.TextDecorations = TextDecorations.Underline;
	        if (nodeBase.IsRemoved)
		        textBlock.TextDecorations = TextDecorations.Strikethrough;
        }
		panel.Children.Add(image);
        panel.Children.Add(textBlock);
        item.Header = panel;
        return item;
    }

    /// <summary>
    /// Id -1 selects the root, and already loaded ids are selected directly. Otherwise the node's
    /// parent namespace is requested, filled if its item is known, and then the node is selected.
    /// This resolves only one level of nesting, and if the parent item is unknown the action is not
    /// invoked.
    /// </summary>
    public void SetectCodeElement(int id, Action action = null)
    {
        if (id == -1)
        {
	        TreeViewHelper.ExpandAndSelectItem(CodeBaseTreeView, solutionItem);
	        action?.Invoke();
        }
        else if (ItemsById.ContainsKey(id))
        {
	        TreeViewHelper.ExpandAndSelectItem(CodeBaseTreeView, ItemsById[id]);
	        action?.Invoke();
        }
        else
        {
            var ccApp = GalveNo.CodeModel.CCApplication.GetInstance();
            ccApp.PlatformProxy.GetParentNamespace(id,result =>
            {
                if (ItemsById.ContainsKey(result.Id))
                {
	                FillTreeViewItemForNamespace(result, ItemsById[result.Id], () =>
	                {
		                if (ItemsById.ContainsKey(id))
			                TreeViewHelper.ExpandAndSelectItem(CodeBaseTreeView, ItemsById[id]);
		                action?.Invoke();
	                });
                }
            });
        }
    }

    public void ShowSpinner()
    {
        SpinnerBorder.IsVisible = true;
        Spinner.IsActive = true;
        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
        // UpdateLayout forces an immediate measure and arrange so the overlay appears before the
        // fetch work that follows.
        Spinner.UpdateLayout();
        SpinnerBorder.UpdateLayout();
    }

    public void HideSpinner()
    {
        Spinner.IsActive = false;
        SpinnerBorder.IsVisible = false;
        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
    }

    /// <summary>
    /// Recursively adds a namespace and its known sub-namespaces. The visited set stops cycles in
    /// the Childs graph; a repeated id returns null and adds nothing.
    /// </summary>
    TreeViewItem CreateLazyTreeViewItemForNamespace(GalveNo.API.CodeModel.CodeTreeData codeTreeInitialData, GalveNo.API.CodeModel.NodeBaseProxy ns, TreeViewItem parentItem, HashSet<int> visited = null)
    {
        visited ??= new HashSet<int>();
        if (!visited.Add(ns.Id)) return null;

        // The physical or C project settings switch name shortening to path mode.
        TreeViewItem namespaceItem = CreateTreeViewItem(ns, GetSimpleNamespaceName(ns.Name, m_MainView.ConfigSettings.IsPhysical == "true" || m_MainView.ConfigSettings.IsCProject == "true"), ns.Id, BitmapManager.GetBitmap(ns.KindOfNode));
        namespaceItem.Tag = ns;

        // The placeholder is added before the recursive children so that it sits at index 0, where
        // the expansion check looks. It has no Tag, which is how it is recognised.
        TreeViewItem dummy = CreateTreeViewItem(ns, "", 0, BitmapManager.GetBitmap(ns.KindOfNode));
        namespaceItem.Items.Add(dummy);

        if (codeTreeInitialData.Childs.TryGetValue(ns.Id, out var childs))
        {
            foreach (var child in childs)
            {
                CreateLazyTreeViewItemForNamespace(codeTreeInitialData, child, namespaceItem, visited);
            }
        }

        parentItem.Items.Add(namespaceItem);
        return namespaceItem;
    }

    /// <summary>
    /// Drops the placeholder, then fetches the namespace's direct children and their members once,
    /// appending them after any sub-namespaces already present. The action and HideSpinner run only
    /// when the proxy answers; an already filled namespace returns early without calling either.
    /// </summary>
    void FillTreeViewItemForNamespace(GalveNo.API.CodeModel.NodeBaseProxy nodebase, TreeViewItem namespaceItem, Action action = null)
    {
	    if (namespaceItem.Items.Count > 0 && ((Control)namespaceItem.Items[0]).Tag == null)
		    namespaceItem.Items.RemoveAt(0);

	    if (m_FilledNamespaces.Contains(nodebase.Id))
		    return;

        var ccApp = GalveNo.CodeModel.CCApplication.GetInstance();
        ccApp.PlatformProxy.GetNamespaceChildren(nodebase.Id, result =>
        {
            // The id is marked inside the callback, so a second request made before the answer
            // arrives is not blocked.
            m_FilledNamespaces.Add(nodebase.Id);
            foreach (var child in result.Parents)
            {
	            if (child.Name == "__Globals" && m_showOnlyContainers)
		            continue;
                TreeViewItem parentItem = CreateTreeViewItem(child, child.Name, child.Id, BitmapManager.GetBitmap(child.KindOfNode));
                parentItem.Tag = child;

                if (result.Childs.ContainsKey(child.Id) && !m_showOnlyContainers)
                {
                    var childs = result.Childs[child.Id];
                    foreach (var c in childs)
                    {
						if (((long)c.KindOfNode | 1073750015L) != 0L)
						{
							TreeViewItem childItem = CreateTreeViewItem(c, c.Name, c.Id, BitmapManager.GetBitmap(c.KindOfNode));
							childItem.Tag = c;
							parentItem.Items.Add(childItem);
						}
                    }
                }

                namespaceItem.Items.Add(parentItem);

            }
            action?.Invoke();
            HideSpinner();
        });
    }
}
