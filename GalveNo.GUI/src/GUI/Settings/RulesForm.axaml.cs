/*
 * Edits rules and rule groups shown in a tree, either against the project settings (first
 * constructor) or against a separate rule file (second constructor). Selecting a tree node first
 * runs the IXDependForm check, which offers to save edits on the node being left. It then shows
 * the rule panel or the group panel and loads that node's data. Save handlers copy the panel back
 * into the current Query or QueryGroup and rewrite the Name and RuleID tags inside the query text.
 * They persist through the tree's rule-file save when m_RuleFile is set, otherwise through the
 * main view's project save. Flags are stored as the strings "True" and "False".
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.API.Query;
using GalveNo.Helpers;
using GalveNo.GUI.Components;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IxlaVel.Windows;

namespace GalveNo.GUI.Settings
{
    /// <summary>
    /// Interaction logic for RulesForm.axaml
    /// </summary>
    public partial class RulesForm : UserControl, IXDependForm
    {
        GalveNo.API.Query.CCQueryResult? currentResult;

        MainView m_MainWindow;
        /// <summary>
        /// Rule last loaded by UpdateRule; Save_Click writes the rule panel into it and
        /// CheckDataSaved compares the panel against it.
        /// </summary>
        Query? m_CurrentRule;
        /// <summary>
        /// Group last loaded by UpdateGroup, and reset to null when the root node is selected;
        /// while null, SaveGroup_Click and RemoveGroup_Click act on m_RuleFile instead of a group.
        /// </summary>
        QueryGroup? m_CurrentGroup;
        ConfigSettings m_ConfigSettings;
        /// <summary>
        /// Set only by the second constructor; when non-null, saves go to the rule file through the
        /// tree, and the root node's active toggle edits the file itself.
        /// </summary>
        private readonly RuleFile? m_RuleFile;

        /// <summary>
        /// Project mode: fills the tree from the config settings. When PopulateSettings returns a
        /// node tagged with a Query, that rule is loaded directly and recorded as the previous
        /// selection, so the first selection change checks it for unsaved edits.
        /// </summary>
        public RulesForm(MainView mainWindow)
        {
            InitializeComponent();
            m_ConfigSettings = mainWindow.ConfigSettings;

            this.m_MainWindow = mainWindow;

            CodeQuery.HidePropertyGrid();
            CodeQuery.Init(mainWindow);

            var item = RulesTreeView.PopulateSettings(m_ConfigSettings, QueryType.Rule);
            // Attached after populating, so the handler only sees selection changes made after the
            // tree is filled.
            RulesTreeView.SettingTreeView.SelectionChanged += SettingTreeView_SelectionChanged;
            RulesTreeView.InitMainView(mainWindow);
            if (item != null && item.Tag is Query cc)
            {
                UpdateRule(cc, item);
                _previousSelectedItem = item;
            }
        }

        /// <summary>
        /// Rule-file mode: shows both add buttons and fills the tree from the file. Because the
        /// selection handler is attached before the returned node is selected, the handler fills
        /// the panel for it, rather than a direct UpdateRule call as in the other constructor.
        /// </summary>
        public RulesForm(MainView mainWindow, RuleFile rulesFile)
        {
            InitializeComponent();
            m_RuleFile = rulesFile;
            this.m_MainWindow = mainWindow;

            CodeQuery.HidePropertyGrid();
            CodeQuery.Init(mainWindow);

            this.AddRulesGroupBorder.IsVisible = true;
            this.AddRuleBorder.IsVisible = true;

            var item = RulesTreeView.PopulateRulesFileSettings(rulesFile, m_MainWindow);
            RulesTreeView.SettingTreeView.SelectionChanged += SettingTreeView_SelectionChanged;
            RulesTreeView.InitMainView(mainWindow);
            if (item != null)
            {
                TreeViewHelper.ExpandAndSelectItem(this.RulesTreeView.SettingTreeView, item);
            }
        }

        /// <summary>
        /// Selects the tree node of a given query and shows the rule panel. Reselecting a node that
        /// is already selected is not expected to raise a selection change, so in that case
        /// UpdateRule is called directly to reload the panel.
        /// </summary>
        public void ShowQueryConfig(Query cc)
        {
            var item = RulesTreeView.GetQueryTreeViewItem(cc);

            if (item != null)
            {
                // Read before selecting, since afterwards it would be true either way.
                bool alreadySelected = RulesTreeView.SettingTreeView.SelectedItem == item;
                TreeViewHelper.ExpandAndSelectItem(this.RulesTreeView.SettingTreeView, item);
                this.RuleSettings.IsVisible = true;
                this.GroupSettings.IsVisible = false;
                if (alreadySelected)
                    UpdateRule(cc, item);
            }
        }

        /// <summary>
        /// Awaits the unsaved-edit check for _previousSelectedItem before reading the new
        /// selection. That way the prompt refers to the node being left, and its save uses the
        /// panel values still on screen.
        /// </summary>
        private async void SettingTreeView_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            await ((IXDependForm)this).CheckDataSaved();

            var clickedItem = RulesTreeView.SettingTreeView.SelectedItem as TreeViewItem;

            // Root node: shows the group panel without a name field. In rule-file mode the header
            // and both add buttons also appear; in project mode only the add-group button does.
            if (clickedItem == RulesTreeView.rootItem)
            {
                this.GroupSettings.IsVisible = true;
                this.GroupName.IsVisible = false;
                this.GroupSettingsHeader.IsVisible = false;
                this.AddRuleBorder.IsVisible = false;
                this.RuleSettings.IsVisible = false;
                if (this.m_RuleFile != null)
                {
                    this.AddRulesGroupBorder.IsVisible = true;
                    this.AddRuleBorder.IsVisible = true;
                    this.GroupSettingsHeader.IsVisible = true;
                }
                else
                    this.AddRulesGroupBorder.IsVisible = true;
                // Null here makes the group save and remove handlers act on the rule file rather
                // than on a group.
                m_CurrentGroup = null!;
            }
            else if (clickedItem != null && clickedItem.Tag is Query cc)
            {
                this.RuleSettings.IsVisible = true;
                this.GroupSettings.IsVisible = false;
                UpdateRule(cc, clickedItem);
            }
            else if (clickedItem != null && clickedItem.Tag is QueryGroup group)
            {
                this.GroupSettings.IsVisible = true;
                this.GroupName.IsVisible = true;
                this.GroupSettingsHeader.IsVisible = true;
                this.AddRuleBorder.IsVisible = true;
                this.RuleSettings.IsVisible = false;
                UpdateGroup(group, clickedItem);
            }

            // Recorded after the panel is loaded so the next change checks this node; for a Query
            // node UpdateRule has already stored the same value.
            _previousSelectedItem = clickedItem;
        }


        /// <summary>
        /// Loads a group into the group panel and makes it the current group. A null group leaves
        /// both the panel and m_CurrentGroup unchanged. A locked group ("True") gets a read-only
        /// name and no remove button.
        /// </summary>
        public void UpdateGroup(QueryGroup group, TreeViewItem treeViewItem)
        {
            if (group == null)
            {
                return;
            }

            m_CurrentGroup = group;

            if (group.Locked == "True")
            {
                this.GroupNameTextBox.IsEnabled = false;
                RemoveGroupButton.IsVisible = false;
            }
            else
            {
                this.GroupNameTextBox.IsEnabled = true;
                RemoveGroupButton.IsVisible = true;
            }

            this.GroupNameTextBox.Text = group.Name;
            this.ActiveGroupToggleSwitch.IsChecked = group.Active == "True" ? true : false;
            this.ReportToggleSwitch.IsChecked = group.ShownInReport == "True" ? true : false;
        }

        TreeViewItem? _previousSelectedItem;
        /// <summary>
        /// Loads a rule into the rule panel and makes it current, then runs its query when a
        /// project is loaded so the results match the selection. A null rule changes nothing.
        /// </summary>
        public void UpdateRule(Query rule, TreeViewItem treeViewItem)
        {
            if (rule == null)
            {
                return;
            }

            _previousSelectedItem = treeViewItem;
            m_CurrentRule = rule;

            // Locked rules keep their ID and name read-only and cannot be removed from this panel.
            if (rule.Locked == "True")
            {
                this.RuleIdTextBox.IsEnabled = false;
                this.NameTextBox.IsEnabled = false;
                RemoveButton.IsVisible = false;
            }
            else
            {
                this.RuleIdTextBox.IsEnabled = true;
                this.NameTextBox.IsEnabled = true;
                RemoveButton.IsVisible = true;
            }

            // IsCriticalRule takes precedence. Otherwise the severity comes from the query text,
            // and if none is found the severity text from the previous rule stays on screen.
            if (rule.IsCriticalRule == "True")
            {
                this.SeverityValue.Text = "Critical";
            }
            else
            {
                string? severity = QueryAnalyzer.TryExtractSeverity(rule.QueryString);
                if (severity != null)
                {
                    this.SeverityValue.Text = severity;
                }
            }

            this.RuleIdTextBox.Text = rule.RuleId;
            this.NameTextBox.Text = rule.Name;

            // The editor gets the stored query text; CheckDataSaved later compares GetQuery
            // against that stored text to detect edits.
            CodeQuery.SetQuery(rule.QueryString);

            this.ActiveToggleSwitch.IsChecked = rule.Active == "True" ? true : false;

            if (m_MainWindow.IsProjectLoaded)
                TestRule();
        }

        /// <summary>
        /// Writes the group panel into the current group and persists it. With no current group
        /// (root selected) in rule-file mode, only the active toggle is used, setting the rule
        /// file's Active flag before the project is saved. IsChecked.Value needs the toggles to
        /// hold a definite state.
        /// </summary>
        private async void SaveGroup_Click(object? sender, RoutedEventArgs e)
        {
            if (m_CurrentGroup != null)
            {
                this.m_CurrentGroup.Name = this.GroupNameTextBox.Text;
                if (this.ActiveGroupToggleSwitch.IsChecked.Value)
                    this.m_CurrentGroup.Active = "True";
                else
                    this.m_CurrentGroup.Active = "False";

                if (this.ReportToggleSwitch.IsChecked.Value)
                    this.m_CurrentGroup.ShownInReport = "True";
                else
                    this.m_CurrentGroup.ShownInReport = "False";

                // Refreshes the node's caption so the tree shows the new name.
                RulesTreeView.UpdateGroupName(m_CurrentGroup);
                if (m_RuleFile != null)
                    RulesTreeView.SaveRulesFile();
                else
                    m_MainWindow.SaveProject(true);
            }
            else if (m_RuleFile != null)
            {
                if (this.ActiveGroupToggleSwitch.IsChecked.Value)
                    this.m_RuleFile.Active = "True";
                else
                    this.m_RuleFile.Active = "False";
                m_MainWindow.SaveProject(true);
            }
        }

        /// <summary>
        /// Commits the rule panel. A Name or RuleID tag edited in the query text replaces the text
        /// box value only while the box still holds the stored value; a box edit wins and is
        /// written back into the query. Example: stored name A, tag changed to B, box still A, so
        /// the box becomes B; if the box was changed to C, the tag becomes C.
        /// </summary>
        private async void Save_Click(object? sender, RoutedEventArgs e)
        {
            var isQueryChanged = false;

            var name = QueryAnalyzer.TryExtractName(this.CodeQuery.GetQuery());

            if (name != null && name != this.m_CurrentRule.Name && this.NameTextBox.Text == this.m_CurrentRule.Name)
            {
                this.NameTextBox.Text = name;
            }

            var ruleId = QueryAnalyzer.TryExtractTagValue(this.CodeQuery.GetQuery(), "RuleID");
            if (ruleId != null && ruleId != this.m_CurrentRule.RuleId && this.RuleIdTextBox.Text == this.m_CurrentRule.RuleId)
            {
                this.RuleIdTextBox.Text = ruleId;
            }

            m_CurrentRule.Name = this.NameTextBox.Text;
            m_CurrentRule.RuleId = this.RuleIdTextBox.Text;

            if (this.ActiveToggleSwitch.IsChecked.Value)
                this.m_CurrentRule.Active = "True";
            else
                this.m_CurrentRule.Active = "False";

            // Order matters: the editor text is read first, then its first Name and RuleID tags
            // are rewritten to the box values, so the stored query and the boxes agree.
            m_CurrentRule.QueryString = CodeQuery.GetQuery();
            m_CurrentRule.QueryString = ReplaceFirstNameTag(this.m_CurrentRule.QueryString, NameTextBox.Text);
            m_CurrentRule.QueryString = ReplaceFirstRuleIdTag(this.m_CurrentRule.QueryString, RuleIdTextBox.Text);

            string? severity = QueryAnalyzer.TryExtractSeverity(m_CurrentRule.QueryString);
            if (severity != null)
            {
                this.SeverityValue.Text = severity;
            }

            RulesTreeView.UpdateRuleName(m_CurrentRule);

            if (m_RuleFile != null)
                RulesTreeView.SaveRulesFile();
            else
                m_MainWindow.SaveProject(true);

            // Pushed back so the editor shows the rewritten tags, and a later CheckDataSaved
            // comparison finds no difference.
            CodeQuery.SetQuery(m_CurrentRule.QueryString);

            // CheckDataSaved calls this handler with a null sender, which keeps the query from
            // running on that path.
            if (isQueryChanged && sender != null)
                TestRule();
        }

        /// <summary>
        /// Runs the editor's query only while a project is loaded.
        /// </summary>
        void TestRule()
        {
            if (m_MainWindow.IsProjectLoaded)
                CodeQuery.ExecuteQuery();
        }

        /// <summary>
        /// After confirmation, removes the current rule. In rule-file mode the tree removes it and
        /// the file is saved. In project mode the rule is first taken out of its parent group's
        /// Queries list, then removed from the tree, and the project is saved.
        /// </summary>
        private async void Remove_Click(object? sender, RoutedEventArgs e)
        {
            var result = await IxlaVel.Windows.MessageBox.Show(m_MainWindow, "Remove rule", "Are you sure to remove the rule", MessageKind.Alert);
            if (result.DialogResult)
            {
                if (m_RuleFile != null)
                {
                    RulesTreeView.RemoveQuery(m_CurrentRule!);
                    if (m_RuleFile != null)
                        RulesTreeView.SaveRulesFile();
                }
                else
                {
                    // Looked up before the tree node is removed.
                    QueryGroup? parent = RulesTreeView.GetQueryParent(m_CurrentRule!);
                    if (parent != null)
                    {
                        parent.Queries.Remove(m_CurrentRule!);
                    }
                    RulesTreeView.RemoveQuery(m_CurrentRule!);
                    m_MainWindow.SaveProject(true);
                }
            }
        }

        /// <summary>
        /// Passes the current group (null at the root) and the rule file to the tree, which creates
        /// the group.
        /// </summary>
        private async void AddGroup_Click(object? sender, RoutedEventArgs e)
        {
            RulesTreeView.AddNewGroup(this.m_CurrentGroup, this.m_RuleFile);
        }

        /// <summary>
        /// Hands only the new group to the tree's PopulateSonarGroup.
        /// </summary>
        public void AddNewGroup(QueryGroup? parent, QueryGroup group)
        {
            RulesTreeView.PopulateSonarGroup(group);
        }

        /// <summary>
        /// The tree adds the new rule under the current group.
        /// </summary>
        private async void AddRule_Click(object? sender, RoutedEventArgs e)
        {
            RulesTreeView.AddNewRule(m_CurrentGroup);
        }

        private async void AddQuery_Click(object? sender, RoutedEventArgs e)
        {
            RulesTreeView.AddNewQuery(this.m_CurrentGroup);
        }

        /// <summary>
        /// Removes the group's node through the tree; unlike RemoveGroup_Click it asks nothing and
        /// saves nothing.
        /// </summary>
        public void RemoveGroup(QueryGroup group)
        {
            RulesTreeView.RemoveGroup(group);
        }

        /// <summary>
        /// With a group selected, removes it after confirmation and saves the file or the project.
        /// With the root selected in rule-file mode, it removes the whole rule file through the
        /// main view instead.
        /// </summary>
        private async void RemoveGroup_Click(object? sender, RoutedEventArgs e)
        {
            if (m_CurrentGroup != null)
            {
                var result = await IxlaVel.Windows.MessageBox.Show(m_MainWindow, "Remove Group", "Are you sure to remove the group", MessageKind.Alert);
                if (result.DialogResult)
                {
                    RulesTreeView.RemoveGroup(m_CurrentGroup);
                    if (m_RuleFile != null)
                        RulesTreeView.SaveRulesFile();
                    else
                        m_MainWindow.SaveProject(true);
                }
            }
            else if (m_RuleFile != null)
            {
                var result = await IxlaVel.Windows.MessageBox.Show(m_MainWindow, "Remove Rule File", "Are you sure to remove the rule file", MessageKind.Alert);
                if (result.DialogResult)
                {
                    m_MainWindow.RemoveRuleFile(m_RuleFile);
                    m_MainWindow.SaveProject(true);
                }
            }
        }

        /// <summary>
        /// Compares the panel for the node being left with the object it was loaded from, and asks
        /// whether to save when they differ. Rule nodes compare name, query text and active state;
        /// group nodes compare name, active and report flags; rule-file nodes compare only the
        /// active toggle. The save handlers are async void, so the save they start is not awaited
        /// here.
        /// </summary>
        async Task IXDependForm.CheckDataSaved()
        {
            var clickedItem = this._previousSelectedItem;
            if (clickedItem != null && clickedItem.Tag is Query cc)
            {
                if (m_CurrentRule != null)
                {
                    string name = NameTextBox.Text;
                    string query = this.CodeQuery.GetQuery();
                    bool isActive = this.ActiveToggleSwitch.IsChecked.Value;

                    bool isCurrentRuleActive = m_CurrentRule.Active == "True" ? true : false;
                    bool isCurrentRuleCritical = m_CurrentRule.IsCriticalRule == "True" ? true : false;

                    if ((this.NameTextBox.Text != m_CurrentRule.Name || query != m_CurrentRule.QueryString)
                        || isActive != isCurrentRuleActive)
                    {
                        var ret = await IxlaVel.Windows.MessageBox.Show(m_MainWindow, "Save", "Do you want to save the modified rule.", MessageKind.Alert);
                        if (ret.DialogResult)
                        {
                            // A null sender marks the call as coming from this check.
                            this.Save_Click(null, null!);
                        }
                    }
                }
            }
            else if (clickedItem != null && clickedItem.Tag is QueryGroup qg)
            {
                if (m_CurrentGroup != null)
                {
                    string name = GroupNameTextBox.Text;
                    bool isActive = this.ActiveGroupToggleSwitch.IsChecked.Value;
                    bool isShowinReport = this.ReportToggleSwitch.IsChecked.Value;

                    bool isCurrentRuleActive = m_CurrentGroup.Active == "True" ? true : false;
                    bool isCurrentShowInReport = m_CurrentGroup.ShownInReport == "True" ? true : false;

                    if ((this.GroupNameTextBox.Text != m_CurrentGroup.Name || isActive != isCurrentRuleActive) || isShowinReport != isCurrentShowInReport)
                    {
                        var ret = await IxlaVel.Windows.MessageBox.Show(m_MainWindow, "Save", "Do you want to save the modified group.", MessageKind.Alert);
                        if (ret.DialogResult)
                        {
                            this.SaveGroup_Click(null, null!);
                        }
                    }
                }
            }
            else if (clickedItem != null && clickedItem.Tag is RuleFile rf)
            {
                // Rule-file nodes share the group panel's active toggle, the same one
                // SaveGroup_Click writes into m_RuleFile.
                if (m_RuleFile != null)
                {
                    bool isActive = this.ActiveGroupToggleSwitch.IsChecked.Value;

                    bool isCurrentRuleActive = m_RuleFile.Active == "True" ? true : false;

                    if (isActive != isCurrentRuleActive)
                    {
                        var ret = await IxlaVel.Windows.MessageBox.Show(m_MainWindow, "Save", "Do you want to save the modified rule file.", MessageKind.Alert);
                        if (ret.DialogResult)
                        {
                            this.SaveGroup_Click(null, null!);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Rewrites only the first Name element. The lazy match with Singleline stops at the
        /// nearest closing tag, even across lines, and the new value is XML-escaped so characters
        /// like &lt; or &amp; cannot break the tag. Text without the tag comes back unchanged.
        /// Example: "&lt;Name&gt;a&lt;/Name&gt;&lt;Name&gt;b&lt;/Name&gt;" with "x&amp;y" gives
        /// "&lt;Name&gt;x&amp;amp;y&lt;/Name&gt;&lt;Name&gt;b&lt;/Name&gt;".
        /// </summary>
        private string ReplaceFirstNameTag(string queryString, string newName)
        {
            // Create the regex pattern for the "Name" tag
            var regex = new Regex(@"<Name>.*?</Name>", RegexOptions.Singleline);

            // Prepare the replacement string
            var replacement = $"<Name>{System.Security.SecurityElement.Escape(newName)}</Name>";

            // Replace only the first match
            return regex.Replace(queryString, replacement, 1);
        }

        /// <summary>
        /// Same as ReplaceFirstNameTag but for the first RuleID element; newName here carries the
        /// rule ID.
        /// </summary>
        private string ReplaceFirstRuleIdTag(string queryString, string newName)
        {
            // Create the regex pattern for the "RuleID" tag
            var regex = new Regex(@"<RuleID>.*?</RuleID>", RegexOptions.Singleline);

            // Prepare the replacement string
            var replacement = $"<RuleID>{System.Security.SecurityElement.Escape(newName)}</RuleID>";

            // Replace only the first match
            return regex.Replace(queryString, replacement, 1);
        }
    }
}
