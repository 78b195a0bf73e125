/*
 * Declares, through System.Text.Json source generation, the set of types that AppJsonContext can
 * serialize and deserialize without runtime reflection. At build time the generator reads the
 * attributes and fills in the partial class with a JsonTypeInfo property for each listed type.
 * Code can then reach that metadata through the context's Default instance. The list covers
 * several kinds of type: primitive collections, baseline, analysis and log lists, user command
 * requests, treemap, graph, matrix and query payloads, AI chat messages and dashboard data. A type
 * used as a root with this context needs its own entry here or in another part of this partial
 * class.
 */
using System.Text.Json.Serialization;
using System.Collections.Generic;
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

// WriteIndented = false makes the context's default output compact, with no line breaks or
// indentation. Where TypeInfoPropertyName is given, it sets the name of the generated property,
// such as ListBaselineInfo for List<BaselineInfo> and ArrayBaselineInfo for BaselineInfo[], so
// that each generic or array type gets a distinct, predictable name. The generator also covers
// types reached through the properties of the listed types. Separate entries such as CellData[][],
// CellData[] and CellData let each shape be passed directly as the root type of a call.
[JsonSourceGenerationOptions(WriteIndented = false)]
// Générique
[JsonSerializable(typeof(List<int>))]
[JsonSerializable(typeof(HashSet<int>))]

// Listes et tableaux
[JsonSerializable(typeof(List<BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]
[JsonSerializable(typeof(BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]
[JsonSerializable(typeof(List<CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
[JsonSerializable(typeof(List<CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]
[JsonSerializable(typeof(Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]
[JsonSerializable(typeof(List<BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
[JsonSerializable(typeof(Dictionary<string, List<NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
[JsonSerializable(typeof(List<TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]

// Arrays
[JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]

// Classes
[JsonSerializable(typeof(TrendMetricsData))]
[JsonSerializable(typeof(SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
[JsonSerializable(typeof(AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
[JsonSerializable(typeof(IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]
[JsonSerializable(typeof(SourceFileInfo))]
[JsonSerializable(typeof(ExtendedCellData[][]))]
[JsonSerializable(typeof(ExtendedCellData[]))]
[JsonSerializable(typeof(ExtendedCellData))]
// Dictionnaires
[JsonSerializable(typeof(Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]

// Commandes utilisateur
[JsonSerializable(typeof(MessageRequest))]
[JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
[JsonSerializable(typeof(StopTourRequest))]
[JsonSerializable(typeof(GotoStepTourRequest))]
[JsonSerializable(typeof(StartTourRequest))]
[JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
[JsonSerializable(typeof(InitTreemapRequest))]
[JsonSerializable(typeof(ResetMetricViewRequest))]
[JsonSerializable(typeof(DoUpdateTreemapLevelRequest))]
[JsonSerializable(typeof(UpdateGraphFromNodesRequest))]
[JsonSerializable(typeof(UpdateGraphInsideElementRequest))]
[JsonSerializable(typeof(NodeDependenciesWrapper))]
[JsonSerializable(typeof(ExecuteQueryRequest))]
[JsonSerializable(typeof(AnalyzeConsoleRequest))]
[JsonSerializable(typeof(AnalyzeProjectRequest))]
[JsonSerializable(typeof(GetPromptMessageRequest))]
[JsonSerializable(typeof(ModifyCityRequest))]
[JsonSerializable(typeof(AnalysisLogDto))]
[JsonSerializable(typeof(AnalysisProgressDto))]
[JsonSerializable(typeof(AnalysisReadyDto))]

// classe scriptées
[JsonSerializable(typeof(MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]
[JsonSerializable(typeof(CCQueryData))]
[JsonSerializable(typeof(QueryResultStatus))]
[JsonSerializable(typeof(GalveNo.API.Treemap.CityData))]
[JsonSerializable(typeof(CityCommandsData))]
[JsonSerializable(typeof(RequestNotification))]
[JsonSerializable(typeof(SessionData))]
[JsonSerializable(typeof(GraphData))]
[JsonSerializable(typeof(GraphRequestData))]
[JsonSerializable(typeof(GalveNo.API.Graph.BasicGraphNode))]
[JsonSerializable(typeof(CCQueryResult))]
[JsonSerializable(typeof(CCQueryRowResult))]
[JsonSerializable(typeof(CCMetricData))]
[JsonSerializable(typeof(NodeBaseProxy))]
[JsonSerializable(typeof(NodeDependenciesResult))]
[JsonSerializable(typeof(InsightsData))]
[JsonSerializable(typeof(CodeTreeData))]
[JsonSerializable(typeof(CodeInsightData))]
[JsonSerializable(typeof(ExtendedNodeBase))]
[JsonSerializable(typeof(SourceFileDTO))]
[JsonSerializable(typeof(ResourcesData))]
[JsonSerializable(typeof(MatrixData))]
[JsonSerializable(typeof(MatrixDataWireDto))]
[JsonSerializable(typeof(CellData[][]))]
[JsonSerializable(typeof(CellData[]))]
[JsonSerializable(typeof(CellData))]
[JsonSerializable(typeof(MatrixHeaderItem))]
[JsonSerializable(typeof(MatrixWeightMode))]
[JsonSerializable(typeof(MatrixBindingMode))]
[JsonSerializable(typeof(SaveProjectParams))]
[JsonSerializable(typeof(AnalysisData))]
[JsonSerializable(typeof(SonarQubeConfig))]
[JsonSerializable(typeof(AIMessage))]
[JsonSerializable(typeof(AIResponse))]
[JsonSerializable(typeof(BrinoVelChat))]
[JsonSerializable(typeof(AiPromptConfig))]
[JsonSerializable(typeof(AITag))]
[JsonSerializable(typeof(PromptContextConfig))]
[JsonSerializable(typeof(DashboardData))]
public partial class AppJsonContext : JsonSerializerContext
{
}
