/*
 * Edits queries (rules) and query groups picked from a settings tree. When the tree selection
 * changes, CheckDataSaved first compares the controls with the node that was being edited and
 * offers to save it; only then is the new node loaded into either the group panel or the rule
 * panel. Edits stay in the controls until a save handler copies them into m_CurrentRule or
 * m_CurrentGroup, refreshes the tree label and calls SaveProject. The change check relies on
 * m_CurrentRule, m_CurrentGroup and _previousSelectedItem still describing the node being left
 * when it runs.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using IxlaVel.Windows;
using System;
using GalveNo.GUI.Components;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using System.Collections.Generic;
using GalveNo.API.Query;
using Avalonia.Rendering.SceneGraph;
using System.Text.RegularExpressions;
using System.Security;
using Avalonia.Markup.Xaml;

namespace GalveNo.GUI.Settings;

public partial class QueriesForm : UserControl, IXDependForm
{
    private CCQueryResult currentResult;
    private MainView m_MainWindow;
    /// <summary>
    /// The rule shown in the rule panel. Save_Click writes into it, and CheckDataSaved compares the
    /// controls against it.
    /// </summary>
    private Query m_CurrentRule;
    /// <summary>
    /// Null while the root node is selected, so the group save and remove handlers then return
    /// without doing anything.
    /// </summary>
    private QueryGroup m_CurrentGroup;
    private TreeViewItem associatedTreeViewItem;
    private ConfigSettings m_ConfigSettings;
    /// <summary>
    /// The node whose edits CheckDataSaved inspects. It is reassigned only after a selection has
    /// been handled, so during SelectionChanged it still refers to the node being left.
    /// </summary>
    private TreeViewItem _previousSelectedItem;

    public QueriesForm(MainView mainWindow)
    {
        InitializeComponent();
        m_ConfigSettings = mainWindow.ConfigSettings;
        m_MainWindow = mainWindow;
        CodeQuery.HidePropertyGrid();
        CodeQuery.Init(mainWindow);
        // PopulateSettings fills the tree and returns an item. If that item carries a Query, the
        // rule is loaded at startup.
        var associatedTreeViewItem = QueriesTreeView.PopulateSettings(m_ConfigSettings, QueryType.Query);
        QueriesTreeView.SettingTreeView.SelectionChanged += SettingTreeView_SelectionChanged;
        QueriesTreeView.InitMainView(mainWindow);

        if (associatedTreeViewItem != null && associatedTreeViewItem.Tag is Query)
        {
            // UpdateRule also stores the item in _previousSelectedItem, so the first selection
            // change can prompt about edits to this preloaded rule.
            UpdateRule(associatedTreeViewItem.Tag as Query, associatedTreeViewItem);
            _previousSelectedItem = associatedTreeViewItem;
        }
    }

    public void ShowQueryConfig(Query query)
    {
        TreeViewItem item = QueriesTreeView.GetQueryTreeViewItem(query);

        if (item != null)
        {
            // This is read before selecting, because afterwards the item would always be the
            // selected one.
            bool wasSelected = QueriesTreeView.SettingTreeView.SelectedItem == item;
            TreeViewHelper.ExpandAndSelectItem(QueriesTreeView.SettingTreeView, item);
            RuleSettings.IsVisible = true;
            GroupSettings.IsVisible = false;
            // A changed selection loads the rule in SettingTreeView_SelectionChanged after the save prompt.
            if (wasSelected)
                UpdateRule(query, item);
        }
    }

    private async void SettingTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Awaited before the new selection is read. The prompt therefore concerns the node being
        // left, and any save finishes before the panels are refilled.
        await ((IXDependForm)this).CheckDataSaved();

        var clickedItem = QueriesTreeView.SettingTreeView.SelectedItem as TreeViewItem;

        // The root shows the group panel with the name, header and add-rule parts hidden.
        // m_CurrentGroup is cleared so the root cannot be renamed or removed.
        if (clickedItem == QueriesTreeView.rootItem) // default group 
        {
            GroupSettings.IsVisible = true;
            GroupName.IsVisible = false;
            GroupSettingsHeader.IsVisible = false;
            AddRuleBorder.IsVisible = false;
            RuleSettings.IsVisible = false;
            m_CurrentGroup = null;
        }
        else if (clickedItem != null && clickedItem.Tag is Query query)
        {
            RuleSettings.IsVisible = true;
            GroupSettings.IsVisible = false;
            UpdateRule(query, clickedItem);
        }
        else if (clickedItem != null && clickedItem.Tag is QueryGroup group)
        {
            GroupSettings.IsVisible = true;
            GroupName.IsVisible = true;
            GroupSettingsHeader.IsVisible = true;
            AddRuleBorder.IsVisible = true;
            RuleSettings.IsVisible = false;
            UpdateGroup(group, clickedItem);
        }

        // Recorded last so that the next CheckDataSaved compares against this node.
        _previousSelectedItem = clickedItem;
    }

    public void UpdateGroup(QueryGroup group, TreeViewItem treeViewItem)
    {
        if (group == null) return;
        associatedTreeViewItem = treeViewItem;
        m_CurrentGroup = group;

        // Flags are stored as strings and compared with bool.TrueString ("True"). Any other value,
        // including null or "true", counts as false.
        if (group.Locked == bool.TrueString)
        {
            GroupNameTextBox.IsEnabled = false;
            RemoveGroupButton.IsVisible = false;
        }
        else
        {
            GroupNameTextBox.IsEnabled = true;
            RemoveGroupButton.IsVisible = true;
        }

        GroupNameTextBox.Text = group.Name;
        ActiveGroupToggleSwitch.IsChecked = group.Active == bool.TrueString;
        ReportToggleSwitch.IsChecked = group.ShownInReport == bool.TrueString;
    }

    public void UpdateRule(Query rule, TreeViewItem treeViewItem)
    {
        if (rule == null) return;
        // The rule's item becomes the tracked node, unlike UpdateGroup, which sets
        // associatedTreeViewItem instead.
        _previousSelectedItem = treeViewItem;
        m_CurrentRule = rule;

        if (rule.Locked == bool.TrueString)
        {
            NameTextBox.IsEnabled = false;
            RemoveButton.IsVisible = false;
        }
        else
        {
            NameTextBox.IsEnabled = true;
            RemoveButton.IsVisible = true;
        }

        NameTextBox.Text = rule.Name;
        // The query text is loaded into the editor before TestRule, so the execution runs the
        // newly shown rule.
        CodeQuery.SetQuery(rule.QueryString);
        ActiveToggleSwitch.IsChecked = rule.Active == bool.TrueString;
        TestRule();
    }

    private async void SaveGroup_Click(object sender, RoutedEventArgs e)
    {
        if (m_CurrentGroup == null) return;
        m_CurrentGroup.Name = GroupNameTextBox.Text;

        // IsChecked is a nullable bool, and .Value assumes the toggle is never in the
        // indeterminate null state.
        if (ActiveGroupToggleSwitch.IsChecked.Value)
            m_CurrentGroup.Active = bool.TrueString;
        else
            m_CurrentGroup.Active = bool.FalseString;

        if (ReportToggleSwitch.IsChecked.Value)
            m_CurrentGroup.ShownInReport = bool.TrueString;
        else
            m_CurrentGroup.ShownInReport = bool.FalseString;

        QueriesTreeView.UpdateGroupName(m_CurrentGroup);
        m_MainWindow.SaveProject(true);
    }

    private async void Save_Click(object sender, RoutedEventArgs e)
    {
        var isQueryChanged = false;
        // Also called as Save_Click(null, null) from CheckDataSaved when the user agrees to save.
        m_CurrentRule.Name = NameTextBox.Text;

        if (ActiveToggleSwitch.IsChecked.Value)
            m_CurrentRule.Active = bool.TrueString;
        else
            m_CurrentRule.Active = bool.FalseString;

        m_CurrentRule.QueryString = CodeQuery.GetQuery();
        // Rewrites the first <Name> element in the query text to match the name box, so the stored
        // text and the tree label agree.
        m_CurrentRule.QueryString = ReplaceFirstNameTag(m_CurrentRule.QueryString, NameTextBox.Text);
        QueriesTreeView.UpdateRuleName(m_CurrentRule);
        m_MainWindow.SaveProject(true);

        if (isQueryChanged && sender != null)
            TestRule();
    }

    private void TestRule()
    {
        // Runs only with a loaded project, because the query needs something to run against.
        if (m_MainWindow.IsProjectLoaded)
            CodeQuery.ExecuteQuery();
    }

    private async void Remove_Click(object sender, RoutedEventArgs e)
    {
        MesageResult result = await MessageBox.Show(m_MainWindow, "Remove rule", "Are you sure to remove the rule", MessageKind.Alert);

        if (result.DialogResult)
        {
            // The parent is looked up while the rule is still in the tree. The rule is removed
            // from the group's Queries list and then from the tree.
            QueryGroup parent = QueriesTreeView.GetQueryParent(m_CurrentRule);

            if (parent != null)
            {
                parent.Queries.Remove(m_CurrentRule);
            }

            QueriesTreeView.RemoveQuery(m_CurrentRule);
            m_MainWindow.SaveProject(true);
        }
    }

    private async void AddGroup_Click(object sender, RoutedEventArgs e)
    {
        QueriesTreeView.AddNewGroup(m_CurrentGroup, null);
    }

    private async void AddRule_Click(object sender, RoutedEventArgs e)
    {
        QueriesTreeView.AddNewQuery(m_CurrentGroup);
    }

    private async void RemoveGroup_Click(object sender, RoutedEventArgs e)
    {
        if (m_CurrentGroup == null) return;

        MesageResult result = await MessageBox.Show(m_MainWindow, "Remove Group", "Are you sure to remove the group", MessageKind.Alert);

        if (result.DialogResult)
        {
            QueriesTreeView.RemoveGroup(m_CurrentGroup);
            m_MainWindow.SaveProject(true);
        }
    }

    private void RulesSettings_Click(object sender, PointerPressedEventArgs e)
    {
        m_MainWindow.GotoRulesSettings();
    }

    async Task IXDependForm.CheckDataSaved()
    {
        // The previous node is used because the tree selection has already moved by the time
        // SelectionChanged calls this method.
        var clickedItem = _previousSelectedItem;

        if (clickedItem != null && clickedItem.Tag is Query)
        {
            if (m_CurrentRule != null)
            {
                var name = this.NameTextBox.Text;
                var query = this.CodeQuery.GetQuery();
                var isActive = this.ActiveToggleSwitch.IsChecked.Value;

                var isCurrentRuleActive = m_CurrentRule.Active == bool.TrueString;
                var isCurrentRuleCritical = m_CurrentRule.IsCriticalRule == bool.TrueString;

                // Only the name, the query text and the active flag count as changes. Editing
                // anything else raises no prompt.
                if (this.NameTextBox.Text != m_CurrentRule.Name || query != m_CurrentRule.QueryString ||  // changed
                    isActive != isCurrentRuleActive)
                {
                    MesageResult ret = await MessageBox.Show(m_MainWindow, "Save", "Do you want to save the modified rule.", MessageKind.Alert);

                    if (ret.DialogResult)
                    {
                        // Save_Click contains no await, so it runs to completion before this call
                        // returns, even though it is async void.
                        Save_Click(null, null);
                    }
                }
            }
        }
        else if (clickedItem != null && clickedItem.Tag is QueryGroup) // query group clicked
        {
            if (m_CurrentGroup != null)
            {
                var name = this.GroupNameTextBox.Text;
                var isActive = this.ActiveGroupToggleSwitch.IsChecked.Value;
                var isShowinReport = this.ReportToggleSwitch.IsChecked.Value;

                var isCurrentRuleActive = m_CurrentGroup.Active == bool.TrueString;
                var isCurrentShowInReport = m_CurrentGroup.ShownInReport == bool.TrueString;

                // A group counts as changed when its name, its active flag or its shown-in-report
                // flag differs from the stored values.
                if (this.GroupNameTextBox.Text != m_CurrentGroup.Name ||
                    isActive != isCurrentRuleActive || 
                    isShowinReport != isCurrentShowInReport) //changed
                {
                    MesageResult ret = await MessageBox.Show(m_MainWindow, "Save", "Do you want to save the modified group.", MessageKind.Alert);

                    if (ret.DialogResult)
                    {
                        // SaveGroup_Click has no await, so the group is saved before the new
                        // selection is loaded.
                        SaveGroup_Click(null, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Singleline lets '.' span newlines, and the lazy .*? stops at the first &lt;/Name&gt;. For
    /// example, newName "A&amp;B" gives "&lt;Name&gt;A&amp;amp;B&lt;/Name&gt;". The count of 1
    /// leaves any later Name elements untouched, and text with no match is returned unchanged.
    /// </summary>
    string ReplaceFirstNameTag(string queryString, string newName)
    {
        // 匹配 <Name>...</Name>
        var nameTagRegex = new Regex(@"<Name>.*?</Name>", RegexOptions.Singleline);

        // 转义新名称，防止破坏 XML 结构
        string escaped = SecurityElement.Escape(newName);
        // Escape turns <, >, &, " and ' into entities, so the name cannot close the element early.
        string replacement = $"<Name>{escaped}</Name>";

        // 替换字符串的第一个 Name 节点
        return nameTagRegex.Replace(queryString, replacement, 1);
    }
}
