/*
 * Declares the System.Text.Json source-generation context that holds serialization metadata for
 * the API's request, response and data-transfer types. At build time the source generator reads
 * the JsonSerializable attributes below and fills in the rest of the partial AppJsonContext class.
 * It adds one JsonTypeInfo property per listed type, plus a static Default instance. Callers hand
 * those properties, such as AppJsonContext.Default.NodePathsMap, to JsonSerializer, so
 * serialization runs on generated code instead of runtime reflection. The using directives are
 * there only so the attribute list can name types from the API's namespaces.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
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

namespace GalveNo.API;

// WriteIndented = false makes every payload written through this context compact, with no line
// breaks or indentation. Each listed root type gets generated metadata, and the types of its
// public properties are generated along with it. A root type that is missing here and not
// reachable from a listed one has no JsonTypeInfo in this context, so it cannot be serialized
// through it. TypeInfoPropertyName overrides the generated property name, which matters most for
// generic and array types: Dictionary<int, string> is exposed as NodePathsMap and string[] as
// StringArray, and renaming one breaks any caller that uses the old property name.
[JsonSourceGenerationOptions(WriteIndented = false)]
[JsonSerializable(typeof(List<int>))]
[JsonSerializable(typeof(HashSet<int>))]
[JsonSerializable(typeof(DashboardData))]
[JsonSerializable(typeof(ExecuteQueryRequest))]
[JsonSerializable(typeof(MessageRequest))]
[JsonSerializable(typeof(RequestNotification))]
[JsonSerializable(typeof(BasicGraphNode))]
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
[JsonSerializable(typeof(BrinoVel.Model.AIMessage))]
[JsonSerializable(typeof(BrinoVel.Model.Responses.AIResponse))]
[JsonSerializable(typeof(BrinoVel.Model.BrinoVelChat))]
[JsonSerializable(typeof(ExtendedNodeBase))]
[JsonSerializable(typeof(SonarQubeConfig))]
[JsonSerializable(typeof(AnalysisData))]
[JsonSerializable(typeof(GetPromptMessageRequest))]
[JsonSerializable(typeof(AiPromptConfig))]
[JsonSerializable(typeof(AITag))]
[JsonSerializable(typeof(PromptContextConfig))]
[JsonSerializable(typeof(NodeDependenciesWrapper))]
[JsonSerializable(typeof(UpdateGraphFromNodesRequest))]
[JsonSerializable(typeof(UpdateGraphInsideElementRequest))]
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
[JsonSerializable(typeof(List<BrinoVel.Model.BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
[JsonSerializable(typeof(Dictionary<string, List<NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
[JsonSerializable(typeof(BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]
[JsonSerializable(typeof(AnalyzeProjectRequest))]
[JsonSerializable(typeof(AnalyzeConsoleRequest))]
[JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]
[JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
[JsonSerializable(typeof(StopTourRequest))]
[JsonSerializable(typeof(GotoStepTourRequest))]
[JsonSerializable(typeof(StartTourRequest))]
[JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
public partial class AppJsonContext : JsonSerializerContext;
