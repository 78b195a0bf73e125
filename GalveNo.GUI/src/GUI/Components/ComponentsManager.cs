/*
 * Creates each GUI view the first time it is requested and hands back that same instance
 * afterwards, so switching between views keeps their state instead of rebuilding them. Most views
 * receive the MainView passed to the constructor, while a few are built without it. Scope and
 * board views are cached per key in dictionaries instead of single fields. The rule and query
 * result views reselect their content on later requests. Nothing in the class clears a cached
 * field or entry, so each instance lives as long as the manager.
 */
using System.Collections.Generic;
using System.Reflection.Metadata.Ecma335;
using Avalonia.Controls;
using IxlaVel;
using GalveNo.CodeModel;
using GalveNo.GUI.Settings;
using GalveNo.GUI.Extensions;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace GalveNo.GUI.Components
{
    public class ComponentsManager
    {
        /// <summary>
        /// Owner window handed to most views created here; it is the only field the constructor
        /// sets, so every cached view starts null and is built on its getter's first call.
        /// </summary>
        MainView m_MainWindow;
        CallGraph m_callGraph;
        Startup m_Startup;
        AdvancedSearch m_AdvancedSearch;
        PromptAssistantPage promptAssistantPage;
        AIRefactoring aiRefactoring;
        Charts m_Charts;
        Metrics m_Metrics;
        Gates m_Gates;
        CQLinqCheat m_CQlinqcheat;
        AdvancedCallGraphView m_AdvancedCallGraph;
        IssuesMatrix m_IssuesMatrix;
        CustomPages m_CustomPages;
        Dashboard m_Dashboard;
        CodeQuest m_CodeQuery;
        /// <summary>
        /// Two separate QueriesResult instances, one built with QueryType.Rule and one with
        /// QueryType.Query, so rule and query lookups never share or overwrite each other's view.
        /// </summary>
        QueriesResult m_RulesResult;
        QueriesResult m_QueriesResult;
        RuleResult m_RuleResult;
        AIControl m_AIView;
        DiffSummary m_DiffSummary;
        EditorTools m_EditorsPanel;
        RulesFilesPanel m_RuleFilesView;
        Scopes m_Scopes;
        QualityInsightSummary m_QualityInsights;
        CodeInsight m_CodeInsight;
        AnalysisResults m_AnalysisResults;
        MatrixView m_Dsm;
        /// <summary>
        /// m_Treemap and m_City share the TreemapView type and differ only in the boolean passed at
        /// construction: true for m_City, false for m_Treemap.
        /// </summary>
        TreemapView m_Treemap;
        TreemapView m_City;
        Logs m_Logs;

        /// <summary>
        /// Per-key caches holding one PageCreator per Board and one ScopeView per Scope, matched by
        /// the key type's equality.
        /// </summary>
        Dictionary<Board, PageCreator> m_pageContainers = new Dictionary<Board, PageCreator>();
        Dictionary<Scope, ScopeView> m_scopesContainers = new Dictionary<Scope, ScopeView>();


        public ComponentsManager(MainView mainWindow)
        {
            m_MainWindow = mainWindow;
        }

        public RuleResult GetRuleResult()
        {
            if (m_RuleResult == null)
            {
                m_RuleResult = new RuleResult(m_MainWindow);
            }
            return m_RuleResult;
        }

        public CustomPages GetCustomPages()
        {
            if (m_CustomPages == null)
            {
                m_CustomPages = new CustomPages(m_MainWindow);
            }
            return m_CustomPages;
        }

        public CQLinqCheat GetCQlinqCheat()
        {
            if (m_CQlinqcheat == null)
            {
                m_CQlinqcheat = new CQLinqCheat(m_MainWindow);
            }

            return m_CQlinqcheat;
        }

        /// <summary>
        /// The treeViewItem is used only when the scope is first seen; later calls for the same
        /// scope return the existing view and ignore the item passed in.
        /// </summary>
        public ScopeView GetScopeView(TreeViewItem treeViewItem, Scope scope)
        {
            if (!m_scopesContainers.ContainsKey(scope))
            {
                m_scopesContainers[scope] = 
                    new ScopeView(m_MainWindow, treeViewItem, scope);
            }
            return m_scopesContainers[scope];
        }

        /// <summary>
        /// Same rule as GetScopeView: the first call for a board fixes its tree item. The page is
        /// also given the application instance from CCApplication.GetInstance().
        /// </summary>
        public PageCreator GetPageContainer(TreeViewItem treeViewItem, Board board)
        {
            if (!m_pageContainers.ContainsKey(board))
            {
                m_pageContainers[board] = 
                    new PageCreator(CCApplication.GetInstance(), m_MainWindow, treeViewItem, board);
            }
            return m_pageContainers[board];
        }

        public AdvancedSearch GetAdvancedSearch()
        {
            if (m_AdvancedSearch == null)
            {
                m_AdvancedSearch = new AdvancedSearch(m_MainWindow);
            }
            return m_AdvancedSearch;
        }

        public MatrixView GetDSMControl()
        {
            if (m_Dsm == null)
            {
                m_Dsm = new MatrixView();
                // Init runs once, right after construction, so every caller receives an
                // initialised control and a reused MatrixView is never initialised again.
                m_Dsm.Init();
            }
            return m_Dsm;
        }

        public TreemapView GetCityControl()
        {
            if (m_City == null)
            {
                m_City = new TreemapView(true, m_MainWindow);
            }

            return m_City;
        }

        public AdvancedCallGraphView GetAdvancedCallGraph()
        {
            if (m_AdvancedCallGraph == null)
            {
                // Like MatrixView and Charts, this view is built without the main view.
                m_AdvancedCallGraph = new AdvancedCallGraphView();
            }

            return m_AdvancedCallGraph;
        }

        public TreemapView GetTreemapControl()
        {
            if (m_Treemap == null)
            {
                m_Treemap = new TreemapView(false, m_MainWindow);
            }

            return m_Treemap;
        }

        public AIControl GetAIView()
        {
            if (m_AIView == null)
            {
                m_AIView = new AIControl(m_MainWindow);
            }
            return m_AIView;
        }

        public CodeInsight GetCodeInsight()
        {
            if (m_CodeInsight == null)
            {
                m_CodeInsight = new CodeInsight(m_MainWindow);
            }
            return m_CodeInsight;
        }

        public Logs GetLogs()
        {
            if (m_Logs == null)
            {
                m_Logs = new Logs(m_MainWindow);
            }
            return m_Logs;
        }

        public DiffSummary GetDiffSummary()
        {
            if (m_DiffSummary == null)
            {
                m_DiffSummary = new DiffSummary(m_MainWindow);
            }
            return m_DiffSummary;
        }

        public EditorTools GetEditorComparepanel()
        {
            if (m_EditorsPanel == null)
            {
                m_EditorsPanel = new EditorTools(m_MainWindow);
            }
            return m_EditorsPanel;
        }

        public RulesFilesPanel GetRuleFilesView()
        {
            if (m_RuleFilesView == null)
            {
                m_RuleFilesView = new RulesFilesPanel(m_MainWindow); 
            }
            return m_RuleFilesView;
        }

        public Scopes GetScopes()
        {
            if (m_Scopes == null)
            {
                m_Scopes = new Scopes(m_MainWindow);
            }
            return m_Scopes;
        }

        public QualityInsightSummary GetInsights()
        {
            if (m_QualityInsights == null)
            {
                m_QualityInsights = new QualityInsightSummary(m_MainWindow);
                // Init is called only on creation; later calls return the summary in whatever
                // state it was left, without running Init again.
                m_QualityInsights.Init();
            }
            return m_QualityInsights;
        }

        public AnalysisResults GetAnalysisResults()
        {
            if (m_AnalysisResults == null)
            {
                m_AnalysisResults = new AnalysisResults(m_MainWindow);
            }
            return m_AnalysisResults;
        }

        public Gates GetGatesPanel()
        {
            if (m_Gates == null)
            {
                m_Gates = new Gates(m_MainWindow);
            }
            return m_Gates;
        }

        public Metrics GetMetricsPanel()
        {
            if (m_Metrics == null)
            {
                m_Metrics = new Metrics(m_MainWindow);
            }
            return m_Metrics;
        }

        public Charts GetCharts()
        {
            if (m_Charts == null)
            {
                m_Charts = new Charts();
            }
            return m_Charts;
        }

        public PromptAssistantPage GetPromptWizard()
        {
            if (promptAssistantPage == null)
            {
                promptAssistantPage = new PromptAssistantPage(m_MainWindow);
            }
            return promptAssistantPage;
        }

        public AIRefactoring GetRefactorWizard()
        { 
            if (aiRefactoring == null)
            {
                aiRefactoring = new AIRefactoring(m_MainWindow);
            }
            return aiRefactoring;
        }

        public Dashboard GetDashboard()
        {
            if (m_Dashboard == null)
            {
                m_Dashboard = new Dashboard(m_MainWindow);                
            }
            return m_Dashboard;
        }

        /// <summary>
        /// The first call builds the view on the given rule. Later calls reuse it and select the
        /// rule by name.
        /// </summary>
        public QueriesResult GetRulesResult(string rule)
        {
            // Because one view serves every caller, selecting a new rule replaces whatever rule an
            // earlier caller had selected in it.
            if (m_RulesResult == null)
            {
                m_RulesResult = new QueriesResult(m_MainWindow, QueryType.Rule, rule);
                
            }
            else
                m_RulesResult.SelectQueryByName(rule);
            return m_RulesResult;
        }

        public QueriesResult GetQueriesResult(string query)
        {
            // Mirrors GetRulesResult with its own cached view. For example, calling with "A" then
            // "B" builds the view on A once, then selects B in that same view.
            if (m_QueriesResult == null)
            {
                m_QueriesResult = new QueriesResult(m_MainWindow, QueryType.Query, query);
            }
            else
                m_QueriesResult.SelectQueryByName(query);
            return m_QueriesResult;
        }

        public CodeQuest GetCodeQuery()
        {
            if (m_CodeQuery == null)
            {
                m_CodeQuery = new CodeQuest(m_MainWindow);
            }
            return m_CodeQuery;
        }


        public IssuesMatrix GetIssuesMatrix()
        {
            if (m_IssuesMatrix == null)
            {
                m_IssuesMatrix = new IssuesMatrix(m_MainWindow);
            }
            return m_IssuesMatrix;
        }

        public Startup GetStartup()
        {
            if (m_Startup == null)
            {
                // Startup gets the main view like most pages; once built it is returned unchanged
                // on every later call.
                m_Startup = new Startup(m_MainWindow);
            }
            return m_Startup;
        }

        public CallGraph GetCallGraph()
        {
            if (m_callGraph == null)
            {
                m_callGraph = new CallGraph(m_MainWindow);
            }
            return m_callGraph;
        }

    }
}
