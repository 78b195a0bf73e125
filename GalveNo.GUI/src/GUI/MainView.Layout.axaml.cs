/*
 * Builds the main view's whole visual tree in code: a status bar row above a two-column area where
 * a resizable sidebar sits over part of the content region. Controls that need to be found by name
 * are registered in one NameScope, which is attached to the view and completed only after every
 * control exists. Colors, icons and backgrounds are bound by resource key, so they follow resource
 * changes at runtime. The loading spinner, modal overlay, pin button and collapsed sidebar all
 * start hidden, and this method never shows them.
 */
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using CommandLine;
using IxlaVel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using GalveNo.API;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using LoadingIndicators.Avalonia;

namespace GalveNo.GUI
{
    public partial class MainView : UserControl, ITranslate
    {
        /// <summary>
        /// Uses a dynamic resource rather than a one-time lookup, so the property is resolved by
        /// key up the logical tree and re-evaluated whenever that resource changes, for example on
        /// a theme switch.
        /// </summary>
        private static void BindResource(AvaloniaObject target, AvaloniaProperty property, string key)
        {
            target.Bind(property, new DynamicResourceExtension(key));
        }

        /// <summary>
        /// Alpha byte is 0x00, so the brush is fully invisible; unlike a null background, a
        /// transparent brush still lets the control receive pointer input. Each call returns a new
        /// brush instance.
        /// </summary>
        private static IBrush TransparentBrush()
        {
            return new ImmutableSolidColorBrush(0x00FFFFFFu);
        }

        private void BuildLayout()
        {
            // Setting Name alone does not make a control findable; each named control below is
            // also registered here, and names must be unique within the scope.
            var nameScope = new NameScope();

            BindResource(this, TemplatedControl.BackgroundProperty, "MainViewBackground");

            // Applies to every TreeViewItem under this view, giving each tree row a 4-pixel gap
            // below it.
            var treeViewItemStyle = new Style(x => x.OfType<TreeViewItem>());
            treeViewItemStyle.Setters.Add(new Setter(Layoutable.MarginProperty, new Thickness(0, 0, 0, 4)));
            Styles.Add(treeViewItemStyle);

            var root = new DockPanel();
            Content = root;

            var mainContainer = new Grid { Name = "MainContainer" };
            nameScope.Register("MainContainer", mainContainer);
            // Row 0 sizes to the status bar's height and row 1 takes all remaining height, so the
            // feature area grows with the window.
            mainContainer.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            root.Children.Add(mainContainer);

            var statusBar = new ToolBar
            {
                Name = "LorvoraStatusBar",
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            nameScope.Register("LorvoraStatusBar", statusBar);
            Grid.SetRow(statusBar, 0);
            mainContainer.Children.Add(statusBar);

            var featuresTreeGrid = new Grid { Name = "FeaturesTreeGrid" };
            nameScope.Register("FeaturesTreeGrid", featuresTreeGrid);
            Grid.SetRow(featuresTreeGrid, 1);
            // Column 0 starts at a fixed 250 pixels for the sidebar; column 1 takes the rest.
            featuresTreeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(250, GridUnitType.Pixel) });
            featuresTreeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainContainer.Children.Add(featuresTreeGrid);

            // Main content area
            var mainContentWrapper = new Border
            {
                Name = "MainContentWrapper",
                ZIndex = 0,
                Margin = new Thickness(250, 0, 0, 0),
                BorderThickness = new Thickness(1)
            };
            nameScope.Register("MainContentWrapper", mainContentWrapper);
            Grid.SetColumn(mainContentWrapper, 0);
            Grid.SetColumnSpan(mainContentWrapper, 2);
            BindResource(mainContentWrapper, Border.BorderBrushProperty, "ContentPanelBorderBrush");
            featuresTreeGrid.Children.Add(mainContentWrapper);

            var mainPanel = new Grid { Name = "MainLorvoraPanel" };
            nameScope.Register("MainLorvoraPanel", mainPanel);
            mainContentWrapper.Child = mainPanel;

