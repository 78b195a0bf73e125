/*
 * Builds a tabbed query workspace where each user tab holds a CodeQuery editor under a header made
 * of a kind icon, a title cut to 15 characters and a close button. User tabs live in the _tabs
 * list, and RefreshTabs rebuilds the TabControl items from it on every change, placing the plus
 * tab and the four load tabs after them. The plus tab adds an empty numbered query. The load tabs
 * open a SettingWindow in the parent view's modal overlay and add a tab for the chosen query.
 * ShowQuery and ShowGeneratedQuery let other code push query text in; generated queries reuse one
 * tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using GalveNo.API.Localization;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;
using static GalveNo.Helpers.StringHelper;

namespace GalveNo.GUI.Components;

public partial class CodeQuest : UserControl
{
    private ObservableCollection<TabItem> Tabs = new();
    private TabControl _tabControl;
    private readonly List<Button> _tabButtons = new();
    /// <summary>
    /// User tabs in display order and the only source RefreshTabs copies from, so adding or
    /// removing a tab means changing this list and then calling RefreshTabs.
    /// </summary>
    private readonly List<TabItem> _tabs = new();
    private TabItem _plusTab;
    /// <summary>
    /// Created on the first ShowGeneratedQuery call and kept even after its tab is closed, so later
    /// generated queries reuse the same tab and editor.
    /// </summary>
    private TabItem? m_DefaultTab;
    private MainView mainView;
    /// <summary>
    /// Fixed tabs whose header buttons open the picker for one query kind; only the MainView
    /// constructor creates them.
    /// </summary>
    private TabItem queryTab,ruleTab,gateTab,metricTab;

    /// <summary>
    /// The fixed tabs are built before the first RefreshTabs so they can be appended. Then one
    /// empty query tab is opened and run.
    /// </summary>
    public CodeQuest(MainView parentWindow)
    {
        InitializeComponent();
        mainView = parentWindow;

        
        // Plus Tab
        Image addBitmap = GetThemeAwareBitmap("icons8-plus.png");
        Button plusButton = new Button
        {
            Content = addBitmap,
            Padding = new Thickness(5),
            Background = ColorsManager.TransparentColor,
            BorderBrush = ColorsManager.TransparentColor
        };
        // Each click appends a new tab; the CodeQuery it returns is not used here.
        plusButton.Click += (_, _) => AddNewTab();
        ToolTip.SetTip(plusButton,Localization.Loc("Add new query"));
        _plusTab = new TabItem
        {
             Header = plusButton,
             IsEnabled = true
        };
        
        // CreateExtraTab first looks up only the file name in the theme folder, so the full URI
        // passed here is used only as the fallback.
        queryTab = CreateExtraTab(QueryType.Query,"avares://XDepend.GUI/Assets/icons8-query-64.png",Localization.Loc("Load existing query."));
        ruleTab = CreateExtraTab(QueryType.Rule,"avares://XDepend.GUI/Assets/rule.png",Localization.Loc("Load existing rule"));
        gateTab = CreateExtraTab(QueryType.QualityGate,"avares://XDepend.GUI/Assets/icons8-issue-58.png",Localization.Loc("Load existing quality gate"));
        metricTab = CreateExtraTab(QueryType.TrendMetric,"avares://XDepend.GUI/Assets/CustomMetric.png",Localization.Loc("Load existing metric"));
        
        
        RefreshTabs();
        
        // AddNewTab refreshes again and selects the new tab, so the editor is already in the
        // control when ExecuteQuery runs.
        var codeQuery = AddNewTab();
        codeQuery.ExecuteQuery();
    }

    public CodeQuest()
    {
        InitializeComponent();
        // Plus Tab
        Image addBitmap = GetThemeAwareBitmap("icons8-plus.png");
        Button plusButton = new Button
        {
            Content = addBitmap,
            Padding = new Thickness(5),
            Background = ColorsManager.TransparentColor,
            BorderBrush = ColorsManager.TransparentColor
        };
        plusButton.Click += (_, _) => AddNewTab();
        _plusTab = new TabItem
        {
            Header = plusButton,
            IsEnabled = true
        };

        RefreshTabs();
        
        var codeQuery = AddNewTab();
        codeQuery.ExecuteQuery();
    }
    
    /// <summary>
    /// In dark theme this tries Assets/Dark/ first and retries Assets/ if opening fails; the image
    /// is fixed at 20 by 20. An exception from the fallback is not caught and reaches the caller.
    /// </summary>
    private Image GetThemeAwareBitmap(string fileName)
    {
        var folder = Avalonia.Application.Current?.RequestedThemeVariant == ThemeVariant.Dark ? "Assets/Dark/" : "Assets/";
        string dynamicUri = $"avares://XDepend.GUI/{folder}{fileName}";
        try
        {
            var bitmap = new Bitmap(AssetLoader.Open(new Uri(dynamicUri)));
            return new Image { Source = bitmap, Width = 20, Height = 20 };
        }
        catch
        {
            // 回退到原路径
            string fallbackUri = $"avares://XDepend.GUI/Assets/{fileName}";
            var bitmap = new Bitmap(AssetLoader.Open(new Uri(fallbackUri)));
            return new Image { Source = bitmap, Width = 20, Height = 20 };
        }
    }
    
    private TabItem CreateExtraTab(QueryType kind, string icon, string tooltip)
    {
        var addBitmap = new Image();
        try
        {
            var folder = Avalonia.Application.Current?.RequestedThemeVariant == ThemeVariant.Dark ? "Assets/Dark/" : "Assets/";
            var imageName = Path.GetFileName(icon);
            string dynamicUri = $"avares://XDepend.GUI/{folder}{imageName}";
            addBitmap.Source = new Bitmap(AssetLoader.Open(new Uri(dynamicUri)));
        }
        catch
        {
            // 回退到原路径
            addBitmap.Source = new Bitmap(AssetLoader.Open(new Uri(icon)));
        }
       
        addBitmap.Width = 16;
        addBitmap.Height = 16;
        Button plusButton = new Button
        {
            Content = addBitmap,
            Padding = new Thickness(1),
            Background = ColorsManager.TransparentColor,
            BorderBrush = ColorsManager.TransparentColor
        };
        ToolTip.SetTip(plusButton,tooltip);
        
        // The lambda captures kind, so each of the four buttons opens the picker for its own query
        // type.
        plusButton.Click += (_, _) => OpenQuery(kind);
        var newTab = new TabItem
        {
            Header = plusButton,
            IsEnabled = true
        };
        return newTab;
    }

    /// <summary>
    /// The QuerySelected handler hides the overlay and clears its content whether or not a query
    /// comes back, and adds a tab only when the selection is not null.
    /// </summary>
    public void OpenQuery(QueryType kind)
    {
        var window = new SettingWindow(mainView.ConfigSettings,kind);
        
        window.QuerySelected += (Query selectedQuery) =>
        {
            if (selectedQuery != null)
                AddNewTab(selectedQuery,kind);
            mainView.ModalOverlay.IsVisible = false;
            mainView.ModalContentPresenter.Content = null;
        };
        
        mainView.ModalContentPresenter.Content = window;
        mainView.ModalOverlay.IsVisible = true;    
    }

    private CodeQuery AddNewTab()
    {
        // The number is the current tab count plus one, so with two tabs open the new one is
        // "Query 3"; after tabs are closed a number can repeat.
        var headerPanel = CreateTabHeader(Localization.Loc("Query") + $" {_tabs.Count+1}",QueryType.Query);
        var content = new CodeQuery(mainView);
        TabItem newTab = new TabItem
        {   
            Header = headerPanel,
            Content = content
        };
        _tabs.Add(newTab);
        RefreshTabs();
        MyTabControl.SelectedItem = newTab;
        return content;
    }
    
    /// <summary>
    /// Used by ShowQuery. Unlike the parameterless overload, it sets the query text and runs it
    /// before the tab is refreshed into view.
    /// </summary>
    private void AddNewTab(string query,string tabName,QueryType kind)
    {
        var headerPanel = CreateTabHeader(tabName,kind);
        var content = new CodeQuery(mainView);
        content.SetQuery(query);
        TabItem newTab = new TabItem
        {   
            Header = headerPanel,
            Content = content
        };
        _tabs.Add(newTab);
        content.ExecuteQuery();
        RefreshTabs();
        MyTabControl.SelectedItem = newTab;
    }
    
    /// <summary>
    /// Called from the picker: the Query's Name becomes the header title and its QueryString the
    /// editor text.
    /// </summary>
    private void AddNewTab(Query query,QueryType kind)
    {
        var headerPanel = CreateTabHeader(query.Name,kind);
        var content = new CodeQuery(mainView);
        content.SetQuery(query.QueryString);
        TabItem newTab = new TabItem
        {   
            Header = headerPanel,
            Content = content
        };
        _tabs.Add(newTab);
        content.ExecuteQuery();
        RefreshTabs();
        MyTabControl.SelectedItem = newTab;
    }

    /// <summary>
    /// Rebuilding from scratch keeps the fixed tabs after every user tab wherever one was added or
    /// removed; callers set SelectedItem themselves after calling this.
    /// </summary>
    private void RefreshTabs()
    {
        // 清理
        MyTabControl.Items.Clear();

        // 添加所有动态 TabItem
        foreach (var t in _tabs)
        {
            MyTabControl.Items.Add(t);
        }

        // 最后添加 PlusTab
        MyTabControl.Items.Add(_plusTab);
        MyTabControl.Items.Add(queryTab);
        MyTabControl.Items.Add(ruleTab);
        MyTabControl.Items.Add(gateTab);
        MyTabControl.Items.Add(metricTab);
    }
    
    private Bitmap GetBitmapKind(QueryType kind)
    {
        // Quality gates use the warning status icon, and any kind not listed falls back to the
        // query icon.
        if (kind == QueryType.Query) return BitmapManager.Query;
        if (kind == QueryType.Rule) return BitmapManager.Rule;
        if (kind == QueryType.QualityGate)return BitmapManager.StatusQGWarn;
        if (kind == QueryType.TrendMetric) return BitmapManager.Metric;
        return BitmapManager.Query;
    }
    
    private DockPanel CreateTabHeader(string title,QueryType kind)
    {
        var panel = new DockPanel();
        var iconImage = new Image
        {
            Source = GetBitmapKind(kind),
            Width = 16,
            Height = 16,
            Margin = new  Thickness(0,0,5,0)
        };
        DockPanel.SetDock(iconImage, Dock.Left);
        panel.Children.Add(iconImage);

        // ReduceString(15) shortens long titles for the header, while the tooltip keeps the full
        // title.
        var label = new TextBlock{Text = title.ReduceString(15),Margin = new  Thickness(0,0,5,0)};
        label.Foreground = ColorsManager.TextPrimary;
        ToolTip.SetTip(label,title);
        DockPanel.SetDock(label, Dock.Left);
        panel.Children.Add(label);

        var closeImage = new Image
        {
            Source = BitmapManager.Close,
            Width = 20,
            Height = 20
        };
        
        var closeButton = new Button
        {
            Content = closeImage,
            Padding = new Thickness(0),
            Margin = new Thickness(0),
            Background = ColorsManager.TransparentColor,
            BorderBrush = ColorsManager.TransparentColor
        };
        // The handler captures this panel, and CloseTab finds the tab by comparing Header with it,
        // so a tab's header must not be replaced after creation.
        closeButton.Click += (_, _) => CloseTab(panel);
        DockPanel.SetDock(closeButton,Dock.Right);
        panel.Children.Add(closeButton);

        return panel;
    }

    private void CloseTab(DockPanel headerPanel)
    {
        // Header is typed as object, so == compares references; a second click after the tab is
        // gone matches nothing and changes nothing.
        var tabToRemove = _tabs.FirstOrDefault(t => t.Header == headerPanel);
        if (tabToRemove != null)
        {
            _tabs.Remove(tabToRemove);
            RefreshTabs();
        }
    }

    public void ShowQuery(string query)
    {
        // Each call opens a separate tab titled "query"; repeated calls do not reuse tabs.
        AddNewTab(query,"query",QueryType.Query);
    }

    public void ShowGeneratedQuery(string query)
    {
        // The first call creates the tab and its editor; later calls only change its text.
        if (m_DefaultTab == null)
        {
            var headerPanel = CreateTabHeader(Localization.Loc("Generated Query"),QueryType.Query);
            var content = new CodeQuery(mainView);
            m_DefaultTab = new TabItem
            {   
                Header = headerPanel,
                Content = content
            };
            _tabs.Add(m_DefaultTab);
        }
        else if (!_tabs.Contains(m_DefaultTab))
        {
            // A closed generated tab is still held in m_DefaultTab, so it is appended again at the
            // end of _tabs with its earlier editor.
            _tabs.Add(m_DefaultTab);
        }
        m_DefaultTab.IsVisible = true;
        var codeQuery = m_DefaultTab.Content as CodeQuery;
        // The previous generated text is replaced and the query is run again on every call.
        codeQuery.SetQuery(query);
        codeQuery.ExecuteQuery();
        
        
        RefreshTabs();
        // Selection is set after RefreshTabs, so the generated tab is the one shown.
        MyTabControl.SelectedItem = m_DefaultTab;
    }
}
