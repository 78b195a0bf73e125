/*
 * Gathers every type the API turns into or reads from JSON into one source-generated
 * System.Text.Json context, so that serialization metadata is produced at build time rather than
 * found by reflection at run time. The usings bring in the namespaces of the listed types, which
 * span dashboards, matrices, treemaps, graphs, queries, analysis, code insight and AI chat.
 * Callers reach each type's metadata through the generated static Default instance, for example
 * AppJsonContext.Default.DashboardData. A type that is not listed here has no generated metadata,
 * so any new request or response type must be added as its own attribute.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;
using GalveNo.API.Dashboard;
using GalveNo.API.Matrix;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.API.Providers;
using GalveNo.API.Treemap;
using GalveNo.API.CodeInsight;
using GalveNo.API.Resources;
using GalveNo.API.Graph;
using GalveNo.API.Analysis;
using XDepend;
using GalveNo.CodeModel;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using GalveNo.API.AI.Model;

namespace GalveNo.API;

// WriteIndented = false makes the generated serializers emit compact JSON with no line breaks or
// indentation. Each JsonSerializable attribute below causes the source generator to emit a
// JsonTypeInfo property on this partial class. TypeInfoPropertyName overrides that property's
// name, so List<BaselineInfo> is reached as Default.ListBaselineInfo and BaselineInfo[] as
// Default.ArrayBaselineInfo. Jagged arrays, single arrays and element types such as CellData[][],
// CellData[] and CellData are listed separately so that each shape gets its own top-level property
// and can be passed directly to JsonSerializer.
[JsonSourceGenerationOptions(WriteIndented = false)]
[JsonSerializable(typeof(List<int>))]
[JsonSerializable(typeof(HashSet<int>))]

[JsonSerializable(typeof(DashboardData))]

[JsonSerializable(typeof(MessageRequest))]
[JsonSerializable(typeof(RequestNotification))]
[JsonSerializable(typeof(BasicGraphNode))]

[JsonSerializable(typeof(InitTreemapRequest))]
[JsonSerializable(typeof(ResetMetricViewRequest))]
[JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
[JsonSerializable(typeof(DoUpdateTreemapLevelRequest))]
[JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
[JsonSerializable(typeof(ModifyCityRequest))]
[JsonSerializable(typeof(ResourcesData))]
[JsonSerializable(typeof(GraphData))]
[JsonSerializable(typeof(MatrixWeightMode))]
[JsonSerializable(typeof(MatrixBindingMode))]
[JsonSerializable(typeof(MatrixHeaderItem))]
[JsonSerializable(typeof(MatrixData))]
[JsonSerializable(typeof(MatrixDataWireDto))]
[JsonSerializable(typeof(CellData[][]))]
[JsonSerializable(typeof(CellData[]))]
[JsonSerializable(typeof(CellData))]
[JsonSerializable(typeof(SourceFileInfo))]

[JsonSerializable(typeof(SaveProjectParams))]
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
[JsonSerializable(typeof(InsightsData))]
[JsonSerializable(typeof(List<TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]
[JsonSerializable(typeof(TrendMetricsData))]
[JsonSerializable(typeof(CityCommandsData))]
[JsonSerializable(typeof(CCMetricData))]
[JsonSerializable(typeof(NodeDependenciesResult))]
[JsonSerializable(typeof(MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]
[JsonSerializable(typeof(Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]
[JsonSerializable(typeof(List<BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]

[JsonSerializable(typeof(CodeTreeData))]
[JsonSerializable(typeof(List<CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
[JsonSerializable(typeof(List<CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]
[JsonSerializable(typeof(Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]

[JsonSerializable(typeof(CodeInsightData))]
[JsonSerializable(typeof(SourceFileDTO))]
[JsonSerializable(typeof(SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
[JsonSerializable(typeof(AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
[JsonSerializable(typeof(AnalysisLogDto))]
[JsonSerializable(typeof(AnalysisProgressDto))]
[JsonSerializable(typeof(AnalysisReadyDto))]
[JsonSerializable(typeof(AIMessage))]
[JsonSerializable(typeof(AIResponse))]
[JsonSerializable(typeof(BrinoVelChat))]
[JsonSerializable(typeof(List<BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
[JsonSerializable(typeof(ExtendedNodeBase))]
[JsonSerializable(typeof(IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]
[JsonSerializable(typeof(SonarQubeConfig))]
[JsonSerializable(typeof(ExecuteQueryRequest))]
[JsonSerializable(typeof(AnalysisData))]
[JsonSerializable(typeof(GetPromptMessageRequest))]
[JsonSerializable(typeof(AiPromptConfig))]
[JsonSerializable(typeof(AITag))]
[JsonSerializable(typeof(PromptContextConfig))]
[JsonSerializable(typeof(NodeDependenciesWrapper))]

[JsonSerializable(typeof(UpdateGraphFromNodesRequest))]
[JsonSerializable(typeof(UpdateGraphInsideElementRequest))]

[JsonSerializable(typeof(Dictionary<string, List<NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
[JsonSerializable(typeof(BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]



[JsonSerializable(typeof(StartTourRequest))]
[JsonSerializable(typeof(AnalyzeProjectRequest))]
[JsonSerializable(typeof(AnalyzeConsoleRequest))]
[JsonSerializable(typeof(StopTourRequest))]
[JsonSerializable(typeof(GotoStepTourRequest))]
[JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]
public partial class AppJsonContext : JsonSerializerContext
{
}
