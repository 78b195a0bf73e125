using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;
using NDepend.Issue;
using NDepend.TechnicalDebt;
using GalveNo.API.Dashboard;

namespace NDepend.Data.Providers
{
    /// <summary>
    /// The dashboard of the session the provider holds: the size and complexity of the code (and
    /// of the baseline when one is compared), and, once the issues are computed, the debt, the
    /// issues by severity, the rules and the quality gates.
    /// </summary>
    public class DashboardProvider
    {
        public DashboardData GetDashboardData(bool includeissues)
        {
            var provider = XDataProvider.GetInstance();
            var data = new DashboardData { DashboardSummary = GetSummary(provider) };
            if (includeissues && provider.IssuesSet != null)
            {
                data.DashboardIssues = GetIssues(provider);
                data.DashboardRules = GetRules(provider);
                data.DashboardGates = GetGates(provider);
            }
            return data;
        }

        static DashboardSummary GetSummary(XDataProvider provider)
        {
            var summary = new DashboardSummary();
            var application = provider.CodeBase.Application;
            var methods = application.Methods.ToList();
            summary.Loc = (uint)application.Types.Sum(t => (long)(t.NbLinesOfCode ?? 0));
            summary.Comments = (uint)application.Types.Sum(t => (long)(t.NbLinesOfComment ?? 0));
            summary.CommentPercent = summary.Loc + summary.Comments == 0 ? 0 : 100f * summary.Comments / (summary.Loc + summary.Comments);
            summary.NbProjects = application.Projects.Count();
            summary.NbNamespaces = application.Namespaces.Count(n => n.ChildTypes.Any());
            summary.NbTypes = application.Types.Count();
            summary.NbMethods = methods.Count;
            summary.NbFields = application.Fields.Count();
            summary.NbThirdParty = provider.CodeBase.ThirdParty.Types.Count();
            summary.MaxCC = methods.Count == 0 ? 0 : methods.Max(m => (double)(m.CyclomaticComplexity ?? 0));
            summary.AvgCC = methods.Count == 0 ? 0 : methods.Average(m => (double)(m.CyclomaticComplexity ?? 0));
            summary.MaintainabilityIndex = provider.CodeBase.MaintainabilityIndex;
            var formatter = provider.DebtFormatter;
            summary.Effort = formatter.ToManDay(formatter.EffortToDevelop(provider.CodeBase)) ?? 0;
            summary.PercentageCoverage = (summary.IsCoverageDataAvailable = provider.CodeBase.CoverageDataAvailable) ? provider.CodeBase.PercentageCoverage ?? 0 : 0;
            summary.ProjectName = provider.AnalysisResultRef.Project.Properties.Name;
            summary.AnalysisDateDesc = provider.AnalysisResultRef.Date.ToString("g");
            summary.Product = "IxlaVel";
            summary.Version = typeof(DashboardProvider).Assembly.GetName().Version.ToString();
            summary.IsComparing = provider.IsComparing;
            if (provider.IsComparing)
            {
                var older = provider.CompareContext.OlderCodeBase.Application;
                var olderMethods = older.Methods.ToList();
                summary.OldLoc = (uint)older.Types.Sum(t => (long)(t.NbLinesOfCode ?? 0));
                summary.OldComments = (uint)older.Types.Sum(t => (long)(t.NbLinesOfComment ?? 0));
                summary.OldCommentPercent = summary.OldLoc + summary.OldComments == 0 ? 0 : 100f * summary.OldComments / (summary.OldLoc + summary.OldComments);
                summary.OldNbProjects = older.Projects.Count();
                summary.OldNbNamespaces = older.Namespaces.Count(n => n.ChildTypes.Any());
                summary.OldNbTypes = older.Types.Count();
                summary.OldNbMethods = olderMethods.Count;
                summary.OldNbFields = older.Fields.Count();
                summary.OldNbThirdParty = provider.CompareContext.OlderCodeBase.ThirdParty.Types.Count();
                summary.OldEffort = formatter.ToManDay(formatter.EffortToDevelop(provider.CompareContext.OlderCodeBase)) ?? 0;
                summary.OldMaxCC = olderMethods.Count == 0 ? 0 : olderMethods.Max(m => (double)(m.CyclomaticComplexity ?? 0));
                summary.OldAvgCC = olderMethods.Count == 0 ? 0 : olderMethods.Average(m => (double)(m.CyclomaticComplexity ?? 0));
                summary.BaseProjectName = provider.OlderAnalysisResultRef.Project.Properties.Name;
                summary.BaseAnalysisDateDesc = provider.OlderAnalysisResultRef.Date.ToString("g");
                summary.IsSameProject = summary.BaseProjectName == summary.ProjectName;
                var compare = provider.CompareContext;
                var types = provider.CodeBase.Application.Types.ToList();
                summary.AddedTypes = types.Count(t => compare.WasAdded(t));
                summary.ChangedTypes = types.Count(t => compare.WasChanged(t));
                summary.RemovedTypes = older.Types.Count(t => compare.WasRemoved(t));
                summary.AddedMethods = methods.Count(m => compare.WasAdded(m));
                summary.ChangedMethods = methods.Count(m => compare.WasChanged(m));
                summary.RemovedMethods = olderMethods.Count(m => compare.WasRemoved(m));
            }
            return summary;
        }

