/*
 * Declares compile-time JSON metadata for the messages, requests, results and collections that the
 * API exchanges, so that System.Text.Json can serialize them without runtime reflection. Each
 * JsonSerializable attribute on the partial AppJsonContext tells the System.Text.Json source
 * generator to emit a JsonTypeInfo property for that type on the generated half of the class.
 * Callers pass those properties, or the context itself, to JsonSerializer when reading or writing
 * payloads. The using directives bring the listed types' namespaces into scope, and a few entries
 * spell out fully qualified names instead. The source generation options at the end apply to every
 * type the context covers.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using GalveNo.API.AI.Model;
using GalveNo.API.Analysis;
using GalveNo.API.Bridge;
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

namespace GalveNo.API
{
    // Only types reachable from this list get metadata, either listed directly or found through
    // the properties of a listed type. A call through this context for any other type fails at run
    // time, so a new payload type must be added here before it is sent or received. Arrays and
    // lists are listed separately because each closed generic or array type needs its own
    // metadata. When TypeInfoPropertyName is given, it fixes the name of the generated property,
    // so List<TrendMetricsData> is reached as ListTrendMetricsData. Dictionary<int, string> is
    // reached as NodePathsMap. WriteIndented = false makes the output compact JSON with no added
    // whitespace.
    [JsonSerializable(typeof(List<int>))]
    [JsonSerializable(typeof(System.Collections.Generic.HashSet<int>))]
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
    [JsonSerializable(typeof(ExecuteQueryRequest))]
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
    [JsonSourceGenerationOptions(WriteIndented = false)]
    public partial class AppJsonContext : JsonSerializerContext
    {
    }
}
