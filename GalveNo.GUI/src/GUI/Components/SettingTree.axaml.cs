using Avalonia.Controls;
using Avalonia.Input;
using IxlaVel.Windows;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;
using GalveNo.GUI;
using Path = System.IO.Path;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using QueryType = GalveNo.GUI.Settings.QueryType;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Input.Platform;
using System.Xml;
using Avalonia.Media;

namespace GalveNo.GUI.Components;

public partial class SettingTree : UserControl
{
    /// <summary>
    /// These maps are keyed by object reference. The name maps are keyed by Name and filled with
    /// the indexer, so a repeated name replaces the earlier entry without throwing.
    /// </summary>
    private Dictionary<Query, QueryGroup> m_RulesParents = new Dictionary<Query, QueryGroup>();
    private Dictionary<QueryGroup, QueryGroup> m_GroupsParents = new Dictionary<QueryGroup, QueryGroup>();
    private Dictionary<Query, TreeViewItem> m_SettingTreeViewItems = new Dictionary<Query, TreeViewItem>();
    private Dictionary<QueryGroup, TreeViewItem> m_GroupsTreeviewItems = new Dictionary<QueryGroup, TreeViewItem>();
    /// <summary>
    /// This map holds queries of every kind shown in this tree, and AddNewQuery/AddNewRule use it
    /// to reject a name that is already present.
    /// </summary>
    private Dictionary<string, Query> m_RulesByNames = new Dictionary<string, Query>();
    private Dictionary<string, QueryGroup> m_GroupsByNames = new Dictionary<string, QueryGroup>();
    private ConfigSettings m_ConfigSettings;
    private MainView m_MainWindow;
    private QueryType m_QueryType;
    private TreeViewItem m_firstRule;
    private RuleFile m_RuleFile;
    private Queries m_rulesFilesConfig;
    /// <summary>
    /// This is a sentinel parent for top-level groups in m_GroupsParents. RemoveGroup compares
    /// against it to remove from the rule file's or settings' top-level list instead of from a
    /// parent group.
    /// </summary>
    private QueryGroup m_RootQueryGroup = new QueryGroup();
    /// <summary>
    /// Holds every query item built for this tree. Each Populate* entry point clears it before
    /// filling.
    /// </summary>
    private HashSet<TreeViewItem> rulesDefinitions =new HashSet<TreeViewItem>();
    public event EventHandler<QueryClickedEventArgs> QueryClicked;
    private string m_currentFilePath;
    /// <summary>
    /// The single top node for this tree's kind. Groups added with a null parent are attached here.
    /// </summary>
    public TreeViewItem rootItem;
    public SettingTree()
    {
        InitializeComponent();
        // The tree items mark a press as handled while they select it, so handledEventsToo is what
        // lets this handler still see clicks that land on an item.
        SettingTreeView.AddHandler(PointerPressedEvent, SettingTreeView_PointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);
    }

    void SettingTreeView_PointerPressed(object sender, PointerPressedEventArgs e)
    {
        // Only the left button raises QueryClicked, so a right click can open the context menu
        // without the host reacting to it.
        if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
            return;

        var control = e.Source as Control;

        // The press source is usually a part of the header, such as its TextBlock or icon, so this
        // climbs the parents until it reaches the enclosing TreeViewItem. It ends at null when the
        // click was on empty space.
        while (control != null && !(control is TreeViewItem))
            control = control.Parent as Control;

        // Group items carry a QueryGroup in Tag, so only items that hold a Query raise the event.
        if (control is TreeViewItem item && item.Tag is Query q)
        {
            QueryClicked?.Invoke(this, new QueryClickedEventArgs(q));
        }
    }

    public void InitMainView(MainView mainView)
    {
        m_MainWindow = mainView;
    }
    public TreeViewItem GetGroupTreeViewItem(QueryGroup group)
    {
        if (m_GroupsTreeviewItems.ContainsKey(group))
            return m_GroupsTreeviewItems[group];
        else
            return null;
    }

    public TreeViewItem GetQueryTreeViewItem(Query query)
    {
        if (m_SettingTreeViewItems.ContainsKey(query))
            return m_SettingTreeViewItems[query];
        else
            return null;
    }
    public QueryGroup GetQueryParent(Query query)
    {
        if (m_RulesParents.ContainsKey(query))
            return m_RulesParents[query];
        else
            return null;
    }

    public QueryGroup GetGroupParent(QueryGroup childGroup)
    {
        if (m_GroupsParents.ContainsKey(childGroup))
            return m_GroupsParents[childGroup];
        else
            return null;
    }

    public Query GetRuleByName(string name)
    {
        if (m_RulesByNames.ContainsKey(name))
            return m_RulesByNames[name];
        else
            return null;
    }

    public QueryGroup GetGroupByName(string name)
    {
        if (m_GroupsByNames.ContainsKey(name))
            return m_GroupsByNames[name];
        else
            return null;
    }

    /// <summary>
    /// This expects the header to be a StackPanel whose second child is the name TextBlock. A
    /// header of any other shape is left unchanged.
    /// </summary>
    public void UpdateGroupName(QueryGroup group)
    {
        if (m_GroupsTreeviewItems.ContainsKey(group))
        {
            var item = m_GroupsTreeviewItems[group];
            var header =  item.Header as StackPanel;
            if (header != null && header.Children.Count > 1)
            {
                if (header.Children[1] is TextBlock tb)
                {
                    tb.Text = group.Name;
                }
            }
        }

    }

