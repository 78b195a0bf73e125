/*
 * Builds the source text of code queries written in a LINQ-like query language and returns it as
 * strings: metric listings, changes against a baseline snapshot, quality gates, violated rules and
 * issues filtered by severity. The class is static and keeps no mutable state, so every method
 * returns a fresh string and can be called in any order. The issue methods take their pieces from
 * the shared constants, using the two severity helpers to produce the severity name and
 * description spliced into those templates. Queries that compare with a baseline read the current
 * application and codeBase.OlderVersion() and concatenate both sets.
 */
using System;
using System.Diagnostics;
using System.Linq;
using GalveNo.API;
using Issue = GalveNo.API.Issue;
using GalveNo.GUI.Components.Search;

namespace GalveNo.GUI.Model
{
    /// <summary>
    /// The "// &lt;Name&gt;" and "//&lt;Description&gt;" lines in the returned text are part of the
    /// query text itself, so edits to them change what the query carries as its name and
    /// description.
    /// </summary>
    public static class DashboardQueryGenerator
    {
        #region Constants

        // Query issues
        private const string SELECT_EXPR_WITHOUT_SEVERITY = @"
select new { i, i.Debt, i.AnnualInterest, i.BreakingPoint }";

        /// <summary>
        /// Adds i.Severity to the projection and is used only by the all-severity issue queries,
        /// where severity varies per row; the per-severity queries use the variant without it.
        /// </summary>
        private const string SELECT_EXPR_WITH_SEVERITY = @"
select new { i, i.Debt, i.AnnualInterest, i.BreakingPoint, i.Severity }";

        /// <summary>
        /// Breaking points of zero are mapped to TimeSpan.MaxValue so they sort last; for issues
        /// with breaking points of 2 days, zero and 10 days, the order is 2 days, 10 days, then the
        /// zero one. The text starts with a line break so it can be appended directly after a where
        /// clause or a commented-out line.
        /// </summary>
        private const string ORDER_BY_BREAKING_POINT_ASC = @"
// Don't show first issues with BreakingPoint equals to zero.
orderby i.BreakingPoint != TimeSpan.Zero ? i.BreakingPoint : TimeSpan.MaxValue";

        /// <summary>
        /// Placeholder inside DEBT_DESCRIPTION that callers swap with String.Replace, either for a
        /// severity description or for an empty string; it must not occur anywhere else in that
        /// text, or Replace would hit it too.
        /// </summary>
        private const string DEBT_DESCRIPTION_TAG = "$$";

        /// <summary>
        /// Description block appended to issue queries grouped per code element; the tag right
        /// after "//&lt;Description&gt;" is where the severity text lands, and replacing it with ""
        /// leaves just the generic Debt, Annual Interest and Breaking Point explanation.
        /// </summary>
        private static readonly string DEBT_DESCRIPTION = @"

//<Description>" + DEBT_DESCRIPTION_TAG + @"
// **Debt**: Estimated effort to fix the issue.
//
// **Annual Interest**: Estimated annual cost to leave the issue unfixed.
//
// **Breaking Point**: Estimated point in time from now, when leaving the 
// issue unfixed cost as much as fixing the issue.
// A low value indicates an easy-to-fix issue with high annual interest.
// This value can be used to prioritize issues fix, to significantly 
// reduce interest with minimum effort.
// This is why this query order issues by ascending breaking-point,
// issues with high *Return-On-Investment* are shown first.
//
// **Double-click an issue** to edit its rule and
// select the issue in the rule result. This way
// you can view all information concerning the issue.
//
//</Description>";

