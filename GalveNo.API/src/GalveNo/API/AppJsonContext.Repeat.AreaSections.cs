/*
 * Declares a System.Text.Json source-generated serializer context that holds compile-time metadata
 * for the request, response and model types exchanged across the API, covering areas such as
 * dashboard, treemap, matrix, graph, query, analysis, AI and tour. Each JsonSerializable attribute
 * registers one root type. The source generator then emits the matching JsonTypeInfo property on
 * the other half of the partial class, so these types can be serialized and deserialized without
 * runtime reflection. Types reachable through the properties of a registered root are also covered
 * by the generator, so only the top-level shapes passed directly to the serializer need to be
 * listed here. A type that is neither listed nor reachable from a listed type has no metadata in
 * this context, and serializing it through this context fails. The attributes share no state and
 * their order has no effect.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using GalveNo.API.Dashboard;
using GalveNo.API.Treemap;
using GalveNo.API.Resources;
using GalveNo.API.Graph;
using GalveNo.CodeModel;
using GalveNo.API.Analysis;
using GalveNo.API.Matrix;
using GalveNo.API.Providers;
using GalveNo.API.Query;
using GalveNo.API.CodeModel;
using GalveNo.API.CodeInsight;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using GalveNo.API.AI.Model;

namespace GalveNo.API
{
    // WriteIndented = false makes every payload from this context compact, with no added
    // whitespace. The class is partial and has an empty body, so the generator supplies the
    // Default instance and one typed property per registered type. Where TypeInfoPropertyName is
    // set, that name replaces the generated property name. For example, Dictionary<int, string> is
    // exposed as NodePathsMap and Dictionary<string, string> as QualityGatesDescMap, so renaming
    // either breaks code that refers to the old property. CellData and ExtendedCellData are
    // registered as the element type, a flat array and a jagged array, so each of these shapes
    // also gets its own entry point. Adding a new root type only needs one more attribute line
    // here.
    [JsonSourceGenerationOptions(WriteIndented = false)]

    [JsonSerializable(typeof(List<int>))]
    [JsonSerializable(typeof(HashSet<int>))]

    // Dashboard Related
    [JsonSerializable(typeof(DashboardData))]
    [JsonSerializable(typeof(MessageRequest))]
    [JsonSerializable(typeof(RequestNotification))]

    // Graph Related
    [JsonSerializable(typeof(BasicGraphNode))]

    // Treemap Related
    [JsonSerializable(typeof(InitTreemapRequest))]
    [JsonSerializable(typeof(ResetMetricViewRequest))]
    [JsonSerializable(typeof(DoUpdateTreemapLevelRequest))]
    [JsonSerializable(typeof(DoUpdateTreemapSizeRequest))]
    [JsonSerializable(typeof(DoUpdateTreemapColorRequest))]
    [JsonSerializable(typeof(ModifyCityRequest))]

    // Resources Related
    [JsonSerializable(typeof(ResourcesData))]

    // Graph Related
    [JsonSerializable(typeof(GraphData))]
    
    // Matrix Related
    [JsonSerializable(typeof(MatrixWeightMode))]
    [JsonSerializable(typeof(MatrixBindingMode))]
    [JsonSerializable(typeof(MatrixHeaderItem))]
    [JsonSerializable(typeof(MatrixData))]
    [JsonSerializable(typeof(MatrixDataWireDto))]
    [JsonSerializable(typeof(CellData[][]))]
    [JsonSerializable(typeof(CellData[]))]
    [JsonSerializable(typeof(CellData))]

    // CodeModel Related
    [JsonSerializable(typeof(SourceFileInfo))]

    [JsonSerializable(typeof(SaveProjectParams))]
    
    // MatrixData
    [JsonSerializable(typeof(ExtendedCellData[][]))]
    [JsonSerializable(typeof(ExtendedCellData[]))]
    [JsonSerializable(typeof(ExtendedCellData))]
    
    // GraphRelated
    [JsonSerializable(typeof(GraphRequestData))]

    // Query Related
    [JsonSerializable(typeof(CCQueryResult))]
    [JsonSerializable(typeof(CCQueryRowResult))]

    // CodeModel Related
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

    // Log Related
    [JsonSerializable(typeof(AnalysisLogDto))]
    [JsonSerializable(typeof(AnalysisProgressDto))]
    [JsonSerializable(typeof(AnalysisReadyDto))]
                 
    // AI Related
    [JsonSerializable(typeof(AIMessage))]
    [JsonSerializable(typeof(AIResponse))]
    [JsonSerializable(typeof(BrinoVelChat))]
    
    // CPP模型相关
    [JsonSerializable(typeof(ExtendedNodeBase))]
    [JsonSerializable(typeof(SonarQubeConfig))]
    
    // 查询相关
    [JsonSerializable(typeof(ExecuteQueryRequest))]
    
    // 分析相关
    [JsonSerializable(typeof(AnalysisData))]
    
    // AI提示词相关
    [JsonSerializable(typeof(GetPromptMessageRequest))]
    [JsonSerializable(typeof(AiPromptConfig))]
    [JsonSerializable(typeof(AITag))]
    [JsonSerializable(typeof(PromptContextConfig))]
    
    // CodeModel Related
    [JsonSerializable(typeof(NodeDependenciesWrapper))]

    // Graph Related
    [JsonSerializable(typeof(UpdateGraphFromNodesRequest))]
    [JsonSerializable(typeof(UpdateGraphInsideElementRequest))]

    // Metrics Related
    [JsonSerializable(typeof(List<GalveNo.CodeModel.TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]
    [JsonSerializable(typeof(GalveNo.CodeModel.TrendMetricsData))]
    [JsonSerializable(typeof(MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]

    // NodesOnPathEntry
    [JsonSerializable(typeof(Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]

    // CodeModel Related
    [JsonSerializable(typeof(List<BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]
    
    // Query
    [JsonSerializable(typeof(List<CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
    [JsonSerializable(typeof(List<CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]

    // QualityGate
    [JsonSerializable(typeof(Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]

    // Analysis Related
    [JsonSerializable(typeof(SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
    [JsonSerializable(typeof(AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
    [JsonSerializable(typeof(string[]), TypeInfoPropertyName = "StringArray")]

    // Issue Related
    [JsonSerializable(typeof(IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]

    // Chat Related
    [JsonSerializable(typeof(List<BrinoVel.Model.BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
    [JsonSerializable(typeof(Dictionary<string, List<GalveNo.API.CodeModel.NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
    [JsonSerializable(typeof(GalveNo.API.CodeModel.BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]

    [JsonSerializable(typeof(AnalyzeProjectRequest))]
    [JsonSerializable(typeof(AnalyzeConsoleRequest))]

    [JsonSerializable(typeof(StopTourRequest))]
    [JsonSerializable(typeof(GotoStepTourRequest))]
    [JsonSerializable(typeof(StartTourRequest))]
    public partial class AppJsonContext : JsonSerializerContext;
}
