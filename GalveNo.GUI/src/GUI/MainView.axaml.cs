/*
 * Code-behind for the main user control: it builds the feature navigation tree, manages a sidebar
 * that can be pinned open or collapsed, relabels the tree for the current language and responds to
 * license and language events. Each constructor loads the GUI settings, sets up the colour and
 * bitmap helpers for the current theme, starts the sidebar unpinned and registers a callback with
 * the application proxy. The tree, main content, status bar and language are set up only inside
 * that callback, and only when it reports a supported programming language. The fields _isPinned
 * and _lastTreeWidth hold the sidebar state, which the pointer handlers read so that hovering over
 * the collapsed bar opens the tree for a while. A language change runs Translate again and, if a
 * project is loaded, reloads that project.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using System.Threading.Tasks;
using System.Text.Json;
using Avalonia.Controls.Templates;
using GalveNo.API;
using GalveNo.API.Analysis;
using GalveNo.API.Localization;
using System.Globalization;
using System.Diagnostics;
using System.Net.Sockets;
using Avalonia.Layout;
using GalveNo.GUI.Settings;
using Avalonia.Animation;
using GalveNo.GUI.Components;
using GalveNo.CodeModel;
using Avalonia.Threading;
using Avalonia.Controls.Presenters;
using System.Net.WebSockets;
using System.Globalization;
using System.Text.Json;
using System.Linq;
using LoadingIndicators.Avalonia;
using GalveNo.API.Graph;
using Avalonia.Controls;
using GalveNo.CodeModel;
using GalveNo.API.Licensing;
using Avalonia.Media;
using GalveNo.API.Dashboard;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using System.Text.Json;
using GalveNo.API.Localization;
using GalveNo.API.Licensing;
using GalveNo.GUI.Components;
using GalveNo.CodeModel;
using GalveNo.API.Analysis;

namespace GalveNo.GUI
{
#pragma warning disable CS8618
    
    public partial class MainView : UserControl, GalveNo.API.Localization.ITranslate
    {
        private CancellationTokenSource _cancellationTokenSource;

        private bool m_ApplicationReady = false;

        private bool IsSessionOpened = false;
        public MainWindow ParentWindow;
        private ComponentsManager m_ComponentsManager;
        public string m_LoadedProject;
        IXProjectSettings m_projectSettings = null;
        public DashboardData DashboardData;
        private LicenseData m_licenseData;
        private GUISettingsManager m_FormsManager;
        private Stack<UserControl> _backStack = new Stack<UserControl>();
        private Stack<UserControl> _forwardStack = new Stack<UserControl>();

        private UserControl m_currentChild;
        private CCApplication application = null;
        private AboutProduct m_aboutProduct = null;
        private int m_QueriesToLoad = 0;
        private int m_LoadedQueries = 0;
        private bool m_IsProjectLoaded = false;
        /// <summary>
        /// True keeps the sidebar open at full width. False collapses it to a 40-pixel bar that
        /// opens only while hovered. Init calls Unpin, so the value is false once construction
        /// finishes, even though it starts as true.
        /// </summary>
        private bool _isPinned = true;
        /// <summary>
        /// Width used to restore the tree when pinning or hovering. Unpin overwrites it only with
        /// widths above 40, so the collapsed width never replaces it. It starts at 200.
        /// </summary>
        private GridLength _lastTreeWidth = new GridLength(200);
        private ConfigSettings m_ConfigSettings;
        public bool IsAllQueriesComputed { get => m_IsAllQueriesComputed; set => m_IsAllQueriesComputed = value; }


        public ConfigSettings ConfigSettings { get => m_ConfigSettings; set => m_ConfigSettings = value; }
        public bool IsProjectLoaded { get => m_IsProjectLoaded; set => m_IsProjectLoaded = value; }
        public LicenseData LicenseData { get => m_licenseData; set => m_licenseData = value; }
       
        private bool m_IsAllQueriesComputed = false;
        private System.Diagnostics.Process currentProcess;
        private string currentFolder = "";
        public GuiSettingsData GuiSettingsData;

        /// <summary>
        /// Maps an upper-cased language option to a two-letter ISO code. CN and ZH both give "zh",
        /// and JP and JA both give "ja". An option not listed here falls back to "en" in
        /// GetLanguageOrDefault.
        /// </summary>
        private Dictionary<string, string> LanguageMap = new()
        {
            {"EN", "en"},
            {"DE", "de"},
            {"CN", "zh"},
            {"ZH", "zh"},
            {"JP", "ja"},
            {"JA", "ja"},
            {"FR", "fr"},
            {"ES", "es"}
        };

        /// <summary>
        /// A smaller set consulted only when no language option is given. Because only its values
        /// are checked against the system culture, a German system ("de") falls back to "en" even
        /// though LanguageMap accepts DE.
        /// </summary>
        private Dictionary<string, string> LanguageMap2 = new()
        {
            {"EN", "en"},
            {"CN", "zh"},
            {"ZH", "zh"},
            {"JP", "ja"},
            {"JA", "ja"},
        };

        private int m_percentDone = 0;

        private TreeViewItem startupItem;
        private TreeViewItem skillsItem;
        private TreeViewItem dashboardItem;
        private TreeViewItem callGraphItem;
        private TreeViewItem advancedCallGraphItem;
        private TreeViewItem codeInsightItem;
        private TreeViewItem searchItem;
        private TreeViewItem scopesItem;
        private TreeViewItem metricsItem;
        private TreeViewItem metricsResultsItem;
        private TreeViewItem chartsResultsItem;
        private TreeViewItem chartsItem;
        private TreeViewItem triggerItem;
        private TreeViewItem workingSetItem;
        private TreeViewItem tagsItem;
        private TreeViewItem riskItem;
        private TreeViewItem editorToolsItem;
        private TreeViewItem issuesItem;
        private TreeViewItem dsmItem;
        private TreeViewItem treemapItem;
        private TreeViewItem cityItem;
        private TreeViewItem rulesItem;
        private TreeViewItem queriesItem;
        private TreeViewItem queriesResultsItem;
        private TreeViewItem guiItem;
        private TreeViewItem codeCityConfigItem;
        private TreeViewItem gatesItem;
        private TreeViewItem qualityInsightSummaryItem;
        private TreeViewItem gatesResultsItem;
        private TreeViewItem codeToAnalyzeItem;
        private TreeViewItem queryItem;
        private TreeViewItem extensionsItem;
        private TreeViewItem analysisItem;
        private TreeViewItem reportItem;
        private TreeViewItem botItem;
        private TreeViewItem promptItem;
        private TreeViewItem refactorItem;
        private TreeViewItem logItem;
        private TreeViewItem configItem;
        private TreeViewItem generalConfigItem;
        private TreeViewItem sonarConfigItem;
        private TreeViewItem reportingConfigItem;
        private TreeViewItem pluginsConfigItem;
        private TreeViewItem coverageConfigItem;
        private TreeViewItem debtConfigItem;
        private TreeViewItem analysisParentItem;
        private TreeViewItem graphParentItem;
        private TreeViewItem ruleFilesItem;
        private TreeViewItem connectorsItem;
        private TreeViewItem diffSummary;
        private DescriptionWindow descriptionWindow;
        private Dictionary<string, TreeViewItem> queriesItemsByName = new Dictionary<string, TreeViewItem>();
        private HashSet<TreeViewItem> queriesResultsItems = new HashSet<TreeViewItem>();
        private Dictionary<string, TreeViewItem> RulesGroups = new Dictionary<string, TreeViewItem>();
        private Dictionary<RuleFile, TreeViewItem> RulesFilesCache = new Dictionary<RuleFile, TreeViewItem>();
        private Dictionary<string, TreeViewItem> rulesItemsByName = new Dictionary<string, TreeViewItem>();
        private Dictionary<string, TreeViewItem> rulesCategoriesByName = new Dictionary<string, TreeViewItem>();
        private Dictionary<string, TreeViewItem> gatesByName = new Dictionary<string, TreeViewItem>();
        private HashSet<TreeViewItem> rulesDefinitions = new HashSet<TreeViewItem>();
        private TreeViewItem issuesPerRuleItem;
        private TreeViewItem issuesPerSeverityItem;
        private TreeViewItem issuesPerChangesItem;
        private Dictionary<Scope, TreeViewItem> treeviewItemsByScopes = new Dictionary<Scope, TreeViewItem>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MainView()
        {
            // Named controls must exist before Init runs, because Init calls Unpin, which resizes
            // FeaturesTreeGrid and hides TreeGrid and the buttons.
            InitializeComponent(true);
            Init();
            var options = new JsonSerializerOptions
            {
                TypeInfoResolver = AppJsonContext.Default
            };


            // Attach here – after event-owning elements are fully constructed
            this.PinButton.Click += (_, __) => Pin();
            UnpinButton.Click += (_, __) => Unpin();

            // While unpinned, hovering the collapsed bar reopens the tree at the saved width.
            // MainContentWrapper's margin stays at 40 here, unlike in Pin, so the content does not
            // shift.
            CollapsedMenuBar.PointerEntered += (_, __) =>
            {
                if (!_isPinned)
                {
                    FeaturesTreeGrid.ColumnDefinitions[0].Width = _lastTreeWidth;
                    TreeGrid.IsVisible = true;
                    CollapsedMenuBar.IsVisible = false;
                }
            };

            // Entering the status bar or leaving the tree are the two ways a hover-opened tree
            // collapses again. Both do nothing while the sidebar is pinned.
            LorvoraStatusBar.PointerEntered += (_, __) =>
            {
                if (!_isPinned)
                {
                    FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
                    TreeGrid.IsVisible = false;
                    CollapsedMenuBar.IsVisible = true;
                }
            };
            TreeGrid.PointerExited += (_, __) =>
            {
                if (!_isPinned)
                {
                    FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
                    TreeGrid.IsVisible = false;
                    CollapsedMenuBar.IsVisible = true;
                }
            };
        }

        /// <summary>
        /// ParentWindow stays null until this is called, so Translate skips menu translation before
        /// then. The window is stored before InitializeMenu runs.
        /// </summary>
        public void InitParentWindow(MainWindow mainWindow)
        {
            this.ParentWindow = mainWindow;
            this.InitializeMenu();
        }

        private void Pin()
        {
            _isPinned = true;

            // Restore saved width
            FeaturesTreeGrid.ColumnDefinitions[0].Width = _lastTreeWidth;
            // The left margin of the content equals the restored tree width, so the content starts
            // to the right of the tree. With the default of 200, the margin is 200.
            this.MainContentWrapper.Margin = new Thickness(_lastTreeWidth.Value, 0, 0, 0);

            // Visibility flags
            TreeGrid.IsVisible = true;
            CollapsedMenuBar.IsVisible = false;
            TreeViewSplitter.IsVisible = true;
            PinButton.IsVisible = false;
            UnpinButton.IsVisible = true;
        }

        private void Unpin()
        {
            _isPinned = false;

            // Save current width if sidebar is visible
            double currentWidth = FeaturesTreeGrid.ColumnDefinitions[0].Width.Value;
            // Prevents the collapsed width from being saved. If Unpin is called twice, the second
            // call sees 40, so the earlier saved width, such as 200, is kept.
            if (currentWidth > 40)
            {
                _lastTreeWidth = new GridLength(currentWidth);
            }
            // Force minimal view
            FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
            // The content margin matches the 40-pixel bar, mirroring what Pin does with the full
            // width.
            this.MainContentWrapper.Margin = new Thickness(40, 0, 0, 0);
            // Hide tree
            TreeGrid.IsVisible = false;
            // Show collapsed menu bar
            CollapsedMenuBar.IsVisible = true;

            // Hide splitter
            TreeViewSplitter.IsVisible = false;

            // Show pin, hide unpin
            PinButton.IsVisible = true;
            UnpinButton.IsVisible = false;
        }

        public MainView(bool isBrowser, string wsAddress, string InitialProjectpath)
        {
            // The initial project path is stored, and the browser flag is set on CCApplication,
            // before the controls are built and Init runs.
            m_LoadedProject = InitialProjectpath;
            CCApplication.IsBrowser = true;
            InitializeComponent(true);
            Init();
            // The browser proxy is set up after Init, so the InitProxy registration made inside
            // Init comes first.
            CCApplication.GetInstance().InitBrowserProxy(wsAddress);
            // Attach here – after event-owning elements are fully constructed
            this.PinButton.Click += (_, __) => Pin();
            UnpinButton.Click += (_, __) => Unpin();

            CollapsedMenuBar.PointerEntered += (_, __) =>
            {
                if (!_isPinned)
                {
                    FeaturesTreeGrid.ColumnDefinitions[0].Width = _lastTreeWidth;
                    TreeGrid.IsVisible = true;
                    CollapsedMenuBar.IsVisible = false;
                }
            };

            LorvoraStatusBar.PointerEntered += (_, __) =>
            {
                if (!_isPinned)
                {
                    FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
                    TreeGrid.IsVisible = false;
                    CollapsedMenuBar.IsVisible = true;
                }
            };
            TreeGrid.PointerExited += (_, __) =>
            {
                if (!_isPinned)
                {
                    FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
                    TreeGrid.IsVisible = false;
                    CollapsedMenuBar.IsVisible = true;
                }
            };
        }

        /// <summary>
        /// Turns a language option into a two-letter code. For example, null or "NotSet" gives the
        /// system language if it is in LanguageMap2, and "en" otherwise. "jp" is upper-cased to
        /// "JP" and gives "ja". "it" is not a key, so it gives "en".
        /// </summary>
        public string GetLanguageOrDefault(String? option)
        {
            string lang;
            // The comparison is lower-cased, so any capitalisation of "notset" is treated the same
            // as no option.
            if (option == null || option?.ToLower() == "notset")
            {
                // Get the current system language (default behavior)
                string systemLang = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();
                if (LanguageMap2.ContainsValue(systemLang)) return systemLang;

                return LanguageMap2["EN"];
            }
            else if (LanguageMap.TryGetValue(option.ToUpper(), out lang))
            {
                return lang;
            }
            else
            {
                return LanguageMap["EN"];
            }
        }

        public void Init()
        {
            // GUI settings are loaded before anything else so that later setup can read them.
            this.GuiSettingsData = GuiSettingsData.Load(AppPaths.GuiSettingsFile);
            // Both helper managers are set up for the theme variant requested at this moment.
            bool isDarkTheme = Application.Current.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
            GalveNo.Helpers.ColorsManager.Init(isDarkTheme);
            GalveNo.Helpers.BitmapManager.Init(isDarkTheme);
            Unpin();
            // Subscribed before the proxy callback, so the handler is attached before the callback
            // can change the language.
            LocalizationService.LanguageChanged += LocalizationService_LanguageChanged;
            m_ComponentsManager = new ComponentsManager(this);
            m_FormsManager = new GUISettingsManager(this);
            application = CCApplication.GetInstance();
            application.InitProxy(this, (licenseData, language, programmingLanguage) =>
            {

                // A bitwise test on programmingLanguage: setup continues when at least one of the
                // CS, CPP, Flutter or Node bits is set. Otherwise only the recent-project list on
                // the startup page is filled in.
                if ((programmingLanguage & (Programminglanguage.CS | Programminglanguage.CPP | Programminglanguage.Flutter | Programminglanguage.Node)) != 0)
                {
                    // The raw option from the proxy is normalised first, so ChangeLanguage and the
                    // status bar both receive a two-letter code such as "en" or "ja".
                    language = GetLanguageOrDefault(language);
                    application.Programminglanguage = programmingLanguage;
                    // The tree items are created here, before Translate runs at the end of the
                    // callback, so the labels have items to update.
                    InitializeTreeView();
                    InitializeMainContent();
                    SizeChanged += MainView_SizeChanged;
                    // LicenseData is stored before TreatLicenData runs, and ShowAboutProduct later
                    // reads the same field.
                    LicenseData = licenseData;
                    GlobalMenus.MainView = this;
                    LorvoraStatusBar.Init(this);
                    LocalizationService.ChangeLanguage(language);
                    LorvoraStatusBar.SetLanguage(language);
                    m_ComponentsManager.GetStartup().InitRecentProjects();

                    TreatLicenData(licenseData);
                    Translate();
                }
                else
                    m_ComponentsManager.GetStartup().InitRecentProjects();
            });
       
        }

        public void WarmUpSvg()
        {
            try
            {
                var svgUri = "avares://XDepend.GUI/Assets/synthese2.svg";

            }
            catch { /* ignore */ }
        }

        public async Task ShowAboutProduct()
        {
                // A new dialog is created on every call and filled with the license data held at
                // that moment. It is shown modally over ParentWindow, and the task completes when
                // the dialog closes, so ParentWindow must already be set.
                m_aboutProduct = new AboutProduct();
                m_aboutProduct.Init(m_licenseData);
                await m_aboutProduct.ShowDialog(ParentWindow);
        }

        private void LocalizationService_LanguageChanged()
        {
            Translate();
            // Reloading the project rebuilds the project content in the new language. Without a
            // loaded project, only the labels change.
            if (m_IsProjectLoaded)
                LoadCurrentProject();

        }

        #region Licensing
        public void ChangeLanguage(string lang)
        {
            // The platform proxy is told about the new language first, and then the local
            // localization service is switched.
            CCApplication.GetInstance().PlatformProxy.SetCurrentLanguage(lang);
            LocalizationService.ChangeLanguage(lang);
        }
        #endregion

        #region Misc
        public void Translate()
        {
            // Each tree item is relabelled from a localization key. Some pairs share a key:
            // metricsItem and metricsResultsItem both use "Metrics", and the same holds for
            // charts, queries and quality gates.
            UpdateItemLabel(startupItem, Localization.Loc("StartPage"));
        UpdateItemLabel(skillsItem, Localization.Loc("CodingSkills"));
        UpdateItemLabel(dashboardItem, Localization.Loc("QualityDashboard"));
        UpdateItemLabel(searchItem, Localization.Loc("CodeSearch"));
            UpdateItemLabel(botItem, Localization.Loc("AICompanion"));
        UpdateItemLabel(callGraphItem, Localization.Loc("CallGraph"));
        UpdateItemLabel(codeInsightItem, Localization.Loc("CodeInsight"));
        UpdateItemLabel(workingSetItem, Localization.Loc("WorkingSets"));
        UpdateItemLabel(triggerItem, Localization.Loc("Triggers"));
        UpdateItemLabel(riskItem, Localization.Loc("RiskMatrix"));
        UpdateItemLabel(issuesItem, Localization.Loc("IssuesSensitive"));
        UpdateItemLabel(dsmItem, Localization.Loc("DSM"));
        UpdateItemLabel(treemapItem, Localization.Loc("Treemap"));
        UpdateItemLabel(qualityInsightSummaryItem, Localization.Loc("QualityInsights"));
        UpdateItemLabel(diffSummary, Localization.Loc("CodeDiff"));
            UpdateItemLabel(metricsItem, Localization.Loc("Metrics"));
            UpdateItemLabel(metricsResultsItem, Localization.Loc("Metrics"));
            UpdateItemLabel(chartsItem, Localization.Loc("Charts"));
            UpdateItemLabel(chartsResultsItem, Localization.Loc("Charts"));
            UpdateItemLabel(connectorsItem, Localization.Loc("Connectors"));
            UpdateItemLabel(rulesItem, Localization.Loc("Rules"));
            UpdateItemLabel(queriesItem, Localization.Loc("Queries"));
            UpdateItemLabel(queriesResultsItem, Localization.Loc("Queries"));
            UpdateItemLabel(gatesItem, Localization.Loc("QualityGates"));
        UpdateItemLabel(gatesResultsItem, Localization.Loc("QualityGates"));
        UpdateItemLabel(codeToAnalyzeItem, Localization.Loc("CodeToAnalyze"));
        UpdateItemLabel(queryItem, Localization.Loc("CodeQuest"));
        UpdateItemLabel(extensionsItem, Localization.Loc("CustomBoards"));
        UpdateItemLabel(analysisItem, Localization.Loc("AnalysisResults"));

        UpdateItemLabel(reportItem, Localization.Loc("HtmlReport"));

        UpdateItemLabel(logItem, Localization.Loc("Logs"));

        UpdateItemLabel(configItem, Localization.Loc("Settings"));
        UpdateItemLabel(ruleFilesItem, Localization.Loc("RuleFiles"));

			UpdateItemLabel(generalConfigItem, Localization.Loc("AnalysisSettings"));
		UpdateItemLabel(editorToolsItem, Localization.Loc("EditorTools"));
		UpdateItemLabel(reportingConfigItem, Localization.Loc("Reporting"));
		UpdateItemLabel(pluginsConfigItem, Localization.Loc("ExternalTools"));
		UpdateItemLabel(debtConfigItem, Localization.Loc("DebtAndIssues"));
		UpdateItemLabel(coverageConfigItem, Localization.Loc("Coverage"));


		UpdateItemLabel(scopesItem, Localization.Loc("Scopes"));
            UpdateItemLabel(analysisParentItem, Localization.Loc("Analysis"));
            UpdateItemLabel(graphParentItem, Localization.Loc("Graphs"));
            UpdateItemLabel(promptItem, Localization.Loc("AIPromptBuilder"));

            // The counters depend on DashboardData and ConfigSettings, which are read here only
            // when a project is loaded.
            if (m_IsProjectLoaded)
            {
                DashboardData dashboardData = DashboardData;
                // The gate total is the sum of failed, warning and passed gates. For example, 2
                // failed, 1 warning and 5 passed give 8. The query and trend-metric counts come
                // from filtering AllQueries by QueryType.
                UpdateCountersAfterAnalysis(dashboardData.DashboardIssues.Allissues, dashboardData.DashboardGates.FailGates.Count() + dashboardData.DashboardGates.WarnGates.Count() + dashboardData.DashboardGates.PassGates.Count(), ConfigSettings.AllQueries.Values.Where(q => q.QueryType == QueryType.Query).Count(), ConfigSettings.AllQueries.Values.Where(q => q.QueryType == QueryType.TrendMetric).Count());
            }


            // The menu is translated only after InitParentWindow has attached a window.
            if (ParentWindow != null) ParentWindow.TranslateMenu();
        }

        public void TreatManualLicense(string manualResponse)
        {
            // The manual response text goes to the platform proxy's manual activation. Its
            // callback passes the resulting license data to the same TreatLicenData used at
            // startup.
            GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.TryManualActivation(manualResponse, new Action<GalveNo.API.Licensing.LicenseData>(licenseData =>
            {
                this.TreatLicenData(licenseData);
            }));

        }
        #endregion
    }
#pragma warning restore CS8618
}
