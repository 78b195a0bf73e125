using System.Runtime.CompilerServices;
using Avalonia.Threading;
using GalveNo.API;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Issue;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;

namespace GalveNo.GUI.Notifications;

/// <summary>
/// Desktop host for engine callbacks: every call is passed to the main view unchanged, including
/// all treemap step fields, on the UI thread (the engine calls from its own threads).
/// </summary>
internal class DesktopNotifications : IProxyNotifications
{
    private MainView m_MainView;

    public DesktopNotifications(MainView mainView)
    {
        m_MainView = mainView;
    }

    public void AllQueriesComputed()
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.AllQueriesComputed());
    }

    public void AnalysisProgress(int progress, string text)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.AnalysisProgress(progress, text));
    }

    public void AnalysisLog(string category, string text)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.AnalysisLog(category, text));
    }

    public void AnalysisReady(string projectPath, int exitcode)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.AnalysisReady(projectPath, exitcode));
    }

    public void IssuesComputed(DashboardData dashboardData)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.IssuesComputed(dashboardData));
    }

    public void MatrixCalculated(GalveNo.API.Matrix.MatrixData matrixData)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.MatrixCalculated(matrixData));
    }

    public void ProjectOpened(string settings)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.ProjectOpened(settings));
    }

    public void ProjectError(string error)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.ProjectError(error));
    }

    public void QueryResultAvailable(string name, uint nbOccurences, QueryStatus queryStatus)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.QueryResultAvailable(name, nbOccurences, queryStatus));
    }

    public void SessionOpened(SessionData sessionData)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.SessionOpened(sessionData));
    }

    /// <summary>
    /// Progress values currentStep, totalSteps and nodeId are forwarded as given, unlike the
    /// browser host. Not waited for on the UI thread: MainView posts it there itself, and a tour
    /// step draws under the treemap's lock, which the UI thread's own treemap calls take.
    /// </summary>
    public void TreemapCalculated(int id, byte[] treemapData, int currentStep, int totalSteps, int nodeId, int x, int y)
    {
        m_MainView.TreemapCalculated(id, treemapData, currentStep, totalSteps, nodeId, x, y);
    }

    public void UpdateGraphDependencies(GraphDependenciesData graphData)
    {
        Dispatcher.UIThread.Invoke(() => m_MainView.UpdateGraphDependencies(graphData));
    }
    /// <summary>
    /// Reports a non-browser host, which lets shared code choose desktop behaviour.
    /// </summary>
    public bool IsBrowser()
    {
        return false;
    }
}