    public void UpdateRuleName(Query query)
    {
        if (m_SettingTreeViewItems.ContainsKey(query))
        {
            var item = m_SettingTreeViewItems[query];
            var header =  item.Header as StackPanel;
            if (header != null && header.Children.Count > 1)
            {
                if (header.Children[1] is TextBlock tb)
                {
                    tb.Text = query.Name;
                }
            }
        }
    }

  

    /// <summary>
    /// When group is null the new group is top level. It goes into the rule file when one is
    /// loaded; otherwise it goes into the project settings. A loaded rule file is saved whether the
    /// group went to its top level or into one of its groups, and the project is saved in all cases.
    /// </summary>
    public async void AddNewGroup(QueryGroup group, RuleFile rulesFile = null)
    {

        var result = await MessageBox.Show(this, "New Group", "", MessageKind.Naming);
        if (result.DialogResult)
        {
            // Names are checked only against groups registered in this tree.
            var oldGroup = GetGroupByName(result.Name);
            if (oldGroup != null)
            {
                await MessageBox.Show(this, "Group", $"Group already exists", MessageKind.Alert);
                return;
            }

            QueryGroup newGroup = new QueryGroup();
            newGroup.Name = result.Name;
            newGroup.Active = "True";
            newGroup.ShownInReport = "False";
            newGroup.Queries = new List<Query>();
            newGroup.Groups = new List<QueryGroup>();
            // The tree node is created before the model list is updated. If the parent has no
            // registered item, AddGroup returns null and no node appears.
            var newGroupItem = AddGroup(group, newGroup);
           
            if (group != null)
            {
                group.Groups.Add(newGroup);
                SaveRulesFile();
            }
            else
            {
                if (m_rulesFilesConfig == null)
                    m_ConfigSettings.Queries.Groups.Add(newGroup);
                else
                {
                    m_rulesFilesConfig.Groups.Add(newGroup);
                    SaveRulesFile();
                }
            }
            m_MainWindow.SaveProject(true);
        }
    }

    /// <summary>
    /// With a rule file loaded and no group, the query becomes a top-level child query of the file
    /// instead of a group member.
    /// </summary>
    public async void AddNewQuery(QueryGroup group)
    {

        var result = await MessageBox.Show(this, "New Query", "", MessageKind.Naming);
        if (result.DialogResult)
        {
            var oldRule = GetRuleByName(result.Name);
            if (oldRule != null)
            {
                await MessageBox.Show(this, "Query", $"Query already exists", MessageKind.Alert);
                return;
            }

            Query newQuery = new Query();
            newQuery.Name = result.Name;
            // RuleId is the name with the ends trimmed and inner spaces removed, so " Big Methods
            // " gives "BigMethods".
            newQuery.RuleId = result.Name.Trim().Replace(" ", "");
            // The text starts with a <Name> tag, which ReplaceFirstNameTag rewrites later.
            newQuery.QueryString = "//<Name>"+result.Name + "</Name>\nfrom m in Methods where m.CyclomaticComplexity>20\r\nselect m";
            newQuery.IsRule = true;
            newQuery.IsCriticalRule = "False";
            newQuery.Active = "True";
            newQuery.Description = "";
            newQuery.DisplayList = "True";
            newQuery.DisplayStat = "False";
            newQuery.DisplaySelectionView = "False";
            newQuery.QueryType = QueryType.Query;
            newQuery.HowToFix = "";
            if (m_rulesFilesConfig != null && group == null)
            {
                var newRule = AddRuleInFile(newQuery);
                m_rulesFilesConfig.ChildQueries.Add(newQuery);
            }
            else
            {
                TreeViewItem newRule = AddRule(group, newQuery);
                group.Queries.Add(newQuery);
                m_MainWindow.SaveProject(true);
            }
            // In file mode the rule file is saved whether the query went to the top level or into
            // a group, because those groups belong to the file.
            if (m_rulesFilesConfig != null)
            {
                SaveRulesFile();
            }
        }
    }

    public async void AddNewRule(QueryGroup group)
    {

        var result = await MessageBox.Show(this, "New Rule", "", MessageKind.Naming);
        if (result.DialogResult)
        {
            var oldRule = GetRuleByName(result.Name);
            if (oldRule != null)
            {
                await MessageBox.Show(this, "Rule", $"Rule already exists", MessageKind.Alert);
                return;
            }

            Query newQuery = new Query();
            newQuery.Name = result.Name;
            newQuery.RuleId = result.Name.Trim().Replace(" ", "");
            // The rule text carries both <Name> and <RuleID> tags. "warnif count >0" makes the
            // rule report whenever the query returns at least one method.
            newQuery.QueryString = "//<Name>" + result.Name + "</Name>\n//<RuleID>" + newQuery.RuleId + "</RuleID>\nwarnif count >0 from m in Methods where m.CyclomaticComplexity>20\r\nselect m";
            newQuery.IsRule = true;
            newQuery.IsCriticalRule = "False";
            newQuery.Active = "True";
            newQuery.Description = "";
            newQuery.DisplayList = "True";
            newQuery.DisplayStat = "False";
            newQuery.DisplaySelectionView = "False";
            newQuery.QueryType = QueryType.Rule;
            newQuery.HowToFix = "";
            if (m_rulesFilesConfig != null && group == null)
            {
                var newRule1 = AddRuleInFile(newQuery);
                m_rulesFilesConfig.ChildQueries.Add(newQuery);
            }
            else
            {
                var newRule2 = AddRule(group, newQuery);
                group.Queries.Add(newQuery);
                m_MainWindow.SaveProject(true);
            }
            if (m_rulesFilesConfig != null)
            {
                SaveRulesFile();
            }
        }
    }

