/*
 * Builds and shows a right-click menu for one code element, and routes clicks on its items to the
 * main view or the platform proxy. ShowFor first gets the element's extended data, which is
 * skipped for rule violations, smells and debt, and otherwise fetched asynchronously and handed
 * back on the UI thread. It then builds the menu through GetMenu, attaches it to the control and
 * posts the open. GetMenu installs a single click handler that dispatches on the clicked item's
 * Tag. The static _currentContext set by ShowFor must be non-null for clicks to act, and MainView
 * must be assigned beforehand.
 */
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using NDepend.UI.Shared.CodeContextMenu;
using System;
using System.Collections.Generic;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;
using Avalonia.Threading;
using Avalonia.Layout;
using System.Reflection;
using Avalonia.Media;
using CodeElementKind = GalveNo.API.CodeModel.KindOfElement;

namespace GalveNo.GUI.Components
{
    /// <summary>
    /// Tag payload for a menu item: when the clicked item's Tag is one of these, its Query text is
    /// sent to the code query view and MenuAction is not consulted.
    /// </summary>
    public class CodeQueryMenu
    {
        public MenuAction MenuAction { get; set; }
        public string Query { get; set; }
    }

    public static class GlobalMenus
    {
        /// <summary>
        /// Holds the menu most recently built by GetMenu; each call replaces it with a new
        /// instance.
        /// </summary>
        private static ContextMenu? _menu;
        /// <summary>
        /// Set by ShowFor before the menu is built; the click handler does nothing while this is
        /// null, though the actions themselves use the proxy captured in GetMenu.
        /// </summary>
        private static NodeBaseProxy? _currentContext;

        /// <summary>
        /// Receiver of most menu actions and owner of error message boxes; it must be assigned
        /// before any item is clicked.
        /// </summary>
        public static MainView MainView { get; set; }

        /// <summary>
        /// Calls action with null immediately for issue-type nodes, on the caller's thread; for
        /// other nodes the proxy's callback is re-posted to the UI thread, so action runs there
        /// later.
        /// </summary>
        private static void GetExendedNodeBase(NodeBaseProxy proxy, Action<ExtendedNodeBase> action)
        {
            // KindOfNode is tested as flags: any RuleViolation or Smell bit matches, while Debt
            // must match exactly.
            if ((proxy.KindOfNode & (CodeElementKind.RuleViolation | CodeElementKind.Smell)) != 0 || proxy.KindOfNode == CodeElementKind.Debt)
                action(null);
            else
            {
                CCApplication.GetInstance().PlatformProxy.GetExtendedNodeBase(proxy.Id, extendedNode =>
                {
                    Dispatcher.UIThread.Post(() => action(extendedNode));
                });
            }
        }
        /// <summary>
        /// Nothing appears synchronously; the menu is built and opened inside the callback, after
        /// the extended data arrives.
        /// </summary>
        public static void ShowFor(
            Control control,
            NodeBaseProxy proxy,
            Point? position = null,
            bool ShownFromCallGraph = false)
        {
            GetExendedNodeBase(proxy, extendedNode =>
            {
                // Any exception while building or attaching the menu is swallowed, so the menu
                // simply does not appear.
                try
                {


                    // Set before the menu exists so the click handler built in GetMenu can see it.
                    _currentContext = proxy;

                    // Build the context-specific menu
                    var menu = GetMenu(proxy, extendedNode, ShownFromCallGraph);

                    // Attach it to the control so it feels "native"
                    if (control == null)
                        return;

                    // Assigning ContextMenu replaces any menu previously attached to this control.
                    control.ContextMenu = menu;

                    // Configure placement
                    menu.PlacementTarget = control;


                    // With a position, the menu anchors to a 1x1 rectangle at that point; without
                    // one, it opens at the pointer.
                    if (position.HasValue)
                    {
                        menu.Placement = PlacementMode.AnchorAndGravity;
                        // Provide a tiny rect at that position
                        menu.PlacementRect = new Rect(position.Value, new Size(1, 1));
                    }
                    else
                    {
                        menu.Placement = PlacementMode.Pointer;
                    }

                    // If the user dismisses the menu, detach it
                    menu.Closed += (s, e) =>
                    {
                        // Detaches only if the control still holds this menu, so a newer menu
                        // attached by a later ShowFor is left in place.
                        if (control.ContextMenu == menu)
                            control.ContextMenu = null;
                    };

                    // Opening is posted to the UI thread so it runs after the menu has
                    // been attached and configured.
                    Dispatcher.UIThread.Post(() => menu.Open());
                }
                catch (Exception)
                {
                    //even if exception occurs do not stop
                }
            });
        }

