/*
 * Routes the main window's menus to the views shown in the content panel. Menu clicks and pointer
 * presses are wired to handlers that take a component or form from the component and form managers
 * and pass it to SetChildContent. SetChildContent swaps the control into MainContentPanel on the
 * UI thread, selects the matching tree item, updates the header buttons and title, and records
 * history. NavigateBack and NavigateForward move through that history with two stacks around
 * m_currentChild. Several Show methods display a page first and then initialise it or select
 * something inside it.
 */
using System.Diagnostics;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using CommandLine;
using IxlaVel;
using IxlaVel.Windows;
using LiveChartsCore.Measure;
using NDepend.Helpers;
using Newtonsoft.Json;
using GalveNo.API;
using GalveNo.API.Dashboard;
using GalveNo.API.Licensing;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.API.CodeModel;
using Issue = GalveNo.API.Issue;
using GalveNo.GUI.Components;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;
using MenuItem = Avalonia.Controls.MenuItem;

namespace GalveNo.GUI;

public partial class MainView : UserControl, ITranslate
{
    /// <summary>
    /// When the license does not let the product run, this disables the tree items, goes to the
    /// start page and locks it. It then picks a message by LicenseKind and returns early.
    /// TrialExpired gets the trial-expired text. Expired and Unknown share the expired text.
    /// ManualEvaluation gets the manual-trial prompt. Any other non-runnable kind is still locked
    /// but shows no message.
    /// </summary>
    public void TreatLicenData(LicenseData licenseData)
    {
        if (!licenseData.AllowProductToRun)
        {
            DisableTreeviewItems();
            GotoStartup();
            m_ComponentsManager.GetStartup().DisableWhenLoading();

            if (licenseData.LicenseKind == LicenseKind.TrialExpired)
                m_ComponentsManager.GetStartup().ShowTrialExpiredMessage(licenseData.LicenseMessage);
            else if (licenseData.LicenseKind == LicenseKind.Expired ||
                     licenseData.LicenseKind == LicenseKind.Unknown)
                m_ComponentsManager.GetStartup().ShowLicenseExpiredMessage(licenseData.LicenseMessage);
            else if (licenseData.LicenseKind == LicenseKind.ManualEvaluation)
                m_ComponentsManager.GetStartup().ShowManualTrial(licenseData.LicenseMessage);
            return;
        }

        // Only reached when the product may run, so this notice appears for a running Trial
        // license and no other kind.
        if (licenseData.LicenseKind == LicenseKind.Trial)
            m_ComponentsManager.GetStartup().ShowTrialMessage(licenseData.LicenseMessage);
    }

    public ComponentsManager GetComponentsManager() => m_ComponentsManager;

    private void MainView_SizeChanged(object? sender, SizeChangedEventArgs e)
    {
        // The status bar follows the view's width. The content panel gets the rest of the height:
        // with Height 800 and a 30-high status bar, the panel is 800 - 30 - 20 = 750.
        LorvoraStatusBar.Width = Width;
        MainContentPanel.Height = Height - LorvoraStatusBar.Height - 20; // Top Menu Bar offset
    }

