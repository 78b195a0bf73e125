/*
 * A resizable dashboard widget with a coloured header, a configuration panel and a content area.
 * During configuration the user picks a query, rule or gate from a SettingTree, a chart from the
 * trend charts tree, or a code element from the code base tree; handlers store the choice in
 * currentQuery or currentCodelement. OnSaveClick checks the choice, writes it into the
 * WidgetConfig and builds or refreshes the single content control for the widget's kind. A saved
 * widget replays OnSaveClick from its constructor with itself as sender, so loading does not save
 * the project. The pointer handlers share _isResizing and _lastPointerPosition to resize from the
 * right and bottom edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Settings;
using WidgetConfig = GalveNo.GUI.Settings.WidgetConfig;
using WidgetKind = GalveNo.GUI.Settings.WidgetKind;
using GalveNo.Helpers;
using static GalveNo.API.CodeModel.KindOfElement;

namespace GalveNo.GUI.Extensions;

public partial class WidgetContainer : UserControl
{
    /// <summary>
    /// Settings of this widget, changed in place by OnSaveClick (title, header colour,
    /// SpecificConfig) and read back for the widget's size on save and cancel.
    /// </summary>
    private WidgetConfig m_widgetConfig;
    /// <summary>
    /// Set by a press within 10 pixels of the right or bottom edge, read on every move, and cleared
    /// on release.
    /// </summary>
    public bool _isResizing = false;
    /// <summary>
    /// True while the configuration panel is shown; ShowConfig sets it, and a save that passes its
    /// checks or a cancel clears it.
    /// </summary>
    public bool _isConfigMode = false;
    private Point _lastPointerPosition;
    /// <summary>
    /// Code element chosen for Graph and Summary widgets, from the code base tree or from the saved
    /// name resolved in the constructor; OnSaveClick refuses those kinds while it is null.
    /// </summary>
    private NodeBaseProxy currentCodelement = null;
    /// <summary>
    /// While true, Cancel removes the whole widget; a save that passes its checks sets it to false.
    /// </summary>
    private bool m_IsNewwidget = false;
    private PageCreator m_PageCreator;
    private MainView m_MainWindow;
    /// <summary>
    /// Name of the chosen query, gate, chart or metric; OnSaveClick copies it into SpecificConfig
    /// for every kind except Graph and Summary.
    /// </summary>
    private string currentQuery = null;
    private string? currentCodeElement = null;
    public WidgetConfig WidgetConfig
    {
        get { return m_widgetConfig; }
        set { m_widgetConfig = value; }
    }

    /// <summary>
    /// A widget of a page; a new one (isNewWidget) is removed again when its first configuration
    /// is cancelled.
    /// </summary>
    public WidgetContainer(WidgetConfig widgetConfig, PageCreator pageCreator, MainView mainView, bool isNewWidget)
    {
        InitializeComponent();
        m_widgetConfig = widgetConfig;
        m_PageCreator = pageCreator;
        m_MainWindow = mainView;
        m_IsNewwidget = isNewWidget;
        HeaderTitle.Text = widgetConfig.Title;
        // Selects the header colour's entry so the combo box shows the saved colour when the panel
        // opens.
        ColorComboBox.SelectedIndex = GetColorIndex(widgetConfig.HeaderColor);
        // A chart widget picks its chart in the trend charts tree of its form.
        if (widgetConfig.Kind == WidgetKind.Chart)
        {
            ChartsContainer.IsVisible = true;
            // Tunnel routing runs the handler on the way down, before the tree items see and may
            // handle the press.
            ChartsTreeView.AddHandler(PointerPressedEvent, TreeView_PointerPressed, RoutingStrategies.Tunnel);
            InitCharts();
        }
        // Query, rule and gate widgets pick their query in the project's tree of that kind.
        if (widgetConfig.Kind == WidgetKind.Query || widgetConfig.Kind == WidgetKind.Rule || widgetConfig.Kind == WidgetKind.Gate)
        {
            var queriesTree = new SettingTree();
            queriesTree.InitMainView(mainView);
            // Rule widgets list rules, Gate widgets list quality gates, and Query widgets list
            // plain queries.
            queriesTree.PopulateSettings(mainView.ConfigSettings, widgetConfig.Kind == WidgetKind.Rule ? GalveNo.GUI.Settings.QueryType.Rule
                : widgetConfig.Kind == WidgetKind.Gate ? GalveNo.GUI.Settings.QueryType.QualityGate : GalveNo.GUI.Settings.QueryType.Query);
            queriesTree.QueryClicked += OnQueryClicked;
            QueriesContainer.Child = queriesTree;
            QueriesContainer.IsVisible = true;
            // The code element picker is only meant for Graph and Summary widgets, so it is hidden
            // here.
            CodeNameContainer.IsVisible = false;
        }
        if (!isNewWidget)
        {
            // A saved widget shows its content again, built as its Save built it (without saving).
            // Its header colour is set again once shown: the theme's header brush, resolved when
            // the widget joins the page, replaced the colour set here.
            TitleTextBox.Text = widgetConfig.Title;
            WidgetHeader.AttachedToVisualTree += (_, _) => WidgetHeader.Background = new SolidColorBrush(Color.Parse(m_widgetConfig.HeaderColor));
            // Seeds the saved name so the replayed save below finds the same query, gate, chart or
            // metric again.
            currentQuery = widgetConfig.SpecificConfig;
            if (widgetConfig.Kind == WidgetKind.Graph || widgetConfig.Kind == WidgetKind.Summary)
                SetCodeElement(widgetConfig.SpecificConfig, node => { currentCodelement = node; OnSaveClick(this, null); });
            else
                OnSaveClick(this, null);
        }
    }

    /// <summary>
    /// Root "Charts" node; it carries no Chart in its Tag, so a click on it selects nothing.
    /// </summary>
    private TreeViewItem CreateChartsItem()
    {
        var chartsItem = TreeViewHelper.CreateTreeViewItem(Localization.Loc("Charts"), $"avares://XDepend.GUI/Assets/charts.png",
        true, false);
        return chartsItem;
    }
    /// <summary>
    /// Adds one child per configured trend chart under the expanded root. The Chart object is kept
    /// in the child's Tag, which is how TreeView_PointerPressed tells a chart item from the root.
    /// </summary>
    public void InitCharts()
    {
        var chartsItem = CreateChartsItem();
        chartsItem.IsExpanded = true;

        foreach (Chart chart in m_MainWindow.ConfigSettings.TrendMetrics.Charts)
        {
            var chartItem = TreeViewHelper.CreateTreeViewItem(chart.Name, $"avares://XDepend.GUI/Assets/charts.png", 
            true, false);
            chartItem.ContextMenu = new ContextMenu();
            chartItem.Tag = chart;
            chartsItem.Items.Add(chartItem);
        }

        ChartsTreeView.Items.Add(chartsItem);
    }

    /// <summary>
    /// Handles a left press anywhere in the charts tree. It walks up the Parent chain from the
    /// pressed control, such as the item's text or icon, to the enclosing TreeViewItem. It only
    /// changes the choice when that item holds a Chart.
    /// </summary>
    private void TreeView_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var point = e.GetCurrentPoint(sender as Control);
        if (point.Properties.IsLeftButtonPressed)
        {
            var source = e.Source as Control;
            while (source != null && source is not TreeViewItem)
            {
                source = source.Parent as Control;
            }

            if (source is TreeViewItem treeViewItem)
            {
                Chart? chart;
                if (((chart = (treeViewItem.Tag as Chart)) != null))
                {
                    // The chart name, not its localized form, is stored because OnSaveClick looks
                    // it up with GetChart.
                    currentQuery = chart.Name;
                    // The label gets a "Selected Chart:" prefix, but that text is not what
                    // identifies the chart: the Chart branch of OnSaveClick overwrites
                    // SpecificConfig with currentQuery.
                    QueryNameText.Text = "Selected Chart:" + chart.Name;
                    TitleTextBox.Text = Localization.Loc(chart.Name);
                }
            }
        }
    }
    
    /// <summary>
    /// Shows the selected code element as an icon-and-name link and records it as the choice. Graph
    /// and Summary widgets also get a suggested title with the element name shortened by
    /// StringHelper.ReduceString to a 25 limit. Items whose Tag is not a NodeBaseProxy leave
    /// everything unchanged.
    /// </summary>
    private void CodeBaseTreeView_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        var item = CodeContainer.CodeBaseTreeView.SelectedItem as TreeViewItem;

        var codeBase = CCApplication.GetInstance();
        object? tag = item?.Tag;
        NodeBaseProxy? codeEntity = tag as NodeBaseProxy;

        if (codeEntity != null)
        {
            SetCodeElementFromTreeView(codeEntity);
            currentCodelement = codeEntity;
            if (m_widgetConfig.Kind == WidgetKind.Graph)
            {
                TitleTextBox.Text = Localization.Loc("Call graph of:") + StringHelper.ReduceString(codeEntity.Name, 25);
            }
            else if (m_widgetConfig.Kind == WidgetKind.Summary)
            {
                TitleTextBox.Text = Localization.Loc("Summary of:") + StringHelper.ReduceString(codeEntity.Name, 25); ;
            }
        }
    }

    /// <summary>
    /// Returns a single inline: an InlineUIContainer around a horizontal panel holding the
    /// element's 16x16 kind icon and its name. Both pickers use it to fill CodeText.
    /// </summary>
    protected List<Inline> GetCodeEntityLink(NodeBaseProxy codeEntity)
    {
        var inlines = new List<Inline>();

        StackPanel panel = new StackPanel() { Orientation = Avalonia.Layout.Orientation.Horizontal };
        Avalonia.Controls.Image img = new()
        {
            Source = BitmapManager.GetBitmap(codeEntity.KindOfNode),
            Width = 16,
            Height = 16,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 1, 5, 0)
        };
        panel.Children.Add(img);
        var textBlock = new TextBlock();
        textBlock.VerticalAlignment = VerticalAlignment.Center;
        textBlock.Text = codeEntity.Name;
        panel.Children.Add(textBlock);

        InlineUIContainer decoratedHyperlink = new InlineUIContainer
        {
            Child = panel
        };

        inlines.Add(decoratedHyperlink);
        return inlines;
    }

    /// <summary>
    /// Clears both Text and Inlines before adding the link, so only the new element shows. A null
    /// element just leaves the text empty.
    /// </summary>
    private void SetCodeElementFromTreeView(NodeBaseProxy codeEntity)
    {
        CodeText.Text = "";
        if (codeEntity != null)
        {
            List<Inline> inlines = GetCodeEntityLink(codeEntity);
            CodeText.Text = "";
            CodeText.Inlines.Clear();
            foreach (var inline in inlines)
            {
                CodeText.Inlines.Add(inline);
            }
        }
    }

    /// <summary>
    /// Asks the platform proxy to resolve a saved element name to a node. When one is found its
    /// link is shown, and the action is then called either way, with null when nothing was found.
    /// </summary>
    private void SetCodeElement(string codeElement, Action<NodeBaseProxy> action)
    {
        var codeBase = CCApplication.GetInstance();
        CCApplication.GetInstance().PlatformProxy.GetCodeElementId(codeElement, codeEntity =>
        {
            if (codeEntity != null)
            {
                List<Inline> inlines = GetCodeEntityLink(codeEntity);
                CodeText.Text = "";
                CodeText.Inlines.Clear();
                foreach (var inline in inlines)
                {
                    CodeText.Inlines.Add(inline);
                }
            }
            action?.Invoke(codeEntity);
        });
    }

    /// <summary>
    /// Maps the four known header colours to combo box positions 0 to 3; any other colour, for
    /// example "#FFFFFF", falls back to 0, the same as "#72A0C1".
    /// </summary>
    private int GetColorIndex(string color)
    {
        if (m_widgetConfig.HeaderColor == "#72A0C1") return 0;
        else if (m_widgetConfig.HeaderColor == "#20C997") return 1;
        else if (m_widgetConfig.HeaderColor == "#339AF0") return 2;
        else if (m_widgetConfig.HeaderColor == "#94D82D") return 3;
        else return 0;
    }
    /// <summary>
    /// Starts a resize when the press lands within 10 pixels of the right or bottom edge: on a 300
    /// wide widget, X of 290 or more counts. Marking the event handled keeps the press from going
    /// further.
    /// </summary>
    private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var position=e.GetPosition(this);
        int borderThickness = 10;
        if (position.X>=this.Bounds.Width-borderThickness || position.Y>=this.Bounds.Height-borderThickness)
        {
            _isResizing = true;
            _lastPointerPosition = e.GetPosition(this);
            e.Handled = true; 
        }
    }

    /// <summary>
    /// Sets the cursor for the zone under the pointer; the corner is tested first because it also
    /// satisfies both single-edge tests.
    /// </summary>
    private void OnPointerMoved(object? sender, PointerEventArgs e)
    {
        var position = e.GetPosition(this);
        int borderThickness=10;
        if (position.X >= this.Bounds.Width - borderThickness && position.Y >= this.Bounds.Height - borderThickness)
        {
            this.Cursor = new Cursor(StandardCursorType.BottomRightCorner);
        }
        else if (position.X >= this.Bounds.Width - borderThickness)
        {
            this.Cursor = new Cursor(StandardCursorType.RightSide);
        }
        else if (position.Y >= this.Bounds.Height - borderThickness)
        {
            this.Cursor = new Cursor(StandardCursorType.BottomSide);
        }
        else
        {
            this.Cursor = Cursor.Default;
        }

        if (_isResizing)
        {
            // Calcul de la nouvelle taille
            var currentPosition = e.GetPosition(this);
            var deltaX = currentPosition.X - _lastPointerPosition.X;
            var deltaY = currentPosition.Y - _lastPointerPosition.Y;

            // Both sizes follow the pointer delta even when only one edge was grabbed. For
            // example, a move from (295, 100) to (305, 104) on a 300x200 widget gives 310x204.
            // Neither side goes below 50.
            this.Width = Math.Max(50, this.Bounds.Width + deltaX); // Valeur minimale
            this.Height = Math.Max(50, this.Bounds.Height + deltaY); // Valeur minimale

            // Measuring the next delta from this point stops the movement from being counted
            // twice.
            _lastPointerPosition = currentPosition;
        }
    }
    private void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        _isResizing = false;
    }

    /// <summary>
    /// The configuration panel gets a fixed 650x500 size; Save and Cancel put back the size from
    /// WidgetConfig.
    /// </summary>
    public void ShowConfig(object sender, RoutedEventArgs e)
    {
        _isConfigMode = true;
        contentArea.IsVisible = false;
        ConfigWidget.IsVisible = true;
        this.Width = 650;
        this.Height = 500;
    }

    /// <summary>
    /// The page creator owns the widget list and takes this widget off the page.
    /// </summary>
    async private void RemoveWidget(object sender, RoutedEventArgs e)
    {
        m_PageCreator.RemoveWidget(this);
    }

    /// <summary>
    /// A widget never saved has no content to go back to, so cancelling removes it. A saved one
    /// shows its content again at its stored size.
    /// </summary>
    private void OnCancelClick(object sender, RoutedEventArgs e)
    {
        if (m_IsNewwidget)
        {
            RemoveWidget(sender, e);
        }
        else
        {
            contentArea.IsVisible = true;
            ConfigWidget.IsVisible = false;
            this.Width = m_widgetConfig.Width;
            this.Height = m_widgetConfig.Height;
            _isConfigMode = false;
        }
    }

    /// <summary>
    /// Maps a kind to a one-letter code. Exact values are tested before the AnyNamespace and
    /// AnyClass masks, so a value with both namespace and class bits gives "N". Every kind not
    /// caught by the first four tests gives "M", for example Member.
    /// </summary>
    private string GetKind(KindOfElement kind)
    {
        if (kind == KindOfElement.Project) return "P";
        if (kind == KindOfElement.Namespace || (kind & KindOfElement.AnyNamespace) != 0) return "N";
        if (kind == KindOfElement.Class || (kind & KindOfElement.AnyClass) != 0) return "C";
        if (kind == KindOfElement.CodeType) return "T";
        if (kind == ((KindOfElement)(KindOfElement.Project | KindOfElement.Namespace | KindOfElement.Class |KindOfElement.BaseClasses | KindOfElement.Struct | KindOfElement.Interface | KindOfElement.Enum
                | KindOfElement.ValueType | KindOfElement.Delegate | KindOfElement.Member))) return "M";
        return "M";
    }

    /// <summary>
    /// Checks the title, then the query, then the code element, in that order. The first failure
    /// shows its localized message and returns with the configuration panel still open and nothing
    /// changed.
    /// </summary>
    private void OnSaveClick(object sender, RoutedEventArgs e)
    {
        ErrorText.IsVisible = false;
        if (String.IsNullOrEmpty(TitleTextBox.Text))
        {
            ErrorText.Text=Localization.Loc("The title must be assigned");
            ErrorText.IsVisible = true;
            return;
        }
        // The Query, Rule and Gate kinds require a query. Metric and Chart can be saved with
        // currentQuery still null.
        if (string.IsNullOrEmpty(currentQuery) && (m_widgetConfig.Kind == WidgetKind.Query || m_widgetConfig.Kind == WidgetKind.Rule || m_widgetConfig.Kind == WidgetKind.Gate))
        {
            ErrorText.Text = Localization.Loc("A query must be chosen");
            ErrorText.IsVisible = true;
            return;
        }
        if (currentCodelement == null && (m_widgetConfig.Kind == WidgetKind.Graph || m_widgetConfig.Kind == WidgetKind.Summary))
        {
            ErrorText.Text = Localization.Loc("A code element must be chosen");
            ErrorText.IsVisible = true;
            return;
        }

        // From here on the widget counts as saved, so a later Cancel only closes the panel.
        m_IsNewwidget = false;
        contentArea.IsVisible = true;
        ConfigWidget.IsVisible = false;
        m_widgetConfig.Title = TitleTextBox.Text;
        // The selected value's text is stored as the header colour and parsed as a colour a few
        // lines below.
        m_widgetConfig.HeaderColor = ColorComboBox.SelectedValue.ToString();
        // This value is provisional: the kind branches below replace SpecificConfig, the Graph and
        // Summary ones inside their callbacks.
        if (QueryNameText.Text != "") m_widgetConfig.SpecificConfig = QueryNameText.Text;
        
        HeaderTitle.Text = Localization.Loc(TitleTextBox.Text);
        this.Width = m_widgetConfig.Width;
        this.Height = m_widgetConfig.Height;
        WidgetHeader.Background = new SolidColorBrush(Color.Parse(m_widgetConfig.HeaderColor));

        // Each kind keeps exactly one control in contentArea. The first save creates it, and later
        // saves cast the first child back to that control and refresh it.
        if (m_widgetConfig.Kind == WidgetKind.Graph)
        {
            var codeBase = CCApplication.GetInstance();
            CCApplication.GetInstance().PlatformProxy.GetExtendedNodeBase(currentCodelement.Id, ExtendedNode =>
            {
                // The full name with scope is what the constructor later passes to SetCodeElement
                // to find the element again.
                m_widgetConfig.SpecificConfig = ControlsHelper.GetFullNameWithScope(currentCodelement, ExtendedNode);
                if (contentArea.Children.Count > 0)
                {
                    CallGraph graph = (CallGraph)contentArea.Children.First();
                    graph.UpdateGraphFromNodes(new List<Int32> { currentCodelement.Id }, currentCodelement.Id, false, 0);
                }
                else
                {
                    CallGraph graph = new CallGraph(m_MainWindow);
                    Dispatcher.UIThread.Invoke(() =>
                    {
                    }, Avalonia.Threading.DispatcherPriority.Render);
                    graph.InitGraph();
                    graph.VerticalAlignment = VerticalAlignment.Stretch;
                    graph.HorizontalAlignment = HorizontalAlignment.Stretch;
                    contentArea.Children.Add(graph);
                    graph.UpdateGraphFromNodes(new List<Int32> { currentCodelement.Id }, currentCodelement.Id, false, 0);
                }
            });
        }
        else if (m_widgetConfig.Kind == WidgetKind.Summary)
        {
            var codeBase = CCApplication.GetInstance();
            CCApplication.GetInstance().PlatformProxy.GetExtendedNodeBase(currentCodelement.Id, ExtendedNode =>
            {
                // Stores the same full name with scope as the Graph branch, so a reload resolves
                // the element the same way.
                m_widgetConfig.SpecificConfig = ControlsHelper.GetFullNameWithScope(currentCodelement, ExtendedNode);
                if (contentArea.Children.Count > 0)
                {
                    Synthesis synthesis = (Synthesis)contentArea.Children.First();
                    synthesis.InitSynthesis(currentCodelement.Id);
                }
                else
                {
                    Synthesis synthesis = new Synthesis();
                    synthesis.VerticalAlignment = VerticalAlignment.Stretch;
                    synthesis.HorizontalAlignment = HorizontalAlignment.Stretch;
                    contentArea.Children.Add(synthesis);
                    synthesis.InitSynthesis(currentCodelement.Id);
                }
            });
        }
        else if (m_widgetConfig.Kind == WidgetKind.Query || m_widgetConfig.Kind == WidgetKind.Rule)
        {
            m_widgetConfig.SpecificConfig = currentQuery;
            if (contentArea.Children.Count > 0)
            {
                QueryDataGrid dg = (QueryDataGrid)contentArea.Children.First();
                // An unknown query name leaves the grid in place but without data.
                Query query= m_MainWindow.ConfigSettings.GetQueryByName(m_widgetConfig.SpecificConfig);
                if (query!=null) dg.UpdateWithQuery(query.QueryString);
            }
            else
            {
                QueryDataGrid dg = new QueryDataGrid(m_MainWindow, true);
                Query query = m_MainWindow.ConfigSettings.GetQueryByName(m_widgetConfig.SpecificConfig);
                if (query != null) dg.UpdateWithQuery(query.QueryString);
                contentArea.Children.Add(dg);
            }
        }
        else if (m_widgetConfig.Kind == WidgetKind.Gate)
        {
            m_widgetConfig.SpecificConfig = currentQuery;
            if (contentArea.Children.Count > 0)
            {
                Components.Gate gate = (Components.Gate)contentArea.Children.First();
                // The gate found by name is passed to Init as is; the lookup's result for an
                // unknown name is not checked here.
                gate.Init(m_MainWindow.ConfigSettings.GetGateByName(m_widgetConfig.SpecificConfig), "");
            }
            else
            {
                Components.Gate gate = new Components.Gate(m_MainWindow, m_MainWindow.ConfigSettings.GetGateByName(m_widgetConfig.SpecificConfig), "");
                contentArea.Children.Add(gate);
            }
        }
        else if (m_widgetConfig.Kind == WidgetKind.Metric)
        {
            // For Metric, currentQuery only comes from the saved SpecificConfig in the
            // constructor, so a new Metric widget is saved with null and shown without a metric.
            m_widgetConfig.SpecificConfig = currentQuery;
            if (contentArea.Children.Count > 0)
            {
                Components.Metric metricWidget = (Components.Metric)contentArea.Children.First();
                if (m_widgetConfig.SpecificConfig!=null)
                   metricWidget.InitWithMetric(m_widgetConfig.SpecificConfig);
            }
            else
            {
                Components.Metric metricWidget = new Components.Metric();
                metricWidget.VerticalAlignment = VerticalAlignment.Stretch;
                metricWidget.HorizontalAlignment = HorizontalAlignment.Stretch;
                if (m_widgetConfig.SpecificConfig != null)
                {
                    metricWidget.InitWithMetric(m_widgetConfig.SpecificConfig);
                }
                contentArea.Children.Add(metricWidget);
                // The stored size is applied again once the new metric control has been added.
                this.Width = m_widgetConfig.Width;
                this.Height = m_widgetConfig.Height;
            }
        }
        else if (m_widgetConfig.Kind == WidgetKind.Chart)
        {
            m_widgetConfig.SpecificConfig = currentQuery;
            if (contentArea.Children.Count > 0)
            {
                ChartComponent chartContainer = (ChartComponent)contentArea.Children.First();
                // An unknown chart name leaves the chart control unchanged.
                Chart chart = m_MainWindow.ConfigSettings.GetChart(m_widgetConfig.SpecificConfig);
                if (chart != null) chartContainer.UpdateChart(chart);
            }
            else
            {
                ChartComponent chartContainer = new ChartComponent();
                Chart chart = m_MainWindow.ConfigSettings.GetChart(m_widgetConfig.SpecificConfig);
                if (chart!=null) chartContainer.UpdateChart(chart);
                contentArea.Children.Add(chartContainer);
            }
        }
        // The constructor passes the widget itself as sender to rebuild saved content without
        // writing the project; button clicks save it.
        if (sender != this) m_MainWindow.SaveProject(true);
        _isConfigMode = false;
    }

    /// <summary>
    /// Stores the raw query name for lookups by name, while the label and suggested title show the
    /// localized name.
    /// </summary>
    private void OnQueryClicked(object sender, QueryClickedEventArgs args)
    {
        Query query = args.Query;
        currentQuery = query.Name;
        QueryNameText.Text = Localization.Loc(query.Name);
        TitleTextBox.Text = Localization.Loc(query.Name);
    }

    /// <summary>
    /// Same as OnQueryClicked, except the label shows the raw query name.
    /// </summary>
    private void OnQueryClickedUnlocalized(object sender, QueryClickedEventArgs args)
    {
        Query query = args.Query;
        currentQuery = query.Name;
        QueryNameText.Text = query.Name;
        TitleTextBox.Text = Localization.Loc(query.Name);
    }
}