        /// <summary>
        /// The click handler captures nodeBaseProxy, so every action targets the element the menu
        /// was built for.
        /// </summary>
        public static ContextMenu GetMenu(NodeBaseProxy nodeBaseProxy, ExtendedNodeBase extendedNodeBase, bool ShownFromGraph = false)
        {
            var builder = new CodeContextMenuBuilderBase(nodeBaseProxy, extendedNodeBase);
            _menu = new ContextMenu();

            // The builder decides which items appear; ShownFromGraph is passed through to it
            // unchanged.
            foreach (var mit in builder.Build(ShownFromGraph))
            {
                _menu.Items.Add(mit);
            }

            // One handler on the menu receives ClickEvent as it bubbles up from any item,
            // including nested ones; e.Source is the item actually clicked.
            _menu.AddHandler(MenuItem.ClickEvent, (_, e) =>
            {
                var item = e.Source as MenuItem;

                if (item != null && _currentContext != null)
                {
                    // A CodeQueryMenu tag is checked first; only when the Tag is a plain
                    // MenuAction does the action dispatch below run.
                    var tag = item.Tag as CodeQueryMenu;
                    if (tag != null)
                    {
                        MainView.GotoCodeQuest(tag.Query);
                    }

                    else if (item.Tag is MenuAction action)
                    {
                        // These five actions share one route: for rule violations or smells the
                        // issue prompt opens by id whatever the action was, otherwise the prompt
                        // panel receives the node and the chosen action.
                        if (action == MenuAction.Understand
                            || action == MenuAction.Refactor
                            || action == MenuAction.Resolve
                            || action == MenuAction.Document
                            || action == MenuAction.Test)
                        {
                            if ((nodeBaseProxy.KindOfNode & (CodeElementKind.RuleViolation | CodeElementKind.Smell)) != 0)
                                MainView.ShowIssuePrompt(nodeBaseProxy.Id);
                            else
                                MainView.GotoPromptPanel(nodeBaseProxy, action);
                        }
                        else if (action == MenuAction.ShowInCodeInsight)
                        {
                            MainView.ShowInCodeInsight(nodeBaseProxy.Id);
                        }
                        else if (action == MenuAction.OpenSourceInIxlaVel)
                        {
                            MainView.ShowCodeSource(nodeBaseProxy);
                        }
                        else if (action == MenuAction.IgnoreIssues)
                        {
                            MainView.IgnoreIssues(nodeBaseProxy);
                        }
                        else if (action == MenuAction.GoToRule)
                        {
                            MainView.GoToRule(nodeBaseProxy);
                        }
                        else if (action == MenuAction.CompareSourceFileVersions)
                        {
                            // This and the next action go through the platform proxy by node id
                            // rather than through MainView.
                            CCApplication.GetInstance().PlatformProxy.ReviewSourceFileForNode(nodeBaseProxy.Id);
                        }
                        else if (action == MenuAction.OpenNewerSourceFileDecl)
                        {
                            // The callback reports failure through its string; null or empty
                            // counts as success, and anything else is shown in an alert.
                            CCApplication.GetInstance().PlatformProxy.OpenSourceFileForNode(nodeBaseProxy.Id, error =>
                            {
                                if (error != null && error != "")
                                    IxlaVel.Windows.MessageBox.Show(MainView, "Edit Source", error, IxlaVel.Windows.MessageKind.Alert);
                            });
                        }
                        else if (action == MenuAction.FocusOnANodeInGraph)
                            MainView.ExportToGraph(new List<int> { nodeBaseProxy.Id });
                        else if (action == MenuAction.AppendANodeToGraph)
                            MainView.AddToGraph(nodeBaseProxy.Id, false);
                        else if (action == MenuAction.AppendANodeWithDepsToGraph)
                            MainView.AddToGraph(nodeBaseProxy.Id, true);
                        else if (action == MenuAction.FocusOnAllCallsInGraph)
                            MainView.FocusOnAllCalls(nodeBaseProxy.Id);
                        else if (action == MenuAction.FocusOnUsedInGraph)
                            MainView.FocusOnUsed(nodeBaseProxy.Id);
                        else if (action == MenuAction.FocusOnUsingMeInGraph)
                            MainView.FocusOnUsingMe(nodeBaseProxy.Id);
                        else if (action == MenuAction.ViewInternalDependenciesMatrix)
                        {
                            // The three matrix actions each call ExportToMatrix with a one-element
                            // collection holding the node id.
                            MainView.ExportToMatrix([nodeBaseProxy.Id]);
                        }
                        else if (action == MenuAction.CopyToMatrixHeaderH)
                        {
                            MainView.ExportToMatrix([nodeBaseProxy.Id]);
                        }
                        else if (action == MenuAction.CopyToMatrixHeaderV)
                        {
                            MainView.ExportToMatrix([nodeBaseProxy.Id]);
                        }
                    }
                }
            });
            return _menu;
        }

