// Stand-in for the engine's platform contract (NDepend.Core.AnalysisBase): what an analysis hands
// a platform (Java, C++) and what the platform gives back. A platform implements IPlatformAnalysis;
// its Go reads the input and returns the projects it built, which the analysis links under one
// NodeApplication (new NodeApplication(output, input.IdGenerator)).
using System;
using System.Collections.Generic;
using NDepend.Attributes;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Path;
using NDepend.Project;

namespace NDepend.Core.AnalysisBase
{
    public interface IPlatformAnalysis
    {
        PlatformAnalysisOutput Go(PlatformAnalysisInput input);
        PlatformIncrementalAnalysisResultCode GoIncremental(PlatformIncrementalAnalysisInput input, out PlatformIncrementalAnalysisOutput output);
    }

    [Flags]
    public enum AnalysisOptimizationOptions
    {
        None = 0,
        EnablePMD = 0x1,
        EnableCheckStyle = 0x2,
        EnableFindBugs = 0x4,
        FromVisualNDepend = 0x8,
        RunAsync = 0x10,
    }

    /// <summary>What the analysis of a project gives its platform.</summary>
    public sealed partial class PlatformAnalysisInput
    {
        public PlatformAnalysisInput(IEnumerable<string> applicationProjectsSimpleName, IList<IAbsoluteDirectoryPath> dirsWhereToFindProjects,
            IAbsoluteDirectoryPath outputFolder, AnalysisLogger analysisLogger)
        {
            ApplicationProjectsSimpleName = applicationProjectsSimpleName;
            DirsWhereToFindProjects = dirsWhereToFindProjects;
            OutputFolder = outputFolder;
            AnalysisLogger = analysisLogger;
        }

        /// <summary>The project entries of the project file (a project file path, or Directory:path).</summary>
        public IEnumerable<string> ApplicationProjectsSimpleName { get; }
        public IList<IAbsoluteDirectoryPath> DirsWhereToFindProjects { get; }
        public IAbsoluteDirectoryPath OutputFolder { get; }
        public AnalysisLogger AnalysisLogger { get; }
        public IdGenerator IdGenerator { get; } = new IdGenerator();
        public AnalysisOptimizationOptions Options { get; set; }
        /// <summary>The exclusions: File:, Folder:, Regex: or Project: followed by the value.</summary>
        public NDepend.Helpers.IReadOnlyList<string> Excludedes { get; set; } = new NDepend.Helpers.ReadOnlyWrappedList<string>(new string[0]);
        /// <summary>Issue files of external tools (.xml, .json, .sarif) to import.</summary>
        public IEnumerable<string> ExportedPlugins { get; set; }
        public IProjectDesignValidation UMLSettings { get; set; }
    }

    /// <summary>What a platform gives back: the projects it built and the nodes its code rules are attached to.</summary>
    public sealed class PlatformAnalysisOutput
    {
        public PlatformAnalysisOutput(List<NodeProjectForAnalysis> projects, IDictionary<CodeRuleAttribute, NodeBase> cqlConstraints, int lastIteration, bool isIncremental)
        {
            Projects = projects;
            CqlConstraints = cqlConstraints;
            LastIteration = lastIteration;
            IsIncremental = isIncremental;
        }

        public List<NodeProjectForAnalysis> Projects { get; }
        public IDictionary<CodeRuleAttribute, NodeBase> CqlConstraints { get; }
        public int LastIteration { get; }
        public bool IsIncremental { get; }
    }

    public enum PlatformIncrementalAnalysisResultCode
    {
        AnalysisFailed,
        AnalysisDone,
    }

    public sealed class PlatformIncrementalAnalysisInput
    {
    }

    public sealed class PlatformIncrementalAnalysisOutput
    {
    }

    /// <summary>Gives the ids of the nodes and source files of one analysis: 1, 2, 3...</summary>
    public sealed class IdGenerator
    {
        uint m_Last;

        public uint GetNew() => ++m_Last;
    }

    /// <summary>
    /// The log of an analysis. Each line goes to <see cref="OnLog"/> (category, message) and each
    /// step to <see cref="OnProgress"/> (0-255, text); the host decides where they are written.
    /// </summary>
    public sealed class AnalysisLogger
    {
        public AnalysisLogger()
        {
            LogInfo = new InfoLog(this);
            LogWarning = new WarningLog(this);
            LogAnalysisProgress = new ProgressLog(this);
        }

