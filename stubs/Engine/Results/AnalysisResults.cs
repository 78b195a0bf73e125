// Stand-in for the engine's analysis results (NDepend.Core.AnalysisImpl): the stored result of an
// analysis (its code model), the comparison of two results by full name
// (NDepend.Core.CodeModelComparison), the baselines a result is compared with
// (NDepend.Core.AnalysisImpl.BaselineStore), the trend metrics files and the HTML report.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using NDepend.Analysis;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.IOAndSerialization;
using NDepend.Issue;
using NDepend.Path;

namespace NDepend.Core.Results
{
    public static class AnalysisResultStore
    {
        public static void Save(NodeApplication codeBase, IAbsoluteFilePath filePath) => ObjectGraphSerializer.Save(codeBase, filePath.ToString());

        public static NodeApplication Load(IAbsoluteFilePath filePath)
        {
            var codeBase = (NodeApplication)ObjectGraphSerializer.Load(filePath.ToString());
            codeBase.AnalysisResultFilePath = filePath;
            return codeBase;
        }
    }

    /// <summary>
    /// The trend metrics of an analysis, appended as one R row to TrendMetrics/Metrics.xml in the
    /// output folder (the format MetricsProvider.LoadMetrics reads: a MetricIndex of names, and rows
    /// of values separated by '|' in that order).
    /// </summary>
    public static class TrendMetricsStore
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        public static void Append(IAbsoluteDirectoryPath outputDir, DateTime date, string label, IList<KeyValuePair<string, double>> metrics)
        {
            var dir = System.IO.Path.Combine(outputDir.ToString(), "TrendMetrics");
            Directory.CreateDirectory(dir);
            var file = System.IO.Path.Combine(dir, "Metrics.xml");
            var doc = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("TrendMetrics", new XElement("MetricIndex"), new XElement("Rows")));
            var index = doc.Root.Element("MetricIndex");
            var names = index.Elements("Metric").Select(m => (string)m.Attribute("Name")).ToList();
            foreach (var metric in metrics.Where(m => !names.Contains(m.Key)))
            {
                names.Add(metric.Key);
                index.Add(new XElement("Metric", new XAttribute("Name", metric.Key)));
            }
            var values = names.Select(n => metrics.Where(m => m.Key == n).Select(m => m.Value.ToString(CultureInfo.CurrentCulture)).FirstOrDefault() ?? "");
            doc.Root.Element("Rows").Add(new XElement("R", new XAttribute("D", date.ToString(DateFormat, CultureInfo.InvariantCulture)), new XAttribute("L", label ?? ""), new XAttribute("V", string.Join("|", values))));
            doc.Save(file);
        }
    }

    /// <summary>The HTML report of an analysis (IxlaVelReport.html in the output folder): the metrics, the quality gates and the rules with issues, each when its section is enabled, without the rules and gates of the groups not shown in the report.</summary>
    public static class HtmlReport
    {
        public static void Write(IAbsoluteFilePath reportPath, string projectName, DateTime date, IList<KeyValuePair<string, double>> metrics, IIssuesSet issuesSet, NDepend.Project.ReportSections sections, ICollection<string> hidden)
        {
            string E(object o) => WebUtility.HtmlEncode(o?.ToString() ?? "");
            var sb = new StringBuilder();
            sb.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>").Append(E(projectName)).Append("</title></head><body>");
            sb.Append("<h1>").Append(E(projectName)).Append("</h1><p>Analysis of ").Append(E(date.ToString("yyyy-MM-dd HH:mm"))).Append("</p>");
            if (sections.HasFlag(NDepend.Project.ReportSections.ApplicationMetrics))
            {
                sb.Append("<h2>Metrics</h2><table>");
                foreach (var m in metrics) sb.Append("<tr><td>").Append(E(m.Key)).Append("</td><td>").Append(E(m.Value)).Append("</td></tr>");
                sb.Append("</table>");
            }
            if (sections.HasFlag(NDepend.Project.ReportSections.QualityGates))
            {
                sb.Append("<h2>Quality Gates</h2><table>");
                foreach (var g in issuesSet.AllQualityGates.Where(g => !hidden.Contains(g.Name))) sb.Append("<tr><td>").Append(E(g.Name)).Append("</td><td>").Append(E(g.ValueString)).Append("</td><td>").Append(E(g.Status)).Append("</td></tr>");
                sb.Append("</table>");
            }
            if (sections.HasFlag(NDepend.Project.ReportSections.CodeRules))
            {
                sb.Append("<h2>Rules violated</h2><table>");
                foreach (var r in issuesSet.AllRules.Where(r => issuesSet.IsViolated(r) && !hidden.Contains(r.Name))) sb.Append("<tr><td>").Append(E(r.Name)).Append("</td><td>").Append(issuesSet.Issues(r).Count).Append(" issues</td></tr>");
                sb.Append("</table>");
            }
            sb.Append("</body></html>");
            File.WriteAllText(reportPath.ToString(), sb.ToString());
        }
    }
}