        /// <summary>
        /// String.Format template: {0} is the query name, {1} is appended directly to "Issues" to
        /// filter or switch the source, and {2} is the description inserted after
        /// "//&lt;Description&gt;". The doubled braces around the select body become single literal
        /// braces after formatting; single braces there would be read as format items and make
        /// Format throw. Rules are ordered by their number of matching issues, largest first.
        /// </summary>
        private const string SELECT_ISSUES_GROUPED_PER_RULES = @"// <Name>{0}</Name>
let issues = Issues{1}
let rules = issues .ToLookup(i => i.Rule)
from grouping in rules
let r = grouping.Key
let ruleIssues = grouping.ToArray()
orderby ruleIssues.Length descending
select new {{ r, 
             ruleIssues, 
             debt = r.Debt(),
             AnnualInterest = r.AnnualInterest(), 
             BreakingPoint = r.BreakingPoint(),
             Category = r.Category
}}

//<Description>{2}
// **Debt**: Estimated effort to fix the rule issues.
//
// **Annual Interest**: Estimated annual cost to leave the rule issues unfixed.
//
// **Breaking Point**: Estimated point in time from now, when leaving the 
// rule issue unfixed cost as much as fixing the issue.
// A low value indicates an easy-to-fix issue with high annual interest.
// This value can be used to prioritize issues fix, to significantly 
// reduce interest with minimum effort.
//
// **Unfold** the cell in *ruleIssues* column to preview all its issues.
//
// **Double-click a rule** to edit the rule and list all its issues.
//
// More documentation: http://www.codeanalysis-docs.example/Doc_TechnicalDebt
//</Description>";
        #endregion

        /// <summary>
        /// The returned text is spliced after "Severity." in generated queries, so it must stay
        /// identical to the severity member names the query language accepts.
        /// </summary>
        internal static string GetString(this GalveNo.API.Issue.Severity severity)
        {
            switch (severity)
            {
                case Issue.Severity.Low: return "Low";
                case Issue.Severity.Medium: return "Medium";
                case Issue.Severity.High: return "High";
                case Issue.Severity.Critical: return "Critical";
                case Issue.Severity.Blocker: return "Blocker";
                // Any value outside the five handled members falls back to "Low" so the generated
                // query still names a valid severity; in debug builds the assertion flags the
                // unexpected value.
                default:
                    Debug.Assert(severity == Issue.Severity.Low);
                    return "Low";
            }
        }

        /// <summary>
        /// The returned sentence is placed on a "//" line inside a query description, so it must
        /// stay a single line of text.
        /// </summary>
        internal static string GetDescription(this GalveNo.API.Issue.Severity severity)
        {
            switch (severity)
            {
                case Issue.Severity.Low: return "Issues with a Low severity level represents small improvements, ways to make the code looks more elegant.";
                case Issue.Severity.Medium: return "Issues with a Medium severity level are warnings that if not fixed, won't have a significant impact on development.";
                case Issue.Severity.High: return "Issues with a High severity level should be fixed quickly, but can wait until the next scheduled interval.";
                case Issue.Severity.Critical: return "Issues with a Critical severity level shouldn't move to production. It still can for business imperative needs purposes, but at worth it must be fixed during the next iterations.";
                case Issue.Severity.Blocker: return "Issues with a Blocker severity level cannot move to production, it must be fixed.";
                // Unhandled values get the Low description, matching the fallback in GetString so
                // name and description stay consistent.
                default:
                    Debug.Assert(severity == Issue.Severity.Low);
                    return "Issues with a Low severity level represents small improvements, ways to make the code looks more elegant.";
            }
        }

        #region Query Generation

