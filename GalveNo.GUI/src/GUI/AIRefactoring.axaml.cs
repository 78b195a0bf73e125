/*
 * Shows methods ranked for refactoring in three tabs (high, medium and low priority), each backed
 * by a grid that runs a code query. Clicking a tab restyles all tabs for the current theme, shows
 * only that tab's content, and on the first visit sends the grid a query text built for that
 * priority. Later visits reuse the grid's loaded results, because per-tab flags stop the query
 * from being sent again.
 */
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using System;
using System.Collections.Generic;
using System.Linq;

using GalveNo.GUI.Components;
namespace GalveNo.GUI
{
    public partial class AIRefactoring : UserControl
    {
        /// <summary>
        /// Set by Init so the default tab is activated only once per control.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// One flag per tab, so each grid gets its query only on that tab's first activation.
        /// </summary>
        private bool isTopInitialized = false;
        private bool isMediumInitialized = false;
        private bool isLowInitialized = false;

        /// <summary>
        /// Links each tab border to its content panel; its keys are also the set of tabs restyled
        /// on every activation.
        /// </summary>
        private readonly Dictionary<Border, Control> _tabMap;
        private MainView m_MainView;

        /// <summary>
        /// InitializeComponent must run before the named controls are used, and the grids receive
        /// the MainView before Init sends the first query.
        /// </summary>
        public AIRefactoring(MainView mainView)
        {
            m_MainView = mainView;
            InitializeComponent();

            HighPriorityToRefactorGrid.InitMainWindow(mainView);
            MediumPriorityToRefactorGrid.InitMainWindow(mainView);
            LowPriorityToRefactorGrid.InitMainWindow(mainView);

            _tabMap = new Dictionary<Border, Control>
            {
                { HighTab, HighContent },
                { MediumTab, MediumContent },
                { LowTab, LowContent }
            };
            // Opens the high-priority tab, which also loads the high-priority grid.
            Init();
        }

