/*
 * Avalonia panel that summarizes coding-skill results, with sections for implementation, safety,
 * design, coverage and documentation. The MainView constructor loads the markup, attaches the two
 * pointer handlers, fills every label through Translate, and shows or hides the safety section
 * depending on the application's programming language. Adding MISRA rules is a two-step flow: one
 * link asks the parent view to insert the rules and reveals a second link, and the second link
 * reloads the current project. The GoTo methods let outside code scroll the panel to one section.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Avalonia.Layout;
using Avalonia.Media;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;
using GalveNo.API.Localization;
using GalveNo.API;
using GalveNo.GUI.Settings;
using Avalonia.Input;
using Avalonia.Media.Imaging;
using System.Text.Json;

namespace GalveNo.GUI.Components
{
    public partial class CodingSkills : UserControl
    {
        /// <summary>
        /// Parent view that the pointer handlers call into; only the MainView constructor assigns
        /// it.
        /// </summary>
        private MainView m_MainWindow;
        /// <summary>
        /// Issue counts exposed through the properties below; the setters only store the value and
        /// do not refresh any label.
        /// </summary>
        private int m_NbImplIssues;
        private int m_NbSafetyIssues;
        private int m_NbDesignIssues;
        private int m_NbCoverageIssues;
        private int m_NbDocIssues;
        private bool m_isInitialized = false;

        public int NbImplIssues { get { return m_NbImplIssues; } set { m_NbImplIssues = value; } }
        public int NbSafetyIssues { get { return m_NbSafetyIssues; } set { m_NbSafetyIssues = value; } }
        public int NbDesignIssues { get { return m_NbDesignIssues; } set { m_NbDesignIssues = value; } }
        public int NbCoverageIssues { get { return m_NbCoverageIssues; } set { m_NbCoverageIssues = value; } }
        public int NbDocIssues { get { return m_NbDocIssues; } set { m_NbDocIssues = value; } }

        /// <summary>
        /// InitializeComponent has to run first, because the named controls used by the handler
        /// wiring and by Translate exist only after the markup is loaded.
        /// </summary>
        public CodingSkills(MainView parent)
        {
            InitializeComponent();
            m_MainWindow = parent;
            AddMisraLink.PointerPressed += AddMisraLink_PointerPressed;
            LoadAfterAddingMisra.PointerPressed += LoadAfterMisraLink_PointerPressed;
            Translate();

            // The container and its navigation button are hidden or shown together, so the button
            // never points at an invisible section; any language other than Javascript shows both.
            if (GalveNo.CodeModel.CCApplication.GetInstance().Programminglanguage == Programminglanguage.Javascript)
            {
                CodeSafetyContainer.IsVisible = false;
                CodeSafetyButton.IsVisible = false;
            }
            else
            {
                CodeSafetyContainer.IsVisible = true;
                CodeSafetyButton.IsVisible = true;
            }
        }

        /// <summary>
        /// This constructor neither loads the markup nor sets m_MainWindow, so no named control or
        /// parent reference is set up on this path.
        /// </summary>
        public CodingSkills()
        {
        }

        /// <summary>
        /// First step of the MISRA flow: the parent inserts the rules, then the prompt and this
        /// link are hidden and the reload link takes their place.
        /// </summary>
        private void AddMisraLink_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            m_MainWindow.InsertMisraRules();
            MisraNotExistsLabel.IsVisible = false;
            AddMisraLink.IsVisible = false;
            this.LoadAfterAddingMisra.IsVisible = true;
        }

        /// <summary>
        /// Second step: the parent reloads the project and this link hides itself; only the first
        /// handler shows it again.
        /// </summary>
        private void LoadAfterMisraLink_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            m_MainWindow.LoadCurrentProject();
            this.LoadAfterAddingMisra.IsVisible = false;
        }

        private void Test_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            m_MainWindow.SelectQuery("Hardly Maintainable Methods");
        }

        /// <summary>
        /// Sets every label's Text directly, so calling it again just overwrites the previous
        /// strings with the current localization.
        /// </summary>
        public void Translate()
        {
            CodingSkillsLabel.Text = Localization.Loc("Coding Skills:");
            CodingSkillsDescLabel.Text = Localization.Loc("CodingSkillsDesc");
            ImplLabel.Text = Localization.Loc("Code Implementation");
            ImplSummaryLabel.Text = Localization.Loc("Code Implementation");
            CodeSafetyLabel.Text = Localization.Loc("Code Safety");
            CodeDesignLabel.Text = Localization.Loc("Code Design");
            CodeCoverageLabel.Text = Localization.Loc("Coverage");
            DocLabel.Text = Localization.Loc("Code Documentation");

            MaintainabilityLabel.Text = Localization.Loc("Maintainability");
            NamingLabel.Text = Localization.Loc("Naming");
            CodeSmellsLabel.Text = Localization.Loc("Code Smells");
            RulesLabel.Text = Localization.Loc("Rules Compliance");
            SafetyLabel.Text = Localization.Loc("Code Safety");
            DesignLabel.Text = Localization.Loc("Code Design");
            CouplingLabel.Text = Localization.Loc("Coupling");
            DesignSmellsLabel.Text = Localization.Loc("Design Smells");
            CohesionLabel.Text = Localization.Loc("Cohesion");
            CoverageLabel.Text = Localization.Loc("Coverage");
            TestingLabel.Text = Localization.Loc("Unit Testing");
            CoverageStatsLabel.Text = Localization.Loc("Coverage Statistics");
            CodeDocLabel.Text = Localization.Loc("Code Documentation");

            BigMethodsDoc.Text = Localization.Loc("Comments on big methods and types");
            ComplexMethodsDoc.Text = Localization.Loc("Comments on public complex methods");
            AbstractDoc.Text = Localization.Loc("Comments on interfaces/abstract types");
            // Each coverage line is the localized "N/A" text, a space, then the localized caption.
            notcoveredmethods.Text = Localization.Loc("N/A") + " " + Localization.Loc("Not covered methods");
            partiallycoveredmethods.Text = Localization.Loc("N/A") + " " + Localization.Loc("Partially covered methods");
            notcoveredtypes.Text = Localization.Loc("N/A") + " " + Localization.Loc("Not covered types");
            partiallycoveredtypes.Text = Localization.Loc("N/A") + " " + Localization.Loc("Partially covered types");
            notcoveredmostusedmethods.Text = Localization.Loc("N/A") + " " + Localization.Loc("Uncovered most used methods");
            notcoveredmostusedtypes.Text = Localization.Loc("N/A") + " " + Localization.Loc("Uncovered most used types");
            notcoveredcomplexmethods.Text = Localization.Loc("N/A") + " " + Localization.Loc("Uncovered most complex methods");
            notcoveredbigtypes.Text = Localization.Loc("N/A") + " " + Localization.Loc("Uncovered most big types");
        }

        /// <summary>
        /// Sums NbOccurences over the group's queries, counting a null query as 0, then adds each
        /// subgroup's total recursively. For example, queries with 3 and null plus a subgroup whose
        /// single query has 2 give 3 + 0 + 2 = 5.
        /// </summary>
        private int GetGroupOccurences(QueryGroup group)
        {
            int occurences = 0;

            foreach (var q in group.Queries)
            {
                occurences += q?.NbOccurences ?? 0;
            }

            foreach (var g in group.Groups)
            {
                occurences += GetGroupOccurences(g);
            }

            return occurences;
        }

        /// <summary>
        /// Each GoTo method passes its section's container to ScrollToComponent. The coverage
        /// method targets TestingContainer, and the safety method targets CodeSafetyContainer even
        /// when the constructor has hidden it.
        /// </summary>
        public void GoToImplPanel()
        {
            ScrollToComponent(CodeImplementationContainer);
        }

        public void GoToDesignPanel()
        {
            ScrollToComponent(CodeDesignContainer);
        }

        public void GoToCoveragePanel()
        {
            ScrollToComponent(TestingContainer);
        }

        public void GoToSafetyPanel()
        {
            ScrollToComponent(CodeSafetyContainer);
        }

        public void GoToDocPanel()
        {
            ScrollToComponent(DocumentationContainer);
        }
    }
}