        /// <summary>
        /// Compiler-generated and global types are excluded, and each changed type is listed with
        /// its lines of code.
        /// </summary>
        internal static string GetQueryToMatchChangedTypes()
        {
            return @"from t in Types where !t.IsGeneratedByCompiler && !t.IsGlobal
                    && t.CodeWasChanged()
                    select new { t,t.NbLinesOfCode}
                    ";
        }
        internal static string GetQueryToMatchAddedTypes()
        {
            return @"from t in Types where !t.IsGeneratedByCompiler && !t.IsGlobal && t.WasAdded()
select new { t,t.NbLinesOfCode}
                    ";

        }
        /// <summary>
        /// Removed types exist only in the baseline, so this query reads
        /// codeBase.OlderVersion().Application.Types instead of the current Types.
        /// </summary>
        internal static string GetQueryToMatchRemovedTypes()
        {
            return @"from t in codeBase.OlderVersion().Application.Types 
where  !t.IsGeneratedByCompiler && !t.IsGlobal && t.WasRemoved() select new { t }

                    ";
        }
        /// <summary>
        /// Only compiler-generated methods are filtered out here; there is no third-party or global
        /// filter as in the type queries.
        /// </summary>
        internal static string GetQueryToMatchChangedMethods()
        {
            return @"from m in Methods where !m.IsGeneratedByCompiler 
                    && m.CodeWasChanged()
                    select new { m,m.NbLinesOfCode}
                    ";
        }
        internal static string GetQueryToMatchAddedMethods()
        {
            return @"from m in Methods where !m.IsGeneratedByCompiler  && m.WasAdded()
select new { m,m.NbLinesOfCode}
                    ";
        }
        /// <summary>
        /// Like the removed-types query, this reads the baseline's methods, because removed methods
        /// are absent from the current snapshot.
        /// </summary>
        internal static string GetQueryToMatchRemovedMethods()
        {
            return @"from m in codeBase.OlderVersion().Application.Methods 
where  !m.IsGeneratedByCompiler  && m.WasRemoved() select new { m }

                    ";
        }