            // Both children share the single cell of this grid, so the spinner layer added second
            // is drawn over the content panel at the same size.
            var contentHost = new Grid();
            mainPanel.Children.Add(contentHost);

            var mainContentPanel = new Border { Name = "MainContentPanel" };
            nameScope.Register("MainContentPanel", mainContentPanel);
            BindResource(mainContentPanel, Border.BackgroundProperty, "MainContentBackground");
            contentHost.Children.Add(mainContentPanel);

            var spinnerBorder = new Border
            {
                Name = "SpinnerBorder",
                Background = TransparentBrush(),
                IsVisible = false
            };
            nameScope.Register("SpinnerBorder", spinnerBorder);
            contentHost.Children.Add(spinnerBorder);

            var spinnerStack = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            spinnerBorder.Child = spinnerStack;

            // Starts inactive inside a hidden parent, so no animation runs until both IsActive and
            // the parent's visibility are set.
            var spinner = new LoadingIndicator
            {
                Name = "Spinner",
                IsActive = false,
                Mode = LoadingIndicatorMode.Arcs,
                Width = 50,
                Height = 50
            };
            nameScope.Register("Spinner", spinner);
            spinnerStack.Children.Add(spinner);

            var loadingText = new TextBlock
            {
                Text = "Loading...",
                Margin = new Thickness(10)
            };
            BindResource(loadingText, TextBlock.ForegroundProperty, "TextPrimary");
            spinnerStack.Children.Add(loadingText);

            // Modal overlay
            var modalOverlay = new Grid
            {
                Name = "ModalOverlay",
                Background = new ImmutableSolidColorBrush(0xA0000000u),
                IsVisible = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };
            nameScope.Register("ModalOverlay", modalOverlay);
            mainPanel.Children.Add(modalOverlay);

            // Centered in the overlay with a 500 by 400 minimum; the shadow is offset 4 pixels
            // down with a 20-pixel blur in half-transparent black.
            var modalBorder = new Border
            {
                CornerRadius = new CornerRadius(8),
                MinWidth = 500,
                MinHeight = 400,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                BoxShadow = BoxShadows.Parse("0 4 20 #80000000")
            };
            BindResource(modalBorder, Border.BackgroundProperty, "DashboardBackground");
            modalOverlay.Children.Add(modalBorder);

            // Starts empty; whatever is assigned to its Content is what the modal shows.
            var modalContentPresenter = new ContentControl { Name = "ModalContentPresenter" };
            nameScope.Register("ModalContentPresenter", modalContentPresenter);
            modalBorder.Child = modalContentPresenter;

            // Sidebar
            var sidebarContainer = new Grid
            {
                Name = "SidebarContainer",
                ZIndex = 1,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            nameScope.Register("SidebarContainer", sidebarContainer);
            Grid.SetColumn(sidebarContainer, 0);
            featuresTreeGrid.Children.Add(sidebarContainer);

            var treeGrid = new Border
            {
                Name = "TreeGrid",
                IsVisible = true,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                BorderThickness = new Thickness(0, 0, 1, 0)
            };
            nameScope.Register("TreeGrid", treeGrid);
            BindResource(treeGrid, Border.BackgroundProperty, "TreeViewBackground");
            BindResource(treeGrid, Border.BorderBrushProperty, "TreeViewBorderBrush");
            sidebarContainer.Children.Add(treeGrid);

            // With LastChildFill, the tree view, added after the header, takes all height below
            // it.
            var treeDock = new DockPanel { LastChildFill = true };
            treeGrid.Child = treeDock;

            var header = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            BindResource(header, Panel.BackgroundProperty, "TreeViewHeaderBackground");
            treeDock.Children.Add(header);

            var headerSeparator = new Border { Height = 1 };
            // DockPanel lays out children in order, so docking the separator first makes it run
            // across the full width under the icon, title and buttons.
            DockPanel.SetDock(headerSeparator, Dock.Bottom);
            BindResource(headerSeparator, Border.BackgroundProperty, "TreeViewHeaderSeparator");
            header.Children.Add(headerSeparator);

            var headerIcon = new Image
            {
                Width = 20,
                Height = 20,
                Margin = new Thickness(12, 0, 6, 0)
            };
            BindResource(headerIcon, Image.SourceProperty, "IconFavicon");
            header.Children.Add(headerIcon);

            header.Children.Add(new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeight.SemiBold,
                Text = "Features"
            });

