/*
 * Builds a two-tab search panel: one tab holds a code search control and the other holds issue
 * filters. Each issue filter feeds RegenerateIssuesQuery whenever it changes. These filters are a
 * severity combo, file-name and element-name boxes, and All/New/Fixed toggles. The resulting query
 * text is shown in IssuesQueryBox and passed to IssuesResultsGrid. ActivateTab recolors every tab
 * header for the current theme and shows only the content mapped to the chosen header. The
 * EditCodeQuest link hands the query text currently in the box to MainView.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using GalveNo.API;
using GalveNo.GUI.Helpers;
using Issue = GalveNo.API.Issue;

namespace GalveNo.GUI.Components;

public partial class AdvancedSearch : UserControl
{
    /// <summary>
    /// Kept only so the EditCodeQuest handler can pass the query on to the main view.
    /// </summary>
    private MainView m_mainView;
    private readonly ObservableCollection<string> _primaryOptions = new ObservableCollection<string>();
    private readonly ObservableCollection<string> _secondaryOptions = new ObservableCollection<string>();
    /// <summary>
    /// Header-to-content map: ActivateTab restyles all keys and hides all values, so a new tab must
    /// be added here to take part in switching.
    /// </summary>
    private readonly Dictionary<Border, Control> _tabMap;
    
    public AdvancedSearch(MainView mainView)
    {
        InitializeComponent();
        codeSearch.Init(mainView);
        
        // Wire up search controls
        SeverityCombo.SelectionChanged += (_, __) => UpdateIssuesQuery();
        FileNameBox.TextChanged += (_, __) => UpdateIssuesQuery();
        ElementNameBox.TextChanged += (_, __) => UpdateIssuesQuery();
        
        // Wire up toggle buttons
        AllIssues.IsCheckedChanged += (_, __) => OnIssueToggleChanged(AllIssues);
        NewIssues.IsCheckedChanged += (_, __) => OnIssueToggleChanged(NewIssues);
        FixedIssues.IsCheckedChanged += (_, __) => OnIssueToggleChanged(FixedIssues);
        
        // Edit with CodeQuest link clicked
        EditCodeQuest.PointerPressed += EditCodeQuest_PointerPressed;
        
        m_mainView = mainView;
        
        _tabMap = new Dictionary<Border, Control>
        {
            { CodeTab, codeSearch },
            { IssuesTab, IssuesSearch }
        };
    }
    
    private void OnTabClicked(object sender, PointerPressedEventArgs e)
    {
        if (sender is Border tab)
            ActivateTab(tab);
    }
    
    private void ActivateTab(Border activeTab)
    {
        // Check if we're in dark mode
        bool isDarkMode = Avalonia.Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;
        
        if (isDarkMode)
        {
            // In dark mode, parse the theme colors directly
            var purple = new SolidColorBrush(Color.Parse("#3A3A6A"));
            var purpleBorder = new SolidColorBrush(Color.Parse("#3E3E42"));
            var selectedTab = new SolidColorBrush(Color.Parse("#6A4E2A"));
            var orangeBorder = new SolidColorBrush(Color.Parse("#FFA500")); // Orange
            
            // Set all tabs to default purple
            foreach (var tab in _tabMap.Keys)
            {
                tab.Background = purple;
                tab.BorderBrush = purpleBorder;
            }
            
            // Highlight the active tab
            activeTab.Background = selectedTab;
            activeTab.BorderBrush = orangeBorder;
        }
        else
        {
            // Light mode - use ColorsManager colors
            foreach (var tab in _tabMap.Keys)
            {
                tab.Background = GalveNo.Helpers.ColorsManager.Purple;
                tab.BorderBrush = GalveNo.Helpers.ColorsManager.PurpleBorder;
            }
            
            // Highlight the active tab
            activeTab.Background = GalveNo.Helpers.ColorsManager.SelectedTab;
            activeTab.BorderBrush = Brushes.Orange;
        }
        
        // Show content based on the tab clicked
        foreach (var content in _tabMap.Values)
            content.IsVisible = false;
        
        if (_tabMap.TryGetValue(activeTab, out var visibleContent))
            visibleContent.IsVisible = true;
    }

    private void UpdateIssuesQuery()
    {
        string newQuery = RegenerateIssuesQuery();
        // RegenerateIssuesQuery always returns text starting with "from i in Issues", so this
        // branch runs on every call.
        if (!string.IsNullOrEmpty(newQuery))
        {
            IssuesQueryBox.Text = newQuery;
            IssuesResultsGrid.UpdateWithQuery(newQuery);
        }
    }

    private void EditCodeQuest_PointerPressed(object sender, PointerPressedEventArgs e)
    {
        m_mainView.ShowGeneratedQuery(IssuesQueryBox.Text);
    }
    
    /// <summary>
    /// Unchecking the other toggles fires their own IsCheckedChanged handlers. Those re-enter here,
    /// match no branch because they are now unchecked, and refresh the query, so one click can
    /// regenerate it up to three times. Unchecking the only checked toggle leaves none checked,
    /// which filters the same as All.
    /// </summary>
    private void OnIssueToggleChanged(ToggleButton changedButton)
    {
        // Ensure only one toggle is checked at a time
        if (changedButton == AllIssues && AllIssues.IsChecked == true)
        {
            NewIssues.IsChecked = false;
            FixedIssues.IsChecked = false;
        }
        else if (changedButton == NewIssues && NewIssues.IsChecked == true)
        {
            AllIssues.IsChecked = false;
            FixedIssues.IsChecked = false;
        }
        else if (changedButton == FixedIssues && FixedIssues.IsChecked == true)
        {
            AllIssues.IsChecked = false;
            NewIssues.IsChecked = false;
        }
        
        // Update the query
        UpdateIssuesQuery();
    }
    
    public void ShowMethods()
    {
        ActivateTab(CodeTab);
        codeSearch.SelectMethodsComplexity();
    }
    
    /// <summary>
    /// Severities other than the four below switch to the Issues tab but leave the combo and the
    /// query unchanged.
    /// </summary>
    public void ShowIssuesTab(Issue.Severity severity)
    {
        ActivateTab(IssuesTab);
        
        // Select the severity in the combo box
        switch (severity)
        {
            case Issue.Severity.Critical:
                SeverityCombo.SelectedIndex = 2; // Critical is at index 2
                // Refreshing explicitly also covers the case where this index was already
                // selected, in which case setting it raises no selection change.
                UpdateIssuesQuery();
                break;
            case Issue.Severity.High:
                SeverityCombo.SelectedIndex = 3; // High is at index 3
                UpdateIssuesQuery();
                break;
            case Issue.Severity.Medium:
                SeverityCombo.SelectedIndex = 4; // Medium is at index 4
                UpdateIssuesQuery();
                break;
            case Issue.Severity.Low:
                SeverityCombo.SelectedIndex = 5; // Low is at index 5
                UpdateIssuesQuery();
                break;
        }
    }
    
    /// <summary>
    /// Joins all active conditions with "&amp;&amp;" into one where clause. For example, tag High
    /// with file text "Foo" gives "from i in Issues", then "where i.Severity == Severity.High",
    /// then "&amp;&amp; …FileName.ToLower().Contains("foo")", then the select line. With no
    /// conditions there is no where line at all.
    /// </summary>
    private string RegenerateIssuesQuery()
    {
        List<string> conditions = new List<string>();
        
        // Severity filter
        if (SeverityCombo.SelectedItem is ComboBoxItem selectedItem)
        {
            // A missing tag is treated as "All", which adds no severity condition.
            string selectedSeverityTag = selectedItem.Tag?.ToString() ?? "All";
            if (selectedSeverityTag != "All")
            {
                conditions.Add($"i.Severity == Severity.{selectedSeverityTag}");
            }
        }
        
        // File name filter
        if (!string.IsNullOrWhiteSpace(FileNameBox.Text))
        {
            // Both sides are lower-cased, so the match ignores case; the null checks stop the
            // query from dereferencing issues without a source file.
            conditions.Add($"i.SourceDecl != null && i.SourceDecl.SourceFile != null && i.SourceDecl.SourceFile.FileName.ToLower().Contains(\"{ToQueryLiteral(FileNameBox.Text)}\")");
        }
        
        // Element name filter
        if (!string.IsNullOrWhiteSpace(ElementNameBox.Text))
        {
            conditions.Add($"i.CodeElement != null && i.CodeElement.Name.ToLower().Contains(\"{ToQueryLiteral(ElementNameBox.Text)}\")");
        }
        
        // Type of issue filter (radio buttons)
        if (NewIssues.IsChecked == true)
        {
            // The All toggle adds no condition, so it matches both added and fixed issues.
            conditions.Add("i.WasAdded()");
        }
        else if (FixedIssues.IsChecked == true)
        {
            conditions.Add("i.WasFixed()");
        }
        
        // Build query
        var sb = new System.Text.StringBuilder("from i in Issues\n");
        
        if (conditions.Count > 0)
        {
            sb.Append("where ");
            sb.Append(string.Join("\n&& ", conditions));
            sb.AppendLine();
        }
        
        // Projects each issue together with its file name, using an empty string when there is no
        // source declaration or file.
        sb.Append("select new {i,file=i.SourceDecl!=null && i.SourceDecl.SourceFile!=null ?i.SourceDecl.SourceFile.FileName:\"\"}");
        
        return sb.ToString();
    }

    // Lower-cases the text and escapes it for use inside a string literal of the query
    private static string ToQueryLiteral(string value)
    {
        // Backslashes are doubled before quotes are escaped; otherwise the backslash added for
        // each quote would be doubled too. For example, a"b\ becomes a\"b\\.
        return value.ToLower().Replace("\\", "\\\\").Replace("\"", "\\\"");
    }
}
