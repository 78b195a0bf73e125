/*
 * Defines a dashboard panel for a project's metrics. The constructor builds the control, fills
 * every label with localized text through Translate and subscribes to language changes. It stores
 * the parent view, sets the diff mode from the application's comparing state, and hides the
 * code-safety row for Ecore projects. The dashboard data stays null until it is assigned, and on a
 * language change the project description is rebuilt from it only once it is present.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using GalveNo.GUI.Model;
using SkiaSharp;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Components
{
    public partial class Dashboard : UserControl
    {
        /// <summary>
        /// The parent view passed to the constructor; it is only stored here.
        /// </summary>
        private MainView m_ParentWindow;
        /// <summary>
        /// Stays null until dashboard data is assigned; the language-change handler checks it
        /// before rebuilding the description.
        /// </summary>
        private GalveNo.API.Dashboard.DashboardData m_DashboardData;
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        private string m_CurrentBaselinePath = "";

        /// <summary>
        /// Set once in the constructor, so a later change to the application's comparing state is
        /// not picked up by an existing dashboard.
        /// </summary>
        private GalveNo.GUI.Model.DiffMode m_diffMode;

        public Dashboard(MainView parentWindow)
        {
            // Must run before Translate, because Translate writes to the named controls that this
            // call creates.
            InitializeComponent();
            Translate();
            LocalizationService.LanguageChanged += LocalizationService_LanguageChanged;
            m_ParentWindow = parentWindow;
            if (CCApplication.GetInstance().IsComparing)
                m_diffMode = GalveNo.GUI.Model.DiffMode.Comparing;
            else
                m_diffMode = GalveNo.GUI.Model.DiffMode.None;

            // For Ecore projects both the code-safety row and its value are hidden, not just the
            // value.
            if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.Ecore)
            {
                CodeSafetyRow.IsVisible = false;
                CodeSafetyValue.IsVisible = false;
            }
        }

        /// <summary>
        /// On a language change only the project description is rebuilt, not the labels set in
        /// Translate; a dashboard no data has arrived for yet has none to rebuild.
        /// </summary>
        private void LocalizationService_LanguageChanged()
        {
            if (m_DashboardData != null) PopulateProjectDescription(m_DashboardData);
        }

        /// <summary>
        /// Several labels share the keys "Issues", "Advices", "Coverage" and "Critical", so they
        /// all get the same translated text.
        /// </summary>
        public void Translate()
        {
            ChooseBaseLineLabel.Text = Localization.Loc("Choose Baseline:");
            LOCLabel.Text = Localization.Loc("LOC");
            TypesLabel.Text = Localization.Loc("Types");
            CommentLabel.Text = Localization.Loc("Comment");
            ComplexityLabel.Text = Localization.Loc("Complexity");
            DebtLabel.Text = Localization.Loc("Technical Debt");
            SkillsLabel.Text = Localization.Loc("Coding Skills");
            ImplLabel.Text = Localization.Loc("Code Implementation");
            ImplIssuesLabel.Text = Localization.Loc("Issues");
            CodeSafetyLabel.Text = Localization.Loc("Code Safety");
            SafetyIssuesLabel.Text = Localization.Loc("Issues");
            DesignLabel.Text = Localization.Loc("Code Design");
            DesignIssuesLabel.Text = Localization.Loc("Advices");
            DocLabel.Text = Localization.Loc("Code Documentation");
            DocAdvicesLabel.Text = Localization.Loc("Advices");
            
            CoverageAdvicesLabel.Text = Localization.Loc("Advices");
            CoverageLabel.Text = Localization.Loc("Coverage");
            MoreDetailsLabel.Text = Localization.Loc("More Details...");
            CoverageDescLabel.Text = Localization.Loc("Coverage");
            
            QualityGatesLabel.Text = Localization.Loc("Quality Gates");
            QGFailLabel.Text = Localization.Loc("Fail");
            QGWarnLabel.Text = Localization.Loc("Warn");
            QGPassLabel.Text = Localization.Loc("Pass");
          
            RulesLabel.Text = Localization.Loc("Rules");
            CriticalRulesLabel.Text = Localization.Loc("Critical");
            ViolatedRulesLabel.Text = Localization.Loc("Violated");
            OKRulesLabel.Text = Localization.Loc("OK");
          
            IssuesLabel.Text = Localization.Loc("Issues");
            IssuesCriticalLabel.Text = Localization.Loc("Critical");
            IssuesHighLabel.Text = Localization.Loc("High");
            IssuesMediumLabel.Text = Localization.Loc("Medium");
            IssuesLowLabel.Text = Localization.Loc("Low");
           
            ProjectInfoLabel.Text = Localization.Loc("Project Info");
            BaselineProjectInfoLabel.Text = Localization.Loc("Baseline project info");
            // This is placeholder text, so any call to Translate after real coverage data has been
            // shown puts "NoData" back.
            CoverageSkill.Text = Localization.Loc("NoData");
        }
    }
}