        public event Action<string, string> OnLog;
        public event Action<byte, string> OnProgress;

        public InfoLog LogInfo { get; }
        public WarningLog LogWarning { get; }
        public ProgressLog LogAnalysisProgress { get; }

        void Log(string category, string message) => OnLog?.Invoke(category, message);
        void Progress(byte percent, string text) => OnProgress?.Invoke(percent, text);

        public sealed class InfoLog
        {
            readonly AnalysisLogger m_Logger;
            internal InfoLog(AnalysisLogger logger) { m_Logger = logger; }
            public void Info(string message) => m_Logger.Log("Info", message);
        }

        /// <summary>Warnings go under the category "1", the warning the Logs panel shows in yellow and the log file's reader takes for LogKind.Warning.</summary>
        public sealed class WarningLog
        {
            readonly AnalysisLogger m_Logger;
            internal WarningLog(AnalysisLogger logger) { m_Logger = logger; }
            public void lz(string message) => m_Logger.Log("1", message);
            public void OutputNotFound(string path) => m_Logger.Log("1", "The output directory {" + path + "} is not found.");
        }

        /// <summary>
        /// The steps of a platform's analysis: the projects take 10% to 70% of the bar, shared by
        /// their weights; third-party, sources and the tools follow.
        /// </summary>
        public sealed class ProgressLog
        {
            readonly AnalysisLogger m_Logger;
            int m_NbProjects;
            int m_NbProjectsDone;
            internal ProgressLog(AnalysisLogger logger) { m_Logger = logger; }

            public void Begin() => m_Logger.Progress(0, "Begin analysis");
            public void SetNbApplicationProjectsToAnalyze(int nb) { m_NbProjects = nb; m_NbProjectsDone = 0; }
            public void AnalyzeApplicationProject(string projectPath, int weight)
            {
                m_NbProjectsDone++;
                int percent = 10 + 60 * Math.Min(m_NbProjectsDone, Math.Max(1, m_NbProjects)) / Math.Max(1, m_NbProjects);
                m_Logger.Progress((byte)(percent * 255 / 100), "Analyze project " + projectPath);
            }
            public void AnalyzeTierProject(string projectPath) => m_Logger.Progress(70 * 255 / 100, "Analyze third-party code " + projectPath);
            public void AnalyzeSourceFiles() => m_Logger.Progress(75 * 255 / 100, "Analyze source files");
            public void ParsePmdFiles() => m_Logger.Progress(80 * 255 / 100, "Parse PMD results");
            public void ParseCheckStyleFiles() => m_Logger.Progress(85 * 255 / 100, "Parse CheckStyle results");
            public void ParseFindBugs() => m_Logger.Progress(90 * 255 / 100, "Parse FindBugs results");
        }
    }
}

namespace NDepend.Core.CodeModelImpl.PlatformAnalysis
{
    using Mono.Cecil.Cil;
    using NDepend.Helpers.SourceCode;
    using NDepend.Helpers.SourceCode.Hash;

    /// <summary>A project as a platform builds it: its types, files and properties.</summary>
    public class NodeProjectForAnalysis : NodeProject
    {
        uint m_NbLinesOfComment;

        public IList<NodeTypeForAnalysis> ListOfChildrenType { get; } = new List<NodeTypeForAnalysis>();
        public SourceFile[] SourceFiles { get; set; }
        public FileHash MainModuleFileHash => m_MainModuleFileHash;
        public DocumentLanguage LanguageType => m_LanguageType;

        public void SetProjectFilePath(IAbsoluteFilePath path) { m_ProjectFilePath = path; }
        public void SetMainModuleFileHash(FileHash hash) { m_MainModuleFileHash = hash; }
        public void SetVersion(Version version) { m_Version = version; }
        public void SetLanguageType(DocumentLanguage language) { m_LanguageType = language; }
        public void SetSourceFound(bool sourceFound) { m_SourceFound = sourceFound; }
        public void SetNbLinesOfComment(uint nb) { m_NbLinesOfComment = nb; }

        /// <summary>The comment lines the platform counted for the project.</summary>
        public new uint NbLinesOfComment => m_NbLinesOfComment;
        protected override uint? GetNbLinesOfComment() => m_NbLinesOfComment;
    }

    /// <summary>A type as a platform builds it; the analysis puts it in the package named by <see cref="PackageString"/>.</summary>
    public class NodeTypeForAnalysis : NodeType
    {
        public virtual string PackageString => "";
    }
}