    /// <summary>
    /// Subscribes the handlers below to ParentWindow's menu items, so ParentWindow must already be
    /// set. Each call adds further subscriptions, and a second call would make every click run its
    /// handler twice.
    /// </summary>
    private void InitializeMenu()
    {
        ParentWindow.CodeCityMenu.Click += CodeCityMenu_Click;

        ParentWindow.NewProjectMenu.Click += NewProjectMenu_Click;
        ParentWindow.LoadProjectMenu.Click += LoadProjectMenu_Click;
        ParentWindow.CompareBuildsMenu.Click += CompareBuildsMenu_Click;

        ParentWindow.QueriesMenu.Click += QueriesMenu_Click1;
        ParentWindow.IssuesMenu.Click += IssuesMenu_Click;

        ParentWindow.CodeInsightMenu.Click += CodeInsightMenu_Click;
        ParentWindow.ChartsMenu.Click += ChartsMenu_Click;
        ParentWindow.MetricsMenu.Click += MetricsMenuItem_Click;

        ParentWindow.GatesMenu.Click += GatesMenu_Click;

        ParentWindow.CallGraphMenu.Click += CallGraphMenu_Click;
        ParentWindow.DSMMenu.Click += DSMMenu_Click;

        ParentWindow.StartPageMenu.Click += StartPageMenu_Click;
        ParentWindow.ExitMenu.Click += ExitMenu_Click;

        ParentWindow.DiffMenu.Click += DiffMenu_Click;
        ParentWindow.LogsMenu.Click += LogsMenu_Click;
        ParentWindow.CodingSkillsMenu.Click += CodingSkillsMenu_Click;
        ParentWindow.PreviousAnalysisMenu.Click += PreviousAnalysisMenu_Click;

        ParentWindow.CodeQuestMenu.Click += CodeQuestMenu_Click;
        ParentWindow.AnalysisMenu.Click += AnalysisMenu_Click;
        ParentWindow.RunFullAnalysisMenu.Click += RunFullAnalysisMenu_Click;
        ParentWindow.HTMLMenu.Click += HTMLMenu_Click;

        ParentWindow.CodeMapMenu.Click += CodeMapMenu_Click;

        // Submenu items pointer events
        ParentWindow.CodeToAnalyzeMenu.PointerPressed += CodeToAnalyzeItem_PointerPressed;
        // The settings and help entries listen to PointerPressed rather than Click, so they react
        // when the pointer goes down rather than on a menu activation.
        ParentWindow.RulesSettingsMenu.PointerPressed += RulesItem_PointerPressed;
        ParentWindow.QueriesSettingsMenu.PointerPressed += QueriesItem_PointerPressed;
        ParentWindow.MetricsSettingsMenu.PointerPressed += MetricsItem_PointerPressed;
        ParentWindow.GatesSettingsMenu.PointerPressed += GatesItem_PointerPressed;
        ParentWindow.GeneralSettingsMenu.PointerPressed += GeneralConfigItem_PointerPressed;
        ParentWindow.DebtSettingsMenu.PointerPressed += DebtConfigItem_PointerPressed;
        ParentWindow.ReportSettingsMenu.PointerPressed += ReportingConfigItem_PointerPressed;
        ParentWindow.RulesFilesSettingsMenu.PointerPressed += RuleFilesItem_PointerPressed;
        ParentWindow.CoverageSettingsMenu.PointerPressed += CoverageConfigItem_PointerPressed;
        ParentWindow.ExternalToolsSettingsMenu.PointerPressed += PluginsConfigItem_PointerPressed;
        ParentWindow.ChartsSettingsMenu.PointerPressed += ChartsItem_PointerPressed;
        ParentWindow.AboutMenu.PointerPressed += AboutItem_PointerPressed;

        ParentWindow.SearchMenu.PointerPressed += SearchMenu_PointerPressed;

        ParentWindow.DocumentationMenu.PointerPressed += DocumentationMenu_PointerPressed;
        ParentWindow.GettingStartedMenu.PointerPressed += GettingStartedMenu_PointerPressed;
    }

    /// <summary>
    /// Unlike most handlers here, this one leaves the event unhandled, so it can still bubble to
    /// parent menu items.
    /// </summary>
    private void CodeCityMenu_Click(object? sender, RoutedEventArgs e) => SetChildContent(m_ComponentsManager.GetCityControl());

    private void AIRefactoringMenu_Click(object? sender, RoutedEventArgs e)
    {
        // Setting Handled stops the routed event from bubbling on to parent menu items once this
        // entry has acted on it.
        e.Handled = true;
        ShowAIRefactoring();
    }

    /// <summary>
    /// Both help entries open the same getting-started page through WebHelper.
    /// </summary>
    private void GettingStartedMenu_PointerPressed(object? sender, PointerPressedEventArgs e) => WebHelper.BrowseLink("https://product.example/documentation/getting-started");

    private void DocumentationMenu_PointerPressed(object? sender, PointerPressedEventArgs e) => WebHelper.BrowseLink("https://product.example/documentation/getting-started");