            // Icon and title take the default Left dock; this panel is the header's last child, so
            // it fills the leftover width and its Right alignment pushes the buttons to the far
            // edge.
            var pinButtons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 0, 8, 0)
            };
            header.Children.Add(pinButtons);

            // The pin button starts hidden while the unpin button beside it is visible, so only
            // one of the pair shows at first.
            var pinButton = new Button
            {
                Name = "PinButton",
                Width = 26,
                Height = 26,
                IsVisible = false,
                Background = TransparentBrush()
            };
            nameScope.Register("PinButton", pinButton);
            var pinIcon = new Image { Width = 14, Height = 14 };
            BindResource(pinIcon, Image.SourceProperty, "IconPinnedOn");
            pinButton.Content = pinIcon;
            pinButtons.Children.Add(pinButton);

            var unpinButton = new Button
            {
                Name = "UnpinButton",
                Width = 26,
                Height = 26,
                Background = TransparentBrush()
            };
            nameScope.Register("UnpinButton", unpinButton);
            var unpinIcon = new Image { Width = 14, Height = 14 };
            BindResource(unpinIcon, Image.SourceProperty, "IconPinnedOff");
            unpinButton.Content = unpinIcon;
            pinButtons.Children.Add(unpinButton);

            var treeView = new TreeView
            {
                Name = "LorvoraTreeView",
                Margin = new Thickness(0, 3, 0, 0),
                Background = TransparentBrush()
            };
            nameScope.Register("LorvoraTreeView", treeView);
            treeDock.Children.Add(treeView);

            // Collapsed sidebar
            var collapsedMenuBar = new Border
            {
                Name = "CollapsedMenuBar",
                Width = 40,
                IsVisible = false,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            nameScope.Register("CollapsedMenuBar", collapsedMenuBar);
            BindResource(collapsedMenuBar, Border.BackgroundProperty, "CollapsedMenuBarBackground");
            sidebarContainer.Children.Add(collapsedMenuBar);

            var collapsedStack = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Center,
                Orientation = Orientation.Vertical,
                Margin = new Thickness(5, 0, 0, 0)
            };
            collapsedMenuBar.Child = collapsedStack;

            var collapsedIcon = new Image
            {
                Width = 24,
                Height = 24,
                Margin = new Thickness(0, 5, 0, 10)
            };
            BindResource(collapsedIcon, Image.SourceProperty, "IconFavicon");
            collapsedStack.Children.Add(collapsedIcon);

            // One TextBlock per character of the word, stacked top to bottom, so the eight letters
            // of "Features" form a vertical label.
            foreach (char letter in "Features")
            {
                collapsedStack.Children.Add(new TextBlock
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Text = letter.ToString(),
                    RenderTransform = new RotateTransform { Angle = 90 }
                });
            }

            // Placed in column 0 and right-aligned, the 4-pixel splitter sits on the boundary
            // between the sidebar column and the content column, where dragging it resizes them.
            var splitter = new GridSplitter
            {
                Name = "TreeViewSplitter",
                Width = 4,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            nameScope.Register("TreeViewSplitter", splitter);
            Grid.SetColumn(splitter, 0);
            BindResource(splitter, TemplatedControl.BackgroundProperty, "GridSplitterBackground");
            featuresTreeGrid.Children.Add(splitter);

            // The scope is attached to this view and only then completed, after every Register
            // call above, marking the set of names as finished.
            NameScope.SetNameScope(this, nameScope);
            nameScope.Complete();
        }
    }
}