        static DashboardIssues GetIssues(XDataProvider provider)
        {
            var issuesSet = provider.IssuesSet;
            var diff = provider.IssuesSetDiff;
            var added = diff?.AllIssuesAdded.ToList() ?? new List<IIssue>();
            var fixedIssues = diff?.AllIssuesFixed.ToList() ?? new List<IIssue>();
            var all = issuesSet.AllIssues.ToList();
            var formatter = provider.DebtFormatter;
            var codeBase = provider.CodeBase;
            var rating = issuesSet.DebtRating(codeBase);
            var issues = new DashboardIssues
            {
                Debt = formatter.ToString(issuesSet.AllDebt.Value),
                DebtRating = rating?.ToString() ?? "",
                Allissues = all.Count,
                Addedallissues = added.Count,
                Fixedallissues = fixedIssues.Count,
                Blockingissues = all.Count(i => i.Severity == Severity.Blocker),
                Addedblockingissues = added.Count(i => i.Severity == Severity.Blocker),
                Fixedblockingissues = fixedIssues.Count(i => i.Severity == Severity.Blocker),
                Criticalissues = all.Count(i => i.Severity == Severity.Critical),
                Addedcriticalissues = added.Count(i => i.Severity == Severity.Critical),
                Fixedcriticalissues = fixedIssues.Count(i => i.Severity == Severity.Critical),
                Highissues = all.Count(i => i.Severity == Severity.High),
                Addedhighissues = added.Count(i => i.Severity == Severity.High),
                Fixedhighissues = fixedIssues.Count(i => i.Severity == Severity.High),
                Mediumissues = all.Count(i => i.Severity == Severity.Medium),
                Addedmediumissues = added.Count(i => i.Severity == Severity.Medium),
                Fixedmediumissues = fixedIssues.Count(i => i.Severity == Severity.Medium),
                Lowissues = all.Count(i => i.Severity == Severity.Low),
                Addedlowissues = added.Count(i => i.Severity == Severity.Low),
                Fixedlowissues = fixedIssues.Count(i => i.Severity == Severity.Low),
            };
            // The diff's text leads with its sign, from which the dashboard reads the direction.
            if (diff != null)
            {
                var debtDiff = diff.AllDebtDiff.Value;
                issues.DebtDiff = (debtDiff > TimeSpan.Zero ? "+" : debtDiff < TimeSpan.Zero ? "-" : "") + formatter.ToString(debtDiff.Duration());
            }
            var costToBetter = issuesSet.CostToReachBetterRating(codeBase);
            if (costToBetter != null)
            {
                issues.CostToReachBetterRating = formatter.ToString(costToBetter.Value.Value);
                issues.DebtBetterRating = (rating.Value - 1).ToString();
            }
            return issues;
        }

        /// <summary>
        /// Critical rules are the violated rules marked critical, warn rules the other violated
        /// ones, pass rules those with no issue.
        /// </summary>
        static DashboardRules GetRules(XDataProvider provider)
        {
            var issuesSet = provider.IssuesSet;
            var rules = issuesSet.AllRules.ToList();
            var older = provider.IssuesSetDiff?.OlderIssuesSet;
            Func<IIssuesSet, IRule, int> state = (set, rule) => !set.IsViolated(rule) ? 0 : rule.IsCritical ? 2 : 1;
            var result = new DashboardRules
            {
                PassRules = rules.Count(r => state(issuesSet, r) == 0),
                WarnRules = rules.Count(r => state(issuesSet, r) == 1),
                CriticalRules = rules.Count(r => state(issuesSet, r) == 2),
            };
            if (older != null)
            {
                var olderByName = older.AllRules.GroupBy(r => r.Name).ToDictionary(g => g.Key, g => state(older, g.First()));
                foreach (var rule in rules)
                {
                    int now = state(issuesSet, rule);
                    if (!olderByName.TryGetValue(rule.Name, out int before) || before == now) continue;
                    if (now == 0) result.AddedpassRules++;
                    else if (now == 1) result.AddedwarnRules++;
                    else result.AddedcriticalRules++;
                    if (before == 0) result.FixedpassRules++;
                    else if (before == 1) result.FixedwarnRules++;
                    else result.FixedcriticalRules++;
                }
            }
            return result;
        }

        static DashboardQualityGates GetGates(XDataProvider provider)
        {
            var gates = provider.IssuesSet.AllQualityGates.ToList();
            return new DashboardQualityGates
            {
                PassGates = gates.Where(g => g.Pass).Select(g => g.Name).ToList(),
                WarnGates = gates.Where(g => g.Warn).Select(g => g.Name).ToList(),
                FailGates = gates.Where(g => g.Fail).Select(g => g.Name).ToList(),
            };
        }
    }
}
