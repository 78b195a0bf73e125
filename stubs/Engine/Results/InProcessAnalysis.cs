// Stand-in for the engine's in-process analysis (NDepend.AnalysisImpl.InProcessAnalysis): loads a
// project file, runs the platform registered for its language, links the model, runs the project's
// queries and rules, and writes the analysis result, the trend metrics and the HTML report into the
// project's output folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NDepend.Analysis;
using NDepend.Core.AnalysisBase;
using NDepend.Core.AnalysisImpl.BaselineStore;
using NDepend.Core.API;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeQueryImpl.InternalAPI;
using NDepend.Core.ProjectImpl;
using NDepend.Core.Results;
using NDepend.Issue;
using NDepend.Path;
using NDepend.TechnicalDebt;

namespace NDepend.Core.AnalysisBase
{
    /// <summary>The analysis a standalone start-up runs in its own process.</summary>
    public interface IInProcessAnalysis
    {
        int Analyze(IAbsoluteFilePath projectFilePath, AnalysisLogger logger, out IAnalysisResultRef analysisResultRef);
    }
}

namespace NDepend.AnalysisImpl
{
    /// <summary>The UML files the design check compares the code with: the UMLFiles element's children and its UMLSections attribute.</summary>
    sealed class ProjectDesignValidation : NDepend.Project.IProjectDesignValidation
    {
        readonly List<IFilePath> m_Files;

        internal ProjectDesignValidation(System.Xml.Linq.XElement umlFiles, string projectFolder)
        {
            m_Files = umlFiles?.Elements().Select(e => (IFilePath)System.IO.Path.GetFullPath(System.IO.Path.Combine(projectFolder, e.Value)).ToAbsoluteFilePath()).ToList() ?? new List<IFilePath>();
            UMLSectionsEnabled = Enum.TryParse((string)umlFiles?.Attribute("UMLSections"), out NDepend.Project.UMLSections s) ? s : default;
        }

        public bool AddUMLFile(IFilePath filePath) { if (filePath == null || m_Files.Contains(filePath)) return false; m_Files.Add(filePath); return true; }
        public bool RemoveUMLFile(IFilePath filePath) => m_Files.Remove(filePath);
        public string GetUMLDescription() => m_Files.Count + " UML file(s) checked: " + UMLSectionsEnabled;
        public NDepend.Helpers.IReadOnlyList<IFilePath> UMLFiles => new NDepend.Helpers.ReadOnlyWrappedList<IFilePath>(m_Files);
        public NDepend.Project.UMLSections UMLSectionsEnabled { get; set; }
    }

    public sealed class InProcessAnalysis : IInProcessAnalysis
    {
        public const int ExitSuccess = 0;
        public const int ExitFailure = 1;
        public const int ExitQualityGateFailed = 2;

        static readonly Dictionary<string, IPlatformAnalysis> s_Platforms = new Dictionary<string, IPlatformAnalysis>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the platform that analyses the projects whose file has this extension (".jdproj", ".cdproj", ".rdproj").</summary>
        public static void RegisterPlatform(string projectFileExtension, IPlatformAnalysis platform)
        {
            lock (s_Platforms) s_Platforms[projectFileExtension] = platform;
        }

