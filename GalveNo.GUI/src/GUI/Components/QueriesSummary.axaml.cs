/*
 * Shows configured rules or queries in two linked trees, each node carrying a status icon. The
 * left tree (SettingTreeView) holds a root item and the group hierarchy. The right tree
 * (QueriesTreeView) holds the selected group's subgroups plus its queries with occurrence counts.
 * PopulateSettings builds the left tree for one kind, and selecting a group there rebuilds the
 * right tree through PopulateGroups, which records dictionaries from groups and queries to their
 * tree items, parents, names and icon images. Change events from the main view's ConfigSettings
 * then repaint only those recorded images and counts, walking up parent chains and ending with the
 * root icon.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Threading;
using AvaloniaEdit.Utils;
using Avalonia.Styling;
using Avalonia.Platform;
using System;
using System.Collections.Generic;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.Issue;
using GalveNo.API.Localization;
using GalveNo.GUI;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;



namespace GalveNo.GUI.Components
{
    public partial class QueriesSummary : UserControl
    {
        /// <summary>
        /// Icon of the root item, set by CreateRulesItem or CreateQueriesItem; it stays null until
        /// PopulateSettings runs, which is why the result handler checks it before repainting.
        /// </summary>
        private Image m_rootStatus;

        public QueriesSummary()
        {
            // InitializeComponent loads the markup that creates SettingTreeView and
            // QueriesTreeView, so the handler can only be attached after it.
            InitializeComponent();
            SettingTreeView.SelectionChanged += SettingTreeView_SelectionChanged;
        }

        /// <summary>
        /// Configuration passed to PopulateSettings; GetRootStatus reads its groups, so the
        /// result-changed handler relies on PopulateSettings having run first.
        /// </summary>
        private ConfigSettings m_ConfigSettings;

        private MainView m_MainWindow;

        /// <summary>
        /// Subscribes to the main view's ConfigSettings change events so icons and counts follow
        /// later results without rebuilding either tree.
        /// </summary>
        public void InitMainView(MainView mainView)
        {
            m_MainWindow = mainView;
            m_MainWindow.ConfigSettings.QueryResultChanged += ConfigSettings_QueryResultChanged;
            m_MainWindow.ConfigSettings.QueryGroupChanged += ConfigSettings_QueryGroupChanged;
        }

        private void ConfigSettings_QueryGroupChanged(object sender, GroupModifiedEventArgs e)
        {
            // Recomputes the group's icon and applies it to both the left-tree and right-tree
            // images, since one group may appear in both trees.
            var newPath = GetGroupIcon(e.QueryGroup);
            if (m_GroupsStatus.ContainsKey(e.QueryGroup))
                m_GroupsStatus[e.QueryGroup].Source = new Bitmap(AssetLoader.Open(new Uri(newPath)));
            if (m_GroupsStatus2.ContainsKey(e.QueryGroup))
                m_GroupsStatus2[e.QueryGroup].Source = new Bitmap(AssetLoader.Open(new Uri(newPath)));
        }

        /// <summary>
        /// Repaints one query after a result change: its own icon and count, then every ancestor
        /// group's icon, then the root icon. Only items already registered in the dictionaries are
        /// touched, so queries outside the current right tree are skipped.
        /// </summary>
        private void ConfigSettings_QueryResultChanged(object sender, ConfigModifiedEventArgs e)
        {
            var query=e.Query;
            var newPath=GetQueryIcon(query);
            if (m_QueriesStatus.ContainsKey(query))
                m_QueriesStatus[query].Source = new Bitmap(AssetLoader.Open(new Uri(newPath)));
            if (m_QueriesNbOccurences.ContainsKey(query))
                m_QueriesNbOccurences[query].Text = query.NbOccurences.ToString();

            // Walks up through Parent until null so each enclosing group shows a status recomputed
            // from its own Status.
            var parentgroup = query.Parent;
            while (parentgroup != null)
            {
                var newPath2 = GetGroupIcon(parentgroup);
                if (m_GroupsStatus.ContainsKey(parentgroup))
                    m_GroupsStatus[parentgroup].Source = new Bitmap(AssetLoader.Open(new Uri(newPath2)));
                if (m_GroupsStatus2.ContainsKey(parentgroup))
                    m_GroupsStatus2[parentgroup].Source = new Bitmap(AssetLoader.Open(new Uri(newPath2)));
                parentgroup = parentgroup.Parent;
            }

            // Runs after the parent walk so an Error result overwrites the normal group icons
            // along the whole chain with the error icon.
            if (query.Status == QueryStatus.Error)
            {
                UpdateQueryError(query);
            }
            // The root icon is recomputed from all rule groups rather than from this query alone.
            var newStatus = GetRootStatus();
            var newPath3 = GetStatusIcon2(newStatus);
            if(m_rootStatus!=null)
                m_rootStatus.Source = new Bitmap(AssetLoader.Open(new Uri(newPath3)));

        }

        private string GetThemeAwareIconPath(string relativePath)
        {
            var isDarkTheme = Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;

            if (isDarkTheme)
            {
                // Replace /Assets/ with /Assets/Dark/
                return relativePath.Replace("/Assets/", "/Assets/Dark/");
            }

            return relativePath;
        }

        /// <summary>
        /// Picks a query's icon. Error wins first. In Query mode every other query gets the plain
        /// query icon. In Rule mode an Active value of "False" gives the disabled icon, and
        /// otherwise Critical, Warning or any other status maps to critical, warning or ok.
        /// </summary>
        private string GetQueryIcon(Query query)
        {
            if(query.Status== QueryStatus.Error)
                return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/StatusBigError32x32.png");

            if(m_Kind==QueryType.Query)
                return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/icons8-query-64.png");       
            else
            {
                // Active is compared as the string "False", so other spellings or values fall
                // through to the status icons.
                if (query.Active == "False")
                    return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/StatusBigDisabled32x32.png");

                var iconPath = "avares://XDepend.GUI/Assets/StatusBigDisabled32x32.png";
                if (query.Status == QueryStatus.Critical)
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigWarningCritical32x32.png";
                else if (query.Status == QueryStatus.Warning)
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigWarning32x32.png";
                else
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigOk32x32.png";

                return GetThemeAwareIconPath(iconPath);
            }
        }

        /// <summary>
        /// Same mapping as GetQueryIcon, but it works from a bare status with no Active check; both
        /// the root item and UpdateQueryError use it.
        /// </summary>
        private string GetStatusIcon2(QueryStatus status)
        {
            if (status == QueryStatus.Error)
                return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/StatusBigError32x32.png");

            if (m_Kind == QueryType.Query)
                return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/icons8-query-64.png");
            else
            {
                var iconPath = "avares://XDepend.GUI/Assets/StatusBigDisabled32x32.png";
                if (status == QueryStatus.Critical)
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigWarningCritical32x32.png";
                else if (status == QueryStatus.Warning)
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigWarning32x32.png";
                else
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigOk32x32.png";

                return GetThemeAwareIconPath(iconPath);
            }
        }

        /// <summary>
        /// Group variant of the mapping. Unlike GetQueryIcon, Active "False" is tested before
        /// Error, so a disabled group shows the disabled icon even when its status is Error.
        /// </summary>
        private string GetStatusIcon(QueryGroup group)
        {
            if (group.Active == "False")
                return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/StatusBigDisabled32x32.png");

            var status = group.Status;
            if (status == QueryStatus.Error)
                return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/StatusBigError32x32.png");

            if (m_Kind == QueryType.Query)
                return GetThemeAwareIconPath("avares://XDepend.GUI/Assets/icons8-query-64.png");
            else
            {
                var iconPath = "avares://XDepend.GUI/Assets/StatusBigDisabled32x32.png";
                if (status == QueryStatus.Critical)
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigWarningCritical32x32.png";
                else if (status == QueryStatus.Warning)
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigWarning32x32.png";
                else
                    iconPath = "avares://XDepend.GUI/Assets/StatusBigOk32x32.png";

                return GetThemeAwareIconPath(iconPath);
            }
        }

        /// <summary>
        /// Single entry point for group icons, used both when building items and when repainting
        /// them.
        /// </summary>
        private string GetGroupIcon(QueryGroup group)
        {
            var returnPath=GetStatusIcon(group);
            return returnPath;
        }

        /// <summary>
        /// Rebuilds the right tree for the group chosen in the left tree. Selecting the root item,
        /// or anything that is not a TreeViewItem tagged with a QueryGroup, leaves the right tree
        /// as it is.
        /// </summary>
        private void SettingTreeView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            var selectedItem = SettingTreeView.SelectedItem as TreeViewItem;
            if (selectedItem == rootItem)
            {
            }
            else
            {
                var rulesGroup = selectedItem != null ? selectedItem.Tag as QueryGroup : null;

                if (rulesGroup != null)
                {
                    this.QueriesTreeView.Items.Clear();
                    // Cleared before rebuilding so that PopulateGroups records the first query
                    // with occurrences from this group only.
                    m_firstQuery = null;
                    // addQueries true makes the rebuild create query items and register their
                    // images in m_GroupsStatus2, m_QueriesStatus and m_QueriesNbOccurences.
                    PopulateGroups(rulesGroup, null, true);
                }
            }
        }

        /// <summary>
        /// Root node of the left tree, labelled "Rules" or "Queries" by kind; selecting it does not
        /// change the right tree.
        /// </summary>
        public TreeViewItem rootItem = null;
        /// <summary>
        /// Query to containing group, filled for every matching query during both left-tree and
        /// right-tree builds.
        /// </summary>
        private Dictionary<Query, QueryGroup> m_QueriesParents = new Dictionary<Query, QueryGroup>();
        /// <summary>
        /// Group to parent group. It is only filled by PopulateRootGroups and PopulateGroupsTree,
        /// so only top-level groups and their direct children have entries.
        /// </summary>
        private Dictionary<QueryGroup, QueryGroup> m_GroupsParents = new Dictionary<QueryGroup, QueryGroup>();
        /// <summary>
        /// Query to its right-tree item. Each rebuild overwrites the entry with the newly created
        /// item.
        /// </summary>
        private Dictionary<Query, TreeViewItem> m_SettingTreeViewItems= new Dictionary<Query, TreeViewItem>();
        /// <summary>
        /// Group to tree item. Left and right builds both write here, so each entry holds whichever
        /// item was built last for that group.
        /// </summary>
        private Dictionary<QueryGroup, TreeViewItem> m_GroupsTreeviewItems = new Dictionary<QueryGroup, TreeViewItem>();

        /// <summary>
        /// Name-keyed lookups; a later entry with the same name replaces an earlier one.
        /// </summary>
        private Dictionary<string, Query> m_QueriesByNames = new Dictionary<string, Query>();
        private Dictionary<string, QueryGroup> m_GroupsByNames = new Dictionary<string, QueryGroup>();

        /// <summary>
        /// m_GroupsStatus holds the icons of groups in the left tree. m_GroupsStatus2
        /// holds those of the right tree. A group can sit in both, so
        /// refreshes update both.
        /// </summary>
        private Dictionary<QueryGroup, Image> m_GroupsStatus = new Dictionary<QueryGroup, Image>();
        /// <summary>
        /// Right-tree group icons, written when PopulateGroups runs with addQueries true.
        /// </summary>
        private Dictionary<QueryGroup, Image> m_GroupsStatus2 = new Dictionary<QueryGroup, Image>();
        /// <summary>
        /// Query icon and count widgets from the right tree, used to repaint a query on result
        /// changes.
        /// </summary>
        private Dictionary<Query, Image> m_QueriesStatus = new Dictionary<Query, Image>();
        private Dictionary<Query, TextBlock> m_QueriesNbOccurences = new Dictionary<Query, TextBlock>();

        /// <summary>
        /// The lookup helpers below return null when the key was never registered instead of
        /// throwing.
        /// </summary>
        public TreeViewItem GetGroupTreeViewItem(QueryGroup group)
        {
            if(m_GroupsTreeviewItems.ContainsKey(group)) return m_GroupsTreeviewItems[group];
            return null;
        }
        public TreeViewItem GetQueryTreeViewItem(Query query)
        {
            if (m_SettingTreeViewItems.ContainsKey(query)) return m_SettingTreeViewItems[query];
            return null;
        }
        public QueryGroup GetQueryParent(Query query)
        {
            if(m_QueriesParents.ContainsKey(query)) return m_QueriesParents[query];
            return null;
        }
        public QueryGroup GetGroupParent(QueryGroup childGroup)
        {
            if (m_GroupsParents.ContainsKey(childGroup)) return m_GroupsParents[childGroup];
            return null;
        }
        public Query GetRuleByName(string name)
        {
            if(m_QueriesByNames.ContainsKey(name)) return m_QueriesByNames[name];
            return null;
        }
        public QueryGroup GetGroupByName(string name)
        {
            if (m_GroupsByNames.ContainsKey(name)) return m_GroupsByNames[name];
            return null;
        }

        /// <summary>
        /// Renames a group in place. It relies on the header layout built by
        /// CreateGroupTreeViewItem, where child 1 is the label TextBlock, and it does nothing if
        /// the header has any other shape.
        /// </summary>
        public void UpdateGroupName(QueryGroup group)
        {
            if (m_GroupsTreeviewItems.ContainsKey(group))
            {
                var stackPanel = m_GroupsTreeviewItems[group].Header as StackPanel;
                if(stackPanel != null && stackPanel.Children.Count>1 && stackPanel.Children[1] is TextBlock)
                {
                    var textblock = stackPanel.Children[1] as TextBlock;
                    textblock.Text = group.Name;
                }
            }
        }

        /// <summary>
        /// Combines the statuses of rule groups, with Critical above Warning above Ok. For example,
        /// [Warning, Ok, Critical] gives Critical and [Ok, Warning] gives Warning. Error groups and
        /// non-rule groups are ignored, so with only Error groups the result is Ok. The result is
        /// never Error, which means that in Query mode GetStatusIcon2 always gives the root the
        /// query icon.
        /// </summary>
        private QueryStatus GetRootStatus()
        {
            QueryStatus status = QueryStatus.Ok;
            foreach (var group in m_ConfigSettings.Queries.Groups)
            {
                if (group.isRulesGroup)
                {
                    if (group.Status == QueryStatus.Critical)
                    {
                        status = QueryStatus.Critical;
                    }
                    else if (group.Status == QueryStatus.Warning && status != QueryStatus.Critical)
                    {
                        status = QueryStatus.Warning;
                    }
                    else if (group.Status == QueryStatus.Ok && status != QueryStatus.Critical && status != QueryStatus.Warning)
                    {
                        status = QueryStatus.Ok;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Builds the left tree for the given kind, expands and selects its first top-level group,
        /// and then selects a query. It adds a new root item without removing existing ones. It
        /// returns the first top-level group item, which is null when no groups match.
        /// </summary>
        public TreeViewItem PopulateSettings(ConfigSettings configSettings, QueryType kind, string queryName)
        {

            // Both fields must be set before anything else, because the icon helpers read m_Kind
            // and GetRootStatus reads m_ConfigSettings.
            this.m_ConfigSettings = configSettings;
            this.m_Kind = kind;
            var rootStatus = GetRootStatus();

            if (m_Kind == QueryType.Rule)
            {
                rootItem = CreateRulesItem(rootStatus);
                this.SettingTreeView.Items.Add(rootItem);

                PopulateGroupsTree();
            }
            else if (m_Kind == QueryType.Query)
            {
                rootItem = CreateQueriesItem(rootStatus);
                this.SettingTreeView.Items.Add(rootItem);

                PopulateGroupsTree();
            }

            TreeViewHelper.ExpandAndSelectItem(SettingTreeView, m_firstGroup);
            
            // The named query is selected only if it was registered during the build. Otherwise
            // the fallback uses m_firstQuery, which only a right-tree build fills, so with no
            // right tree built nothing is selected.
            if (queryName!=null && m_QueriesByNames.ContainsKey(queryName))
                this.SelectQueryByName(queryName);
            else if(m_firstQuery!=null && (m_firstQuery.Tag as Query)!=null)
                this.SelectQueryByName((m_firstQuery.Tag as Query).Name);
            
            return m_firstGroup;
        }

        /// <summary>
        /// Creates the "Rules" root and keeps its icon in m_rootStatus for later repaints.
        /// </summary>
        private TreeViewItem CreateRulesItem(QueryStatus status)
        {
            var iconPath = GetStatusIcon2(status);
            var (viewItem, resultImage) = CreateGroupTreeViewItem(Localization.Loc("Rules"), iconPath);
            var rootItem = viewItem;
            m_rootStatus= resultImage;
            return rootItem;
        }

        /// <summary>
        /// Queries counterpart of CreateRulesItem; it also stores the root icon in m_rootStatus.
        /// </summary>
        private TreeViewItem CreateQueriesItem(QueryStatus status)
        {
            
            var iconPath = GetStatusIcon2(status);
            var (viewItem, resultImage) = CreateGroupTreeViewItem(Localization.Loc("Queries"), iconPath);
            var rootItem = viewItem;
            m_rootStatus = resultImage;
            return rootItem;
        }

        /// <summary>
        /// First query item with NbOccurences above zero seen in the latest right-tree build, in
        /// depth-first order.
        /// </summary>
        TreeViewItem m_firstQuery = null;

        /// <summary>
        /// Rule or Query mode, set by PopulateSettings. It decides which groups and queries are
        /// shown and which icons the helpers return.
        /// </summary>
        QueryType m_Kind;    

        /// <summary>
        /// Recursively adds a group item under parentGroupItem, or at the top of the right tree
        /// when that is null. Child groups come before the group's own queries. With addQueries
        /// false only groups are built into the left tree, though matching query names and parents
        /// are still registered. With addQueries true query items are also created.
        /// </summary>
        private void PopulateGroups(QueryGroup group, TreeViewItem parentGroupItem, bool addQueries)
        {
            
            var iconPath = GetGroupIcon(group);
            
            var (viewItem,resultImage) = CreateGroupTreeViewItem(Localization.Loc(group.Name), iconPath);
            var groupItem = viewItem;
            m_GroupsTreeviewItems[group] = groupItem;
            if (addQueries)
                m_GroupsStatus2[group] = resultImage;
            else
                m_GroupsStatus[group] = resultImage;
            m_GroupsByNames[group.Name] = group;

            // Nested groups start expanded, whereas top-level items created by PopulateRootGroups
            // keep their default state.
            groupItem.IsExpanded = true;
            groupItem.Tag = group;

            if (parentGroupItem != null)
                parentGroupItem.Items.Add(groupItem);
            else
                this.QueriesTreeView.Items.Add(groupItem);


            foreach (var childGroup in group.Groups)
            {
                PopulateGroups(childGroup, groupItem, addQueries);
            }
            foreach (var rule in group.Queries)
            {
                
                // Keeps only queries of the current kind with a non-empty name; the name check
                // matters because m_QueriesByNames is keyed by name.
                if (rule.QueryType == m_Kind && rule.Name!="")
                {
                    m_QueriesByNames[rule.Name] = rule;
                    m_QueriesParents[rule]= group;
                    if (addQueries)
                    {
                        var iconPath2= GetQueryIcon(rule);
                        var (queryItem, statusImage, nbOccTextBlock) = CreateQueryTreeViewItem(Localization.Loc(rule.Name), rule.NbOccurences, iconPath2);
                        m_QueriesStatus[rule] = statusImage;
                        m_QueriesNbOccurences[rule] = nbOccTextBlock;
                        // queriesDefinitions is cleared only in PopulateGroupsTree, so each
                        // right-tree rebuild adds the new items to it.
                        queriesDefinitions.Add(queryItem);
                        queryItem.ContextMenu= new ContextMenu();
                        queryItem.Tag = rule;
                        groupItem.Items.Add(queryItem);
                        m_SettingTreeViewItems[rule] = queryItem;
                        // Since child groups are visited first, the first query with occurrences
                        // may come from a nested group before the group's own queries.
                        if (m_firstQuery == null && rule.NbOccurences>0)
                            m_firstQuery = queryItem;

                        // A query already in Error at build time paints its ancestor icons
                        // immediately, just as a later result change would.
                        if (rule.Status == QueryStatus.Error)
                        {
                            UpdateQueryError(rule);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set of every query item created by right-tree builds.
        /// </summary>
        HashSet<TreeViewItem> queriesDefinitions = new HashSet<TreeViewItem>();

        /// <summary>
        /// Sets every ancestor group's icon in both trees to the icon for the query's status, which
        /// is the Error icon for its two callers, overriding the groups' own statuses.
        /// </summary>
        private void UpdateQueryError(Query query)
        {
            for (var group = query.Parent; group != null; group = group.Parent)
            {
                var iconPath = GetStatusIcon2(query.Status);
                if (m_GroupsStatus.ContainsKey(group))
                    m_GroupsStatus[group].Source = new Bitmap(AssetLoader.Open(new Uri(iconPath)));
                if (m_GroupsStatus2.ContainsKey(group))
                    m_GroupsStatus2[group].Source = new Bitmap(AssetLoader.Open(new Uri(iconPath)));
            }
        }

        /// <summary>
        /// Builds a group item whose header is a horizontal panel of a 16x16 icon followed by a
        /// label. It returns the icon so callers can repaint it later, and UpdateGroupName depends
        /// on this child order.
        /// </summary>
        public (TreeViewItem Item, Image StatusImage) CreateGroupTreeViewItem(
        string text,
        string iconPath,
        bool isEnabled = true,
        bool isSection = false)
        {
            var item = new TreeViewItem
            {
                IsEnabled = isEnabled
            };

            var panel = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal
            };

            var image = new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(iconPath))),
                Width = 16,
                Height = 16,
                Margin = new Thickness(0, 0, 5, 0)
            };

            var text2 = new TextBlock
            {
                Text = text,
                FontSize = 14,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };

            panel.Children.Add(image);
            panel.Children.Add(text2);
            item.Header = panel;

            return (item, image);
        }

        /// <summary>
        /// Builds a query item with a header of icon, a 40-pixel-wide occurrence count and then the
        /// name. It returns the icon and count block so result changes can update them without
        /// rebuilding.
        /// </summary>
        public (TreeViewItem Item, Image StatusImage, TextBlock NbOccTextBlock) CreateQueryTreeViewItem(
        string text,
        int nbOccurences,
        string iconPath,
        bool isEnabled = true,
        bool isSection = false)
        {
            var item = new TreeViewItem
            {
                IsEnabled = isEnabled
            };

            var panel = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal
            };

            var image = new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(iconPath))),
                Width = 16,
                Height = 16,
                Margin = new Thickness(0, 0, 5, 0)
            };

            var textnb = new TextBlock
            {
                Text = ""+nbOccurences+ "",
                FontSize = 14,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center,
                Width=40,
            };

            var textname = new TextBlock
            {
                Text = text,
                FontSize = 14,
                Margin=new Thickness(5, 0, 0, 0),
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };

            panel.Children.Add(image);
            panel.Children.Add(textnb);
            panel.Children.Add(textname);
            item.Header = panel;

            return (item, image, textnb);
        }

        /// <summary>
        /// Selects a query in two stages. First its parent group is selected in the left tree, and
        /// that selection can run SettingTreeView_SelectionChanged and rebuild the right tree. Then
        /// the query item is looked up and selected inside posted callbacks. The method stops
        /// silently at the first lookup that fails.
        /// </summary>
        public void SelectQueryByName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return;

            // Try direct lookup of Query
            if (!m_QueriesByNames.TryGetValue(name, out Query query))
                return;

            // Try to get the parent group
            if (!m_QueriesParents.TryGetValue(query, out QueryGroup parentGroup))
                return;

            // Try to get the TreeViewItem of the parent group
            if (m_GroupsTreeviewItems.TryGetValue(parentGroup, out TreeViewItem groupItem))
            {
                groupItem.IsExpanded = true;
                this.SettingTreeView.SelectedItem = groupItem;
                groupItem.IsSelected = true;
                groupItem.BringIntoView();

                // The two nested Background posts put the lookup behind UI work already queued,
                // and the lookup runs inside the callback so it finds the item created by the
                // rebuild rather than one that was just cleared.
                Dispatcher.UIThread.Post(() =>
                {
                    Dispatcher.UIThread.Post(() =>
                    {
                        if (m_SettingTreeViewItems.TryGetValue(query, out var item))
                        {
                            item.BringIntoView();
                            item.IsSelected = true;
                            this.QueriesTreeView.SelectedItem = item;
                        }
                    }, DispatcherPriority.Background);
                }, DispatcherPriority.Background);


            }
        }

        /// <summary>
        /// Expands every ancestor TreeViewItem through Parent and stops at the first parent that is
        /// not a TreeViewItem, such as the tree itself.
        /// </summary>
        private void ExpandParentChain(TreeViewItem item)
        {
            var current = item.Parent as TreeViewItem;

            while (current != null)
            {
                current.IsExpanded = true;
                current = current.Parent as TreeViewItem;
            }
        }

        /// <summary>
        /// Adds one top-level group under the root of the left tree and records its icon, item,
        /// name and first-group position. Its child groups are then built without query items. Each
        /// direct child gets a parent entry in m_GroupsParents.
        /// </summary>
        private void PopulateRootGroups(QueryGroup group, TreeViewItem parentGroupItem)
        {
            var groupIcon = GetGroupIcon(group);
            var (groupItem, groupImage) = CreateGroupTreeViewItem(Localization.Loc(group.Name), groupIcon);
            m_GroupsStatus[group] = groupImage;
            m_GroupsTreeviewItems[group] = groupItem;
            groupItem.Tag = group;
            parentGroupItem.Items.Add(groupItem);
            // Reset here because no query items are built for the left tree, so any leftover value
            // would refer to an earlier right tree.
            m_firstQuery = null;
            if(m_firstGroup==null) m_firstGroup = groupItem;
            m_GroupsByNames[group.Name] = group;
            foreach (var childGroup in group.Groups)
            {
                this.PopulateGroups(childGroup, groupItem, false);
                m_GroupsParents[childGroup] = group;
            }
        }

        /// <summary>
        /// Selects a group by name in the left tree, expanding its ancestors first. It then
        /// rebuilds the right tree in a posted callback and selects the first query with
        /// occurrences in that group. The method returns silently if the name or its tree item is
        /// not registered.
        /// </summary>
        public void SelectGroupByName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return;

            if (!m_GroupsByNames.TryGetValue(name, out QueryGroup group))
                return;

            if (!m_GroupsTreeviewItems.TryGetValue(group, out TreeViewItem item))
                return;

            this.ExpandParentChain(item);
            item.IsExpanded = true;
            item.IsSelected = true;
            this.SettingTreeView.SelectedItem = item;
            item.BringIntoView();

            Dispatcher.UIThread.Post(() =>
            {
                    // Update list of queries
                    this.QueriesTreeView.Items.Clear();
                    m_firstQuery = null;
                    PopulateGroups(group, null, true);

                    // m_firstQuery was reset just before the rebuild, so it holds a query from
                    // this group or stays null and nothing is selected.
                    if(this.m_firstQuery!=null && (this.m_firstQuery.Tag as Query)!=null)//try to select the first one
                        this.SelectQueryByName((this.m_firstQuery.Tag as Query).Name);
            }, DispatcherPriority.Background);

        }

        /// <summary>
        /// Replaces only the first &lt;Name&gt;...&lt;/Name&gt; element. The lazy pattern with
        /// Singleline can span line breaks but stops at the first closing tag. For example,
        /// "&lt;Name&gt;A&lt;/Name&gt;&lt;Name&gt;B&lt;/Name&gt;" with "x&amp;y" becomes
        /// "&lt;Name&gt;x&amp;amp;y&lt;/Name&gt;&lt;Name&gt;B&lt;/Name&gt;". If no element matches,
        /// the string is returned unchanged.
        /// </summary>
        private string ReplaceFirstNameTag(string queryString, string newName)
        {
            // Find the first occurrence of <Name>...</Name>
            var regex = new System.Text.RegularExpressions.Regex(@"<Name>.*?</Name>", System.Text.RegularExpressions.RegexOptions.Singleline);
            // SecurityElement.Escape converts XML special characters in the new name so they
            // cannot break the surrounding markup.
            var replacement = "<Name>" + System.Security.SecurityElement.Escape(newName) + "</Name>";
            // Replace only the first occurrence
            return regex.Replace(queryString, replacement, 1);
        }

        /// <summary>
        /// First top-level group item added to the left tree; PopulateSettings expands, selects and
        /// returns it.
        /// </summary>
        TreeViewItem m_firstGroup = null;

        /// <summary>
        /// Adds the top-level groups of the current kind under rootItem: rule groups in Rule mode,
        /// query groups in Query mode, and in Rule mode the rule file groups after them. Each
        /// top-level group gets m_RootQueryGroup as its parent entry.
        /// </summary>
        private void PopulateGroupsTree()
        {
            queriesDefinitions.Clear();

            foreach (var g in m_ConfigSettings.Queries.Groups)
            {
                if(m_Kind==QueryType.Rule && g.isRulesGroup)
                {
                    PopulateRootGroups(g, rootItem);
                    m_GroupsParents[g] = m_RootQueryGroup;
                }else if (m_Kind == QueryType.Query && g.isQueriesGroup)
                {
                    PopulateRootGroups(g, rootItem);
                    m_GroupsParents[g] = m_RootQueryGroup;
                }
            }

            foreach (var c in m_ConfigSettings.RuleFilesGroups)
            {
                if (m_Kind == QueryType.Rule)
                {
                    PopulateRootGroups(c, rootItem);
                    m_GroupsParents[c] = m_RootQueryGroup;
                }
            }
        }

        /// <summary>
        /// Placeholder parent for top-level groups, so GetGroupParent returns this object for them
        /// rather than null.
        /// </summary>
        QueryGroup m_RootQueryGroup = new QueryGroup();

    }
}
