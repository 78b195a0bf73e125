using System.Collections.Generic;
using GalveNo.API.AI.Model;
using GalveNo.API.CodeModel;
using GalveNo.CodeModel;

namespace GalveNo.API
{
    /// <summary>
    /// A request of the browser client to the server, on the WebSocket: "request", the id the
    /// reply is matched with, the command, and its payload (JSON text, or plain text for some
    /// commands). The property names are the JSON names.
    /// </summary>
    public class MessageRequest
    {
        public string type { get; set; }
        public string id { get; set; }
        public string command { get; set; }
        public string payload { get; set; }
    }

    /// <summary>
    /// A reply or notification of the server to the browser client: "notification", the event's
    /// name, its data (JSON text, plain text or a number as text), and for the replies that need
    /// it the id of the request.
    /// </summary>
    public class RequestNotification
    {
        public string type { get; set; }
        public string @event { get; set; }
        public string data { get; set; }
        public string requestId { get; set; }
    }

    public record GetPromptMessageRequest(int nodeId, AiPromptConfig promptConfig, PromptContextConfig promptContext, AITag tag, string extraContext, int line);

    public record ExecuteQueryRequest(string query, string scope, int page, int sorted, int pagesize, bool ascending, int groupingMode);

    /// <summary>
    /// A place in a source file.
    /// </summary>
    public class SourceFileInfo
    {
        public string FilePath { get; set; }
        public int Line { get; set; }
    }

    /// <summary>
    /// The elements that call and are called by a code element, and their parents by id.
    /// </summary>
    public class NodeDependenciesWrapper
    {
        public List<NodeBaseProxy> Callers { get; set; }
        public List<NodeBaseProxy> Callees { get; set; }
        public Dictionary<int, NodeBaseProxy> DependencyMap { get; set; }
    }

    /// <summary>
    /// The trend metrics of every analysis, and of the two analyses chosen for comparison.
    /// </summary>
    public class MetricsDataResult
    {
        public List<TrendMetricsData> MetricsList { get; set; }
        public TrendMetricsData FirstOptionalTrend { get; set; }
        public TrendMetricsData SecondOptionalTrend { get; set; }
    }

    /// <summary>
    /// An issue: the element it is on, its line and its description.
    /// </summary>
    public class IssueDataResult
    {
        public NodeBaseProxy NodeProxy { get; set; }
        public int LineNumber { get; set; }
        public string Description { get; set; }
    }

    public class SaveProjectParams
    {
        public string Path { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// The analysis results of a project, and the one selected.
    /// </summary>
    public class AllAnalysisResult
    {
        public List<string> AnalysisNames { get; set; }
        public string SelectedAnalysis { get; set; }
    }

    public class AnalysisLogDto
    {
        public string Category { get; set; }
        public string Text { get; set; }
    }

    public class AnalysisProgressDto
    {
        public int Progress { get; set; }
        public string Text { get; set; }
    }

    public class AnalysisReadyDto
    {
        public string ProjectPath { get; set; }
        public int ExitCode { get; set; }
    }

    /// <summary>
    /// The words of the platform analysed (C/C++, Rust, Java) for what the screens name.
    /// </summary>
    public class PlatformTerminology
    {
    }

    /// <summary>
    /// The format a query result is exported to.
    /// </summary>
    public enum ExportToWhat
    {
        CSV,
        HTML,
        TXT,
        XML
    }
}