        /// <summary>
        /// Analyses the project: exit code 0 on success, 2 when a quality gate fails, 1 when the
        /// project can't be loaded, no platform analyses it, or the analysis throws (logged).
        /// </summary>
        public int Analyze(IAbsoluteFilePath projectFilePath, AnalysisLogger logger, out IAnalysisResultRef analysisResultRef)
        {
            analysisResultRef = null;
            try
            {
                // The API's initialisation registers the platforms (InitJava) and the debt types need it.
                NDepend.ReservedLowLevel.APIInitializer.EnsureAPIInitialized();
                if (!ProjectHelper.TryLoadProjectFromFile(projectFilePath, out var project, out var reason))
                {
                    logger.LogWarning.lz(reason);
                    return ExitFailure;
                }
                IPlatformAnalysis platform;
                lock (s_Platforms) s_Platforms.TryGetValue(projectFilePath.FileExtension, out platform);
                if (platform == null)
                {
                    logger.LogWarning.lz("No platform analyses the projects of {" + projectFilePath + "}.");
                    return ExitFailure;
                }
                var outputDir = ProjectHelper.GetOutputDirectoryAbsolutePath(project);
                Directory.CreateDirectory(outputDir.ToString());
                var codeToAnalyze = project.CodeToAnalyze;
                var input = new PlatformAnalysisInput(codeToAnalyze.ApplicationProjectsNames.Select(n => AbsoluteProjectName(n, projectFilePath.ParentDirectoryPath.ToString())).Distinct().ToList(), ((NDepend.Core.ProjectImpl.Project)project).DirectoriesAbsolute.ToList(), outputDir, logger)
                {
                    Excludedes = codeToAnalyze.Excludes,
                    ExportedPlugins = ((NDepend.Core.ProjectImpl.Project)project).Root.Element("Plugins")?.Elements("Plugin").Select(e => System.IO.Path.GetFullPath(System.IO.Path.Combine(projectFilePath.ParentDirectoryPath.ToString(), e.Value))).ToList() ?? new List<string>(),
                    UMLSettings = project.DesignValidation,
                    CppStandard = ((NDepend.Core.ProjectImpl.Project)project).Root.Element("CppStandard")?.Value,
                    // The external tools the project switches on: <Plugins CheckStyle="true" FindBugs="true">.
                    Options = (((NDepend.Core.ProjectImpl.Project)project).Attribute("Plugins", "CheckStyle") == "true" ? AnalysisOptimizationOptions.EnableCheckStyle : 0) | (((NDepend.Core.ProjectImpl.Project)project).Attribute("Plugins", "FindBugs") == "true" ? AnalysisOptimizationOptions.EnableFindBugs : 0),
                };
                logger.LogAnalysisProgress.Begin();
                var output = platform.Go(input);
                var codeBase = new NodeApplication(output, input.IdGenerator);
                NDepend.Core.IssuesImpl.ImportedIssueNode.ImportAll(codeBase);
                CodeCoverage.Import(codeBase, ((NDepend.Core.ProjectImpl.Project)project).Root.Element("CoverageFiles")?.Elements("CoverageFile").Select(e => System.IO.Path.GetFullPath(System.IO.Path.Combine(projectFilePath.ParentDirectoryPath.ToString(), e.Value))) ?? Enumerable.Empty<string>());
                return Store(project, codeBase, DateTime.Now, out analysisResultRef);
            }
            catch (Exception e)
            {
                logger.LogWarning.lz("The analysis failed: " + e);
                return ExitFailure;
            }
        }

        /// <summary>
        /// A project name of the project file relative to its folder ("Directory:src", "app/pom.xml")
        /// made absolute, as the platforms take them.
        /// </summary>
        static string AbsoluteProjectName(string name, string projectDirectory)
        {
            const string directory = "Directory:";
            var path = name.StartsWith(directory, StringComparison.Ordinal) ? name.Substring(directory.Length) : name;
            if (System.IO.Path.IsPathRooted(path)) return name;
            return (path.Length < name.Length ? directory : "") + System.IO.Path.GetFullPath(System.IO.Path.Combine(projectDirectory, path));
        }

