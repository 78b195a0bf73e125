/*
 * Hooks up the quality insight summary's interactive pieces: header hover colours, context-menu
 * buttons, switching the scope, and running the tool action stored on a clicked item. The scope
 * setter refreshes the displayed insights. The action runner reads a flag-combined ToolAction from
 * the item's Tag and opens the matching views on the main view.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using GalveNo.API.Dashboard;
using GalveNo.API.Issue;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Components
{
    public partial class QualityInsightSummary : UserControl
    {
        /// <summary>
        /// Marking the request handled stops other handlers from responding to this context
        /// request.
        /// </summary>
        private static void SuppressContextRequest(object? s, ContextRequestedEventArgs e)
        {
            e.Handled = true;
        }

        private static void AddHeaderHover(Border header, Color hoverColor, Color backgroundColor)
        {
            // A new opaque brush is made on every enter and exit, rather than one reused brush.
            header.PointerEntered += (a, b) => header.Background = new SolidColorBrush(hoverColor, 1.0);
            header.PointerExited += (a, b) => header.Background = new SolidColorBrush(backgroundColor, 1.0);
        }

        private void AddContextMenuButton(Border borderButton, ContextMenu contextMenu, SolidColorBrush hoverBackground)
        {
            borderButton.PointerPressed += (a, e) =>
            {
                // The previously opened menu is closed first, so at most the one menu held in
                // _lastOpenContextMenu stays open from these buttons.
                _lastOpenContextMenu?.Close();
                contextMenu.PlacementTarget = borderButton;
                contextMenu.Placement = PlacementMode.Bottom;
                contextMenu.Open();
                _lastOpenContextMenu = contextMenu;
            };
            borderButton.PointerEntered += (a, e) => borderButton.Background = hoverBackground;
            // On exit the button goes back to transparent, not to whatever background it had
            // before.
            borderButton.PointerExited += (a, e) => borderButton.Background = Brushes.Transparent;
        }

        private void SelectScope(string localScope)
        {
            CurrentScope.Text = Localization.Loc("Scope:") + localScope;
            // m_Scope is stored before the insights are repopulated, and the same value is passed
            // on.
            m_Scope = localScope;
            PopulateQualityInsights(m_Scope);
        }

        void CarryOutToolAction(Control item, object? resultGridTag)
        {
            // Items whose Tag is not a ToolAction do nothing. Each block below is checked on its
            // own, so a value carrying several category bits opens several views.
            if (item.Tag is not ToolAction action)
                return;

            if ((action & ToolAction.CodeSearch) != 0)
            {
                // The first matching severity wins, from highest down. For example,
                // CodeSearch|Critical|Low shows only the Critical issue search.
                if ((action & ToolAction.CriticalIssues) != 0)
                    m_MainView!.ShowIssuesSearch(Severity.Critical);
                else if ((action & ToolAction.HighIssues) != 0)
                    m_MainView!.ShowIssuesSearch(Severity.High);
                else if ((action & ToolAction.MediumIssues) != 0)
                    m_MainView!.ShowIssuesSearch(Severity.Medium);
                else if ((action & ToolAction.LowIssues) != 0)
                    m_MainView!.ShowIssuesSearch(Severity.Low);
                else if ((action & ToolAction.CodeSmell) != 0)
                    m_MainView!.ShowCodeSearch();
            }
            if ((action & ToolAction.QualityGates) != 0)
            {
                // These are separate ifs, so a value with both Critical and High bits opens both
                // quality gates.
                if ((action & ToolAction.CriticalIssues) != 0)
                    m_MainView!.ShowQualityGate("Critical Issues");
                if ((action & ToolAction.HighIssues) != 0)
                    m_MainView!.ShowQualityGate("High Issues");
            }
            if ((action & ToolAction.ImplSkills) != 0)
            {
                m_MainView!.ShowImplSkills();
            }
            if ((action & ToolAction.CodingSkills) != 0)
            {
                // Any severity bit selects safety coding skills. Design applies only when no
                // severity bit is set, and with neither the default is still safety.
                if ((action & ToolAction.CriticalIssues) != 0 || (action & ToolAction.HighIssues) != 0 || (action & ToolAction.MediumIssues) != 0 || (action & ToolAction.LowIssues) != 0)
                    m_MainView!.ShowSafetyCodingSkills();
                else if ((action & ToolAction.Design) != 0)
                    m_MainView!.ShowDesignSkills();
                else m_MainView!.ShowSafetyCodingSkills();
            }

            if ((action & ToolAction.CodeDiff) != 0)
            {
                m_MainView!.ShowCodeDiff();
            }
            if ((action & ToolAction.CodeQuery) != 0)
            {
                // The query comes from resultGridTag. If that tag is not an InsightAction, the
                // CodeQuery bit has no effect.
                if (resultGridTag is InsightAction insightAction)
                    m_MainView!.ShowGeneratedQuery(insightAction.Query);
            }
            if ((action & ToolAction.CodeMap) != 0)
            {
                m_MainView!.ShowCodeMap();
            }
            if ((action & ToolAction.DG) != 0)
            {
                m_MainView!.ShowDependencyGraph();
            }
            if ((action & ToolAction.DSM) != 0)
            {
                m_MainView!.ShowDSM();
            }
        }
    }
}