        /// <summary>
        /// Builds an item with a 16x16 icon scaled uniformly; bold switches the font weight.
        /// </summary>
        private static MenuItem MakeItem(string header, Bitmap icon, bool bold = false)
        {
            return new MenuItem
            {
                Header = header,
                Icon = new Avalonia.Controls.Image
                {
                    Source = icon,
                    Width = 16,
                    Height = 16,
                    Stretch = Avalonia.Media.Stretch.Uniform
                },
                FontWeight = bold ? Avalonia.Media.FontWeight.Bold : Avalonia.Media.FontWeight.Normal
            };
        }
        /// <summary>
        /// Same as the bitmap overload, but loads the icon from the application's assets by file
        /// name and creates a new Bitmap on each call.
        /// </summary>
        private static MenuItem MakeItem(string header, string icon, bool bold = false)
        {
            return new MenuItem
            {
                Header = header,
                Icon = new Avalonia.Controls.Image
                {
                    Source = new Bitmap(AssetLoader.Open(
    new Uri($"avares://XDepend.GUI/Assets/{icon}")
)),
                    Width = 16,
                    Height = 16,
                    Stretch = Avalonia.Media.Stretch.Uniform
                },
                FontWeight = bold ? Avalonia.Media.FontWeight.Bold : Avalonia.Media.FontWeight.Normal
            };
        }
        /// <summary>
        /// Dispatches on header text; only the "Open Source in IDE" case has an effect, opening the
        /// source of _currentContext when it is set and showing any returned error.
        /// </summary>
        private static void HandleMenuClick(string header, NodeBaseProxy proxy)
        {
            switch (header)
            {
                case "Copy Name to Clipboard":
                    break;
                case "Open Source in IDE":
                    if (_currentContext != null)
                        CCApplication.GetInstance().PlatformProxy.OpenSourceFileForNode(_currentContext.Id, error => {
                            if (error != null && error != "")
                                IxlaVel.Windows.MessageBox.Show(MainView, "Edit Source", error, IxlaVel.Windows.MessageKind.Alert);
                        });
                    break;
                case "Public Methods":
                    break;
            }
        }
    }
}
