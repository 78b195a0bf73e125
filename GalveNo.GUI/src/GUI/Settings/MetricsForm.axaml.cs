/*
 * Provides the settings panel for trend-metric queries, with a tree of query groups and queries
 * next to editors for the selected item. Tree selection decides which editor is visible and loads
 * the item through UpdateRule or UpdateGroup, which store it in the shared current-item fields.
 * The save and remove handlers act on whichever item was loaded last: they write the editor values
 * back, refresh the tree and save the project. CheckDataSaved compares the editors with the stored
 * rule and can call Save_Click with a null sender, which saves without re-running the query.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using IxlaVel.Windows;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalveNo.API.Query;
using GalveNo.GUI.Components;
using GalveNo.Helpers;


namespace GalveNo.GUI.Settings
{
    public partial class MetricsForm : UserControl, IXDependForm
    {
        CCQueryResult currentResult = null;

        /// <summary>
        /// The owning view, used for project settings, dialogs, saving and the project-loaded
        /// check.
        /// </summary>
        MainView m_MainWindow;
        Query m_CurrentRule;
        QueryGroup m_CurrentGroup;
        /// <summary>
        /// Set by both UpdateRule and UpdateGroup, so it follows the most recently loaded item of
        /// either kind.
        /// </summary>
        TreeViewItem associatedTreeViewItem;
        ConfigSettings m_ConfigSettings;



        public MetricsForm(MainView mainWindow)
        {
            InitializeComponent();
            m_ConfigSettings = mainWindow.ConfigSettings;

            m_MainWindow = mainWindow;
            CodeQuery.HidePropertyGrid();
            CodeQuery.Init(mainWindow);

            // Only queries of type TrendMetric are put in the tree; if the returned item holds a
            // Query, it is loaded straight away.
            TreeViewItem rootItem = QueriesTreeView.PopulateSettings(m_ConfigSettings, QueryType.TrendMetric);

            // Subscribing here lets every later selection in the tree update the editors.
            QueriesTreeView.SettingTreeView.SelectionChanged += SettingTreeView_SelectionChanged;
            QueriesTreeView.InitMainView(mainWindow);

            if (rootItem != null && rootItem.Tag is Query)
                UpdateRule(rootItem.Tag as Query, rootItem);

        }

        public void ShowQueryConfig(Query query)
        {
            TreeViewItem item = QueriesTreeView.GetQueryTreeViewItem(query);
            if (item != null)
            {
                TreeViewHelper.ExpandAndSelectItem(QueriesTreeView.SettingTreeView, item);

                RuleSettings.IsVisible = true;
                GroupSettings.IsVisible = false;
                UpdateRule(query, item);
            }
        }

        /// <summary>
        /// The root item, a query and a group each get a different panel layout; any other
        /// selection leaves the panels unchanged.
        /// </summary>
        void SettingTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TreeViewItem item = QueriesTreeView.SettingTreeView.SelectedItem as TreeViewItem;

            // Root item is selected
            if (item == QueriesTreeView.rootItem)
            {
                // The root reuses the group panel, but hides the name, header and add-rule parts.
                GroupSettings.IsVisible = true;
                GroupName.IsVisible = false;
                GroupSettingsHeader.IsVisible = false;
                AddRuleBorder.IsVisible = false;
                RuleSettings.IsVisible = false;

            }
            else if (item != null && item.Tag is Query)
            {
                RuleSettings.IsVisible = true;
                GroupSettings.IsVisible = false;

                UpdateRule(item.Tag as Query, item);
            }
            else if (item != null && item.Tag is QueryGroup)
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
            if (group == null)
                return;
            associatedTreeViewItem = treeViewItem;

            m_CurrentGroup = group;
            GroupNameTextBox.Text = group.Name;
            // Flags are stored as strings, so anything other than exactly "True", such as "true",
            // shows as off.
            ActiveGroupToggleSwitch.IsChecked = group.Active == "True";
            ReportToggleSwitch.IsChecked = group.ShownInReport == "True";
        }

        public void UpdateRule(Query rule, TreeViewItem treeViewItem)
        {
            if (rule == null)
                return;

            associatedTreeViewItem = treeViewItem;
            m_CurrentRule = rule;

            NameTextBox.Text = rule.Name;
            CodeQuery.SetQuery(rule.QueryString);
            ActiveToggleSwitch.IsChecked = rule.Active == "True";

            // Loading a rule also runs its query, so results follow the selection.
            TestRule();
        }

        /// <summary>
        /// Writes the flags back as "True"/"False" strings to match how UpdateGroup reads them.
        /// </summary>
        async void SaveGroup_Click(object sender, RoutedEventArgs e)
        {
            m_CurrentGroup.Name = GroupNameTextBox.Text;
            if(ActiveGroupToggleSwitch.IsChecked.Value)
                m_CurrentGroup.Active = "True";
            else
                m_CurrentGroup.Active = "False";

            if (ReportToggleSwitch.IsChecked.Value)
                m_CurrentGroup.ShownInReport = "True";
            else
                m_CurrentGroup.ShownInReport = "False";


            QueriesTreeView.UpdateGroupName(m_CurrentGroup);

            m_MainWindow.SaveProject(true);
        }

        async void Save_Click(object sender, RoutedEventArgs e)
        {
            // Check if query is changed
            bool isQueryChanged = false;

            m_CurrentRule.Name = NameTextBox.Text;
            if (ActiveToggleSwitch.IsChecked.Value)
                m_CurrentRule.Active = "True";
            else
                m_CurrentRule.Active = "False";


            // 更新 QueryString（修改 XML 中的 Name 标签）
            isQueryChanged = CodeQuery.GetQuery() != m_CurrentRule.QueryString;
            // The stored query gets its first Name tag replaced by the text-box name; for example,
            // editor text "<Name>Old</Name>" with name "New" is stored as "<Name>New</Name>".
            m_CurrentRule.QueryString = ReplaceFirstNameTag(CodeQuery.GetQuery(), NameTextBox.Text);

            QueriesTreeView.UpdateRuleName(m_CurrentRule);

            m_MainWindow.SaveProject(true);

            // A null sender comes from CheckDataSaved, so saving from that prompt never re-runs
            // the query.
            if (isQueryChanged && sender != null)
                TestRule();
        }

        void TestRule()
        {
            if (m_MainWindow.IsProjectLoaded)
                CodeQuery.ExecuteQuery();
        }

        async void Remove_Click(object sender, RoutedEventArgs e)
        {
            // The rule is removed only after the user confirms: first from its parent group's
            // Queries list, then from the tree, and then the project is saved.
            MesageResult result = await MessageBox.Show(m_MainWindow, "Remove rule", "Are you sure to remove the rule", MessageKind.Alert);
            if (result.DialogResult)
            {
                QueryGroup parent = QueriesTreeView.GetQueryParent(m_CurrentRule);
                if (parent != null)
                {
                    parent.Queries.Remove(m_CurrentRule);
                }

                QueriesTreeView.RemoveQuery(m_CurrentRule);

                m_MainWindow.SaveProject(true);
            }
        }

        async void AddGroup_Click(object sender, RoutedEventArgs e)
        {
            // New groups are added relative to the last loaded group.
            QueriesTreeView.AddNewGroup(m_CurrentGroup, null);
        }

        async void AddRule_Click(object sender, RoutedEventArgs e)
        {
            QueriesTreeView.AddNewRule(m_CurrentGroup);
        }

        async void RemoveGroup_Click(object sender, RoutedEventArgs e)
        {
            MesageResult result = await MessageBox.Show(m_MainWindow, "Remove Group", "Are you sure to remove the group", MessageKind.Alert);
            if (result.DialogResult)
            {
                QueriesTreeView.RemoveGroup(m_CurrentGroup);

                m_MainWindow.SaveProject(true);
            }
        }

        /// <summary>
        /// Only rule edits are checked; unsaved group edits are not prompted for.
        /// </summary>
        async Task IXDependForm.CheckDataSaved()
        {
            if (m_CurrentRule == null)
                return;

            string name = NameTextBox.Text;
            string query = CodeQuery.GetQuery();
            bool isActive = ActiveToggleSwitch.IsChecked.Value;

            bool isCurrentRuleActive = m_CurrentRule.Active == "True";
            bool isCurrentRuleCritical = m_CurrentRule.IsCriticalRule == "True";

            // A difference in name, query text or active state triggers the save prompt.
            if ((NameTextBox.Text != m_CurrentRule.Name) ||
                (query != m_CurrentRule.QueryString) ||
                (isActive != isCurrentRuleActive)
                )
            {
                MesageResult ret = await MessageBox.Show(m_MainWindow, "Save", "Do you want to save the modified rule.", MessageKind.Alert);
                if (ret.DialogResult)
                {
                    Save_Click(null, null);
                }
            }
        }

        private string ReplaceFirstNameTag(string queryString, string newName)
        {
            // 使用正则表达式替换第一个 <Name>...</Name>
            var regex = new System.Text.RegularExpressions.Regex("<Name>.*?</Name>", System.Text.RegularExpressions.RegexOptions.Singleline);
            // Escape turns XML-special characters into entities, so "A<B" becomes
            // "<Name>A&lt;B</Name>".
            string replacement = "<Name>" + System.Security.SecurityElement.Escape(newName) + "</Name>";
            // The lazy pattern with Singleline matches the shortest Name element, even across line
            // breaks. The count of 1 limits replacement to the first one, and text with no Name
            // tag is returned unchanged.
            return regex.Replace(queryString, replacement, 1);
        }

    }
}
