/*
 * Supplies a host with fixed platform resources: streams and text read from resources embedded in
 * this assembly, a compiled report stylesheet, query templates and query source strings, trend
 * metric names, menu group names and a chart settings XML document. Most members hold no state,
 * and each get returns a literal, formats a template or opens a new resource stream. Instance
 * state is limited to two lazily filled caches: the compiled stylesheet and the report file
 * hierarchy. Resource-backed members find their data by fully qualified manifest resource names,
 * and the report copy combines a shared resource prefix with a list of root file names. The delta
 * queries compare the current code base with the baseline and return new minus old.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using NDepend.Helpers.FileHierarchy;
using NDepend.Path;

namespace GalroRix.Platform.Java.Resources;

/// <summary>
/// Implements the platform resources contract from constants and embedded resources. Callers may
/// use members in any order, because each member either needs nothing prepared or fills its own
/// cache on first use.
/// </summary>
internal class PlatformResources : NDepend.Platform.IPlatformResources
{
    /// <summary>
    /// Holds the compiled stylesheet after the first get of DefaultReportXsl. It is null until then
    /// and is never cleared, so every later get on this instance returns this same transform.
    /// </summary>
    private XslCompiledTransform? m_DefaultReportXsl;
    /// <summary>
    /// Prefix shared by the embedded report files. It ends with a dot because manifest resource
    /// names join folder segments with dots, and the resource name used in
    /// GetReportJavaScriptContent starts with this same text.
    /// </summary>
    internal const string REPORT_RESOURCE_PREFIX = "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.Report.Embedded.";
    /// <summary>
    /// File hierarchy built from the embedded resources under REPORT_RESOURCE_PREFIX on the first
    /// TryCopyReportExtraFilesIn call, then reused by later calls on this instance.
    /// </summary>
    private FilesDirectoriesObject? m_ReportFilesHierachy;

    /// <summary>
    /// File names handed to the hierarchy builder together with the prefix. The list is static and
    /// shared by all instances, and it is read only when a hierarchy is first built, so editing it
    /// later has no effect on a hierarchy an instance has already cached.
    /// </summary>
    internal static readonly List<string> FILE_IN_ROOT_DIR_NAMES = new()
    {
        "NDependReport.css", "NDependReport.js"
    };

    public Stream HelpResourceStream
    {
        get
        {
            // Resources are looked up in the assembly that contains this class. Each get opens a
            // new stream that the caller must dispose. If no resource matches the name, the call
            // returns null, and the ! operator passes that null on unchanged.
            var asm = Assembly.GetExecutingAssembly();
            return asm.GetManifestResourceStream("ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.Help.xml")!;
        }
    }

    /// <summary>
    /// Picks one of two embedded query files. Only CQLinq selects the CQLinq file, and every other
    /// syntax value falls back to the CQL file, which is the same resource DefaultCQLQueries opens.
    /// Each call returns a fresh stream owned by the caller.
    /// </summary>
    public Stream GetDefaultQueries(NDepend.CodeQuery.KindOfCodeQuerySyntax kindOfCodeQuerySyntax)
    {
        var asm = Assembly.GetExecutingAssembly();
        return asm.GetManifestResourceStream(kindOfCodeQuerySyntax == NDepend.CodeQuery.KindOfCodeQuerySyntax.CQLinq ?
            "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.DefaultQueriesCQLinq.xml" :
            "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.DefaultCQLQueries.xml")!;
    }

    public Stream DefaultCQLQueries
    {
        get
        {
            // Opens the same resource that GetDefaultQueries returns for any non-CQLinq syntax, so
            // both entry points read identical content.
            var asm = Assembly.GetExecutingAssembly();
            return asm.GetManifestResourceStream("ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.DefaultCQLQueries.xml")!;
        }
    }

    public Stream DefaultReportXslOldStyle
    {
        get
        {
            // Opens a stylesheet stream that is distinct from the one compiled by
            // DefaultReportXsl. A caller that needs a transform from it must load the stream
            // itself.
            var asm = Assembly.GetExecutingAssembly();
            return asm.GetManifestResourceStream("ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.GalroRixReportOldStyle.xsl")!;
        }
    }

    /// <summary>
    /// Compiles the embedded report stylesheet lazily, once per instance, and then returns the
    /// cached transform, so the parse and compile cost is paid only on the first get.
    /// </summary>
    public XslCompiledTransform DefaultReportXsl
    {
        get
        {
            // On a cache hit the loaded transform is returned without touching the assembly again.
            if (m_DefaultReportXsl is not null)
            {
                return m_DefaultReportXsl;
            }

            m_DefaultReportXsl = new XslCompiledTransform();
            var asm = Assembly.GetExecutingAssembly();
            // Load parses and compiles the stylesheet read through an XmlReader over the resource
            // stream. The result stays in the field, so later gets skip this step.
            m_DefaultReportXsl.Load(XmlReader.Create(asm.GetManifestResourceStream("ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.GalroRixReport.xsl")!));
            return m_DefaultReportXsl;
        }
    }

    public Stream DefaultReportXslStream
    {
        get
        {
            var asm = Assembly.GetExecutingAssembly();
            // Returns a raw stream of another embedded stylesheet, separate from both the compiled
            // default and the old-style stream. As with the other stream members, each get opens a
            // new stream.
            return asm.GetManifestResourceStream("ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.IxlaVelReport2026.xsl")!;
        }
    }

    /// <summary>
    /// Fixed display name that is returned as is; nothing in this class builds a query from it.
    /// </summary>
    public string CRAPQueryName => "C.R.A.P method code metric";

    /// <summary>
    /// Sample query whose metric is the square of a method's cyclomatic complexity. A method with
    /// complexity 3 scores 9 and one with complexity 10 scores 100, and the descending order lists
    /// the highest scores first.
    /// </summary>
    public string CustomCodeQuery
    {
        get
        {
            return
@"// <Name>MyMetric</Name>
from m in Application.Methods
let myMetric = m.CyclomaticComplexity * m.CyclomaticComplexity
where myMetric != null
orderby myMetric descending
select new { m, myMetric }";
        }
    }

    /// <summary>
    /// The literal is a string.Format template in which {0} is replaced by the shared new-query
    /// name constant. Any other brace added to this text must be doubled, or string.Format throws a
    /// FormatException.
    /// </summary>
    public string NewQuery_String => string.Format(
@"// <Name>{0}</Name>
from 

// Consider using the Search by Criteria panel 
// to quickly generate a code query and then refine it:
// https://www.ndepend.com/docs/code-search
//
// Documentation:
// https://www.ndepend.com/features/cqlinq#CQL
// https://www.ndepend.com/docs/cqlinq-syntax
// https://www.ndepend.com/docs/cqlinq-features",
            NDepend.Core.CodeQueryImpl.InternalAPI.QueryConstants.NEW_QUERY_STRING_NAME);


    /// <summary>
    /// Follows the same template rule as NewQuery_String. The name constant fills the Name tag, and
    /// the text after from is left empty to be completed.
    /// </summary>
    public string NewRule_String => string.Format(
@"// <Name>{0}</Name>
warnif count > 0
from 

// Get inspired from default rules source code
// to write your own ones.
// https://www.ndepend.com/default-rules/NDepend-Rules-Explorer.html?ruleid=ND1000
//
// Documentation:
// https://www.ndepend.com/docs/cqlinq-syntax
// https://www.ndepend.com/docs/cqlinq-features",
            NDepend.Core.CodeQueryImpl.InternalAPI.QueryConstants.NEW_QUERY_STRING_NAME);


    /// <summary>
    /// Quality gate template. Inside the verbatim string the doubled quotes become single quotes,
    /// so the formatted header reads Name="..." with the new query name. With the thresholds shown,
    /// a value of 70 passes warnif value &gt; 50 but not failif value &gt; 100.
    /// </summary>
    public string NewQualityGate_String => string.Format(
@"// <QualityGate Name=""{0}"" Unit=""MyUnit"" />
failif value > 100 MyUnit
warnif value > 50 MyUnit
codeBase.Application.

// Get inspired from default quality gates source code
// to write your custom ones.
// https://www.ndepend.com/default-rules/NDepend-Rules-Explorer.html?ruleid=PercentageCoverage
//
// Documentation:
// https://www.ndepend.com/docs/quality-gates
// https://www.ndepend.com/docs/cqlinq-syntax
// https://www.ndepend.com/docs/cqlinq-features",
            NDepend.Core.CodeQueryImpl.InternalAPI.QueryConstants.NEW_QUERY_STRING_NAME);
    /// <summary>
    /// Trend metric template formatted the same way. Its header carries the name and the unit, but
    /// unlike the quality gate template it has no thresholds.
    /// </summary>
    public string NewTrendMetric_String => string.Format(
@"// <TrendMetric Name=""{0}"" Unit=""MyUnit"" />
codeBase.Application.

// Get inspired from default trend metrics source code
// to write your custom ones and plot them in a trend chart.
// https://www.ndepend.com/default-rules/NDepend-Rules-Explorer.html?ruleid=NbNewIssuesSinceBaseline

// Documentation:
// https://www.ndepend.com/docs/trend-monitoring
// https://www.ndepend.com/docs/cqlinq-syntax
// https://www.ndepend.com/docs/cqlinq-features",
            NDepend.Core.CodeQueryImpl.InternalAPI.QueryConstants.NEW_QUERY_STRING_NAME);

    /// <summary>
    /// The same text is the only element returned by GetGroupNamesForMenuTrend, so the two values
    /// stay equal only if they are edited together.
    /// </summary>
    public string TrendMetricsGroupName => "Trend Metrics";
    /// <summary>
    /// Reads the whole report script resource into one string. The using blocks dispose the reader
    /// and the stream even when reading throws. If the resource is missing, the null stream makes
    /// the StreamReader constructor throw ArgumentNullException.
    /// </summary>
    public string GetReportJavaScriptContent()
    {
        // This resource sits under REPORT_RESOURCE_PREFIX in the NDependReportFiles segment, and
        // its file name also appears in FILE_IN_ROOT_DIR_NAMES.
        const string resPath = "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.Report.Embedded.NDependReportFiles.NDependReport.js";
        using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resPath)!)
        using (var reader = new StreamReader(stream))
        {
            string content = reader.ReadToEnd();
            return content;
        }
    }

    /// <summary>
    /// Copies four embedded source-view files into dirOut, one after another. Each file is read
    /// fully as text and then written with File.WriteAllText, which creates the target or
    /// overwrites it. The steps run independently, so a failure on a later resource leaves the
    /// earlier files already written.
    /// </summary>
    public void OutputSrcJsCssFilesIn(string dirOut)
    {
        const string resPath1 = "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.Report.Embedded.SrcFiles.dark.css";
        using (var stream1 = Assembly.GetExecutingAssembly().GetManifestResourceStream(resPath1)!)
        using (var reader1 = new StreamReader(stream1))
        {
            string content1 = reader1.ReadToEnd();
            // The target path is plain string concatenation, so a dirOut of "out" gives
            // "out/dark.css". The directory must already exist, or WriteAllText throws
            // DirectoryNotFoundException.
            File.WriteAllText(dirOut + "/dark.css", content1);
        }

        const string resPath2 = "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.Report.Embedded.SrcFiles.src.css";
        using (var stream2 = Assembly.GetExecutingAssembly().GetManifestResourceStream(resPath2)!)
        using (var reader2 = new StreamReader(stream2))
        {
            string content2 = reader2.ReadToEnd();
            // Second copy step, using the same read-then-write pattern and the same path rule as
            // the stylesheet above.
            File.WriteAllText(dirOut + "/src.css", content2);
        }

        const string resPath3 = "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.Report.Embedded.SrcFiles.src.js";
        using (var stream3 = Assembly.GetExecutingAssembly().GetManifestResourceStream(resPath3)!)
        using (var reader3 = new StreamReader(stream3))
        {
            string content3 = reader3.ReadToEnd();
            // Third copy step, which writes the script file next to the two stylesheets.
            File.WriteAllText(dirOut + "/src.js", content3);
        }

        const string resPath4 = "ObveVio.Platform.Java.GalroRix.Platform.Java.Resources.Report.Embedded.SrcFiles.Intro.html";
        using (var stream4 = Assembly.GetExecutingAssembly().GetManifestResourceStream(resPath4)!)
        using (var reader4 = new StreamReader(stream4))
        {
            string content4 = reader4.ReadToEnd();
            // The written name is lower-case intro.html, while the resource name is Intro.html.
            File.WriteAllText(dirOut + "/intro.html", content4);
        }
    }

    /// <summary>
    /// Each call allocates a new array of the seven rule group names in the listed order, so every
    /// caller gets its own instance.
    /// </summary>
    public IEnumerable<string> GetGroupNamesForMenuRules()
    {
        return new[]{
            "Object Oriented Design",
            "Design",
            "Architecture",
            "Dead Code",
            "Visibility",
            "Immutability",
            "Naming Conventions"
        };
    }
    /// <summary>
    /// Single metric group, returned as a new one-element array on each call.
    /// </summary>
    public IEnumerable<string> GetGroupNamesForMenuMetrics()
    {
        return new[]{
            "Code Smell"
        };
    }
    /// <summary>
    /// Collection expression that targets IEnumerable&lt;string&gt;. Its one element matches
    /// TrendMetricsGroupName.
    /// </summary>
    public IEnumerable<string> GetGroupNamesForMenuTrend()
    {
        return
        [
            "Trend Metrics"
        ];
    }
    /// <summary>
    /// Single coverage group, returned the same way as the trend group.
    /// </summary>
    public IEnumerable<string> GetGroupNamesForMenuCoverage()
    {
        return
        [
            "Test and Code Coverage"
        ];
    }
    /// <summary>
    /// Three diff group names, returned in the listed order.
    /// </summary>
    public IEnumerable<string> GetGroupNamesForMenuDiff()
    {
        return
        [
            "Code Diff Summary",
            "API Breaking Changes",
            "Code Quality Regression"
        ];
    }

    /// <summary>
    /// Query that lists all application code elements with their debt and issues. The conditional
    /// gives methods their logical line count and gives every other element null. This literal is
    /// not passed to string.Format, so its braces stay single.
    /// </summary>
    public string QueryString_CodeElements_NbLinesOfCode => @"// <Name>Application code elements</Name>
from elem in Application.CodeElements
select new {
   elem,
   Debt = elem.Debt(),
   Issues = elem.Issues(),
   NbLinesOfCode = elem.IsMethod? elem.AsMethod.NbLinesOfCode : null,
}

//<Description>
// This query lists all application code elements.
// For each code element it shows the estimated technical-debt and the issues.
// For each method it shows the number of *logical* lines of code:
// http://www.ndepend.com/docs/code-metrics#NbLinesOfCode
//</Description>";

    /// <summary>
    /// Returns "# Projects", the same text as TrendQueryName_NbProjects and
    /// TrendQueryNameNbProjects.
    /// </summary>
    public string TrendQueryName_NbAssemblies => "# Projects";

    /// <summary>
    /// Same shape as QueryString_CodeElements_NbLinesOfCode, but the per-method column is the
    /// instruction count. Non-methods again get null.
    /// </summary>
    public string QueryString_CodeElements_NbBCInstructions => @"// <Name>Application code elements</Name>
from elem in Application.CodeElements
select new {
   elem,
   Debt = elem.Debt(),
   Issues = elem.Issues(),
   NbILInstructions = elem.IsMethod? elem.AsMethod.NbILInstructions : null,
}

//<Description>
// This query lists all application code elements.
// For each code element it shows the estimated technical-debt and the issues.
// For each method it shows the number of IL instructions:
// http://www.ndepend.com/docs/code-metrics#NbILInstructions
//</Description>";

    /// <summary>
    /// Same text as TrendQueryNameNbLinesOfComment and as a MetricName in the Lines of Code chart
    /// of DefaultChartSettingsXml.
    /// </summary>
    public string TrendQueryName_NbLinesOfComment => "# Lines of Comments";
    /// <summary>
    /// Delta query that subtracts the baseline's comment-line count from the current one. For
    /// example, 1200 lines now against 1000 in the baseline gives 200, and a drop in comments gives
    /// a negative result.
    /// </summary>
    public string QueryString_NbLinesOfComment_Delta => 
@"// <Name>Lines of Comments delta since baseline</Name>
let newVal = codeBase.NbLinesOfComment

let oldVal = context.CompareContext.OlderCodeBase.NbLinesOfComment

select newVal - oldVal

//<Description>
// Returns the *delta* of number of lines of comment since the baseline.
//
// So far commenting information is only extracted from C# source code
// and VB.NET support is planned.
//</Description>";

    public string TrendQueryName_PercentageOfComment => "Percentage of Comments";
    /// <summary>
    /// Applies the same subtraction to the comment percentage, so the result is in percentage
    /// points: 25 now against 20 before gives 5.
    /// </summary>
    public string QueryString_PercentageOfComment_Delta =>
@"// <Name>Percentage of Comments delta since baseline</Name>
let newVal = codeBase.PercentageComment

let oldVal = context.CompareContext.OlderCodeBase.PercentageComment

select newVal - oldVal

//<Description>
// Returns the *delta* of percentage of comments since the baseline.
//
// So far commenting information is only extracted from C# source code
// and VB.NET support is planned.
//</Description>";


    public string TrendQueryName_MethodsMaintainability => "Maintainability per Methods";
    public string TrendQueryName_TypesMaintainability => "Maintainability per Types";
    public string TrendQueryName_NamespacesMaintainability => "Maintainability per Packages";
    public string TrendQueryName_ProjectsMaintainability => "Maintainability per Projects";
    public string TrendQueryName_LowMethodsMaintainability => "Methods With Low Maintainability";
    public string TrendQueryName_LowTypesMaintainability => "Types With Low Maintainability";

    /// <summary>
    /// Builds one sequence from two code bases: elements added or changed in the current build,
    /// plus elements from the older build that were removed. Removed elements are not in the newer
    /// build, so isInNewerBuild is false for them and every debt and issue column is null. An
    /// element that did not change appears in neither part.
    /// </summary>
    public string QueryString_CodeElements_Diff => @"// <Name>Code elements new, modified and removed since baseline</Name>
let changedOrAdded = Application.CodeElements.Where(elem => elem.WasAdded() || (elem.IsCodeContainer ? elem.AsCodeContainer.CodeWasChanged() : false))
let removed        = codeBase.OlderVersion().Application.CodeElements.Where(elem => elem.WasRemoved())
from elem in changedOrAdded.Concat(removed)
let isInNewerBuild = elem.IsInNewerBuild()
select new {
   elem,
   Debt = isInNewerBuild ? elem.Debt() : null,
   DebtDiff = isInNewerBuild ? elem.DebtDiff() : null,
   Issues = isInNewerBuild ? elem.Issues() : null,
   NewIssues = isInNewerBuild ? elem.Issues().Where(i => i.WasAdded()) : null
}

//<Description>
// This query lists all application code elements that have been
// added, modified or removed since the baseline.
// For each non-removed code element it shows the estimated technical-debt,
// the estimated technical-debt diff since baseline,
// the issues and new issues since baseline.
//
// For in-depth browsing diff since baseline, please use the menu
// *NDepend > Diff > Review Diff*.
//</Description>";

    /// <summary>
    /// Display name that this class pairs with the query text defined just below.
    /// </summary>
    public string QueryName_NotMyCodeCodeElements => "NotMyCode code elements";
    /// <summary>
    /// Unlike the other diff queries, this one starts from CodeElements rather than
    /// Application.CodeElements. It keeps only elements outside JustMyCode that were added or whose
    /// code changed, and it does not include removed elements.
    /// </summary>
    public string QueryString_NotMyCodeCodeElementsDiff => @"// <Name>NotMyCode code elements (new and modified since baseline)</Name>
from elem in CodeElements where 
   !JustMyCode.Contains(elem) &&
   (elem.WasAdded() || (elem.IsCodeContainer && elem.AsCodeContainer.CodeWasChanged()))
select elem

//<Description>
// This code query enumerates all
// *assemblies*, *namespaces*, *types*, *methods* and *fields*
// in your application, that are considered as not being your code
// and that have been added or modified since baseline.
//</Description>";


    /// <summary>
    /// Types without an effort value are dropped by the HasValue test before formatting, because
    /// ToManDayString is called on effortToDevelop.Value.
    /// </summary>
    public string QueryString_EstimatedDevEffortPerType => 
@"// <Name>Estimated Dev Effort per Type (man-days)</Name>
from t in Application.Types
let effortToDevelop = t.EffortToDevelop()
where effortToDevelop.HasValue
select new { 
   t, 
   EffortToDevelop_ManDay = effortToDevelop.ToManDay(),
   EffortToDevelop = context.DebtFormatter.ToManDayString(effortToDevelop.Value)
}

//<Description>
// The *estimated effort to develop a code element* is obtained from the 
// debt setting **Estimated number of man-days to develop 1000 logical lines of code** 
// value, and from the code element number of **logical** lines of code.
// 
// This query shows the estimated effort value per type (in man-days).
// Type is a fine-grain level to measure the dev effort, and certainly
// this query shows too high and too low values for many types.
// 
// What matters most is to adjust the setting 
// **Estimated number of man-days to develop 1000 logical lines of code**
// (found in *Project Properties > Issue and Debt*)
// to make sure that the total effort shown in dashboard (in man-days) reflects 
// the real number of man-days already invested into this code base development. 
// All *debt*, *cost* and *effort* estimated values will be then re-adjusted 
// from this setting and will represent good estimations.
//</Description>";

    /// <summary>
    /// The conditional chooses the diff for each case. An added type contributes its whole effort,
    /// a changed type contributes its new effort minus its older version's, and a removed type
    /// contributes its negated effort. For example, a changed type going from 4 to 6 man-days gives
    /// 2, and a removed 3-man-day type gives -3. WasAdded is tested first, so an added type never
    /// reaches the CodeWasChanged branch.
    /// </summary>
    public string QueryString_EstimatedDevEffortDiffPerType =>
@"// <Name>Estimated Dev Effort Diff per Type (man-days)</Name>
let changedOrAdded = Application.Types.Where(t => t.WasAdded() || (t.IsCodeContainer ? t.AsCodeContainer.CodeWasChanged() : false))
let removed        = codeBase.OlderVersion().Application.Types.Where(t => t.WasRemoved())
from t in changedOrAdded.Concat(removed)
let effortToDevelopDiff = 
   t.WasAdded()       ? t.EffortToDevelop() :
   t.CodeWasChanged() ? t.EffortToDevelop() - t.OlderVersion().EffortToDevelop() :
                       -t.EffortToDevelop() // Negative effort for types removed

where effortToDevelopDiff.HasValue
select new { 
   t, 
   EffortToDevelop_ManDay = effortToDevelopDiff.ToManDay(),
   EffortToDevelop = context.DebtFormatter.ToManDayString(effortToDevelopDiff.Value)
}

//<Description>
// The *estimated effort to develop a code element* is obtained from the 
// debt setting **Estimated number of man-days to develop 1000 logical lines of code** 
// value, and from the code element number of **logical** lines of code.
// 
// This query shows the **estimated effort value diff since baseline (in man-days)**
// per type created modified or removed since baseline.
// Type is a fine-grain level to measure the dev effort, and certainly
// this query shows too high and too low values for many types.
//
// Also, because the effort linearly depends on the number of lines of
// code, removed types and types with less lines of code have a negative effort.
// 
// What matters most is to adjust the setting 
// **Estimated number of man-days to develop 1000 logical lines of code**
// (found in *Project Properties > Issue and Debt*)
// to make sure that the total effort shown in dashboard (in man-days) reflects 
// the real number of man-days already invested into this code base development. 
// All *debt*, *cost* and *effort* estimated values will be then re-adjusted 
// from this setting and will represent good estimations.
//</Description>
";

    /// <summary>
    /// Same text as TrendQueryNameNbTypes.
    /// </summary>
    public string TrendQueryName_NbTypes => "# Types";

    /// <summary>
    /// Here filterProc marks the types to exclude, the compiler-generated ones, which is why both
    /// parts negate it. Removed types are read from the older code base, because that is where they
    /// still exist.
    /// </summary>
    public string QueryString_Types_Diff =>
@"// <Name>Types new, modified and removed since baseline</Name>
let filterProc = new Predicate<IType>(t => t.IsGeneratedByCompiler)

let changedOrAdded = Application.Types.Where(t => !filterProc(t) && (t.WasAdded() || t.CodeWasChanged()))
let removed        = codeBase.OlderVersion().Application.Types.Where(t => !filterProc(t) && t.WasRemoved())
from t in changedOrAdded.Concat(removed)
let isInNewerBuild = t.IsInNewerBuild()
select new {
   t,
   Debt = isInNewerBuild ? t.AllDebt() : null,
   DebtDiff = isInNewerBuild ? t.AllDebtDiff() : null,
   Issues = isInNewerBuild ? t.AllIssues() : null,
   NewIssues = isInNewerBuild ? t.AllIssues().Where(i => i.WasAdded()) : null
}

//<Description>
// This query lists all application types that have been
// added, modified or removed since the baseline.
// Types generated by the compiler are filtered out.
//
// For each non-removed type, this query shows the estimated technical-debt,
// the estimated technical-debt diff since baseline,
// the issues and new issues since baseline.
// Issues listed contain type and its child members issues.
//
// For in-depth browsing diff since baseline, please use the menu
// *NDepend > Diff > Review Diff*.
//</Description>";

    public string TrendQueryName_NbProjects => "# Projects";

    /// <summary>
    /// Same added-or-changed plus removed union as the type query, at project level, with lambda
    /// variable a and no compiler-generated filter.
    /// </summary>
    public string QueryString_Projects_Diff => 
@"// <Name>Projects new, modified and removed since baseline</Name>
let changedOrAdded = Application.Projects .Where(a => a.WasAdded() || a.CodeWasChanged())
let removed        = codeBase.OlderVersion().Application.Projects.Where(a => a.WasRemoved())
from a in changedOrAdded.Concat(removed)
let isInNewerBuild = a.IsInNewerBuild()
select new {
   a,
   Debt = isInNewerBuild ? a.AllDebt() : null,
   DebtDiff = isInNewerBuild ? a.AllDebtDiff() : null,
   Issues = isInNewerBuild ? a.AllIssues() : null,
   NewIssues = isInNewerBuild ? a.AllIssues().Where(i => i.WasAdded()) : null
}

//<Description>
// This query lists all application assemblies that have been
// added, modified or removed since the baseline.
// For each non-removed assembly, this query shows the estimated technical-debt,
// the estimated technical-debt diff since baseline,
// the issues and new issues since baseline.
// Issues listed contain the assembly issues and its child namespaces,
// types and members issues.
//
// For in-depth browsing diff since baseline, please use the menu
// *NDepend > Diff > Review Diff*.
//</Description>";

    public string TrendQueryName_NbPackages => "# Packages";

    /// <summary>
    /// Package-level version of the same union, with lambda variable n.
    /// </summary>
    public string QueryString_Packages_Diff =>
@"// <Name>Packages new, modified and removed since baseline</Name>
let changedOrAdded = Application.Packages .Where(n => n.WasAdded() || n.CodeWasChanged())
let removed        = codeBase.OlderVersion().Application.Packages.Where(n => n.WasRemoved())
from n in changedOrAdded.Concat(removed)
let isInNewerBuild = n.IsInNewerBuild()
select new {
   n,
   Debt = isInNewerBuild ? n.AllDebt() : null,
   DebtDiff = isInNewerBuild ? n.AllDebtDiff() : null,
   Issues = isInNewerBuild ? n.AllIssues() : null,
   NewIssues = isInNewerBuild ? n.AllIssues().Where(i => i.WasAdded()) : null
}

//<Description>
// This query lists all application namespaces that have been
// added, modified or removed since the baseline.
// For each non-removed namespace, this query shows the estimated technical-debt,
// the estimated technical-debt diff since baseline,
// the issues and new issues since baseline.
// Issues listed contain the namespace issues and its child types,
// and members issues.
//
// For in-depth browsing diff since baseline, please use the menu
// *NDepend > Diff > Review Diff*.
//</Description>";

    public string TrendQueryName_NbMethods => "# Methods";

    /// <summary>
    /// Method-level version. As in the type query, filterProc names what to exclude and is applied
    /// with negation.
    /// </summary>
    public string QueryString_Methods_Diff =>
@"// <Name>Methods new, modified and removed since baseline</Name>
let filterProc = new Predicate<IMethod>(m => m.IsGeneratedByCompiler)

let changedOrAdded = Application.Methods.Where(m => !filterProc(m) && (m.WasAdded() || m.CodeWasChanged()))
let removed        = codeBase.OlderVersion().Application.Methods.Where(m => !filterProc(m) && m.WasRemoved())

from m in changedOrAdded.Concat(removed)
let isInNewerBuild = m.IsInNewerBuild()
select new {
   m,
   Debt = isInNewerBuild ? m.Debt() : null,
   DebtDiff = isInNewerBuild ? m.DebtDiff() : null,
   Issues = isInNewerBuild ? m.Issues() : null,
   NewIssues = isInNewerBuild ? m.Issues().Where(i => i.WasAdded()) : null
}

//<Description>
// This query lists all application methods that have been
// added, modified or removed since the baseline.
// Methods generated by the compiler are filtered out.
//
// For each non-removed method, this query shows the estimated technical-debt,
// the estimated technical-debt diff since baseline,
// the issues and new issues since baseline.
//
// For in-depth browsing diff since baseline, please use the menu
// *NDepend > Diff > Review Diff*.
//</Description>";

    public string TrendQueryName_NbFields => "# Fields";

    /// <summary>
    /// Here filterProc has the opposite polarity from the type and method queries: it returns true
    /// for the fields to keep, so it is applied without negation. Changes are detected with
    /// VisibilityWasChanged rather than CodeWasChanged, so a field whose visibility stayed the same
    /// is listed only if it was added or removed.
    /// </summary>
    public string QueryString_Fields_Diff =>
@"// <Name>Fields new, modified and removed since baseline</Name>
let filterProc = new Predicate<IField>(f => 
   !f.IsEnumValue && 
   !f.ParentType.IsEnumeration &&
   !f.IsGeneratedByCompiler && 
   !f.IsLiteral)

let changedOrAdded = Application.Fields.Where(f => filterProc(f) && (f.WasAdded() || f.VisibilityWasChanged()))
let removed        = codeBase.OlderVersion().Application.Fields.Where(f => filterProc(f) && (f.WasRemoved()))

from f in changedOrAdded.Concat(removed)
let isInNewerBuild = f.IsInNewerBuild()
select new {
   f,
   Debt = isInNewerBuild ? f.Debt() : null,
   DebtDiff = isInNewerBuild ? f.DebtDiff() : null,
   Issues = isInNewerBuild ? f.Issues() : null,
   NewIssues = isInNewerBuild ? f.Issues().Where(i => i.WasAdded()) : null
}

//<Description>
// This query lists all application fields that have been
// added, modified or removed since the baseline.
// Fields that are generated by compiler, enumeration values or 
// constant values are filtered out.
//
// For each non-removed field, this query shows the estimated technical-debt,
// the estimated technical-debt diff since baseline,
// the issues and new issues since baseline.
//
// For in-depth browsing diff since baseline, please use the menu
// *NDepend > Diff > Review Diff*.
//</Description>";

    public string TrendQueryName_NbSourceFiles => "# Source Files"; 
    /// <summary>
    /// Counts distinct source file paths after lower-casing them, so Util.java and util.java count
    /// once, and so do several declarations in one file. For example, 12 distinct files now against
    /// 10 in the baseline gives 2.
    /// </summary>
    public string QueryString_NbSourceFiles_Delta => 
@"// <Name># Source Files delta since baseline</Name>
let newVal = codeBase.Application.Projects.SelectMany(
    a => a.SourceDecls.Select(sd => sd.SourceFile.FilePathString.ToLower()))
  .Distinct()
  .Count()
  
let oldVal = context.CompareContext.OlderCodeBase.Application.Projects.SelectMany(
    a => a.SourceDecls.Select(sd => sd.SourceFile.FilePathString.ToLower()))
  .Distinct()
  .Count()
  
select newVal - oldVal

//<Description>
// Returns the *delta* of number of source files since the baseline.
//
// If a value 0 is obtained, it means that at analysis time,
// assemblies PDB files were not available.
// http://www.ndepend.com/docs/ndepend-analysis-inputs-explanation
//
// So far source files cannot be matched by a code query.
// However editing the query generated when clicking on Dashboard
// types diff, and then *Group by source file declarations* will 
// list source files that contain diff.
//</Description>";

    /// <summary>
    /// Returns the third-party element sequence directly, with no select clause.
    /// </summary>
    public string QueryString_ThirdPartyElements => 
@"// <Name>Third-Party code elements used by the code base</Name>
ThirdParty.CodeElements";

    /// <summary>
    /// Concatenates elements newly used in the current build with elements from the older build
    /// that are no longer used, each taken from the code base where it exists.
    /// </summary>
    public string QueryString_ThirdPartyElementsDelta =>
@"// <Name>Third-Party code elements used and not used anymore since baseline</Name>
let newlyUsed      = ThirdParty.CodeElements.Where(e => e.IsUsedRecently())
let notUsedAnymore = codeBase.OlderVersion().ThirdParty.CodeElements.Where(e => e.IsNotUsedAnymore())
from elem in newlyUsed.Concat(notUsedAnymore)
select elem";

    /// <summary>
    /// Four of these five names appear word for word as MetricName values in the Third-Party Usage
    /// chart of DefaultChartSettingsXml. The packages name is the one that is not there.
    /// </summary>
    public string TrendQueryNameThirdPartyProjects => "# Third-Party Projects Used";
    public string TrendQueryNameThirdPartyPackages => "# Third-Party Packages Used";
    public string TrendQueryNameThirdPartyTypes => "# Third-Party Types Used";
    public string TrendQueryNameThirdPartyMethods => "# Third-Party Methods Used";
    public string TrendQueryNameThirdField => "# Third-Party Fields Used";
    public string TrendQueryNamePercentageCodeCoverage => "Percentage Code Coverage";
    public string TrendQueryNameNbLinesOfCodeCovered => "# Lines of Code Covered";
    public string TrendQueryNameNbLinesOfCodeNotCovered => "# Lines of Code Not Covered";
    public string TrendQueryNameNbProjects => "# Projects";
    public string TrendQueryNameNbILInst => "# BC Instructions";
    /// <summary>
    /// This text, along with the NotMyCode lines name and the comment lines name below, matches
    /// series MetricName values in the Lines of Code chart.
    /// </summary>
    public string TrendQueryNameNbLinesOfCode => "# Lines of Code";
    public string TrendQueryNameNbTypes => "# Types";
    public string TrendQueryNameNbPackages => "# Packages";
    public string TrendQueryNameNbMethods => "# Methods";
    public string TrendQueryNameNbFields => "# Fields";
    public string TrendQueryNameNbLinesOfComment => "# Lines of Comments";
    public string TrendQueryNameNbLinesOfCodeNotMyCode => "# Lines of Code (NotMyCode)";
    public string TrendQueryNameNbBCInstructionsNotMyCode => "# BC Instructions (NotMyCode)";
    public string TrendQueryNameNbSourceFiles => "# Source Files";
    /// <summary>
    /// The maximum and average method complexity names match series MetricName values in the Max
    /// and Average charts.
    /// </summary>
    public string TrendQueryNameMaxCC => "Max Cyclomatic Complexity for Methods";
    public string TrendQueryNameAvgCC => "Average Cyclomatic Complexity for Methods";
    public string TrendQueryNameMaxILCC => "Max BC Cyclomatic Complexity for Methods";
    public string TrendQueryNameAvgILCC => "Average BC Cyclomatic Complexity for Methods";
    /// <summary>
    /// Fixed query display names, returned as is.
    /// </summary>
    public string QueryName_DebtAndIssuesPerRule => "Debt and Issues per Rule";
    public string QueryName_NewDebtAndIssuesPerRule => "New Debt and Issues per Rule";
    public string QueryName_IssuesToFixPriority => "Issues to Fix Priority";
    public string QueryName_TypesHotSpots => "Types Hot Spots";
    public string QueryName_TypesToFixPriority => "Types to Fix Priority";
    public string QueryName_DebtAndIssuesPerCodeElement => "Debt and Issues per Code Element";
    public string QueryName_NewDebtAndIssuesPerCodeElement => "New Debt and Issues per Code Element";

    public string TrendQueryName_Debt => "Debt";
    /// <summary>
    /// Sums each issue's debt for the current issues and for the baseline issues, converts both
    /// sums to man-days, and subtracts. For example, 30 man-days now against 25 in the baseline
    /// gives 5. The header uses a TrendMetric tag with a unit, unlike the Name-tagged deltas above.
    /// </summary>
    public string QueryString_Debt_Delta =>
@"// <TrendMetric Name=""Debt delta since baseline"" Unit=""man-days""/>
let newVal = Issues.Sum(i => i.Debt).ToManDay()

let oldVal = IssuesInBaseline.Sum(i => i.Debt).ToManDay()

select newVal - oldVal

//<Description>
// Returns the *delta* of the **technical-debt** since the baseline.
//
// Debt documentation: http://www.ndepend.com/docs/technical-debt#Debt
//</Description>";

    public string TrendQueryName_AnnualInterest => "Annual Interest";
    /// <summary>
    /// Same as the debt delta, but it sums each issue's annual interest instead of its debt.
    /// </summary>
    public string QueryString_AnnualInterest_Delta =>
@"// <TrendMetric Name=""Annual Interest delta since baseline"" Unit=""man-days""/>
let newVal = Issues.Sum(i => i.AnnualInterest).ToManDay()

let oldVal = IssuesInBaseline.Sum(i => i.AnnualInterest).ToManDay()

select newVal - oldVal

//<Description>
// Returns the *delta* of the **Annual Interest** since the baseline.
//
// Annual Interest documentation: http://www.ndepend.com/docs/technical-debt#AnnualInterest
//</Description>";

    public string TrendQueryName_BreakingPoint => "Breaking Point";

    /// <summary>
    /// Each side computes its breaking point from the summed debt and the summed annual interest,
    /// then converts it to years before subtracting. For example, 10 man-days of debt with 5
    /// man-days of interest per year gives 2 years, and if the baseline gave 1.5 years the delta is
    /// 0.5.
    /// </summary>
    public string QueryString_BreakingPoint_Delta =>
@"// <TrendMetric Name=""Breaking Point delta since baseline"" Unit=""years""/>
let newVal = (Issues.Sum(i =>i.Debt).BreakingPoint(Issues.Sum(i =>i.AnnualInterest))).TotalYears()

let oldVal = (IssuesInBaseline.Sum(i =>i.Debt).BreakingPoint(IssuesInBaseline.Sum(i =>i.AnnualInterest))).TotalYears()

select newVal - oldVal

//<Description>
// Returns the *delta* of the **breaking point** since the baseline.
//
// --
//
// The **breaking point** of a set of issues is the **debt** divided by the **annual interest**.
//
// The *debt* is the estimated cost-to-fix the issues.
//
// The *annual interest* is the estimated cost-to-**not**-fix the issues, per year.
//
// Hence the *breaking point* is the point in time from now, when not fixing the issues cost as much as fixing the issue.
//
// Breaking Point documentation: http://www.ndepend.com/docs/technical-debt#BreakingPoint
//</Description>";


    public string TrendQueryName_NbLinesOfCodeCovered => "# Lines of Code Covered";

    /// <summary>
    /// Each side is cast to int before subtracting, so the result is an integer count. For example,
    /// 800 covered lines now against 750 before gives 50.
    /// </summary>
    public string QueryString_NbLinesOfCodeCovered_Delta =>
@"// <Name># Lines of Code Covered delta since baseline</Name>
let newVal = (int)codeBase.NbLinesOfCodeCovered

let oldVal = (int)context.CompareContext.OlderCodeBase.NbLinesOfCodeCovered

select newVal - oldVal";

    public string TrendQueryName_NbLinesOfCodeNotCovered => "# Lines of Code Not Covered";

    /// <summary>
    /// Same integer subtraction, applied to lines that are not covered.
    /// </summary>
    public string QueryString_NbLinesOfCodeNotCovered_Delta =>
@"// <Name># Lines of Code Not Covered delta since baseline</Name>
let newVal = (int)codeBase.NbLinesOfCodeNotCovered

let oldVal = (int)context.CompareContext.OlderCodeBase.NbLinesOfCodeNotCovered

select newVal - oldVal";

    public string TrendQueryName_NbLinesOfCodeUncoverable => "# Lines of Code Uncoverable";

    /// <summary>
    /// Uncoverable lines are derived on each side as total minus covered minus not covered. For
    /// example, 1000 total, 700 covered and 250 not covered gives 50 uncoverable lines, and if the
    /// baseline had 40 the delta is 10.
    /// </summary>
    public string QueryString_NbLinesOfCodeUncoverable_Delta =>
@"// <Name># Lines of Code Uncoverable delta since baseline</Name>
let newVal = (int) (codeBase.NbLinesOfCode - codeBase.NbLinesOfCodeCovered - codeBase.NbLinesOfCodeNotCovered)

let oldVal = (int) (context.CompareContext.OlderCodeBase.NbLinesOfCode - context.CompareContext.OlderCodeBase.NbLinesOfCodeCovered - context.CompareContext.OlderCodeBase.NbLinesOfCodeNotCovered)

select newVal - oldVal

//<Description>
// **Lines of Code Uncoverable** are lines of code in methods tagged with the *Uncoverable attribute*
// or methods in types or assemblies tagged with the *Uncoverable attribute*.
//
// The *Uncoverable attribute* is defined in the:
//   NDepend Project Properties > Analysis > Code Coverage > Un-Coverable attributes.
//
// These methods can be listed with the code query:
//   *from m in Methods where !m.CoverageDataAvailable && m.NbLinesOfCode > 0 select new { m, m.NbLinesOfCode }*
//
// This code query computes the **Lines of Code Uncoverable** delta since the baseline.
//</Description>";

    /// <summary>
    /// Builds the report file hierarchy on the first call only, then copies it into dirPath. The
    /// return value and failureReason come straight from TryCopyHierarchyIn.
    /// </summary>
    public bool TryCopyReportExtraFilesIn(IAbsoluteDirectoryPath dirPath, bool previousReportNDependVersionWasSameVersion, out string failureReason)
    {
        if (m_ReportFilesHierachy is null)
        {
            m_ReportFilesHierachy = FileHierarchyHelper.InitFileHierarchyFromEmbeddedResources(Assembly.GetExecutingAssembly(), REPORT_RESOURCE_PREFIX, FILE_IN_ROOT_DIR_NAMES);
        }

        // The flag is negated: a same-version previous report gives false, and a report from a
        // different version gives true, which asks for every file to be rewritten.
        bool rewriteAllFiles = !previousReportNDependVersionWasSameVersion;
        return FileHierarchyHelper.TryCopyHierarchyIn(dirPath, m_ReportFilesHierachy, rewriteAllFiles, out failureReason);

    }

    public void OutputSrcFilesIn(string dirOut)
    {
    }
    /// <summary>
    /// A new array is created on every get, so a caller that changes its copy does not affect other
    /// callers.
    /// </summary>
    public byte[] ProductPublicKeyToken => new byte[] { 0xC0, 0x4D, 0x82, 0xA8, 0x54, 0x6D, 0xDE, 0x85 };

    /// <summary>
    /// Verbatim XML string in which doubled quotes become plain quotes in the document. Several
    /// MetricName values are the same text as trend metric names in this class; for example, "#
    /// Lines of Code" is the text returned by TrendQueryNameNbLinesOfCode.
    /// </summary>
    public string DefaultChartSettingsXml =>
@"<NDepend>
  <TrendMetrics>
 <Chart Name=""Lines of Code"" ShowInReport=""True"">
      <Serie MetricName=""# Lines of Code"" MetricUnit=""Loc"" Color=""#FF00BFFF"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Lines of Code (NotMyCode)"" MetricUnit=""Loc"" Color=""#FFA9A9A9"" ChartType=""Area"" ScaleExp=""0"" />
      <Serie MetricName=""# Lines of Comments"" MetricUnit=""Lines"" Color=""#FF008000"" ChartType=""Line"" ScaleExp=""0"" />
    </Chart>
    <Chart Name=""Issues"" ShowInReport=""True"">
      <Serie MetricName=""# New Issues since Baseline"" MetricUnit=""issues"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Issues Fixed since Baseline"" MetricUnit=""issues"" Color=""#FF32CD32"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Blocker/Critical/High Issues"" MetricUnit=""issues"" Color=""#FFFF8C00"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Issues"" MetricUnit=""issues"" Color=""#FFFFD700"" ChartType=""Line"" ScaleExp=""-2"" />
    </Chart>
    <Chart Name=""Quality Gates"" ShowInReport=""True"">
      <Serie MetricName=""# Quality Gates Fail"" MetricUnit=""quality gates"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Quality Gates Warn"" MetricUnit=""quality gates"" Color=""#FFFF8C00"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Quality Gates"" MetricUnit=""quality gates"" Color=""#FF32CD32"" ChartType=""Line"" ScaleExp=""0"" />
    </Chart>
    <Chart Name=""Debt"" ShowInReport=""True"">
      <Serie MetricName=""Debt (Metric)"" MetricUnit=""man-days"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Annual Interest (Metric)"" MetricUnit=""man-days"" Color=""#FFFF8C00"" ChartType=""Line"" ScaleExp=""0"" />
    </Chart>
    <Chart Name=""Rules Violated"" ShowInReport=""True"">
      <Serie MetricName=""# Rules"" MetricUnit=""Rules"" Color=""#FF66CDAA"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Rules Violated"" MetricUnit=""Rules"" Color=""#FFFF8C00"" ChartType=""Area"" ScaleExp=""0"" />
      <Serie MetricName=""# Critical Rules Violated"" MetricUnit=""Rules"" Color=""#FFFF0000"" ChartType=""Area"" ScaleExp=""0"" />
    </Chart>
    <Chart Name=""Rules Violations"" ShowInReport=""True"">
      <Serie MetricName=""# Rules Violations"" MetricUnit=""Violations"" Color=""#FFFF8C00"" ChartType=""Area"" ScaleExp=""0"" />
      <Serie MetricName=""# Critical Rules Violations"" MetricUnit=""Violations"" Color=""#FFFF0000"" ChartType=""Area"" ScaleExp=""0"" />
    </Chart>
    <Chart Name=""Max"" ShowInReport=""True"">
      <Serie MetricName=""Max Cyclomatic Complexity for Methods"" MetricUnit=""Paths"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Max Cyclomatic Complexity for Types"" MetricUnit=""Paths"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Max # Lines of Code for Methods (JustMyCode)"" MetricUnit=""LoC"" Color=""#FF0000FF"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Max # of Methods for Types"" MetricUnit=""Methods"" Color=""#FF32CD32"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Max Nesting Depth for Methods"" MetricUnit=""Scopes"" Color=""#FFFFD700"" ChartType=""Line"" ScaleExp=""0"" />
    </Chart>
    <Chart Name=""Average"" ShowInReport=""True"">
      <Serie MetricName=""Average Cyclomatic Complexity for Methods"" MetricUnit=""Paths"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Average Cyclomatic Complexity for Types"" MetricUnit=""Paths"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Average # Lines of Code for Methods"" MetricUnit=""LoC"" Color=""#FF0000FF"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Average # Methods for Types"" MetricUnit=""Methods"" Color=""#FF32CD32"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""Average Nesting Depth for Methods"" MetricUnit=""Scopes"" Color=""#FFFFD700"" ChartType=""Line"" ScaleExp=""0"" />
    </Chart>
    <Chart Name=""Third-Party Usage"" ShowInReport=""True"">
      <Serie MetricName=""# Third-Party Types Used"" MetricUnit=""Types"" Color=""#FF0000FF"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Third-Party Methods Used"" MetricUnit=""Methods"" Color=""#FFFF0000"" ChartType=""Line"" ScaleExp=""0"" />
      <Serie MetricName=""# Third-Party Projects Used"" MetricUnit=""Projects"" Color=""#FF646464"" ChartType=""Line"" ScaleExp=""1"" />
      <Serie MetricName=""# Third-Party Namespaces Used"" MetricUnit=""Namespaces"" Color=""#FF32CD32"" ChartType=""Line"" ScaleExp=""1"" />
      <Serie MetricName=""# Third-Party Fields Used"" MetricUnit=""Fields"" Color=""#FFFFD700"" ChartType=""Line"" ScaleExp=""1"" />
    </Chart>
</TrendMetrics>
</NDepend>";    
}
