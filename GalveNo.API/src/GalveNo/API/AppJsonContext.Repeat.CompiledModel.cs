using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using GalveNo.API.AI.Model;
using GalveNo.API.Analysis;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Issue;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.Resources;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using XDepend.Common.Computing;

namespace GalveNo.API;

/// <summary>
/// Compiled-model context for mixed JsonSerializer.Serialize / Deserialize usage.
/// </summary>
[JsonSourceGenerationOptions(WriteIndented = false)]
[JsonSerializable(typeof(List<int>))]
[JsonSerializable(typeof(HashSet<int>))]
[JsonSerializable(typeof(BrinoVel.Model.BrinoVelChat))]
[JsonSerializable(typeof(BrinoVel.Model.Responses.AIResponse))]
[JsonSerializable(typeof(BrinoVel.Model.AIMessage))]
[JsonSerializable(typeof(GalveNo.API.AI.Model.AITag))]
[JsonSerializable(typeof(GalveNo.API.AI.Model.AiPromptConfig))]
[JsonSerializable(typeof(GalveNo.API.AI.Model.PromptContextConfig))]
[JsonSerializable(typeof(GetPromptMessageRequest))]
[JsonSerializable(typeof(NodeDependenciesWrapper))]
[JsonSerializable(typeof(Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]
[JsonSerializable(typeof(List<BrinoVel.Model.BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
[JsonSerializable(typeof(Dictionary<string, List<NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
[JsonSerializable(typeof(DashboardData))]
[JsonSerializable(typeof(MessageRequest))]
[JsonSerializable(typeof(RequestNotification))]
[JsonSerializable(typeof(BasicGraphNode))]
[JsonSerializable(typeof(InitTreemapRequest))]
[JsonSerializable(typeof(ResetMetricViewRequest))]
[JsonSerializable(typeof(DoUpdateTreemapLevelRequest))]
[JsonSerializable(typeof(ModifyCityRequest))]
[JsonSerializable(typeof(TrendMetricsData))]
[JsonSerializable(typeof(List<TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]
[JsonSerializable(typeof(MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]
[JsonSerializable(typeof(List<BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]
[JsonSerializable(typeof(ResourcesData))]
[JsonSerializable(typeof(List<CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
[JsonSerializable(typeof(GraphData))]
[JsonSerializable(typeof(MatrixWeightMode))]
[JsonSerializable(typeof(MatrixBindingMode))]
[JsonSerializable(typeof(MatrixHeaderItem))]
[JsonSerializable(typeof(MatrixData))]
[JsonSerializable(typeof(MatrixDataWireDto))]
[JsonSerializable(typeof(CellData[][]))]
[JsonSerializable(typeof(CellData[]))]
[JsonSerializable(typeof(CellData))]
[JsonSerializable(typeof(Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]
[JsonSerializable(typeof(AnalysisData))]
[JsonSerializable(typeof(List<CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]
[JsonSerializable(typeof(SourceFileInfo))]
[JsonSerializable(typeof(SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
[JsonSerializable(typeof(SaveProjectParams))]
[JsonSerializable(typeof(AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
[JsonSerializable(typeof(IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]
[JsonSerializable(typeof(ExtendedCellData[][]))]
[JsonSerializable(typeof(ExtendedCellData[]))]
[JsonSerializable(typeof(ExtendedCellData))]
[JsonSerializable(typeof(GraphRequestData))]
[JsonSerializable(typeof(CCQueryResult))]
[JsonSerializable(typeof(CCQueryRowResult))]
[JsonSerializable(typeof(NodeBaseProxy))]
[JsonSerializable(typeof(SessionData))]
[JsonSerializable(typeof(CCQueryData))]
[JsonSerializable(typeof(QueryResultStatus))]
[JsonSerializable(typeof(CityData))]
[JsonSerializable(typeof(CityCommandsData))]
[JsonSerializable(typeof(CCMetricData))]
[JsonSerializable(typeof(NodeDependenciesResult))]
[JsonSerializable(typeof(BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]
[JsonSerializable(typeof(InsightsData))]
[JsonSerializable(typeof(CodeTreeData))]
[JsonSerializable(typeof(ExtendedNodeBase))]
[JsonSerializable(typeof(CodeInsightData))]
[JsonSerializable(typeof(SourceFileDTO))]
[JsonSerializable(typeof(AnalysisLogDto))]
[JsonSerializable(typeof(AnalysisProgressDto))]
[JsonSerializable(typeof(AnalysisReadyDto))]
[JsonSerializable(typeof(SonarQubeConfig))]
[JsonSerializable(typeof(ExecuteQueryRequest))]
[JsonSerializable(typeof(AnalyzeProjectRequest))]
[JsonSerializable(typeof(AnalyzeConsoleRequest))]
[JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]
[JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
[JsonSerializable(typeof(StopTourRequest))]
[JsonSerializable(typeof(GotoStepTourRequest))]
[JsonSerializable(typeof(StartTourRequest))]
[JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
[JsonSerializable(typeof(UpdateGraphFromNodesRequest))]
[JsonSerializable(typeof(UpdateGraphInsideElementRequest))]
public partial class AppJsonContext : JsonSerializerContext
{
}
