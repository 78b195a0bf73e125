/*
 * Registers a fixed set of request, result, and data types with the System.Text.Json source
 * generator so they can be serialized without runtime reflection. The generator fills in the other
 * half of this partial class and emits one JsonTypeInfo property per listed type on the context's
 * Default instance. Callers pass those properties, or the context itself, to JsonSerializer.
 * Options set here apply to every type in the list, and there is no per-type override in this
 * file. A type that is neither listed nor reachable through a listed type's members has no
 * metadata here, so serializing it through this context fails instead of falling back to
 * reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using GalveNo.API;
using GalveNo.API.CodeInsight;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;
using GalveNo.CodeModel;
using System.Security.Cryptography;
using GalveNo.API.Graph;
using GalveNo.API.Matrix;
using GalveNo.API.AI;
using GalveNo.API.Analysis;
using GalveNo.API.Treemap;
using GalveNo.API.Resources;
using GalveNo.API.AI.Model;
using BrinoVel.Model;
using GalveNo.API.Query;
using GalveNo.API.Providers;
using BrinoVel.Model.Responses;

namespace GalveNo.API
{
    // WriteIndented = false makes every payload compact JSON with no line breaks or indentation.
    // Where TypeInfoPropertyName is given, that string becomes the generated property name, such
    // as Default.NodePathsMap for Dictionary<int, string>, so renaming it breaks every call site
    // that uses it. Each generated property name must be unique in the context. Arrays and jagged
    // arrays such as CellData[][] are listed next to their element types so that each shape gets
    // its own metadata property for direct use. Removing an entry removes the matching property
    // and breaks its callers at compile time.
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptions(WriteIndented = false)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::System.Int32>))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.HashSet<global::System.Int32>))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Dashboard.DashboardData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.MessageRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.RequestNotification))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Graph.BasicGraphNode))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.InitTreemapRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.ResetMetricViewRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.DoUpdateTreemapLevelRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.ModifyCityRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Resources.ResourcesData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Graph.GraphData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.MatrixWeightMode))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.MatrixBindingMode))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.MatrixHeaderItem))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.MatrixData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.MatrixDataWireDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.CellData[][]))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.CellData[]))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.CellData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.SourceFileInfo))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.SaveProjectParams))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.ExtendedCellData[][]))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.ExtendedCellData[]))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Matrix.ExtendedCellData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Graph.GraphRequestData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Query.CCQueryResult))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Query.CCQueryRowResult))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeModel.NodeBaseProxy))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Providers.SessionData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Query.CCQueryData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Query.QueryResultStatus))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Treemap.CityData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Treemap.CityCommandsData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Query.CCMetricData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeModel.NodeDependenciesResult))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Dashboard.InsightsData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeModel.CodeTreeData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeInsight.CodeInsightData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeModel.SourceFileDTO))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AnalysisLogDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AnalysisProgressDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AnalysisReadyDto))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::BrinoVel.Model.AIMessage))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::BrinoVel.Model.Responses.AIResponse))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::BrinoVel.Model.BrinoVelChat))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeModel.ExtendedNodeBase))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeModel.SonarQubeConfig))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.ExecuteQueryRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.Analysis.AnalysisData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.GetPromptMessageRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AI.Model.AiPromptConfig))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AI.Model.AITag))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AI.Model.PromptContextConfig))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.NodeDependenciesWrapper))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.UpdateGraphFromNodesRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.UpdateGraphInsideElementRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalveNo.CodeModel.TrendMetricsData>), TypeInfoPropertyName = "ListTrendMetricsData")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.CodeModel.TrendMetricsData))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.MetricsDataResult), TypeInfoPropertyName = "MetricsDataResult")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.Dictionary<int, string>), TypeInfoPropertyName = "NodePathsMap")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalveNo.API.CodeModel.BaselineInfo>), TypeInfoPropertyName = "ListBaselineInfo")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalveNo.CodeModel.CCAnalysis>), TypeInfoPropertyName = "ListCCAnalysis")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::GalveNo.API.Analysis.CLogEntry>), TypeInfoPropertyName = "ListCLogEntry")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.Dictionary<string, string>), TypeInfoPropertyName = "QualityGatesDescMap")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.SolutionConfigResult), TypeInfoPropertyName = "SolutionConfigResult")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AllAnalysisResult), TypeInfoPropertyName = "AllAnalysisResult")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.IssueDataResult), TypeInfoPropertyName = "IssueDataResult")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.List<global::BrinoVel.Model.BrinoVelChat>), TypeInfoPropertyName = "ListBrinoVelChat")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::GalveNo.API.CodeModel.NodeBaseProxy>>), TypeInfoPropertyName = "ComponentConnectedMap")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.CodeModel.BaselineInfo[]), TypeInfoPropertyName = "ArrayBaselineInfo")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AnalyzeProjectRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.AnalyzeConsoleRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::System.String[]), TypeInfoPropertyName = "StringArray")]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.DoUpdateTreemapSizeRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.StopTourRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.GotoStepTourRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.StartTourRequest))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::GalveNo.API.DoUpdateTreemapColorRequest))]
    public partial class AppJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
