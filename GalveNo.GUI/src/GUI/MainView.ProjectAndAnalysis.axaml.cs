/*
 * Drives the main window's project life cycle and its navigation between views. Loading, comparing
 * or analysing a project first picks the platform proxy for the project's language, then resets
 * the shared state: the components and forms managers, the progress percent, the query counters
 * and IsProjectLoaded. The platform later calls back through SessionOpened or ProjectOpened,
 * AllQueriesComputed, IssuesComputed, AnalysisReady, TreemapCalculated and similar handlers, which
 * fill the dashboard and status bar and re-enable the tree view. IsProjectLoaded becomes true only
 * in IssuesComputed. The many Goto and Show methods each fetch a view from a manager, make it the
 * child content, then point it at a node, query or panel.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using IxlaVel;
using IxlaVel.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using GalveNo.API.Helpers;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using NDepend.UI.Shared.CodeContextMenu;
using GalveNo.GUI.Components.Treemap;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;
using static GalveNo.CodeModel.CCPlatformProxy;
using static GalveNo.GUI.Components.CodeQuest;
namespace GalveNo.GUI;

public partial class MainView : UserControl, ITranslate
{
    /// <summary>
    /// Bitmask tested against a node's KindOfNode. Any shared bit marks the node as an issue, so
    /// GoToRule, IgnoreIssues and ShowCodeSource first ask GetIssueData for the issue's rule,
    /// owning element and line instead of using the node itself.
    /// </summary>
    private const long IssueNodeKinds = 17042430230528L;

    /// <summary>
    /// Shows the call graph view and builds the graph the first time it is shown. isInitialized
    /// stops later calls from building it again.
    /// </summary>
    public async void ShowCallGraph()
    {
        var x = m_ComponentsManager.GetCallGraph();
        SetChildContent(x,true);
        // Awaiting an empty callback at Background priority yields until higher-priority
        // dispatcher work, such as layout of the new content, has run. InitGraph therefore works
        // on a graph view that is already in the tree.
        await Dispatcher.UIThread.InvokeAsync(() => { }, DispatcherPriority.Background);
        if (!x.isInitialized)
            x.InitGraph();
    }
    /// <summary>
    /// Marks the queries tree node as selected, then shows the query results with no query
    /// preselected.
    /// </summary>
    public void ShowQueries()
    {
        queriesItem.IsSelected = true;
        SetChildContent(m_ComponentsManager.GetQueriesResult(null), true);
    }
    /// <summary>
    /// Same as ShowQueries, but for the issues node and the rules result view.
    /// </summary>
    public void ShowIssues()
    {
        issuesItem.IsSelected = true;
        SetChildContent(m_ComponentsManager.GetRulesResult(null), true);
    }
    /// <summary>
    /// Opens the rule configuration for the rule that produced an issue node. Nodes that are not
    /// issues, and rule names with no matching query in ConfigSettings, do nothing.
    /// </summary>
    public void GoToRule(NodeBaseProxy proxy)
    {
        try
        {
            
            // The issue data comes back through a callback, so ShowRuleConfig runs whenever the
            // platform answers, not before this method returns.
            if (((long)proxy.KindOfNode & IssueNodeKinds) != 0)
            {
                CCApplication.GetInstance().PlatformProxy.GetIssueData(proxy.Id, async (nodeproxy, line,ruleName) =>
                {
                    var query=ConfigSettings.GetQueryByName(ruleName);
                    if (query!=null) {
                        ShowRuleConfig(ruleName);
                    }
                });
                
            }
        }
        catch (Exception)
        {
            //ignore
        }
        
    }
    /// <summary>
    /// Turns off the rule behind an issue node by setting its query's Active to the string "False".
    /// It then saves the project, which by default marks a new analysis as needed. As the message
    /// says, the change only takes effect after the project is reloaded.
    /// </summary>
    public void IgnoreIssues(NodeBaseProxy proxy)
    {
        try
        {
            
            if (((long)proxy.KindOfNode & IssueNodeKinds) != 0)
            {
                CCApplication.GetInstance().PlatformProxy.GetIssueData(proxy.Id, async (nodeproxy, line,ruleName) =>
                {
                    var query=ConfigSettings.GetQueryByName(ruleName);
                    if (query!=null) {
                        query.Active="False";
                        SaveProject();
                        // The message box is not awaited, so the callback finishes while the box
                        // is still open.
                        MessageBox.Show(this, "Issues",
                                "All isssues of this kind are now ignored. However, you have to reload again the project to have the changes",
                                IxlaVel.Windows.MessageKind.Info);
                    }
                });
                
            }
        }
        catch (Exception)
        {
            //ignore
        }
    }
    public void ShowCodeSource(NodeBaseProxy proxy)
    {
        try
        {
            
            if (((long)proxy.KindOfNode & IssueNodeKinds) == 0)
            {
                SetChildContent(m_ComponentsManager.GetCodeInsight(), true);
                // The source is selected only in the completion callback, once the element is
                // loaded into the view.
                m_ComponentsManager.GetCodeInsight().SetectCodeElement(proxy.Id, () =>
                {
                    m_ComponentsManager.GetCodeInsight().SelectCodeSource(0);
                });
            }
            else
            {
                CCApplication.GetInstance().PlatformProxy.GetIssueData(proxy.Id, (nodeproxy,line,rule)=>
                {
                    SetChildContent(m_ComponentsManager.GetCodeInsight(), true);
                    m_ComponentsManager.GetCodeInsight().SetectCodeElement(nodeproxy.Id, () =>
                    {
                        m_ComponentsManager.GetCodeInsight().SelectCodeSource(line);
                        m_ComponentsManager.GetCodeInsight().GotoCodeSource(nodeproxy, line);

                    });
                });
                
                
            }
        }
        catch (Exception)
        {
            //ignore
        }
    }
    private void InitializeMainContent()
	{
        SetChildContent(m_ComponentsManager.GetStartup(), true);
    }

    /// <summary>
    /// Keeps the status bar as wide as the view and gives the content panel the remaining height
    /// minus a 20-pixel margin. For example, a view height of 800 and a status bar height of 30
    /// give a panel height of 750.
    /// </summary>
    private void OnResizedWindow(object sender, Avalonia.Controls.WindowResizedEventArgs e)
    {   
        LorvoraStatusBar.Width = this.Width;
        MainContentPanel.Height=this.Height-LorvoraStatusBar.Height-20;
    }

    /// <summary>
    /// Hands the run request to the status bar. isfullAnalysis is passed through unchanged.
    /// </summary>
    public async void RunAnalysisOnCurrentProject(bool isfullAnalysis=false)
    {        
        LorvoraStatusBar.RunProjectAnalysis(isfullAnalysis);
    }

    /// <summary>
    /// Starts an analysis of the loaded project. It needs at least one project name; otherwise it
    /// shows an alert and does nothing else. The tree is disabled, the log view is cleared and
    /// shown, and settings are saved before the platform is called. When SonarQube execution is
    /// enabled, its rules are fetched first and the analysis starts from that fetch's callback.
    /// Otherwise it starts at once with a default SonarQubeConfig.
    /// </summary>
    public async void LaunchAnalysisOnCurrentProject(bool isfullAnalysis=false)
    {
        if (ConfigSettings.Projects.Name.Count>0)
        {
            DisableTreeviewItems();
            // clear is true so each run starts with an empty log, and save is false, unlike the
            // other navigation calls here.
            GotoLogs(true, false);
            SaveProject();
            m_ComponentsManager.GetLogs().AddMessage("Info", "Begin Analysis");
            var sonarQubeConfig=new SonarQubeConfig();
            if (ConfigSettings.SonarQube.ActivateSonarQubeExecution)
            {
                m_ComponentsManager.GetLogs().AddMessage("Info", "SonarQube analysis enabled");

                sonarQubeConfig.SonarQubeServer=ConfigSettings.SonarQube.SonarQubeServer;
                sonarQubeConfig.ProjectPropertiesPath=ConfigSettings.SonarQube.ProjectPropertiesPath;
                sonarQubeConfig.ScannerPath=ConfigSettings.SonarQube.ScannerPath;
                sonarQubeConfig.ScannerArgs=ConfigSettings.SonarQube.ScannerArgs;
                sonarQubeConfig.OnlyUseSonarQubeData=ConfigSettings.SonarQube.OnlyUseSonarQubeData;
                sonarQubeConfig.ActivateSonarQubeExecution=ConfigSettings.SonarQube.ActivateSonarQubeExecution;
                // The token is stored encrypted in the settings and is decrypted only into this
                // per-run config object.
                sonarQubeConfig.Token=SecureStorage.Decrypt(ConfigSettings.SonarQube.Token);
                m_ComponentsManager.GetLogs().AddMessage("Info", Localization.Loc("Retreiving SonarQube rules"));
                LorvoraStatusBar.ShowMessage(Localization.Loc("Retreiving SonarQube rules"));
                // The callback receives null on success or an error text. Either way the analysis
                // still runs; only the SonarQube part depends on the result.
                AddSonarQuebeRules(sonarQubeConfig,(string error)=>{

                    if (error==null)
                    {
                        // Registers the SARIF results file as a plugin input under the output
                        // directory. For example, an output path "out" gives
                        // "out/sonarqube-results.sarif". The case-insensitive check keeps repeated
                        // runs from adding the same entry twice.
                        var plugin=ConfigSettings.OutputDir.Path + "/sonarqube-results.sarif";
                        if (!ListOfStringHelper.ContainsIgnoreCase(ConfigSettings.Plugins.Plugin,plugin))
                        {
                            ConfigSettings.Plugins.Plugin.Add(ConfigSettings.OutputDir.Path + "/sonarqube-results.sarif");
                        }
                        // The coverage report is registered the same way, and SaveProject writes
                        // both additions before the analysis reads the settings.
                        var coverageFile=ConfigSettings.OutputDir.Path + "/sonarqube-coverage.xml";
                        if (!ListOfStringHelper.ContainsIgnoreCase(ConfigSettings.CoverageFiles.CoverageFile,coverageFile))
                        {
                            ConfigSettings.CoverageFiles.CoverageFile.Add(ConfigSettings.OutputDir.Path + "/sonarqube-coverage.xml");
                        }
                        SaveProject();
                    }
                    LorvoraStatusBar.BeginAnalysis();
                    
                    if (error==null)
                    {
                        m_ComponentsManager.GetLogs().AddMessage("Info",Localization.Loc("Execute SonarQube Analysis"));
                        LorvoraStatusBar.ShowMessage(Localization.Loc("Execute SonarQube Analysis"));
                    }
                    else 
                    {
                        m_ComponentsManager.GetLogs().AddMessage("Error",error);
                        // On a failed rules fetch, SonarQube execution is switched off for this
                        // run only, so AnalyzeProject still analyses the code without it. The
                        // stored settings keep the option enabled.
                        sonarQubeConfig.ActivateSonarQubeExecution=false;
                    }
                    CCApplication.GetInstance().PlatformProxy.AnalyzeProject(m_LoadedProject, sonarQubeConfig,ConfigSettings.OutputDir.Path,isfullAnalysis);
                });
            }
            else
            {
                CCApplication.GetInstance().PlatformProxy.AnalyzeProject(m_LoadedProject, sonarQubeConfig,ConfigSettings.OutputDir.Path,isfullAnalysis);
                LorvoraStatusBar.BeginAnalysis();
            }
            
        }
        else
        {
            await MessageBox.Show(this, "Projects Analysis", "No project defined yet.", IxlaVel.Windows.MessageKind.Alert);
        }
    }

    /// <summary>
    /// Asks the platform to abort, then tells the status bar. If AbortAnalysis throws, the
    /// exception is swallowed and AnalysisAborted is not called.
    /// </summary>
    public void StopAnalysisOnCurrentProject()
    {

        try
        {
            CCApplication.GetInstance().PlatformProxy.AbortAnalysis();
            LorvoraStatusBar.AnalysisAborted();

        }
        catch (Exception)
        {
            //ignore
        }


    }

    /// <summary>
    /// Cancels the pending operation if a cancellation source exists; with none, the click does
    /// nothing.
    /// </summary>
    private void CancelAnalysis_Click(object sender, RoutedEventArgs e)
    {
        _cancellationTokenSource?.Cancel();
    }

    /// <summary>
    /// Loads a stored analysis instead of running a new one. The progress starts at 10, the
    /// application is recycled before the load, and the query counter and IsProjectLoaded are reset
    /// until IssuesComputed runs. Unlike LoadProject, it leaves IsAllQueriesComputed,
    /// m_LoadedProject and the platform proxy as they are.
    /// </summary>
    public void LoadSpecificAnalysis(CCAnalysis analysis)
    {
        DisableTreeviewItems();

        SetChildContent(m_ComponentsManager.GetStartup(), true);
        m_percentDone=10;
        LorvoraStatusBar.LoadProject(10);
        application.Recycle();
        CCApplication.GetInstance().PlatformProxy.LoadSpecificAnalysis(analysis.AnalysisPath);
        m_LoadedQueries = 0;
        IsProjectLoaded = false;
        application.ProjectSettings = m_projectSettings;
    }

    /// <summary>
    /// Compares two analyses. Both analysis paths must be non-null; each missing one shows an
    /// alert, which is not awaited, and stops before any state changes.
    /// </summary>
    public void CompareAnalyses(string firstproject, string firstanalysis, string secondproject,
        string secondanalysis)
    {
        if (firstanalysis == null)
        {
            MessageBox.Show(this, "Comparison", "The baseline to compare with must be specified",
                IxlaVel.Windows.MessageKind.Alert);
            return;
        }

        if (secondanalysis == null)
        {
            MessageBox.Show(this, "Comparison", "An analysis to compare with must be specified",
                IxlaVel.Windows.MessageKind.Alert);
            return;
        }

        DisableTreeviewItems();

        SetChildContent(m_ComponentsManager.GetStartup(), true);

        LorvoraStatusBar.LoadProject(10);
        var platformProxy=CCApplication.GetInstance().CppPlatformProxy;
        // Projects whose path contains ".jdproj" switch the global platform proxy to the Java one.
        // All other projects set the global platform proxy to the C++ one.
        if (firstproject.Contains(".jdproj"))
        {
            platformProxy=CCApplication.GetInstance().JavaPlatformProxy;
            CCApplication.GetInstance().PlatformProxy=platformProxy;
        } 
        CCApplication.GetInstance().PlatformProxy=platformProxy;
        // Only the platform chosen from the first project is used, even when the second project
        // differs.
        platformProxy.CompareAnalyses(firstproject, firstanalysis, secondproject, secondanalysis);
        IsProjectLoaded = false;
        

    }

    public void LoadCurrentProject()
    {
        LoadProject(m_LoadedProject, 10);
    }

    public async void LoadProjectFromPlugin(string projectFile)
    {
        m_ComponentsManager.GetStartup().SettingsLoaded();
        LoadProject(projectFile, 10);

    }
    /// <summary>
    /// Loads a project file and resets the window for it. Outside the browser, the platform and
    /// language are chosen from a substring of the path: ".cdproj" gives the C++ proxy with CXX,
    /// ".rdproj" gives the C++ proxy with RXX, and any other path gives the Java proxy. If no Java
    /// proxy exists, it alerts and returns before anything is reset. In the browser, the current
    /// proxy is kept.
    /// </summary>
    public async void LoadProject(string projectFile, int percentDone = 10)
    {
        if (!CCApplication.IsBrowser)
        {
            if (projectFile.Contains(".cdproj")) {
                CCApplication.GetInstance().PlatformProxy=CCApplication.GetInstance().CppPlatformProxy;
                CCApplication.GetInstance().Programminglanguage=Programminglanguage.CXX;
            }   
            else if (projectFile.Contains(".rdproj")) {
                CCApplication.GetInstance().PlatformProxy=CCApplication.GetInstance().CppPlatformProxy;
                CCApplication.GetInstance().Programminglanguage=Programminglanguage.RXX;
            } 
            else 
            {
                    if (CCApplication.GetInstance().JavaPlatformProxy!=null)
                    {
                        CCApplication.GetInstance().PlatformProxy=CCApplication.GetInstance().JavaPlatformProxy;
                        CCApplication.GetInstance().Programminglanguage=Programminglanguage.JAVA;
                    } 
                    else 
                    {
                        await MessageBox.Show(this, "Java Analysis", "JavaParserNotAvailable", IxlaVel.Windows.MessageKind.Alert);
                        return;
                    }
                    
                
                
            }
        } 
        
        DisableTreeviewItems();

        // The startup view comes from the current manager, which the next line replaces. Every
        // view later requested comes from the new ComponentsManager and GUISettingsManager.
        SetChildContent(m_ComponentsManager.GetStartup(), true);

        m_ComponentsManager= new ComponentsManager(this);
        m_FormsManager=new GUISettingsManager(this);

        // percentDone is stored as the base for later progress updates, while the status bar
        // always restarts at 10. For example, AnalysisReady passes 80, and SessionOpened then
        // reports 90.
        m_percentDone=percentDone;
        LorvoraStatusBar.LoadProject(10);
        // The application is recycled before m_LoadedProject and the load call are updated, so the
        // previous project's state is dropped first.
        application.Recycle();
        m_LoadedProject = projectFile;
        application.LoadProject(projectFile);
        m_LoadedQueries = 0;
        IsProjectLoaded = false;
        IsAllQueriesComputed = false;
        application.ProjectSettings = m_projectSettings;
    }

    /// <summary>
    /// Marks the application ready and re-enables every tree item, not just the project-only ones.
    /// </summary>
    public void RefreshWindow()
    {
        m_ApplicationReady = true;
        EnableTreeviewItems();
    }

    /// <summary>
    /// Only empties the working set node's children.
    /// </summary>
    public void RefreshWorkingSets(string selectedWorkingSet)
    {
        workingSetItem.Items.Clear();
    }

    /// <summary>
    /// Adds the MISRA rule group to the loaded project's settings file and flags that a new
    /// analysis is needed to see its results.
    /// </summary>
    public void InsertMisraRules()
    {
        SettingsManager.InsertMisraGroupIntoConfig(m_LoadedProject,m_ConfigSettings);
        LorvoraStatusBar.NewAnalysisToLoad();
    }
    
    /// <summary>
    /// Writes m_ConfigSettings to the loaded project's file. Passing false skips the status bar
    /// flag that asks for a new analysis, for changes that do not alter results.
    /// </summary>
    public void SaveProject(bool doesAffectAnalysis=true)
    {
        SettingsManager.Save(m_LoadedProject,m_ConfigSettings);
        if (doesAffectAnalysis)
        {
            LorvoraStatusBar.NewAnalysisToLoad();
        }
        
    }
    public void SelectQuery(string name)
    {
        SetChildContent(m_ComponentsManager.GetQueriesResult(name), true);
    }
    /// <summary>
    /// Shows the rules result view, then selects a group in it by name.
    /// </summary>
    public void SelectRulesGroup(string name)
    {
        SetChildContent(m_ComponentsManager.GetRulesResult(null), true);
        m_ComponentsManager.GetRulesResult(null).SelectGroupByName(name);
    }
    private async void RunAnalysis(CCApplication application, IXProjectSettings projectSettings, System.Threading.CancellationToken token)
    {
        DisableTreeviewItems();
        

    }
    /// <summary>
    /// Queues the tree disabling and spinner display on the UI thread without waiting, so it can be
    /// called from any thread and returns before they run.
    /// </summary>
    private void LoadAnalysis(CCApplication application, IXProjectSettings projectSettings)
    {
        Dispatcher.UIThread.InvokeAsync(() =>
        {
            DisableTreeviewItems();
            ShowSpinner();
        
        });

    }

    /// <summary>
    /// Shows the spinner and forces a layout pass at once. The Render-priority await then lets the
    /// frame that draws it run before the method continues.
    /// </summary>
    public async void ShowSpinner()
    {
        SpinnerBorder.IsVisible = true;
        Spinner.IsActive = true;
        
        // Force layout update
        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
        Spinner.UpdateLayout();
        SpinnerBorder.UpdateLayout();
        
        // Allow rendering
        await Dispatcher.UIThread.InvokeAsync(() => {}, DispatcherPriority.Render);
        
    }
    
    /// <summary>
    /// Reverses ShowSpinner; deactivating before hiding stops the animation before the control is
    /// hidden.
    /// </summary>
    public void HideSpinner()
    {
        Spinner.IsActive = false;
        SpinnerBorder.IsVisible = false;
        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
    }

    /// <summary>
    /// Handles a session opened with existing analysis data; a null session is ignored. It rebuilds
    /// both managers, loads settings from the session, records how many queries are expected, and
    /// copies the C and physical flags from the dashboard summary. It then rebuilds the rule file
    /// and scope nodes, fills the dashboard summary and adds 10 to the progress. Pending license
    /// data is applied last.
    /// </summary>
    public void SessionOpened(SessionData sessionData)
    {
        if (sessionData != null)
        {
            m_ComponentsManager= new ComponentsManager(this);
            m_FormsManager=new GUISettingsManager(this);
            ConfigSettings = SettingsManager.LoadSettings(sessionData.Settings);
            m_QueriesToLoad = ConfigSettings.AllQueries.Count;
            CCApplication.GetInstance().IsCProject=sessionData.DashboardData.DashboardSummary.IsCProject;
            CCApplication.GetInstance().IsPhysical=sessionData.DashboardData.DashboardSummary.IsPhyisical;
            InitRulesFiles();
            InitScopes();
            var dash = m_ComponentsManager.GetDashboard();
            dash.InitProjectSummary(sessionData.DashboardData);
            m_percentDone += 10;
            LorvoraStatusBar.UpdateProgress(m_percentDone, Localization.Loc("Loading Code Model"));

            if (m_licenseData != null) TreatLicenData(m_licenseData);
            
        }
    }

    public async Task ProjectError(string error)
    {
        await MessageBox.Show(this, "Loading", error, IxlaVel.Windows.MessageKind.Alert);
    }

    /// <summary>
    /// Handles a project that has no analysis yet. It loads the settings, enables only the project
    /// tree items, and reports 100 percent with a message asking for an analysis. It then opens the
    /// code-to-analyze form on desktop, or the general settings in the browser.
    /// </summary>
    public void ProjectOpened(string settings)
    {
        ConfigSettings = SettingsManager.LoadSettings(settings);
        m_QueriesToLoad = ConfigSettings.AllQueries.Count;
        EnableTreeviewItemsForProjectOnly();
        InitRulesFiles();
        LorvoraStatusBar.EnableButtons();
        LorvoraStatusBar.UpdateProgress(100,Localization.Loc("No Analysis Found, Launch a new analysis to get a result"));
        LorvoraStatusBar.EndAnalysis(Localization.Loc("No Analysis Found, Launch a new analysis to get a result"));
        TreeViewHelper.ExpandAndSelectItem(LorvoraTreeView, codeToAnalyzeItem);
        if (!CCApplication.IsBrowser)
            SetChildContent(m_FormsManager.GetCodeToAnalyzeForm(), true);
        else
        {
            SetChildContent(m_FormsManager.GetGeneralSettings(), true);
        }
    }

    /// <summary>
    /// Sets the flag first, then fills the skills page and passes it to the dashboard through a
    /// blocking UI-thread Invoke. The caller waits until both are done.
    /// </summary>
    public void AllQueriesComputed()
    {
        IsAllQueriesComputed = true;
        Avalonia.Threading.Dispatcher.UIThread.Invoke(() =>
        {
            m_FormsManager.GetSkills().PopulateSkills();
            m_ComponentsManager.GetDashboard().UpdateSkills(m_FormsManager.GetSkills());
            
        });
    }

    /// <summary>
    /// A finished analysis is loaded through the normal project path, with progress starting from
    /// 80.
    /// </summary>
    public void AnalysisReady(string projectPath, int exitcode)
    {
       LoadProject( projectPath,80);
    }

    /// <summary>
    /// Forwards the platform's progress updates to the status bar.
    /// </summary>
    public void AnalysisProgress(int progress, string text)
    {
        LorvoraStatusBar.UpdateProgress(progress, text);
    }
    /// <summary>
    /// Forwards a log line from the platform to the log view under its category.
    /// </summary>
    public void AnalysisLog(string category, string text)
    {
        m_ComponentsManager.GetLogs().AddMessage(category, text);
    }

    /// <summary>
    /// Ignored until IssuesComputed has marked the project loaded.
    /// </summary>
    public void ShowGeneratedQuery(string query)
    {
        if (IsProjectLoaded)
        {
            var codeQuery = m_ComponentsManager.GetCodeQuery();
            SetChildContent(codeQuery, true);
            codeQuery.ShowGeneratedQuery(query);
        }
    }
    /// <summary>
    /// Final step of loading and the only place that sets IsProjectLoaded to true; null data is
    /// ignored. It enables the UI, fills the dashboard, insights and gates, and updates the
    /// counters. It also copies the summary figures onto the global CCApplication instance,
    /// resolves code city pins, and then shows the dashboard.
    /// </summary>
    public void IssuesComputed(DashboardData dashboardData)
    {
        if (dashboardData != null)
        {
            DashboardData= dashboardData;
            IsProjectLoaded = true;
            LorvoraStatusBar.ProjectLoaded();
            LorvoraStatusBar.EnableButtons();
            EnableTreeviewItems();
            RefreshWindow();
            m_ComponentsManager.GetDashboard().InitIssuesData(dashboardData);
            m_ComponentsManager.GetInsights().Init();
            m_ComponentsManager.GetGatesPanel().UpdateGates(dashboardData.DashboardGates);
            // The gate count is the sum of failed, warning and passing gates. For example, 2 + 1 +
            // 5 gives 8. Only entries of QueryType.Query count as queries.
            LorvoraStatusBar.UpdateCounts(
                dashboardData.DashboardIssues.Allissues,
                dashboardData.DashboardGates.FailGates.Count+
                dashboardData.DashboardGates.WarnGates.Count+
                dashboardData.DashboardGates.PassGates.Count,
                ConfigSettings.AllQueries.Values.Where(q=>q.QueryType==QueryType.Query).Count()
            );
            // Same counts as the status bar, plus the number of trend metrics as a separate
            // figure.
            UpdateCountersAfterAnalysis(
                dashboardData.DashboardIssues.Allissues,
                dashboardData.DashboardGates.FailGates.Count+
                dashboardData.DashboardGates.WarnGates.Count+
                dashboardData.DashboardGates.PassGates.Count,
                ConfigSettings.AllQueries.Values.Where(q=>q.QueryType==QueryType.Query).Count(),
                ConfigSettings.AllQueries.Values.Where(q=>q.QueryType==QueryType.TrendMetric).Count());

            CCApplication.GetInstance().MaintainabilityIndex=dashboardData.DashboardSummary.MaintainabilityIndex;
            CCApplication.GetInstance().DebtRating=dashboardData.DashboardIssues.DebtRating;
            CCApplication.GetInstance().TechnicalDebt=dashboardData.DashboardIssues.Debt;
            CCApplication.GetInstance().NbIssues=dashboardData.DashboardIssues.Allissues;
            CCApplication.GetInstance().CoverageDataAvailable=dashboardData.DashboardSummary.IsCoverageDataAvailable;
            CCApplication.GetInstance().NbMethods=dashboardData.DashboardSummary.NbMethods;
            CCApplication.GetInstance().NbFields=dashboardData.DashboardSummary.NbFields;
            CCApplication.GetInstance().NbTypes=dashboardData.DashboardSummary.NbTypes;
            CCApplication.GetInstance().IsComparing=dashboardData.DashboardSummary.IsComparing;
          
            // Each pin stores its code element's name. Its id is looked up again for this
            // analysis, and a pin whose element is not found keeps the id it had.
            foreach (var pinData in ConfigSettings.CityData.PinDatas)
            {
                CCApplication.GetInstance().PlatformProxy.GetCodeElementId(pinData.CodeElement, node =>
                {
                    if (node != null)
                        pinData.CodeElementId = node.Id;
                });
            }

            // The code city is only updated on Windows; elsewhere its view and its config item are
            // hidden.
            if (DashboardData.DashboardSummary.IsWindows)
            {
                m_ComponentsManager.GetCityControl().UpdateProjectInfo(dashboardData);
            }
            else
            {
                cityItem.IsVisible = false;
                codeCityConfigItem.IsVisible = false;
            }
            
            SetChildContent(m_ComponentsManager.GetDashboard(), true);
            CCApplication.GetInstance().InitMetrics(null);
            InitBoards();
        }
    }

	/// <summary>
	/// Rebuilds the custom board nodes from the settings; with no CustomBoards the node stays
	/// empty.
	/// </summary>
	private void InitBoards()
	{
        extensionsItem.Items.Clear();
        if (ConfigSettings.CustomBoards!=null)
        {
            foreach (var board in ConfigSettings.CustomBoards.Boards)
            {
                AddPage(board);
            }
        }
    }

    /// <summary>
    /// Rebuilds the rule file nodes from the settings, clearing old ones first so reloading does
    /// not duplicate them.
    /// </summary>
    private void InitRulesFiles()
    {
        
        ruleFilesItem.Items.Clear();
        if (ConfigSettings.RuleFiles!=null)
            {
                foreach (var ruleFile in ConfigSettings.RuleFiles.Files)
                {
                    AddRulesFile(ruleFile);
                }
            }
    }
    

	/// <summary>
	/// Rebuilds the scope nodes the same way; null Scopes leaves the node empty.
	/// </summary>
	private void InitScopes()
	{
        
        scopesItem.Items.Clear();
        if (ConfigSettings.Scopes!=null)
            {
                foreach (var scope in ConfigSettings.Scopes)
                {
                    AddScope(scope);
                }
            }
    }

    /// <summary>
    /// Delivers a computed dependency matrix, for example after ExportToMatrix, to the DSM view.
    /// </summary>
    public void MatrixCalculated(MatrixData matrixData)
    {
        m_ComponentsManager.GetDSMControl().UpdateMatrix(matrixData);
    }

    /// <summary>
    /// Forwards computed dependency data to the call graph view.
    /// </summary>
    public void UpdateGraphDependencies(GraphDependenciesData graphData)
		{
			m_ComponentsManager.GetCallGraph().UpdateGraphDependencies(graphData);		
		}


	/// <summary>
	/// Posts each treemap update to the UI thread and finds the target control by id. An id with no
	/// control is ignored. Errors are written to the console and not rethrown, so one failed update
	/// does not stop later steps.
	/// </summary>
	public void TreemapCalculated(int id, byte[] treemapData, int currentStep, int totalSteps, int nodeId, int x, int y)
        {
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {
                try
                {
                    TreemapControl? treemapControl = TreemapManager.GetTreemapControl(id);
                    if (treemapControl != null)
                    {
                        // Update the treemap control with the new data
                        treemapControl.UpdateBitmap(treemapData, currentStep, totalSteps, nodeId, x, y);
                    }
                }
                catch (Exception ex)
                {
                    // Handle any errors that occur during UI update
                    Console.WriteLine($"[GUI Thread Error] Failed to update treemap control {id}: {ex.Message}");
                }
            });
        }

        /// <summary>
        /// Shows the GUI settings form.
        /// </summary>
        public void GotoGuiSettings()
        {
            var page = m_FormsManager.GetGUISettings();
            SetChildContent(page, true);
        }

    public void GotoAnalysisSettings()
    {
        var page = m_FormsManager.GetGeneralSettings();
        SetChildContent(page, true);
    }
    /// <summary>
    /// The skills page is shown before the panel switch so the switch happens on the visible page;
    /// the other skill Goto methods follow the same order.
    /// </summary>
    public void GotoImplSkill()
    {
        var page = m_FormsManager.GetSkills();
        SetChildContent(page, true);
        page.GoToImplPanel();
    }
    public void GotoDesignSkill()
    {
        var page = m_FormsManager.GetSkills();
        SetChildContent(page, true);
        page.GoToDesignPanel();
    }
    public void GotoDocSkill()
    {
        var page = m_FormsManager.GetSkills();
        SetChildContent(page, true);
        page.GoToDocPanel();
    }
        public void GotoSafetySkill()
        {
            var page = m_FormsManager.GetSkills();
            SetChildContent(page, true);
            page.GoToSafetyPanel();
        }
        public void GotoCoverageSkill()
        {
            var page = m_FormsManager.GetSkills();
            SetChildContent(page, true);
            page.GoToCoveragePanel();
        }
        
        public void GotoQAInsight()
        {
            var page = m_ComponentsManager.GetInsights();
            SetChildContent(page, true);
        }
        
        public void GotoQualityGates()
        {
            var page = m_ComponentsManager.GetGatesPanel();
            SetChildContent(page, true);
        }

        public void GotoCodeDiff()
        {
            var page = m_ComponentsManager.GetDiffSummary();
            SetChildContent(page, true);
        }
        /// <summary>
        /// The node is selected in Init's completion callback, after the code insight view has
        /// finished initialising.
        /// </summary>
        public void GotoCodeInsight(int nodeId)
        {

            var uc = m_ComponentsManager.GetCodeInsight();
            SetChildContent(uc, true);
            m_ComponentsManager.GetCodeInsight().Init(() =>
            {
                uc.SetectCodeElement(nodeId, null);
            });
        }
        public void GotoStartup()
        {
            var uc = m_ComponentsManager.GetStartup();
            SetChildContent(uc,true);
        }
        /// <summary>
        /// save is passed as SetChildContent's second argument, which every other navigation call
        /// here sets to true.
        /// </summary>
        public void GotoLogs(bool clear=false, bool save=true)
        {
            var uc = m_ComponentsManager.GetLogs();
            if (clear)
                uc.ClearLogs();
            SetChildContent(uc, save);
        }
        public void GotoQueries()
        {
            var uc= m_ComponentsManager.GetQueriesResult(null);
            SetChildContent(uc, true);
        }

        public void GotoRules()
        {
            var uc= m_ComponentsManager.GetRulesResult(null);
            SetChildContent(uc, true);
        }
        public void GotoRulesSettings()
        {
            var uc = m_FormsManager.GetRulesForm();
            SetChildContent(uc, true);
        }
        public void GotoGates()
        {
            var uc= m_ComponentsManager.GetGatesPanel();
            SetChildContent(uc, true);
        }
        
        /// <summary>
        /// Opens the code query view with a query's text.
        /// </summary>
        public void GotoCodeQuest(String query)
        {
            var page = m_ComponentsManager.GetCodeQuery();
            SetChildContent(page, true);
            page.ShowQuery(query);

        }

        public void GotoGeneratedQuery(String query)
        {
            var page = m_ComponentsManager.GetCodeQuery();
            SetChildContent(page, true);
            page.ShowGeneratedQuery(query);
        }

        /// <summary>
        /// Opens the prompt wizard for a node and the menu action chosen on it.
        /// </summary>
        public void GotoPromptPanel(NodeBaseProxy nodeBaseProxy, MenuAction menuAction)
        {
            var page = m_ComponentsManager.GetPromptWizard();
            SetChildContent(page, true);
            page.SetData(nodeBaseProxy,menuAction);
        }

        /// <summary>
        /// Builds the graph from the given nodes with all calls, passing -1 where the Focus methods
        /// pass the focused node.
        /// </summary>
        public void ExportToGraph(List<int> nodes)
        {
            m_ComponentsManager.GetCallGraph().UpdateGraphFromNodes(nodes,-1,false,GraphDep.AllCalls);
            SetChildContent(m_ComponentsManager.GetCallGraph(), true);
        }

        public void AddToGraph(int node, bool withDeps = false)
        {
            m_ComponentsManager.GetCallGraph().AddToGraph(node,withDeps);
            SetChildContent(m_ComponentsManager.GetCallGraph(), true);
        }

        /// <summary>
        /// The three Focus methods build a graph from the single node, with that node as the second
        /// argument, and differ only in the GraphDep kind.
        /// </summary>
        public void FocusOnAllCalls(int node)
        {
            m_ComponentsManager.GetCallGraph().UpdateGraphFromNodes(new(){node},node,false,GraphDep.AllCalls);
            SetChildContent(m_ComponentsManager.GetCallGraph(), true);
        }
        public void FocusOnUsed(int node)
        {
            m_ComponentsManager.GetCallGraph().UpdateGraphFromNodes(new() { node }, node, false, GraphDep.Used);
            SetChildContent(m_ComponentsManager.GetCallGraph(), true);
        }
         public void FocusOnUsingMe(int node)
        {
            m_ComponentsManager.GetCallGraph().UpdateGraphFromNodes(new() { node }, node, false, GraphDep.UsingMe);
            SetChildContent(m_ComponentsManager.GetCallGraph(), true);
        }
        /// <summary>
        /// The DSM view is shown first; the platform computes the matrix later and delivers it
        /// through MatrixCalculated.
        /// </summary>
        public void ExportToMatrix(List<int> nodes)
        {
             SetChildContent(m_ComponentsManager.GetDSMControl(), true);
             CCApplication.GetInstance().PlatformProxy.ExportNodesOnMatrix(nodes);
        }
        /// <summary>
        /// Shows the treemap and asks it to highlight the nodes by the given kind of match.
        /// </summary>
        public void HighlightInTreemap(List<int> nodes, RecordCellType2 kindOfMatch)
        {
            var tmc = m_ComponentsManager.GetTreemapControl();
            SetChildContent(tmc, true);
            tmc.treemap.RequestHighlight(kindOfMatch, nodes);
        }

    /// <summary>
    /// Removes the rule file from the settings, and removes its tree node only when the cache has
    /// one. It then shows the rules configuration.
    /// </summary>
    public void RemoveRuleFile(RuleFile ruleFile)
    {
        ConfigSettings.RuleFiles.Files.Remove(ruleFile);
        if (RulesFilesCache.ContainsKey(ruleFile)) ruleFilesItem.Items.Remove(RulesFilesCache[ruleFile]);
        ShowRulesConfig();
    }
}