        internal static string GetEffortDiffQuery()
        {
            #region Query
            // The effort difference depends on how a type changed: an added type counts its whole
            // effort, a changed type counts new minus old, anything else counts negative effort.
            // For example, a type going from 5 to 7 man-days gives 2, and a removed type of 3
            // man-days gives -3. Rows whose difference has no value are dropped by the where
            // clause before formatting.
            return @"let changedOrAdded = Application.Types.Where(t => t.WasAdded() || (t.IsCodeContainer ? t.AsCodeContainer.CodeWasChanged() : false))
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

";
            #endregion
        }
        internal static string GetLOCDiffQuery()
        {
            #region Query
            // Elements from the current build and removed ones from the baseline are merged into
            // one list. isInNewerBuild decides whether debt and issue columns are computed, so
            // removed elements show null in those columns.
            return @"let changedOrAdded = Application.CodeElements.Where(elem => elem.WasAdded() || (elem.IsCodeContainer ? elem.AsCodeContainer.CodeWasChanged() : false))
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
";
            #endregion
        }
        /// <summary>
        /// Third-party types are excluded and the rest are listed by lines of code, largest first.
        /// </summary>
        internal static string GetLOCQuery()
        {
            return @"from t in Types where !t.IsThirdParty 
orderby t.NbLinesOfCode descending 
select new {t,t.NbLinesOfCode}";
        }
        internal static string GetTypesDiffQuery()
        {
            #region Query
            // filterProc holds the compiler-generated test once so both the current and the
            // baseline sets apply the same exclusion. Debt and issues use the All* variants, and
            // like the other diff queries they are computed only for types still present in the
            // newer build.
            return @"let filterProc = new Predicate<IType>(t => t.IsGeneratedByCompiler)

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
";
            #endregion
        }
        internal static string GetTypesQuery()
        {
            return @"from t in Types where !t.IsThirdParty 
orderby t.NbLinesOfCode descending 
select new {t,t.NbLinesOfCode}";
        }
        /// <summary>
        /// Projects have no generated-code filter; changed, added and removed projects are merged,
        /// and debt columns are null for projects only in the baseline.
        /// </summary>
        internal static string GetProjectsDiffQuery()
        {
            #region Query
            return @"let changedOrAdded = Application.Projects .Where(a => a.WasAdded() || a.CodeWasChanged())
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
";
            #endregion
        }
        internal static string GetProjectsQuery()
        {
            return @"from p in Projects where !p.IsThirdParty 
orderby p.NbLinesOfCode descending 
select new {p,p.NbLinesOfCode}";
        }
        /// <summary>
        /// Same structure as the project diff: current changed or added namespaces plus baseline
        /// namespaces that were removed, with All* debt and issue columns only when the namespace
        /// is in the newer build.
        /// </summary>
        internal static string GetNamespacesDiffQuery()
        {
            #region Query
            return @"let changedOrAdded = Application.Namespaces .Where(n => n.WasAdded() || n.CodeWasChanged())
let removed        = codeBase.OlderVersion().Application.Namespaces.Where(n => n.WasRemoved())
from n in changedOrAdded.Concat(removed)
let isInNewerBuild = n.IsInNewerBuild()
select new {
   n,
   Debt = isInNewerBuild ? n.AllDebt() : null,
   DebtDiff = isInNewerBuild ? n.AllDebtDiff() : null,
   Issues = isInNewerBuild ? n.AllIssues() : null,
   NewIssues = isInNewerBuild ? n.AllIssues().Where(i => i.WasAdded()) : null
}
";
            #endregion
        }
        internal static string GetNamespacesQuery()
        {
            return @"from n in Namespaces where !n.IsThirdParty 
orderby n.NbLinesOfCode descending 
select new {n,n.NbLinesOfCode}";
        }
        /// <summary>
        /// Compiler-generated methods are excluded on both sides through filterProc; unlike the
        /// type diff, debt and issues use the element-level Debt and Issues rather than the All*
        /// variants.
        /// </summary>
        internal static string GetMethodsDiffQuery()
        {
            #region Query
            return @"let filterProc = new Predicate<IMethod>(m => m.IsGeneratedByCompiler)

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
";
            #endregion
        }
        internal static string GetMethodsQuery()
        {
            return @"from m in Methods where !m.IsThirdParty 
orderby m.NbLinesOfCode descending 
select new {m,m.NbLinesOfCode}";
        }
        /// <summary>
        /// Returns the bare method elements with no extra columns or ordering.
        /// </summary>
        internal static string GetThirdPartyQuery()
        {
            return @"from m in Methods where m.IsThirdParty select m";
        }
        /// <summary>
        /// Newly used elements come from the current third-party code and elements no longer used
        /// come from the baseline, so the two sets cover both directions of change.
        /// </summary>
        internal static string GetThirdPartyDiffQuery()
        {
            return @"let newlyUsed      = ThirdParty.CodeElements.Where(e => e.IsUsedRecently())
let notUsedAnymore = codeBase.OlderVersion().ThirdParty.CodeElements.Where(e => e.IsNotUsedAnymore())
from elem in newlyUsed.Concat(notUsedAnymore)
select elem";
        }
        internal static string GetFieldsDiffQuery()
        {
            #region Query
            // Here filterProc is a keep test rather than an exclusion: it drops enum values,
            // fields declared in enumerations and compiler-generated fields. A current field
            // counts as changed when it was added or its visibility changed, not when its code
            // changed.
            return @"let filterProc = new Predicate<IField>(f => 
   !f.IsEnumValue && 
   !f.ParentType.IsEnumeration &&
   !f.IsGeneratedByCompiler)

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

";
            #endregion
        }
        /// <summary>
        /// Third-party fields are excluded; no ordering or extra columns are added.
        /// </summary>
        internal static string GetFieldsQuery()
        {
            return @"from f in Fields where !f.IsThirdParty  select f";
        }
        /// <summary>
        /// Methods are ranked by cyclomatic complexity, highest first, with third-party methods
        /// excluded.
        /// </summary>
        internal static string GetComplexityQuery()
        {
            return @"from m in Methods where !m.IsThirdParty 
orderby m.CyclomaticComplexity descending 
select new {m,m.CyclomaticComplexity}";
        }
        /// <summary>
        /// Ranks methods by comment line count and also shows the comment percentage, so sorting
        /// and percentage can disagree for methods of different size.
        /// </summary>
        internal static string GetCommentsQuery()
        {
            return @"from m in Methods where !m.IsThirdParty 
orderby m.NbLinesOfComment descending 
select new {m,m.NbLinesOfComment,m.PercentageComment}";
        }
        /// <summary>
        /// Types are ordered by t.Debt().Value, which reads the debt value directly, while the
        /// projection keeps the whole Debt() result.
        /// </summary>
        internal static string GetDebtQuery()
        {
            return @"from t in Types where !t.IsThirdParty 
orderby t.Debt().Value descending
select new {t,debt=t.Debt()}";
        }

