/*
 * Fills the long-term and readability parts of a quality insights summary from an InsightsData
 * result that is fetched for a scope. PopulateQualityInsights asks the platform proxy for insights
 * only when the scope differs from m_currentScope. Its callback records the scope and runs eight
 * populate methods in a fixed order, three of which are defined here. Each of those three first
 * makes its section visible, then handles each issue category in its own block. When a category's
 * count is above zero, the block adds the count to a running sum, rebuilds the row text with a
 * localized line plus extra debt data, stores the category in the text's Tag and builds an advice
 * block; otherwise it hides that row. A zero sum hides the whole section, and the formatted sum is
 * always written to the section's total label.
 */
using CommandLine;
using CommandLine.Text;
using GalveNo.API;
using GalveNo.API.Dashboard;
using GalveNo.API.Localization;
using GalveNo.API.Licensing;
using GalveNo.CodeModel;
using GalveNo.Helpers;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalveNo.GUI.Components
{
	public partial class QualityInsightSummary : UserControl
	{
        /// <summary>
        /// Covers low severity issues and methods with too many parameters or variables, and the
        /// three blocks do not depend on one another. For example, with LowIssues.Count 3,
        /// MethodsWithManyParams.Count 0 and MethodsWithManyVars.Count 5, the parameters row is
        /// hidden and sum ends at 8. LongTermSection stays visible, and the LowIssues total label
        /// shows the formatted 8, which means it counts all three categories and not only low
        /// severity ones.
        /// </summary>
        private void PopulateLongTermFixes(InsightsData insightsData)
        {
            // We calculate a sum of all the issues for all issues categories
            int sum = 0;

            // The section is made visible before any category is checked, so it also comes back
            // after an earlier call hid it; the zero-sum check at the end is the only place that
            // hides it again.
            LongTermSection.IsVisible = true;

            {
                // Text is emptied before the count check, so the row loses its old text on every
                // call, even when the category is then hidden.
                LowIssuesCount.Text = "";
                // Any count that is not above zero takes the else branch, and such a count never
                // reaches sum.
                if (insightsData.LowIssues.Count > 0)
                {
                    // Only the counts of visible rows add to sum, so sum is zero exactly when
                    // every row in this method is hidden.
                    sum += insightsData.LowIssues.Count;

                    LowIssuesSection.IsVisible = true;
                    // Inlines are cleared before they are rebuilt, so calling this again for a new
                    // scope replaces the previous runs instead of appending to them.
                    LowIssuesCount.Inlines.Clear();
                    // The run is built as localized verb, space, count, space, localized noun;
                    // with a count of 3 it is the "Fix" text, then 3, then the low severity text.
                    LowIssuesCount.Inlines.Add(new Run(Localization.Loc("Fix") + " " + insightsData.LowIssues.Count + " " + Localization.Loc("low severity issues")));
                    // GetExtraData gets the section's Name, the category's Debt and (area, level)
                    // pairs of localized strings, and its inlines are appended after the count
                    // run. This row passes three pairs, all at Low, while the smell rows below
                    // pass High.
                    LowIssuesCount.Inlines.AddRange(GetExtraData(LowIssuesSection.Name, insightsData.LowIssues.Debt,
                        (Localization.Loc("Security"), Localization.Loc("Low")),
                        (Localization.Loc("Reliability"), Localization.Loc("Low")),
                        (Localization.Loc("Maintainability"), Localization.Loc("Low"))));

                    // Tag keeps the whole category object with the count text and replaces any
                    // object stored by an earlier call.
                    LowIssuesCount.Tag = insightsData.LowIssues;

                    // The advice host gets the "Low Issues" label with flags false, true, false
                    // and a null argument. The two method rows below pass true, true, true under
                    // "Smells".
                    BuildAdviceBlock(LowIssuesAdvice, "Low Issues", false, true, false, null, insightsData.LowIssues);
                }
                else
                {
                    LowIssuesSection.IsVisible = false;
                }
            }

            {
                // This block mirrors the low issues block for methods with too many parameters,
                // writing to the numbered controls of this section.
                MethodsWithManyParamsCount2.Text = "";
                if (insightsData.MethodsWithManyParams.Count > 0)
                {
                    // This count joins the long-term total even though the row is a code smell
                    // rather than a severity level.
                    sum += insightsData.MethodsWithManyParams.Count;

                    MethodsWithManyParamsSection2.IsVisible = true;
                    MethodsWithManyParamsCount2.Inlines.Clear();
                    MethodsWithManyParamsCount2.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.MethodsWithManyParams.Count + " " + Localization.Loc("methodswithtoomanyparameters")));
                    // Five (area, level) pairs are passed, all at High, and the too-many-variables
                    // row below passes the same five.
                    MethodsWithManyParamsCount2.Inlines.AddRange(GetExtraData(MethodsWithManyParamsSection2.Name, insightsData.MethodsWithManyParams.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High")),
                        (Localization.Loc("Testability"), Localization.Loc("High")),
                        (Localization.Loc("Scalability"), Localization.Loc("High")),
                        (Localization.Loc("Reusability"), Localization.Loc("High"))));


                    MethodsWithManyParamsCount2.Tag = insightsData.MethodsWithManyParams;
                    // This is one of the two rows here that pass all three flags as true.
                    BuildAdviceBlock(MethodsWithManyParamsAdvice2, "Smells", true, true, true, null, insightsData.MethodsWithManyParams);
                }
                else
                {
                    MethodsWithManyParamsSection2.IsVisible = false;
                }
            }

            {
                // This block mirrors the parameters block for methods with too many variables and
                // uses the same five pairs and the same flags.
                MethodsWithManyVarsCount2.Text = "";
                if (insightsData.MethodsWithManyVars.Count > 0)
                {
                    // After this block, sum holds the total of all three long-term counts that
                    // were above zero.
                    sum += insightsData.MethodsWithManyVars.Count;

                    MethodsWithManyVarsSection2.IsVisible = true;
                    MethodsWithManyVarsCount2.Inlines.Clear();
                    MethodsWithManyVarsCount2.Inlines.Add(new Run(Localization.Loc("Refactor") + " " + insightsData.MethodsWithManyVars.Count + " " + Localization.Loc("methodswithtoomanyvariables")));
                    MethodsWithManyVarsCount2.Inlines.AddRange(GetExtraData(MethodsWithManyVarsSection2.Name, insightsData.MethodsWithManyVars.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High")),
                        (Localization.Loc("Testability"), Localization.Loc("High")),
                        (Localization.Loc("Scalability"), Localization.Loc("High")),
                        (Localization.Loc("Reusability"), Localization.Loc("High"))));

                    MethodsWithManyVarsCount2.Tag = insightsData.MethodsWithManyVars;
                    // The advice call matches the parameters row, so both rows build their advice
                    // under the same "Smells" label and settings.
                    BuildAdviceBlock(MethodsWithManyVarsAdvice2, "Smells", true, true, true, null, insightsData.MethodsWithManyVars);
                }
                else
                {
                    MethodsWithManyVarsSection2.IsVisible = false;
                }
            }

            // Each hidden row was already hidden in its own else branch, so this check only hides
            // the section header that would otherwise stand empty.
            if (sum == 0)
                LongTermSection.IsVisible = false;

            // The total is written even when the section has just been hidden, so the label shows
            // the formatted 0 in that case.
            LowIssues.Text = StringHelper.GetFormattedNumber(sum);
        }

        /// <summary>
        /// Covers seven readability categories: naming of fields, methods and classes, and
        /// uncommented big methods, big types, complex methods and abstract types. Every row passes
        /// Maintainability and Readability at High and builds its advice under "Smells" with flags
        /// true, true, false. Their total goes to ReadabilityIssues, and the section hides when all
        /// seven counts are zero.
        /// </summary>
        private void PopulateQualityReadabilityMediumFix(InsightsData insightsData)
        {
            // We calculate a sum of all the issues for all issues categories
            int sum = 0;

            // The section is shown first, following the same rule as the long-term section, so a
            // section hidden for an earlier scope can appear again.
            ReadabilityMediumSection.IsVisible = true;

            {
                // Field naming row: its text is reset, then the row is either rebuilt with its
                // count or hidden.
                FieldsNamingCount.Text = "";
                if (insightsData.FieldsNaming.Count > 0)
                {
                    sum += insightsData.FieldsNaming.Count;

                    FieldsNamingSection.IsVisible = true;
                    FieldsNamingCount.Inlines.Clear();
                    // The three naming rows share the "Improve naming of" text and differ only in
                    // the localized noun after the count.
                    FieldsNamingCount.Inlines.Add(new Run(Localization.Loc("Improve naming of") + " " + insightsData.FieldsNaming.Count + " " + Localization.Loc("fields")));
                    FieldsNamingCount.Inlines.AddRange(GetExtraData(FieldsNamingSection.Name, insightsData.FieldsNaming.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    FieldsNamingCount.Tag = insightsData.FieldsNaming;
                    BuildAdviceBlock(FieldsNamingAdvice, "Smells", true, true, false, null, insightsData.FieldsNaming);
                }
                else
                {
                    FieldsNamingSection.IsVisible = false;
                }
            }

            {
                // Method naming row; it follows the same steps as the field naming row.
                MethodsNamingCount.Text = "";
                if (insightsData.MethodsNaming.Count > 0)
                {
                    sum += insightsData.MethodsNaming.Count;

                    MethodsNamingSection.IsVisible = true;
                    MethodsNamingCount.Inlines.Clear();
                    MethodsNamingCount.Inlines.Add(new Run(Localization.Loc("Improve naming of") + " " + insightsData.MethodsNaming.Count + " " + Localization.Loc("methods")));
                    MethodsNamingCount.Inlines.AddRange(GetExtraData(MethodsNamingSection.Name, insightsData.MethodsNaming.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    MethodsNamingCount.Tag = insightsData.MethodsNaming;
                    BuildAdviceBlock(MethodsNamingAdvice, "Smells", true, true, false, null, insightsData.MethodsNaming);
                }
                else
                {
                    MethodsNamingSection.IsVisible = false;
                }
            }

            {
                // Class naming row; it follows the same steps as the field naming row.
                ClassesNamingCount.Text = "";
                if (insightsData.ClassesNaming.Count > 0)
                {
                    sum += insightsData.ClassesNaming.Count;

                    ClassesNamingSection.IsVisible = true;
                    ClassesNamingCount.Inlines.Clear();
                    ClassesNamingCount.Inlines.Add(new Run(Localization.Loc("Improve naming of") + " " + insightsData.ClassesNaming.Count + " " + Localization.Loc("classes")));
                    ClassesNamingCount.Inlines.AddRange(GetExtraData(ClassesNamingSection.Name, insightsData.ClassesNaming.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    ClassesNamingCount.Tag = insightsData.ClassesNaming;
                    BuildAdviceBlock(ClassesNamingAdvice, "Smells", true, true, false, null, insightsData.ClassesNaming);
                }
                else
                {
                    ClassesNamingSection.IsVisible = false;
                }
            }

            {
                // The four uncommented rows that start here share the "Add comments to" text with
                // only the noun changing.
                NotCommentedBigMethodsCount.Text = "";
                if (insightsData.NotCommentedBigMethods.Count > 0)
                {
                    sum += insightsData.NotCommentedBigMethods.Count;

                    NotCommentedBigMethodsSection.IsVisible = true;
                    NotCommentedBigMethodsCount.Inlines.Clear();
                    // The low readability method below uses the same text and noun for partially
                    // commented big methods, so the two rows differ only by the section that holds
                    // them.
                    NotCommentedBigMethodsCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.NotCommentedBigMethods.Count + " " + Localization.Loc("Big methods")));
                    NotCommentedBigMethodsCount.Inlines.AddRange(GetExtraData(NotCommentedBigMethodsSection.Name, insightsData.NotCommentedBigMethods.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    NotCommentedBigMethodsCount.Tag = insightsData.NotCommentedBigMethods;
                    BuildAdviceBlock(NotCommentedBigMethodsAdvice, "Smells", true, true, false, null, insightsData.NotCommentedBigMethods);
                }
                else
                {
                    NotCommentedBigMethodsSection.IsVisible = false;
                }
            }

            {
                // Uncommented large types; this row uses the same noun as its partially commented
                // counterpart.
                NotCommentedBigTypesCount.Text = "";
                if (insightsData.NotCommentedBigTypes.Count > 0)
                {
                    sum += insightsData.NotCommentedBigTypes.Count;

                    NotCommentedBigTypesSection.IsVisible = true;
                    NotCommentedBigTypesCount.Inlines.Clear();
                    NotCommentedBigTypesCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.NotCommentedBigTypes.Count + " " + Localization.Loc("large types")));
                    NotCommentedBigTypesCount.Inlines.AddRange(GetExtraData(NotCommentedBigTypesSection.Name, insightsData.NotCommentedBigTypes.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    NotCommentedBigTypesCount.Tag = insightsData.NotCommentedBigTypes;
                    BuildAdviceBlock(NotCommentedBigTypesAdvice, "Smells", true, true, false, null, insightsData.NotCommentedBigTypes);
                }
                else
                {
                    NotCommentedBigTypesSection.IsVisible = false;
                }
            }

            {
                // Uncommented complex methods; it follows the same steps as the rows above.
                NotCommentedComplexMethodsCount.Text = "";
                if (insightsData.NotCommentedComplexMethods.Count > 0)
                {
                    sum += insightsData.NotCommentedComplexMethods.Count;

                    NotCommentedComplexMethodsSection.IsVisible = true;
                    NotCommentedComplexMethodsCount.Inlines.Clear();
                    NotCommentedComplexMethodsCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.NotCommentedComplexMethods.Count + " " + Localization.Loc("Complex methods")));
                    NotCommentedComplexMethodsCount.Inlines.AddRange(GetExtraData(NotCommentedComplexMethodsSection.Name, insightsData.NotCommentedComplexMethods.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    NotCommentedComplexMethodsCount.Tag = insightsData.NotCommentedComplexMethods;
                    BuildAdviceBlock(NotCommentedComplexMethodsAdvice, "Smells", true, true, false, null, insightsData.NotCommentedComplexMethods);
                }
                else
                {
                    NotCommentedComplexMethodsSection.IsVisible = false;
                }
            }

            {
                // Uncommented abstract types, the last category that adds to the medium
                // readability total.
                NotCommentedAbstractTypesCount.Text = "";
                if (insightsData.NotCommentedAbstractTypes.Count > 0)
                {
                    sum += insightsData.NotCommentedAbstractTypes.Count;

                    NotCommentedAbstractTypesSection.IsVisible = true;
                    NotCommentedAbstractTypesCount.Inlines.Clear();
                    NotCommentedAbstractTypesCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.NotCommentedAbstractTypes.Count + " " + Localization.Loc("abstract types")));
                    NotCommentedAbstractTypesCount.Inlines.AddRange(GetExtraData(NotCommentedAbstractTypesSection.Name, insightsData.NotCommentedAbstractTypes.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    NotCommentedAbstractTypesCount.Tag = insightsData.NotCommentedAbstractTypes;
                    BuildAdviceBlock(NotCommentedAbstractTypesAdvice, "Smells", true, true, false, null, insightsData.NotCommentedAbstractTypes);
                }
                else
                {
                    NotCommentedAbstractTypesSection.IsVisible = false;
                }
            }

            // Sum is zero only when all seven rows took their else branch.
            if (sum == 0)
                ReadabilityMediumSection.IsVisible = false;

            // The total goes to ReadabilityIssues, and a hidden section gets the formatted 0.
            ReadabilityIssues.Text = StringHelper.GetFormattedNumber(sum);
        }

        /// <summary>
        /// Covers the four partially commented categories: big methods, big types, complex methods
        /// and abstract types. The rows use the same texts, pairs and advice arguments as their
        /// uncommented counterparts in the medium method. Their total goes to LowReadabilityIssues.
        /// </summary>
        private void PopulateQualityReadabilityLowFix(InsightsData insightsData)
        {
            // We calculate a sum of all the issues for all issues categories
            int sum = 0;

            // The section is shown before the checks and is hidden only by the zero-sum test at
            // the end.
            ReadabilityLowSection.IsVisible = true;

            {
                // Partially commented big methods; the steps match the uncommented big methods
                // row.
                PartiallyCommentedBigMethodsCount.Text = "";
                if (insightsData.PartiallyCommentedBigMethods.Count > 0)
                {
                    sum += insightsData.PartiallyCommentedBigMethods.Count;

                    PartiallyCommentedBigMethodsSection.IsVisible = true;
                    PartiallyCommentedBigMethodsCount.Inlines.Clear();
                    PartiallyCommentedBigMethodsCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.PartiallyCommentedBigMethods.Count + " " + Localization.Loc("Big methods")));
                    PartiallyCommentedBigMethodsCount.Inlines.AddRange(GetExtraData(PartiallyCommentedBigMethodsSection.Name, insightsData.PartiallyCommentedBigMethods.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    PartiallyCommentedBigMethodsCount.Tag = insightsData.PartiallyCommentedBigMethods;
                    BuildAdviceBlock(PartiallyCommentedBigMethodsAdvice, "Smells", true, true, false, null, insightsData.PartiallyCommentedBigMethods);
                }
                else
                {
                    PartiallyCommentedBigMethodsSection.IsVisible = false;
                }
            }

            {
                // Partially commented big types; the steps match the uncommented big types row.
                PartiallyCommentedBigTypesCount.Text = "";
                if (insightsData.PartiallyCommentedBigTypes.Count > 0)
                {
                    sum += insightsData.PartiallyCommentedBigTypes.Count;

                    PartiallyCommentedBigTypesSection.IsVisible = true;
                    PartiallyCommentedBigTypesCount.Inlines.Clear();
                    PartiallyCommentedBigTypesCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.PartiallyCommentedBigTypes.Count + " " + Localization.Loc("large types")));
                    PartiallyCommentedBigTypesCount.Inlines.AddRange(GetExtraData(PartiallyCommentedBigTypesSection.Name, insightsData.PartiallyCommentedBigTypes.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    PartiallyCommentedBigTypesCount.Tag = insightsData.PartiallyCommentedBigTypes;
                    BuildAdviceBlock(PartiallyCommentedBigTypesAdvice, "Smells", true, true, false, null, insightsData.PartiallyCommentedBigTypes);
                }
                else
                {
                    PartiallyCommentedBigTypesSection.IsVisible = false;
                }
            }

            {
                // Partially commented complex methods; the steps match the uncommented complex
                // methods row.
                PartiallyCommentedComplexMethodsCount.Text = "";
                if (insightsData.PartiallyCommentedComplexMethods.Count > 0)
                {
                    sum += insightsData.PartiallyCommentedComplexMethods.Count;

                    PartiallyCommentedComplexMethodsSection.IsVisible = true;
                    PartiallyCommentedComplexMethodsCount.Inlines.Clear();
                    PartiallyCommentedComplexMethodsCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.PartiallyCommentedComplexMethods.Count + " " + Localization.Loc("Complex methods")));
                    PartiallyCommentedComplexMethodsCount.Inlines.AddRange(GetExtraData(PartiallyCommentedComplexMethodsSection.Name, insightsData.PartiallyCommentedComplexMethods.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    PartiallyCommentedComplexMethodsCount.Tag = insightsData.PartiallyCommentedComplexMethods;
                    BuildAdviceBlock(PartiallyCommentedComplexMethodsAdvice, "Smells", true, true, false, null, insightsData.PartiallyCommentedComplexMethods);
                }
                else
                {
                    PartiallyCommentedComplexMethodsSection.IsVisible = false;
                }
            }

            {
                // Partially commented abstract types, the last category in this method.
                PartiallyCommentedAbstractTypesCount.Text = "";
                if (insightsData.PartiallyCommentedAbstractTypes.Count > 0)
                {
                    sum += insightsData.PartiallyCommentedAbstractTypes.Count;

                    PartiallyCommentedAbstractTypesSection.IsVisible = true;
                    PartiallyCommentedAbstractTypesCount.Inlines.Clear();
                    PartiallyCommentedAbstractTypesCount.Inlines.Add(new Run(Localization.Loc("Add comments to") + " " + insightsData.PartiallyCommentedAbstractTypes.Count + " " + Localization.Loc("abstract types")));
                    PartiallyCommentedAbstractTypesCount.Inlines.AddRange(GetExtraData(PartiallyCommentedAbstractTypesSection.Name, insightsData.PartiallyCommentedAbstractTypes.Debt,
                        (Localization.Loc("Maintainability"), Localization.Loc("High")),
                        (Localization.Loc("Readability"), Localization.Loc("High"))));

                    PartiallyCommentedAbstractTypesCount.Tag = insightsData.PartiallyCommentedAbstractTypes;
                    BuildAdviceBlock(PartiallyCommentedAbstractTypesAdvice, "Smells", true, true, false, null, insightsData.PartiallyCommentedAbstractTypes);
                }
                else
                {
                    PartiallyCommentedAbstractTypesSection.IsVisible = false;
                }
            }

            // For example, counts of 2, 0, 0 and 1 give a sum of 3 and keep the section visible,
            // while all zeros hide it.
            if (sum == 0)
                ReadabilityLowSection.IsVisible = false;

            // The low readability total is written whether or not the section stays visible.
            LowReadabilityIssues.Text = StringHelper.GetFormattedNumber(sum);
        }

        /// <summary>
        /// Asks for insights only when the scope is not the one last shown. For example, a first
        /// call with "A" sends a request, and its callback stores "A". A second call with "A" then
        /// does nothing, and a call with "B" sends a new request.
        /// </summary>
        private void PopulateQualityInsights(string scope)
        {
            // m_currentScope changes only inside the callback, so until that callback runs,
            // another call with the same scope still passes this test and sends another request.
            if (m_currentScope != scope)
            {
                // The scope and a callback are passed to the platform proxy's GetQualityInsights,
                // which is reached through the application instance.
                CCApplication.GetInstance().PlatformProxy.GetQualityInsights(scope,
                    // Called at the end of GetQualityInsights
                    (insightsData) =>
                    {
                        // The scope is recorded before the sections are filled, so any later call
                        // with the same scope is skipped.
                        m_currentScope = scope;

                        // The eight populate calls run in this fixed order. Each of the three
                        // defined here writes only its own section, rows and total label, and each
                        // sets its own visibility from the same insightsData.
                        PopulateCriticalFix(insightsData);
                        PopulateHighFix(insightsData);
                        PopulateDesignHighFix(insightsData);
                        PopulateDesignFixMedium(insightsData);
                        PopulateMediumFix(insightsData);
                        PopulateLongTermFixes(insightsData);
                        PopulateQualityReadabilityMediumFix(insightsData);
                        PopulateQualityReadabilityLowFix(insightsData);
                    });
            }
        }
    }
}
