using System.Collections.Generic;
using GalveNo.API.CodeModel;
using GalveNo.API.Issue;

namespace GalveNo.API.Query
{
    /// <summary>
    /// The result of a code query as the query screens show it: the column names, one row per
    /// element matched, the parents of those elements keyed by id (for grouping), the summary
    /// and statistics of the match, and the compilation errors when the query does not compile.
    /// </summary>
    public class CCQueryResult
    {
        public string Query { get; set; }
        public QueryStatus QueryStatus { get; set; }
        public List<QueryCompilationError> Errors { get; set; }
        public List<string> Columns { get; set; } = new List<string>();
        public List<CCQueryRowResult> Rows { get; set; } = new List<CCQueryRowResult>();
        public Dictionary<int, NodeBaseProxy> Parents { get; set; } = new Dictionary<int, NodeBaseProxy>();
        public RecordCellType2 KindofMatch { get; set; }
        public bool IsSingleScalar { get; set; }
        public bool IsCompleted { get; set; }
        public int CurrentPage { get; set; }
        public int PageCount { get; set; }
        public string QualityGateStatus { get; set; }
        public QueryResultSummary ResultSummary { get; set; }
        public QueryResultStatistics ResultStatistics { get; set; } = new QueryResultStatistics();
    }

    /// <summary>
    /// What a query matched, in words: the kind of element, whether it is a rule and is
    /// violated, and the debt of the elements matched.
    /// </summary>
    public class QueryResultSummary
    {
        public string Kind { get; set; }
        public string QueryKind { get; set; }
        public bool IsRuleViolated { get; set; }
        public string ResultDescription { get; set; }
        public string TechnicalDebt { get; set; }
        public string AnnualInterest { get; set; }
    }

    /// <summary>
    /// The projects, namespaces and types that hold most of the elements matched, with their
    /// counts.
    /// </summary>
    public class QueryResultStatistics
    {
        public Dictionary<string, int> TopProjects { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> TopNamespaces { get; set; } = new Dictionary<string, int>();
        public Dictionary<string, int> TopTypes { get; set; } = new Dictionary<string, int>();
    }

    /// <summary>
    /// A query that does not compile: the compiler's message and the line of the query it
    /// points at.
    /// </summary>
    public class QueryCompilationError
    {
        public QueryCompilationError(string message, int line)
        {
            Message = message;
            Line = line;
        }

        public string Message { get; }
        public int Line { get; }
    }

    /// <summary>
    /// How many elements a query or rule matched and its status, sent when a query of the
    /// project has run.
    /// </summary>
    public class QueryResultStatus
    {
        public string Query { get; set; }
        public int NbOccurences { get; set; }
        public QueryStatus Status { get; set; }
    }

    /// <summary>
    /// How the rows of a query result are grouped: by project, namespace and type, any of
    /// them together.
    /// </summary>
    [System.Flags]
    public enum GroupingMode
    {
        Default = 0,
        Project = 1,
        Namespace = 2,
        Type = 4,
        ByFileAndNamespace = 8,
        Full = Project | Namespace | Type
    }
}