    /// <summary>
    /// Copy writes the query as indented XML without a declaration, which is the form PasteInGroup
    /// reads back.
    /// </summary>
    public void AddContextMenu(TreeViewItem childqueryitem, Query childQuery)
    {
        childqueryitem.ContextMenu = new ContextMenu();

        MenuItem copyMenu = new MenuItem { Header = "Copy" };
        copyMenu.Icon = new Image { Source = BitmapManager.Copy, Width = 24, Height = 24 };
        copyMenu.Click += (sender, e) =>
        {
            var serializer = new XmlSerializer(typeof(Query));
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
            using (var sw = new Utf8StringWriter())
            using (var writer = XmlWriter.Create(sw, settings))
            {
                serializer.Serialize(writer, childQuery);
                string xml = sw.ToString();
                var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
                if (clipboard != null)
                {
                    // The clipboard write is not awaited, so the menu closes before the text is
                    // stored.
                    clipboard.SetTextAsync(xml);
                }
            }
        };

        childqueryitem.ContextMenu.Items.Add(copyMenu);
    }

    /// <summary>
    /// Menu order: add group, add rule, a separator, then copy and paste.
    /// </summary>
    public  void AddContextMenu(TreeViewItem childgroupitem, QueryGroup childGroup)
    {
        childgroupitem.ContextMenu = new ContextMenu();

        MenuItem addRulesGroupMenu = new MenuItem { Header = "Add Rules Group" };
        addRulesGroupMenu.Icon = new Image { Source = BitmapManager.RulesGroup, Width = 24, Height = 24 };
        addRulesGroupMenu.Click += (sender, e) =>
        {
            AddNewGroup(childGroup,null);
        };

        MenuItem addRuleMenu = new MenuItem { Header = "Add Rule" };
        addRuleMenu.Icon = new Image { Source = BitmapManager.Rule, Width = 24, Height = 24 };
        addRuleMenu.Click += (sender, e) =>
        {
            AddNewRule(childGroup);
        };

        MenuItem copyMenu = new MenuItem { Header = "Copy" };
        copyMenu.Icon = new Image { Source = BitmapManager.Copy, Width = 24, Height = 24 };
        copyMenu.Click += (sender, e) =>
        {
           var serializer = new XmlSerializer(typeof(QueryGroup));
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true };
            using (var sw = new Utf8StringWriter())
            using (var writer = XmlWriter.Create(sw, settings))
            {
                serializer.Serialize(writer, childGroup);
                string xml = sw.ToString();
                var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
                if (clipboard != null)
                {
                    clipboard.SetTextAsync(xml);
                }
            }
        };

        MenuItem pasteMenu = new MenuItem { Header = "Paste" };
        pasteMenu.Icon = new Image { Source = BitmapManager.Paste, Width = 24, Height = 24 };
        pasteMenu.Click += (sender, e) =>
        {
           
            // PasteInGroup is not awaited here. It reports its own failures in a message box.
            PasteInGroup(childgroupitem, childGroup);
        };


