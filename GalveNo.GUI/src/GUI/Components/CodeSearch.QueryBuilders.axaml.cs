/*
 * Builds the text of code-search queries from the state of the search panel's controls, one method
 * per kind of search (mutability, size, visibility, change and purity). Each method reads the
 * level chosen in LevelCombo and the search's own combo boxes or toggles, maps them to a range
 * such as "m in Methods", and joins the conditions with &&. Three option properties pair a
 * natural-language label (Key) with condition tokens (Value); the mutability and visibility
 * builders match the selected item's Tag against these keys. The methods share no state beyond the
 * controls, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using GalveNo.API.Treemap;
using GalveNo.GUI.Components.Search;
using GalveNo.GUI.Components.Search.SearchByChange;

namespace GalveNo.GUI.Components
{
    public partial class CodeSearch : UserControl
    {
        /// <summary>
        /// Field mutability choices; a Value may hold several tokens separated by " AND ", and a
        /// leading "!" negates a token. Each get builds a new list.
        /// </summary>
        public IList<KeyValuePair<string, string>> SearchByFieldMutabilityOptions
        {
            get
            {
                IList<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
                
                result = new List<KeyValuePair<string, string>>();
                result.Add(new KeyValuePair<string, string>("are immutable", "IsImmutable"));
                result.Add(new KeyValuePair<string, string>("are mutable", "!IsImmutable"));
                result.Add(new KeyValuePair<string, string>("are immutable could be marked as read-only", "IsImmutable AND !IsInitOnly"));

                return result;
            }
        }

        /// <summary>
        /// Type mutability choices, without the read-only option that only fields have.
        /// </summary>
        public IList<KeyValuePair<string, string>> SearchByTypeMutabilityOptions
        {
            get
            {
                IList<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();

                result = new List<KeyValuePair<string, string>>();
                result.Add(new KeyValuePair<string, string>("are immutable", "IsImmutable"));
                result.Add(new KeyValuePair<string, string>("are mutable", "!IsImmutable"));

                return result;
            }
        }

        /// <summary>
        /// Visibility choices; each Value is a single property name that RegenerateVisibilityQuery
        /// appends after the range variable.
        /// </summary>
        public IList<KeyValuePair<string, string>> SearchByVisibilityOptions
        {
            get
            {
                IList<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();

                result = new List<KeyValuePair<string, string>>();

                result.Add(new KeyValuePair<string, string>("are public", "IsPublic"));
                result.Add(new KeyValuePair<string, string>("are internal", "IsInternal"));
                result.Add(new KeyValuePair<string, string>("are protected and internal", "IsProtectedAndInternal"));
                result.Add(new KeyValuePair<string, string>("are protected or internal", "IsProtectedOrInternal"));
                result.Add(new KeyValuePair<string, string>("are protected", "IsProtected"));
                result.Add(new KeyValuePair<string, string>("are private", "IsPrivate"));
                result.Add(new KeyValuePair<string, string>("could be declared as internal", "CouldBeInternal"));
                result.Add(new KeyValuePair<string, string>("could be declared as internal or protected", "CouldBeInternalProtected"));
                result.Add(new KeyValuePair<string, string>("could be declared as protected", "CouldBeProtected"));
                result.Add(new KeyValuePair<string, string>("could be declared as private", "CouldBePrivate"));

                return result;
            }
        }

        /// <summary>
        /// Produces a query such as, for Field, "are immutable could be marked as read-only" and
        /// "static": "from x in Fields", "where x.IsStatic &amp;&amp; x.IsImmutable &amp;&amp;
        /// !x.IsInitOnly", "select new { x, x.IsImmutable }".
        /// </summary>
        public string RegenerateMutabilityQuery()
        {
            string level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            // Any level other than "Field", including an empty one, uses the type options.
            IList<KeyValuePair<string, string>> otherSelection = level == "Field" ? SearchByFieldMutabilityOptions : SearchByTypeMutabilityOptions;

            string selection = (MutabilityCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            // When no key matches, FirstOrDefault yields a default pair whose Value is null, so no
            // mutability condition is added below.
            var mutabilityCondition = otherSelection.FirstOrDefault(x => x.Key == selection ).Value;

            string staticness = null;
            if (level == "Field")
            {
                // Reads the item's Content text, not its Tag; any text other than the three cases
                // throws.
                switch ((MutabilityFieldCombo.SelectedItem as ComboBoxItem).Content as string)
                {
                case "all":
                    staticness = null;
                    break;
                case "instance":
                    staticness = "!IsStatic";
                    break;
                case "static":
                    staticness = "IsStatic";
                    break;
                default:
                    throw new InvalidOperationException("Unexpected field staticness selection");
                }
            }

            string codeOperation;
            // Any level other than "Field" queries Types.
            switch (level)
            {
                case "Field":
                    codeOperation = "Fields";
                    break;
                case "Type":
                    codeOperation = "Types";
                    break;
                default:
                    codeOperation = "Types";
                    break;
            }

            var sb = new StringBuilder();
            sb.AppendLine($"from x in {codeOperation}");

            var conditions = new List<string>();
            // Only the "Type" level excludes global types; an unrecognised level queries Types
            // without this filter.
            if (level == "Type") conditions.Add("!x.IsGlobal");
            // The "!" is kept in front of the "x." prefix, so "!IsStatic" becomes "!x.IsStatic".
            if (!string.IsNullOrEmpty(staticness)) conditions.Add(staticness.StartsWith("!") ? "!x." + staticness.Substring(1) : "x." + staticness);
            // Splits a compound Value on " AND " and prefixes each token, so "IsImmutable AND
            // !IsInitOnly" becomes "x.IsImmutable && !x.IsInitOnly".
            if (!string.IsNullOrEmpty(mutabilityCondition)) conditions.Add(string.Join(" && ", mutabilityCondition.Split(new[] { " AND " }, StringSplitOptions.None).Select(t => t.StartsWith("!") ? "!x." + t.Substring(1) : "x." + t)));

            // The where line is left out when no condition applies, e.g. an unrecognised level
            // with no matching mutability selection.
            if (conditions.Any()) sb.AppendLine("where " + string.Join(" && ", conditions));

            // Doubled braces in the interpolated string produce literal braces in the query.
            sb.AppendLine($"select new {{ x, x.IsImmutable }}");
            return sb.ToString();
        }

        /// <summary>
        /// Produces a query such as, for Method, "larger than" and 30: "from m in Methods", "where
        /// m.NbLinesOfCode &gt;= 30 &amp;&amp; !m.IsAbstract", "orderby m.NbLinesOfCode
        /// descending", "select new { m, m.NbLinesOfCode }".
        /// </summary>
        public string RegenerateSizeQuery()
        {
            const string toCompare = "NbLinesOfCode";

            string nbOperator = (SizeOperatorCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            string level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            var sb = new StringBuilder();

            string abstractCondition;
            switch (level)
            {
                case "Type":
                    abstractCondition = "t in Types";
                    break;
                case "Method":
                    abstractCondition = "m in Methods";
                    break;
                case "Namespace":
                    // For Java applications the range is Packages instead of Namespaces; both use
                    // the variable "n".
                    abstractCondition = GalveNo.CodeModel.CCApplication.GetInstance().Programminglanguage == GalveNo.API.Analysis.Programminglanguage.Java ? "n in Packages" : "n in Namespaces";
                    break;
                case "Project":
                    abstractCondition = "p in Projects";
                    break;
                // Any other level falls back to a Types range named "e". That range gets neither
                // the global-type nor the abstract filter.
                default:
                    abstractCondition = "e in Types";
                    break;
            }
            sb.Append("from " + abstractCondition);
            sb.AppendLine();

            sb.Append("where ");
            if (level == "Type")
            {
                sb.Append("!t.IsGlobal && ");
            }

            // Only "larger than" gives ">="; every other operator tag, including an empty one,
            // gives "<=", and both comparisons include the threshold.
            string operatorAsQueryLanguage = nbOperator == "larger than" ? ">=" : "<=";
            // The range variable is the first word of the range text; the threshold box text is
            // inserted as typed.
            sb.AppendFormat("{0}.{1} {2} {3}", abstractCondition.Split(' ')[0], toCompare, operatorAsQueryLanguage, SizeThresholdBox.Text);

            // Abstract members are excluded only for methods and types.
            if (level == "Method" || level == "Type")
            {
                sb.Append(" && !");
                sb.Append(abstractCondition.Split(' ')[0]);
                sb.Append(".IsAbstract");
            }
            sb.AppendLine();
            sb.Append("orderby ");
            sb.AppendFormat("{0}.{1} descending", abstractCondition.Split(' ')[0], toCompare);

            sb.AppendLine();
            sb.Append("select new { ");
            sb.AppendFormat("{0}, {0}.{1}", abstractCondition.Split(' ')[0], toCompare);
            sb.Append(" }");

            return sb.ToString();
        }

        /// <summary>
        /// Produces a query such as, for Field and "are private": "from f in Fields", "where
        /// f.IsPrivate", "select f".
        /// </summary>
        public string RegenerateVisibilityQuery()
        {
            string level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            // The selected item's Tag must carry the natural-language label, since it is compared
            // with the option keys.
            string selection = (VisibilityOperatorCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            // Convert the selection in natural language to the selection in the CodeQuery query language
            string visibilityCondition = null;
            foreach (var visibilityOption in SearchByVisibilityOptions)
            {
                if (visibilityOption.Key != selection) continue;
                visibilityCondition = visibilityOption.Value;
                break;
            }

            var sb = new StringBuilder();

            string modifierCondition;
            // Namespace and Project levels are not handled here and fall back to the Types range
            // named "e".
            switch (level)
            {
                case "Type":
                    modifierCondition = "t in Types";
                    break;
                case "Method":
                    modifierCondition = "m in Methods";
                    break;
                case "Field":
                    modifierCondition = "f in Fields";
                    break;
                default:
                    modifierCondition = "e in Types";
                    break;
            }
            sb.Append("from " + modifierCondition);
            sb.AppendLine();

            sb.Append("where ");
            if (level == "Type")
            {
                sb.Append("!t.IsGlobal && ");
            }

            // Appends the property name found above directly after the range variable and a dot.
            sb.AppendFormat("{0}.{1}", modifierCondition.Split(' ')[0], visibilityCondition);
            sb.AppendLine();

            sb.Append("select ");
            // The result ends without a trailing line break, unlike the mutability and purity
            // queries.
            sb.Append(modifierCondition.Split(' ')[0]);

            return sb.ToString();
        }

        /// <summary>
        /// Turns the checked change toggles into a query through SearchByChangeQueryGenerator, or
        /// returns an empty string when no toggle is checked.
        /// </summary>
        public string RegenerateChangeQuery()
        {
            // The map is rebuilt on each call and ties each toggle to the kind of change it
            // searches for.
            var codeSearchOptionToChangeType = new Dictionary<ToggleButton, SearchByChangeKind>
            {
                {ChangeAllToggle, SearchByChangeKind.CodeWasChangeOrWasAddedOrWasRemoved},
                {ChangeCodeToggle, SearchByChangeKind.CodeWasChanged},
                {VisibilityChangedToggle, SearchByChangeKind.VisibilityWasChanged},
                {UsedRecentlyToggle, SearchByChangeKind.IsUsedRecently},
                {WasAddedToggle, SearchByChangeKind.WasAdded},
                {CommentsChangedToggle, SearchByChangeKind.CommentsWereChanged},
                {NotUsedAnymoreToggle, SearchByChangeKind.IsNotUsedAnymore},
                {WasRemovedToggle, SearchByChangeKind.WasRemoved},
                {BecameObsoleteToggle, SearchByChangeKind.BecameObsolete},
                {UsedDifferentlyToggle, SearchByChangeKind.IsUsedDifferently}
            };

            string level = (LevelCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            var checkedCodeSearchOptions = codeSearchOptionToChangeType
                .Where(kv => kv.Key.IsChecked == true)
                .Select(kv => kv.Value).ToList();
            if (!checkedCodeSearchOptions.Any()) return string.Empty;
            // Only one kind is used: the first checked one the enumeration yields; further checked
            // toggles are ignored.
            SearchByChangeKind searchByChangeKind = checkedCodeSearchOptions.First();

            // The result's metric columns show lines of code.
            string query = SearchByChangeQueryGenerator.GenerateQuery(searchByChangeKind, level, MetricApplied.NbLinesOfCode);
            return query;
        }

        /// <summary>
        /// Produces a query over Application.Methods; for "are pure" and "static" the where line is
        /// "m.IsStatic &amp;&amp; !m.ChangesObjectState &amp;&amp; !m.ChangesTypeState &amp;&amp;
        /// !m.IsAbstract &amp;&amp; !m.IsConstructor &amp;&amp; !m.IsClassConstructor".
        /// </summary>
        public string RegeneratePurityQuery()
        {
            string selectionTest = (PurityCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;

            string conditionCheckingPurity;
            // The tag is matched against fixed labels; any other value, including an empty one,
            // selects methods that change both object and type state.
            switch (selectionTest)
            {
                case "are pure":
                    conditionCheckingPurity = "!m.ChangesObjectState && !m.ChangesTypeState";
                    break;
                case "are not pure":
                    conditionCheckingPurity = "m.ChangesObjectState || m.ChangesTypeState";
                    break;
                case  "assign only static fields":
                    conditionCheckingPurity = "!m.ChangesObjectState && m.ChangesTypeState";
                    break;
                case "assign only instance fields":
                    conditionCheckingPurity = "m.ChangesObjectState && !m.ChangesTypeState";
                    break;
                default:
                    conditionCheckingPurity = "m.ChangesObjectState && m.ChangesTypeState";
                    break;
            }

            string selectionFieldStaticness = (PurityMethodCombo.SelectedItem as ComboBoxItem)?.Tag?.ToString() ?? string.Empty;
            string conditionCheckingFieldStaticness;
            switch (selectionFieldStaticness)
            {
                // all
                case "all":
                    conditionCheckingFieldStaticness = null;
                    break;
                // instance only
                case "instance":
                    conditionCheckingFieldStaticness = "!m.IsStatic";
                    break;
                // static only
                case "static":
                    conditionCheckingFieldStaticness = "m.IsStatic";
                    break;
                // An unrecognised or empty tag applies no staticness filter, the same as "all".
                default:
                    conditionCheckingFieldStaticness = null;
                    break;
            }

            var sb = new StringBuilder();

            sb.AppendLine("from m in Application.Methods");
            var conditions = new List<string>();
            // The staticness filter comes first when present, followed by the purity test and then
            // the exclusions.
            if (conditionCheckingFieldStaticness != null) conditions.Add(conditionCheckingFieldStaticness);
            conditions.Add(conditionCheckingPurity);
            // Abstract methods, constructors and class constructors are always excluded from
            // purity results.
            conditions.Add("!m.IsAbstract");
            conditions.Add("!m.IsConstructor");
            conditions.Add("!m.IsClassConstructor");
            sb.AppendLine("where " + string.Join(" && ", conditions));

            sb.AppendLine($"select new {{ m }}");
            return sb.ToString();
        }
    }
}
