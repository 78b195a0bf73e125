using System;
using System.Collections.Generic;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens.Links;
using GalveNo.API.AI.Model;
using GalveNo.API.Analysis;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Licensing;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;

namespace GalveNo.API
{
    /// <summary>
    /// What the screens ask of the data provider of a platform (C/C++ and Rust, or Java): open,
    /// analyse and query a project, and the data of each screen. Answers come back through the
    /// callbacks, and events of the provider through the IProxyNotifications given to Init. The
    /// browser client implements it over the server's WebSocket (BrowserPlatformProxy).
    /// </summary>
    public interface IPlatformProxy
    {
        string Language { get; }
        void Init(IProxyNotifications proxyNotifications, Action<LicenseData, string, Programminglanguage> action);
        void LoadProject(string filePath);
        void ExecuteQuery(string query, string scope, int page, int sorted, int pagesize, bool ascending, GroupingMode groupingMode, Action<CCQueryResult> action);
        void GenerateCompletionItems(string text, int caret, Action<List<string>> action);
        void SaveProject(string path, string content);
        void UpdateMatrix();
        void OpenHorizontalNode(int index);
        void Triangularize();
        void RemoveEmptyRows();
        void RemoveEmptyColumns();
        void RemoveEmptyRowsColumns();
        void RemoveThirdPartyRows();
        void RemoveApplicationRows();
        void SwapHeaders();
        void CopyMatrixVerticalToHorizontal();
        void CopyMatrixHorizontalToVertical();
        void OnMatrixUndo();
        void OnMatrixRedo();
        void OnCellWeightChanged(string newWeight);
        void ViewProjectsOnMatrix();
        void ViewApplicationProjectsOnMatrix();
        void ViewNamespacesOnMatrix();
        void ViewApplicationNamespacesOnMatrix();
        void SetBindingNone();
        void SetBinding();
        void CloseHorizontalNode(int index);
        void OpenVerticalNode(int index);
        void CloseVerticalNode(int index);
        void OpenMatrixCell(int nodeA, int nodeB);
        void GetMetrics(int nodeBase, Action<CCMetricData> action);
        void GetNodesPaths(List<int> nodes, Action<Dictionary<int, string>> action);
        void CreateProject(string projectName, string projectPath, string lang, string standard, bool isPhysical, bool isCERT, bool isCWE, bool isMisra, bool isAutoSar, bool isToOverride, Action<string> action);
        void GetSolutionConfigurations(string filepath, Action<List<string>, List<string>, string> action);
        void CheckIfValidCMake(string filepath, Action<bool> action);
        void GetCodeTreeInitialData(Action<CodeTreeData> action);
        void GetNamespaceChildren(int nodeId, Action<CodeTreeData> action);
        void GetCodeInsightData(int nodeId, Action<CodeInsightData> action);
        void GetParentNamespace(int nodeId, Action<NodeBaseProxy> action);
        void GetNodeDependencies(int codeEntity, Action<List<NodeBaseProxy>, List<NodeBaseProxy>, Dictionary<int, NodeBaseProxy>> action);
        void CreateTreemap(Action<int> action);
        void GetSourceFileData(int nodeId, Action<SourceFileDTO> action);
        void CalculateConnectedComponents(int nodeId, Action<Dictionary<string, List<NodeBaseProxy>>> action);
        void LoadChats(Action<List<BrinoVelChat>> action);
        void TreatQuery(int chatId, string gptquery, Action<AIResponse> action);
        void AddNewChat(string name, Action<BrinoVelChat> action);
        void InitNamedPipe(string pipe);
        void AnalyzeProject(string projectPath, SonarQubeConfig sonarConfig, string outputFolder, bool isFullAnalysis);
        void AnalyzeProjectFromConsole(string[] args, Action<int> action);
        void AbortAnalysis();
        void GetMostRecentProjects(bool includeMetrics, Action<List<ProjectDescriptor>> action);
        void GetAllAnalysis(string path, Action<List<string>, string> action);
        void CompareAnalyses(string firstproject, string firstanalysis, string secondproject, string secondanalysis);
        void GetItemsToCompareWith(Action<List<BaselineInfo>> action);
        void ExportNodesOnMatrix(List<int> nodes);
        void HighlightOnTreemap(int id, DetailLevel detailLevel, int width, int height, List<int> selectedNodes);
        void GetMovedPointIntreemap(int id, int x, int y, Action<CCMetricData> action);
        void GetExtendedNodeBase(int nodeId, Action<ExtendedNodeBase> action);
        void GetCodeElementId(string fullname, Action<NodeBaseProxy> action);
        void GetMetricsData(Action<List<TrendMetricsData>, TrendMetricsData, TrendMetricsData> action);
        void ExecuteChatAction(AIMessage message, Action<AIResponse> action);
        void AddChatMessage(int chatId, int nodeId, ActionKind actionKind);
        void LoadChat(int chatId, Action<BrinoVelChat> action);
        void GetAllProjectAnalysis(Action<List<CCAnalysis>> action);
        void LoadSpecificAnalysis(string analysisPath);
        void GetLogs(Action<List<CLogEntry>> action);
        void TryManualActivation(string manualResponse, Action<LicenseData> action);
        void GetIssueData(int issueId, Action<NodeBaseProxy, int, string> action);
        string GetReportPath();
        void ScopeChanged(string name, HashSet<int> elements);
        void GetQualityInsights(string scope, Action<InsightsData> action);
        void GetEditors(Action<bool, string, string, string, string> action);
        void SaveEditorTool(bool VSPrefered, string path, string args, Action<string> action);
        void SaveDiffTool(string path, string args, Action<string> action);
        void ReviewSourceFileForNode(int node);
        void ActivateLicenseKey(string licenseKey, Action<string, LicenseData> action);
        void DoUpdateTreemapShowColor(int id, bool showColor, int width, int height, List<int> selectedNodes);
        void DoUpdateTreemapColor(int id, CityData cityData, MetricApplied metric, int width, int height, List<int> selectedNodes);
        void SetCurrentLanguage(string language);
        void ExportQuery(string query, ExportToWhat exportToWhat, string scope, GroupingMode groupingMode, Action<CCQueryResult> action = null);
        void OpenSourceFileForNode(int node, Action<string> action);
        void OpenSourceFileForImportedIssue(int importedIssue, Action<string> action);
        void OpenSourceFileForIssue(int issue, Action<string> action);
        void GetCodeQueryTimeout(Action<int> action);
        void SaveCodeQueryTimeout(int codeQueryTimeout);
        void GetAllQualityGatesDesc(Action<Dictionary<string, string>> action);
        void GetSonarQubeRules(SonarQubeConfig sonarQubeConfig, Action<string, string> action);
        void GetFullNodeDependencies(int codeEntity, Action<NodeDependenciesResult> action);
        void GetAllDependenciesPaths(int startNode, int endNode, Action<List<int>> action);
        void GetShortestPath(int startNode, int endNode, Action<List<int>> action);
        void GetImpliedChildrenDependencies(List<int> entries, Action<List<int>> action);
        void GetGraphStateDataWithFullNames(List<int> nodes, List<int> addednodes, List<int> appendednodes, Action<List<string>, List<string>, List<string>> action);
        void GetGraphStateData(List<string> nodes, List<string> addednodes, List<string> appendednodes, Action<List<int>, List<int>, List<int>> action);
        void GetPromptMessage(int nodeId, AiPromptConfig promptConfig, PromptContextConfig promptContext, AITag tag, string extraContext, int line, Action<string> action);
        void UpdateGraphFromNodes(int idGraph, List<int> currentNode, GraphDep graphDep, HashSet<int> addedNodes, List<int> appendedNodes, bool isMetricsVisible, bool isThirdPartyVisible, bool isNewState, int elementCenter, int maxNodes, Action<GraphData> action);
        void UpdateGraphInsideElement(int idGraph, int currentNode, HashSet<int> addedNodes, bool isMetricsVisible, bool isThirdPartyVisible, bool isNewState, int elementCenter, int maxNodes, Action<GraphData> action);
        void GetFullCodeElementName(int id, Action<string> action);
        void InitTreemap(int id, int nodeId, int width, int height, CityData cityData);
        void ResetMetricViewWithMe(int id, int nodeId, int width, int height, CityData cityData);
        void DoUpdateTreemapLevel(int id, DetailLevel detailLevel, int width, int height, CityData cityData);
        void ModifyCity(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata = null, Action<string> action = null);
        void DoUpdateTreemapSize(int id, MetricApplied metric, int width, int height, CityData cityData, List<int> selectedNodes);
        void StopTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata);
        void PauseTour(int id);
        void GotoStepTour(int id, int step, int width, int height, CityData cityData, CityCommandsData cityCommandsdata);
        void StartTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata, ZenithMetric metric, ZenithScope scope);
        void GetSourceFileForImportedIssue(int importedIssue, Action<SourceFileInfo> action);
        void GetSourceFileForIssue(int issue, Action<SourceFileInfo> action);
        void GetSourceFileForNode(int nodeId, Action<SourceFileInfo> action);
    }
}
