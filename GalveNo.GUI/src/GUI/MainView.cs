/*
 * Connects the main view's navigation tree and rule catalogue to the project's query settings.
 * AddSonarQuebeRules asks the platform proxy for SonarQube rules. In its callback it swaps the
 * "SonarQube" group in ConfigSettings and in the rules form, saves the project and reports the
 * outcome through the caller's action. QueryResultAvailable records each query's result and, while
 * a project is still loading, moves the status bar progress forward. InitializeTreeView builds the
 * navigation tree and gives each page a left-click handler that fetches the page from a forms or
 * components manager and passes it to SetChildContent, while PopulateRules fills the rules branch
 * recursively from the rule groups.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Media;
using SkiaSharp;
using GalveNo.API.Localization;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.WebSockets;
using System.Xml;
using System.IO;
using GalveNo.API;
using GalveNo.API.Issue;
using GalveNo.API.CodeModel;
using System.Reflection.Emit;
using Avalonia.Interactivity;
using Avalonia.Input;
using GalveNo.GUI.Settings;
using Avalonia.Controls.Shapes;
using Avalonia.Collections;
using Avalonia.Layout;
using Avalonia.Platform.Storage;
using System.Runtime;
using GalveNo.Helpers;
using GalveNo.GUI.Helpers;
using System.Xml.Serialization;
using Avalonia.Media.Imaging;
using GalveNo.GUI.Components;
using System.Data;
using System.Xml.Linq;
using LiveChartsCore.SkiaSharpView.Painting;
using IxlaVel.Windows;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore;
using AvaloniaGraphControl;
using Avalonia.Threading;
using Avalonia.Input.Platform;
using Avalonia.Controls.Documents;
using AvaloniaEdit.Rendering;
using static AvaloniaGraphControl.Graph;
using GalveNo.CodeModel;

namespace GalveNo.GUI
{
    public partial class MainView : UserControl, ITranslate
    {
        public void AddSonarQuebeRules(SonarQubeConfig sonarQubeConfig, Action<string> action)
        {
            // The proxy answers through a callback with either the rules XML in sqrules or a
            // non-null error; everything below runs inside that callback, so the caller learns the
            // outcome only through action.
            var cca = CCApplication.GetInstance();
            cca.PlatformProxy.GetSonarQubeRules(sonarQubeConfig, (string sqrules, string error) =>
            {
                // Looked up once per callback and reused in both branches, so the success and
                // failure paths act on the same group instance.
                var sonarGroup = ConfigSettings.GetGroupByName("SonarQube");
                // A null error is the only test for success; sqrules itself is not checked before
                // it is parsed.
                if (error == null)
                {
                    // With no existing group a new one is created; with one, it is detached from
                    // the rules form and from Queries.Groups, but the object stays in sonarGroup
                    // so it can be refilled and re-added below.
                    if (sonarGroup == null)
                        sonarGroup = ConfigSettings.AddNewGroup("SonarQube");
                    else
                    {
                        // Remove
                        RulesForm rulesForm = m_FormsManager.GetRulesForm();
                        rulesForm.RemoveGroup(sonarGroup);

                        ConfigSettings.Queries.Groups.Remove(sonarGroup);
                    }

                    // Any exception from parsing, rebuilding the group or saving is caught and
                    // dropped, and execution carries on to action(null) either way; a throw before
                    // the Add leaves the group out of Queries.Groups.
                    try
                    {
                        // Parse XML from string
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(SonarGroups));
                        using (StringReader reader = new StringReader(sqrules))
                        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                        {
                            // The XML root must map to SonarGroups; only its Groups list is used
                            // below.
                            SonarGroups sonarqRulesGroup = (SonarGroups)xmlSerializer.Deserialize(xmlReader);
                            // The rules form is built (when first asked) before the group is added,
                            // so it lists the group once. The group object found or created above
                            // is re-added and gets the deserialized subgroups. Later lookups by name
                            // therefore still find the same instance.
                            RulesForm rulesForm = m_FormsManager.GetRulesForm();
                            ConfigSettings.Queries.Groups.Add(sonarGroup);
                            // The subgroups from the fetched XML are set before Traverse and
                            // AddNewGroup, so both of those calls see the new rules.
                            sonarGroup.Groups = sonarqRulesGroup.Groups;
                            var Processor = new QueryGroupProcessor(ConfigSettings);
                            Processor.Traverse(sonarGroup);
                            rulesForm.AddNewGroup(null, sonarGroup);
                            // Saved only after the group is back in Queries.Groups, so the stored
                            // project includes the refreshed SonarQube rules.
                            SaveProject(true);
                        }
                    }
                    catch (Exception) { }

                    // Reached after the try block whatever its outcome, so null here means the
                    // server answered, not that the XML was parsed.
                    action(null); // Success

                }
                else
                {
                    // On failure an existing SonarQube group is dropped from both the form and the
                    // settings and the project is saved, so rules from an earlier fetch do not
                    // stay; with no group nothing is saved.
                    if (sonarGroup != null)
                    {
                        RulesForm rulesForm = m_FormsManager.GetRulesForm();
                        rulesForm.RemoveGroup(sonarGroup);
                        ConfigSettings.Queries.Groups.Remove(sonarGroup);
                        SaveProject(true);
                    }

                    // The alert is raised before action(error) runs, with the error text appended
                    // straight after the colon.
                    IxlaVel.Windows.MessageBox.Show(this, "SonarQube", "Retreiving rules from SonarQube Failed:" + error, MessageKind.Alert);
                    action(error); // Fail            
                }
            });

        }

        /// <summary>
        /// Called once per finished query; the name from QueryAnalyzer keys the stored result, and
        /// a query with no extractable name still counts toward load progress.
        /// </summary>
        public void QueryResultAvailable(string query, uint nbOccurences, QueryStatus queryStatus)
        {
            var name = QueryAnalyzer.TryExtractName(query);
            if (name != null)
            {
                m_ConfigSettings.UpdateQueryResult(name, nbOccurences, queryStatus);
            }

            // Progress is reported only while the project is still loading; after that, results
            // only update the settings.
            if (!IsProjectLoaded)
            {
                m_LoadedQueries++;
                // Queries share 80 points added on top of m_percentDone, using integer division;
                // for example, m_percentDone 20 with 5 of 10 queries loaded gives 20 + 400 / 10 =
                // 60. m_QueriesToLoad has to be above zero here.
                int percentDone = (int)m_percentDone + (m_LoadedQueries * 80) / m_QueriesToLoad;

                // The clamp catches a base plus full share above 100, such as 30 + 80 = 110 shown
                // as 100, and also more results arriving than m_QueriesToLoad.
                if (percentDone > 100) percentDone = 100;

                LorvoraStatusBar.UpdateProgress(percentDone, Localization.Loc("Computing Issues"));
            }
        }

        /// <summary>
        /// Builds one node per IXQueryGroup, recursing through Childs before adding its rules, and
        /// attaches the finished node to parentGroupItem last, so the parent receives a fully built
        /// subtree.
        /// </summary>
        private void PopulateGroup(IXQueryGroup group, TreeViewItem parentGroupItem)
        {
            TreeViewItem groupItem = CreateTreeViewItem(group.Name, "\uE8B8", true, false, 16);
            groupItem.ContextMenu = new ContextMenu();
            MenuItem itemAdd = new MenuItem { Header = "Add Rule" };
            Avalonia.Controls.Image addImage = new Avalonia.Controls.Image { Source = BitmapManager.Rule, Width = 16, Height = 16 };
            // Tag links the node to its group and the menu item's Tag points to that node, so code
            // handling "Add Rule" can reach the tree item and, through its Tag, the group.
            groupItem.Tag = group;
            itemAdd.Tag = groupItem;
            // Set header and icon for the "Add Rule" menu item
            itemAdd.Icon = addImage;

            // Add to ContextMenu.Items
            groupItem.ContextMenu.Items.Add(itemAdd);
            foreach (IXQueryGroup subGroup in @group.Childs)
            {
                PopulateGroup(subGroup, groupItem);
            }

            foreach (IXQuery rule in group.Rules)
            {
                var ruleItem = CreateTreeViewItem(rule.Name, "\uE8B8", true, false, 16);
                // Rule nodes from both populate methods are also collected in rulesDefinitions,
                // which PopulateRules resets.
                rulesDefinitions.Add(ruleItem);
                ruleItem.ContextMenu = new ContextMenu();
                ruleItem.Tag = rule;
                groupItem.Items.Add(ruleItem);
            }

            parentGroupItem.Items.Add(groupItem);
        }

        /// <summary>
        /// Unlike PopulateGroup, this attaches the group node to its parent first and then
        /// recurses, so nodes appear in the tree while their subtree is still being filled.
        /// </summary>
        private void PopulateRulesGroup(QueryGroup group, TreeViewItem parentGroupItem)
        {
            TreeViewItem groupItem = CreateTreeViewItem(group.Name, "\uE160", true, false, 16);
            groupItem.Tag = group;
            parentGroupItem.Items.Add(groupItem);
            foreach (QueryGroup subGroup in @group.Groups)
            {
                PopulateRulesGroup(subGroup, groupItem);
            }

            foreach (Query rule in group.Queries)
            {
                // Only queries of QueryType.Rule with a non-empty name get a node; other query
                // types and unnamed rules are left out of the tree but their group node still
                // appears.
                if (rule.QueryType == QueryType.Rule && rule.Name != "")
                {
                    var ruleItem = CreateTreeViewItem(rule.Name, "R", true, false, 16);
                    rulesDefinitions.Add(ruleItem);
                    ruleItem.ContextMenu = new ContextMenu();
                    ruleItem.Tag = rule;
                    groupItem.Items.Add(ruleItem);
                }
            }

        }

        /// <summary>
        /// Walks only the top-level groups flagged isRulesGroup, and deeper groups are reached by
        /// PopulateRulesGroup's recursion. Only rulesDefinitions is cleared here, not the children
        /// already under rulesItem, and rulesItem must already exist from InitializeTreeView.
        /// </summary>
        private void PopulateRules()
        {
            rulesDefinitions.Clear();
            foreach (QueryGroup group in ConfigSettings.Queries.Groups)
            {
                if (group.isRulesGroup)
                    PopulateRulesGroup(group, rulesItem);
            }
        }


        private void ShowOrReopenDescriptionWindow()
        {
        }

        private void ShowOrReopenGridWindow()
        {
        }

        /// <summary>
        /// Forwards the text to descriptionWindow once ShowOrReopenDescriptionWindow has run.
        /// </summary>
        public void ShowDescription(string description)
        {
            ShowOrReopenDescriptionWindow();
            descriptionWindow.ShowDescription(description);

        }


        /// <summary>
        /// Clearing Items first means a repeat call replaces the nodes instead of adding a second
        /// copy; the fields then refer to new item instances with freshly attached handlers.
        /// </summary>
        private void InitializeTreeView()
        {
            LorvoraTreeView.Items.Clear();

            // Labels pass through Localization.Loc and icon file names through the Theme()
            // extension when the tree is built.
            startupItem = CreateTreeViewItem(Localization.Loc("Start Page"), "startpage.png".Theme(), true, false, 16);
            startupItem.IsEnabled = true;
            // The start page node is the one selected when the tree is first shown.
            startupItem.IsSelected = true;
            skillsItem = CreateTreeViewItem(Localization.Loc("Coding Skills"), "skills.png".Theme(), false, false, 16);
            dashboardItem = CreateTreeViewItem(Localization.Loc("Quality Dashboard"), "dashboard.png".Theme(), false, false, 16);
            searchItem = CreateTreeViewItem(Localization.Loc("Code Search"), "icons8-search-48.png".Theme(), false, false, 16);
            botItem = CreateTreeViewItem(Localization.Loc("AI Companion"), "bot.png".Theme(), false, false, 16);
            callGraphItem = CreateTreeViewItem(Localization.Loc("Call Graph"), "graph.png".Theme(), false, false, 16);
            advancedCallGraphItem = CreateTreeViewItem(Localization.Loc("Advanced Call Graph"), "graph.png".Theme(), false, false, 16);
            codeInsightItem = CreateTreeViewItem(Localization.Loc("Code Insight"), "insight.png".Theme(), false, false, 16);
            workingSetItem = CreateTreeViewItem(Localization.Loc("Working Sets"), "set.png".Theme(), false, false, 16);
            triggerItem = CreateTreeViewItem(Localization.Loc("Triggers"), "trigger.png".Theme(), false, false, 16);
            riskItem = CreateTreeViewItem(Localization.Loc("Risk Matrix"), "TableWarning_16x.png".Theme(), false, false, 16);

            issuesItem = CreateTreeViewItem(Localization.Loc("Issues"), "icons8-issue-58.png".Theme(), false, false, 16);
            dsmItem = CreateTreeViewItem(Localization.Loc("DSM"), "Matrix.png".Theme(), false, false, 16);
            treemapItem = CreateTreeViewItem(Localization.Loc("Treemap"), "Treemap.png".Theme(), false, false, 16);
            cityItem = CreateTreeViewItem(Localization.Loc("Smart Code City"), "city.png".Theme(), false, false, 16);
            qualityInsightSummaryItem = CreateTreeViewItem(Localization.Loc("Fix Plan"), "TriggerWarning_16x.png".Theme(), false, false, 16);
            diffSummary = CreateTreeViewItem(Localization.Loc("Code Diff"), "Diff.png".Theme(), false, false, 16);
            // Metrics, charts, rules, queries, gates and rule files nodes come from dedicated
            // Create methods rather than CreateTreeViewItem.
            metricsItem = CreateMetricsItem();
            metricsResultsItem = CreateTreeViewItem(Localization.Loc("Metrics"), "CustomMetric.png".Theme(), false, false, 16);
            chartsItem = CreateChartsItem();
            chartsResultsItem = CreateTreeViewItem(Localization.Loc("Charts"), "icons8-combo-chart-64.png".Theme(), false, false, 16);

            connectorsItem = CreateTreeViewItem(Localization.Loc("Connectors"), "connector.png".Theme(), false, false, 16);
            rulesItem = CreateRulesItem();
            queriesItem = CreateQueriesItem();
            // Two separate CreateQueriesItem calls give the settings branch and the results branch
            // distinct nodes, each with its own click handler.
            queriesResultsItem = CreateQueriesItem();
            gatesItem = CreateQualityGatesItem();
            guiItem = CreateTreeViewItem(Localization.Loc("GUI"), "GUI.png".Theme(), false, false, 16);
            codeCityConfigItem = CreateTreeViewItem(Localization.Loc("Code City"), "city.png".Theme(), false, false, 16);
            gatesResultsItem = CreateTreeViewItem(Localization.Loc("Quality Gates"), "gate.png".Theme(), false, false, 16);
            queryItem = CreateTreeViewItem(Localization.Loc("Code Quest"), "query.png".Theme(), false, false, 16);
            extensionsItem = CreateTreeViewItem(Localization.Loc("Custom Boards"), "extension.png".Theme(), false, false, 16);
            analysisItem = CreateTreeViewItem(Localization.Loc("Analysis Results"), "icons8-checklist-48.png".Theme(), false, false, 16);

            reportItem = CreateTreeViewItem(Localization.Loc("HTML Report"), "Report_16x.png".Theme(), false, false, 16);
            logItem = CreateTreeViewItem(Localization.Loc("Logs"), "log.png".Theme(), true, false, 16);
            configItem = CreateTreeViewItem(Localization.Loc("Settings"), "config.png".Theme(), false, true, 16);
            codeToAnalyzeItem = CreateTreeViewItem(Localization.Loc("Code To Analyze"), "project.png".Theme(), false, false, 16);
            ruleFilesItem = CreateRulesFilesItem();
            generalConfigItem = CreateTreeViewItem(Localization.Loc("Analysis Settings"), "icons8-analysis-48.png".Theme(), false, false, 16);
            sonarConfigItem = CreateTreeViewItem(Localization.Loc("SonarQube Settings"), "icons8-analysis-48.png".Theme(), false, false, 16);
            editorToolsItem = CreateTreeViewItem(Localization.Loc("Editor Tools"), "TextFile_16x.png".Theme(), false, false, 16);
            reportingConfigItem = CreateTreeViewItem(Localization.Loc("Reporting"), "Report_16x.png".Theme(), false, false, 16);
            pluginsConfigItem = CreateTreeViewItem(Localization.Loc("External Tools"), "Extension_16x.png".Theme(), false, false, 16);
            debtConfigItem = CreateTreeViewItem(Localization.Loc("Debt and Issues"), "icons8-issue-58.png".Theme(), false, false, 16);
            coverageConfigItem = CreateTreeViewItem(Localization.Loc("Coverage"), "testing.png".Theme(), false, false, 16);
            scopesItem = CreateTreeViewItem(Localization.Loc("Scopes"), "BuildMatchAllFilter_16x.png".Theme(), false, false, 16);
            analysisParentItem = CreateTreeViewItem(Localization.Loc("Analysis"), "icons8-analysis-48.png".Theme(), true, true, 16);
            graphParentItem = CreateTreeViewItem(Localization.Loc("Graphs"), "icons8-graphs-48.png".Theme(), false, true, 16);
            promptItem = CreateTreeViewItem(Localization.Loc("AI Prompt Builder"), "Wizard.png".Theme(), false, false, 16);
            refactorItem = CreateTreeViewItem(Localization.Loc("Refactoring Assistant"), "refactor2.png".Theme(), false, false, 16);




            // Add event handlers
            guiItem.PointerPressed += GuiItem_PointerPressed;
            // Each page node gets its own PointerPressed handler, and each handler below acts only
            // on the left button.
            codeCityConfigItem.PointerPressed += CodeCityConfigItem_PointerPressed;
            scopesItem.PointerPressed += ScopesItem_PointerPressed;
            generalConfigItem.PointerPressed += GeneralConfigItem_PointerPressed;
            sonarConfigItem.PointerPressed += SonarConfigItem_PointerPressed;
            debtConfigItem.PointerPressed += DebtConfigItem_PointerPressed;

            startupItem.PointerPressed += StartupItem_PointerPressed;
            dashboardItem.PointerPressed += DashboardItem_PointerPressed;

            rulesItem.PointerPressed += RulesItem_PointerPressed;
            issuesItem.PointerPressed += IssuesItem_PointerPressed;
            dsmItem.PointerPressed += DsmItem_PointerPressed;
            treemapItem.PointerPressed += TreemapItem_PointerPressed;
            cityItem.PointerPressed += CityItem_PointerPressed;
            callGraphItem.PointerPressed += CallGraphItem_PointerPressed;
            advancedCallGraphItem.PointerPressed += AdvancedCallGraphItem_PointerPressed;
            codeToAnalyzeItem.PointerPressed += CodeToAnalyzeItem_PointerPressed;
            reportingConfigItem.PointerPressed += ReportingConfigItem_PointerPressed;
            pluginsConfigItem.PointerPressed += PluginsConfigItem_PointerPressed;
            coverageConfigItem.PointerPressed += CoverageConfigItem_PointerPressed;
            queriesItem.PointerPressed += QueriesItem_PointerPressed;
            chartsItem.PointerPressed += ChartsItem_PointerPressed;
            skillsItem.PointerPressed += SkillsItem_PointerPressed;
            codeInsightItem.PointerPressed += CodeInsightItem_PointerPressed;
            queriesResultsItem.PointerPressed += QueriesResultsItem_PointerPressed;
            botItem.PointerPressed += BotItem_PointerPressed;
            searchItem.PointerPressed += SearchItem_PointerPressed;
            extensionsItem.PointerPressed += ExtensionsItem_PointerPressed;
            chartsResultsItem.PointerPressed += ChartsResultsItem_PointerPressed;
            promptItem.PointerPressed += PromptItem_PointerPressed;
            refactorItem.PointerPressed += RefactorItem_PointerPressed;
            diffSummary.PointerPressed += DiffSummary_PointerPressed;
            riskItem.PointerPressed += RiskItem_PointerPressed;
            ruleFilesItem.PointerPressed += RuleFilesItem_PointerPressed;
            editorToolsItem.PointerPressed += EditorToolsItem_PointerPressed;

            gatesResultsItem.PointerPressed += GatesResultsItem_PointerPressed;
            metricsResultsItem.PointerPressed += MetricsResultsItem_PointerPressed;
            metricsItem.PointerPressed += MetricsItem_PointerPressed;
            gatesItem.PointerPressed += GatesItem_PointerPressed;
            queryItem.PointerPressed += QueryItem_PointerPressed;
            logItem.PointerPressed += LogItem_PointerPressed;
            analysisItem.PointerPressed += AnalysisItem_PointerPressed;
            qualityInsightSummaryItem.PointerPressed += QualityInsightSummaryItem_PointerPressed;

            // The order of the Items.Add calls is the display order: top-level pages first, then
            // the Analysis and Graphs branches, and Settings last.
            LorvoraTreeView.Items.Add(startupItem);
            LorvoraTreeView.Items.Add(cityItem);
            LorvoraTreeView.Items.Add(dashboardItem);
            LorvoraTreeView.Items.Add(qualityInsightSummaryItem);
            LorvoraTreeView.Items.Add(skillsItem);
            LorvoraTreeView.Items.Add(codeInsightItem);
            LorvoraTreeView.Items.Add(queryItem);            
            LorvoraTreeView.Items.Add(refactorItem);
            LorvoraTreeView.Items.Add(promptItem);
            LorvoraTreeView.Items.Add(botItem);
            LorvoraTreeView.Items.Add(searchItem);
            LorvoraTreeView.Items.Add(extensionsItem);
            LorvoraTreeView.Items.Add(analysisParentItem);
            LorvoraTreeView.Items.Add(graphParentItem);

            // Both branches are expanded so their pages are visible without an extra click.
            graphParentItem.IsExpanded = true;
            analysisParentItem.IsExpanded = true;
            analysisParentItem.Items.Add(issuesItem);
            analysisParentItem.Items.Add(gatesResultsItem);
            analysisParentItem.Items.Add(queriesResultsItem);
            analysisParentItem.Items.Add(metricsResultsItem);
            analysisParentItem.Items.Add(diffSummary);

            graphParentItem.Items.Add(callGraphItem);
            graphParentItem.Items.Add(dsmItem);
            graphParentItem.Items.Add(treemapItem);
            graphParentItem.Items.Add(chartsResultsItem);

            // Added after the graph nodes, but these still go into the Analysis branch, below
            // diffSummary.
            analysisParentItem.Items.Add(analysisItem);
            analysisParentItem.Items.Add(logItem);

            configItem.Items.Add(codeToAnalyzeItem);
            configItem.Items.Add(generalConfigItem);
            configItem.Items.Add(sonarConfigItem);
            configItem.Items.Add(guiItem);
            configItem.Items.Add(codeCityConfigItem);
            configItem.Items.Add(rulesItem);
            configItem.Items.Add(queriesItem);
            configItem.Items.Add(gatesItem);
            configItem.Items.Add(reportingConfigItem);
            configItem.Items.Add(editorToolsItem);
            configItem.Items.Add(ruleFilesItem);
            configItem.Items.Add(scopesItem);
            configItem.Items.Add(pluginsConfigItem);
            configItem.Items.Add(coverageConfigItem);
            configItem.Items.Add(debtConfigItem);
            configItem.Items.Add(metricsItem);
            configItem.Items.Add(chartsItem);

            LorvoraTreeView.Items.Add(configItem);

            // Registered with handledEventsToo set to true for the direct and bubbling routes, so
            // LorvoraTreeView_PointerPressed still runs after an item's own handler has marked the
            // press handled.
            LorvoraTreeView.AddHandler(PointerPressedEvent, LorvoraTreeView_PointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, true);
        }

        /// <summary>
        /// Shows the advanced call graph from m_ComponentsManager; presses with other buttons leave
        /// the current page unchanged.
        /// </summary>
        private void AdvancedCallGraphItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetAdvancedCallGraph(), true);
            }
        }

        /// <summary>
        /// Code City settings come from m_FormsManager, like the GUI and SonarQube settings pages.
        /// </summary>
        private void CodeCityConfigItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                CodeCitySettings c = m_FormsManager.GetCodeCitySettings();
                SetChildContent(c, true);
            }
        }

        /// <summary>
        /// Shows the city control from m_ComponentsManager on a left click.
        /// </summary>
        private void CityItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SetChildContent(m_ComponentsManager.GetCityControl(), true);
            }
        }

        /// <summary>
        /// Same left-click pattern, opening the GUI settings form from m_FormsManager.
        /// </summary>
        private void GuiItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                GuiSettings guiSettings = m_FormsManager.GetGUISettings();
                SetChildContent(guiSettings, true);
            }
        }

        /// <summary>
        /// Opens the SonarQube settings form held by m_FormsManager.
        /// </summary>
        private void SonarConfigItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                SonarQubeSettingsForm c = m_FormsManager.GetSonarQubeSettings();
                SetChildContent(c, true);
            }
        }

        /// <summary>
        /// The Editor Tools node gets its EditorTools page from GetEditorComparepanel.
        /// </summary>
        private void EditorToolsItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                EditorTools editorSettings = m_ComponentsManager.GetEditorComparepanel();
                SetChildContent(editorSettings, true);
            }
        }

        /// <summary>
        /// The rule files page comes from m_ComponentsManager, not from the rules form used by
        /// AddSonarQuebeRules.
        /// </summary>
        private void RuleFilesItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                RulesFilesPanel rulesFilesView = m_ComponentsManager.GetRuleFilesView();
                SetChildContent(rulesFilesView, true);
            }
        }

        /// <summary>
        /// Opens the Scopes page from m_ComponentsManager.
        /// </summary>
        private void ScopesItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                Scopes scopes = m_ComponentsManager.GetScopes();
                SetChildContent(scopes, true);
            }
        }

        /// <summary>
        /// The "Fix Plan" node opens the QualityInsightSummary returned by GetInsights.
        /// </summary>
        private void QualityInsightSummaryItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                QualityInsightSummary c = m_ComponentsManager.GetInsights();
                SetChildContent(c, true);
            }
        }

        /// <summary>
        /// The local variable diffSummary shadows the tree-item field of the same name inside this
        /// method, so the field is not reachable here without this.
        /// </summary>
        private void DiffSummary_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                DiffSummary diffSummary = m_ComponentsManager.GetDiffSummary();
                SetChildContent(diffSummary, true);
            }
        }

        /// <summary>
        /// The "AI Prompt Builder" node opens the PromptAssistantPage returned by GetPromptWizard.
        /// </summary>
        private void PromptItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                PromptAssistantPage c = m_ComponentsManager.GetPromptWizard();
                SetChildContent(c, true);
            }
        }

        /// <summary>
        /// The "Refactoring Assistant" node opens the AIRefactoring page returned by
        /// GetRefactorWizard.
        /// </summary>
        private void RefactorItem_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Check if the pressed button was the left mouse button
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                AIRefactoring c = m_ComponentsManager.GetRefactorWizard();
                SetChildContent(c, true);
            }
        }
    }
}
