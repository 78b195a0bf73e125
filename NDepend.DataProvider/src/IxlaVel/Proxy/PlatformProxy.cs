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
using NDepend.Data.Providers;
using NDepend.Platform.HigherLevel;

using GalveNo.API;

namespace IxlaVel.Proxy
{
    /// <summary>
    /// The platform proxy of the desktop GUI and of the console: it runs in their process and
    /// hands each call to the data provider (XDataProvider), as the server does with each command
    /// of a browser client. The server sets IsBrowser, so the provider knows its screens are remote.
    /// </summary>
    public class PlatformProxy : IPlatformProxy
    {
        public static bool IsBrowser;

        readonly Programminglanguage m_Programminglanguage;

        public PlatformProxy(Programminglanguage programminglanguage)
        {
            m_Programminglanguage = programminglanguage;
        }

        public string Language
        {
            get { return m_Programminglanguage.ToString(); }
        }

        /// <summary>
        /// The action, run on the GUI's thread when the call came from it: queries answer from the
        /// engine's threads (the browser proxy likewise answers on the GUI's thread).
        /// </summary>
        static Action<T> OnCallerThread<T>(Action<T> action)
        {
            // Asked on the UI thread (also from a headless test, whose synchronization context is its own).
            if (action == null || Avalonia.Application.Current == null || !Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
                return action;
            return result => Avalonia.Threading.Dispatcher.UIThread.Post(() => action(result));
        }

        public void Init(IProxyNotifications proxyNotifications, Action<LicenseData, string, Programminglanguage> action)
        {
            XDataProvider.GetInstance().Init(proxyNotifications, action);
        }

        public void LoadProject(string filePath)
        {
            XDataProvider.GetInstance().LoadProject(filePath);
        }

        public void ExecuteQuery(string query, string scope, int page, int sorted, int pagesize, bool ascending, GroupingMode groupingMode, Action<CCQueryResult> action)
        {
            XDataProvider.GetInstance().ExecuteQuery(query, scope, page, sorted, pagesize, ascending, groupingMode, OnCallerThread(action));
        }

        public void GenerateCompletionItems(string text, int caret, Action<List<string>> action)
        {
            action?.Invoke(XDataProvider.GetInstance().GenerateCompletionItems(text, caret));
        }

        public void SaveProject(string path, string content)
        {
            XDataProvider.GetInstance().SaveProject(path, content);
        }

        public void UpdateMatrix()
        {
            XDataProvider.GetInstance().UpdateMatrix();
        }

        public void OpenHorizontalNode(int index)
        {
            XDataProvider.GetInstance().OpenHorizontalNode(index);
        }

        public void Triangularize()
        {
            XDataProvider.GetInstance().Triangularize();
        }

        public void RemoveEmptyRows()
        {
            XDataProvider.GetInstance().RemoveEmptyRows();
        }

        public void RemoveEmptyColumns()
        {
            XDataProvider.GetInstance().RemoveEmptyColumns();
        }

        public void RemoveEmptyRowsColumns()
        {
            XDataProvider.GetInstance().RemoveEmptyRowsColumns();
        }

        public void RemoveThirdPartyRows()
        {
            XDataProvider.GetInstance().RemoveThirdPartyRows();
        }

        public void RemoveApplicationRows()
        {
            XDataProvider.GetInstance().RemoveApplicationRows();
        }

        public void SwapHeaders()
        {
            XDataProvider.GetInstance().SwapHeaders();
        }

        public void CopyMatrixVerticalToHorizontal()
        {
            XDataProvider.GetInstance().CopyMatrixVerticalToHorizontal();
        }

        public void CopyMatrixHorizontalToVertical()
        {
            XDataProvider.GetInstance().CopyMatrixHorizontalToVertical();
        }

        public void OnMatrixUndo()
        {
            XDataProvider.GetInstance().OnMatrixUndo();
        }

        public void OnMatrixRedo()
        {
            XDataProvider.GetInstance().OnMatrixRedo();
        }

        public void OnCellWeightChanged(string newWeight)
        {
            XDataProvider.GetInstance().OnCellWeightChanged(newWeight);
        }

        public void ViewProjectsOnMatrix()
        {
            XDataProvider.GetInstance().ViewProjectsOnMatrix();
        }

        public void ViewApplicationProjectsOnMatrix()
        {
            XDataProvider.GetInstance().ViewApplicationProjectsOnMatrix();
        }

        public void ViewNamespacesOnMatrix()
        {
            XDataProvider.GetInstance().ViewNamespacesOnMatrix();
        }

        public void ViewApplicationNamespacesOnMatrix()
        {
            XDataProvider.GetInstance().ViewApplicationNamespacesOnMatrix();
        }

        public void SetBindingNone()
        {
            XDataProvider.GetInstance().SetBindingNone();
        }

        public void SetBinding()
        {
            XDataProvider.GetInstance().SetBinding();
        }

        public void CloseHorizontalNode(int index)
        {
            XDataProvider.GetInstance().CloseHorizontalNode(index);
        }

        public void OpenVerticalNode(int index)
        {
            XDataProvider.GetInstance().OpenVerticalNode(index);
        }

        public void CloseVerticalNode(int index)
        {
            XDataProvider.GetInstance().CloseVerticalNode(index);
        }

        public void OpenMatrixCell(int nodeA, int nodeB)
        {
            XDataProvider.GetInstance().OpenMatrixCell(nodeA, nodeB);
        }

        public void GetMetrics(int nodeBase, Action<CCMetricData> action)
        {
            XDataProvider.GetInstance().GetMetrics(nodeBase, action);
        }

        public void GetNodesPaths(List<int> nodes, Action<Dictionary<int, string>> action)
        {
            XDataProvider.GetInstance().GetNodesPaths(nodes, action);
        }

        public void CreateProject(string projectName, string projectPath, string lang, string standard, bool isPhysical, bool isCERT, bool isCWE, bool isMisra, bool isAutoSar, bool isToOverride, Action<string> action)
        {
            XDataProvider.GetInstance().CreateProject(projectName, projectPath, lang, standard, isPhysical, isCERT, isCWE, isMisra, isAutoSar, isToOverride, action);
        }

        public void GetSolutionConfigurations(string filepath, Action<List<string>, List<string>, string> action)
        {
            XDataProvider.GetInstance().GetSolutionConfigurations(filepath, action);
        }

        public void CheckIfValidCMake(string filepath, Action<bool> action)
        {
            XDataProvider.GetInstance().CheckIfValidCMake(filepath, action);
        }

        public void GetCodeTreeInitialData(Action<CodeTreeData> action)
        {
            XDataProvider.GetInstance().GetCodeTreeInitialData(action);
        }

        public void GetNamespaceChildren(int nodeId, Action<CodeTreeData> action)
        {
            XDataProvider.GetInstance().GetNamespaceChildren(nodeId, action);
        }

        public void GetCodeInsightData(int nodeId, Action<CodeInsightData> action)
        {
            XDataProvider.GetInstance().GetCodeInsightData(nodeId, action);
        }

        public void GetParentNamespace(int nodeId, Action<NodeBaseProxy> action)
        {
            XDataProvider.GetInstance().GetParentNamespace(nodeId, action);
        }

        public void GetNodeDependencies(int codeEntity, Action<List<NodeBaseProxy>, List<NodeBaseProxy>, Dictionary<int, NodeBaseProxy>> action)
        {
            XDataProvider.GetInstance().GetNodeDependencies(codeEntity, action);
        }

        public void CreateTreemap(Action<int> action)
        {
            XDataProvider.GetInstance().CreateTreemap(action);
        }

        public void GetSourceFileData(int nodeId, Action<SourceFileDTO> action)
        {
            XDataProvider.GetInstance().GetSourceFileData(nodeId, action);
        }

        public void CalculateConnectedComponents(int nodeId, Action<Dictionary<string, List<NodeBaseProxy>>> action)
        {
            XDataProvider.GetInstance().CalculateConnectedComponents(nodeId, action);
        }

        public void LoadChats(Action<List<BrinoVelChat>> action)
        {
            XDataProvider.GetInstance().LoadChats(action);
        }

        public void TreatQuery(int chatId, string gptquery, Action<AIResponse> action)
        {
            XDataProvider.GetInstance().TreatQuery(chatId, gptquery, action);
        }

        public void AddNewChat(string name, Action<BrinoVelChat> action)
        {
            XDataProvider.GetInstance().AddNewChat(name, action);
        }

        public void InitNamedPipe(string pipe)
        {
            XDataProvider.GetInstance().InitNamedPipe(pipe);
        }

        public void AnalyzeProject(string projectPath, SonarQubeConfig sonarConfig, string outputFolder, bool isFullAnalysis)
        {
            XDataProvider.GetInstance().AnalyzeProject(projectPath, sonarConfig, outputFolder, isFullAnalysis);
        }

        public void AnalyzeProjectFromConsole(string[] args, Action<int> action)
        {
            XDataProvider.GetInstance().AnalyzeProjectFromConsole(args, action);
        }

        public void AbortAnalysis()
        {
            XDataProvider.GetInstance().AbortAnalysis();
        }

        public void GetMostRecentProjects(bool includeMetrics, Action<List<ProjectDescriptor>> action)
        {
            // The one provider keeps the recent projects of both languages: each proxy gives its own.
            XDataProvider.GetInstance().GetMostRecentProjects(includeMetrics, projects => action(projects.Where(p => p.FilePath.EndsWith(".jdproj") == (m_Programminglanguage == Programminglanguage.Java)).ToList()));
        }

        public void GetAllAnalysis(string path, Action<List<string>, string> action)
        {
            XDataProvider.GetInstance().GetAllAnalysis(path, action);
        }

        public void CompareAnalyses(string firstproject, string firstanalysis, string secondproject, string secondanalysis)
        {
            XDataProvider.GetInstance().CompareAnalyses(firstproject, firstanalysis, secondproject, secondanalysis);
        }

        public void GetItemsToCompareWith(Action<List<BaselineInfo>> action)
        {
            XDataProvider.GetInstance().GetItemsToCompareWith(action);
        }

        public void ExportNodesOnMatrix(List<int> nodes)
        {
            XDataProvider.GetInstance().ExportNodesOnMatrix(nodes);
        }

        public void HighlightOnTreemap(int id, DetailLevel detailLevel, int width, int height, List<int> selectedNodes)
        {
            XDataProvider.GetInstance().HighlightOnTreemap(id, detailLevel, width, height, selectedNodes);
        }

        public void GetMovedPointIntreemap(int id, int x, int y, Action<CCMetricData> action)
        {
            XDataProvider.GetInstance().GetMovedPointIntreemap(id, x, y, action);
        }

        public void GetExtendedNodeBase(int nodeId, Action<ExtendedNodeBase> action)
        {
            XDataProvider.GetInstance().GetExtendedNodeBase(nodeId, action);
        }

        public void GetCodeElementId(string fullname, Action<NodeBaseProxy> action)
        {
            XDataProvider.GetInstance().GetCodeElementId(fullname, action);
        }

        public void GetMetricsData(Action<List<TrendMetricsData>, TrendMetricsData, TrendMetricsData> action)
        {
            XDataProvider.GetInstance().GetMetricsData(action);
        }

        public void ExecuteChatAction(AIMessage message, Action<AIResponse> action)
        {
            XDataProvider.GetInstance().ExecuteChatAction(message, action);
        }

        public void AddChatMessage(int chatId, int nodeId, ActionKind actionKind)
        {
            XDataProvider.GetInstance().AddChatMessage(chatId, nodeId, actionKind);
        }

        public void LoadChat(int chatId, Action<BrinoVelChat> action)
        {
            XDataProvider.GetInstance().LoadChat(chatId, action);
        }

        public void GetAllProjectAnalysis(Action<List<CCAnalysis>> action)
        {
            action?.Invoke(XDataProvider.GetInstance().GetAllProjectAnalysis());
        }

        public void LoadSpecificAnalysis(string analysisPath)
        {
            XDataProvider.GetInstance().LoadSpecificAnalysis(analysisPath);
        }

        public void GetLogs(Action<List<CLogEntry>> action)
        {
            XDataProvider.GetInstance().GetLogs(action);
        }

        public void TryManualActivation(string manualResponse, Action<LicenseData> action)
        {
            XDataProvider.GetInstance().TryManualActivation(manualResponse, action);
        }

        public void GetIssueData(int issueId, Action<NodeBaseProxy, int, string> action)
        {
            XDataProvider.GetInstance().GetIssueData(issueId, action);
        }

        public string GetReportPath()
        {
            return XDataProvider.GetInstance().GetReportPath();
        }

        public void ScopeChanged(string name, HashSet<int> elements)
        {
            XDataProvider.GetInstance().ScopeChanged(name, elements);
        }

        public void GetQualityInsights(string scope, Action<InsightsData> action)
        {
            XDataProvider.GetInstance().GetQualityInsights(scope, action);
        }

        public void GetEditors(Action<bool, string, string, string, string> action)
        {
            XDataProvider.GetInstance().GetEditors(action);
        }

        public void SaveEditorTool(bool VSPrefered, string path, string args, Action<string> action)
        {
            XDataProvider.GetInstance().SaveEditorTool(VSPrefered, path, args, action);
        }

        public void SaveDiffTool(string path, string args, Action<string> action)
        {
            XDataProvider.GetInstance().SaveDiffTool(path, args, action);
        }

        public void ReviewSourceFileForNode(int node)
        {
            XDataProvider.GetInstance().ReviewSourceFileForNode(node);
        }

        public void ActivateLicenseKey(string licenseKey, Action<string, LicenseData> action)
        {
            XDataProvider.GetInstance().ActivateLicenseKey(licenseKey, action);
        }

        public void DoUpdateTreemapShowColor(int id, bool showColor, int width, int height, List<int> selectedNodes)
        {
            XDataProvider.GetInstance().DoUpdateTreemapShowColor(id, showColor, width, height, selectedNodes);
        }

        public void DoUpdateTreemapColor(int id, CityData cityData, MetricApplied metric, int width, int height, List<int> selectedNodes)
        {
            XDataProvider.GetInstance().DoUpdateTreemapColor(id, cityData, metric, width, height, selectedNodes);
        }

        public void SetCurrentLanguage(string language)
        {
            XDataProvider.GetInstance().SetCurrentLanguage(language);
        }

        public void ExportQuery(string query, ExportToWhat exportToWhat, string scope, GroupingMode groupingMode, Action<CCQueryResult> action = null)
        {
            XDataProvider.GetInstance().ExportQuery(query, exportToWhat, scope, groupingMode, OnCallerThread(action));
        }

        public void OpenSourceFileForNode(int node, Action<string> action)
        {
            XDataProvider.GetInstance().OpenSourceFileForNode(node, action);
        }

        public void OpenSourceFileForImportedIssue(int importedIssue, Action<string> action)
        {
            XDataProvider.GetInstance().OpenSourceFileForImportedIssue(importedIssue, action);
        }

        public void OpenSourceFileForIssue(int issue, Action<string> action)
        {
            XDataProvider.GetInstance().OpenSourceFileForIssue(issue, action);
        }

        public void GetCodeQueryTimeout(Action<int> action)
        {
            XDataProvider.GetInstance().GetCodeQueryTimeout(action);
        }

        public void SaveCodeQueryTimeout(int codeQueryTimeout)
        {
            XDataProvider.GetInstance().SaveCodeQueryTimeout(codeQueryTimeout);
        }

        public void GetAllQualityGatesDesc(Action<Dictionary<string, string>> action)
        {
            XDataProvider.GetInstance().GetAllQualityGatesDesc(action);
        }

        public void GetSonarQubeRules(SonarQubeConfig sonarQubeConfig, Action<string, string> action)
        {
            XDataProvider.GetInstance().GetSonarQubeRules(sonarQubeConfig, action);
        }

        public void GetFullNodeDependencies(int codeEntity, Action<NodeDependenciesResult> action)
        {
            XDataProvider.GetInstance().GetFullNodeDependencies(codeEntity, action);
        }

        public void GetAllDependenciesPaths(int startNode, int endNode, Action<List<int>> action)
        {
            XDataProvider.GetInstance().GetAllDependenciesPaths(startNode, endNode, action);
        }

        public void GetShortestPath(int startNode, int endNode, Action<List<int>> action)
        {
            XDataProvider.GetInstance().GetShortestPath(startNode, endNode, action);
        }

        public void GetImpliedChildrenDependencies(List<int> entries, Action<List<int>> action)
        {
            XDataProvider.GetInstance().GetImpliedChildrenDependencies(entries, action);
        }

        public void GetGraphStateDataWithFullNames(List<int> nodes, List<int> addednodes, List<int> appendednodes, Action<List<string>, List<string>, List<string>> action)
        {
            XDataProvider.GetInstance().GetGraphStateDataWithFullNames(nodes, addednodes, appendednodes, action);
        }

        public void GetGraphStateData(List<string> nodes, List<string> addednodes, List<string> appendednodes, Action<List<int>, List<int>, List<int>> action)
        {
            XDataProvider.GetInstance().GetGraphStateData(nodes, addednodes, appendednodes, action);
        }

        public void GetPromptMessage(int nodeId, AiPromptConfig promptConfig, PromptContextConfig promptContext, AITag tag, string extraContext, int line, Action<string> action)
        {
            XDataProvider.GetInstance().GetPromptMessage(nodeId, promptConfig, promptContext, tag, extraContext, line, action);
        }

        public void UpdateGraphFromNodes(int idGraph, List<int> currentNode, GraphDep graphDep, HashSet<int> addedNodes, List<int> appendedNodes, bool isMetricsVisible, bool isThirdPartyVisible, bool isNewState, int elementCenter, int maxNodes, Action<GraphData> action)
        {
            XDataProvider.GetInstance().UpdateGraphFromNodes(idGraph, currentNode, graphDep, addedNodes, appendedNodes, isMetricsVisible, isThirdPartyVisible, isNewState, elementCenter, maxNodes, action);
        }

        public void UpdateGraphInsideElement(int idGraph, int currentNode, HashSet<int> addedNodes, bool isMetricsVisible, bool isThirdPartyVisible, bool isNewState, int elementCenter, int maxNodes, Action<GraphData> action)
        {
            XDataProvider.GetInstance().UpdateGraphInsideElement(idGraph, currentNode, default(GraphDep), addedNodes, isMetricsVisible, isThirdPartyVisible, isNewState, elementCenter, maxNodes, action);
        }

        public void GetFullCodeElementName(int id, Action<string> action)
        {
            XDataProvider.GetInstance().GetFullCodeElementName(id, action);
        }

        public void InitTreemap(int id, int nodeId, int width, int height, CityData cityData)
        {
            XDataProvider.GetInstance().InitTreemap(id, nodeId, width, height, cityData);
        }

        public void ResetMetricViewWithMe(int id, int nodeId, int width, int height, CityData cityData)
        {
            XDataProvider.GetInstance().ResetMetricViewWithMe(id, nodeId, width, height, cityData);
        }

        public void DoUpdateTreemapLevel(int id, DetailLevel detailLevel, int width, int height, CityData cityData)
        {
            XDataProvider.GetInstance().DoUpdateTreemapLevel(id, detailLevel, width, height, cityData);
        }

        public void ModifyCity(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata = null, Action<string> action = null)
        {
            XDataProvider.GetInstance().ModifyCity(id, width, height, cityData, cityCommandsdata, action);
        }

        public void DoUpdateTreemapSize(int id, MetricApplied metric, int width, int height, CityData cityData, List<int> selectedNodes)
        {
            XDataProvider.GetInstance().DoUpdateTreemapSize(id, metric, width, height, cityData, selectedNodes);
        }

        public void StopTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata)
        {
            XDataProvider.GetInstance().StopTour(id, width, height, cityData, cityCommandsdata);
        }

        public void PauseTour(int id)
        {
            XDataProvider.GetInstance().PauseTour(id);
        }

        public void GotoStepTour(int id, int step, int width, int height, CityData cityData, CityCommandsData cityCommandsdata)
        {
            XDataProvider.GetInstance().GotoStepTour(id, step, width, height, cityData, cityCommandsdata);
        }

        public void StartTour(int id, int width, int height, CityData cityData, CityCommandsData cityCommandsdata, ZenithMetric metric, ZenithScope scope)
        {
            XDataProvider.GetInstance().StartTour(id, width, height, cityData, cityCommandsdata, metric, scope);
        }

        public void GetSourceFileForImportedIssue(int importedIssue, Action<SourceFileInfo> action)
        {
            XDataProvider.GetInstance().GetSourceFileForImportedIssue(importedIssue, action);
        }

        public void GetSourceFileForIssue(int issue, Action<SourceFileInfo> action)
        {
            XDataProvider.GetInstance().GetSourceFileForIssue(issue, action);
        }

        public void GetSourceFileForNode(int nodeId, Action<SourceFileInfo> action)
        {
            XDataProvider.GetInstance().GetSourceFileForNode(nodeId, action);
        }
    }
}
