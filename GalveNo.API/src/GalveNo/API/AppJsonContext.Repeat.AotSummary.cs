using BrinoVel.Model;
using BrinoVel.Model.Responses;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using GalveNo.API.AI.Model;
using GalveNo.API.Analysis;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.API.Graph;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.Resources;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;

#nullable disable
namespace GalveNo.API
{
    /// <summary>
    /// Source-generated JSON context for AOT/trimmed compatibility.
    /// Contains serialization metadata for the DTOs exchanged by the API.
    /// </summary>
    [JsonSourceGenerationOptions(WriteIndented = false)]
    // Core DTOs
    [JsonSerializable(typeof(SourceFileInfo))]
    [JsonSerializable(typeof(SourceFileDTO))]
    [JsonSerializable(typeof(SaveProjectParams))]
    // Request DTOs
    [JsonSerializable(typeof(ExecuteQueryRequest))]
    [JsonSerializable(typeof(GetPromptMessageRequest))]
    [JsonSerializable(typeof(NodeDependenciesWrapper))]
    [JsonSerializable(typeof(MessageRequest))]
    [JsonSerializable(typeof(GraphRequestData))]
    [JsonSerializable(typeof(UpdateGraphFromNodesRequest))]
    [JsonSerializable(typeof(UpdateGraphInsideElementRequest))]
    [JsonSerializable(typeof(RequestNotification))]
    [JsonSerializable(typeof(StartTourRequest))]
    [JsonSerializable(typeof(StopTourRequest))]
    [JsonSerializable(typeof(GotoStepTourRequest))]
    [JsonSerializable(typeof(InitTreemapRequest))]
    [JsonSerializable(typeof(DoUpdateTreemapLevelRequest))]
    [JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
    [JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
    [JsonSerializable(typeof(ResetMetricViewRequest))]
    [JsonSerializable(typeof(ModifyCityRequest))]
    [JsonSerializable(typeof(AnalyzeProjectRequest))]
    [JsonSerializable(typeof(AnalyzeConsoleRequest))]
    // Response DTOs
    [JsonSerializable(typeof(SessionData))]
    [JsonSerializable(typeof(ResourcesData))]
    [JsonSerializable(typeof(DashboardData))]
    [JsonSerializable(typeof(CodeTreeData))]
    [JsonSerializable(typeof(GraphData))]
    [JsonSerializable(typeof(MatrixWeightMode))]
    [JsonSerializable(typeof(MatrixBindingMode))]
    [JsonSerializable(typeof(MatrixHeaderItem))]
    [JsonSerializable(typeof(MatrixData))]
    [JsonSerializable(typeof(MatrixDataWireDto))]
    [JsonSerializable(typeof(CellData[][]))]
    [JsonSerializable(typeof(CellData[]))]
    [JsonSerializable(typeof(CellData))]
    [JsonSerializable(typeof(ExtendedCellData[][]))]
    [JsonSerializable(typeof(ExtendedCellData[]))]
    [JsonSerializable(typeof(ExtendedCellData))]
    [JsonSerializable(typeof(CCQueryResult))]
    [JsonSerializable(typeof(CCQueryRowResult))]
    [JsonSerializable(typeof(CCQueryData))]
    [JsonSerializable(typeof(QueryResultStatus))]
    [JsonSerializable(typeof(CCMetricData))]
    [JsonSerializable(typeof(NodeDependenciesResult))]
    [JsonSerializable(typeof(InsightsData))]
    [JsonSerializable(typeof(CodeInsightData))]
    [JsonSerializable(typeof(CityData))]
    [JsonSerializable(typeof(CityCommandsData))]
    [JsonSerializable(typeof(AIResponse))]
    // Model DTOs
    [JsonSerializable(typeof(NodeBaseProxy))]
    [JsonSerializable(typeof(ExtendedNodeBase))]
    [JsonSerializable(typeof(SonarQubeConfig))]
    [JsonSerializable(typeof(Graph.BasicGraphNode))]
    [JsonSerializable(typeof(AiPromptConfig))]
    [JsonSerializable(typeof(AITag))]
    [JsonSerializable(typeof(PromptContextConfig))]
    [JsonSerializable(typeof(AnalysisData))]
    // Chat DTOs
    [JsonSerializable(typeof(AIMessage))]
    [JsonSerializable(typeof(BrinoVelChat))]
    // SSE DTOs
    [JsonSerializable(typeof(AnalysisProgressDto))]
    [JsonSerializable(typeof(AnalysisLogDto))]
    [JsonSerializable(typeof(AnalysisReadyDto))]
    // Generic collections
    [JsonSerializable(typeof(List<GalveNo.CodeModel.TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]
    [JsonSerializable(typeof(List<int>))]
    [JsonSerializable(typeof(HashSet<int>))]
    [JsonSerializable(typeof(GalveNo.CodeModel.TrendMetricsData))]
    [JsonSerializable(typeof(MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]
    [JsonSerializable(typeof(Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]
    [JsonSerializable(typeof(List<BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]
    [JsonSerializable(typeof(List<GalveNo.CodeModel.CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
    [JsonSerializable(typeof(List<GalveNo.API.Analysis.CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]
    [JsonSerializable(typeof(Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]
    [JsonSerializable(typeof(SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
    [JsonSerializable(typeof(AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
    [JsonSerializable(typeof(IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]
    [JsonSerializable(typeof(List<BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
    [JsonSerializable(typeof(Dictionary<string, List<NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
    [JsonSerializable(typeof(BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]
    [JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]
    public partial class AppJsonContext : JsonSerializerContext
    {
    }
}
