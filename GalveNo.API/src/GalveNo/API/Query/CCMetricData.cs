using System.Collections.Generic;
using GalveNo.API.CodeModel;

namespace GalveNo.API.Query
{
    /// <summary>
    /// The metrics of one code element, by group (implementation, design, issues, coverage),
    /// each a map from the metric's name to its value as text, with where the element lives.
    /// </summary>
    public class CCMetricData
    {
        public NodeBaseProxy NodeBaseProxy { get; set; }
        public KindOfElement Kind { get; set; }
        public string Type { get; set; }
        public string TypeDescription { get; set; }
        public string Namespace { get; set; }
        public string Project { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int Line { get; set; }
        public bool IsThirdParty { get; set; }
        public Dictionary<string, string> ImplementationData { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> DesignData { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> IssuesData { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> CoverageData { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The description of each metric shown, by the metric's name.
        /// </summary>
        public Dictionary<string, string> MetricDescriptions { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Set when the element under the pointer is a road of the city (a dependency between two
        /// projects) rather than a building; null otherwise.
        /// </summary>
        public List<ProjectConnection> Connections { get; set; }
    }

    /// <summary>
    /// A dependency between two projects, drawn as a road of the code city.
    /// </summary>
    public class ProjectConnection
    {
        public NodeBaseProxy Source { get; set; }
        public NodeBaseProxy Target { get; set; }
    }
}
