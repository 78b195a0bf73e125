using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NDepend.AnalysisImpl;
using NDepend.CodeModel;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Issue;
using NDepend.Path;
using NDepend.Platform.HigherLevel;
using NDepend.TechnicalDebt;
using GalveNo.API.CodeModel;

namespace NDepend.Data.Providers
{
    /// <summary>
    /// The members of the provider that its callers use and that none of the other pieces holds:
    /// the proxies of nodes, issues, rules and gates; the model of a session; the counts of issues
    /// per severity; and the analysis the console runs in its own process.
    /// </summary>
    public partial class XDataProvider
    {
        /// <summary>Where the controllers of the screens (the treemaps) send what they computed.</summary>
        internal GalveNo.API.IProxyNotifications ProxyNotifications { get { return m_ProxyNotifications; } }

        public NDepend.Analysis.IAnalysisResultRef OlderAnalysisResultRef { get { return m_Kernel.Session.State.OlderAnalysisProperties.AnalysisResult.AnalysisResultRef; } }

        /// <summary>
        /// One proxy per node, kept in NodesProxies so its id is asked once. A node of the older
        /// build is numbered in its own analysis, so its m_Id may be a newer node's: it takes the
        /// proxy of its newer version, or, removed, an id of its own (from the issues' counter)
        /// under its parent's proxy.
        /// </summary>
        public NodeBaseProxy GetNodeBaseProxyFromNodeBase(NodeBase node)
        {
            if (node == null) return null;
            if (NodesProxies.TryGetValue(node, out var proxy)) return proxy;
            var compareContext = CompareContext;
            bool older = compareContext != null && node.ParentCodeBase == compareContext.OlderCodeBase && compareContext.NewerVersion(node) != node;
            if (older && compareContext.NewerVersion(node) is NodeBase newer) return NodesProxies[node] = GetNodeBaseProxyFromNodeBase(newer);
            proxy = new NodeBaseProxy
            {
                Id = older ? ++m_IssueCounter : node.m_Id,
                ParentId = node.m_Parent == null ? -1 : older ? GetNodeBaseProxyFromNodeBase(node.m_Parent).Id : node.m_Parent.m_Id,
                Name = node.m_Name,
                KindOfNode = GetKindOfElement(node),
                FilePath = node.FilePath,
            };
            if (compareContext != null)
            {
                proxy.IsAdded = compareContext.WasAdded(node);
                proxy.IsChanged = compareContext.WasChanged(node);
            }
            NodesProxies[node] = proxy;
            allnodes[proxy.Id] = node;
            return proxy;
        }

        /// <summary>
        /// Issues get ids above m_BeginIssueCounter, in the order they are first asked for; the id
        /// maps back to the issue through allIssues.
        /// </summary>
        public NodeBaseProxy GetNodeBaseProxyFromIssue(IIssue issue)
        {
            if (IssuesProxies.TryGetValue(issue, out var proxy)) return proxy;
            int id = ++m_IssueCounter;
            proxy = new NodeBaseProxy
            {
                Id = id,
                ParentId = issue.CodeElement is NodeBase node ? GetNodeBaseProxyFromNodeBase(node).Id : -1,
                Name = issue.Rule.Name,
                KindOfNode = GetKindOfSeverity(issue.Severity),
                FilePath = issue.SourceDecl?.SourceFile.FilePath.ToString(),
            };
            IssuesProxies[issue] = proxy;
            allIssues[id] = issue;
            return proxy;
        }

        public NodeBaseProxy GetNodeBaseProxyFromRule(IRule rule)
        {
            if (RulesProxies.TryGetValue(rule, out var proxy)) return proxy;
            proxy = new NodeBaseProxy
            {
                Id = ++m_IssueCounter,
                ParentId = -1,
                Name = rule.Name,
                KindOfNode = IssuesSet != null && IsViolatedRule(rule) ? KindOfElement.RuleViolated : KindOfElement.RulePass,
            };
            RulesProxies[rule] = proxy;
            return proxy;
        }

        public NodeBaseProxy GetNodeBaseProxyFromQualityGate(IQualityGate qualityGate)
        {
            if (GatesProxies.TryGetValue(qualityGate, out var proxy)) return proxy;
            proxy = new NodeBaseProxy
            {
                Id = ++m_IssueCounter,
                ParentId = -1,
                Name = qualityGate.Name,
                KindOfNode = qualityGate.Fail ? KindOfElement.QualityGateFail : qualityGate.Warn ? KindOfElement.QualityGateWarn : KindOfElement.QualityGatePass,
            };
            GatesProxies[qualityGate] = proxy;
            return proxy;
        }

        static KindOfElement GetKindOfSeverity(Severity severity)
        {
            switch (severity)
            {
                case Severity.Blocker: return KindOfElement.Severity_Blocker;
                case Severity.Critical: return KindOfElement.Severity_Critical;
                case Severity.High: return KindOfElement.Severity_High;
                case Severity.Medium: return KindOfElement.Severity_Medium;
                default: return KindOfElement.Severity_Low;
            }
        }

        public int GetNbCriticalIssuesForCodeElement(ICodeElement codeElement) { return GetNbIssuesForCodeElement(codeElement, Severity.Critical); }
        public int GetNbHighIssuesForCodeElement(ICodeElement codeElement) { return GetNbIssuesForCodeElement(codeElement, Severity.High); }
        public int GetNbMediumIssuesForCodeElement(ICodeElement codeElement) { return GetNbIssuesForCodeElement(codeElement, Severity.Medium); }
        public int GetNbLowIssuesForCodeElement(ICodeElement codeElement) { return GetNbIssuesForCodeElement(codeElement, Severity.Low); }

