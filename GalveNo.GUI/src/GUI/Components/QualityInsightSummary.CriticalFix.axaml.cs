/*
 * Turns one InsightsData snapshot into two headline groups of the quality insight summary: a
 * critical-fix group and a design group. Each category with items gets a sentence made of a
 * localized verb, the formatted item count and a localized phrase, and each category with no items
 * has its section hidden. PopulateCriticalFix builds every sentence itself, then appends the
 * inlines from GetExtraData and fills the advice block through BuildAdviceBlock.
 * PopulateDesignHighFix hands each category to Fill with a %count template instead. Both keep a
 * running total that becomes the group's number and hides the whole group when it is zero.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using Newtonsoft.Json;
using GalveNo.API;
using GalveNo.API.Dashboard;
using GalveNo.API.Localization;
using GalveNo.API.Query;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class QualityInsightSummary : UserControl
    {
        /// <summary>
        /// Every subsection below is set visible or hidden explicitly on each call, in both
        /// branches. A later call with fresh data therefore shows categories that have gained items
        /// and hides ones that have emptied since the last call.
        /// </summary>
        private void PopulateCriticalFix(InsightsData insightsData)
        {
            // Running total of the counts added in the branches below. It drives both the
            // CriticalIssues number and whether CriticalSection stays visible. Example: 2 new
            // critical issues, 3 critical issues and 1 oversized class, with the rest empty, give
            // 6.
            int issueCount = 0;
            // The group is shown up front, so the zero check at the end is the only place that can
            // hide it.
            CriticalSection.IsVisible = true;

            // The text is reset on every call, whether or not the category has items, before the
            // headline is rebuilt from inlines.
            NewCriticalRulesIssuesCount.Text = "";
            // The branch is chosen by a positive Count. An empty category only has its section
            // hidden; its Tag and advice block are left as they were.
            if (insightsData.NewCriticalRulesIssues.Count > 0)
            {
                NewCriticalRulesIssuesSection.IsVisible = true;
                NewCriticalRulesIssuesCount.Inlines.Clear();
                // The headline is the localized "Resolve", then the count through
                // StringHelper.GetFormattedNumber, then the localized description. Each word comes
                // from Localization.Loc at the moment this runs, so the text follows the language
                // active at call time.
                NewCriticalRulesIssuesCount.Inlines.Add(new Run($"{Localization.Loc("Resolve")} {StringHelper.GetFormattedNumber(insightsData.NewCriticalRulesIssues.Count)} {Localization.Loc("newly introduced violated critical severity rules in a file")}"));
                // GetExtraData gets the section control's name, the category's debt and a list of
                // localized (area, level) pairs. The issue categories all pass the same three
                // pairs: Security High, Reliability High and Maintainability Medium. Its returned
                // inlines are appended after the headline run, so they read as a continuation of
                // the sentence.
                NewCriticalRulesIssuesCount.Inlines.AddRange(GetExtraData(NewCriticalRulesIssuesSection.Name,insightsData.NewCriticalRulesIssues.Debt, (Localization.Loc("Security"), Localization.Loc("High")), (Localization.Loc("Reliability"), Localization.Loc("High")), (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
                // The category object is stored on the count block's Tag, so the block carries the
                // items behind its number along with its text.
                NewCriticalRulesIssuesCount.Tag = insightsData.NewCriticalRulesIssues;
                // The advice block is rebuilt from the same data object that supplied the count.
                // Issue categories pass the flags false, true, false with a null argument, and a
                // label chosen by severity ("Critical Issues" or "High Issues").
                BuildAdviceBlock(NewCriticalRulesIssuesAdvice, "Critical Issues", false, true, false, null, insightsData.NewCriticalRulesIssues);
            }
            else
                NewCriticalRulesIssuesSection.IsVisible = false;

            NewCriticalIssuesCount.Text = "";
            if (insightsData.NewCriticalIssues.Count > 0)
            {
                issueCount +=insightsData.NewCriticalIssues.Count;
                NewCriticalIssuesSection.IsVisible = true;
                NewCriticalIssuesCount.Inlines.Clear();
                NewCriticalIssuesCount.Inlines.Add(new Run($"{Localization.Loc("Resolve")} {StringHelper.GetFormattedNumber(insightsData.NewCriticalIssues.Count)} {Localization.Loc("newly introduced critical issues")}"));
                NewCriticalIssuesCount.Inlines.AddRange(GetExtraData(NewCriticalIssuesSection.Name,insightsData.NewCriticalIssues.Debt, (Localization.Loc("Security"), Localization.Loc("High")), (Localization.Loc("Reliability"), Localization.Loc("High")), (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
                NewCriticalIssuesCount.Tag = insightsData.NewCriticalIssues;
                BuildAdviceBlock(NewCriticalIssuesAdvice, "Critical Issues", false, true, false, null, insightsData.NewCriticalIssues);
            }
            else
                NewCriticalIssuesSection.IsVisible = false;

            NewHighRulesIssuesCount.Text = "";
            if (insightsData.NewHighRulesIssues.Count > 0)
            {
                NewHighRulesIssuesSection.IsVisible = true;
                NewHighRulesIssuesCount.Inlines.Clear();
                NewHighRulesIssuesCount.Inlines.Add(new Run($"{Localization.Loc("Resolve")} {StringHelper.GetFormattedNumber(insightsData.NewHighRulesIssues.Count)} {Localization.Loc("newly introduced violated high severity rules in a file")}"));
                NewHighRulesIssuesCount.Inlines.AddRange(GetExtraData(NewHighRulesIssuesSection.Name, insightsData.NewHighRulesIssues.Debt, (Localization.Loc("Security"), Localization.Loc("High")), (Localization.Loc("Reliability"), Localization.Loc("High")), (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
                NewHighRulesIssuesCount.Tag = insightsData.NewHighRulesIssues;
                BuildAdviceBlock(NewHighRulesIssuesAdvice, "High Issues", false, true, false, null, insightsData.NewHighRulesIssues);
            }
            else
                NewHighRulesIssuesSection.IsVisible = false;

            NewHighIssuesCount.Text = "";
            if (insightsData.NewHighIssues.Count > 0)
            {
                issueCount +=insightsData.NewHighIssues.Count;
                NewHighIssuesSection.IsVisible = true;
                NewHighIssuesCount.Inlines.Clear();
                NewHighIssuesCount.Inlines.Add(new Run($"{Localization.Loc("Resolve")} {StringHelper.GetFormattedNumber(insightsData.NewHighIssues.Count)} {Localization.Loc("newly introduced high severity issues")}"));
                NewHighIssuesCount.Inlines.AddRange(GetExtraData(NewHighIssuesSection.Name, insightsData.NewHighIssues.Debt, (Localization.Loc("Security"), Localization.Loc("High")), (Localization.Loc("Reliability"), Localization.Loc("High")), (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
                NewHighIssuesCount.Tag = insightsData.NewHighIssues;
                BuildAdviceBlock(NewHighIssuesAdvice, "High Issues", false, true, false, null, insightsData.NewHighIssues);
            }
            else
                NewHighIssuesSection.IsVisible = false;

            CriticalIssuesCount.Text = "";
            if (insightsData.CriticalIssues.Count > 0)
            {
                issueCount +=insightsData.CriticalIssues.Count;
                CriticalIssuesSection.IsVisible = true;
                CriticalIssuesCount.Inlines.Clear();
                CriticalIssuesCount.Inlines.Add(new Run($"{Localization.Loc("Resolve")} {StringHelper.GetFormattedNumber(insightsData.CriticalIssues.Count)} {Localization.Loc("CriticalIssues")}"));
                CriticalIssuesCount.Inlines.AddRange(GetExtraData(CriticalIssuesSection.Name, insightsData.CriticalIssues.Debt, (Localization.Loc("Security"), Localization.Loc("High")), (Localization.Loc("Reliability"), Localization.Loc("High")), (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
                CriticalIssuesCount.Tag = insightsData.CriticalIssues;
                BuildAdviceBlock(CriticalIssuesAdvice, "Critical Issues", false, true, false, null, insightsData.CriticalIssues);
            }
            else
                CriticalIssuesSection.IsVisible = false;

            // The most-used-method categories are separate from the plain new-high and critical
            // ones above, so an item counted in two lists adds to the total twice.
            NewHighIssuesMostUsedCount.Text = "";
            if (insightsData.NewHighIssuesInMostUsed.Count > 0)
            {
                issueCount +=insightsData.NewHighIssuesInMostUsed.Count;
                NewHighIssuesMostUsedSection.IsVisible = true;
                NewHighIssuesMostUsedCount.Inlines.Clear();
                NewHighIssuesMostUsedCount.Inlines.Add(new Run($"{Localization.Loc("Resolve")} {StringHelper.GetFormattedNumber(insightsData.NewHighIssuesInMostUsed.Count)} {Localization.Loc("new high issues in most used methods")}"));
                NewHighIssuesMostUsedCount.Inlines.AddRange(GetExtraData(NewHighIssuesMostUsedSection.Name, insightsData.NewHighIssuesInMostUsed.Debt, (Localization.Loc("Security"), Localization.Loc("High")), (Localization.Loc("Reliability"), Localization.Loc("High")), (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
                NewHighIssuesMostUsedCount.Tag = insightsData.NewHighIssuesInMostUsed;
                BuildAdviceBlock(NewHighIssuesMostUsedAdvice, "High Issues", false, true, false, null, insightsData.NewHighIssuesInMostUsed);
            }
            else
                NewHighIssuesMostUsedSection.IsVisible = false;

            HighIssuesMostUsedCount.Text = "";
            if (insightsData.HighIssuesInMostUsed.Count > 0)
            {
                issueCount +=insightsData.HighIssuesInMostUsed.Count;
                HighIssuesMostUsedSection.IsVisible = true;
                HighIssuesMostUsedCount.Inlines.Clear();
                HighIssuesMostUsedCount.Inlines.Add(new Run($"{Localization.Loc("Resolve")} {StringHelper.GetFormattedNumber(insightsData.HighIssuesInMostUsed.Count)} {Localization.Loc("high issues in most used methods")}"));
                HighIssuesMostUsedCount.Inlines.AddRange(GetExtraData(HighIssuesMostUsedSection.Name,insightsData.HighIssuesInMostUsed.Debt, (Localization.Loc("Security"), Localization.Loc("High")), (Localization.Loc("Reliability"), Localization.Loc("High")), (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
                HighIssuesMostUsedCount.Tag = insightsData.HighIssuesInMostUsed;
                BuildAdviceBlock(HighIssuesMostUsedAdvice, "High Issues", false, true, false, null, insightsData.HighIssuesInMostUsed);
            }
            else
                HighIssuesMostUsedSection.IsVisible = false;

            // The three categories from here on use "Refactor" or "Add test coverage to" instead
            // of "Resolve". They also describe their impact with a different area list.
            MostComplexMethodsCount.Text = "";
            if (insightsData.MostComplexMethods.Count > 0)
            {
                issueCount +=insightsData.MostComplexMethods.Count;
                MostComplexMethodsSection.IsVisible = true;
                MostComplexMethodsCount.Inlines.Clear();
                MostComplexMethodsCount.Inlines.Add(new Run($"{Localization.Loc("Refactor")} {StringHelper.GetFormattedNumber(insightsData.MostComplexMethods.Count)} {Localization.Loc("toocomplexmethods")}"));
                // For these categories GetExtraData receives five pairs instead of the three issue
                // areas: Maintainability, Readability, Testability, Scalability and Reusability,
                // each rated High.
                MostComplexMethodsCount.Inlines.AddRange(GetExtraData(MostComplexMethodsSection.Name, insightsData.MostComplexMethods.Debt, (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High"))));
                MostComplexMethodsCount.Tag = insightsData.MostComplexMethods;
                // These categories use the "Smells" label. This call passes true for all three
                // flags, while the oversized-class and uncovered-method calls below pass true,
                // false, true.
                BuildAdviceBlock(MostComplexMethodsAdvice, "Smells", true, true, true, null, insightsData.MostComplexMethods);
            }
            else
                MostComplexMethodsSection.IsVisible = false;

            MostBigClassesCount.Text = "";
            if (insightsData.MostBigClasses.Count > 0)
            {
                issueCount +=insightsData.MostBigClasses.Count;
                MostBigClassesSection.IsVisible = true;
                MostBigClassesCount.Inlines.Clear();
                MostBigClassesCount.Inlines.Add(new Run($"{Localization.Loc("Refactor")} {StringHelper.GetFormattedNumber(insightsData.MostBigClasses.Count)} {Localization.Loc("toobigclasses")}"));
                MostBigClassesCount.Inlines.AddRange(GetExtraData(MostBigClassesSection.Name,insightsData.MostBigClasses.Debt, (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High"))));
                MostBigClassesCount.Tag = insightsData.MostBigClasses;
                // Same flags and label as the uncovered-method call below; only the
                // complex-methods call differs in its second flag.
                BuildAdviceBlock(MostBigClassesAdvice, "Smells", true, false, true, null, insightsData.MostBigClasses);
            }
            else
                MostBigClassesSection.IsVisible = false;

            NotCoveredMostUsedCount.Text = "";
            if (insightsData.NotCoveredMostUsed.Count > 0)
            {
                issueCount +=insightsData.NotCoveredMostUsed.Count;
                NotCoveredMostUsedSection.IsVisible = true;
                NotCoveredMostUsedCount.Inlines.Clear();
                NotCoveredMostUsedCount.Inlines.Add(new Run($"{Localization.Loc("Add test coverage to")} {StringHelper.GetFormattedNumber(insightsData.NotCoveredMostUsed.Count)} {Localization.Loc("most used methods")}"));
                NotCoveredMostUsedCount.Inlines.AddRange(GetExtraData(NotCoveredMostUsedSection.Name, insightsData.NotCoveredMostUsed.Debt, (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High"))));
                NotCoveredMostUsedCount.Tag = insightsData.NotCoveredMostUsed;
                BuildAdviceBlock(NotCoveredMostUsedAdvice, "Smells", true, false, true, null, insightsData.NotCoveredMostUsed);
            }
            else
                NotCoveredMostUsedSection.IsVisible = false;

            // The group was made visible at the top and is hidden only here. Any category that
            // added to issueCount with a positive count keeps it shown.
            if (issueCount == 0)
                CriticalSection.IsVisible = false;

            // The total is written even when it is zero and the group is hidden, so the number
            // never keeps a value from an earlier call.
            CriticalIssues.Text = StringHelper.GetFormattedNumber(issueCount);
        }

        /// <summary>
        /// Follows the same show-then-hide pattern as PopulateCriticalFix for the design
        /// categories. The per-category work is delegated to Fill, which receives the data, its
        /// section, count block, advice block and a headline template.
        /// </summary>
        private void PopulateDesignHighFix(InsightsData insightsData)
        {
            // Every one of the twelve categories below is added. An empty category adds a Count of
            // zero and leaves the total unchanged, so no branch is needed around each line.
            // Example: 4 too highly coupled methods and 2 classes with too many fields, everything
            // else empty, give 6.
            int issueCount = 0;
            DesignHighSection.IsVisible = true;
            
            // The template holds a literal %count marker where PopulateCriticalFix inserts the
            // formatted count directly. The localized words are resolved here, before Fill is
            // called.
            Fill(insightsData.NewTooHighlyCoupledMethods, NewTooHighlyCoupledMethodsSection, NewTooHighlyCoupledMethodsCount, NewTooHighlyCoupledMethodsAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("newly introduced too highly coupled methods")}");
            // The count is added after Fill and regardless of its value. A new category therefore
            // needs both a Fill call and its own line here to reach the total.
            issueCount += insightsData.NewTooHighlyCoupledMethods.Count;

            Fill(insightsData.NewHighlyCoupledMethods, NewHighlyCoupledMethodsSection, NewHighlyCoupledMethodsCount, NewHighlyCoupledMethodsAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("newly introduced highly coupled methods")}");
            issueCount += insightsData.NewHighlyCoupledMethods.Count;

            Fill(insightsData.TooHighlyCoupledMethods, TooHighlyCoupledMethodsSection, TooHighlyCoupledMethodsCount, TooHighlyCoupledMethodsAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("toohighlycoupledmethods")}");
            issueCount += insightsData.TooHighlyCoupledMethods.Count;

            Fill(insightsData.NewManySRPClasses, NewManySRPClassesSection, NewManySRPClassesCount, NewManySRPClassesAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("newly introduced classes violating SRP (many responsibilities)")}");
            issueCount += insightsData.NewManySRPClasses.Count;

            Fill(insightsData.NewSRPClasses, NewSRPClassesSection, NewSRPClassesCount, NewSRPClassesAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("newly introduced SRP violations")}");
            issueCount += insightsData.NewSRPClasses.Count;

            Fill(insightsData.ManySRPClasses, ManySRPClassesSection, ManySRPClassesCount, ManySRPClassesAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("classes with many responsibilities")}");
            issueCount += insightsData.ManySRPClasses.Count;

            Fill(insightsData.NewClassesWithVeryPoorCohesion, NewClassesWithVeryPoorCohesionSection, NewClassesWithVeryPoorCohesionCount, NewClassesWithVeryPoorCohesionAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("newly introduced classes with very poor cohesion")}");
            issueCount += insightsData.NewClassesWithVeryPoorCohesion.Count;

            Fill(insightsData.NewClassesWithPoorCohesion, NewClassesWithPoorCohesionSection, NewClassesWithPoorCohesionCount, NewClassesWithPoorCohesionAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("newly introduced classes with poor cohesion")}");
            issueCount += insightsData.NewClassesWithPoorCohesion.Count;

            Fill(insightsData.ClassesWithVeryPoorCohesion, ClassesWithVeryPoorCohesionSection, ClassesWithVeryPoorCohesionCount, ClassesWithVeryPoorCohesionAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("classes with very poor cohesion")}");
            issueCount += insightsData.ClassesWithVeryPoorCohesion.Count;

            // This category and the next use "Reduce" as the verb; the others in this method use
            // "Resolve".
            Fill(insightsData.ClassesWithTooManyMethods, ClassesWithTooManyMethodsSection, ClassesWithTooManyMethodsCount, ClassesWithTooManyMethodsAdvice, $"{Localization.Loc("Reduce")} %count {Localization.Loc("classes with too many methods")}");
            issueCount += insightsData.ClassesWithTooManyMethods.Count;

            Fill(insightsData.ClassesWithTooManyFields, ClassesWithTooManyFieldsSection, ClassesWithTooManyFieldsCount, ClassesWithTooManyFieldsAdvice, $"{Localization.Loc("Reduce")} %count {Localization.Loc("classes with too many fields")}");
            issueCount += insightsData.ClassesWithTooManyFields.Count;

            Fill(insightsData.ClassesWithTooManyBases, ClassesWithTooManyBasesSection, ClassesWithTooManyBasesCount, ClassesWithTooManyBasesAdvice, $"{Localization.Loc("Resolve")} %count {Localization.Loc("classes inheriting too many base types")}");
            issueCount += insightsData.ClassesWithTooManyBases.Count;

            // Reached with zero only when all twelve categories are empty, which is the one case
            // that hides the design group.
            if (issueCount == 0)
                DesignHighSection.IsVisible = false;

            // The total is written even when it is zero, replacing any number left from a previous
            // call while the group is hidden.
            DesignHighIssues.Text = StringHelper.GetFormattedNumber(issueCount);
        }
    }
}