namespace NDepend.Core.CodeModelComparison
{
    public interface ICompareContextInternal
    {
        bool WasAdded(NodeBase node);
        bool CodeWasChanged(NodeBase node);
    }

    /// <summary>Two analyses of the same code compared element by element; elements match by full name and kind.</summary>
    public sealed class CompareContext : ICompareContext, ICompareContextInternal
    {
        readonly Dictionary<string, ICodeElement> m_Older, m_Newer;

        public CompareContext(ICodeBase older, ICodeBase newer)
        {
            OlderCodeBase = older;
            NewerCodeBase = newer;
            m_Older = Index(older);
            m_Newer = Index(newer);
        }

        /// <summary>A package container has the kind and full name of its root package ("q" of q and q.sub): its key is marked apart.</summary>
        static string Key(ICodeElement e) => (e is NodeBase n ? n.m_KindOfNode.ToString() : e.GetType().Name) + (e is NodePackageContainer ? "/" : ":") + e.FullName;

        static Dictionary<string, ICodeElement> Index(ICodeBase codeBase)
        {
            var index = new Dictionary<string, ICodeElement>();
            if (codeBase == null) return index;
            foreach (var e in codeBase.CodeElements) index[Key(e)] = e;
            return index;
        }

        bool InOlder(ICodeElement e) => e != null && m_Older.TryGetValue(Key(e), out var x) && x == e;
        ICodeElement Other(ICodeElement e) => e == null ? null : (InOlder(e) ? m_Newer : m_Older).TryGetValue(Key(e), out var other) ? other : null;
        ICodeElement Newer(ICodeElement e) => InOlder(e) ? Other(e) : (m_Newer.ContainsKey(Key(e)) ? e : null);
        ICodeElement Older(ICodeElement e) => InOlder(e) ? e : Other(e);

        /// <summary>What the element's code is: its size and, for a method, its complexity, the hash of its body and what it calls.</summary>
        static string Signature(ICodeElement e)
        {
            var loc = (e as ICodeContainer)?.NbLinesOfCode ?? (e as IMethod)?.NbLinesOfCode;
            var used = e is NodeBase n ? string.Join(",", n.NodesThatIUse.Select(u => u.FullName).OrderBy(s => s)) : "";
            return loc + "/" + (e as IMethod)?.CyclomaticComplexity + "/" + (e as NodeMethod)?.ILHash + "/" + used;
        }

