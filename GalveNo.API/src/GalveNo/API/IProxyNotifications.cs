using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Issue;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;

namespace GalveNo.API
{
    /// <summary>
    /// What the data provider tells the screens without being asked: a project opened or
    /// failed, the progress and end of an analysis, queries and issues computed, a matrix, graph
    /// or treemap ready. The desktop shows it at once; the server sends it to the browser client.
    /// </summary>
    public interface IProxyNotifications
    {
        void AllQueriesComputed();
        void AnalysisProgress(int progress, string text);
        void AnalysisLog(string category, string text);
        void AnalysisReady(string projectPath, int exitcode);
        void IssuesComputed(DashboardData dashboardData);
        void MatrixCalculated(MatrixData matrixData);
        void ProjectOpened(string settings);
        void ProjectError(string error);
        void QueryResultAvailable(string name, uint nbOccurences, QueryStatus queryStatus);
        void SessionOpened(SessionData sessionData);
        void TreemapCalculated(int id, byte[] treemapData, int currentStep, int totalSteps, int nodeId, int x, int y);
        void UpdateGraphDependencies(GraphDependenciesData graphData);
        bool IsBrowser();
    }
}
