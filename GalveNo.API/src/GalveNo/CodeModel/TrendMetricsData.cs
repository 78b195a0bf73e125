using System.Collections.Generic;
using GalveNo.API.Analysis;

namespace GalveNo.CodeModel
{
    /// <summary>
    /// The trend metrics of one analysis: its date, where its results are, its label, and the
    /// value of each metric by name.
    /// </summary>
    public class TrendMetricsData
    {
        public string AnalysisDate { get; set; }
        public string AnalysisPath { get; set; }
        public string Tag { get; set; }
        public Dictionary<string, double> MetricsValues { get; set; } = new Dictionary<string, double>();
    }

    /// <summary>
    /// An analysis result of the project: when it was made and where it is stored.
    /// </summary>
    public class CCAnalysis
    {
        public CCAnalysis(string analysisDate, string analysisPath)
        {
            AnalysisDate = analysisDate;
            AnalysisPath = analysisPath;
        }

        public string AnalysisDate { get; }
        public string AnalysisPath { get; }
    }

    /// <summary>
    /// A recent project as the start page lists it, with the outcome of its last analysis.
    /// </summary>
    public class ProjectDescriptor
    {
        public string Name { get; set; }
        public string FilePath { get; set; }
        public string AnalysisDate { get; set; }
        public string Image { get; set; }
        public Programminglanguage ProgrammingLanguage { get; set; }
        public int Issues { get; set; }
        public int GatesPassed { get; set; }
        public int GatesWarned { get; set; }
        public int GatesFailed { get; set; }
    }

    /// <summary>
    /// Named by a using static directive of the main view; it holds nothing.
    /// </summary>
    public static class CCPlatformProxy
    {
    }
}
