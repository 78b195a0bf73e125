/*
 * Settings panel for quality gates. It fills a tree with gates and groups from the project's
 * config settings. Selecting a tree item shows either the rule editor or the group editor and
 * loads that item's values into it. Edits are copied back to the current Query or QueryGroup only
 * on save, which also refreshes the tree label and saves the project. m_CurrentRule,
 * m_CurrentGroup and associatedTreeViewItem hold the item being edited and are replaced on each
 * selection, and CheckDataSaved compares the editor against the stored rule to offer a save.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.Helpers;
using IxlaVel.Windows;
using GalveNo.GUI.Components;
using System.Text.RegularExpressions;
using System.Security;
using System;
using System.Threading.Tasks;

namespace GalveNo.GUI.Settings;

public partial class QualityGatesForm : UserControl, IXDependForm
{
    MainView m_MainWindow;

    /// <summary>
    /// Set only by UpdateRule, so it stays null until a rule is loaded; while null, CheckDataSaved
    /// returns without prompting.
    /// </summary>
    Query m_CurrentRule;
    QueryGroup m_CurrentGroup;
    TreeViewItem associatedTreeViewItem;
    ConfigSettings m_ConfigSettings;


    public QualityGatesForm(MainView mainWindow)
    {
        InitializeComponent ();
        m_ConfigSettings = mainWindow.ConfigSettings;
        m_MainWindow = mainWindow;
        CodeQuery.HidePropertyGrid();
        CodeQuery.Init(mainWindow);

        var firstTreeViewItem = QueriesTreeView.PopulateSettings(m_ConfigSettings, QueryType.QualityGate);
        QueriesTreeView.SettingTreeView.SelectionChanged += SettingTreeView_SelectionChanged;
        QueriesTreeView.InitMainView(mainWindow);

        // Only a Query is loaded automatically; if the first item is null or a group, the panels
        // keep their initial visibility and nothing is loaded.
        if (firstTreeViewItem != null && firstTreeViewItem.Tag is Query)
            UpdateRule(firstTreeViewItem.Tag as Query, firstTreeViewItem);
    }

    public void ShowQualityGate(string qgname)
    {
        var query = m_MainWindow.ConfigSettings.GetGateByName(qgname);
        if(query!= null)
        {
            ShowQueryConfig(query);
        }
    }

    public void ShowQueryConfig(Query query)
    {
        var treeViewItem = QueriesTreeView.GetQueryTreeViewItem(query);
        if (treeViewItem != null)
        {
            TreeViewHelper.ExpandAndSelectItem(QueriesTreeView.SettingTreeView, treeViewItem);
            RuleSettings.IsVisible = true;
            GroupSettings.IsVisible = false;
            UpdateRule(query, treeViewItem);
        }
    }

    void SettingTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        TreeViewItem item = QueriesTreeView.SettingTreeView.SelectedItem as TreeViewItem;
        // The root item reuses the group panel but hides its name, header and add-rule parts,
        // leaving only the group-level actions.
        if(item == QueriesTreeView.rootItem)
        {
            GroupSettings.IsVisible = true;
            GroupName.IsVisible = false;
            GroupSettingsHeader.IsVisible = false;
            AddRuleBorder.IsVisible = false;
            RuleSettings.IsVisible = false;
        } else
        if (item != null && item.Tag is Query)
        {
            RuleSettings.IsVisible = true;
            GroupSettings.IsVisible = false;
            UpdateRule(item.Tag as Query, item);
        } else if (item != null && item.Tag is QueryGroup)
        {
            GroupSettings.IsVisible = true;
            GroupName.IsVisible = true;
            GroupSettingsHeader.IsVisible = true;
            AddRuleBorder.IsVisible = true;
            RuleSettings.IsVisible = false;
            UpdateGroup(item.Tag as QueryGroup, item);
        }
    }

    public void UpdateGroup(QueryGroup group, TreeViewItem treeViewItem)
    {
        if (group == null) return;
        associatedTreeViewItem = treeViewItem;
        m_CurrentGroup = group;
        GroupNameTextBox.Text = group.Name;
        // Flags are stored as strings, and only the exact value "True" checks the switch, so
        // "true" or null show as off.
        ActiveGroupToggleSwitch.IsChecked = group.Active == "True" ? true : false;
        ReportToggleSwitch.IsChecked = group.ShownInReport == "True" ? true : false;
    }

    public void UpdateRule(Query rule, TreeViewItem treeViewItem)
    {
        if (rule == null) return;

        associatedTreeViewItem = treeViewItem;
        m_CurrentRule = rule;
        NameTextBox.Text = rule.Name;
        CodeQuery.SetQuery(rule.QueryString);
        ActiveToggleSwitch.IsChecked = rule.Active == "True" ? true : false;

        // Loading a rule runs its query right away, but only when a project is loaded.
        TestRule();
    }

    async void SaveGroup_Click(object sender, RoutedEventArgs e)
    {
        m_CurrentGroup.Name = GroupNameTextBox.Text;
        if (ActiveGroupToggleSwitch.IsChecked.Value == true) m_CurrentGroup.Active = "True"; else m_CurrentGroup.Active = "False";
        if (ReportToggleSwitch.IsChecked.Value == true) m_CurrentGroup.ShownInReport = "True"; else m_CurrentGroup.ShownInReport = "False";
        QueriesTreeView.UpdateGroupName(m_CurrentGroup);
        m_MainWindow.SaveProject(true);
    }

    async void Save_Click(object sender, RoutedEventArgs e)
    {
        m_CurrentRule.Name = NameTextBox.Text;
        if (ActiveToggleSwitch.IsChecked.Value == true) m_CurrentRule.Active = "True"; else m_CurrentRule.Active = "False";
        // The editor's query text has its first Name element rewritten to the edited name, so the
        // name inside the query matches the Name property.
        m_CurrentRule.QueryString = ReplaceFirstNameTag(CodeQuery.GetQuery(), NameTextBox.Text);
        QueriesTreeView.UpdateRuleName(m_CurrentRule);
        m_MainWindow.SaveProject(true);
    }

    private void TestRule()
    {
        if (m_MainWindow.IsProjectLoaded)
            CodeQuery.ExecuteQuery();
    }

    async void Remove_Click(object sender, RoutedEventArgs e)
    {
        var result = await MessageBox.Show(m_MainWindow, "Remove rule", "Are you sure to remove the rule", MessageKind.Alert);
        if (result.DialogResult)
        {
            // The rule leaves its parent group's Queries list as well as the tree; if no parent is
            // found, only the tree entry is removed before saving.
            var parent = QueriesTreeView.GetQueryParent(m_CurrentRule);
            if(parent != null)
            {
                parent.Queries.Remove(m_CurrentRule);
            }

            QueriesTreeView.RemoveQuery(m_CurrentRule);
            m_MainWindow.SaveProject(true);
        }
    }

    async void AddGroup_Click(object sender, RoutedEventArgs e)
    {
        // m_CurrentGroup is whatever group was last selected, or null if none has been.
        QueriesTreeView.AddNewGroup(m_CurrentGroup, null);
    }

    async void AddRule_Click(object sender, RoutedEventArgs e)
    {
        QueriesTreeView.AddNewRule(m_CurrentGroup);
    }
    

    async void RemoveGroup_Click(object sender, RoutedEventArgs e)
    {
        var result = await MessageBox.Show(m_MainWindow, "Remove Group", "Are you sure to remove the group", MessageKind.Alert);
        if (result.DialogResult)
        {
            QueriesTreeView.RemoveGroup(m_CurrentGroup);
            m_MainWindow.SaveProject(true);
        }
    }


    async Task IXDependForm.CheckDataSaved()
    {
        if (m_CurrentRule == null) return;

        string query = CodeQuery.GetQuery();
        var isActive = ActiveToggleSwitch.IsChecked.Value;

        // Same string rule as UpdateRule: anything other than "True" counts as inactive.
        bool isCurrentRuleActive = m_CurrentRule.Active == "True";

        // Any difference in name, query text or active flag counts as unsaved, and confirming
        // reuses Save_Click with null arguments, which it never reads.
        if ((NameTextBox.Text != m_CurrentRule.Name)
            || (query != m_CurrentRule.QueryString)
            || (isActive != isCurrentRuleActive))
        {
            var ret = await MessageBox.Show(m_MainWindow, "Save", "Do you want to save the modified gate.", MessageKind.Alert);
            if (ret.DialogResult)
            {
                Save_Click(null, null);
            }
        }
    }

    string ReplaceFirstNameTag(string queryString, string newName)
    {
        // The lazy match with Singleline stops at the nearest closing tag even across newlines,
        // and the count of 1 replaces only the first match. For example,
        // "<Name>A</Name>…<Name>B</Name>" with the name "X&Y" becomes
        // "<Name>X&amp;Y</Name>…<Name>B</Name>". If no tag is present, the string comes back
        // unchanged.
        Regex regex = new Regex(@"<Name>.*?</Name>", RegexOptions.Singleline);
        // Escaping turns &, <, >, quotes and apostrophes into entities, so a typed name cannot
        // break the surrounding markup.
        string escapedName = SecurityElement.Escape(newName);
        string newNameTag = $"<Name>{escapedName}</Name>";
        return regex.Replace(queryString, newNameTag, 1);
    }
}