        childgroupitem.ContextMenu.Items.Add(addRulesGroupMenu);
        childgroupitem.ContextMenu.Items.Add(addRuleMenu);
        childgroupitem.ContextMenu.Items.Add(new Separator());
        childgroupitem.ContextMenu.Items.Add(copyMenu);
        childgroupitem.ContextMenu.Items.Add(pasteMenu);

    }
    /// <summary>
    /// A null group means the top level under rootItem. If a non-null parent has no registered
    /// item, nothing is created or registered and null is returned.
    /// </summary>
    public TreeViewItem AddGroup(QueryGroup group, QueryGroup childGroup)
    {
        TreeViewItem item = null;

        if (group == null)
            item = rootItem;
        else if (m_GroupsTreeviewItems.ContainsKey(group))
        {
            item = m_GroupsTreeviewItems[group];
        }
        if (item != null)
        {
            var icon = "RuleIssues.png".Theme();
            if(m_QueryType == QueryType.Query)
                icon = "query.png".Theme();
            TreeViewItem childgroupitem = TreeViewHelper.CreateTreeViewItem(childGroup.Name, icon, true);
            
            AddContextMenu(childgroupitem, childGroup);
            m_GroupsTreeviewItems[childGroup] = childgroupitem;
            childgroupitem.Tag = childGroup;
            item.Items.Add(childgroupitem);
            m_GroupsByNames[childGroup.Name] = childGroup;
            TreeViewHelper.ExpandAndSelectItem(SettingTreeView, childgroupitem);
            m_GroupsParents[childGroup] = group ?? m_RootQueryGroup;
            return childgroupitem;
        }
        return null;
    }
 
    
    /// <summary>
    /// This writes only when a rule file is loaded and its resolved path still exists, so it never
    /// creates a file. StreamWriter replaces the previous content.
    /// </summary>
    public void SaveRulesFile()
    {
        if (m_rulesFilesConfig != null)
        {
            if (m_currentFilePath != null)
            {
                if (System.IO.File.Exists(m_currentFilePath))
                {
                    var serializer = new XmlSerializer(typeof(Queries));
                    using (var sw = new StreamWriter(m_currentFilePath))
                    {
                        serializer.Serialize(sw, m_rulesFilesConfig);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Items added here sit directly under rootItem and get no entry in m_RulesParents; RemoveQuery
    /// removes them from the rule file's top-level queries and from rootItem.
    /// </summary>
    public TreeViewItem AddRuleInFile(Query query)
    {
        var icon = "RuleIssues.png".Theme();
        TreeViewItem childqueryitem = TreeViewHelper.CreateTreeViewItem(query.Name, icon, true);
        AddContextMenu(childqueryitem, query);
        rulesDefinitions.Add(childqueryitem);
        m_RulesByNames[query.Name] = query;
        childqueryitem.Tag = query;
        rootItem.Items.Add(childqueryitem);
        m_SettingTreeViewItems[query] = childqueryitem;
        TreeViewHelper.ExpandAndSelectItem(SettingTreeView, childqueryitem);
        
        return childqueryitem;
    }
    public TreeViewItem AddRule(QueryGroup group, Query query)
    {
        if (m_GroupsTreeviewItems.ContainsKey(group))
        {  
            var icon = "RuleIssues.png".Theme();
            if(m_QueryType == QueryType.Query)
                icon = "query.png".Theme();
            var groupitem = m_GroupsTreeviewItems[group];
            TreeViewItem childqueryitem = TreeViewHelper.CreateTreeViewItem(query.Name, icon, true);
            AddContextMenu(childqueryitem, query);
            rulesDefinitions.Add(childqueryitem);
            m_RulesByNames[query.Name] = query;
            childqueryitem.Tag = query;
            groupitem.Items.Add(childqueryitem);
            m_RulesParents[query] = group;
            m_SettingTreeViewItems[query] = childqueryitem;
            TreeViewHelper.ExpandAndSelectItem(SettingTreeView, childqueryitem);
            return childqueryitem;
        }
        return null;
    }

    /// <summary>
    /// A missing file yields an empty Queries; any read or parse error yields null.
    /// </summary>
    public static Queries LoadRuleFile(string xmlPath, ConfigSettings configSettings)
    {
        if (!System.IO.File.Exists(xmlPath))
        {
            return new Queries();
        }

        try
        {
            var serializer = new XmlSerializer(typeof(Queries));
            using (var sr = new StreamReader(xmlPath))
            {
                var queries = (Queries)serializer.Deserialize(sr);
                QueryGroupProcessor processor = new QueryGroupProcessor(configSettings);
                // Groups are run through the processor and top-level queries through the analyzer
                // before use, the same treatment pasted items get.
                foreach (var group in queries.Groups)
                {
                    processor.Traverse(group);
                }

                foreach (var query in queries.ChildQueries)
                {
                    QueryAnalyzer.Analyze(query);
                }
                return queries;
            }
        }
        catch (Exception)
        {
            return null;
        }
    }

    public TreeViewItem PopulateRulesFileSettings(RuleFile ruleFile, MainView mainView)
    {
        // The rule file path is resolved against the loaded project. On failure nothing is added
        // to the tree and null is returned.
        if(PathHelper.TryResolveAbsolutePathFromProject(mainView.m_LoadedProject, ruleFile.Path, out m_currentFilePath, out var message) == false)
        {
            return null;
        }

        m_RuleFile = ruleFile;
        m_QueryType = QueryType.Rule;

        rootItem = CreateRulesItem();
        SettingTreeView.Items.Add(rootItem);

        m_rulesFilesConfig = LoadRuleFile(m_currentFilePath, mainView.ConfigSettings);
        if(m_rulesFilesConfig !=null)
            PopulateRules();
        else
        {
            // The tree is not bound to a file it could not read, so a later save cannot write over it.
            MessageBox.Show(mainView, "Rule File", $"Can't load the rule file {m_currentFilePath}", MessageKind.Alert);
            m_currentFilePath = null;
            m_rulesFilesConfig = new Queries();
        }

        TreeViewHelper.ExpandAndSelectItem(SettingTreeView, m_firstRule);

        return rootItem;
    }
  
    /// <summary>
    /// This builds exactly one root for the given kind. It returns the first query item created, or
    /// null when no query was added.
    /// </summary>
    public TreeViewItem PopulateSettings(ConfigSettings configSettings, QueryType kind)
    {

        m_ConfigSettings = configSettings;
        m_QueryType = kind;
      
        if (m_QueryType == QueryType.Rule)
        {
            rootItem = CreateRulesItem();
            SettingTreeView.Items.Add(rootItem);
            PopulateRules();
        }
        if (m_QueryType == QueryType.Query)
        {
            rootItem = CreateQueriesItem();
            SettingTreeView.Items.Add(rootItem);

            PopulateQueries();
        }
        if (m_QueryType == QueryType.QualityGate)
        {
            rootItem = CreateGatesItem();
            SettingTreeView.Items.Add(rootItem);

            PopulateGates();
        }
        if (m_QueryType == QueryType.TrendMetric)
        {
            rootItem = CreateMetricsItem();
            SettingTreeView.Items.Add(rootItem);
            PopulateMetrics();
        }

        TreeViewHelper.ExpandAndSelectItem(SettingTreeView, m_firstRule);

        return m_firstRule;
    }

    private TreeViewItem CreateMetricsItem()
    {
        TreeViewItem rootItem = TreeViewHelper.CreateTreeViewItem("Queries", "CustomMetric.png".Theme(), true);

        rootItem.ContextMenu =new ContextMenu();
        MenuItem miRulesGroups = new MenuItem { Header = "Add Metrics Group" };
           
        miRulesGroups.Icon = new Image { Source = BitmapManager.Metric, Width = 24, Height = 24 };
        miRulesGroups.Click += (sender, e) =>
        {
            AddNewGroup(null,null);
        };
        rootItem.ContextMenu.Items.Add(miRulesGroups);
        return rootItem;
    }
    
    private TreeViewItem CreateGatesItem()
    {
        TreeViewItem rootItem = TreeViewHelper.CreateTreeViewItem("Queries", "gate.png".Theme(), true);

        rootItem.ContextMenu =new ContextMenu();
        MenuItem miRulesGroups = new MenuItem { Header = "Add Gates Group" };
           
        miRulesGroups.Icon = new Image { Source = BitmapManager.Gate, Width = 24, Height = 24 };
        miRulesGroups.Click += (sender, e) =>
        {
            AddNewGroup(null,null);
        };
        rootItem.ContextMenu.Items.Add(miRulesGroups);
        return rootItem;
    }
    
    private TreeViewItem CreateQueriesItem()
    {
        // root folder
        TreeViewItem rootItem = TreeViewHelper.CreateTreeViewItem("Queries", "query.png".Theme(), true);

        rootItem.ContextMenu =new ContextMenu();
        MenuItem miRulesGroups = new MenuItem { Header = "Add Queries Group" };
           
        miRulesGroups.Icon = new Image { Source = BitmapManager.Query, Width = 24, Height = 24 };
        miRulesGroups.Click += (sender, e) =>
        {
            AddNewGroup(null,null);
        };
       
        rootItem.ContextMenu.Items.Add(miRulesGroups);
        return rootItem;
    }
    private TreeViewItem CreateRulesItem()
    {
        // root folder
        TreeViewItem rootItem = TreeViewHelper.CreateTreeViewItem("Rules", "RuleIssues.png".Theme(), true);

        rootItem.ContextMenu =new ContextMenu();
        MenuItem miRulesGroups = new MenuItem { Header = "Add Rules Group" };
           
        miRulesGroups.Icon = new Image { Source = BitmapManager.RulesGroup, Width = 24, Height = 24 };
        miRulesGroups.Click += (sender, e) =>
        {
            AddNewGroup(null,null);
        };
       
        rootItem.ContextMenu.Items.Add(miRulesGroups);
        return rootItem;
    }

    private void RulesMenu_Click(object sender, RoutedEventArgs e)
    {
       
    }

    /// <summary>
    /// The query is removed from its parent group's list first, then its item from the tree. Its
    /// name is freed for a new query; the item map keeps its entry.
    /// </summary>
    public void RemoveQuery(Query query)
    {
        m_RulesByNames.Remove(query.Name);
        if (m_RulesParents.ContainsKey(query))
        {
            var pgroup = m_RulesParents[query];
            pgroup.Queries.Remove(query);
            if (m_SettingTreeViewItems.ContainsKey(query) && m_GroupsTreeviewItems.ContainsKey(pgroup))
            {
                var stvi = m_SettingTreeViewItems[query];
                var pgroupitem = m_GroupsTreeviewItems[pgroup];
                pgroupitem.Items.Remove(stvi);
                TreeViewHelper.ExpandAndSelectItem(SettingTreeView, pgroupitem);
            }
        }
        else if (m_rulesFilesConfig?.ChildQueries.Remove(query) == true && m_SettingTreeViewItems.TryGetValue(query, out var item))
            rootItem.Items.Remove(item);
    }

    /// <summary>
    /// Top-level groups, marked with m_RootQueryGroup, are removed from the top-level list of the
    /// loaded rule file, or else of the settings, and from rootItem. Nested groups are removed from
    /// their parent.
    /// </summary>
    public void RemoveGroup(QueryGroup childGroup)
    {
        if (m_GroupsParents.ContainsKey(childGroup))
        {
            var pgroup = m_GroupsParents[childGroup];
            if (pgroup == m_RootQueryGroup)
            {
                if (m_rulesFilesConfig != null)
                    m_rulesFilesConfig.Groups.Remove(childGroup);
                else
                    m_ConfigSettings.Queries.Groups.Remove(childGroup);
                if (m_GroupsTreeviewItems.ContainsKey(childGroup))
                {
                    rootItem.Items.Remove(m_GroupsTreeviewItems[childGroup]);
                    TreeViewHelper.ExpandAndSelectItem(SettingTreeView, rootItem);
                }
            }
            else
            {
                pgroup.Groups.Remove(childGroup);
                if (m_GroupsTreeviewItems.ContainsKey(childGroup) && m_GroupsTreeviewItems.ContainsKey(pgroup))
                {
                    var cgitem = m_GroupsTreeviewItems[childGroup];
                    var pgroupitem = m_GroupsTreeviewItems[pgroup];
                    pgroupitem.Items.Remove(cgitem);
                    TreeViewHelper.ExpandAndSelectItem(SettingTreeView, pgroupitem);
                }
            }
        }
    }

    /// <summary>
    /// Recursive. The loops iterate over ToList snapshots, and each child's parent is recorded
    /// after the child's subtree is built.
    /// </summary>
    private void PopulateMetricsGroup(QueryGroup group, TreeViewItem parentGroupItem)
    {
        var groupitem = TreeViewHelper.CreateTreeViewItem(group.Name, "CustomMetric.png".Theme(), true);
        m_GroupsTreeviewItems[group] = groupitem;
        groupitem.Tag = group;
        parentGroupItem.Items.Add(groupitem);
        m_GroupsByNames[group.Name] = group;
        AddContextMenu(groupitem, group);
        foreach (var childGroup in group.Groups.ToList())
        {
            PopulateMetricsGroup(childGroup, groupitem);
            m_GroupsParents[childGroup] = group;
        }

        foreach (var query in group.Queries.ToList())
        {
            if (query.QueryType == QueryType.TrendMetric)
            {
                // Queries with an empty name get no tree item.
                if (query.Name != "")
                {
                    AddNewQuery(query, group, groupitem);
                }
            }
        }
    }
    private void PopulateGatesGroup(QueryGroup group, TreeViewItem parentGroupItem)
    {
        var groupitem = TreeViewHelper.CreateTreeViewItem(group.Name, "gate.png".Theme(), true);
        m_GroupsTreeviewItems[group] = groupitem;
        groupitem.Tag = group;
        parentGroupItem.Items.Add(groupitem);
        m_GroupsByNames[group.Name] = group;
        AddContextMenu(groupitem, group);
        foreach (var childGroup in group.Groups.ToList())
        {
            PopulateGatesGroup(childGroup, groupitem);
            m_GroupsParents[childGroup] = group;
        }

        foreach (var query in group.Queries.ToList())
        {
            if (query.QueryType == QueryType.QualityGate)
            {
                if (query.Name != "")
                {
                    AddNewQuery(query, group, groupitem);
                }
            }
        }
    }
    
    private void PopulateQueriesGroup(QueryGroup group, TreeViewItem parentGroupItem)
    {
        var groupitem = TreeViewHelper.CreateTreeViewItem(group.Name, "query.png".Theme(), true);
        m_GroupsTreeviewItems[group] = groupitem;
        groupitem.Tag = group;
        parentGroupItem.Items.Add(groupitem);
        m_GroupsByNames[group.Name] = group;
        AddContextMenu(groupitem, group);
        foreach (var childGroup in group.Groups.ToList())
        {
            PopulateQueriesGroup(childGroup, groupitem);
            m_GroupsParents[childGroup] = group;
        }

        foreach (var query in group.Queries.ToList())
        {
            if (query.QueryType == QueryType.Query)
            {
                if (query.Name != "")
                {
                    // This mirrors AddNewQuery(query, group, item) but uses the themed query icon
                    // instead of GetSettingsImage.
                    TreeViewItem childqueryitem = TreeViewHelper.CreateTreeViewItem(query.Name, "query.png".Theme(), true);
                    AddContextMenu(childqueryitem,query);
                    rulesDefinitions.Add(childqueryitem);
                    m_RulesByNames[query.Name] = query;
                    childqueryitem.Tag = query;
                    groupitem.Items.Add(childqueryitem);
                    m_RulesParents[query] = group;
                    m_SettingTreeViewItems[query] = childqueryitem;
                    // Only the first query item built becomes m_firstRule, which PopulateSettings
                    // selects and returns.
                    if (m_firstRule == null)
                        m_firstRule = childqueryitem;
                }
            }
        }
    }

    /// <summary>
    /// Any exception gives null. A document whose root element does not match T fails to
    /// deserialize and falls through to the next attempt instead of aborting the paste.
    /// </summary>
    private T? TryDeserialize<T>(string xml) where T : class
    {
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var sr = new StringReader(xml))
            {
                return serializer.Deserialize(sr) as T;
            }
        }
        catch { return null; }
    }

    /// <summary>
    /// The order matters: add to the model, register in AllGroups, run the processor, then build
    /// the tree nodes. This way the UI is built from the processed group.
    /// </summary>
    private void HandleGroupPaste(QueryGroup queries, QueryGroup childGroup, TreeViewItem groupItem)
    {
        // Check conflict, against the groups of this tree and those registered in the settings
        var existingGroup = GetGroupByName(queries.Name) ?? m_MainWindow.ConfigSettings.GetGroupByName(queries.Name);
        if (existingGroup != null)
        {
          // The alert is not awaited, so the method returns at once and nothing is added.
          MessageBox.Show(this, "Paste Group", 
                $"Can't paste because a group with the same name already exists",
                MessageKind.Alert);
            return;
        }

        // Add group
        childGroup.Groups.Add(queries);     
        m_MainWindow.ConfigSettings.AllGroups[queries.Name] = queries;

        // Process
        var processor = new QueryGroupProcessor(m_MainWindow.ConfigSettings);
        processor.Traverse(queries);

        // Update UI
        PopulateGroup(queries, groupItem);

        SaveRulesFile();
        m_MainWindow.SaveProject(true);
    }

    /// <summary>
    /// Analyze runs before the kind check, so the comparison with m_QueryType sees the query as
    /// analyzed.
    /// </summary>
    private void HandleQueryPaste(Query query, QueryGroup childGroup, TreeViewItem groupItem)
    {
        QueryAnalyzer.Analyze(query);

        // Check conflict, against the queries of this tree as AddNewRule does
        var existingQuery = GetRuleByName(query.Name);
        if (existingQuery != null)
        {
            MessageBox.Show(this, "Paste Query",
                    $"Can't paste because a query with the same name already exists",
                    MessageKind.Alert);
            return;
        }

        // The query's kind must match this tree's kind, so for example a Rule cannot be pasted
        // into a Query tree.
        if (query.QueryType != m_QueryType)
        {
            MessageBox.Show(this, "Paste",
                 $"Can't paste it to this group, it's not the same kind",
                 MessageKind.Alert);
            return;
        }
        // Add query
        childGroup.Queries.Add(query);
        m_MainWindow.ConfigSettings.AllQueries[query.Name] = query;

        // Update UI
        AddNewQuery(query, childGroup, groupItem);

        SaveRulesFile();
        m_MainWindow.SaveProject(true);
    }

    /// <summary>
    /// Fails silently when no top level or clipboard is available, and reports empty or whitespace
    /// clipboard text as an info message.
    /// </summary>
    public async Task PasteInGroup(TreeViewItem groupItem, QueryGroup childGroup)
    {
        try
        {
            var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
            if (clipboard == null) return;

            var groupQueries = await clipboard.GetTextAsync();
            if (string.IsNullOrWhiteSpace(groupQueries))
            {
                MessageBox.Show(this, "Paste", "Clipboard is empty.", MessageKind.Info);
                return;
            }

            // Group is tried first, then Query. The cast to object? gives both sides of ?? a
            // common type so either result can reach the type switch.
            var deserializedObject = 
                TryDeserialize<QueryGroup>(groupQueries) ?? 
                (object?)TryDeserialize<Query>(groupQueries);

            switch (deserializedObject)
            {
                case QueryGroup queries: HandleGroupPaste(queries, childGroup, groupItem); break;     
                case Query query: HandleQueryPaste(query, childGroup, groupItem); break;          
                default:
                    MessageBox.Show(this, "Paste", "Clipboard data is not a valid Group or Query.", MessageKind.Alert);
                    break;
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, "Paste Error", $"Unexpected error while pasting:\n{ex.Message}", MessageKind.Alert);
        }
    }

    public string GetSettingsImage()
    {
        // Only an explicitly requested Dark variant switches the icon. Default and Light both give
        // the light asset.
        bool isDark = Avalonia.Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;
        // rule.png is used when the tree's kind matches none of the branches.
        var file = "avares://XDepend.GUI/Assets/rule.png";
        if (m_QueryType == QueryType.Rule) file = "avares://XDepend.GUI/Assets/rule.png";
        else if (m_QueryType == QueryType.Query) file = "avares://XDepend.GUI/Assets/query.png";
        else if (m_QueryType == QueryType.QualityGate) file = "avares://XDepend.GUI/Assets/gate.png";
        else if (m_QueryType == QueryType.TrendMetric) file = "avares://XDepend.GUI/Assets/CustomMetric.png";
       
        if(isDark) return file.Replace("/Assets/","/Assets/Dark/");
        return file;
    }

    /// <summary>
    /// Registers an item without saving or selecting it. This is the non-dialog overload used while
    /// populating and pasting.
    /// </summary>
    public void AddNewQuery(Query query, QueryGroup group, TreeViewItem groupitem)
    {
        var icon = GetSettingsImage();
        
        TreeViewItem childqueryitem = TreeViewHelper.CreateTreeViewItem(query.Name, icon, true);
        rulesDefinitions.Add(childqueryitem);
        m_RulesByNames[query.Name] = query;
        AddContextMenu(childqueryitem, query);
        childqueryitem.Tag = query;
        groupitem.Items.Add(childqueryitem);
        m_RulesParents[query] = group;
        m_SettingTreeViewItems[query] = childqueryitem;
        if (m_firstRule == null)
            m_firstRule = childqueryitem;
    }
    /// <summary>
    /// Dispatches on the tree's kind so a pasted group is built with the matching icons and query
    /// filter.
    /// </summary>
    public void PopulateGroup(QueryGroup group, TreeViewItem groupItem)
    {
        if (m_QueryType == QueryType.Rule)
        {
            PopulateRulesGroup(group, groupItem);
        }

        if (m_QueryType == QueryType.Query)
        {
            PopulateQueriesGroup(group, groupItem);
        }
        if (m_QueryType == QueryType.QualityGate)
        {
            PopulateGatesGroup(group, groupItem);
        }
        if (m_QueryType == QueryType.TrendMetric)
        {
            PopulateMetricsGroup(group, groupItem);
        }
    }
    
    public void PopulateSonarGroup(QueryGroup group)
    {
        PopulateRulesGroup(group, rootItem);
        m_GroupsParents[group] = m_RootQueryGroup;
    }
    public void PopulateRulesGroup(QueryGroup group, TreeViewItem parentGroupItem)
    {
        var groupitem = TreeViewHelper.CreateTreeViewItem(group.Name, "RuleIssues.png".Theme(), true);
        m_GroupsTreeviewItems[group] = groupitem;
        groupitem.Tag = group;
        parentGroupItem.Items.Add(groupitem);
        m_GroupsByNames[group.Name] = group;
        AddContextMenu(groupitem, group);
        foreach (var childGroup in group.Groups.ToList())
        {
            PopulateRulesGroup(childGroup, groupitem);
            m_GroupsParents[childGroup] = group;
        }

        // for rules
        foreach (var query in group.Queries.ToList())
        {
            // Rule trees show both Rule and Query kinds.
            if ((query.QueryType == QueryType.Rule || query.QueryType == QueryType.Query) && query.Name != "")
            {
                AddNewQuery(query, group, groupitem);

            }
        }
    }

    /// <summary>
    /// Only the first &lt;Name&gt;...&lt;/Name&gt; is replaced. Singleline lets a name span lines,
    /// and the lazy match stops at the first closing tag. If there is no tag, the text comes back
    /// unchanged.
    /// </summary>
    private string ReplaceFirstNameTag(string queryString, string newName)
    {
        var regex = new Regex(@"<Name>.*?</Name>", RegexOptions.Singleline);
        // The new name is XML-escaped, so "A<B" is written as "<Name>A&lt;B</Name>".
        var newNameTag = "<Name>" + System.Security.SecurityElement.Escape(newName) + "</Name>";
        return regex.Replace(queryString, newNameTag, 1);
    }

    private void PopulateRulesFile()
    {
        rulesDefinitions.Clear();
        // create groups of rules from config settings
        foreach (var group in m_ConfigSettings.Queries.Groups)
        {
            if (group.isRulesGroup)
            {
                PopulateRulesGroup(group, rootItem);
                m_GroupsParents[group] = m_RootQueryGroup;
            }
        }
    }
    /// <summary>
    /// The source depends on mode: the project settings when no rule file is loaded, otherwise the
    /// file's groups and top-level child queries.
    /// </summary>
    private void PopulateRules()
    {
        rulesDefinitions.Clear();
        if (m_rulesFilesConfig == null)
        {
            // create groups of rules from config settings
            foreach (var group in m_ConfigSettings.Queries.Groups)
            {
                if (group.isRulesGroup)
                {
                    PopulateRulesGroup(group, rootItem);
                    m_GroupsParents[group] = m_RootQueryGroup;
                }
            }
        }
        else
        {
            if (m_rulesFilesConfig.Groups != null)
            {
                foreach (var group in m_rulesFilesConfig.Groups)
                {
                    // A rule file shows its query groups as well as its rule groups.
                    if (group.isRulesGroup || group.isQueriesGroup)
                    {

                        PopulateRulesGroup(group, rootItem);
                        m_GroupsParents[group] = m_RootQueryGroup;
                    }
                }
            }

            if (m_rulesFilesConfig.ChildQueries != null)
            {
                foreach (var childQuery in m_rulesFilesConfig.ChildQueries)
                {
                    if ((childQuery.QueryType == QueryType.Rule || childQuery.QueryType == QueryType.Query) && childQuery.Name != "")
                    {
                        AddRuleInFile(childQuery);

                    }
                }
            }
        }
    }
    private void PopulateQueries()
    {
        rulesDefinitions.Clear();
        foreach (var group in m_ConfigSettings.Queries.Groups)
        {
            if (group.isQueriesGroup)
            {
                PopulateQueriesGroup(group, rootItem);
                m_GroupsParents[group] = m_RootQueryGroup;
            }
        }
    }
    private void PopulateGates()
    {
        rulesDefinitions.Clear();
        // Only groups flagged for this kind are shown, and each is marked top level with the
        // sentinel parent.
        foreach (var group in m_ConfigSettings.Queries.Groups)
        {
            if (group.isGatesGroup)
            {
                PopulateGatesGroup(group, rootItem);
                m_GroupsParents[group] = m_RootQueryGroup;
            }
        }
    }
    private void PopulateMetrics()
    {
        rulesDefinitions.Clear();
        foreach (var group in m_ConfigSettings.Queries.Groups)
        {
            if (group.isMetricsGroup)
            {
                PopulateMetricsGroup(group, rootItem);
                m_GroupsParents[group] = m_RootQueryGroup;
            }
        }
    }
}

#if false // declared in QueryClickedEventArgs.cs
public class QueryClickedEventArgs
{
    public QueryClickedEventArgs(Query query) => Query = query;
    public Query Query { get; }
}
#endif

public partial class SettingTree : UserControl
{
    private void AddRulesGroupMenu_Click(object sender, RoutedEventArgs e)
    {
        AddNewGroup(null,null);
    }

    private void AddQueriesGroupMenu_Click(object sender, RoutedEventArgs e)
    {
        AddNewGroup(null,null);
    }

    private void AddGatesGroupMenu_Click(object sender, RoutedEventArgs e)
    {
        AddNewGroup(null,null);
    }

    private void AddMetricsGroupMenu_Click(object sender, RoutedEventArgs e)
    {
        AddNewGroup(null,null);
    }
}