        /// <summary>
        /// Returns the plain status listing when no baseline is compared, and the trend-aware
        /// listing for every other mode.
        /// </summary>
        internal static string GetQueryToMatchQualityGates(DiffMode diffMode)
        {
            switch (diffMode)
            {
                case DiffMode.None:
                    {

                        #region Query
                        return @"// <Name>Quality Gates</Name>
from qg in QualityGates
select new { 
   qg, 
   Value          =  qg.ValueString, 
   Status         =  qg.Status
}
//<Description>
// Show quality gates status and values.
//
// Define a baseline and you'll get quality gates values computed on both baseline and current snapshot.
//
// Double-click a quality gate for editing.
//</Description>";
                        #endregion
                    }
                // Every mode other than None reaches this branch; the assertion expects that mode
                // to be Comparing.
                default:
                    {
                        Debug.Assert(diffMode == DiffMode.Comparing);
                        #region Query
                        // Evolution is chosen from the sign of ValueDiff and MoreIsBad: zero gives
                        // Constant; a rise gives RedUp when more is bad, else GreenUp; a fall
                        // gives RedDown when more is good, else GreenDown. For example, MoreIsBad
                        // true with a diff of -3 yields GreenDown. When qgBaseline is null,
                        // relyOnDiff is true and evolution, baseline status and baseline value are
                        // all null.
                        return @"from qg in QualityGates
let qgBaseline = qg.OlderVersion()
let relyOnDiff = qgBaseline == null
let evolution = relyOnDiff ? (TrendIcon?)null : 
                // When a quality gate relies on diff between now and baseline
                // it is not executed against the baseline
                qg.ValueDiff() == 0d ?
                TrendIcon.Constant :
                (qg.ValueDiff() > 0 ? 
                  ( qg.MoreIsBad ?  TrendIcon.RedUp: TrendIcon.GreenUp) :
                  (!qg.MoreIsBad ?  TrendIcon.RedDown: TrendIcon.GreenDown))
select new { qg, 
   Evolution      =  evolution,

   BaselineStatus =  relyOnDiff? (QualityGateStatus?) null : qgBaseline.Status,
   Status         =  qg.Status,

   BaselineValue  =  relyOnDiff? (null) : qgBaseline.ValueString,
   Value          =  qg.ValueString, 
}
 ";
                        #endregion
                    }
            }
        }

