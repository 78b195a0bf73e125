/*
 * Shows a code-insight panel: a tree of code elements beside a row of tabs, where each tab shows
 * one view of the selected element (summary, source, code map, call graph, issues, dependencies,
 * cohesion, maintainability). ActivateTab styles the tab strip from the current theme, shows the
 * matching content and calls PopulateSelectedtab. That call fills only the visible view, creating
 * its child control on first use. Each view has an m_Is...Initialized flag, set after it is
 * filled, so showing a tab again does not reload it while the flag stays true. Back and forward
 * navigation keep element ids on two stacks and reselect them through the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using Avalonia.Controls;
using Avalonia.Controls.Platform;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Avalonia.VisualTree;
using LiveChartsCore;
using LiveChartsCore.Measure;
using LiveChartsCore.SkiaSharpView.Avalonia;
using Newtonsoft.Json.Linq;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.Helpers;
using Avalonia;
using Avalonia.Styling;

namespace GalveNo.GUI.Components;

/// <summary>
/// Interaction logic for CodeInsight.axaml
/// </summary>
public partial class CodeInsight : UserControl
{



    #region Private Members

    private bool isInitialized = false;
    /// <summary>
    /// Element ids that NavigateBack pops from. NavigateForward pushes the current id here before
    /// moving.
    /// </summary>
    private Stack<int> _backStack = new Stack<int>();
    private Stack<int> _forwardStack = new Stack<int>();
    /// <summary>
    /// Set to false by both navigation methods just before they select an element in the tree.
    /// </summary>
    private bool addToStack = false;
    /// <summary>
    /// Id of the element shown now. The navigation methods push it onto the opposite stack before
    /// moving.
    /// </summary>
    private int currentID = 0;
    /// <summary>
    /// Maps each tab header Border to the control it reveals. ActivateTab uses the keys to restyle
    /// every header and the values to hide every content. A tab that is missing here gets no
    /// styling and shows nothing.
    /// </summary>
    readonly Dictionary<Border, Control> _tabMap;
    /// <summary>
    /// One flag per view, set once that view has been filled for the current element. While a flag
    /// is true, its Populate method does nothing.
    /// </summary>
    private bool m_IsMaintainabilityInitialized = false;
    private bool m_IsDependenciesInitialized = false;
    private bool m_IsCohesionInitialized = false;
    private bool m_IsIssuesInitialized = false;
    private bool m_IsSourceInitialized = false;
    private bool m_IsCallGraphInitialized = false;
    private bool m_IsCodeMapInitialized = false;
    private bool m_IsSyntheseInitialized = false;
    private MainView m_MainView = null!;
    /// <summary>
    /// The element the views are filled for. It starts as a placeholder with Id -1, so the views
    /// can run before a real element is chosen.
    /// </summary>
    private GalveNo.API.CodeModel.NodeBaseProxy currentCodeEntity = null;
    /// <summary>
    /// Metrics for currentCodeEntity. It is null until filled. PopulateSynthesis checks for null,
    /// but PopulateIssuesSummary and the maintainability graphs use it as given.
    /// </summary>
    private CodeInsightData currentInsightData = null;
    private CodeSummary m_projectDescriptions = null;
    private DependenciesSummary m_dependenciesSummary = null;
    private SourceBrowser m_SourceFileBrowser = null;
    private TreemapView treemapView = null;
    private IssuesSummary m_IssuesSummary = null;
    private CohesionControl m_CohesionControl = null;
    private CartesianChart maintainabilityChart = null!;
    public Border DebtSection;
    public Border CoverageSection;
    public Border ImplementationSection;
    public Border DesignSection;
    public Border DiffSection;
    private Synthesis _synthesisControl = null;
    private CallGraph _callGraphControl = null;
    #endregion
    
    public CodeInsight(MainView mainView)
    {
        InitializeComponent();
        Translate();
        this.m_MainView = mainView;
        this.m_projectDescriptions = new CodeSummary(this);
        // handledEventsToo is true so right-clicks still reach CodeBaseTreeView_PointerPressed
        // after a TreeViewItem has marked the event handled.
        CodeTreeView.CodeBaseTreeView.SelectionChanged += CodeBaseTreeView_SelectionChanged;
        CodeTreeView.CodeBaseTreeView.AddHandler(PointerPressedEvent, CodeBaseTreeView_PointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);

        _tabMap = new()
        {
            { SyntheseTab , SummaryContent },
            { InsightTab  , InsightContent },
            { SourceTab   , SourceContainer },
            { CodemapTab  , CodemapContainer },
            { CallGraphTab   , CallGraphContainer },
            { IssuesTab , IssuesContainer },
            { DependenciesTab    , DependenciesContainer },
            { CohesionTab , CohesionContainer },
            { MaintainabilityTab , MaintainabilityPanel },
        };
        
        
        // Placeholder solution node. Id -1 is the value PopulateMaintainability checks to draw the
        // solution-level graph.
        currentCodeEntity = new GalveNo.API.CodeModel.NodeBaseProxy();
        currentCodeEntity.Id = -1;
        currentCodeEntity.Name = "Solution";
        currentCodeEntity.KindOfNode = KindOfElement.KSolution;

        // The callback picks the starting tab: the Insight tab when the project is a C project,
        // otherwise the Summary tab.
        Init(() =>
        {
            if(CCApplication.GetInstance().IsCProject)
                ActivateTab(InsightTab);
            else
                ActivateTab(SyntheseTab);
        });
    }

    /// <summary>
    /// Finds the TreeViewItem under the pointer and reads the node proxy from its Tag. For a
    /// right-click it opens the shared context menu for that node at the click point. A click that
    /// misses any item, or lands on an item without a proxy, is ignored.
    /// </summary>
    private void CodeBaseTreeView_PointerPressed(object sender, PointerPressedEventArgs e)
    {
        var hit = this.InputHitTest(e.GetPosition(this));
        if (hit is not Control hitControl) return;

        var treeItem = hitControl.FindAncestorOfType<TreeViewItem>();
        if (treeItem?.Tag is not NodeBaseProxy proxy) return;
        
        if (proxy is NodeBaseProxy codeBase)
        {
            // Right click handling
            if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
            {
                GlobalMenus.ShowFor(this, codeBase, e.GetCurrentPoint(this).Position, false);
                // Stops the item's own handling, so its default right-click behavior does not run
                // after the menu opens.
                e.Handled  = true; // Prevent TreeViewItem from handling it
                return;
            }
        }
    }

    /// <summary>
    /// Sets the tab captions and section captions from localized strings. It can be called again to
    /// refresh the text after a language change.
    /// </summary>
    public void Translate()
    {
        this.SummaryLabel.Text = Localization.Loc("Summary");
        this.InsightLabel.Text = Localization.Loc("Insight");
        this.SourceLabel.Text= Localization.Loc("Source");
        this.CodeMapLabel.Text = Localization.Loc("Code Map");
        this.CallLabel.Text = Localization.Loc("Call Graph");
        this.IssuesLabel.Text = Localization.Loc("Issues");
        this.DependenciesLabel.Text= Localization.Loc("Dependencies");
        this.CohesionLabel.Text = Localization.Loc("Cohesion");
        this.MaintainabilityLabel.Text= Localization.Loc("Maintainability");
        this.DebtLabel.Text = Localization.Loc("Debt and Issues");
        this.ImplLabel.Text = Localization.Loc("Code Implementation");
        this.DesignLabel.Text = Localization.Loc("Code Design");
        this.DiffLabel.Text = Localization.Loc("Baseline Diff");
        this.CoverageLabel.Text = Localization.Loc("Coverage");
        
    }

    /// <summary>
    /// The first call initializes the tree and passes the action to it. When there is no action,
    /// the first project is selected instead. Later calls only reactivate the current tab, which
    /// refills any view whose flag was reset, and then run the action directly.
    /// </summary>
    public void Init(Action action)
    {
        if(!this.isInitialized) // To avoid double init when initialized at the navigator resolution
        {
            CodeTreeView.Init(m_MainView, false, action);
            if(action == null)
                CodeTreeView.SelectFirstProject();
            isInitialized = true;
        }
        else
        {
            if (this.CurrentTab != null)
                this.ActivateTab(CurrentTab);
            action?.Invoke();
        }
    }

    private void OnTabClicked(object sender, PointerPressedEventArgs e)
    {
        if (sender is not Border clickedTab) return;
        ActivateTab(clickedTab);
        
    }
    
    private Border CurrentTab;
    /// <summary>
    /// Colors every header as unselected, then marks activeTab. Dark mode uses fixed brushes; light
    /// mode uses the ColorsManager brushes. It then hides every content control, shows the one
    /// mapped to activeTab and populates it. A Border that is not in _tabMap leaves all content
    /// hidden.
    /// </summary>
    private void ActivateTab(Border activeTab)
    {
        var isDarkMode = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;
            
        CurrentTab = activeTab;
        if (isDarkMode)
        {
            var selectedTabBrush = new SolidColorBrush(Color.Parse("#3A3A6A"), 1);
            var notSelectedTabBrush = new SolidColorBrush(Color.Parse("#3E3E42"), 1);

            var selectedTabOrange = new SolidColorBrush(Color.Parse("#6A4E2A"), 1);
            var orangeSolidColorBrush = new SolidColorBrush(Color.Parse("#FFA500"), 1);

            foreach (var tab in _tabMap.Keys)
            {
                tab.Background = selectedTabBrush;
                tab.BorderBrush = notSelectedTabBrush;
            }
            activeTab.Background = selectedTabOrange;
            activeTab.BorderBrush = orangeSolidColorBrush;
            // The dark-mode branch forces a redraw and remeasure of the active header after its
            // brushes change. The light branch does not do this.
            activeTab.InvalidateVisual();
            activeTab.InvalidateMeasure();
        }

        else
        {
            foreach (var tab in _tabMap.Keys)
            {
                tab.Background = ColorsManager.Purple;
                tab.BorderBrush = ColorsManager.PurpleBorder;
            }
            activeTab.Background = ColorsManager.SelectedTab;
            activeTab.BorderBrush = Brushes.Orange;
        }
        
        foreach (var content in _tabMap.Values) content.IsVisible = false;
        if (_tabMap.TryGetValue(activeTab, out var visible)) visible.IsVisible = true;
        
        PopulateSelectedtab();
    }
    
    /// <summary>
    /// Creates the issues view on first use. It then passes the element and three flags: whether
    /// there are any issues, any new issues and any fixed issues. For example, NbIssues 5,
    /// NewIssues 0 and FixedIssues 2 give true, false, true.
    /// </summary>
    private void PopulateIssuesSummary()
    {
        if (!this.m_IsIssuesInitialized)
        {
            if (m_IssuesSummary == null)
            {
                m_IssuesSummary = new IssuesSummary(m_MainView);
                m_IssuesSummary.VerticalAlignment = VerticalAlignment.Top;
                m_IssuesSummary.HorizontalAlignment= HorizontalAlignment.Left;

                IssuesContainer.Child = m_IssuesSummary;
            }
            m_IssuesSummary.PopulateIssues(this.currentCodeEntity,this.currentInsightData.NbIssues > 0,this.currentInsightData.NewIssues > 0,this.currentInsightData.FixedIssues>0);
            m_IsIssuesInitialized = true;
        }
    }
    
    private void PopulateCohesion()
    {
        if (!m_IsCohesionInitialized)
        {
            if (m_CohesionControl == null)
            {
                m_CohesionControl = new CohesionControl();
                m_CohesionControl.VerticalAlignment = VerticalAlignment.Top;
                m_CohesionControl.HorizontalAlignment = HorizontalAlignment.Left;
                CohesionContainer.Child = m_CohesionControl;
            }            
            m_CohesionControl.PopulateClusters(this.currentCodeEntity);
            m_IsCohesionInitialized = true;
        }
    }
    
    private void PopulateDependencies()
    {
        if (!m_IsDependenciesInitialized)
        {
            if (m_dependenciesSummary == null)
            {
                m_dependenciesSummary = new DependenciesSummary();
                m_dependenciesSummary.VerticalAlignment = VerticalAlignment.Top;
                m_dependenciesSummary.HorizontalAlignment = HorizontalAlignment.Left;
                DependenciesContainer.Child = m_dependenciesSummary;
            }
            m_dependenciesSummary.PopulateDependencies(this.currentCodeEntity);
            m_IsDependenciesInitialized = true;
        }
    }

    /// <summary>
    /// The treemap is created once for the element current at that moment. Later elements are
    /// loaded through ResetMetricViewWithMe using the new Id.
    /// </summary>
    private void PopulateCodeMap()
    {
        if (!m_IsCodeMapInitialized)
        {
            if (treemapView == null)
            {
                treemapView = new TreemapView(currentCodeEntity.Id, false, m_MainView);
                treemapView.VerticalAlignment = VerticalAlignment.Top;
                treemapView.HorizontalAlignment = HorizontalAlignment.Left;
                CodemapContainer.Child = treemapView;
            }
            treemapView.ResetMetricViewWithMe(currentCodeEntity.Id);
            m_IsCodeMapInitialized = true;
        }
    }

    private void PopulateMaintainability()
    {
        if (!m_IsMaintainabilityInitialized)
        {
            if (maintainabilityChart == null)
            {
                 maintainabilityChart = new CartesianChart();
                 maintainabilityChart.VerticalAlignment = VerticalAlignment.Stretch;
                 maintainabilityChart.HorizontalAlignment = HorizontalAlignment.Stretch;
                 maintainabilityChart.LegendPosition = LegendPosition.Right;
                 MaintainabilityContainer.Child = maintainabilityChart;
            }
            // The solution placeholder (Id -1), variables, methods and kinds matching the first
            // bit mask get the general graph. Kinds matching the second mask get the type graph.
            // Any other kind draws nothing, but the flag is still set.
            if (currentCodeEntity.Id == -1 ||
                (currentCodeEntity.KindOfNode == KindOfElement.KVariable) ||
                (currentCodeEntity.KindOfNode == KindOfElement.KMethod) ||
                (((long)currentCodeEntity.KindOfNode & 7881299347898368L) != 0))

                DrawMaintainabilityGraph(currentInsightData);
            else if ((((long)currentCodeEntity.KindOfNode & 111149056L) != 0))
                DrawTypeMaintainabilityGraph(currentInsightData);
            m_IsMaintainabilityInitialized = true;
        }

    }
    
    private async void PopulateSource()
    {
        if(!m_IsSourceInitialized)
        {
            if (m_SourceFileBrowser == null)
            {
                m_SourceFileBrowser = new SourceBrowser();
                SourceContainer.Child = m_SourceFileBrowser;
                await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
            }

            m_SourceFileBrowser.BrowseSource(currentCodeEntity, 0);
            m_IsSourceInitialized = true;
        }
    }

    /// <summary>
    /// The control is built only once. InitGraph runs before and again after the control is
    /// attached to CallGraphContainer, with render-priority yields between steps so layout can
    /// happen. Filling the graph is guarded separately by m_IsCallGraphInitialized.
    /// </summary>
    private async void PopulateCallGraph()
    {

        if (_callGraphControl == null)
        {

            _callGraphControl = new CallGraph(m_MainView)
            {
                HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top,
                Name = "CallGraph"
            };
            _callGraphControl.HideExtraBars();
            
            await  Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
            _callGraphControl.InitGraph();
            
            CallGraphContainer.Child = _callGraphControl;
            await  Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
            _callGraphControl.InitGraph();
            await  Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
        }
        
        if (!m_IsCallGraphInitialized)
        {
            // For the solution node, the graph is built inside that node. Any other element starts
            // a dependency graph from that single element.
            if (currentCodeEntity.KindOfNode == KindOfElement.KSolution)
            {
                _callGraphControl.UpdateGraphInsideNode(currentCodeEntity.Id, currentCodeEntity.Id);
            }
            else
                _callGraphControl.UpdateGraphFromNodes(new List<int> { currentCodeEntity.Id }, currentCodeEntity.Id,
                    false, GraphDep.KDependency);

            m_IsCallGraphInitialized = true;
        }
    }
    
    /// <summary>
    /// Shows the spinner and yields one render turn so it can appear. It creates the synthesis
    /// control on first use, then fills it. When currentInsightData is null, it calls
    /// PopulateCodeInsight instead and leaves the flag false, so the next call tries again.
    /// </summary>
    private async void PopulateSynthesis()
    {
        if (!m_IsSyntheseInitialized)
        {
            ShowSpinner(true);
            await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
            if (_synthesisControl == null)
            {
                _synthesisControl = new Synthesis()
                {
                    Name = "SynthesisControl"
                };
                SummaryContent.Child = _synthesisControl;
            }

            if (_synthesisControl != null)
            {
                if (currentInsightData != null)
                {
                    await  Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Render);
                    _synthesisControl.PopulateSynthesis(currentCodeEntity, currentInsightData);
                    m_IsSyntheseInitialized = true;
                }
                else
                    this.PopulateCodeInsight();
            }
            HideSpinner();
        }
    }

    /// <summary>
    /// Hides the same nine content controls that _tabMap lists, without changing the header styling
    /// or CurrentTab.
    /// </summary>
    public void HideAllTabs()
    {
        SummaryContent.IsVisible = false;
        InsightContent.IsVisible = false;
        SourceContainer.IsVisible = false;
        CodemapContainer.IsVisible = false;
        CallGraphContainer.IsVisible = false;
        IssuesContainer.IsVisible = false;
        DependenciesContainer.IsVisible = false;
        CohesionContainer.IsVisible = false;
        MaintainabilityPanel.IsVisible = false;
    }

    /// <summary>
    /// Clears every view, runs ActivateSource and then shows the source container. The line
    /// argument is not used here.
    /// </summary>
    public void SelectCodeSource(int line = 0)
    {
        HideAllTabs();
        ActivateSource();
        SourceContainer.IsVisible = true;
    }

    /// <summary>
    /// m_SourceFileBrowser exists only after PopulateSource has created it. Before that, this call
    /// dereferences null.
    /// </summary>
    public void GotoCodeSource(NodeBaseProxy proxy, int line)
    {
        m_SourceFileBrowser.BrowseSource(proxy, line);
    }
    
    /// <summary>
    /// Checks each view's visibility rather than CurrentTab, so any content that is visible gets
    /// populated. InsightContent has no branch here and is not filled by this method.
    /// </summary>
    private void PopulateSelectedtab()
    {

        if (SummaryContent.IsVisible)
        {
            this.PopulateSynthesis();
        }
        if (MaintainabilityPanel.IsVisible)
        {
            this.PopulateMaintainability();
        }
        if (SourceContainer.IsVisible)
        {
            this.PopulateSource();
        }
        if (CodemapContainer.IsVisible)
        {
            this.PopulateCodeMap();
        }
        if (CallGraphContainer.IsVisible)
        {
            this.PopulateCallGraph();
        }
        if (DependenciesContainer.IsVisible)
        {
            this.PopulateDependencies();
        }
        if (IssuesContainer.IsVisible)
        {
            PopulateIssuesSummary();
        }

        if (CohesionContainer.IsVisible)
        {
            PopulateCohesion();
        }

    }

    private async void CodeInsightTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        PopulateSelectedtab();
    }


    /// <summary>
    /// Selects the first project only if Init has not run yet, so the tree is not initialized
    /// twice.
    /// </summary>
    private void CodeInsight_Loaded(object sender, RoutedEventArgs e)
    {
        if (!this.isInitialized)
        {
            CodeTreeView.SelectFirstProject();
            this.isInitialized = true;
        }
    }
    
    /// <summary>
    /// Moves to the previous id: the current id goes onto the forward stack and the popped id is
    /// selected in the tree. With an empty back stack nothing happens. For example, back [3, 7] (7
    /// on top) and current 9 give forward [9], back [3], and 7 is selected.
    /// </summary>
    private void NavigateBack()
    {
        if (_backStack.Count > 0)
        {
            addToStack = false;
            _forwardStack.Push(currentID);
            var back = _backStack.Pop();
            this.CodeTreeView.SetectCodeElement(back, null);
        }
    }
    
    /// <summary>
    /// Mirror of NavigateBack: the current id goes onto the back stack and the top forward id is
    /// selected. With an empty forward stack nothing happens.
    /// </summary>
    private void NavigateForward()
    {
        if (_forwardStack.Count > 0)
        {
            addToStack = false;
            _backStack.Push(currentID);
            var forward = _forwardStack.Pop();
            this.CodeTreeView.SetectCodeElement(forward, null);
        }
    }
    /// <summary>
    /// The argument only picks the label color (white when true, black otherwise). UpdateLayout
    /// runs a layout pass right away so the spinner is sized before any work that follows.
    /// </summary>
    public void ShowSpinner(bool isDarkMode=false)
    {
        if(isDarkMode)
            LoadingLabel.Foreground = Brushes.White;
        else
            LoadingLabel.Foreground = Brushes.Black;
        
        SpinnerBorder.IsVisible = true;
        Spinner.IsActive = true;
        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
        Spinner.UpdateLayout();
        SpinnerBorder.UpdateLayout();
     
    }

    /// <summary>
    /// Stops the spinner animation and hides its border. It redraws both without forcing a layout
    /// pass.
    /// </summary>
    public void HideSpinner()
    {
        Spinner.IsActive = false;
        SpinnerBorder.IsVisible = false;
        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
    }

}
