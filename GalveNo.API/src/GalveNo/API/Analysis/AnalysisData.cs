using System;

namespace GalveNo.API.Analysis
{
    /// <summary>
    /// The analysis settings of the project, in words: the baselines and where results are kept.
    /// </summary>
    public class AnalysisData
    {
        public string BaselineDescription { get; set; }
        public string BaselineUIDescription { get; set; }
        public string HistoricAnalysisResults { get; set; }
        public string TrendMetricsDescription { get; set; }
    }

    /// <summary>
    /// A line of the analysis log.
    /// </summary>
    public class CLogEntry
    {
        public LogKind Kind { get; set; }
        public string Message { get; set; }
    }

    public enum LogKind
    {
        Info,
        Warning,
        Error,
        Stat
    }

    /// <summary>
    /// The language of the code analysed. Callers spell some languages two ways: a synonym takes
    /// the value of the name that means the same.
    /// </summary>
    [Flags]
    public enum Programminglanguage
    {
        CPP = 1,
        Java = 2,
        RUST = 4,
        CS = 8,
        CLR = 16,
        Ecore = 32,
        Flutter = 64,
        Javascript = 128,
        Node = 256,
        Cpp = CPP,
        CXX = CPP,
        JAVA = Java,
        RXX = RUST,
        CSharp = CS
    }

    /// <summary>
    /// The settings of the project under analysis.
    /// </summary>
    public interface IXProjectSettings
    {
    }
}