        private void Init()
        {
            if (!isInitialized)
            {
                ActivateTab(HighTab);
                isInitialized = true;
            }
        }
        /// <summary>
        /// Pointer presses from a sender that is not a Border are ignored.
        /// </summary>
        private void OnTabClicked(object? sender, PointerPressedEventArgs e)
        {
            if (sender is Border activeTab)
            {
                ActivateTab(activeTab);
            }
        }
        private void ActivateTab(Border activeTab)
        {
            // The theme is read on each activation, so the tab colours follow the theme in effect
            // at click time.
            bool isDarkTheme = Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
            if (isDarkTheme)
            {
                var inactiveTabBackground = new SolidColorBrush(Color.Parse("#3A3A6A"), 1);
                var inactiveTabBorder = new SolidColorBrush(Color.Parse("#3E3E42"), 1);
                var selectedTabBackground = new SolidColorBrush(Color.Parse("#6A4E2A"), 1);
                var selectedTabBorderBrush = new SolidColorBrush(Color.Parse("#FFA500"), 1);

                foreach (Border tab in _tabMap.Keys)
                {
                    tab.Background = inactiveTabBackground;
                    tab.BorderBrush = inactiveTabBorder;
                }
                activeTab.Background = selectedTabBackground;
                activeTab.BorderBrush = selectedTabBorderBrush;
            }
            else
            {
                foreach (Border tab in _tabMap.Keys)
                {
                    tab.Background = GalveNo.Helpers.ColorsManager.Purple;
                    tab.BorderBrush = GalveNo.Helpers.ColorsManager.PurpleBorder;
                }
                activeTab.Background = GalveNo.Helpers.ColorsManager.SelectedTab;
                activeTab.BorderBrush = Brushes.Orange;
            }

            // All panels are hidden first, so only the active tab's panel stays visible; a border
            // missing from the map leaves every panel hidden.
            foreach (var content in _tabMap.Values)
                content.IsVisible = false;

            if (_tabMap.TryGetValue(activeTab, out var activeContent))
                activeContent.IsVisible = true;
            // Each grid queries lazily, on its tab's first activation.
            if (activeTab == HighTab && !isTopInitialized)
            {
                HighPriorityToRefactorGrid.UpdateWithQuery(GetAIRefactoringQuery(AIPriority.High));
                isTopInitialized = true;
            }
            if (activeTab == MediumTab && !isMediumInitialized)
            {
                MediumPriorityToRefactorGrid.UpdateWithQuery(GetAIRefactoringQuery(AIPriority.Medium));
                isMediumInitialized = true;
            }
            if (activeTab == LowTab && !isLowInitialized)
            {
                LowPriorityToRefactorGrid.UpdateWithQuery(GetAIRefactoringQuery(AIPriority.Low));
                isLowInitialized = true;
            }
        }
        /// <summary>
        /// Returns the query text as shared let clauses, then a priority filter, then the
        /// projection; the filter and select refer to names defined in the let clauses, so that
        /// order matters.
        /// </summary>
        public static string GetAIRefactoringQuery(AIPriority priority)
        {
            var category = @"
from m in Methods

let complexity = m.CyclomaticComplexity
let loc = m.NbLinesOfCode
let comments = m.NbLinesOfComment
let coupling = m.NbMethodsCalled + m.NbMethodsCallingMe

let c = complexity ?? 0
let l = loc ?? 0
let com = comments ?? 0
let cp = coupling ?? 0

// --- Scores ---
let complexityScore = Math.Min(c * 2.0, 100.0)
let sizeScore = Math.Min(l * 0.5, 100.0)
let couplingScore = Math.Min(cp * 5.0, 100.0)

let commentRatio = l > 0 ? (double)com / l : 0.0
let commentPenalty = (1.0 - commentRatio) * 100.0

// --- Issues ---
let criticalIssues = m.Issues().Where(i => i.Severity == Severity.Critical).Count()
let highIssues     = m.Issues().Where(i => i.Severity == Severity.High).Count()
let mediumIssues   = m.Issues().Where(i => i.Severity == Severity.Medium).Count()
let lowIssues      = m.Issues().Where(i => i.Severity == Severity.Low).Count()

let issueRawScore = 
    (criticalIssues * 5) +
    (highIssues * 4) +
    (mediumIssues * 3) +
    (lowIssues * 1)

let issueScore = Math.Min(issueRawScore * 5.0, 100.0)

// --- Final scores ---
let debtScore = 
    0.30 * complexityScore +
    0.20 * sizeScore +
    0.15 * couplingScore +
  
    0.35 * issueScore

let rawQualityScore = 100.0 - debtScore
let safeScore = Math.Max(0.0, Math.Min(rawQualityScore, 100.0))
let qualityScore = (byte)Math.Round(safeScore)
";

            // Example: complexity 50 gives 100, 200 lines give 100, coupling 20 gives 100, and one
            // critical issue gives 25; debt is 30 + 20 + 15 + 8.75 = 73.75, so quality 26 falls in
            // High. Any priority value outside the three cases adds no where clause.
            var filters = priority switch{
                    AIPriority.High => @"
where qualityScore < 30 && !m.IsThirdParty
orderby qualityScore ascending",
                    AIPriority.Medium => @"
where qualityScore >= 30 && qualityScore < 60 && !m.IsThirdParty
orderby qualityScore ascending",
                    AIPriority.Low => @"
where qualityScore >= 60 && qualityScore < 75 && !m.IsThirdParty 
orderby qualityScore descending",
                    _ => ""
                };
                // Adds the score, issue count and size and coupling metrics for each method to the
                // rows shown in the grid.
                var select = @"
select new { 
    m, 
    Score = qualityScore,
    AIPrompt =true,
    Issues = m.Issues().Count(),
    m.CyclomaticComplexity,
    m.NbLinesOfCode,
    Ec = m.NbMethodsCalled,
    Ac = m.NbMethodsCallingMe,
    Params = m.NbParameters,
    NbVars = m.NbVariables
}";
     return category + filters + select;
        }

        
    }
}
