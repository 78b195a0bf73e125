/*
 * Fills the medium-priority area of a quality summary from one InsightsData snapshot: one method
 * covers design findings and the other covers tolerated high, medium and newly introduced low
 * issues plus parameter and variable smells. Every category runs the same steps. It empties its
 * text block, and if its collection has items it shows the section, writes a localized headline
 * with the item count, appends GetExtraData inlines built from the collection's Debt and an impact
 * table, stores the collection in the block's Tag and fills its advice block; otherwise the
 * section is hidden. A running total decides whether the enclosing section stays visible and is
 * written out as a formatted number.
 */
using GalveNo.API.Dashboard;
using GalveNo.API.Localization;
using GalveNo.Helpers;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.Markup.Xaml;
using System.Collections.Generic;
using Avalonia.Controls.Documents;
using Avalonia.Input;

namespace GalveNo.GUI.Components;

public partial class QualityInsightSummary : UserControl
{
    /// <summary>
    /// Builds the design part of the medium-fix area from six collections on insightsData, each
    /// with its own section, count block and advice block. The method adds up their item counts so
    /// the design heading can show a total and hide itself when nothing was found.
    /// </summary>
    private void PopulateDesignFixMedium(InsightsData insightsData)
    {
        // Running total of items across the design categories that have any items; empty
        // categories add nothing.
        int count = 0;
        // The enclosing section is shown up front and only hidden again at the end if the total
        // stays zero, so a second call with new data can bring it back.
        DesignMediumSection.IsVisible = true;

        // Clearing the text first leaves the block empty when the category has no items, so stale
        // content from an earlier call does not linger in a hidden section.
        HighlyCoupledMethodsCount.Text = "";
        if (insightsData.HighlyCoupledMethods.Count > 0)
        {
            count += insightsData.HighlyCoupledMethods.Count;

            HighlyCoupledMethodsSection.IsVisible = true;
            // Inlines are cleared before adding so repeated calls replace the headline and extra
            // data instead of appending to the previous run.
            HighlyCoupledMethodsCount.Inlines.Clear();
            // Headline built from localized pieces around the raw count: with 4 items the number 4
            // sits between the "coupling for" phrase and the "methods" phrase, each joined by
            // single spaces.
            HighlyCoupledMethodsCount.Inlines.Add(new Run(Localization.Loc("Reduce") + " " + Localization.Loc("coupling for") + " " + insightsData.HighlyCoupledMethods.Count + " " + Localization.Loc("methods")));
            // The section's Name is passed to GetExtraData together with the collection's Debt and
            // an impact table of five quality dimensions, each rated High for this category.
            HighlyCoupledMethodsCount.Inlines.AddRange(GetExtraData(HighlyCoupledMethodsSection.Name, insightsData.HighlyCoupledMethods.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            // The whole collection is kept on the text block's Tag, so whatever reads the Tag sees
            // the same object that produced the headline.
            HighlyCoupledMethodsCount.Tag = insightsData.HighlyCoupledMethods;

            // The category label "Design" is passed as a plain literal, not through
            // Localization.Loc. The flag pattern true, false, true with a null argument is shared
            // by every design and smell category in this file.
            BuildAdviceBlock(HighlyCoupledMethodsAdvice, "Design", true, false, true, null, insightsData.HighlyCoupledMethods);
        }
        else
        {
            // With no items the section is hidden, and because count is not increased, it does not
            // keep DesignMediumSection visible.
            HighlyCoupledMethodsSection.IsVisible = false;
        }

        // Same pattern as the coupling block, for classes that break single responsibility; its
        // headline uses the "Refactor" phrase.
        SRPClassesCount.Text = "";
        if (insightsData.SRPClasses.Count > 0)
        {
            count += insightsData.SRPClasses.Count;

            SRPClassesSection.IsVisible = true;
            SRPClassesCount.Inlines.Clear();
            SRPClassesCount.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.SRPClasses.Count + " " + Localization.Loc("classes violating SRP")));
            SRPClassesCount.Inlines.AddRange(GetExtraData(SRPClassesSection.Name, insightsData.SRPClasses.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            SRPClassesCount.Tag = insightsData.SRPClasses;

            BuildAdviceBlock(SRPClassesAdvice, "Design", true, false, true, null, insightsData.SRPClasses);
        }
        else
        {
            SRPClassesSection.IsVisible = false;
        }

        // Cohesion category; the headline starts with one localized phrase rather than a verb plus
        // a separate phrase.
        ClassesWithPoorCohesionCount.Text = "";
        if (insightsData.ClassesWithPoorCohesion.Count > 0)
        {
            count += insightsData.ClassesWithPoorCohesion.Count;

            ClassesWithPoorCohesionSection.IsVisible = true;
            ClassesWithPoorCohesionCount.Inlines.Clear();
            ClassesWithPoorCohesionCount.Inlines.Add(new Run(Localization.Loc("Improve cohesion for") + " " + insightsData.ClassesWithPoorCohesion.Count + " " + Localization.Loc("classes")));
            ClassesWithPoorCohesionCount.Inlines.AddRange(GetExtraData(ClassesWithPoorCohesionSection.Name, insightsData.ClassesWithPoorCohesion.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            ClassesWithPoorCohesionCount.Tag = insightsData.ClassesWithPoorCohesion;

            BuildAdviceBlock(ClassesWithPoorCohesionAdvice, "Design", true, false, true, null, insightsData.ClassesWithPoorCohesion);
        }
        else
        {
            ClassesWithPoorCohesionSection.IsVisible = false;
        }

        // Category for classes with too many methods, rated High on the same five dimensions as
        // the other design categories.
        ClassesWithManyMethodsCount.Text = "";
        if (insightsData.ClassesWithManyMethods.Count > 0)
        {
            count += insightsData.ClassesWithManyMethods.Count;

            ClassesWithManyMethodsSection.IsVisible = true;
            ClassesWithManyMethodsCount.Inlines.Clear();
            ClassesWithManyMethodsCount.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.ClassesWithManyMethods.Count + " " + Localization.Loc("classes with too many methods")));
            ClassesWithManyMethodsCount.Inlines.AddRange(GetExtraData(ClassesWithManyMethodsSection.Name, insightsData.ClassesWithManyMethods.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            ClassesWithManyMethodsCount.Tag = insightsData.ClassesWithManyMethods;

            BuildAdviceBlock(ClassesWithManyMethodsAdvice, "Design", true, false, true, null, insightsData.ClassesWithManyMethods);
        }
        else
        {
            ClassesWithManyMethodsSection.IsVisible = false;
        }

        // Category for classes with too many fields; its items also feed the design total.
        ClassesWithManyFieldsCount.Text = "";
        if (insightsData.ClassesWithManyFields.Count > 0)
        {
            count += insightsData.ClassesWithManyFields.Count;

            ClassesWithManyFieldsSection.IsVisible = true;
            ClassesWithManyFieldsCount.Inlines.Clear();
            ClassesWithManyFieldsCount.Inlines.Add(new Run(Localization.Loc("Reduce fields in") + " " + insightsData.ClassesWithManyFields.Count + " " + Localization.Loc("classes")));
            ClassesWithManyFieldsCount.Inlines.AddRange(GetExtraData(ClassesWithManyFieldsSection.Name, insightsData.ClassesWithManyFields.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            ClassesWithManyFieldsCount.Tag = insightsData.ClassesWithManyFields;

            BuildAdviceBlock(ClassesWithManyFieldsAdvice, "Design", true, false, true, null, insightsData.ClassesWithManyFields);
        }
        else
        {
            ClassesWithManyFieldsSection.IsVisible = false;
        }

        // Last design category, for classes with many base types; after it the total is final.
        ClassesWithManyBasesCount.Text = "";
        if (insightsData.ClassesWithManyBases.Count > 0)
        {
            count += insightsData.ClassesWithManyBases.Count;

            ClassesWithManyBasesSection.IsVisible = true;
            ClassesWithManyBasesCount.Inlines.Clear();
            ClassesWithManyBasesCount.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.ClassesWithManyBases.Count + " " + Localization.Loc("classes inheriting too many base types")));
            ClassesWithManyBasesCount.Inlines.AddRange(GetExtraData(ClassesWithManyBasesSection.Name, insightsData.ClassesWithManyBases.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            ClassesWithManyBasesCount.Tag = insightsData.ClassesWithManyBases;

            BuildAdviceBlock(ClassesWithManyBasesAdvice, "Design", true, false, true, null, insightsData.ClassesWithManyBases);
        }
        else
        {
            ClassesWithManyBasesSection.IsVisible = false;
        }

        // If every design collection was empty the whole design area is hidden. For example, 3
        // coupled methods and 2 single-responsibility classes give count 5, so the area stays
        // visible.
        if (count == 0)
            DesignMediumSection.IsVisible = false;
        // The total is written even when it is zero, so the label never keeps a number from an
        // earlier call.
        DesignMediumIssues.Text = StringHelper.GetFormattedNumber(count);
    }

    /// <summary>
    /// Builds the severity-based part of the medium-fix area plus two method-level smell
    /// categories, and keeps a total that decides whether MediumSection stays visible.
    /// </summary>
    private void PopulateMediumFix(InsightsData insightsData)
    {
        // Running total for the severity and smell categories in this method.
        int count = 0;
        // Shown first and hidden at the end only when nothing was counted, mirroring the design
        // method.
        MediumSection.IsVisible = true;

        TolaretedHighIssuesCount.Text = "";
        if (insightsData.TolaretedHighIssues.Count > 0)
        {
            count += insightsData.TolaretedHighIssues.Count;

            TolaretedHighIssuesSection.IsVisible = true;
            TolaretedHighIssuesCount.Inlines.Clear();
            TolaretedHighIssuesCount.Inlines.Add(new Run(Localization.Loc("Review") + " " + insightsData.TolaretedHighIssues.Count + " " + Localization.Loc("tolerated high severity issues")));
            // Issue categories use a three-dimension impact table instead of the five design
            // dimensions. Here Security and Reliability are rated Medium and Maintainability Low.
            TolaretedHighIssuesCount.Inlines.AddRange(GetExtraData(TolaretedHighIssuesSection.Name, insightsData.TolaretedHighIssues.Debt, new[] { (Localization.Loc("Security"), Localization.Loc("Medium")), (Localization.Loc("Reliability"), Localization.Loc("Medium")), (Localization.Loc("Maintainability"), Localization.Loc("Low")) }));
            TolaretedHighIssuesCount.Tag = insightsData.TolaretedHighIssues;

            // Unlike the design calls, the category label goes through Localization.Loc, and the
            // flags are false, true, false, the pattern used by every severity-based category
            // here.
            BuildAdviceBlock(TolaretedHighIssuesAdvice, Localization.Loc("High Issues"), false, true, false, null, insightsData.TolaretedHighIssues);
        }
        else
        {
            TolaretedHighIssuesSection.IsVisible = false;
        }

        MediumIssuesCount.Text = "";
        if (insightsData.MediumIssues.Count > 0)
        {
            count += insightsData.MediumIssues.Count;

            MediumIssuesSection.IsVisible = true;
            MediumIssuesCount.Inlines.Clear();
            // Headline reads the "Fix" phrase, then the count, then the medium severity phrase;
            // the impact table matches the tolerated high category.
            MediumIssuesCount.Inlines.Add(new Run(Localization.Loc("Fix") + " " + insightsData.MediumIssues.Count + " " + Localization.Loc("medium severity issues")));
            MediumIssuesCount.Inlines.AddRange(GetExtraData(MediumIssuesSection.Name, insightsData.MediumIssues.Debt, new[] { (Localization.Loc("Security"), Localization.Loc("Medium")), (Localization.Loc("Reliability"), Localization.Loc("Medium")), (Localization.Loc("Maintainability"), Localization.Loc("Low")) }));
            MediumIssuesCount.Tag = insightsData.MediumIssues;

            BuildAdviceBlock(MediumIssuesAdvice, Localization.Loc("Medium Issues"), false, true, false, null, insightsData.MediumIssues);
        }
        else
        {
            MediumIssuesSection.IsVisible = false;
        }

        // Newly introduced low-severity rule violations; the headline describes them as rules
        // violated in a file rather than as individual issues.
        NewLowRulesIssuesCount.Text = "";
        if (insightsData.NewLowRulesIssues.Count > 0)
        {
            NewLowRulesIssuesSection.IsVisible = true;
            NewLowRulesIssuesCount.Inlines.Clear();
            NewLowRulesIssuesCount.Inlines.Add(new Run(Localization.Loc("Resolve") + " " + insightsData.NewLowRulesIssues.Count + " " + Localization.Loc("newly introduced violated low severity rules in a file")));
            // All three impact dimensions are rated Low for the newly introduced low categories.
            NewLowRulesIssuesCount.Inlines.AddRange(GetExtraData(NewLowRulesIssuesSection.Name, insightsData.NewLowRulesIssues.Debt, new[] { (Localization.Loc("Security"), Localization.Loc("Low")), (Localization.Loc("Reliability"), Localization.Loc("Low")), (Localization.Loc("Maintainability"), Localization.Loc("Low")) }));
            NewLowRulesIssuesCount.Tag = insightsData.NewLowRulesIssues;

            BuildAdviceBlock(NewLowRulesIssuesAdvice, Localization.Loc("Low Issues"), false, true, false, null, insightsData.NewLowRulesIssues);
        }
        else
        {
            NewLowRulesIssuesSection.IsVisible = false;
        }

        // Newly introduced low-severity issues, shown under the same "Low Issues" advice label as
        // the rule category above.
        NewLowIssuesCount.Text = "";
        if (insightsData.NewLowIssues.Count > 0)
        {
            count += insightsData.NewLowIssues.Count;

            NewLowIssuesSection.IsVisible = true;
            NewLowIssuesCount.Inlines.Clear();
            NewLowIssuesCount.Inlines.Add(new Run(Localization.Loc("Resolve") + " " + insightsData.NewLowIssues.Count + " " + Localization.Loc("newly introduced low severity issues")));
            NewLowIssuesCount.Inlines.AddRange(GetExtraData(NewLowIssuesSection.Name, insightsData.NewLowIssues.Debt, new[] { (Localization.Loc("Security"), Localization.Loc("Low")), (Localization.Loc("Reliability"), Localization.Loc("Low")), (Localization.Loc("Maintainability"), Localization.Loc("Low")) }));
            NewLowIssuesCount.Tag = insightsData.NewLowIssues;

            BuildAdviceBlock(NewLowIssuesAdvice, Localization.Loc("Low Issues"), false, true, false, null, insightsData.NewLowIssues);
        }
        else
        {
            NewLowIssuesSection.IsVisible = false;
        }

        // The smell categories return to the five-dimension High impact table and the design-style
        // flag pattern, but pass "Smells" as the unlocalized label.
        MethodsWithTooManyParamsCount.Text = "";
        if (insightsData.MethodsWithTooManyParams.Count > 0)
        {
            count += insightsData.MethodsWithTooManyParams.Count;

            MethodsWithTooManyParamsSection.IsVisible = true;
            MethodsWithTooManyParamsCount.Inlines.Clear();
            // The trailing phrase is looked up with a single run-together key, not a spaced
            // sentence like the other headlines.
            MethodsWithTooManyParamsCount.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.MethodsWithTooManyParams.Count + " " + Localization.Loc("methodswithtoomanyparameters")));
            MethodsWithTooManyParamsCount.Inlines.AddRange(GetExtraData(MethodsWithTooManyParamsSection.Name, insightsData.MethodsWithTooManyParams.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            MethodsWithTooManyParamsCount.Tag = insightsData.MethodsWithTooManyParams;

            BuildAdviceBlock(MethodsWithTooManyParamsAdvice, "Smells", true, false, true, null, insightsData.MethodsWithTooManyParams);
        }
        else
        {
            MethodsWithTooManyParamsSection.IsVisible = false;
        }

        // Category for methods with too many local variables; it mirrors the parameter category
        // except for its headline phrase and target controls.
        MethodsWithTooManyVarsCount.Text = "";
        if (insightsData.MethodsWithTooManyVars.Count > 0)
        {
            count += insightsData.MethodsWithTooManyVars.Count;

            MethodsWithTooManyVarsSection.IsVisible = true;
            MethodsWithTooManyVarsCount.Inlines.Clear();
            MethodsWithTooManyVarsCount.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.MethodsWithTooManyVars.Count + " " + Localization.Loc("methodswithtoomanyvariables")));
            MethodsWithTooManyVarsCount.Inlines.AddRange(GetExtraData(MethodsWithTooManyVarsSection.Name, insightsData.MethodsWithTooManyVars.Debt, new[] { (Localization.Loc("Maintainability"), Localization.Loc("High")), (Localization.Loc("Readability"), Localization.Loc("High")), (Localization.Loc("Testability"), Localization.Loc("High")), (Localization.Loc("Scalability"), Localization.Loc("High")), (Localization.Loc("Reusability"), Localization.Loc("High")) }));
            MethodsWithTooManyVarsCount.Tag = insightsData.MethodsWithTooManyVars;

            BuildAdviceBlock(MethodsWithTooManyVarsAdvice, "Smells", true, false, true, null, insightsData.MethodsWithTooManyVars);
        }
        else
        {
            MethodsWithTooManyVarsSection.IsVisible = false;
        }

        // With a zero total the medium area is hidden; any counted category keeps it visible. For
        // example, 2 medium issues and 1 method with too many parameters give 3.
        if (count == 0)
            MediumSection.IsVisible = false;
        // The formatted total is written after the visibility decision, including zero, replacing
        // any earlier value.
        MediumIssues.Text = StringHelper.GetFormattedNumber(count);
    }
}
