using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NDepend.Analysis;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Issue;
using NDepend.Path;
using NDepend.Project;
using NDepend.UI.Base.KernelInterface.Load;
using GalveNo.API;
using GalveNo.API.AI.Model;
using GalveNo.API.Analysis;
using GalveNo.API.CodeModel;
using GalveNo.API.Dashboard;

namespace NDepend.Data.Providers
{
    /// <summary>
    /// The members of the provider the screens and the server ask for by id: the sources of code
    /// elements and issues, the analysis results to load or compare, the logs, the editors.
    /// </summary>
    public partial class XDataProvider
    {
        /// <summary>
        /// The file and first line of the element, or of the issue or imported issue with that
        /// id; null when the id is unknown or has no source.
        /// </summary>
        SourceFileInfo GetSourceFileInfo(int id)
        {
            if (allIssues.TryGetValue(id, out var issue))
            {
                var decl = issue.SourceDecl ?? (issue.CodeElement as NodeBase)?.SourceDecl;
                return decl == null ? null : new SourceFileInfo { FilePath = decl.SourceFile.FilePath.ToString(), Line = (int)decl.Line };
            }
            if (allnodes.TryGetValue(id, out var node))
            {
                if (node is IImportedIssue importedIssue)
                    return new SourceFileInfo { FilePath = importedIssue.FilePath, Line = importedIssue.BeginLine };
                var decl = node.SourceDecl;
                if (decl != null)
                    return new SourceFileInfo { FilePath = decl.SourceFile.FilePath.ToString(), Line = (int)decl.Line };
            }
            return null;
        }

        public void GetSourceFileForNode(int nodeId, Action<SourceFileInfo> action) { action?.Invoke(GetSourceFileInfo(nodeId)); }
        public void GetSourceFileForIssue(int issue, Action<SourceFileInfo> action) { action?.Invoke(GetSourceFileInfo(issue)); }
        public void GetSourceFileForImportedIssue(int importedIssue, Action<SourceFileInfo> action) { action?.Invoke(GetSourceFileInfo(importedIssue)); }

        public void OpenSourceFileForNode(int node, Action<string> action) { OpenSourceFile(GetSourceFileInfo(node), action); }
        public void OpenSourceFileForIssue(int issue, Action<string> action) { OpenSourceFile(GetSourceFileInfo(issue), action); }
        public void OpenSourceFileForImportedIssue(int importedIssue, Action<string> action) { OpenSourceFile(GetSourceFileInfo(importedIssue), action); }

        /// <summary>
        /// Opens the file at its line in the editor tool set (its arguments take $(FilePath) and
        /// $(Line)); in a browser session, or with no editor set, the path is only handed back.
        /// </summary>
        void OpenSourceFile(SourceFileInfo info, Action<string> action)
        {
            if (info == null)
            {
                action?.Invoke(null);
                return;
            }
            if (!IxlaVel.Proxy.PlatformProxy.IsBrowser && !string.IsNullOrEmpty(m_EditorPath))
            {
                // The desktop callers read what they are handed as an error: none once the editor runs.
                StartTool(m_EditorPath, m_EditorArgs.Replace("$(FilePath)", info.FilePath).Replace("$(Line)", info.Line.ToString()));
                action?.Invoke(null);
                return;
            }
            action?.Invoke(info.FilePath);
        }