        /// <summary>
        /// Writes the analysis result of a linked code base, runs the project's queries on it (against
        /// the baseline its BuildComparisonSetting names), appends the trend metrics and writes the report.
        /// </summary>
        public static int Store(NDepend.Project.IProject project, NodeApplication codeBase, DateTime date, out IAnalysisResultRef analysisResultRef)
        {
            var outputDir = ProjectHelper.GetOutputDirectoryAbsolutePath(project);
            Directory.CreateDirectory(outputDir.ToString());
            var extension = project.Properties.FilePath.FileExtension.Equals(".jdproj", StringComparison.OrdinalIgnoreCase) ? ".jdar" : ".cdar";
            var resultPath = System.IO.Path.Combine(outputDir.ToString(), project.Properties.Name + "_" + date.ToString("yyyy_MM_dd_HH_mm_ss") + extension).ToAbsoluteFilePath();
            var sources = new Dictionary<string, string[]>();
            foreach (var method in codeBase.Application.Methods.OfType<NodeMethod>()) method.ILHash = BodyHash(method, sources);
            AnalysisResultStore.Save(codeBase, resultPath);
            File.SetLastWriteTime(resultPath.ToString(), date);
            analysisResultRef = ProjectHelper.GetAvailableAnalysisResultsRefs(project).First(r => r.AnalysisResultFilePath.ToString() == resultPath.ToString());
            var baselineRef = BaselineStoreHelpers.GetBaselineRef(analysisResultRef, project.BaselineDuringAnalysis);

            var queries = Controller.FromProject(project).RootParent.AllQueriesRecursive.ToList();
            var debtSettings = ((NDepend.Core.ProjectImpl.Project)project).GetDebtSettings();
            QueriesRunResult older = null;
            NodeApplication olderCodeBase = null;
            if (baselineRef != null)
            {
                olderCodeBase = AnalysisResultStore.Load(baselineRef.AnalysisResultFilePath);
                older = QueriesRunner.Run(olderCodeBase, null, queries, debtSettings, null);
            }
            var compareContext = olderCodeBase == null ? null : new NDepend.Core.CodeModelComparison.CompareContext(olderCodeBase, codeBase);
            var newer = QueriesRunner.Run(codeBase, compareContext, queries, debtSettings, older?.IssuesSet);

            var issues = newer.IssuesSet;
            var gates = issues.AllQualityGates.ToList();
            var metrics = new List<KeyValuePair<string, double>>
            {
                new KeyValuePair<string, double>("# Lines of Code", codeBase.Application.Types.Sum(t => (double)(t.NbLinesOfCode ?? 0))),
                new KeyValuePair<string, double>("# Types", codeBase.Application.Types.Count()),
                new KeyValuePair<string, double>("# Methods", codeBase.Application.Methods.Count()),
                new KeyValuePair<string, double>("# Issues", issues.AllIssuesCount),
                new KeyValuePair<string, double>("# Rules Violated", issues.AllRules.Count(issues.IsViolated)),
                new KeyValuePair<string, double>("# Quality Gates", gates.Count),
                new KeyValuePair<string, double>("# Quality Gates Fail", gates.Count(g => g.Fail)),
                new KeyValuePair<string, double>("# Quality Gates Warn", gates.Count(g => g.Warn)),
                new KeyValuePair<string, double>("Debt (man-hours)", issues.AllIssues.Sum(i => i.Debt.Value.TotalHours)),
            };
            // The other metrics the default trend charts and the Metrics page name, from the model (JustMyCode for the Max / Average ones) and the issues.
            var application = codeBase.Application;
            var justMyCode = newer.JustMyCode;
            var myMethods = justMyCode.Methods.ToList();
            var myTypes = justMyCode.Types.ToList();
            var diff = older == null ? null : new NDepend.Core.IssuesImpl.IssuesSetDiffImpl(issues, older.IssuesSet, compareContext);
            var nestingDepths = myMethods.Select(m => (double)NestingDepth((NodeBase)m, sources)).ToList();
            double Max(IEnumerable<double> values) => values.DefaultIfEmpty().Max();
            double Average(IEnumerable<double> values) => values.DefaultIfEmpty().Average();
            double comments = application.Types.Sum(t => (double)(t.NbLinesOfComment ?? 0)), loc = metrics[0].Value;
            metrics.AddRange(new Dictionary<string, double>
            {
                { "# Lines of Code (NotMyCode)", application.Types.Where(t => !justMyCode.Contains(t)).Sum(t => (double)(t.NbLinesOfCode ?? 0)) },
                { "# Lines of Comments", comments },
                { "Percentage of Comments", loc + comments == 0 ? 0 : 100 * comments / (loc + comments) },
                { "# Projects", application.Projects.Count() },
                { "# Packages", application.Packages.Count(p => p.ChildTypes.Any()) },
                { "# Fields", application.Fields.Count() },
                { "# Source Files", application.TypesAndMembers.SelectMany(t => t.SourceDecls).Select(d => d.SourceFile.FilePath.ToString()).Distinct().Count() },
                { "# New Issues since Baseline", diff?.AllIssuesAdded.Count() ?? 0 },
                { "# Issues Fixed since Baseline", diff?.AllIssuesFixed.Count() ?? 0 },
                { "# Blocker/Critical/High Issues", issues.AllIssues.Count(i => i.Severity >= Severity.High) },
                { "Debt (Metric)", issues.DebtFormatter.ToManDay(issues.AllDebt) },
                { "Annual Interest (Metric)", issues.DebtFormatter.ToManDay(issues.AllAnnualInterest) },
                { "# Rules", issues.AllRules.Count() },
                { "# Critical Rules Violated", issues.AllRules.Count(r => r.IsCritical && issues.IsViolated(r)) },
                { "# Rules Violations", issues.AllIssuesCount },
                { "# Critical Rules Violations", issues.AllIssues.Count(i => i.Rule.IsCritical) },
                { "Max Cyclomatic Complexity for Methods", Max(myMethods.Select(m => (double)(m.CyclomaticComplexity ?? 0))) },
                { "Max Cyclomatic Complexity for Types", Max(myTypes.Select(t => (double)(t.CyclomaticComplexity ?? 0))) },
                { "Max # Lines of Code for Methods (JustMyCode)", Max(myMethods.Select(m => (double)(m.NbLinesOfCode ?? 0))) },
                { "Max # of Methods for Types", Max(myTypes.Select(t => (double)(t.NbMethods ?? 0))) },
                { "Max Nesting Depth for Methods", Max(nestingDepths) },
                { "Average Cyclomatic Complexity for Methods", Average(myMethods.Select(m => (double)(m.CyclomaticComplexity ?? 0))) },
                { "Average Cyclomatic Complexity for Types", Average(myTypes.Select(t => (double)(t.CyclomaticComplexity ?? 0))) },
                { "Average # Lines of Code for Methods", Average(myMethods.Select(m => (double)(m.NbLinesOfCode ?? 0))) },
                { "Average # Methods for Types", Average(myTypes.Select(t => (double)(t.NbMethods ?? 0))) },
                { "Average Nesting Depth for Methods", Average(nestingDepths) },
                { "# Third-Party Types Used", codeBase.ThirdParty.Types.Count() },
                { "# Third-Party Methods Used", codeBase.ThirdParty.Methods.Count() },
                { "# Third-Party Projects Used", codeBase.ThirdParty.Projects.Count() },
                { "# Third-Party Namespaces Used", codeBase.ThirdParty.Namespaces.Count() },
                { "# Third-Party Packages Used", codeBase.ThirdParty.Packages.Count() },
                { "# Third-Party Fields Used", codeBase.ThirdParty.Fields.Count() },
            });
            if (codeBase.CoverageDataAvailable)
            {
                metrics.Add(new KeyValuePair<string, double>("Percentage Code Coverage", codeBase.PercentageCoverage ?? 0));
                metrics.Add(new KeyValuePair<string, double>("# Lines of Code Covered", codeBase.NbLinesOfCodeCovered ?? 0));
                metrics.Add(new KeyValuePair<string, double>("# Lines of Code Not Covered", codeBase.NbLinesOfCodeNotCovered ?? 0));
            }
            metrics.AddRange(newer.TrendMetrics.Where(m => metrics.All(x => x.Key != m.Key)));
            TrendMetricsStore.Append(outputDir, date, null, metrics);
            // The sections Settings > Reporting enables (<Report SectionsEnabled>), and the rules and gates of the groups not shown in the report.
            var sections = uint.TryParse(((NDepend.Core.ProjectImpl.Project)project).Attribute("Report", "SectionsEnabled"), out var enabled) ? (NDepend.Project.ReportSections)enabled : NDepend.Project.ReportSections.Default;
            bool Hidden(NDepend.CodeQuery.IGroup g) => g != null && (!g.ShownInReport || Hidden(g.Parent as NDepend.CodeQuery.IGroup));
            var hidden = queries.Where(q => Hidden(q.Parent)).Select(q => new NDepend.Core.CodeQueryImpl.InternalAPI.Compilation.CQLinqQueryText(q.QueryString).Name).ToList();
            HtmlReport.Write(outputDir.GetChildFileWithName("IxlaVelReport.html"), project.Properties.Name, date, metrics, issues, sections, hidden);
            return gates.Any(g => g.Fail) ? ExitQualityGateFailed : ExitSuccess;
        }