    /// <summary>
    /// As an async void event handler, it returns to the caller at the first await while the about
    /// view is still being shown.
    /// </summary>
    private async void ProductMenu_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        e.Handled = true;
        await ShowAboutProduct();
    }

    private void SearchMenu_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // ShowDialog's task is not awaited, so the handler returns at once while the search dialog
        // stays modal to ParentWindow.
        var dialog = new CodeSearchWindow(this);
        dialog.ShowDialog(ParentWindow);
    }

    /// <summary>
    /// The handler is subscribed to PointerPressed, and that works because PointerPressedEventArgs
    /// derives from RoutedEventArgs.
    /// </summary>
    private async void AboutItem_PointerPressed(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        await ShowAboutProduct();
    }

    private void CodeMapMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        SetChildContent(m_ComponentsManager.GetTreemapControl());
    }

    private void AIPromptBuilderMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowAIPromptBuilder();
    }

    private void AICompanionMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowAICompanion();
    }

    private async void HTMLMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;

        // The report path comes from the platform proxy. If no file exists there, the user gets an
        // alert instead of a process launch.
        var htmlPath = GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.GetReportPath();
        // UseShellExecute lets the operating system open the HTML file with its default handler,
        // since the file is not an executable.
        if (File.Exists(htmlPath))
            Process.Start(
                new ProcessStartInfo
                {
                    FileName = htmlPath,
                    UseShellExecute = true
                });
        else
            await MessageBox.Show(this, "Report", "HTML report not generated.", MessageKind.Alert);
    }

    /// <summary>
    /// The boolean passed to RunAnalysisOnCurrentProject is the only difference from
    /// AnalysisMenu_Click: true here, false there.
    /// </summary>
    private void RunFullAnalysisMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        RunAnalysisOnCurrentProject(true);
    }

    private void AnalysisMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        RunAnalysisOnCurrentProject(false);
    }

    private void CodeQuestMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowCodeQuest();
    }

    private void CodingSkillsMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowSafetyCodingSkills();
    }

    private void QualityInsightsMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowQualityInsights();
    }

    /// <summary>
    /// Compares two analyses only when the dialog closes with true. Closing it with false or null
    /// does nothing.
    /// </summary>
    private async void CompareBuildsMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;

        var dialog = new CompareBuildWindow();
        var result = await dialog.ShowDialog<bool?>(ParentWindow);
        if (result == true)
        {
            // The locals start as empty strings because ref arguments must be definitely assigned
            // before the call. The dialog then fills in the project and analysis.
            var firstproject = "";
            var firstanalysis = "";
            dialog.GetFirstAnalysis(ref firstproject, ref firstanalysis);
            var secondproject = "";
            var secondanalysis = "";
            dialog.GetSecondAnalysis(ref secondproject, ref secondanalysis);
            CompareAnalyses(firstproject, firstanalysis, secondproject, secondanalysis);
        }
    }
    /// <summary>
    /// Looks the query up by name in m_ConfigSettings. An unknown name leaves the current page and
    /// the history unchanged. The Query overload below skips the lookup.
    /// </summary>
    public void ShowQueryConfig(string query)
    {
        var select = m_ConfigSettings.GetQueryByName(query);
        if (select != null)
        {
            m_FormsManager.GetQueriesForm().ShowQueryConfig(select);
            SetChildContent(m_FormsManager.GetQueriesForm());
        }
    }

    public void ShowQueryConfig(Query query)
    {
        m_FormsManager.GetQueriesForm().ShowQueryConfig(query);
        SetChildContent(m_FormsManager.GetQueriesForm());
    }

    public void ShowCoverageConfig()
    {
        SetChildContent(m_FormsManager.GetCoveragePanel());
    }

    public void ShowIssuesConfig()
    {
        SetChildContent(m_FormsManager.GetPluginsPanel());
    }

    public void ShowRulesConfig()
    {
        SetChildContent(m_FormsManager.GetRulesForm());
    }

    /// <summary>
    /// Same lookup as ShowQueryConfig(string), but the result opens in the rules form. An unknown
    /// name changes nothing.
    /// </summary>
    public void ShowRuleConfig(string query)
    {
        var select = m_ConfigSettings.GetQueryByName(query);
        if (select != null)
        {
            m_FormsManager.GetRulesForm().ShowQueryConfig(select);
            SetChildContent(m_FormsManager.GetRulesForm());
        }
    }

    public void ShowRuleConfig(Query query)
    {
        m_FormsManager.GetRulesForm().ShowQueryConfig(query);
        SetChildContent(m_FormsManager.GetRulesForm());
    }

    /// <summary>
    /// Being async void, callers cannot wait for this. SetData only runs after SetChildContent's
    /// task completes.
    /// </summary>
    public async void ShowPrompt(NodeBaseProxy nodeBaseProxy)
    {
        // Awaited: the page must be shown before it can show its alerts.
        await SetChildContent(m_ComponentsManager.GetPromptWizard());
        m_ComponentsManager.GetPromptWizard()
            .SetData(nodeBaseProxy, NDepend.UI.Shared.CodeContextMenu.MenuAction.Refactor);
    }

    /// <summary>
    /// Awaits the page switch before loading the issue. The same order is kept by the other two
    /// prompt methods.
    /// </summary>
    public async void ShowIssuePrompt(CCQueryRowResult rowResult)
    {
        await SetChildContent(m_ComponentsManager.GetPromptWizard());
        m_ComponentsManager.GetPromptWizard().ShowIssuePrompt(rowResult);
    }

    public async void ShowDocumentPrompt(CCQueryRowResult rowResult)
    {
        await SetChildContent(m_ComponentsManager.GetPromptWizard());
        m_ComponentsManager.GetPromptWizard().ShowDocumentPrompt(rowResult);
    }

    /// <summary>
    /// Same as the row-result overload, but the issue is identified by its numeric id.
    /// </summary>
    public async void ShowIssuePrompt(int issueId)
    {
        await SetChildContent(m_ComponentsManager.GetPromptWizard());
        m_ComponentsManager.GetPromptWizard().ShowIssuePrompt(issueId);
    }

    public void ShowRuleInsight(string rueName)
    {
    }

    public void ShowCodeCitySettings()
    {
        SetChildContent(m_FormsManager.GetCodeCitySettings());
    }

    public void ShowAdvice()
    {
        // Builds a new advice control on each call instead of reusing one from a manager. Each
        // visit therefore starts fresh, and each instance stays alive in the back stack.
        SetChildContent(new TooComplexMethodsAdvice());
    }

    public void ShowCQlinqCheat()
    {
        SetChildContent(m_ComponentsManager.GetCQlinqCheat());
    }

    private void ReportMenu_Click(object? sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// SetChildContent's task is not awaited here, so Init is called without waiting for the panel
    /// switch to finish. LogsMenu_Click below follows the same pattern.
    /// </summary>
    private async void PreviousAnalysisMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        SetChildContent(m_ComponentsManager.GetAnalysisResults());
        m_ComponentsManager.GetAnalysisResults().Init();
    }

    private async void LogsMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        SetChildContent(m_ComponentsManager.GetLogs());
        m_ComponentsManager.GetLogs().Init();
    }

    private async void DiffMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        SetChildContent(m_ComponentsManager.GetDiffSummary());
    }

    private async void MetricsMenuItem_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        var metrics = m_ComponentsManager.GetMetricsPanel();
        // The metrics list is populated only the first time; IsPopulated prevents it from being
        // filled again. The charts panel, by contrast, is repopulated on every visit.
        if (!metrics.IsPopulated) metrics.PopulateMetrics(ConfigSettings.GetMetrics());
        SetChildContent(metrics);
    }

    private async void StartPageMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        // The tree item is expanded and selected first. The content swap happens at least 50 ms
        // later, and SetChildContent then selects the matching tree item again.
        TreeViewHelper.ExpandAndSelectItem(LorvoraTreeView, startupItem);
        await Task.Delay(50);
        SetChildContent(m_ComponentsManager.GetStartup());
    }

    private async void DSMMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        TreeViewHelper.ExpandAndSelectItem(LorvoraTreeView, dsmItem);
        await Task.Delay(50);
        SetChildContent(m_ComponentsManager.GetDSMControl());
    }

    private async void CallGraphMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowCallGraph();
    }

    private async void RiskMatrixMenu_Click(object? sender, RoutedEventArgs e)
    {
    }

    private async void GatesMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowGates();
    }

    /// <summary>
    /// Closes the host window. What happens to the application after that is left to the window's
    /// own closing handling.
    /// </summary>
    private void ExitMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ParentWindow.Close();
    }

    private async void ChartsMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        var charts = m_ComponentsManager.GetCharts();
        // Charts are rebuilt from ConfigSettings on every click, so any change to the chart
        // settings appears on the next visit.
        charts.PopulateCharts(ConfigSettings.GetCharts());
        SetChildContent(charts);
    }

    private async void CodeInsightMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowCodeInsight();
    }

    private async void IssuesMenu_Click(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowIssues();
    }

    private async void QueriesMenu_Click1(object? sender, RoutedEventArgs e)
    {
        e.Handled = true;
        ShowQueries();
    }

    private async void LoadProjectMenu_Click(object? sender, RoutedEventArgs e)
    {
        // When running in the browser there is no file picker, so no project is loaded from here.
        if (CCApplication.IsBrowser)
        {
            await MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
            return;
        }

        // TopLevel can be null, or not a Window, when the view is not attached under a desktop
        // window. In that case the command silently does nothing.
        var topLevel = TopLevel.GetTopLevel(this) as Window;
        if (topLevel == null)
            return;

        var filePicker = topLevel.StorageProvider;
        var options = new FilePickerOpenOptions
        {
            Title = "Open Project",
            AllowMultiple = false,
            FileTypeFilter = new[]
            {
                new FilePickerFileType("Project Files")
                {
                    // Only one project file may be picked, limited to these three project
                    // extensions.
                    Patterns = new[] { "*.cdproj", "*.jdproj", "*.rdproj" }
                }
            }
        };

        var result = await filePicker.OpenFilePickerAsync(options);
        // Cancelling the picker yields no entries. This guard covers both an empty list and a null
        // result, so LoadProject only ever gets a chosen path.
        if (result != null && result.Count > 0)
        {
            var file = result[0];
            // LocalPath turns the picker's file URI into a file-system path that LoadProject can
            // use.
            var path = file.Path.LocalPath;
            LoadProject(path);
        }
    }

    private void NewProjectMenu_Click(object? sender, RoutedEventArgs e)
    {
        var window = new NewProjectWindow(ParentWindow);
        // The dialog task is stored but never awaited, so this handler returns while the
        // new-project window is still open.
        var dialog = window.ShowDialog(ParentWindow);
    }

    /// <summary>
    /// The current control goes onto the forward stack and the previous one becomes current.
    /// Example: back stack [A, B] with C current gives back [A], forward [C], current B. The panel
    /// is set directly, so the tree selection, header buttons and title are not updated here.
    /// </summary>
    public void NavigateBack()
    {
        if (_backStack.Count > 0)
        {
            _forwardStack.Push(m_currentChild);
            var prevContent = _backStack.Pop();
            if (prevContent != null)
            {
                MainContentPanel.Child = prevContent;
                m_currentChild = prevContent;
            }
        }
    }

    /// <summary>
    /// Mirror of NavigateBack. From back [A], forward [C], current B, it gives back [A, B], forward
    /// empty, current C.
    /// </summary>
    public void NavigateForward()
    {
        if (_forwardStack.Count > 0)
        {
            _backStack.Push(m_currentChild);
            var nextContent = _forwardStack.Pop();
            if (nextContent != null)
            {
                MainContentPanel.Child = nextContent;
                m_currentChild = nextContent;
            }
        }
    }

    /// <summary>
    /// Runs on the UI thread through the dispatcher, so callers on any thread can switch pages.
    /// With save false, the control replaces the current one without touching either history stack.
    /// </summary>
    public async Task SetChildContent(UserControl userControl, bool save = true)
    {
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            if (userControl is TreemapView view)
            {
                try
                {
                    // A treemap whose data has not loaded returns here before anything changes.
                    // The panel, tree selection, title and history all stay as they were.
                    if (!view.DataLoaded)
                        return;
                    // AddNodes is started without being awaited. The catch only covers exceptions
                    // thrown before its first await and those from RotateCamera.
                    _ = view.AddNodes(true); //async
                    view.RotateCamera(true);
                }
                catch (Exception e)
                {
                    LogHelper.OutputError(e.Message);
                }
            }

            SelectTreeViewItem(userControl);
            ToggleHeaderButtons(userControl);

            // A new saved navigation pushes the outgoing control and clears the forward stack.
            // From back [A], forward [C], current B, showing D gives back [A, B], forward empty,
            // current D.
            if (save)
            {
                if (m_currentChild != null)
                    _backStack.Push(m_currentChild);
                _forwardStack.Clear();
            }

            MainContentPanel.Child = userControl;
            m_currentChild = userControl;

            // GetComponentTitle returns an empty string for unmatched controls rather than null. A
            // control without a title therefore clears the header text.
            string? componentTitle = GetComponentTitle(userControl);
            if (componentTitle != null)
                CurrentComponent.Text = componentTitle;
        });
    }

    /// <summary>
    /// Returns the header title for a shown control by testing its type in order, and the first
    /// match wins. A TreemapView is titled by its Is3D flag. A QueriesResult is titled by its
    /// m_Kind, and any other kind falls through to an empty string. Types not listed also get an
    /// empty string.
    /// </summary>
    private string? GetComponentTitle(Control userControl)
    {
        if (userControl is Startup)
            return "Start Page";
        if (userControl is TreemapView treemapView)
        {
            return treemapView.Is3D ? "Smart Code City" : "Code Map";
        }

        if (userControl is Dashboard)
            return "Quality Dashboard";
        if (userControl is QualityInsightSummary)
            return "Fix Plan";
        if (userControl is AIRefactoring)
            return "AI Refactoring";
        if (userControl is AdvancedSearch)
            return "Search";
        if (userControl is CustomPages)
            return "Boards";

        // A QueriesResult never reaches the type checks in the else branch, so its title depends
        // only on the m_Kind values tested here.
        if (userControl is QueriesResult qr)
        {
            if (qr.m_Kind == QueryType.Rule)
                return "Issues";
            if (qr.m_Kind == QueryType.Query)
                return "Queries";
            if (qr.m_Kind == QueryType.QualityGate)
                return "Quality Gates";
            if (qr.m_Kind == QueryType.TrendMetric)
                return "Metrics";
        }
        else
        {
            if (userControl is Gates)
                return "Quality Gates";
            if (userControl is Metrics)
                return "Metrics";
            if (userControl is Logs)
                return "Logs";
            if (userControl is DiffSummary)
                return "Code Diff";
            if (userControl is AnalysisResults)
                return "Analysis Results";
            if (userControl is CallGraph)
                return "Call Graph";
            if (userControl is MatrixView)
                return "DSM";
            if (userControl is Charts)
                return "Charts";
            if (userControl is CodingSkills)
                return "Coding Skills";
            if (userControl is CodeInsight)
                return "Code Insight";
            if (userControl is CodeQuest)
                return "Code Quest";
            if (userControl is AIControl)
                return "AI Companion";
            if (userControl is PromptAssistantPage)
                return "AI Prompt Assistant";
            if (userControl is QualityGatesForm)
                return "Quality Gates";
            if (userControl is CodeSearch)
                return "Code Search";
            if (userControl is TreemapControl)
                return "Code Map";
            if (userControl is Charts)
                return "Charts";
            if (userControl is Scopes)
                return "Scopes";
        }

        return "";
    }

    // Get the tree view item corresponding to the current content and select it
    private void SelectTreeViewItem(Control userControl)
    {
        // Maps the shown control's type to its navigation tree item; the first matching type wins.
        // For a type not listed, the previous selection stays as it was. CodeQuest is mapped to
        // queryItem.
        if (userControl is Startup)
            LorvoraTreeView.SelectedItem = startupItem;
        else if (userControl is Dashboard)
            LorvoraTreeView.SelectedItem = dashboardItem;
        else if (userControl is QualityInsightSummary)
            LorvoraTreeView.SelectedItem = qualityInsightSummaryItem;
        else if (userControl is CallGraph)
            LorvoraTreeView.SelectedItem = callGraphItem;
        else if (userControl is DSMControl)
            LorvoraTreeView.SelectedItem = dsmItem;
        else if (userControl is CodingSkills)
            LorvoraTreeView.SelectedItem = skillsItem;
        else if (userControl is CodeInsight)
            LorvoraTreeView.SelectedItem = codeInsightItem;
        else if (userControl is CodeQuest)
            LorvoraTreeView.SelectedItem = queryItem;
        else if (userControl is AIControl)
            LorvoraTreeView.SelectedItem = botItem;
        else if (userControl is PromptAssistantPage)
            LorvoraTreeView.SelectedItem = promptItem;
        else if (userControl is QualityGatesForm)
            LorvoraTreeView.SelectedItem = gatesItem;
        else if (userControl is CodeSearch)
            LorvoraTreeView.SelectedItem = searchItem;
        else if (userControl is TreemapControl)
            LorvoraTreeView.SelectedItem = treemapItem;
        else if (userControl is Charts)
            LorvoraTreeView.SelectedItem = chartsResultsItem;
        else if (userControl is Scopes)
            LorvoraTreeView.SelectedItem = scopesItem;
    }

    /// <summary>
    /// The page is shown first, then initialised. Init receives a callback that calls
    /// SetectCodeElement with id -1 and a null second argument.
    /// </summary>
    public void ShowCodeInsight()
    {
        var codeInsight = m_ComponentsManager.GetCodeInsight();
        SetChildContent(codeInsight);
        m_ComponentsManager.GetCodeInsight().Init(() => { codeInsight.SetectCodeElement(-1, null); }
        );
    }

    public void ShowGates()
    {
        SetChildContent(m_ComponentsManager.GetGatesPanel());
    }

    public void ShowGatesSettings()
    {
        SetChildContent(m_FormsManager.GetQualityGatesForm());
    }

    /// <summary>
    /// Selects the code element with the given id in the code insight page, without running Init
    /// first as ShowCodeInsight does.
    /// </summary>
    public void ShowInCodeInsight(int id)
    {
        SetChildContent(m_ComponentsManager.GetCodeInsight());
        m_ComponentsManager.GetCodeInsight().SetectCodeElement(id, null);
    }

    /// <summary>
    /// Opens the advanced search page on its issues tab, filtered to the given severity.
    /// </summary>
    public void ShowIssuesSearch(Issue.Severity severity)
    {
        SetChildContent(m_ComponentsManager.GetAdvancedSearch());
        m_ComponentsManager.GetAdvancedSearch().ShowIssuesTab(severity);
    }

    /// <summary>
    /// Uses the same advanced search page as ShowIssuesSearch but opens it on the methods view.
    /// </summary>
    public void ShowCodeSearch()
    {
        SetChildContent(m_ComponentsManager.GetAdvancedSearch());
        m_ComponentsManager.GetAdvancedSearch().ShowMethods();
    }

    public void ShowQualityInsights()
    {
        SetChildContent(m_ComponentsManager.GetInsights());
    }

    public void ShowDashboard()
    {
        SetChildContent(m_ComponentsManager.GetDashboard());
    }

    /// <summary>
    /// Shows the same diff summary component as ShowDiffSummary and DiffMenu_Click.
    /// </summary>
    public void ShowCodeDiff()
    {
        SetChildContent(m_ComponentsManager.GetDiffSummary());
    }

    public void ShowDiffSummary()
    {
        SetChildContent(m_ComponentsManager.GetDiffSummary());
    }

    public void ShowCodeMap()
    {
        SetChildContent(m_ComponentsManager.GetTreemapControl());
    }

    public void ShowDependencyGraph()
    {
        SetChildContent(m_ComponentsManager.GetCallGraph());
    }

    /// <summary>
    /// Repopulates the charts from the settings before showing them, the same steps as
    /// ChartsMenu_Click.
    /// </summary>
    public void ShowTrends()
    {
        var charts = m_ComponentsManager.GetCharts();
        charts.PopulateCharts(ConfigSettings.GetCharts());
        SetChildContent(charts);
    }

    public void ShowCodeQuest()
    {
        SetChildContent(m_ComponentsManager.GetCodeQuery());
    }

    public void ShowDSM()
    {
        SetChildContent(m_ComponentsManager.GetDSMControl());
    }

    /// <summary>
    /// Shows the quality gates form first, then asks it to display the gate with the given name.
    /// </summary>
    public void ShowQualityGate(string qgname)
    {
        SetChildContent(m_FormsManager.GetQualityGatesForm());
        m_FormsManager.GetQualityGatesForm().ShowQualityGate(qgname);
    }

    /// <summary>
    /// The three skills methods share one skills form and differ only in which panel they switch to
    /// after it is shown.
    /// </summary>
    public void ShowSafetyCodingSkills()
    {
        SetChildContent(m_FormsManager.GetSkills());
        m_FormsManager.GetSkills().GoToSafetyPanel();
    }

    public void ShowImplSkills()
    {
        SetChildContent(m_FormsManager.GetSkills());
        m_FormsManager.GetSkills().GoToImplPanel();
    }

    public void ShowDesignSkills()
    {
        SetChildContent(m_FormsManager.GetSkills());
        m_FormsManager.GetSkills().GoToDesignPanel();
    }

    /// <summary>
    /// The chats are initialised after the AI page has been placed in the content panel.
    /// </summary>
    public void ShowAICompanion()
    {
        SetChildContent(m_ComponentsManager.GetAIView());
        m_ComponentsManager.GetAIView().InitChats();
    }

    public void ShowScopes()
    {
        SetChildContent(m_ComponentsManager.GetScopes());
    }

    public void ShowAIPromptBuilder()
    {
        SetChildContent(m_ComponentsManager.GetPromptWizard());
    }

    public void ShowAIRefactoring()
    {
        SetChildContent(m_ComponentsManager.GetRefactorWizard());
    }
}
