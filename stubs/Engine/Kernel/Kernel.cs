// Stand-in for the engine's kernel (NDepend.UI.Top.KernelImpl.Kernel, NDepend.UI.Base.KernelInterface):
// the application (context, events, loader, options, status) and the session opened on an analysis
// result (its project, code base, baseline comparison, issues). The data provider and the console
// drive the engine through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NDepend.Analysis;
using NDepend.Base;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Core.API;
using NDepend.Core.AnalysisImpl.BaselineStore;
using NDepend.Core.CodeModelComparison;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.IssuesImpl;
using NDepend.Core.Results;
using NDepend.Issue;
using NDepend.Product.Activation;
using NDepend.Project;
using NDepend.TechnicalDebt;
using NDepend.Trend;
using NDepend.UI.Base.KernelInterface;
using NDepend.UI.Base.KernelInterface.Load;

namespace NDepend.UI.Base.KernelInterface
{
    public enum AppStatus
    {
        CoreStartingUp,
        Analysed,
        NoSession,
    }

    public static class AppStatusHelper
    {
        public static bool IsSession(AppStatus status) => status != AppStatus.NoSession;
    }

    public enum DiffMode
    {
        NoDiff,
        Comparing,
        Diff,
    }

    public interface IKernel
    {
        KernelApp App { get; }
        KernelSession Session { get; }
    }

    public interface IAnalysisProperties
    {
        NodeApplication NodeApplication { get; }
        IAnalysisResult AnalysisResult { get; }
        NDepend.Path.IAbsoluteFilePath ProjectFilePath { get; }
        string ProjectNameAndAnalysisDate { get; }
    }

    public interface ISessionState
    {
        NDepend.Project.IProject CurrentProject { get; }
        IAnalysisProperties CurrentAnalysisProperties { get; }
        IAnalysisProperties OlderAnalysisProperties { get; }
        ICodeBaseView JustMyCodeNew { get; }
        ICodeBaseView JustMyCodeOld { get; }
        DiffMode DiffMode { get; }
        ICompareContext CompareContext { get; }
        void SaveProjectStateChangedOutsideOfProjectPropertiesPanel(Action<NDepend.Project.IProject> change);
    }

    public sealed class AppContext
    {
        public IMessageBoxShower MessageBoxShower { get; set; }
        public IActivationStatus ActivationStatus { get; internal set; }
    }

    public sealed class AppEvents
    {
        /// <summary>Raised once a session is open on a loaded analysis result.</summary>
        public event Action OnSessionOpened;

        internal void RaiseSessionOpened() => OnSessionOpened?.Invoke();
    }

    public sealed class TrendMetricsOptions
    {
        public LogRecurrence LogRecurrence { get; set; } = LogRecurrence.Default;
        public TrendMetricsLogLabel LogLabel { get; set; } = TrendMetricsLogLabel.Default;
    }

    public sealed class AppOptions
    {
        public string CurrentLanguage { get; set; } = "en";
        public TrendMetricsOptions TrendMetricsOptions { get; } = new TrendMetricsOptions();
        public PackageHierarchyMode PackageHierarchyMode { get; set; } = PackageHierarchyMode.Flat;
    }

    /// <summary>Opens sessions: each loading action reads a stored analysis result.</summary>
    public sealed class AppLoader
    {
        readonly NDepend.UI.Top.KernelImpl.Kernel m_Kernel;

        internal AppLoader(NDepend.UI.Top.KernelImpl.Kernel kernel)
        {
            m_Kernel = kernel;
        }

        /// <summary>Loads in the background, opens the session and then raises App.Events.OnSessionOpened (also when the load failed: Session is null then).</summary>
        public void Load(LoadingActionCollection actions)
        {
            m_Kernel.App.Status = AppStatus.CoreStartingUp;
            Task.Run(() =>
            {
                KernelSession session = null;
                try
                {
                    foreach (var action in actions.OfType<LoadingAction_LoadAnalysisResult>())
                    {
                        session = KernelSession.Open(action.AnalysisResultRef);
                    }
                }
                catch (Exception)
                {
                    session = null;
                }
                m_Kernel.Session = session;
                if (session == null) m_Kernel.App.Status = AppStatus.NoSession;
                m_Kernel.App.Events.RaiseSessionOpened();
            });
        }
    }

    public sealed class KernelApp
    {
        internal KernelApp(NDepend.UI.Top.KernelImpl.Kernel kernel)
        {
            Loader = new AppLoader(kernel);
        }

        public AppContext Context { get; } = new AppContext();
        public AppEvents Events { get; } = new AppEvents();
        public AppLoader Loader { get; }
        public AppOptions Options { get; } = new AppOptions();
        public AppStatus Status { get; set; } = AppStatus.NoSession;
    }

    sealed class AnalysisProperties : IAnalysisProperties, IAnalysisResult
    {
        internal AnalysisProperties(IAnalysisResultRef resultRef, NodeApplication codeBase)
        {
            AnalysisResultRef = resultRef;
            NodeApplication = codeBase;
        }

        public NodeApplication NodeApplication { get; }
        public IAnalysisResult AnalysisResult => this;
        public NDepend.Path.IAbsoluteFilePath ProjectFilePath => AnalysisResultRef.Project.Properties.FilePath;
        public string ProjectNameAndAnalysisDate => AnalysisResultRef.Project.Properties.Name + " " + AnalysisResultRef.Date.ToString("yyyy-MM-dd HH:mm");
        public IAnalysisResultRef AnalysisResultRef { get; }
        public ICodeBase CodeBase => NodeApplication;
        public IGroup RulesExtractedFromCode => null;
    }