        int GetNbIssuesForCodeElement(ICodeElement codeElement, Severity severity)
        {
            if (IssuesSet == null) return 0;
            return IssuesSet.AllIssuesIn(codeElement).Count(i => i.Severity == severity);
        }

        /// <summary>
        /// The issues of the element and of the elements inside it added since the baseline; 0 with no diff.
        /// </summary>
        public int GetNbNewIssuesForCodeElement(ICodeElement codeElement)
        {
            if (IssuesSetDiff == null) return 0;
            return IssuesSetDiff.NewerIssuesSet.AllIssuesIn(codeElement).Intersect(IssuesSetDiff.AllIssuesAdded).Count();
        }

        public int GetNbFixedIssuesForCodeElement(ICodeElement codeElement)
        {
            if (IssuesSetDiff == null) return 0;
            var older = CompareContext?.OlderVersion(codeElement) ?? codeElement;
            return IssuesSetDiff.OlderIssuesSet.AllIssuesIn(older).Intersect(IssuesSetDiff.AllIssuesFixed).Count();
        }

        /// <summary>
        /// Fills the maps of the session's model: every node by id with its proxy, the ids of the
        /// elements declared in each source file; issue ids start above the highest node id.
        /// </summary>
        void BuildModel()
        {
            var codeBase = (NodeApplication)CodeBase;
            int maxId = codeBase.m_Id;
            allnodes[codeBase.m_Id] = codeBase;
            foreach (var node in codeBase.RecursiveChildren.OfType<NodeBase>())
            {
                GetNodeBaseProxyFromNodeBase(node);
                maxId = Math.Max(maxId, node.m_Id);
                var filePath = node.FilePath;
                if (filePath != null)
                {
                    if (!ElementsPerSourceFile.TryGetValue(filePath, out var ids))
                        ElementsPerSourceFile[filePath] = ids = new List<int>();
                    ids.Add(node.m_Id);
                }
            }
            m_BeginIssueCounter = maxId;
            m_IssueCounter = maxId;
            m_ImportedIssueCounter = 0;
        }

        /// <summary>
        /// The console's end of the pipe that the process which started it reads the progress and
        /// the logs from.
        /// </summary>
        public void InitNamedPipe(string pipe)
        {
            InterProcessLogger.Connect(pipe);
        }

        const string ConsoleHelp =
            "Usage: IxlaVel.Console <project file> [/AnalysisLogServerProcessId <pipe>]\n" +
            "       IxlaVel.Console <input .json or .sl...> /OutDir <dir> [/config <project file>]\n" +
            "\n" +
            "Analyses the project (a .jdproj for Java, a .cdproj for C/C++, a .rdproj for Rust) and writes\n" +
            "the analysis result, the trend metrics and the HTML report (IxlaVelReport.html) into its\n" +
            "output folder.\n" +
            "\n" +
            "  /OutDir <dir>                      the output folder; with a .json or .sl... input the\n" +
            "                                     project file <dir>/project.cdproj is written there from\n" +
            "                                     the /config project file, or from the built-in template\n" +
            "  /config <project file>             the settings of the project written for a .json or .sl... input\n" +
            "  /AnalysisLogServerProcessId <pipe> the named pipe the progress and the logs are written to\n" +
            "  /Help                              this text\n" +
            "\n" +
            "Exit code: 0 when the analysis succeeded, 1 when it failed, 2 when a quality gate fails.";

        /// <summary>
        /// Runs the analysis of the project file given first, in this process, through the
        /// platform of the project's language, and hands the exit code to the action. /Help, or no
        /// project file, prints the usage.
        /// </summary>
        public void AnalyzeProjectFromConsole(string[] args, Action<int> action)
        {
            if (args.Length == 0 || args.Any(a => a.Equals("/Help", StringComparison.OrdinalIgnoreCase) || a == "/?"))
            {
                Console.WriteLine(ConsoleHelp);
                action?.Invoke(0);
                return;
            }
            string projectPath = System.IO.Path.GetFullPath(args[0]);
            if (!File.Exists(projectPath))
            {
                Console.WriteLine("The project file {" + projectPath + "} does not exist.");
                Console.WriteLine(ConsoleHelp);
                action?.Invoke(InProcessAnalysis.ExitFailure);
                return;
            }
            if (projectPath.EndsWith(".jdproj", StringComparison.OrdinalIgnoreCase))
                InitJava.Go();
            else if (projectPath.EndsWith(".cdproj", StringComparison.OrdinalIgnoreCase))
                IxlaVel.Platform.HigherLevel.InitCpp.Go();

            var logger = new AnalysisLogger();
            var log = new List<string>();
            logger.OnLog += (category, message) => log.AddRange(message.Split('\n').Select(line => category + ": " + line.TrimEnd('\r')));
            logger.OnLog += InterProcessLogger.Log;
            logger.OnProgress += InterProcessLogger.Progress;
            int exitCode = new InProcessAnalysis().Analyze(projectPath.ToAbsoluteFilePath(), logger, out var analysisResultRef);
            if (analysisResultRef != null)
            {
                InterProcessLogger.Log("Info", "Analysis result written: " + analysisResultRef.AnalysisResultFilePath);
                File.WriteAllLines(System.IO.Path.Combine(analysisResultRef.AnalysisResultFilePath.ParentDirectoryPath.ToString(), AnalysisLogFileName), log);
            }
            InterProcessLogger.Close();
            action?.Invoke(exitCode);
        }
    }
}
