/*
 * Registers the payload types exchanged by the API with the System.Text.Json source generator, so
 * it builds their serialization metadata at compile time instead of discovering it through
 * reflection at run time. The attributes cover dashboards, graphs, matrices, treemaps, queries,
 * analysis progress, AI chat and tour requests, plus the generic lists, dictionaries and arrays
 * passed around whole. The generator fills in the empty partial AppJsonContext with one
 * JsonTypeInfo property per registered type. Callers pass that context, or one of its properties,
 * to JsonSerializer. Types reached through the properties of registered types also get metadata,
 * but a top-level type that is neither listed here nor reachable that way has none in this
 * context.
 */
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
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.Resources;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;

namespace GalveNo.API;

// WriteIndented = false makes every payload serialized through this context compact, with no added
// whitespace or newlines. TypeInfoPropertyName replaces the name the generator would derive for a
// type, which matters for generic and array types. For example, List<TrendMetricsData> becomes
// AppJsonContext.Default.ListTrendMetricsData. Dictionary<int, string> is exposed as NodePathsMap,
// and Dictionary<string, string> as QualityGatesDescMap. Renaming one of these changes the
// generated property, so every caller that uses the old name must be updated. Giving two
// registrations the same name makes their generated properties collide.
[JsonSourceGenerationOptions(WriteIndented = false)]
// Collection types
[JsonSerializable(typeof(List<int>))]
[JsonSerializable(typeof(HashSet<int>))]

// Core shared types
[JsonSerializable(typeof(DashboardData))]
[JsonSerializable(typeof(MessageRequest))]
[JsonSerializable(typeof(RequestNotification))]
[JsonSerializable(typeof(BasicGraphNode))]

// Request-only record types (all XXXRequest for deserialization)
[JsonSerializable(typeof(InitTreemapRequest))]
[JsonSerializable(typeof(ResetMetricViewRequest))]
[JsonSerializable(typeof(DoUpdateTreemapLevelRequest))]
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
[JsonSerializable(typeof(CityCommandsData))]
[JsonSerializable(typeof(CCMetricData))]
[JsonSerializable(typeof(NodeDependenciesResult))]
[JsonSerializable(typeof(InsightsData))]
[JsonSerializable(typeof(CodeTreeData))]
[JsonSerializable(typeof(CodeInsightData))]
[JsonSerializable(typeof(SourceFileDTO))]
[JsonSerializable(typeof(AnalysisLogDto))]
[JsonSerializable(typeof(AnalysisProgressDto))]
[JsonSerializable(typeof(AnalysisReadyDto))]
[JsonSerializable(typeof(AIMessage))]
[JsonSerializable(typeof(AIResponse))]
[JsonSerializable(typeof(BrinoVelChat))]
[JsonSerializable(typeof(ExtendedNodeBase))]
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

// Generic collection types
[JsonSerializable(typeof(List<TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]
[JsonSerializable(typeof(TrendMetricsData))]
[JsonSerializable(typeof(MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]
[JsonSerializable(typeof(Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]
[JsonSerializable(typeof(List<BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]
[JsonSerializable(typeof(List<CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
[JsonSerializable(typeof(List<CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]

[JsonSerializable(typeof(Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]
[JsonSerializable(typeof(SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
[JsonSerializable(typeof(AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
[JsonSerializable(typeof(IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]
[JsonSerializable(typeof(List<BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
[JsonSerializable(typeof(Dictionary<string, List<NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
[JsonSerializable(typeof(BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]

// Request-only record types (all XXXRequest for deserialization)
[JsonSerializable(typeof(AnalyzeProjectRequest))]
[JsonSerializable(typeof(AnalyzeConsoleRequest))]

// Array types
[JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]
[JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
[JsonSerializable(typeof(StopTourRequest))]
[JsonSerializable(typeof(GotoStepTourRequest))]
[JsonSerializable(typeof(StartTourRequest))]
[JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
public partial class AppJsonContext : JsonSerializerContext
{
}