    public sealed class SessionState : ISessionState
    {
        internal SessionState(IAnalysisProperties current, IAnalysisProperties older)
        {
            CurrentAnalysisProperties = current;
            OlderAnalysisProperties = older;
            if (older != null)
            {
                CompareContext = new CompareContext(older.NodeApplication, current.NodeApplication);
                DiffMode = DiffMode.Comparing;
            }
        }

        public NDepend.Project.IProject CurrentProject => CurrentAnalysisProperties.AnalysisResult.AnalysisResultRef.Project;
        public IAnalysisProperties CurrentAnalysisProperties { get; }
        public IAnalysisProperties OlderAnalysisProperties { get; }
        public ICodeBaseView JustMyCodeNew { get; internal set; }
        public ICodeBaseView JustMyCodeOld { get; internal set; }
        public DiffMode DiffMode { get; internal set; }
        public ICompareContext CompareContext { get; }

        /// <summary>Applies the change to the session's project and saves its file.</summary>
        public void SaveProjectStateChangedOutsideOfProjectPropertiesPanel(Action<NDepend.Project.IProject> change)
        {
            if (change == null) return;
            change(CurrentProject);
            new NDepend.Core.ProjectImpl.ProjectManager().SaveProject(CurrentProject);
        }
    }

    public sealed class SessionIssues
    {
        internal SessionIssues(NDepend.Project.IProject project)
        {
            m_Project = project;
        }

        public bool IssuesComputed { get; private set; }
        public IIssuesSet IssuesSet { get; private set; }
        public IIssuesSetDiff IssuesSetDiff { get; private set; }
        readonly NDepend.Project.IProject m_Project;
        DebtSettings m_DebtSettings;

        /// <summary>The project's debt settings, read on first use: the debt types need the NDepend.API initialised.</summary>
        public DebtSettings DebtSettings => m_DebtSettings ??= ((NDepend.Core.ProjectImpl.Project)m_Project).GetDebtSettings();

        public void OnIssuesComputed(IIssuesSet issuesSet, IIssuesSetDiff issuesSetDiff)
        {
            IssuesSet = issuesSet;
            IssuesSetDiff = issuesSetDiff;
            IssuesComputed = true;
        }
    }

    /// <summary>A session: the current analysis result, and the baseline it is compared with when one is stored.</summary>
    public sealed class KernelSession
    {
        KernelSession(SessionState state)
        {
            State = state;
            Issues = new SessionIssues(state.CurrentProject);
        }

        public SessionState State { get; }
        public SessionIssues Issues { get; }

        internal static KernelSession Open(IAnalysisResultRef resultRef)
        {
            var current = new AnalysisProperties(resultRef, AnalysisResultStore.Load(resultRef.AnalysisResultFilePath));
            var baselineRef = BaselineStoreHelpers.GetBaselineRef(resultRef);
            var older = baselineRef == null ? null : new AnalysisProperties(baselineRef, AnalysisResultStore.Load(baselineRef.AnalysisResultFilePath));
            NDepend.UI.Top.KernelImpl.Kernel.m_GlobalQueriesController = Controller.FromProject(resultRef.Project);
            return new KernelSession(new SessionState(current, older));
        }
    }
}

namespace NDepend.UI.Base.KernelInterface.Load
{
    public enum AnalysisMode
    {
        Standalone,
    }

    public abstract class LoadingAction
    {
    }

    public sealed class LoadingAction_LoadAnalysisResult : LoadingAction
    {
        public LoadingAction_LoadAnalysisResult(AnalysisMode mode, IAnalysisResultRef analysisResultRef)
        {
            Mode = mode;
            AnalysisResultRef = analysisResultRef;
        }

        public AnalysisMode Mode { get; }
        public IAnalysisResultRef AnalysisResultRef { get; }
    }

    public sealed class LoadingActionCollection : List<LoadingAction>
    {
    }
}

namespace NDepend.UI.Top.KernelImpl
{
    /// <summary>What a startup context may ask of the kernel it created.</summary>
    public interface IKernelInternals
    {
        KernelApp App { get; }
    }

    public sealed class Kernel : IKernel, IKernelInternals
    {
        /// <summary>Set by the server: the kernel runs behind a browser client.</summary>
        public static bool IsBrowser;

        /// <summary>The queries and rules of the session's project (its Queries element).</summary>
        public static IControllerAugmented m_GlobalQueriesController = new Controller();

        internal Kernel()
        {
            App = new KernelApp(this);
        }

        public KernelApp App { get; }
        public KernelSession Session { get; internal set; }

        public NDepend.Project.IProject GetCurrentProject() => Session?.State.CurrentProject;

        /// <summary>Where a compiled query runs: the session's code base, its JustMyCode, issues and debt settings.</summary>
        public QueryExecutionContext GetQueryExecutionContext(IQueryCompiledSuccess queryCompiled)
        {
            var codeBase = queryCompiled.CodeBaseOnWhichToExecute ?? Session.State.CurrentAnalysisProperties.NodeApplication;
            var issues = Session?.Issues;
            return new QueryExecutionContext(codeBase)
            {
                JustMyCode = Session?.State.JustMyCodeNew ?? codeBase.Application,
                IssuesSet = issues?.IssuesSet ?? new IssuesSetImpl(codeBase, issues?.DebtSettings),
                IssuesSetDiff = issues?.IssuesSetDiff ?? new IssuesSetDiffImpl(null, null, Session?.State.CompareContext),
            };
        }
    }
}