        /// <summary>The source lines of a method's declaration (none when it has no source).</summary>
        static IEnumerable<string> BodyLines(NodeBase method, Dictionary<string, string[]> sources)
        {
            var decl = method.ListOfSourceFileDecl?.FirstOrDefault();
            if (decl == null || decl.EndLine < decl.Line) return new string[0];
            var path = decl.SourceFileImpl.FilePathString;
            if (!sources.TryGetValue(path, out var lines)) sources[path] = lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
            int first = (int)Math.Max(decl.Line, 1) - 1;
            return lines.Skip(first).Take((int)decl.EndLine - first);
        }

        /// <summary>The deepest nesting of braces in the body of a method, read from its source lines (0 when it has none or no source).</summary>
        static int NestingDepth(NodeBase method, Dictionary<string, string[]> sources)
        {
            int depth = 0, max = 0;
            foreach (var line in BodyLines(method, sources))
            {
                foreach (char c in line.Split("//")[0])
                {
                    if (c == '{') max = Math.Max(max, ++depth);
                    else if (c == '}') depth--;
                }
            }
            // The body's own braces are not a nesting.
            return Math.Max(0, max - 1);
        }

        /// <summary>
        /// A hash (FNV-1a folded to 16 bits, the same in every process) of the source of a method without
        /// its whitespace and its // and /* */ comments (kept inside "..." and '...' literals), so that an
        /// edit inside a line is a change of the method's code and an edit of layout or comments is not.
        /// </summary>
        static ushort BodyHash(NodeBase method, Dictionary<string, string[]> sources)
        {
            uint hash = 2166136261;
            bool inComment = false;
            foreach (var line in BodyLines(method, sources))
            {
                char quote = '\0';
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i], next = i + 1 < line.Length ? line[i + 1] : '\0';
                    if (inComment) { if (c == '*' && next == '/') { inComment = false; i++; } continue; }
                    if (quote == '\0')
                    {
                        if (c == '/' && next == '/') break;
                        if (c == '/' && next == '*') { inComment = true; i++; continue; }
                        if (char.IsWhiteSpace(c)) continue;
                        if (c == '"' || c == '\'') quote = c;
                    }
                    else if (c == '\\' && next != '\0') hash = (hash ^ line[i++]) * 16777619;
                    else if (c == quote) quote = '\0';
                    hash = (hash ^ line[i]) * 16777619;
                }
            }
            return (ushort)(hash ^ (hash >> 16));
        }
    }
}