        public ICodeBase NewerCodeBase { get; }
        public ICodeBase OlderCodeBase { get; }
        public T NewerVersion<T>(T codeElement) where T : class, ICodeElement => Newer(codeElement) as T;
        public T OlderVersion<T>(T codeElement) where T : class, ICodeElement => Older(codeElement) as T;
        public T MeInOtherBuild<T>(T codeElement) where T : class, ICodeElement => Other(codeElement) as T;
        public bool IsInNewerBuild(ICodeElement codeElement) => Newer(codeElement) != null;
        public bool IsInOlderBuild(ICodeElement codeElement) => Older(codeElement) != null;
        public bool IsPresentInBothBuilds(ICodeElement codeElement) => IsInNewerBuild(codeElement) && IsInOlderBuild(codeElement);
        public bool WasAdded(ICodeElement codeElement) => IsInNewerBuild(codeElement) && !IsInOlderBuild(codeElement);
        public bool WasRemoved(ICodeElement codeElement) => IsInOlderBuild(codeElement) && !IsInNewerBuild(codeElement);

        public bool WasChanged(ICodeElement codeElement)
        {
            if (!IsPresentInBothBuilds(codeElement)) return false;
            var newer = Newer(codeElement);
            var older = Older(codeElement);
            if (Signature(newer) != Signature(older)) return true;
            return newer is ICodeElementParent parent && parent.RecursiveChildren.Any(c => !IsPresentInBothBuilds(c) || Signature(c) != Signature(Older(c)))
                || older is ICodeElementParent olderParent && olderParent.RecursiveChildren.Any(c => !IsPresentInBothBuilds(c));
        }

        static bool IsUsed(ICodeElement e) => e is NodeBase n && n.m_NodesWhichUseMe.Count > 0;
        /// <summary>Used in the newer build, and absent or not used in the older one (and the reverse).</summary>
        public bool IsUsedRecently(ICodeElement codeElement) => IsUsed(Newer(codeElement)) && !IsUsed(Older(codeElement));
        public bool IsNotUsedAnymore(ICodeElement codeElement) => IsUsed(Older(codeElement)) && !IsUsed(Newer(codeElement));
        public bool CodeWasChanged(ICodeContainer codeContainer) => WasChanged(codeContainer);
        public bool CommentsWereChanged(ICodeContainer codeContainer) => IsPresentInBothBuilds(codeContainer) && ((NodeBase)Newer(codeContainer)).NbLinesOfComment != ((NodeBase)Older(codeContainer)).NbLinesOfComment;
        public bool VisibilityWasChanged(IMember member) => IsPresentInBothBuilds(member) && ((IMember)Newer(member)).Visibility != ((IMember)Older(member)).Visibility;
        public bool BecameObsolete(IMember member) => IsPresentInBothBuilds(member) && ((NodeBase)Newer(member)).IsObsolete && !((NodeBase)Older(member)).IsObsolete;
        public bool IsUsedDifferently(ICodeElementParent codeElementParent) => WasChanged(codeElementParent);

        IEnumerable<string> Files(ICodeBase codeBase) => codeBase?.SourceFiles.Select(f => f.FilePath.ToString()) ?? Enumerable.Empty<string>();
        public bool WasChanged(IAbsoluteFilePath sourceFilePath) => Files(NewerCodeBase).Contains(sourceFilePath.ToString()) && Files(OlderCodeBase).Contains(sourceFilePath.ToString())
            && NewerCodeBase.CodeElements.OfType<NodeBase>().Where(e => e.SourceFileDeclAvailable && e.SourceDecl.SourceFile.FilePath.ToString() == sourceFilePath.ToString()).Any(WasChanged);
        public bool WasAdded(IAbsoluteFilePath sourceFilePath) => Files(NewerCodeBase).Contains(sourceFilePath.ToString()) && !Files(OlderCodeBase).Contains(sourceFilePath.ToString());
        public bool WasRemoved(IAbsoluteFilePath sourceFilePath) => !Files(NewerCodeBase).Contains(sourceFilePath.ToString()) && Files(OlderCodeBase).Contains(sourceFilePath.ToString());
        static bool Under(string file, IAbsoluteDirectoryPath dir) => file.StartsWith(dir.ToString().TrimEnd('/') + "/", StringComparison.Ordinal);
        public bool WasChanged(IAbsoluteDirectoryPath sourceDirPath) => Files(NewerCodeBase).Where(f => Under(f, sourceDirPath)).Any(f => WasChanged(f.ToAbsoluteFilePath()) || WasAdded(f.ToAbsoluteFilePath()));
        public bool WasAdded(IAbsoluteDirectoryPath sourceDirPath) => Files(NewerCodeBase).Any(f => Under(f, sourceDirPath)) && !Files(OlderCodeBase).Any(f => Under(f, sourceDirPath));
        public bool WasRemoved(IAbsoluteDirectoryPath sourceDirPath) => !Files(NewerCodeBase).Any(f => Under(f, sourceDirPath)) && Files(OlderCodeBase).Any(f => Under(f, sourceDirPath));

