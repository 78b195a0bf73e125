/*
 * Builds and maintains the project tree inside MainView and switches the right-hand content area
 * to the view that matches the clicked node. Most handlers check for a left-button press, fetch a
 * view from m_ComponentsManager or m_FormsManager and pass it to SetChildContent. The Add and
 * Remove methods keep three things in step: ConfigSettings, the TreeViewItem collections
 * (extensionsItem, scopesItem, ruleFilesItem) and the lookup tables treeviewItemsByScopes and
 * RulesFilesCache. Each created node stores a view or a config object in its Tag.
 * LorvoraTreeView_PointerPressed later reads that Tag to decide what to open.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using System.Collections.Generic;
using IxlaVel.Windows;
using System.Net.NetworkInformation;
using Avalonia;
using Avalonia.Markup;
using Avalonia.Markup.Xaml;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using System;
using Avalonia.Controls.Primitives;
using GalveNo.GUI.Settings;
using GalveNo.GUI.Extensions;
using System.IO;
using System.Xml.Serialization;
using System.Threading.Tasks;
using Avalonia.Collections;
using GalveNo.GUI.Components;
using Avalonia.Input;

namespace GalveNo.GUI
{
    public partial class MainView: UserControl, ITranslate
    {  
        /// <summary>
        /// Opens the charts view on a left click. GetCurrentPoint is taken relative to the sender,
        /// which is cast to Control. Right and middle clicks fall through and do nothing, which
        /// leaves those buttons free for context menus.
        /// </summary>
        void ChartsResultsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                Charts charts = m_ComponentsManager.GetCharts();
                // The charts are filled from ConfigSettings.GetCharts() on every click, so the
                // view always reflects the current configuration.
                charts.PopulateCharts(ConfigSettings.GetCharts());
                SetChildContent(charts, true);
            }
        }

        void GatesResultsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                Gates gates = m_ComponentsManager.GetGatesPanel();
                SetChildContent(gates, true);
            }
        }

        void MetricsResultsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                Components.Metrics metrics = m_ComponentsManager.GetMetricsPanel();
                // Unlike the charts view, metrics are filled only once. After IsPopulated becomes
                // true, later clicks show the existing content without reloading
                // ConfigSettings.GetMetrics().
                if (!metrics.IsPopulated)
                {
                    metrics.PopulateMetrics(ConfigSettings.GetMetrics());
                }
                SetChildContent(metrics, true);
            }
        }

        void ExtensionsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetCustomPages(), true);
            }
        }

        void SearchItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetAdvancedSearch(), true);
            }
        }

        void BotItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetAIView(), true);
                // InitChats runs after the AI view has been made the child content, so it starts
                // on a view that is already attached.
                m_ComponentsManager.GetAIView().InitChats();
            }
        }

        void QueriesResultsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                // GetQueriesResult is given null here. This opens the query results view without
                // any specific argument.
                SetChildContent(m_ComponentsManager.GetQueriesResult(null), true);
            }
        }

        void SkillsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetSkills(), true);
                // The skills form is shown first and filled with PopulateSkills afterwards. It is
                // repopulated on each left click.
                m_FormsManager.GetSkills().PopulateSkills();
            }
        }

        void CoverageConfigItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetCoveragePanel(), true);
            }
        }

        void PluginsConfigItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetPluginsPanel(), true);
            }
        }

        void ReportingConfigItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetReportingPanel(), true);
            }
        }

        void DebtConfigItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetDebtSettings(), true);
            }
        }

        void GeneralConfigItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetGeneralSettings(), true);
            }
        }

        /// <summary>
        /// This handler has no button check, so any pointer button, including the right button,
        /// switches to the code-to-analyze form.
        /// </summary>
        void CodeToAnalyzeItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            SetChildContent(m_FormsManager.GetCodeToAnalyzeForm(), true);
        }

        void IssuesItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                // GetRulesResult is called with null, the same way the queries result view is
                // opened above.
                SetChildContent(m_ComponentsManager.GetRulesResult(null), true);
            }
        }

        void TreemapItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetTreemapControl(), true);
            }
        }

        void DsmItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetDSMControl(), true);
            }
        }



        /// <summary>
        /// Asks for a name and appends a new Board to ConfigSettings.CustomBoards under the
        /// extensions node. Nothing happens when the dialog is cancelled (DialogResult false). The
        /// name is not compared against existing boards.
        /// </summary>
        public async void AddBoard()
        {
            MesageResult result = await MessageBox.Show(this, "Workbook", "", MessageKind.Naming);

            if (result.DialogResult)
            {
                TreeViewItem customWorkbook = CreateTreeViewItem(result.Name, "icons8-open-folder-64.png");
                Board workbookConfig = new Board();
                workbookConfig.Name = result.Name;
                // CustomBoards and its Boards list are created on first use, so the Add below
                // never hits a null list.
                if (ConfigSettings.CustomBoards == null)
                {
                    ConfigSettings.CustomBoards = new CustomBoards();
                    ConfigSettings.CustomBoards.Boards = new List<Board>();
                }
                ConfigSettings.CustomBoards.Boards.Add(workbookConfig);
                extensionsItem.Items.Add(customWorkbook);
                // This node's Tag holds the Board itself rather than a view. The tree's pointer
                // handler only reacts to PageCreator, ScopeView or RulesForm tags.
                customWorkbook.Tag = workbookConfig;
                extensionsItem.IsExpanded = true;
                // Persists through application.SaveProjectSettings, while the page, scope and
                // rules-file methods call SaveProject.
                application.SaveProjectSettings();
            }
        }

        /// <summary>
        /// Adds a tree node for a Board that already exists in configuration. It creates the
        /// PageCreator view for it but does not select or show it. It does not add to
        /// ConfigSettings or save.
        /// </summary>
        public async void AddPage(Board pageConfig)
        {
            TreeViewItem customPage = CreateTreeViewItem(pageConfig.Name, "extension.png");

            extensionsItem.Items.Add(customPage);
            extensionsItem.IsExpanded = true;

            // Storing the PageCreator in Tag is what lets LorvoraTreeView_PointerPressed open this
            // page later.
            PageCreator pageConfigView = m_ComponentsManager.GetPageContainer(customPage, pageConfig);
            customPage.Tag = pageConfigView;

        }

        /// <summary>
        /// Interactive page creation. It asks for a name, rejects one already used by any board,
        /// records the Board, adds and selects a node, shows its PageCreator and saves.
        /// </summary>
        public async void AddPage()
        {
            MesageResult result = await MessageBox.Show(this, "Custom Page", "", MessageKind.Naming);

            if (result.DialogResult)
            {
                // GetBoardByName returning non-null means the name is taken. An alert is shown and
                // the method returns before anything is created or changed.
                Board oldPge = ConfigSettings.GetBoardByName(result.Name);

                if (oldPge != null)
                {
                    await MessageBox.Show(this, "Boards", "Board already exists", MessageKind.Alert);
                    return;
                }

                TreeViewItem customPage = CreateTreeViewItem(result.Name, "extension.png");
                Board pageConfig = new Board();
                pageConfig.Name = result.Name;
                if (ConfigSettings.CustomBoards == null)
                {
                    ConfigSettings.CustomBoards = new CustomBoards();
                    ConfigSettings.CustomBoards.Boards = new List<Board>();
                }
                ConfigSettings.CustomBoards.Boards.Add(pageConfig);
                extensionsItem.Items.Add(customPage);
                extensionsItem.IsExpanded = true;
                // Selecting the new node keeps the tree highlight in step with the page shown by
                // SetChildContent two lines later.
                customPage.IsSelected = true;
                PageCreator pageConfigView = m_ComponentsManager.GetPageContainer(customPage, pageConfig);
                customPage.Tag = pageConfigView;
                SetChildContent(pageConfigView, true);
                SaveProject();
            }
        }

        /// <summary>
        /// Interactive scope creation, following the same steps as AddPage. It checks the name for
        /// duplicates, records the Scope, creates a node and ScopeView, registers the node and
        /// saves.
        /// </summary>
        public async void AddScope()
        {
            MesageResult result = await MessageBox.Show(this, "Scope", "", MessageKind.Naming);

            if (result.DialogResult)
            {
                Scope oldScope = ConfigSettings.GetScopeByName(result.Name);
                if (oldScope != null)
                {
                    await MessageBox.Show(this, "Scopes", "Scope already exists", MessageKind.Alert);
                    return;
                }

                TreeViewItem customScope = CreateTreeViewItem(result.Name, "BuildMatchAllFilter_16x.png");
                Scope scopeConfig = new Scope();
                scopeConfig.Name = result.Name;
                // Guarantees ConfigSettings.Scopes is non-null before ConfigSettings.AddScope is
                // called.
                if(ConfigSettings.Scopes == null)
                {
                    ConfigSettings.Scopes = new List<Scope>();
                }
                ConfigSettings.AddScope(scopeConfig);
                scopesItem.Items.Add(customScope);
                scopesItem.IsExpanded = true;
                customScope.IsSelected = true;
                ScopeView pageConfigView = m_ComponentsManager.GetScopeView(customScope, scopeConfig);
                // Init(true) is used for a freshly created scope. When an existing scope node is
                // clicked in the tree, the view is initialised with Init(false) instead.
                pageConfigView.Init(true);
                customScope.Tag = pageConfigView;
                // treeviewItemsByScopes maps each Scope to its node. RemoveScope and SaveScope
                // rely on it to find the node to delete or relabel.
                treeviewItemsByScopes[scopeConfig] = customScope;
                SetChildContent(pageConfigView, true);
                SaveProject();
            }
        }

        /// <summary>
        /// Removes the scope from configuration, saves, and refreshes through ShowScopes. Only
        /// after that does it drop the tree node.
        /// </summary>
        public void RemoveScope(Scope scope)
        {
            ConfigSettings.Scopes.Remove(scope);
            SaveProject();
            ShowScopes();
            // The node is removed only when the scope was registered in treeviewItemsByScopes.
            // Scopes without an entry leave the tree unchanged.
            if(treeviewItemsByScopes.ContainsKey(scope))
                scopesItem.Items.Remove(treeviewItemsByScopes[scope]);
        }

        /// <summary>
        /// Saves the project and then copies the scope's current Name onto its tree node label.
        /// This is how renames made in the scope view reach the tree.
        /// </summary>
        public void SaveScope(Scope scope)
        {
            SaveProject();
            if (treeviewItemsByScopes.ContainsKey(scope))
            {
                UpdateItemLabel(treeviewItemsByScopes[scope], scope.Name);
            }
        }

        /// <summary>
        /// Adds a node and ScopeView for a Scope already present in configuration. It also
        /// registers the node in treeviewItemsByScopes so that later save and remove calls can find
        /// it. Nothing is selected, shown or saved.
        /// </summary>
        public async void AddScope(Scope scope)
        {
            TreeViewItem customScope = CreateTreeViewItem(scope.Name, "BuildMatchAllFilter_16x.png");

            scopesItem.Items.Add(customScope);
            scopesItem.IsExpanded = true;

            ScopeView scopeView = m_ComponentsManager.GetScopeView(customScope, scope);
            customScope.Tag = scopeView;
            treeviewItemsByScopes[scope] = customScope;
        }

        /// <summary>
        /// Adds a tree node for an existing RuleFile entry. Only the tree and RulesFilesCache are
        /// updated; the entry is not added to ConfigSettings.RuleFiles.Files here.
        /// </summary>
        public async void AddRulesFile(RuleFile ruleFilesConfig)
        {
            // The stored path is resolved against m_LoadedProject, so relative paths work. If
            // resolution fails, or the resolved file is missing on disk, the method returns
            // without adding a node, and failurereason is not shown.
            if (PathHelper.TryResolveAbsolutePathFromProject(m_LoadedProject, ruleFilesConfig.Path, out var ruleFilePath, out var failurereason))
            {
                if (File.Exists(ruleFilePath))
                {
                    string fileName = Path.GetFileName(ruleFilesConfig.Path);
                    TreeViewItem customFile = CreateTreeViewItem(fileName, "rule.png");
                    // RuleFiles is created if absent even though this method does not add to it.
                    // Later calls can then rely on a non-null RuleFiles.
                    if (ConfigSettings.RuleFiles == null)
                    {
                        ConfigSettings.RuleFiles = new RuleFiles();
                    }
                    ruleFilesItem.Items.Add(customFile);
                    ruleFilesItem.IsExpanded = true;
                    RulesForm ruleFilesView = m_FormsManager.GetRulesForm(ruleFilesConfig);
                    customFile.Tag = ruleFilesView;
                    // RulesFilesCache maps each RuleFile to its tree node, the same way
                    // treeviewItemsByScopes does for scopes.
                    RulesFilesCache[ruleFilesConfig] = customFile;

                }
            }
        }

        /// <summary>
        /// Lets the user pick an existing rule file on disk and adds it to configuration and the
        /// tree. The new file is shown and the project saved at the end.
        /// </summary>
        public async Task AddReferenceRulesFileAsync()
        {
            // Get the TopLevel to access StorageProvider
            var topLevel = TopLevel.GetTopLevel(this);
            // The storage provider is reached through the TopLevel. When the control is not
            // attached to one, the method quietly does nothing.
            if (topLevel == null)
                return;

            var cdrulesType = new FilePickerFileType("XDepend Rule Files")
            {
                Patterns = new[] { "*.cdrules" }
            };

            var allFilesType = new FilePickerFileType("All Files")
            {
                Patterns = new[] { "*.*" }
            };

            // Open file picker
            var options = new FilePickerOpenOptions
            {
                Title = "Select a Rule File",
                AllowMultiple = false,
                FileTypeFilter = new List<FilePickerFileType> { cdrulesType, allFilesType }
            };

            // A cancelled picker gives back no entries. The Count check below treats that the same
            // as null and does nothing.
            var result = await topLevel.StorageProvider.OpenFilePickerAsync(options);

            // AllowMultiple is false, so at most one file comes back and result[0] is the only
            // choice.
            if (result != null && result.Count > 0)
            {
                var file = result[0];
                string filePath = file.Path.LocalPath;
                string fileName = Path.GetFileName(filePath);

                // Create tree item
                TreeViewItem referenceFileItem = CreateTreeViewItem(fileName, "rule.png");

                // The RuleFile keeps the absolute local path from the picker. It is not made
                // relative to the project.
                var refRuleFile = new RuleFile { Path = filePath };

                // Add to config
                if (ConfigSettings.RuleFiles == null)
                    ConfigSettings.RuleFiles = new RuleFiles();

                ConfigSettings.RuleFiles.Files.Add(refRuleFile);

                // Add to UI
                ruleFilesItem.Items.Add(referenceFileItem);
                ruleFilesItem.IsExpanded = true;
                referenceFileItem.IsSelected = true;

                // Cache and show
                RulesFilesCache[refRuleFile] = referenceFileItem;
                RulesForm ruleFilesView = m_FormsManager.GetRulesForm(refRuleFile);
                referenceFileItem.Tag = ruleFilesView;
                SetChildContent(ruleFilesView, true);
                SaveProject();
            }
        }

        /// <summary>
        /// Creates a new rule file through NewRuleFileDialog. A null or empty returned path means
        /// the dialog was cancelled and nothing changes. Otherwise the entry is added to
        /// configuration and the tree, then an empty Queries document is written to that path.
        /// </summary>
        public async void AddRulesFile()
        {
            NewRuleFileDialog dialog = new NewRuleFileDialog();
            
            var topLevel = TopLevel.GetTopLevel(this);
            var ownerWindow = topLevel as Window;

            // The owner window is the TopLevel cast to Window. The cast gives null when the
            // TopLevel is not a Window.
            string result = await dialog.ShowDialog<string>(ownerWindow);

            if (!string.IsNullOrEmpty(result))
            {
                string fileName = Path.GetFileName(result);
                TreeViewItem customFile = CreateTreeViewItem(fileName, "rule.png");
                RuleFile ruleFilesConfig = new RuleFile();
                ruleFilesConfig.Path = result;
                if (ConfigSettings.RuleFiles == null)
                {
                    ConfigSettings.RuleFiles = new RuleFiles();
                }
                ConfigSettings.RuleFiles.Files.Add(ruleFilesConfig);
                ruleFilesItem.Items.Add(customFile);
                ruleFilesItem.IsExpanded = true;
                customFile.IsSelected = true;
                RulesForm ruleFilesView = m_FormsManager.GetRulesForm(ruleFilesConfig);
                customFile.Tag = ruleFilesView;
                RulesFilesCache[ruleFilesConfig] = customFile;
                SetChildContent(ruleFilesView, true);
                // The file is written only after the config entry, node and view already exist.
                // StreamWriter creates the file or overwrites an existing one, and the serialized
                // content is a new, empty Queries object.
                XmlSerializer serializer = new XmlSerializer(typeof(Queries));
                using (StreamWriter writer = new StreamWriter(result))
                {
                    serializer.Serialize(writer, new Queries());
                    SaveProject();
                }
            }
        }
#region "EventHandlers"
        /// <summary>
        /// Shows the log view first, then calls Init on it, so the view is already the child
        /// content when it initialises.
        /// </summary>
        void LogItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetLogs(), true);
                m_ComponentsManager.GetLogs().Init();
            }
        }

        void AnalysisItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetAnalysisResults(), true);
            }
        }

        void MetricsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetMetricsForm(), true);
            }
        }

        /// <summary>
        /// Builds the root Quality Gates node with a one-entry context menu. The menu item gets an
        /// icon but no Click handler in this method. Charts, Metrics, Queries and Rules below
        /// follow the same pattern.
        /// </summary>
        TreeViewItem CreateQualityGatesItem()
        {
            var TreeViewItem = CreateTreeViewItem("Quality Gates", "gate.png");
            TreeViewItem.ContextMenu = new global::Avalonia.Controls.ContextMenu();
            var mi = new MenuItem() { Header = @"Add Quality Gate", Icon = new Image { Source = BitmapManager.Gate, Width = 16, Height = 16 } };
            TreeViewItem.ContextMenu.Items.Add(mi);
            return TreeViewItem;
        }

        TreeViewItem CreateChartsItem()
        {
            var TreeViewItem = CreateTreeViewItem("Charts", "icons8-combo-chart-64.png");
            TreeViewItem.ContextMenu = new global::Avalonia.Controls.ContextMenu();
            var mi = new MenuItem() { Header = @"Add Chart", Icon = new Image { Source = BitmapManager.Chart, Width = 16, Height = 16 } };
            TreeViewItem.ContextMenu.Items.Add(mi);
            return TreeViewItem;
        }

        TreeViewItem CreateMetricsItem()
        {
            var TreeViewItem = CreateTreeViewItem("Metrics", "CustomMetric.png");
            TreeViewItem.ContextMenu = new global::Avalonia.Controls.ContextMenu();
            var mi = new MenuItem() { Header = @"Add Metrics Group", Icon = new Image { Source = BitmapManager.Metric, Width = 16, Height = 16 } };
            TreeViewItem.ContextMenu.Items.Add(mi);
            return TreeViewItem;
        }

        /// <summary>
        /// The icon file name is passed through the Theme() string extension before the node is
        /// created; the other root nodes use plain names.
        /// </summary>
        TreeViewItem CreateQueriesItem()
        {
            var TreeViewItem = CreateTreeViewItem("Queries", "icons8-query-64.png".Theme());
            TreeViewItem.ContextMenu = new global::Avalonia.Controls.ContextMenu();
            var mi = new MenuItem() { Header = @"Add Queries Group", Icon = new Image { Source = BitmapManager.Query, Width = 16, Height = 16 } };
            TreeViewItem.ContextMenu.Items.Add(mi);
            return TreeViewItem;
        }

        TreeViewItem CreateRulesItem()
        {
            var TreeViewItem = CreateTreeViewItem("Rules", "rule.png");
            TreeViewItem.ContextMenu = new global::Avalonia.Controls.ContextMenu();
            var mi = new MenuItem() { Header = @"Add Rules Group", Icon = new Image { Source = BitmapManager.Rule, Width = 20, Height = 20 } };
            TreeViewItem.ContextMenu.Items.Add(mi);
            return TreeViewItem;
        }

        /// <summary>
        /// The Rules Files root gets two working menu entries: one creates a new rule file through
        /// AddRulesFile, the other references an existing one through AddReferenceRulesFileAsync.
        /// </summary>
        TreeViewItem CreateRulesFilesItem()
        {
            var TreeViewItem = CreateTreeViewItem("Rules Files", "rule.png");
            TreeViewItem.ContextMenu = new global::Avalonia.Controls.ContextMenu();

            var mi = new MenuItem()
            {
                Header = @"Add new rules file",
                Icon = new Image { Source = BitmapManager.Rule, Width = 16, Height = 16 }
            };
            mi.Click += AddrulesMenu_Click;

            var mi2 = new MenuItem()
            {
                Header = @"Reference an existing rules file",
                Icon = new Image { Source = BitmapManager.Rule, Width = 16, Height = 16 }
            };
            mi2.Click += ReferencerulesMenu_Click;

            // The reference entry is inserted before the create entry, so it appears first in the
            // context menu.
            TreeViewItem.ContextMenu.Items.Add(mi2);
            TreeViewItem.ContextMenu.Items.Add(mi);

            return TreeViewItem;
        }

        /// <summary>
        /// This async void event handler awaits the Task-returning method, so its work finishes
        /// inside the handler's continuation.
        /// </summary>
        private async void ReferencerulesMenu_Click(object? sender, RoutedEventArgs e)
        {
            await AddReferenceRulesFileAsync();
        }

        private void AddrulesMenu_Click(object? sender, RoutedEventArgs e)
        {
            AddRulesFile();
        }

        void ChartsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetChartForm(), true);
            }
        }

        /// <summary>
        /// Generic click handler for the whole tree. It finds the node under the pointer and opens
        /// whichever view is stored in that node's Tag.
        /// </summary>
        void LorvoraTreeView_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                Control treeItemControl = (Control)e.Source;

                // e.Source is usually an inner element such as the header text or icon. The loop
                // climbs Parent links until it reaches the enclosing TreeViewItem, or stops at
                // null when the click landed outside any item. Example: a click on a header
                // TextBlock goes up from the TextBlock to its container and then to the
                // TreeViewItem.
                while (treeItemControl != null && treeItemControl is not TreeViewItem)
                {
                    treeItemControl = treeItemControl.Parent as Control;
                }

                TreeViewItem treeview = treeItemControl as TreeViewItem;

                if (treeview != null)
                {
                    // Tags are set by AddPage, AddScope and the rules-file methods. A Tag of any
                    // other type, such as the Board stored by AddBoard, matches none of the three
                    // checks, and the click opens nothing.
                    PageCreator p = treeItemControl.Tag as PageCreator;

                    if (p != null)
                    {
                        p.Init();
                        SetChildContent(treeItemControl.Tag as PageCreator, true);
                    }
                    ScopeView s = treeItemControl.Tag as ScopeView;
                    if (s != null)
                    {
                        // Existing scopes are re-initialised with false each time they are opened,
                        // unlike the true used right after creation.
                        s.Init(false);
                        SetChildContent(treeItemControl.Tag as ScopeView, true);
                    }
                    RulesForm rulesForm = treeItemControl.Tag as RulesForm;
                    if (rulesForm != null)
                    {
                        // Rules forms are shown directly, with no Init call.
                        SetChildContent(treeItemControl.Tag as RulesForm, true);
                    }

                }
            }
        }

        void QueryItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetCodeQuery(), true);
            }
        }

        void GatesItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetQualityGatesForm(), true);
            }
        }

        void QueriesItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetQueriesForm(), true);
            }
        }

        void RulesItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_FormsManager.GetRulesForm(), true);
            }
        }

        /// <summary>
        /// Like CodeToAnalyzeItem_PointerPressed, this has no left-button check, so any button
        /// opens the issues matrix.
        /// </summary>
        void RiskItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            SetChildContent(m_ComponentsManager.GetIssuesMatrix(), true);
        }
        #endregion

    }

}