        /// <summary>
        /// Critical rules currently violated, fed through the shared violated-rules template.
        /// </summary>
        internal static string GetQueryToMatchCriticalRulesViolated()
        {
            return GetQueryToMatchViolatedRules("Critical rules violated", "where r.IsCritical && r.IsViolated()");
        }
        /// <summary>
        /// IsPresentInBothIssuesSet comes before r.OlderVersion() in the condition, so rules
        /// missing from the baseline are filtered out before their older version is tested.
        /// </summary>
        internal static string GetQueryToMatchCriticalRulesNewlyViolated()
        {
            return GetQueryToMatchViolatedRules("Critical rules violated that were not violated in baseline",
                @"where r.IsCritical && r.IsViolated() &&
      r.IsPresentInBothIssuesSet() && !r.OlderVersion().IsViolated()");
        }
        /// <summary>
        /// The mirror of the newly violated query: critical, not violated now, present in both
        /// sets, and violated in the baseline.
        /// </summary>
        internal static string GetQueryToMatchCriticalRulesNotViolatedAnymore()
        {
            return GetQueryToMatchViolatedRules("Critical rules not violated that were violated in baseline",
                @"where r.IsCritical && !r.IsViolated() &&
      r.IsPresentInBothIssuesSet() && r.OlderVersion().IsViolated()");
        }
        /// <summary>
        /// Same template without the IsCritical restriction, so it lists every currently violated
        /// rule.
        /// </summary>
        internal static string GetQueryToMatchRulesViolated()
        {
            return GetQueryToMatchViolatedRules("Rules violated", "where r.IsViolated()");
        }
        internal static string GetQueryToMatchRulesNewlyViolated()
        {
            return GetQueryToMatchViolatedRules("Rules violated that were not violated in baseline",
                @"where r.IsViolated() &&
      r.IsPresentInBothIssuesSet() && !r.OlderVersion().IsViolated()");
        }
        /// <summary>
        /// Rules no longer violated; again presence in both issue sets is checked before the
        /// baseline version is read.
        /// </summary>
        internal static string GetQueryToMatchRulesNotViolatedAnymore()
        {
            return GetQueryToMatchViolatedRules("Rules not violated that were violated in baseline",
                @"where !r.IsViolated() &&
       r.IsPresentInBothIssuesSet() && r.OlderVersion().IsViolated()");
        }
        /// <summary>
        /// Built directly instead of through the shared template, so it has no debt columns,
        /// ordering or description block.
        /// </summary>
        internal static string GetQueryToMatchNonViolatedRules()
        {
            return @"// <Name>Non-violated rules</Name>
from r in Rules
where !r.IsViolated()
select new { 
   r,
   Category = r.Category
}";
        }
        /// <summary>
        /// name goes inside the Name tag and whereExpr sits between the from and orderby clauses,
        /// so callers must pass a complete clause starting with "where". Rules are sorted by debt
        /// value, highest first. The built text is converted with ToString before it is returned.
        /// </summary>
        private static string GetQueryToMatchViolatedRules(string name, string whereExpr)
        {
            #region Query
            return StringBuilderHelper.Build(@"// <Name>",name,@"</Name>
from r in Rules
",whereExpr,@"
orderby r.Debt().Value descending
select new { 
   r, 
   Issues = r.Issues(), 
   Debt = r.Debt(), 
   AnnualInterest = r.AnnualInterest(), 
   BreakingPoint = r.BreakingPoint(),
   Category = r.Category
}

//<Description>
// **Debt**: Estimated effort to fix all rule issues.
//
// **Annual Interest**: Estimated annual cost to leave all rule issues unfixed.
//
// **Breaking Point**: Estimated point in time from now, when leaving the rule issues unfixed cost as much as fixing the rule issues.
// A low value indicates an a rule with easy-to-fix issue with high annual interest.
// This value can be used to prioritize issues fix, to significantly reduce interest with minimum effort.
//
// More documentation: http://www.codeanalysis-docs.example/Doc_TechnicalDebt
//</Description>").ToString();
            #endregion
        }
        /// <summary>
        /// The grouping choice selects between two query shapes: per rule through the Format
        /// template, or per code element through concatenation of the shared constants.
        /// </summary>
        internal static string GetQueryToMatchIssues(Issue.Severity severity, GroupIssuesBy groupIssuesBy)
        {
            var textSeverity = GetString(severity);
            // The text opens with a line break and ends with a bare "//", so the severity sentence
            // becomes its own comment line followed by an empty comment line before the Debt
            // paragraph.
            var textDescriptionSeverity = "\r\n// " + GetDescription(severity) + "\r\n//";

            if (groupIssuesBy == GroupIssuesBy.Rule)
            {
                #region Query
                // For High severity, {1} becomes ".Where(i => i.Severity == Severity.High)" and is
                // appended to "Issues", giving "let issues = Issues.Where(i => i.Severity ==
                // Severity.High)".
                return String.Format(
                    SELECT_ISSUES_GROUPED_PER_RULES, 
                    textSeverity + " issues (grouped per rules)",
                    ".Where(i => i.Severity == Severity." + textSeverity + ")",
                    textDescriptionSeverity);
                #endregion
            }
            else
            {
                #region Query
                // The where clause ends right after the severity name, and the orderby and select
                // constants each start with a line break, so the pieces join into separate lines.
                // Severity is left out of the projection because every row has the same severity.
                return @"// <Name>" + textSeverity + @" issues (grouped per code elements)</Name>
from i in Issues
where i.Severity == Severity." + textSeverity +
 ORDER_BY_BREAKING_POINT_ASC + SELECT_EXPR_WITHOUT_SEVERITY


+ DEBT_DESCRIPTION.Replace(DEBT_DESCRIPTION_TAG,textDescriptionSeverity);
                #endregion
            }
        }
        /// <summary>
        /// Same as GetQueryToMatchIssues except that an i.WasAdded() test is added to the severity
        /// filter in both shapes.
        /// </summary>
        internal static string GetQueryToMatchIssuesAdded(Issue.Severity severity, GroupIssuesBy groupIssuesBy)
        {
            var textSeverity = GetString(severity);
            var textDescriptionSeverity = "\r\n// " + GetDescription(severity) + "\r\n//";

            if (groupIssuesBy == GroupIssuesBy.Rule)
            {
                #region Query
                // With Medium, the issues line becomes "Issues.Where(i => i.WasAdded() &&
                // i.Severity == Severity.Medium)".
                return String.Format(
                    SELECT_ISSUES_GROUPED_PER_RULES,
                    textSeverity + " issues added since baseline (grouped per rules)",
                    ".Where(i => i.WasAdded() && i.Severity == Severity." + textSeverity + ")",
                    textDescriptionSeverity);
                #endregion
            }
            else
            {
                return @"// <Name>" + textSeverity + @" issues added since baseline (grouped per code elements)</Name>
from i in Issues
where i.WasAdded() && i.Severity == Severity." + textSeverity +
ORDER_BY_BREAKING_POINT_ASC + SELECT_EXPR_WITHOUT_SEVERITY

+ DEBT_DESCRIPTION.Replace(DEBT_DESCRIPTION_TAG, textDescriptionSeverity);
            }
        }
        /// <summary>
        /// Fixed issues are read from the baseline issue set, since a fixed issue no longer exists
        /// in the current snapshot.
        /// </summary>
        internal static string GetQueryToMatchIssuesFixed(Issue.Severity severity, GroupIssuesBy groupIssuesBy)
        {
            var textSeverity = GetString(severity);
            var textDescriptionSeverity = "\r\n// " + GetDescription(severity) + "\r\n//";

            if (groupIssuesBy == GroupIssuesBy.Rule)
            {
                #region Query
                // {1} begins with "InBaseline", so appending it to "Issues" produces
                // "IssuesInBaseline.Where(...)" and switches the source to baseline issues.
                return String.Format(
                    SELECT_ISSUES_GROUPED_PER_RULES,
                    textSeverity + " issues fixed since baseline (grouped per rules)",
                    "InBaseline.Where(i => i.WasFixed() && i.Severity == Severity." + textSeverity +")",
                    textDescriptionSeverity);
                #endregion
            }
            else
            {
                #region Query
                // The optional removed-element test is kept as a commented line inside the query;
                // the orderby constant's leading line break puts the next clause on its own line
                // after it.
                return @"// <Name>" + textSeverity + @" issues fixed since baseline (grouped per code elements)</Name>
from i in IssuesInBaseline
where i.WasFixed() && i.Severity == Severity." + textSeverity + @"
// To uncomment to avoid getting issues 'fixed' just because the issue code element has been removed
//&& !i.CodeElement.WasRemoved()"
+ ORDER_BY_BREAKING_POINT_ASC + SELECT_EXPR_WITHOUT_SEVERITY
+ DEBT_DESCRIPTION.Replace(DEBT_DESCRIPTION_TAG, textDescriptionSeverity);
                #endregion
            }
        }

        /// <summary>
        /// All-issue queries pass no severity filter, so Severity is kept in the per-element
        /// projection and the description tag is replaced with an empty string.
        /// </summary>
        internal static string GetQueryToMatchAllIssues(GroupIssuesBy groupIssuesBy)
        {
            if (groupIssuesBy == GroupIssuesBy.Rule)
            {
                #region Query
                // With an empty {1}, the issues line is just "let issues = Issues"; the empty {2}
                // leaves the description starting directly with the Debt paragraph.
                return String.Format(
                    SELECT_ISSUES_GROUPED_PER_RULES,
                    "All issues (grouped per rules)",
                    "", // 1
                    ""); // 2
                #endregion
            }
            else
            {
                #region Query
                return @"// <Name>All issues (grouped per code elements)</Name>
from i in Issues" + ORDER_BY_BREAKING_POINT_ASC +
SELECT_EXPR_WITH_SEVERITY + DEBT_DESCRIPTION.Replace(DEBT_DESCRIPTION_TAG, "");
                #endregion
            }
        }
        /// <summary>
        /// Like GetQueryToMatchAllIssues but limited to issues added since the baseline in both
        /// shapes.
        /// </summary>
        public static string GetQueryToMatchAllIssuesAdded(GroupIssuesBy groupIssuesBy)
        {
            if (groupIssuesBy == GroupIssuesBy.Rule)
            {
                #region Query
                return String.Format(
                    SELECT_ISSUES_GROUPED_PER_RULES,
                    "All issues added since baseline (grouped per rules)",
                    ".Where(i => i.WasAdded())", // 1
                    ""); // 2
                #endregion
            }
            else
            {
                #region Query
                return @"// <Name>All issues added since baseline (grouped per code elements)</Name>
from i in Issues
where i.WasAdded()" + ORDER_BY_BREAKING_POINT_ASC + SELECT_EXPR_WITH_SEVERITY
+ DEBT_DESCRIPTION.Replace(DEBT_DESCRIPTION_TAG, "");
                #endregion
            }
        }
        /// <summary>
        /// All severities, read from baseline issues and restricted to those fixed since the
        /// baseline; severity stays in the per-element projection.
        /// </summary>
        internal static string GetQueryToMatchAllIssuesFixed(GroupIssuesBy groupIssuesBy)
        {
            if (groupIssuesBy == GroupIssuesBy.Rule)
            {
                #region Query
                // "InBaseline.Where(i => i.WasFixed())" turns the template's "Issues" into
                // "IssuesInBaseline.Where(i => i.WasFixed())".
                return String.Format(
                    SELECT_ISSUES_GROUPED_PER_RULES,
                    "All issues fixed since baseline (grouped per rules)",
                    "InBaseline.Where(i => i.WasFixed())", // 1
                    ""); // 2
                #endregion
            }
            else
            {
                #region Query
                // Starts from IssuesInBaseline for the same reason as the per-severity fixed
                // query, and keeps the same commented-out removed-element test.
                return @"// <Name>All issues fixed since baseline (grouped per code elements)</Name>
from i in IssuesInBaseline 
where i.WasFixed()
// To uncomment to avoid getting issues 'fixed' 'just because the issue code element has been removed
//&& !i.CodeElement.WasRemoved()"
+ ORDER_BY_BREAKING_POINT_ASC + SELECT_EXPR_WITH_SEVERITY
+ DEBT_DESCRIPTION.Replace(DEBT_DESCRIPTION_TAG, "");
                #endregion
            }
        }
        #endregion

    }
}
