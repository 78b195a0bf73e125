/*
 * Builds the query for the code search panel from the chosen metric, level and option controls,
 * shows it, and sends it to the results grid. A metric change shows only that metric's option
 * panel, relabels it for the chosen level, then calls UpdateQuery. Option and toggle handlers also
 * call UpdateQuery. UpdateQuery uses the metric tag to pick a per-metric builder. Most builders
 * read LevelCombo and their own operator and threshold controls, then either fill BuildCQLinqQuery
 * or build the text themselves.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System.Linq;
using GalveNo.API.Localization;
using GalveNo.CodeModel;

namespace GalveNo.GUI.Components
{
    public partial class CodeSearch : UserControl
    {
        #region Metric/Level Selection -> constraint panels visibility + live query regeneration

        private void MetricCombo_SelectionChanged(object? sender, Avalonia.Controls.SelectionChangedEventArgs e)
        {
            // Clicks on a non-ComboBoxItem selection, or a cleared selection, leave the panels and
            // query as they are.
            if (MetricCombo.SelectedItem is not ComboBoxItem mci) return;

            var metricVal = mci.Tag?.ToString() ?? string.Empty;
            // With no level selected this is empty, so the labels below are built from an empty
            // level word.
            var levelVal = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            // Hide all parameter panels
            NamePanel.IsVisible = false;
            // Every panel is hidden first so that at most one is visible after the switch,
            // whatever was showing before.
            CouplingPanel.IsVisible = false;
            SizePanel.IsVisible = false;
            MutabilityPanel.IsVisible = false;
            PurityPanel.IsVisible = false;
            CoveragePanel.IsVisible = false;
            ComplexityPanel.IsVisible = false;
            PopularityPanel.IsVisible = false;
            VisibilityPanel.IsVisible = false;
            ChangePanel.IsVisible = false;

            switch (metricVal)
            {
                case "Name":
                    NamePanel.IsVisible = true;
                    break;

                case "Coupling":
                    // The level tag is lower-cased before lookup, so a level tag of "Method" is
                    // looked up as "method", followed by the plural suffix.
                    CouplingLevelLabel.Text = Localization.Loc(levelVal.ToLower()) + Localization.Plural("s");
                    CouplingLabel.Text = $"{Localization.Loc("Search")} {Localization.Loc(levelVal.ToLower()) + Localization.Plural("s")} {Localization.Loc("ThatAre")}";
                    CouplingPanel.IsVisible = true;
                    break;

                case "Size":
                    SizeCodeLabel.Text = $"{Localization.Loc("Search")} {Localization.Loc(levelVal.ToLower()) + Localization.Plural("s")} {Localization.Loc("ThatAre")}";
                    SizePanel.IsVisible = true;
                    break;

                case "Mutability":
                    // The extra search label and field combo only apply to fields, so they are
                    // hidden for every other level.
                    MutabilitySearchLabel.IsVisible = levelVal == "Field";
                    MutabilityFieldCombo.IsVisible = levelVal == "Field";
                    MutabilityLabel.Text = $"{Localization.Loc("SearchAll")} {Localization.Loc(levelVal.ToLower()) + Localization.Plural("s")} {Localization.Loc("ThatAre")}";
                    MutabilityPanel.IsVisible = true;
                    break;

                case "Purity":
                    PurityLabel.Text = Localization.Loc(levelVal.ToLower()) + Localization.Plural("s") + " " + Localization.Loc("ThatAre");
                    PurityPanel.IsVisible = true;
                    break;

                case "Coverage":
                    CoverageLabel.Text = $"{Localization.Loc("Search")} {Localization.Loc(levelVal.ToLower()) + Localization.Plural("s")}";
                    CoveragePanel.IsVisible = true;
                    break;

                case "Complexity":
                    CCLabel.Text = $"{Localization.Loc("Search")} {Localization.Loc(levelVal.ToLower()) + Localization.Plural("s")} {Localization.Loc("WithCC")}";
                    ComplexityPanel.IsVisible = true;
                    break;

                case "Visibility":
                    VisibilityLabel.Text = $"{Localization.Loc("Search")} {Localization.Loc(levelVal.ToLower()) + Localization.Plural("s")} {Localization.Loc("ThatAre")}";
                    VisibilityPanel.IsVisible = true;
                    break;

                case "Popularity":
                    PopularityLabel.Text = $"{Localization.Loc("MostPopular")} {Localization.Loc(levelVal.ToLower()) + Localization.Plural("s")}";
                    PopularityPanel.IsVisible = true;
                    break;

                // Name and Change keep their panel text fixed, because it does not depend on the
                // level.
                case "Change":
                    ChangePanel.IsVisible = true;
                    break;
            }

            // The query is rebuilt after the panels change, so the results grid follows the new
            // metric at once.
            UpdateQuery();
        }

        private void OptionChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
            => UpdateQuery();

        private Components.Search.SearchOptions GetSearchOptions()
        {
            Components.Search.SearchOptions options = Components.Search.SearchOptions.None;
            // Flags are OR-ed together, so several check boxes can be active at once.
            if (ChkMatchCase.IsChecked == true) options |= Components.Search.SearchOptions.NameMatchCase;
            if (ChkThirdParty.IsChecked == true) options |= Components.Search.SearchOptions.NameIncludeThirdParty;
            if (ChkExactName.IsChecked == true) options |= Components.Search.SearchOptions.NameExactName;

            // The else-if chain adds at most one name mode, checked in the order Simple, Name,
            // Full. For example, Match case plus Exact name plus RbFull gives NameMatchCase |
            // NameExactName | NameFullName.
            if (RbSimple.IsChecked == true) options |= Components.Search.SearchOptions.NameSimpleName;
            else if (RbName.IsChecked == true) options |= Components.Search.SearchOptions.NameOptionExpanded;
            else if (RbFull.IsChecked == true) options |= Components.Search.SearchOptions.NameFullName;
            return options;
        }

        public void UpdateQuery()
        {
            // The handlers can run before both combos exist or have a selection, and nothing can
            // be built then.
            if (MetricCombo == null || LevelCombo == null ||
                MetricCombo.SelectedItem == null || LevelCombo.SelectedItem == null)
            {
                return;
            }
            var metricVal = (MetricCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            if (string.IsNullOrEmpty(metricVal))
            {
                return;
            }

            var query = string.Empty;
            switch (metricVal)
            {
                case "Name":
                    // An empty search text builds no Name query.
                    if (!string.IsNullOrEmpty(TextToSearch.Text))
                    {
                        var options = GetSearchOptions();
                        var level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
                        query = GalveNo.GUI.Components.Search.SearchByName.SearchByNameQueryGenerater.Go(
                            TextToSearch.Text, level, options);
                    }
                    break;

                case "Coupling":
                    query = RegenerateCouplingQuery();
                    break;

                case "Popularity":
                    query = RegeneratePopularityQuery();
                    break;

                case "Complexity":
                    query = RegenerateComplexityQuery();
                    break;

                case "Coverage":
                    query = RegenerateCoverageQuery();
                    break;

                case "Mutability":
                    query = RegenerateMutabilityQuery();
                    break;

                case "Purity":
                    query = RegeneratePurityQuery();
                    break;

                case "Size":
                    query = RegenerateSizeQuery();
                    break;

                case "Visibility":
                    query = RegenerateVisibilityQuery();
                    break;

                case "Change":
                    query = RegenerateChangeQuery();
                    break;
            }

            // An empty query leaves the previous text in QueryBox and the grid unchanged. This
            // covers a Name search with no text or a metric tag with no case.
            if (!string.IsNullOrEmpty(query))
            {
                QueryBox.Text = query;
                ResultsGrid.UpdateWithQuery(query);
            }
        }

        /// <summary>
        /// Only one toggle button in a parameter panel can be active at a time.
        /// </summary>
        private void ChangeToggle_Checked(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Exclusivity is enforced among direct ToggleButton siblings in the same Panel only.
            // Toggles nested deeper, or in another panel, are not unchecked.
            if (sender is not ToggleButton clicked) return;
            if (clicked.Parent is not Avalonia.Controls.Panel parent) return;

            foreach (var child in parent.Children.OfType<ToggleButton>())
            {
                if (child != clicked)
                    child.IsChecked = false;
            }

            UpdateQuery();
        }
        #endregion

        #region Query Generation per metric type

        // ─────────────────────────────────────────────
        // Helper: build a standard CQLinq query
        // ─────────────────────────────────────────────
        string BuildCQLinqQuery(
            string selectedDomain,
            GalveNo.API.Treemap.MetricApplied metric,
            bool greaterThan,
            int threshold,
            bool excludeGlobalForType = true,
            bool excludeAbstract = true)
        {
            // Get CQLinq metric constant
            var cqlName = GalveNo.Helpers.MetricAppliedHelper.GetMetricCQLKeywordFromEnum(metric);

            // .NET -> NameSpaces      java -> Packages
            var Packages = "Namespaces";
            // Namespace-level queries target "Packages" for Java analyses and "Namespaces" for any
            // other language.
            if (CCApplication.GetInstance().Programminglanguage == GalveNo.API.Analysis.Programminglanguage.Java) Packages = "Packages";

            // Map domain → CQL 
            var (entityPlural, varPrefix) = selectedDomain switch
            {
                "Field" => ("Fields", "f"),
                "Method" => ("Methods", "m"),
                "Type" => ("Types", "t"),
                "Namespace" => (Packages, "n"),
                "Project" => ("Projects", "p"),
                _ => ("Types", "t")
            };

            // CQL string construction
            var sb = new System.Text.StringBuilder();
            // Any unknown level falls back to Types with prefix t. The IsGlobal and IsAbstract
            // filters below test the literal level text, so that fallback gets neither filter.
            sb.AppendLine($"from {varPrefix} in {entityPlural}");

            // For types, the global-type exclusion ends its line with "&&" so that the metric test
            // below continues the same where clause.
            if (excludeGlobalForType && selectedDomain == "Type")
                sb.AppendLine($"where !{varPrefix}.IsGlobal &&");
            else
                sb.Append("where ");

            // The comparison includes the threshold. For example, level Method, greaterThan false
            // and threshold 10 give "m.<metric> <= 10 && !m.IsAbstract".
            sb.Append($"      {varPrefix}.{cqlName} {(greaterThan ? ">=" : "<=")} {threshold}");

            if (excludeAbstract && (selectedDomain == "Type" || selectedDomain == "Method"))
                sb.Append($" && !{varPrefix}.IsAbstract");

            sb.AppendLine();
            // Results are always sorted from the highest metric value down, whichever comparison
            // was chosen.
            sb.AppendLine($"orderby {varPrefix}.{cqlName} descending");
            // A count such as "ProjectsUsed.Count()" is named after its list ("NbProjectsUsed").
            var column = cqlName.EndsWith(")") ? "Nb" + cqlName.Split('.')[0] + " = " : "";
            sb.AppendLine($"select new {{ {varPrefix}, {column}{varPrefix}.{cqlName} }}");

            return sb.ToString();
        }


        // ─────────────────────────────────────────────
        // Coupling Query
        // ─────────────────────────────────────────────
        public string RegenerateCouplingQuery()
        {
            var level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            var moreLess = (CouplingOperatorCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            // If the text is not an integer, TryParse leaves threshold at 0, so the query still
            // builds with a 0 bound.
            _ = int.TryParse(CouplingThresholdBox.Text, out int threshold);

            // This flag picks the direction of the dependency, not the comparison. The "using ..."
            // tags select what the element uses or calls, and every other tag selects what uses or
            // calls it.
            var greaterThan = moreLess == "using less than" || moreLess == "using more than";

            // A Field level always maps to NbMethodsUsingMe, whatever the operator. For a Type,
            // "using less than" gives NbTypesUsed and "used by more than" gives NbTypesUsingMe.
            var metric = level switch
            {
                "Field" => GalveNo.API.Treemap.MetricApplied.NbMethodsUsingMe,
                "Method" => greaterThan
                                ? GalveNo.API.Treemap.MetricApplied.NbMethodsCalled
                                : GalveNo.API.Treemap.MetricApplied.NbMethodsCallingMe,

                "Type" => greaterThan
                                ? GalveNo.API.Treemap.MetricApplied.NbTypesUsed
                                : GalveNo.API.Treemap.MetricApplied.NbTypesUsingMe,

                "Namespace" => greaterThan
                                ? GalveNo.API.Treemap.MetricApplied.NbNamespacesUsed
                                : GalveNo.API.Treemap.MetricApplied.NbNamespacesUsingMe,

                "Project" => greaterThan
                                ? GalveNo.API.Treemap.MetricApplied.NbTypesInScopeImpactingMe
                                : GalveNo.API.Treemap.MetricApplied.NbTypesInScopeIMayImpact,

                _ => GalveNo.API.Treemap.MetricApplied.None
            };

            // Only debug builds stop here when the level tag matches no case.
            System.Diagnostics.Debug.Assert(metric != GalveNo.API.Treemap.MetricApplied.None, "metric != MetricApplied.None");


            // Determine > vs <
            var greaterThanKeywords = moreLess == "used by more than" || moreLess == "using more than";

            // The helper's defaults apply here, so global types and abstract types and methods are
            // left out.
            var query = BuildCQLinqQuery(
                selectedDomain: level,
                metric: metric,
                greaterThan: greaterThanKeywords,
                threshold: threshold);

            return query;
        }

        // ─────────────────────────────────────────────
        // Popularity Query
        // ─────────────────────────────────────────────
        public string RegeneratePopularityQuery()
        {
            var level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            var moreLess = (CouplingOperatorCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            // Here the threshold is a row count, not a metric bound. Text that fails to parse
            // gives 0, and so Take(0).
            _ = int.TryParse(PopularityThresholdBox.Text, out int threshold);

            var metric = level switch
            {
                "Field" => GalveNo.API.Treemap.MetricApplied.NbMethodsUsingMe,
                "Method" => GalveNo.API.Treemap.MetricApplied.NbMethodsCallingMe,
                "Type" => GalveNo.API.Treemap.MetricApplied.NbTypesUsingMe,
                "Namespace" => GalveNo.API.Treemap.MetricApplied.NbNamespacesUsingMe,
                "Project" => GalveNo.API.Treemap.MetricApplied.NbTypesInScopeIMayImpact,
                _ => GalveNo.API.Treemap.MetricApplied.None
            };

            // Only the Method level queries Methods ranked by callers. Every other level, Field
            // and Project included, queries Types ranked by NbTypesUsingMe.
            var secondaryMetric = level == "Method" ? "NbMethodsCallingMe" : "NbTypesUsingMe";
            var third = "NbLinesOfCode";

            var domainTitle = (level == "Method" ? "Methods" : "Types");
            var domainKeyWord = (level == "Method" ? "m" : "t");

            var sb = new System.Text.StringBuilder();
            sb.AppendLine($"(from {domainKeyWord} in {domainTitle}");
            // Global types are dropped only for the Type level, not for the other levels that also
            // fall back to Types.
            if (level == "Type") sb.AppendLine($" where !{domainKeyWord}.IsGlobal");

            // Ties in the primary ranking are broken by the larger line count.
            sb.AppendLine($" orderby  {domainKeyWord}.{secondaryMetric} descending, {domainKeyWord}.{third} descending");
            sb.AppendLine($" select new {{ {domainKeyWord}, {domainKeyWord}.{secondaryMetric}, {domainKeyWord}.{third} }})");
            // The query is wrapped in parentheses so that Take limits the whole sorted result. For
            // example, Method with threshold 10 gives the top 10 methods by caller count.
            sb.AppendLine($".Take({threshold.ToString()})");
            var query = sb.ToString();

            return query;
        }

        // ─────────────────────────────────────────────
        // Complexity Query
        // ─────────────────────────────────────────────
        public string RegenerateComplexityQuery()
        {
            var level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            var moreLess = (ComplexityOperatorCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            // Only debug builds check this. In release, an empty tag falls through to the <=
            // comparison below.
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(moreLess), "!string.IsNullOrEmpty(moreLess)");
            // Only "higher than" selects >=, and any other operator tag selects <=.
            var greaterThan = moreLess == "higher than";
            _ = int.TryParse(ComplexityThresholdBox.Text, out int threshold);

            var metric = GalveNo.API.Treemap.MetricApplied.CyclomaticComplexity;

            var query = BuildCQLinqQuery(
                            selectedDomain: level,
                            metric: metric,
                            greaterThan: greaterThan,
                            threshold: threshold);

            return query;
        }

        // ─────────────────────────────────────────────
        // Coverage Query
        // ─────────────────────────────────────────────
        public string RegenerateCoverageQuery()
        {
            // Fixed metric for Coverage
            var metric = GalveNo.API.Treemap.MetricApplied.PercentageCoverage;
            // Coverage builds its own text rather than calling BuildCQLinqQuery, because its sort
            // and select need extra line-count columns.
            var cqlName = GalveNo.Helpers.MetricAppliedHelper.GetMetricCQLKeywordFromEnum(metric);

            var level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            var moreLess = (CoverageOperatorCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            // Only the "more than" tag gives >=, and any other tag gives <=.
            var greaterThan = moreLess == "more than";

            var packages = "Namespaces";
            if (CCApplication.GetInstance().Programminglanguage == GalveNo.API.Analysis.Programminglanguage.Java) packages = "Packages";

            // Same level mapping as in BuildCQLinqQuery, including the Types fallback. Unlike
            // there, no IsGlobal or IsAbstract filter is added for any level.
            var (entityPlural, varPrefix) = level switch
            {
                "Field" => ("Fields", "f"),
                "Method" => ("Methods", "m"),
                "Type" => ("Types", "t"),
                "Namespace" => (packages, "n"),
                "Project" => ("Projects", "p"),
                _ => ("Types", "t")
            };

            _ = int.TryParse(CoverageThresholdBox.Text, out int threshold);

            // CQL string construction
            var sb = new System.Text.StringBuilder();
            sb.AppendLine($"from {varPrefix} in {entityPlural}");
            // For example, level Method, "more than" and 80 give "where   m.<coverage keyword> >=
            // 80".
            sb.Append($"where   {varPrefix}.{cqlName} {(greaterThan ? ">=" : "<=")} {threshold}");
            sb.AppendLine();
            // Only the coverage key is descending. The covered, uncovered and total line counts
            // break ties in ascending order.
            sb.AppendLine($"orderby {varPrefix}.{cqlName} descending,  {varPrefix}.NbLinesOfCodeCovered,  {varPrefix}.NbLinesOfCodeNotCovered,  {varPrefix}.NbLinesOfCode");
            sb.AppendLine($"select new {{  {varPrefix},  {varPrefix}.{cqlName},  {varPrefix}.NbLinesOfCodeCovered,  {varPrefix}.NbLinesOfCodeNotCovered,  {varPrefix}.NbLinesOfCode }}");

            var query = sb.ToString();
            return query;
        }

        #endregion
    }
}
