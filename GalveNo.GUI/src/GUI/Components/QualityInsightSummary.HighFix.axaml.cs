/*
 * Fills the "high" part of the quality insights summary from an InsightsData snapshot. Each issue
 * group gets its own block: the count, localized wording, follow-up inlines built by GetExtraData,
 * the collection stored in Tag, and an advice block from BuildAdviceBlock. Empty groups are
 * hidden. Counts from every group except the first are summed into a total, which is shown in
 * HighIssues and decides whether the whole HighSection stays visible.
 */
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using System.Collections.Generic;
using GalveNo.API.Dashboard;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Components;

public partial class QualityInsightSummary : UserControl
{
    /// <summary>
    /// Each block follows one pattern: reset the text, then either hide the section when its count
    /// is zero or show it and rebuild its content. The groups with counts feed the running total
    /// that is used at the end.
    /// </summary>
    private void PopulateHighFix(InsightsData insightsData)
    {
        // Running sum of the counted groups. It ends up in HighIssues.Text and controls whether
        // HighSection is hidden.
        int total = 0;
        // HighSection is shown first and only hidden at the end, once every group has been checked
        // and total is still zero.
        HighSection.IsVisible = true;

        // Newly violated medium severity rules
        NewMediumRulesIssuesCount.Text = "";
        // Unlike the blocks below, this group's count is never added to total. If it is the only
        // group with items, this subsection is made visible but HighSection is still hidden at the
        // end.
        if (insightsData.NewMediumRulesIssues.Count > 0)
        {
            NewMediumRulesIssuesSection.IsVisible = true;
            // Inlines are cleared before new runs are added, so calling this again on the same
            // control does not stack old sentences and extra data behind the new ones. The
            // null-forgiving operator assumes the TextBlock already has an Inlines collection.
            NewMediumRulesIssuesCount.Inlines!.Clear();
            // The sentence is put together from localized pieces with spaces between them. For
            // example, a count of 4 gives the "Resolve" text, "4", then the phrase text.
            NewMediumRulesIssuesCount.Inlines.Add(new Run(Localization.Loc("Resolve") + " " + insightsData.NewMediumRulesIssues.Count.ToString()
                + " " + Localization.Loc("newly introduced violated medium severity rules in a file")));
            // The section's control Name, the group's Debt and a list of (aspect, level) pairs are
            // passed in. The inlines that come back are appended after the count sentence. Issue
            // blocks pass Security, Reliability and Maintainability; the smell blocks further down
            // pass five aspects, all rated High.
            NewMediumRulesIssuesCount.Inlines.AddRange(GetExtraData(
                NewMediumRulesIssuesSection.Name!,
                insightsData.NewMediumRulesIssues.Debt,
                (Localization.Loc("Security"), Localization.Loc("High")),
                (Localization.Loc("Reliability"), Localization.Loc("High")),
                (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
            // The whole issue collection is attached to the count TextBlock through Tag, not just
            // its count.
            NewMediumRulesIssuesCount.Tag = insightsData.NewMediumRulesIssues;
            // The advice block gets a category key and three flags. Every issue group uses
            // false/true/false, while the complex-method, large-class and coverage groups use
            // other combinations. The fifth argument is always null in this method.
            BuildAdviceBlock(NewMediumRulesIssuesAdvice, "Medium Issues", false, true, false, null, insightsData.NewMediumRulesIssues);
        }
        else
            NewMediumRulesIssuesSection.IsVisible = false;

        // New medium issues
        NewMediumIssuesCount.Text = "";
        // From here on, each group with a nonzero count adds that count to total before its
        // section is filled.
        if (insightsData.NewMediumIssues.Count > 0)
        {
            total += insightsData.NewMediumIssues.Count;
            NewMediumIssuesSection.IsVisible = true;
            NewMediumIssuesCount.Inlines!.Clear();
            NewMediumIssuesCount.Inlines.Add(new Run(Localization.Loc("Resolve") + " " + insightsData.NewMediumIssues.Count.ToString()
                + " " + Localization.Loc("newly introduced medium issues")));
            NewMediumIssuesCount.Inlines.AddRange(GetExtraData(
                NewMediumIssuesSection.Name!,
                insightsData.NewMediumIssues.Debt,
                (Localization.Loc("Security"), Localization.Loc("High")),
                (Localization.Loc("Reliability"), Localization.Loc("High")),
                (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
            NewMediumIssuesCount.Tag = insightsData.NewMediumIssues;
            BuildAdviceBlock(NewMediumIssuesAdvice, "Medium Issues", false, true, false, null, insightsData.NewMediumIssues);
        }
        else
            NewMediumIssuesSection.IsVisible = false;

        // High severity issues
        HighIssuesCount.Text = "";
        // The property name NotTolaretedHighIssues is used exactly as declared on InsightsData.
        if (insightsData.NotTolaretedHighIssues.Count > 0)
        {
            total += insightsData.NotTolaretedHighIssues.Count;
            HighIssuesSection.IsVisible = true;
            HighIssuesCount.Inlines!.Clear();
            HighIssuesCount.Inlines.Add(new Run(Localization.Loc("Resolve") + " " + insightsData.NotTolaretedHighIssues.Count.ToString()
                + " " + Localization.Loc("not tolareted (uncommon) high severity issues")));
            HighIssuesCount.Inlines.AddRange(GetExtraData(
                HighIssuesSection.Name!,
                insightsData.NotTolaretedHighIssues.Debt,
                (Localization.Loc("Security"), Localization.Loc("High")),
                (Localization.Loc("Reliability"), Localization.Loc("High")),
                (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
            HighIssuesCount.Tag = insightsData.NotTolaretedHighIssues;
            BuildAdviceBlock(HighIssuesAdvice, "High Issues", false, true, false, null, insightsData.NotTolaretedHighIssues);
            // Only this block appends a trailing single-space run after the advice block has been
            // built. The other groups end with the extra data inlines.
            HighIssuesCount.Inlines.Add(new Run(" "));
        }
        else
            HighIssuesSection.IsVisible = false;

        // New medium issues in most used code
        NewMediumIssuesMostUsedCount.Text = "";
        if (insightsData.NewMediumIssuesInMostUsed.Count > 0)
        {
            total += insightsData.NewMediumIssuesInMostUsed.Count;
            NewMediumIssuesMostUsedSection.IsVisible = true;
            NewMediumIssuesMostUsedCount.Inlines!.Clear();
            NewMediumIssuesMostUsedCount.Inlines.Add(new Run(Localization.Loc("Resolve") + " " + insightsData.NewMediumIssuesInMostUsed.Count.ToString()
                + " " + Localization.Loc("new medium issues in most used code")));
            NewMediumIssuesMostUsedCount.Inlines.AddRange(GetExtraData(
                NewMediumIssuesMostUsedSection.Name!,
                insightsData.NewMediumIssuesInMostUsed.Debt,
                (Localization.Loc("Security"), Localization.Loc("High")),
                (Localization.Loc("Reliability"), Localization.Loc("High")),
                (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
            NewMediumIssuesMostUsedCount.Tag = insightsData.NewMediumIssuesInMostUsed;
            BuildAdviceBlock(NewMediumIssuesMostUsedAdvice, "Medium Issues", false, true, false, null, insightsData.NewMediumIssuesInMostUsed);
        }
        else
            NewMediumIssuesMostUsedSection.IsVisible = false;

        // Medium issues in most used code
        MediumIssuesMostUsedCount.Text = "";
        if (insightsData.MediumIssuesInMostUsed.Count > 0)
        {
            total += insightsData.MediumIssuesInMostUsed.Count;
            MediumIssuesMostUsedSection.IsVisible = true;
            MediumIssuesMostUsedCount.Inlines!.Clear();
            MediumIssuesMostUsedCount.Inlines.Add(new Run(Localization.Loc("Resolve") + " " + insightsData.MediumIssuesInMostUsed.Count.ToString()
                + " " + Localization.Loc("medium issues in most used code")));
            MediumIssuesMostUsedCount.Inlines.AddRange(GetExtraData(
                MediumIssuesMostUsedSection.Name!,
                insightsData.MediumIssuesInMostUsed.Debt,
                (Localization.Loc("Security"), Localization.Loc("High")),
                (Localization.Loc("Reliability"), Localization.Loc("High")),
                (Localization.Loc("Maintainability"), Localization.Loc("Medium"))));
            MediumIssuesMostUsedCount.Tag = insightsData.MediumIssuesInMostUsed;
            BuildAdviceBlock(MediumIssuesMostUsedAdvice, "Medium Issues", false, true, false, null, insightsData.MediumIssuesInMostUsed);
        }
        else
            MediumIssuesMostUsedSection.IsVisible = false;

        // Complex methods
        ComplexMethodsCount.Text = "";
        // The remaining three groups describe code smells rather than issues. They use their own
        // verbs ("Simplify", "Refactor", "Improve coverage for") and all pass the "Smells" advice
        // category.
        if (insightsData.ComplexMethods.Count > 0)
        {
            total += insightsData.ComplexMethods.Count;
            ComplexMethodsSection.IsVisible = true;
            ComplexMethodsCount.Inlines!.Clear();
            ComplexMethodsCount.Inlines.Add(new Run(Localization.Loc("Simplify") + " " + insightsData.ComplexMethods.Count.ToString()
                + " " + Localization.Loc("overly complex methods")));
            ComplexMethodsCount.Inlines.AddRange(GetExtraData(
                ComplexMethodsSection.Name!,
                insightsData.ComplexMethods.Debt,
                (Localization.Loc("Maintainability"), Localization.Loc("High")),
                (Localization.Loc("Readability"), Localization.Loc("High")),
                (Localization.Loc("Testability"), Localization.Loc("High")),
                (Localization.Loc("Scalability"), Localization.Loc("High")),
                (Localization.Loc("Reusability"), Localization.Loc("High"))));
            ComplexMethodsCount.Tag = insightsData.ComplexMethods;
            // This is the only call where all three flags are true.
            BuildAdviceBlock(ComplexMethodsAdvice, "Smells", true, true, true, null, insightsData.ComplexMethods);
        }
        else
            ComplexMethodsSection.IsVisible = false;

        // Large classes
        BigClassesCount.Text = "";
        if (insightsData.BigClasses.Count > 0)
        {
            total += insightsData.BigClasses.Count;
            BigClassesSection.IsVisible = true;
            BigClassesCount.Inlines!.Clear();
            BigClassesCount.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.BigClasses.Count.ToString()
                + " " + Localization.Loc("large classes")));
            BigClassesCount.Inlines.AddRange(GetExtraData(
                BigClassesSection.Name!,
                insightsData.BigClasses.Debt,
                (Localization.Loc("Maintainability"), Localization.Loc("High")),
                (Localization.Loc("Readability"), Localization.Loc("High")),
                (Localization.Loc("Testability"), Localization.Loc("High")),
                (Localization.Loc("Scalability"), Localization.Loc("High")),
                (Localization.Loc("Reusability"), Localization.Loc("High"))));
            BigClassesCount.Tag = insightsData.BigClasses;
            // Large classes and the coverage group below share the flag pattern true/false/true,
            // which differs from the complex-method call only in the middle flag.
            BuildAdviceBlock(BigClassesAdvice, "Smells", true, false, true, null, insightsData.BigClasses);
        }
        else
            BigClassesSection.IsVisible = false;

        // Not well covered methods
        NotWellCoveredMethodsCount.Text = "";
        if (insightsData.NotWellCoveredMethods.Count > 0)
        {
            total += insightsData.NotWellCoveredMethods.Count;
            NotWellCoveredMethodsSection.IsVisible = true;
            NotWellCoveredMethodsCount.Inlines!.Clear();
            // Here the count comes between two localized pieces, "Improve coverage for" and
            // "methods", rather than after a single verb.
            NotWellCoveredMethodsCount.Inlines.Add(new Run(Localization.Loc("Improve coverage for") + " " + insightsData.NotWellCoveredMethods.Count.ToString()
                + " " + Localization.Loc("methods")));
            NotWellCoveredMethodsCount.Inlines.AddRange(GetExtraData(
                NotWellCoveredMethodsSection.Name!,
                insightsData.NotWellCoveredMethods.Debt,
                (Localization.Loc("Maintainability"), Localization.Loc("High")),
                (Localization.Loc("Readability"), Localization.Loc("High")),
                (Localization.Loc("Testability"), Localization.Loc("High")),
                (Localization.Loc("Scalability"), Localization.Loc("High")),
                (Localization.Loc("Reusability"), Localization.Loc("High"))));
            NotWellCoveredMethodsCount.Tag = insightsData.NotWellCoveredMethods;
            BuildAdviceBlock(NotWellCoveredMethodsAdvice, "Smells", true, false, true, null, insightsData.NotWellCoveredMethods);
        }
        else
            NotWellCoveredMethodsSection.IsVisible = false;

        // Example: with 5 new medium rule issues, 2 high issues and no other items, total is 2, so
        // the section stays visible. With only the 5 rule issues, total is 0 and the section is
        // hidden.
        if (total == 0)
            HighSection.IsVisible = false;

        // HighIssues shows the summed count, even when it is 0 and HighSection has just been
        // hidden.
        HighIssues.Text = total.ToString();
    }
}
