/*
 * Sets up the application's main window: it opens maximized, loads an icon matching the requested
 * theme, hands itself to the embedded main view and disables or hides parts of the menu bar.
 * TranslateMenu fills every menu label from Localization.Loc keys. It runs once at the end of
 * construction and again whenever the static LocalizationService.LanguageChanged event fires. That
 * subscription is the one piece of shared state, so OnClosing removes it before the process ends.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Threading;
using System;
using GalveNo.API;
using GalveNo.API.Localization;

namespace GalveNo.GUI
{
    public partial class MainWindow : Window, ITranslate
    {
        /// <summary>
        /// Order matters here: the named controls used below exist only after InitializeComponent,
        /// so the icon, menu flags and Translate call must all come after it.
        /// </summary>
        public MainWindow()
        {
            WindowState = WindowState.Maximized;

            LocalizationService.LanguageChanged += LocalizationService_LanguageChanged;
            InitializeComponent(true);

            UpdateWindowIcon();

            mainView.InitParentWindow(this);

            // isSaas is fixed to true, so the branch below always runs and the CodeCity menu is
            // both hidden and disabled.
            var isSaas = true;

            if (isSaas)
            {
                CodeCityMenu.IsVisible = false;
                CodeCityMenu.IsEnabled = false;
            }

            // These five top-level menus start disabled.
            ViewsMenu.IsEnabled = false;
            GraphsMenu.IsEnabled = false;
            AnalysisMenu.IsEnabled = false;
            SettingsMenu.IsEnabled = false;
            SearchMenu.IsEnabled = false;

            Resized += MainWindow_Resized;
            Translate();
        }

        private void UpdateWindowIcon()
        {
            // Only an explicitly requested Dark variant picks the dark icon; Light, the Default
            // variant or a null Application.Current all fall back to the other icon.
            var iconUri = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark
                ? "avares://XDepend.GUI/Assets/Dark/favicon2.ico"
                : "avares://XDepend.GUI/Assets/favicon2.ico";

            // The using declaration disposes the asset stream when the method returns, after the
            // WindowIcon has been constructed from it.
            using var iconStream = AssetLoader.Open(new Uri(iconUri));
            Icon = new WindowIcon(iconStream);
        }

        private void LocalizationService_LanguageChanged()
        {
            Translate();
        }

        public void Translate()
        {
            TranslateMenu();
        }

        /// <summary>
        /// Changes a header's text without losing its layout: a null item is skipped, and a string
        /// header is replaced. A TextBlock header keeps its control and only its Text changes, and
        /// any other header, such as null or another control, is replaced by the plain string.
        /// </summary>
        private void UpdateMenuLabel(MenuItem item, string text)
        {
            if(item == null)
            {
                return;
            }

            if (item.Header is string)
            {
                item.Header = text;
            }
            else if (item.Header is TextBlock tb)
            {
                tb.Text = text;
            }
            else
            {
                 item.Header = text;
            }
        }

        /// <summary>
        /// The static event would otherwise keep a reference to this window after it closes, so the
        /// handler is removed first; Environment.Exit(0) then ends the whole process with code 0.
        /// </summary>
        protected override void OnClosing(WindowClosingEventArgs e)
        {
            base.OnClosing(e);

            LocalizationService.LanguageChanged -= LocalizationService_LanguageChanged;

            Environment.Exit(0);
        }

        /// <summary>
        /// Top-level titles are TextBlocks set directly behind a null check, while submenu items go
        /// through UpdateMenuLabel. The keys Queries, Metrics, Charts and Quality Gates are each
        /// used twice, once for an item and once for its settings counterpart.
        /// </summary>
        public void TranslateMenu()
        {
            // Project
            if(ProjectMenuLabel != null) ProjectMenuLabel.Text = Localization.Loc("ProjectSensitive");
            UpdateMenuLabel(NewProjectMenu, Localization.Loc("NewProject"));
            UpdateMenuLabel(LoadProjectMenu, Localization.Loc("LoadProject"));
            UpdateMenuLabel(CompareBuildsMenu, Localization.Loc("CompareBuilds"));
            UpdateMenuLabel(ExitMenu, Localization.Loc("Exit"));

            // Analysis
            if(AnalysisMenuLabel != null) AnalysisMenuLabel.Text = Localization.Loc("Analysis");
            UpdateMenuLabel(RunAnalysisItem, Localization.Loc("RunIncremental"));
            UpdateMenuLabel(RunFullAnalysisMenu, Localization.Loc("Run full analysis and build report"));
            UpdateMenuLabel(IssuesMenu, Localization.Loc("IssuesSensitive"));
            UpdateMenuLabel(GatesMenu, Localization.Loc("Quality Gates"));
            UpdateMenuLabel(MetricsMenu, Localization.Loc("Metrics"));
            UpdateMenuLabel(HTMLMenu, Localization.Loc("HTMLReport"));
            UpdateMenuLabel(LogsMenu, Localization.Loc("Logs"));
            UpdateMenuLabel(PreviousAnalysisMenu, Localization.Loc("PreviousAnalysis"));

            // Views
            if(ViewsMenuLabel != null) ViewsMenuLabel.Text = Localization.Loc("Views");
            UpdateMenuLabel(StartPageMenu, Localization.Loc("StartPage"));
            UpdateMenuLabel(CodingSkillsMenu, Localization.Loc("CodingSkills"));
            UpdateMenuLabel(CodeQuestMenu, Localization.Loc("CodeQuest"));
            UpdateMenuLabel(CodeInsightMenu, Localization.Loc("CodeInsight"));
            UpdateMenuLabel(QueriesMenu, Localization.Loc("Queries"));
            UpdateMenuLabel(DiffMenu, Localization.Loc("Diff"));

            // Graphs
            if(GraphsMenuLabel != null) GraphsMenuLabel.Text = Localization.Loc("Graphs");
            UpdateMenuLabel(CallGraphMenu, Localization.Loc("CallGraph"));
            UpdateMenuLabel(DSMMenu, Localization.Loc("DependencyMatrix"));
            UpdateMenuLabel(CodeMapMenu, Localization.Loc("CodeMap"));
            UpdateMenuLabel(ChartsMenu, Localization.Loc("Charts"));

            // Settings
            if(SettingsMenuLabel != null) SettingsMenuLabel.Text = Localization.Loc("Settings");
            UpdateMenuLabel(CodeToAnalyzeMenu, Localization.Loc("CodeToAnalyze"));
            UpdateMenuLabel(QueriesSettingsMenu, Localization.Loc("Queries"));
            UpdateMenuLabel(GatesSettingsMenu, Localization.Loc("Quality Gates"));
            UpdateMenuLabel(MetricsSettingsMenu, Localization.Loc("Metrics"));
            UpdateMenuLabel(ChartsSettingsMenu, Localization.Loc("Charts"));
            UpdateMenuLabel(GeneralSettingsMenu, Localization.Loc("GeneralSettings"));
            UpdateMenuLabel(RulesSettingsMenu, Localization.Loc("Rules"));
            UpdateMenuLabel(RulesFilesSettingsMenu, Localization.Loc("RulesFiles"));
            UpdateMenuLabel(CoverageSettingsMenu, Localization.Loc("Coverage"));
            UpdateMenuLabel(ExternalToolsSettingsMenu, Localization.Loc("ExternalTools"));
            UpdateMenuLabel(DebtSettingsMenu, Localization.Loc("DebtAndIssues"));
            UpdateMenuLabel(ReportSettingsMenu, Localization.Loc("ReportSettings"));

            // Help
            if(ProductSearch != null) ProductSearch.Text = Localization.Loc("Search");
            if(HelpMenuLabel != null) HelpMenuLabel.Text = Localization.Loc("Help");
            UpdateMenuLabel(GettingStartedMenu, Localization.Loc("GettingStarted"));
            UpdateMenuLabel(DocumentationMenu, Localization.Loc("Documentation"));
            UpdateMenuLabel(AboutMenu, Localization.Loc("About"));
        }

        private void MainWindow_Resized(object? sender, WindowResizedEventArgs e)
        {
                 
        }        
    }
}
