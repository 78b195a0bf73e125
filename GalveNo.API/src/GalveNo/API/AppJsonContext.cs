/*
 * Declares a System.Text.Json source-generation context. At build time the generator reads the
 * JsonSerializable attributes below and writes serialization metadata for each listed type into
 * the other half of this partial class. Callers pass this context, or one of its generated
 * JsonTypeInfo properties, to JsonSerializer. The API's request, response and model objects are
 * then read and written from this precomputed metadata. The usings are here so the attribute type
 * arguments resolve, and the class holds no state beyond the generated metadata.
 */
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
using BrinoVel.Model;
using BrinoVel.Model.Responses;
namespace GalveNo.API;

// WriteIndented = false writes every payload compact, with no line breaks or indentation. Each
// JsonSerializable entry becomes a generated JsonTypeInfo property on the context, and types
// reached through a listed type's properties get metadata too. A root type missing from this list
// cannot be serialized through this context, so a new DTO that is sent or received on its own must
// be added here. TypeInfoPropertyName sets the generated property's name, so Dictionary<int,
// string> is reached as NodePathsMap and Dictionary<string, string> as QualityGatesDescMap, not by
// a name derived from the generic type.
[JsonSourceGenerationOptions(WriteIndented = false)]
[JsonSerializable(typeof(List<int>))]
[JsonSerializable(typeof(HashSet<int>))]
[JsonSerializable(typeof(DashboardData))]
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
[JsonSerializable(typeof(List<TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]
[JsonSerializable(typeof(TrendMetricsData))]
[JsonSerializable(typeof(MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]
[JsonSerializable(typeof(MatrixData))]
[JsonSerializable(typeof(Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]
[JsonSerializable(typeof(List<BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]
[JsonSerializable(typeof(MatrixDataWireDto))]
[JsonSerializable(typeof(List<CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
[JsonSerializable(typeof(List<CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]
[JsonSerializable(typeof(CellData[][]))]
[JsonSerializable(typeof(CellData[]))]
[JsonSerializable(typeof(CellData))]
[JsonSerializable(typeof(SourceFileInfo))]
[JsonSerializable(typeof(Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]
[JsonSerializable(typeof(SaveProjectParams))]
[JsonSerializable(typeof(SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
[JsonSerializable(typeof(AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
[JsonSerializable(typeof(IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]
[JsonSerializable(typeof(List<BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
[JsonSerializable(typeof(ExtendedCellData[][]))]
[JsonSerializable(typeof(ExtendedCellData[]))]
[JsonSerializable(typeof(ExtendedCellData))]
[JsonSerializable(typeof(GraphRequestData))]
[JsonSerializable(typeof(Dictionary<string, List<NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
[JsonSerializable(typeof(CCQueryResult))]
[JsonSerializable(typeof(CCQueryRowResult))]
[JsonSerializable(typeof(NodeBaseProxy))]
[JsonSerializable(typeof(SessionData))]
[JsonSerializable(typeof(CCQueryData))]
[JsonSerializable(typeof(QueryResultStatus))]
[JsonSerializable(typeof(CityData))]
[JsonSerializable(typeof(CityCommandsData))]
[JsonSerializable(typeof(CCMetricData))]
[JsonSerializable(typeof(AnalyzeProjectRequest))]
[JsonSerializable(typeof(BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]
[JsonSerializable(typeof(NodeDependenciesResult))]
[JsonSerializable(typeof(InsightsData))]
[JsonSerializable(typeof(CodeTreeData))]
[JsonSerializable(typeof(CodeInsightData))]
[JsonSerializable(typeof(AnalyzeConsoleRequest))]
[JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]
[JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
[JsonSerializable(typeof(StopTourRequest))]
[JsonSerializable(typeof(GotoStepTourRequest))]
[JsonSerializable(typeof(StartTourRequest))]
[JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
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
public partial class AppJsonContext : JsonSerializerContext
{
}
