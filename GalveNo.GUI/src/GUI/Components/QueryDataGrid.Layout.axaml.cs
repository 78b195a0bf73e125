using System;
using System.Dynamic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Avalonia.Threading;
using LiveChartsCore;
using LoadingIndicators.Avalonia;
using Path = Avalonia.Controls.Shapes.Path;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI.Components;

public partial class QueryDataGrid : UserControl
{
    private Grid DataGridContainer;
    private Border GraphToolbar;
    private StackPanel Pagination;
    private TextBlock PaginationText;
    private Button Expand;
    private Button Collapse;
    private ToggleButton AssemblyCheck;
    private ToggleButton NamespaceCheck;
    private ToggleButton TypeCheck;
    private ToggleButton FolderCheck;
    private ToggleButton FileCheck;
    private Button CustomDropDown;
    private StackPanel ExportButtons;
    private ToggleButton MetricsCheck;
    private Button ScopeDropDown;
    private TextBlock CurrentScope;
    internal TreeDataGrid treeDataGrid;
    private Border SpinnerBorder;
    private LoadingIndicator Spinner;
    private GridSplitter splitter;
    private Border propertyGridContainer;
    private PropertyGrid propertyGrid;

#if false // the parameterless constructor is the one in QueryDataGrid.axaml.cs
    public QueryDataGrid()
    {
        // Subscribed before the controls exist and never removed here, so TrSet must cope with
        // being called at any time, and the static event holds this control alive.
        Loc.LanguageChanged += TrSet;
        InitializeComponent();
    }
#endif