        public bool WasAdded(NodeBase node) => WasAdded((ICodeElement)node);
        public bool CodeWasChanged(NodeBase node) => WasChanged(node);
    }
}

namespace NDepend.Core.AnalysisImpl.BaselineStore
{
    using NDepend.Core.ProjectImpl;

    public enum BaselineStoreItemKind
    {
        Available,
        NotAvailable,
    }

    public static class BaselineStoreItemKindHelpers
    {
        public static bool IsAvailable(BaselineStoreItemKind kind) => kind == BaselineStoreItemKind.Available;
    }

    public sealed class BaselineStoreItem
    {
        public BaselineStoreItemKind Kind { get; internal set; }
        public TimeSpan DeltaRepresented { get; internal set; }
        public IAnalysisResultRef AnalysisResultRef { get; internal set; }
    }

    public static class BaselineStoreHelpers
    {
        /// <summary>The older results of the same project a result can be compared with, most recent first.</summary>
        public static BaselineStoreItem[] GetBaselineStoreItems(NDepend.Project.IProject project, DateTime now, IAnalysisResultRef current, IAnalysisResultRef fromCompareWith)
        {
            var before = (fromCompareWith ?? current)?.Date ?? now;
            return ProjectHelper.GetAvailableAnalysisResultsRefs(project)
                .Where(r => r.Date < before)
                .Select(r => new BaselineStoreItem { Kind = BaselineStoreItemKind.Available, DeltaRepresented = now - r.Date, AnalysisResultRef = r })
                .ToArray();
        }

        /// <summary>
        /// The result a new result is compared with: as the project's baseline settings say (the UI's unless
        /// given; by default the most recent older one), among the results of the other project but the current one for AnotherProject.
        /// </summary>
        public static IAnalysisResultRef GetBaselineRef(IAnalysisResultRef current, NDepend.Project.IProjectBaseline baseline = null)
        {
            var project = current.Project;
            baseline = baseline ?? project.BaselineInUI;
            if (baseline.ProjectMode == NDepend.Project.BaselineProjectMode.DontCompare) return null;
            var another = baseline.ProjectMode == NDepend.Project.BaselineProjectMode.AnotherProject;
            if (another && !ProjectHelper.TryLoadProjectFromFile(baseline.OtherProjectFilePath as IAbsoluteFilePath, out project, out _)) return null;
            var older = ProjectHelper.GetAvailableAnalysisResultsRefs(project).Where(r => another ? r.AnalysisResultFilePath.ToString() != current.AnalysisResultFilePath.ToString() : r.Date < current.Date).ToList();
            switch (baseline.AnalysisResultMode)
            {
                case NDepend.Project.BaselineAnalysisResultMode.NDaysAgoAnalysisResult:
                    return older.FirstOrDefault(r => r.Date <= current.Date.AddDays(-baseline.AnalysisResultCreatedNDaysAgo)) ?? older.LastOrDefault();
                case NDepend.Project.BaselineAnalysisResultMode.ParticularAnalysisResult:
                    return older.FirstOrDefault(r => r.AnalysisResultFilePath.ToString() == baseline.ParticularAnalysisResultFilePath?.ToString()) ?? older.FirstOrDefault();
                default:
                    return older.FirstOrDefault();
            }
        }
    }
}
