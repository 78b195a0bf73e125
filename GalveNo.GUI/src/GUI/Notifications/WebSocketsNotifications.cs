/*
 * Browser host for engine callbacks: each call goes straight to the main view on the caller's
 * thread, with no dispatching to the UI thread. IsBrowser reports true, so shared code can tell
 * this host from the desktop one. Treemap results pass through with their id, data and position,
 * but the tour progress values are dropped.
 */
using GalveNo.API;
using GalveNo.GUI;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Issue;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;

namespace GalveNo.GUI.Notifications
{
    public class WebSocketsNotifications : IProxyNotifications
    {
        private MainView m_MainView;

        public WebSocketsNotifications(MainView mainView)
        {
            m_MainView = mainView;
        }

        public void AllQueriesComputed()
        {
            m_MainView.AllQueriesComputed();
        }

        public void AnalysisLog(string category, string text)
        {
            m_MainView.AnalysisLog(category, text);
        }

        public void AnalysisProgress(int progress, string text)
        {
            m_MainView.AnalysisProgress(progress, text);
        }

        public void AnalysisReady(string projectPath, int exitcode)
        {
            m_MainView.AnalysisReady(projectPath, exitcode);
        }

        public void IssuesComputed(DashboardData dashboardData)
        {
            m_MainView.IssuesComputed(dashboardData);
        }

        public void MatrixCalculated(GalveNo.API.Matrix.MatrixData matrixData)
        {
            m_MainView.MatrixCalculated(matrixData);
        }

        public void ProjectOpened(string settings)
        {
            m_MainView.ProjectOpened(settings);
        }

        public void ProjectError(string error)
        {
            m_MainView.ProjectError(error);
        }

        public void QueryResultAvailable(string name, uint nbOccurences, QueryStatus queryStatus)
        {
            m_MainView.QueryResultAvailable(name, nbOccurences, queryStatus);
        }

        /// <summary>
        /// Returns true; DesktopNotifications returns false for the same call.
        /// </summary>
        public bool IsBrowser()
        {
            return true;
        }

        public void SessionOpened(SessionData sessionData)
        {
            m_MainView.SessionOpened(sessionData);
        }

        public void TreemapCalculated(int id, byte[] treemapData, int currentStep, int totalSteps, int nodeId, int x, int y)
        {
            // currentStep, totalSteps and nodeId are replaced by 0 before forwarding, so MainView
            // gets no step sequence from this host; e.g. step 3 of 10 with node 7 arrives as 0, 0,
            // 0.
            m_MainView.TreemapCalculated(id, treemapData, 0, 0, 0, x, y);
        }

        public void UpdateGraphDependencies(GraphDependenciesData graphData)
        {
            m_MainView.UpdateGraphDependencies(graphData);
        }

    }
}