    /// <summary>
    /// Every control is built in code and registered in one name scope, which is attached and
    /// completed only after all registrations, as later registrations would fail on a completed
    /// scope.
    /// </summary>
    private void InitializeComponent()
    {
        var nameScope = new NameScope();

        BindResource(this, BackgroundProperty, "MainViewBackground");

        var card = new Border
        {
            BorderThickness = new Thickness(1, 1, 1, 1),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        BindResource(card, Border.BorderBrushProperty, "BorderBrushDefault");
        BindResource(card, Border.BackgroundProperty, "CardBackground");
        card.Classes.Add("card2");
        Content = card;

        DataGridContainer = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto") };
        Register(nameScope, DataGridContainer, "DataGridContainer");
        card.Child = DataGridContainer;

        // Left column: toolbar and result grid
        var mainBorder = new Border
        {
            BorderThickness = new Thickness(0, 0, 1, 0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        Grid.SetColumn(mainBorder, 0);
        BindResource(mainBorder, Border.BorderBrushProperty, "BorderBrushDefault");
        DataGridContainer.Children.Add(mainBorder);

        var mainGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,*") };
        mainBorder.Child = mainGrid;

        GraphToolbar = new Border { BorderThickness = new Thickness(0, 0, 0, 0) };
        Register(nameScope, GraphToolbar, "GraphToolbar");
        Grid.SetRow(GraphToolbar, 0);
        BindResource(GraphToolbar, Border.BorderBrushProperty, "BorderBrushDefault");
        mainGrid.Children.Add(GraphToolbar);

        var toolbarDock = new DockPanel
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        BindResource(toolbarDock, Panel.BackgroundProperty, "ToolbarBackground");
        GraphToolbar.Child = toolbarDock;

        // Paging
        Pagination = new StackPanel
        {
            IsVisible = false,
            Orientation = Orientation.Horizontal,
            Spacing = 2,
            VerticalAlignment = VerticalAlignment.Center
        };
        Register(nameScope, Pagination, "Pagination");
        DockPanel.SetDock(Pagination, Dock.Right);
        toolbarDock.Children.Add(Pagination);

        var previousPage = new Button { Content = CreateIcon("IconBackwards") };
        previousPage.Click += PreviousPage_Click;
        Pagination.Children.Add(previousPage);

        PaginationText = new TextBlock
        {
            Text = "3 / 10",
            VerticalAlignment = VerticalAlignment.Center
        };
        Register(nameScope, PaginationText, "PaginationText");
        BindResource(PaginationText, TextBlock.ForegroundProperty, "TextPrimary");
        Pagination.Children.Add(PaginationText);

        var nextPage = new Button { Content = CreateIcon("IconForwards") };
        nextPage.Click += NextPage_Click;
        Pagination.Children.Add(nextPage);

        // Tool buttons
        var tools = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Background = Brushes.Transparent,
            Margin = new Thickness(3, 2, 0, 2)
        };
        DockPanel.SetDock(tools, Dock.Left);
        toolbarDock.Children.Add(tools);

        Expand = CreateToolButton("Expand All Rows", CreateIcon("IconExpand"));
        Register(nameScope, Expand, "Expand");
        Expand.Click += Expand_Click;
        tools.Children.Add(Expand);

        Collapse = CreateToolButton("Collapse All Rows", CreateIcon("IconCollapse"));
        Register(nameScope, Collapse, "Collapse");
        Collapse.Click += Collapse_Click;
        tools.Children.Add(Collapse);

        var groupByText = new TextBlock
        {
            FontSize = 14,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(10, 0, 0, 0)
        };
        SetLocalized(groupByText, TextBlock.TextProperty, "Group By");
        BindResource(groupByText, TextBlock.ForegroundProperty, "TextPrimary");
        tools.Children.Add(groupByText);

        AssemblyCheck = CreateToggle(true, new Thickness(5, 0, 0, 0), "Group By Projects", "IconAssembly");
        Register(nameScope, AssemblyCheck, "AssemblyCheck");
        AssemblyCheck.Click += AssemblyCheck_Click;
        tools.Children.Add(AssemblyCheck);

        NamespaceCheck = CreateToggle(true, new Thickness(2, 0, 0, 0), "Group By Namespaces", "IconNamespace");
        Register(nameScope, NamespaceCheck, "NamespaceCheck");
        NamespaceCheck.Click += NamespaceCheck_Click;
        tools.Children.Add(NamespaceCheck);

        TypeCheck = CreateToggle(true, new Thickness(2, 0, 0, 0), "Group By Types", "IconClass2");
        Register(nameScope, TypeCheck, "TypeCheck");
        TypeCheck.Click += TypeCheck_Click;
        tools.Children.Add(TypeCheck);

        FolderCheck = CreateToggle(false, new Thickness(10, 0, 0, 0), "Group By Folders", "IconFolderClosed");
        Register(nameScope, FolderCheck, "FolderCheck");
        FolderCheck.Click += FolderCheck_Click;
        tools.Children.Add(FolderCheck);

        FileCheck = CreateToggle(false, new Thickness(2, 0, 0, 0), "Group By Files", "IconCFile");
        Register(nameScope, FileCheck, "FileCheck");
        FileCheck.Click += FileCheck_Click;
        tools.Children.Add(FileCheck);

        // Export menu
        CustomDropDown = new Button
        {
            Margin = new Thickness(10, 0, 0, 0),
            Padding = new Thickness(8, 0, 8, 0),
            Height = 24,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        Register(nameScope, CustomDropDown, "CustomDropDown");

        var exportFlyout = new MenuFlyout();
        exportFlyout.Items.Add(CreateMenuItem("Export as HTML", "IconHTMLFile", ExportHTML_Click));
        exportFlyout.Items.Add(CreateMenuItem("Export as Excel", "IconExcelWorksheet", ExportCSV_Click));
        exportFlyout.Items.Add(CreateMenuItem("Export as XML", "IconMarkupXML", ExportXML_Click));
        exportFlyout.Items.Add(CreateMenuItem("Export as Text", "IconTextFile", ExportText_Click));
        CustomDropDown.Flyout = exportFlyout;

        var exportContent = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 4,
            VerticalAlignment = VerticalAlignment.Center
        };
        exportContent.Children.Add(CreateIcon("IconExport"));
        var exportText = new TextBlock();
        SetLocalized(exportText, TextBlock.TextProperty, "Export");
        BindResource(exportText, TextBlock.ForegroundProperty, "TextPrimary");
        exportContent.Children.Add(exportText);
        exportContent.Children.Add(CreateDropDownArrow("TextPrimary"));
        CustomDropDown.Content = exportContent;
        tools.Children.Add(CustomDropDown);

        ExportButtons = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Background = Brushes.Transparent,
            Margin = new Thickness(10, 2, 0, 2)
        };
        Register(nameScope, ExportButtons, "ExportButtons");
        DockPanel.SetDock(ExportButtons, Dock.Left);
        tools.Children.Add(ExportButtons);

        var exportToGraph = CreateToolButton("Export the result To Dependency Graph", CreateIcon("IconExportToGraph"));
        exportToGraph.Click += ExportToGraph_Click;
        ExportButtons.Children.Add(exportToGraph);

        var exportToMatrix = CreateToolButton("Export the result To Dependency Matrix", CreateIcon("IconExportToMatrix"));
        exportToMatrix.Click += ExportToMatrix_Click;
        ExportButtons.Children.Add(exportToMatrix);

        var treemapIcon = CreateIcon("IconExportToTreemap", 14);
        treemapIcon.Margin = new Thickness(0, 1, 0, 0);
        var exportToTreemap = CreateToolButton("Highlight the result in code map", treemapIcon);
        exportToTreemap.Click += ExportToTreemap_Click;
        ExportButtons.Children.Add(exportToTreemap);

        MetricsCheck = CreateToggle(true, new Thickness(5, 0, 0, 0), "Show/Hide Metrics", "IconMetricsSettings");
        ((Image)((StackPanel)MetricsCheck.Content!).Children[0]).Margin = new Thickness(0, 1, 0, 0);
        Register(nameScope, MetricsCheck, "MetricsCheck");
        MetricsCheck.Click += Metrics_Click;
        tools.Children.Add(MetricsCheck);

        // Scope selection
        ScopeDropDown = new Button
        {
            IsVisible = false,
            Margin = new Thickness(10, 0, 0, 0),
            Height = 24,
            HorizontalAlignment = HorizontalAlignment.Center,
            Padding = new Thickness(0, 2, 0, 2),
            Flyout = new MenuFlyout()
        };
        Register(nameScope, ScopeDropDown, "ScopeDropDown");

        var scopeBorder = new Border
        {
            Height = 24,
            BorderThickness = new Thickness(1, 1, 1, 1),
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        BindResource(scopeBorder, Border.BorderBrushProperty, "LinkForeground");
        BindResource(scopeBorder, Border.BackgroundProperty, "CardBackground");
        ScopeDropDown.Content = scopeBorder;

        var scopeContent = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        scopeBorder.Child = scopeContent;

        var scopeIcon = CreateIcon("IconScopeFilter");
        scopeIcon.VerticalAlignment = VerticalAlignment.Center;
        scopeIcon.Margin = new Thickness(4, 0, 2, 0);
        scopeContent.Children.Add(scopeIcon);

        CurrentScope = new TextBlock
        {
            Width = 120,
            VerticalAlignment = VerticalAlignment.Center
        };
        Register(nameScope, CurrentScope, "CurrentScope");
        SetLocalized(CurrentScope, TextBlock.TextProperty, "Scope:Solution");
        BindResource(CurrentScope, TextBlock.ForegroundProperty, "TextPrimary");
        scopeContent.Children.Add(CurrentScope);

        scopeContent.Children.Add(CreateDropDownArrow("LinkForeground"));
        tools.Children.Add(ScopeDropDown);

        // Result area
        var resultGrid = new Grid();
        Grid.SetRow(resultGrid, 1);
        BindResource(resultGrid, Panel.BackgroundProperty, "CardBackground");
        mainGrid.Children.Add(resultGrid);

        var scrollViewer = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        resultGrid.Children.Add(scrollViewer);

        var scrollContent = new Grid();
        scrollViewer.Content = scrollContent;

        treeDataGrid = new TreeDataGrid
        {
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            BorderThickness = new Thickness(0, 0, 0, 0)
        };
        Register(nameScope, treeDataGrid, "treeDataGrid");
        BindResource(treeDataGrid, TemplatedControl.BackgroundProperty, "CardBackground");
        scrollContent.Children.Add(treeDataGrid);

        SpinnerBorder = new Border
        {
            IsVisible = false,
            CornerRadius = new CornerRadius(5)
        };
        BindResource(SpinnerBorder, Border.BackgroundProperty, "SpinnerOverlayBackground");
        Register(nameScope, SpinnerBorder, "SpinnerBorder");
        scrollContent.Children.Add(SpinnerBorder);

        var spinnerContent = new StackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        SpinnerBorder.Child = spinnerContent;

        Spinner = new LoadingIndicator
        {
            IsActive = false,
            Mode = LoadingIndicatorMode.Arcs,
            SpeedRatio = 1.2
        };
        Register(nameScope, Spinner, "Spinner");
        spinnerContent.Children.Add(Spinner);

        var loadingText = new TextBlock
        {
            Text = "Loading...",
            Margin = new Thickness(10),
            HorizontalAlignment = HorizontalAlignment.Center
        };
        BindResource(loadingText, TextBlock.ForegroundProperty, "TextPrimary");
        spinnerContent.Children.Add(loadingText);

        // Splitter
        splitter = new GridSplitter
        {
            Width = 3,
            Height = 80,
            ResizeDirection = GridResizeDirection.Columns,
            Background = Brushes.Transparent,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        Grid.SetColumn(splitter, 1);
        Register(nameScope, splitter, "splitter");
        splitter.IsVisible = true;
        var splitterStyle = new Style(x => x.OfType<GridSplitter>());
        splitterStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
            new FuncControlTemplate<GridSplitter>((_, _) => BuildSplitterTemplate())));
        splitter.Styles.Add(splitterStyle);
        DataGridContainer.Children.Add(splitter);

        // Property panel
        propertyGridContainer = new Border { BorderThickness = new Thickness(1, 0, 0, 0) };
        Register(nameScope, propertyGridContainer, "propertyGridContainer");
        Grid.SetColumn(propertyGridContainer, 2);
        BindResource(propertyGridContainer, Border.BorderBrushProperty, "BorderBrushDefault");
        BindResource(propertyGridContainer, Border.BackgroundProperty, "CardBackground");
        DataGridContainer.Children.Add(propertyGridContainer);

        propertyGrid = new PropertyGrid
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        Register(nameScope, propertyGrid, "propertyGrid");
        propertyGridContainer.Child = propertyGrid;

        NameScope.SetNameScope(this, nameScope);
        nameScope.Complete();
    }

    private static void Register(INameScope scope, StyledElement element, string name)
    {
        // The name is set on the element as well as registered, so lookups by scope and by Name
        // both find it.
        element.Name = name;
        scope.Register(name, element);
    }

    private static void BindResource(AvaloniaObject target, AvaloniaProperty property, string key)
    {
        // A dynamic resource binding follows theme changes at runtime; a missing key leaves the
        // property unset rather than throwing.
        target.Bind(property, new DynamicResourceExtension(key));
    }

    private static void SetLocalized(AvaloniaObject target, AvaloniaProperty property, string key)
    {
        // ProvideValue is called with no service provider, so the result may be a binding or a
        // plain value; a binding keeps the text following language changes, a plain value is
        // fixed.
        var value = new LocExtension(key).ProvideValue(null!);
        if (value is IBinding binding)
            target.Bind(property, binding);
        else
            target.SetValue(property, value);
    }

    private static Image CreateIcon(string key, double size = 16)
    {
        var image = new Image { Width = size, Height = size };
        BindResource(image, Image.SourceProperty, key);
        return image;
    }

    private static StackPanel CreateIconPanel(Image icon)
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Vertical,
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };
        panel.Children.Add(icon);
        return panel;
    }

    private static Button CreateToolButton(string tipKey, Image icon)
    {
        // Tool buttons and toggles share a 24 by 24 size so the toolbar row stays even.
        var button = new Button { Width = 24, Height = 24 };
        SetLocalized(button, ToolTip.TipProperty, tipKey);
        button.Content = CreateIconPanel(icon);
        return button;
    }

    private static ToggleButton CreateToggle(bool isChecked, Thickness margin, string tipKey, string iconKey)
    {
        var toggle = new ToggleButton
        {
            IsChecked = isChecked,
            Width = 24,
            Height = 24,
            Margin = margin
        };
        SetLocalized(toggle, ToolTip.TipProperty, tipKey);
        toggle.Content = CreateIconPanel(CreateIcon(iconKey));
        return toggle;
    }

    private static MenuItem CreateMenuItem(string headerKey, string iconKey, EventHandler<RoutedEventArgs> handler)
    {
        var item = new MenuItem();
        SetLocalized(item, MenuItem.HeaderProperty, headerKey);
        item.Click += handler;
        item.Icon = CreateIcon(iconKey);
        return item;
    }

    /// <summary>
    /// The look of the splitter before the metrics panel: a thin vertical bar in the
    /// GridSplitterBackground colour.
    /// </summary>
    private static Control BuildSplitterTemplate()
    {
        var grip = new Border
        {
            Width = 2,
            CornerRadius = new CornerRadius(3),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Stretch
        };
        grip.Bind(Border.BackgroundProperty, new DynamicResourceExtension("GridSplitterBackground"));
        return grip;
    }

    private static Path CreateDropDownArrow(string fillKey)
    {
        // Path draws a downward triangle inside an 8 by 4 box, matching Width and Height.
        var arrow = new Path
        {
            Data = Geometry.Parse("M 0 0 L 4 4 L 8 0 Z"),
            Width = 8,
            Height = 4
        };
        BindResource(arrow, Shape.FillProperty, fillKey);
        arrow.VerticalAlignment = VerticalAlignment.Center;
        arrow.Margin = new Thickness(2, 0, 2, 0);
        return arrow;
    }
}