        static void StartTool(string path, string arguments)
        {
            Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false });
        }

        /// <summary>
        /// Shows the changes of the element's source file since the baseline in the diff tool set
        /// (its arguments take $(File1), the older file, and $(File2)).
        /// </summary>
        public void ReviewSourceFileForNode(int node)
        {
            if (!allnodes.TryGetValue(node, out var newer) || CompareContext == null || string.IsNullOrEmpty(m_DiffToolPath)) return;
            var older = CompareContext.OlderVersion((ICodeElement)newer) as NodeBase;
            if (older?.FilePath == null || newer.FilePath == null) return;
            StartTool(m_DiffToolPath, m_DiffToolArgs.Replace("$(File1)", older.FilePath).Replace("$(File2)", newer.FilePath));
        }

        string m_EditorPath = "";
        string m_EditorArgs = "$(FilePath)";
        bool m_VSPrefered;
        string m_DiffToolPath = "";
        string m_DiffToolArgs = "$(File1) $(File2)";

        /// <summary>Visual Studio preferred, editor path and arguments, diff tool path and arguments.</summary>
        public void GetEditors(Action<bool, string, string, string, string> action)
        {
            action?.Invoke(m_VSPrefered, m_EditorPath, m_EditorArgs, m_DiffToolPath, m_DiffToolArgs);
        }

        /// <summary>The action gets null when the tool is kept, or why it is not.</summary>
        public void SaveEditorTool(bool VSPrefered, string path, string args, Action<string> action)
        {
            if (!string.IsNullOrEmpty(path) && !File.Exists(path))
            {
                action?.Invoke("The editor {" + path + "} does not exist.");
                return;
            }
            m_VSPrefered = VSPrefered;
            m_EditorPath = path ?? "";
            m_EditorArgs = args ?? "";
            action?.Invoke(null);
        }

        public void SaveDiffTool(string path, string args, Action<string> action)
        {
            if (!string.IsNullOrEmpty(path) && !File.Exists(path))
            {
                action?.Invoke("The diff tool {" + path + "} does not exist.");
                return;
            }
            m_DiffToolPath = path ?? "";
            m_DiffToolArgs = args ?? "";
            action?.Invoke(null);
        }

        /// <summary>The text of the element's source file; an unknown id or no source gives "".</summary>
        public void GetSourceContent(int nodeId, Action<string> action)
        {
            var info = GetSourceFileInfo(nodeId);
            action?.Invoke(info != null && File.Exists(info.FilePath) ? File.ReadAllText(info.FilePath) : "");
        }

        /// <summary>
        /// The element's source file, its line, and the issues on the elements the file declares.
        /// </summary>
        public void GetSourceFileData(int nodeId, Action<SourceFileDTO> action)
        {
            var info = GetSourceFileInfo(nodeId);
            var dto = new SourceFileDTO();
            if (info != null && File.Exists(info.FilePath))
            {
                dto.FilePath = info.FilePath;
                dto.Content = File.ReadAllText(info.FilePath);
                dto.Line = info.Line;
                if (IssuesSet != null && ElementsPerSourceFile.TryGetValue(info.FilePath, out var ids))
                {
                    var added = new HashSet<IIssue>(IssuesSetDiff?.AllIssuesAdded ?? Enumerable.Empty<IIssue>());
                    foreach (var issue in ids.Select(id => allnodes[id]).SelectMany(n => IssuesSet.Issues(n)).Distinct())
                    {
                        if (issue.SourceDecl == null) continue;
                        dto.Issues.Add(new SourceFileIssue
                        {
                            Line = (int)issue.SourceDecl.Line,
                            WasAdded = added.Contains(issue),
                            NameId = GetNodeBaseProxyFromIssue(issue).Id,
                            Severity = (GalveNo.API.Issue.Severity)(int)issue.Severity,
                        });
                    }
                }
            }
            action?.Invoke(dto);
        }

        /// <summary>The code element the issue is on, its line, and the name of its rule.</summary>
        public void GetIssueData(int issueId, Action<NodeBaseProxy, int, string> action)
        {
            if (!allIssues.TryGetValue(issueId, out var issue)) return;
            action?.Invoke(GetNodeBaseProxyFromNodeBase(issue.CodeElement as NodeBase), issue.SourceDecl != null ? (int)issue.SourceDecl.Line : 0, issue.Rule.Name);
        }

        public void GetExtendedNodeBase(int nodeId, Action<ExtendedNodeBase> action)
        {
            if (!allnodes.TryGetValue(nodeId, out var node)) return;
            var compareContext = CompareContext;
            action?.Invoke(new ExtendedNodeBase
            {
                FullName = node.FullName,
                FullNameWithPrefix = GetFullNameWithScope(node),
                ProjectName = node.GetParentOfKind(KindOfNode.Assembly)?.m_Name,
                IsThirdParty = node.IsThirdParty,
                ChangedAndInBothBuilds = compareContext != null && compareContext.WasChanged(node),
            });
        }

        /// <summary>
        /// The element of a scoped name ("Code:T:A.B.C:P:Proj", as GetFullNameWithScope writes it)
        /// or of a full name.
        /// </summary>
        public void GetCodeElementId(string fullname, Action<NodeBaseProxy> action)
        {
            var node = GetCodeElementByFullName(fullname) ?? allnodes.Values.FirstOrDefault(n => n.FullName == fullname);
            action?.Invoke(GetNodeBaseProxyFromNodeBase(node));
        }

        /// <summary>The nodes of all the paths between two elements, in one list.</summary>
        public void GetAllDependenciesPaths(int startNode, int endNode, Action<List<int>> action)
        {
            GetAllPaths(startNode, endNode, action);
        }

        /// <summary>
        /// Writes the project file the screens edited.
        /// </summary>
        public void SaveProject(string path, string content)
        {
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Opens the session on another analysis result of the current project.
        /// </summary>
        public void LoadSpecificAnalysis(string analysisPath)
        {
            var project = m_Kernel.GetCurrentProject() ?? GetProject(new NDepend.Core.ProjectImpl.ProjectRef("", m_currentProjectFile.ToAbsoluteFilePath(), DateTime.Now));
            var analysisResultRef = project?.GetAvailableAnalysisResultsRefs().FirstOrDefault(r => SamePath(r.AnalysisResultFilePath.ToString(), analysisPath));
            if (analysisResultRef == null)
            {
                m_ProxyNotifications.ProjectError("The analysis result {" + analysisPath + "} is not one of the project's.");
                return;
            }
            Recycle();
            m_Kernel.App.Loader.Load(new LoadingActionCollection { new LoadingAction_LoadAnalysisResult(AnalysisMode.Standalone, analysisResultRef) });
        }

        static bool SamePath(string a, string b)
        {
            return string.Equals(System.IO.Path.GetFullPath(a), System.IO.Path.GetFullPath(b), StringComparison.Ordinal);
        }

        /// <summary>
        /// Opens the session on the newer of the two analysis results with the older as its
        /// baseline: the older of the two becomes the baseline of the project in the screens.
        /// </summary>
        public void CompareAnalyses(string firstproject, string firstanalysis, string secondproject, string secondanalysis)
        {
            var project = GetProject(new NDepend.Core.ProjectImpl.ProjectRef("", secondproject.ToAbsoluteFilePath(), DateTime.Now));
            var refs = project?.GetAvailableAnalysisResultsRefs();
            var newer = refs?.FirstOrDefault(r => SamePath(r.AnalysisResultFilePath.ToString(), secondanalysis));
            if (newer == null)
            {
                m_ProxyNotifications.ProjectError("The analysis result {" + secondanalysis + "} is not one of the project's.");
                return;
            }
            var first = refs.FirstOrDefault(r => SamePath(r.AnalysisResultFilePath.ToString(), firstanalysis));
            if (first != null && first.Date > newer.Date)
            {
                firstanalysis = newer.AnalysisResultFilePath.ToString();
                newer = first;
            }
            project.BaselineInUI.ProjectMode = NDepend.Project.BaselineProjectMode.CurrentProject;
            project.BaselineInUI.AnalysisResultMode = NDepend.Project.BaselineAnalysisResultMode.ParticularAnalysisResult;
            project.BaselineInUI.ParticularAnalysisResultFilePath = firstanalysis.ToAbsoluteFilePath();
            m_currentProjectFile = secondproject;
            Recycle();
            m_Kernel.App.Loader.Load(new LoadingActionCollection { new LoadingAction_LoadAnalysisResult(AnalysisMode.Standalone, newer) });
        }

        /// <summary>
        /// The log of the analysis that wrote the session's result (IxlaVelAnalysisLog.txt in the
        /// output folder, one "category: message" a line).
        /// </summary>
        public void GetLogs(Action<List<CLogEntry>> action)
        {
            var logs = new List<CLogEntry>();
            var logPath = System.IO.Path.Combine(m_Kernel.GetCurrentProject().GetOutputDirectoryAbsolutePath().ToString(), AnalysisLogFileName);
            if (File.Exists(logPath))
            {
                foreach (var line in File.ReadAllLines(logPath))
                {
                    int colon = line.IndexOf(": ", StringComparison.Ordinal);
                    var kind = colon > 0 && Enum.TryParse(line.Substring(0, colon), out LogKind k) ? k : LogKind.Info;
                    logs.Add(new CLogEntry { Kind = kind, Message = colon > 0 ? line.Substring(colon + 2) : line });
                }
            }
            action?.Invoke(logs);
        }

        internal const string AnalysisLogFileName = "IxlaVelAnalysisLog.txt";

        /// <summary>
        /// The elements the element is linked to, grouped in connected components of the
        /// dependency graph of its children (both directions of use count): "Component 1" ...
        /// </summary>
        public void CalculateConnectedComponents(int nodeId, Action<Dictionary<string, List<NodeBaseProxy>>> action)
        {
            var result = new Dictionary<string, List<NodeBaseProxy>>();
            if (!allnodes.TryGetValue(nodeId, out var node))
            {
                action?.Invoke(result);
                return;
            }
            var members = new HashSet<NodeBase>(GetLogicalChildren(node));
            var seen = new HashSet<NodeBase>();
            foreach (var start in members.OrderBy(n => n.m_Name))
            {
                if (!seen.Add(start)) continue;
                var component = new List<NodeBaseProxy>();
                var stack = new Stack<NodeBase>();
                stack.Push(start);
                while (stack.Count > 0)
                {
                    var current = stack.Pop();
                    component.Add(GetNodeBaseProxyFromNodeBase(current));
                    foreach (var next in current.NodesThatIUse.Concat(current.NodesWhichUseMe))
                    {
                        if (members.Contains(next) && seen.Add(next))
                            stack.Push(next);
                    }
                }
                result["Component " + (result.Count + 1)] = component;
            }
            action?.Invoke(result);
        }

        /// <summary>
        /// The timeout of a query, in seconds: the CodeQueryTimeout of the project file's
        /// ProjectParserSettings, beside its RowsPerPage (30 when it has none).
        /// </summary>
        public void GetCodeQueryTimeout(Action<int> action)
        {
            action?.Invoke(CodeQueryTimeout);
        }

        internal int CodeQueryTimeout
        {
            get
            {
                var settings = File.Exists(m_currentProjectFile) ? System.Xml.Linq.XDocument.Load(m_currentProjectFile).Root?.Element("ProjectParserSettings") : null;
                return int.TryParse((string)settings?.Attribute("CodeQueryTimeout"), out int timeout) ? timeout : 30;
            }
        }

        public void SaveCodeQueryTimeout(int codeQueryTimeout)
        {
            var document = System.Xml.Linq.XDocument.Load(m_currentProjectFile);
            var settings = document.Root.Element("ProjectParserSettings");
            if (settings == null)
                document.Root.Add(settings = new System.Xml.Linq.XElement("ProjectParserSettings"));
            settings.SetAttributeValue("CodeQueryTimeout", codeQueryTimeout);
            document.Save(m_currentProjectFile);
        }

        public void SetCurrentLanguage(string language)
        {
            m_Kernel.App.Options.CurrentLanguage = language;
        }

        readonly Dictionary<string, HashSet<int>> m_Scopes = new Dictionary<string, HashSet<int>>();

        /// <summary>The elements of a scope the screens defined, by the scope's name.</summary>
        public void ScopeChanged(string name, HashSet<int> elements)
        {
            m_Scopes[name] = elements;
        }

        /// <summary>
        /// The prompt for the AI about a method: the context of the method, then the directives.
        /// </summary>
        public void GetPromptMessage(int nodeId, AiPromptConfig promptConfig, PromptContextConfig promptContext, AITag tag, string extraContext, int line, Action<string> action)
        {
            if (!allnodes.TryGetValue(nodeId, out var node) || !(node is IMethod method)) return;
            action?.Invoke(BuildPromptContext(method, promptContext) + "\n" + BuildDirectives(promptConfig, method, tag, extraContext, line));
        }

        /// <summary>
        /// What the quality insights page shows for the application (or the elements of the
        /// named scope): for each insight, how many elements or issues its query finds and their debt.
        /// </summary>
        public void GetQualityInsights(string scope, Action<InsightsData> action)
        {
            m_Scopes.TryGetValue(scope ?? "", out var scopeIds);
            Func<ICodeElement, bool> inScope = e => scopeIds == null || scopeIds.Contains(e.UniqueID);
            var types = JustMyCodeNew.Types.Where(t => inScope(t)).ToList();
            var methods = JustMyCodeNew.Methods.Where(m => inScope(m)).ToList();
            var fields = JustMyCodeNew.Fields.Where(f => inScope(f)).ToList();
            Func<IEnumerable<ICodeElement>, string, InsightAction> insight = (elements, query) =>
            {
                var list = elements.ToList();
                var debt = IssuesSet == null ? TimeSpan.Zero : list.Aggregate(TimeSpan.Zero, (d, e) => d + IssuesSet.AllDebtIn(e).Value);
                return new InsightAction { Count = list.Count, Debt = DebtFormatter.ToString(debt), Query = query };
            };
            var compare = CompareContext;
            var added = new HashSet<IIssue>(compare == null ? Enumerable.Empty<IIssue>() : IssuesSetDiff?.AllIssuesAdded ?? Enumerable.Empty<IIssue>());
            var issues = IssuesSet == null ? new List<IIssue>() : IssuesSet.AllIssues.Where(i => inScope(i.CodeElement)).ToList();
            Func<ICodeElement, bool> isNew = e => compare != null && compare.WasAdded(e);
            Func<IMethod, bool> mostUsed = m => m.NbMethodsCallingMe > 5;
            Func<IType, bool> notCohesive = t => t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10;
            var coverage = IsCoverageAvailable;
            // The insights on code elements: the property, the elements, and the query that selects them.
            // Limits as the code insights use them (big methods > 50 lines, most big types > 500, complex > 15,
            // coupled > 20 and > 25 methods called, most used > 5 callers, not cohesive), the refactoring
            // prompt (> 10 parameters or variables) and the MISRA rules (> 6 parameters).
            var onElements = new (string Name, IEnumerable<ICodeElement> Elements, string Query)[]
            {
                ("BigClasses", types.Where(t => t.NbLinesOfCode > 200), "from t in JustMyCode.Types where t.NbLinesOfCode > 200 select t"),
                ("MostBigClasses", types.Where(t => t.NbLinesOfCode > 500), "from t in JustMyCode.Types where t.NbLinesOfCode > 500 select t"),
                ("ClassesWithManyMethods", types.Where(t => t.NbMethods > 20), "from t in JustMyCode.Types where t.NbMethods > 20 select t"),
                ("ClassesWithTooManyMethods", types.Where(t => t.NbMethods > 40), "from t in JustMyCode.Types where t.NbMethods > 40 select t"),
                ("ClassesWithManyFields", types.Where(t => t.NbFields > 10), "from t in JustMyCode.Types where t.NbFields > 10 select t"),
                ("ClassesWithTooManyFields", types.Where(t => t.NbFields > 20), "from t in JustMyCode.Types where t.NbFields > 20 select t"),
                ("ClassesWithManyBases", types.Where(t => t.DepthOfInheritance > 5), "from t in JustMyCode.Types where t.DepthOfInheritance > 5 select t"),
                ("ClassesWithTooManyBases", types.Where(t => t.DepthOfInheritance > 8), "from t in JustMyCode.Types where t.DepthOfInheritance > 8 select t"),
                ("ClassesWithPoorCohesion", types.Where(t => t.LCOM > 0.8), "from t in JustMyCode.Types where t.LCOM > 0.8 select t"),
                ("ClassesWithVeryPoorCohesion", types.Where(t => t.LCOM > 0.95), "from t in JustMyCode.Types where t.LCOM > 0.95 select t"),
                ("NewClassesWithPoorCohesion", types.Where(t => t.LCOM > 0.8 && isNew(t)), "from t in JustMyCode.Types where t.LCOM > 0.8 && t.WasAdded() select t"),
                ("NewClassesWithVeryPoorCohesion", types.Where(t => t.LCOM > 0.95 && isNew(t)), "from t in JustMyCode.Types where t.LCOM > 0.95 && t.WasAdded() select t"),
                ("SRPClasses", types.Where(notCohesive), "from t in JustMyCode.Types where t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10 select t"),
                ("ManySRPClasses", types.Where(t => notCohesive(t) && t.NbTypesUsed > 15), "from t in JustMyCode.Types where t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10 && t.NbTypesUsed > 15 select t"),
                ("NewSRPClasses", types.Where(t => notCohesive(t) && isNew(t)), "from t in JustMyCode.Types where t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10 && t.WasAdded() select t"),
                ("NewManySRPClasses", types.Where(t => notCohesive(t) && t.NbTypesUsed > 15 && isNew(t)), "from t in JustMyCode.Types where t.LCOM > 0.8 && t.NbMethods > 10 && t.NbFields > 10 && t.NbTypesUsed > 15 && t.WasAdded() select t"),
                ("ComplexMethods", methods.Where(m => m.CyclomaticComplexity > 15), "from m in JustMyCode.Methods where m.CyclomaticComplexity > 15 select m"),
                ("MostComplexMethods", methods.Where(m => m.CyclomaticComplexity > 15 && mostUsed(m)), "from m in JustMyCode.Methods where m.CyclomaticComplexity > 15 && m.NbMethodsCallingMe > 5 select m"),
                ("HighlyCoupledMethods", methods.Where(m => m.NbMethodsCalled > 20), "from m in JustMyCode.Methods where m.NbMethodsCalled > 20 select m"),
                ("TooHighlyCoupledMethods", methods.Where(m => m.NbMethodsCalled > 25), "from m in JustMyCode.Methods where m.NbMethodsCalled > 25 select m"),
                ("NewHighlyCoupledMethods", methods.Where(m => m.NbMethodsCalled > 20 && isNew(m)), "from m in JustMyCode.Methods where m.NbMethodsCalled > 20 && m.WasAdded() select m"),
                ("NewTooHighlyCoupledMethods", methods.Where(m => m.NbMethodsCalled > 25 && isNew(m)), "from m in JustMyCode.Methods where m.NbMethodsCalled > 25 && m.WasAdded() select m"),
                ("MethodsWithManyParams", methods.Where(m => m.NbParameters > 6), "from m in JustMyCode.Methods where m.NbParameters > 6 select m"),
                ("MethodsWithTooManyParams", methods.Where(m => m.NbParameters > 10), "from m in JustMyCode.Methods where m.NbParameters > 10 select m"),
                ("MethodsWithManyVars", methods.Where(m => m.NbVariables > 6), "from m in JustMyCode.Methods where m.NbVariables > 6 select m"),
                ("MethodsWithTooManyVars", methods.Where(m => m.NbVariables > 10), "from m in JustMyCode.Methods where m.NbVariables > 10 select m"),
                ("NotWellCoveredMethods", methods.Where(m => coverage && m.PercentageCoverage < 30), "from m in JustMyCode.Methods where m.PercentageCoverage < 30 select m"),
                ("NotCoveredMostUsed", methods.Where(m => coverage && mostUsed(m) && m.PercentageCoverage == 0), "from m in JustMyCode.Methods where m.NbMethodsCallingMe > 5 && m.PercentageCoverage == 0 select m"),
                ("ClassesNaming", types.Where(t => !char.IsUpper(t.SimpleName[0])), "from t in JustMyCode.Types where !char.IsUpper(t.SimpleName[0]) select t"),
                ("MethodsNaming", methods.Where(m => !m.IsConstructor && !m.IsClassConstructor && !char.IsLower(m.SimpleName[0])), "from m in JustMyCode.Methods where !m.IsConstructor && !m.IsClassConstructor && !char.IsLower(m.SimpleName[0]) select m"),
                ("FieldsNaming", fields.Where(f => !(f.IsStatic && f.IsInitOnly) && !char.IsLower(f.SimpleName[0])), "from f in JustMyCode.Fields where !(f.IsStatic && f.IsInitOnly) && !char.IsLower(f.SimpleName[0]) select f"),
                ("NotCommentedBigMethods", methods.Where(m => m.NbLinesOfCode > 50 && m.NbLinesOfComment == 0), "from m in JustMyCode.Methods where m.NbLinesOfCode > 50 && m.NbLinesOfComment == 0 select m"),
                ("PartiallyCommentedBigMethods", methods.Where(m => m.NbLinesOfCode > 50 && m.NbLinesOfComment > 0 && m.PercentageComment < 20), "from m in JustMyCode.Methods where m.NbLinesOfCode > 50 && m.NbLinesOfComment > 0 && m.PercentageComment < 20 select m"),
                ("NotCommentedComplexMethods", methods.Where(m => m.CyclomaticComplexity > 15 && m.NbLinesOfComment == 0), "from m in JustMyCode.Methods where m.CyclomaticComplexity > 15 && m.NbLinesOfComment == 0 select m"),
                ("PartiallyCommentedComplexMethods", methods.Where(m => m.CyclomaticComplexity > 15 && m.NbLinesOfComment > 0 && m.PercentageComment < 20), "from m in JustMyCode.Methods where m.CyclomaticComplexity > 15 && m.NbLinesOfComment > 0 && m.PercentageComment < 20 select m"),
                ("NotCommentedBigTypes", types.Where(t => t.NbLinesOfCode > 200 && t.NbLinesOfComment == 0), "from t in JustMyCode.Types where t.NbLinesOfCode > 200 && t.NbLinesOfComment == 0 select t"),
                ("PartiallyCommentedBigTypes", types.Where(t => t.NbLinesOfCode > 200 && t.NbLinesOfComment > 0 && t.PercentageComment < 20), "from t in JustMyCode.Types where t.NbLinesOfCode > 200 && t.NbLinesOfComment > 0 && t.PercentageComment < 20 select t"),
                ("NotCommentedAbstractTypes", types.Where(t => t.IsAbstract && t.NbLinesOfComment == 0), "from t in JustMyCode.Types where t.IsAbstract && t.NbLinesOfComment == 0 select t"),
                ("PartiallyCommentedAbstractTypes", types.Where(t => t.IsAbstract && t.NbLinesOfComment > 0 && t.PercentageComment < 20), "from t in JustMyCode.Types where t.IsAbstract && t.NbLinesOfComment > 0 && t.PercentageComment < 20 select t"),
            };
            // The insights on issues: the property, the issues, and the query that selects them.
            Func<IIssue, bool> inMostUsed = i => i.CodeElement.IsMethod && mostUsed(i.CodeElement.AsMethod);
            const string mostUsedIssue = " && i.CodeElement.IsMethod && i.CodeElement.AsMethod.NbMethodsCallingMe > 5";
            var onIssues = new List<(string Name, IEnumerable<IIssue> Issues, string Query)>
            {
                ("CriticalIssues", issues.Where(i => i.Severity >= NDepend.TechnicalDebt.Severity.Critical), "from i in Issues where i.Severity >= Severity.Critical select i"),
                // No issue is marked tolerated, so every high issue is an untolerated one.
                ("NotTolaretedHighIssues", issues.Where(i => i.Severity == NDepend.TechnicalDebt.Severity.High), "from i in Issues where i.Severity == Severity.High select i"),
                ("HighIssuesInMostUsed", issues.Where(i => i.Severity == NDepend.TechnicalDebt.Severity.High && inMostUsed(i)), "from i in Issues where i.Severity == Severity.High" + mostUsedIssue + " select i"),
                ("MediumIssuesInMostUsed", issues.Where(i => i.Severity == NDepend.TechnicalDebt.Severity.Medium && inMostUsed(i)), "from i in Issues where i.Severity == Severity.Medium" + mostUsedIssue + " select i"),
                ("NewHighIssuesInMostUsed", issues.Where(i => i.Severity == NDepend.TechnicalDebt.Severity.High && inMostUsed(i) && added.Contains(i)), "from i in Issues where i.Severity == Severity.High" + mostUsedIssue + " && i.WasAdded() select i"),
                ("NewMediumIssuesInMostUsed", issues.Where(i => i.Severity == NDepend.TechnicalDebt.Severity.Medium && inMostUsed(i) && added.Contains(i)), "from i in Issues where i.Severity == Severity.Medium" + mostUsedIssue + " && i.WasAdded() select i"),
            };
            foreach (var severity in new[] { "Critical", "High", "Medium", "Low" })
            {
                var level = Enum.Parse<NDepend.TechnicalDebt.Severity>(severity);
                Func<IIssue, bool> ofLevel = i => severity == "Critical" ? i.Severity >= level : i.Severity == level;
                var test = "i.Severity " + (severity == "Critical" ? ">=" : "==") + " Severity." + severity;
                if (severity == "Medium" || severity == "Low")
                    onIssues.Add((severity + "Issues", issues.Where(ofLevel), "from i in Issues where " + test + " select i"));
                onIssues.Add(("New" + severity + "Issues", issues.Where(i => ofLevel(i) && added.Contains(i)), "from i in Issues where " + test + " && i.WasAdded() select i"));
                // One issue per rule and source file the new issues of the level break.
                onIssues.Add(("New" + severity + "RulesIssues", issues.Where(i => ofLevel(i) && added.Contains(i)).GroupBy(i => i.Rule.Name + "|" + (i.SourceFileDeclAvailable ? i.SourceDecl.SourceFile.FilePath.ToString() : "")).Select(g => g.First()),
                    "from i in Issues where " + test + " && i.WasAdded() group i by i.Rule.Name + \"|\" + (i.SourceFileDeclAvailable ? i.SourceDecl.SourceFile.FilePath.ToString() : \"\") into g select g.First()"));
            }
            var data = new InsightsData();
            foreach (var (name, elements, query) in onElements)
                typeof(InsightsData).GetProperty(name).SetValue(data, insight(elements, query));
            foreach (var (name, found, query) in onIssues)
            {
                var list = found.ToList();
                var debt = list.Aggregate(TimeSpan.Zero, (d, i) => d + i.Debt.Value);
                typeof(InsightsData).GetProperty(name).SetValue(data, new InsightAction { Count = list.Count, Debt = DebtFormatter.ToString(debt), Query = query });
            }
            action?.Invoke(data);
        }
    }
}
