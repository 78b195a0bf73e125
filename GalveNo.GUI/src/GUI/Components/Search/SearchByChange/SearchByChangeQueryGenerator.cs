/*
 * Builds the text of a CQLinq query that finds code by how it changed between the current analysis
 * and an older one, for a chosen change kind and code domain. GenerateQuery picks the source
 * collection (current or older snapshot, Application or ThirdParty), may narrow an "Element"
 * domain, and adds metric, visibility or debt columns according to the kind. The query is written
 * with "$" as a placeholder variable, and the last step replaces every "$" with a name chosen from
 * the final domain. The combined changed-or-added-or-removed kind goes to a separate generator,
 * which concatenates current and removed elements.
 */
using System;
using System.Diagnostics;
using System.Text;
using GalveNo.API.Analysis;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.GUI.Components.Search;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components.Search.SearchByChange;

static class SearchByChangeQueryGenerator
{
	internal const string CODE_WAS_CHANGED = "$.CodeWasChanged()";
	internal const string WAS_ADDED = "$.WasAdded()";
	internal const string WAS_REMOVED = "$.WasRemoved()";
	internal const string VISIBILITY_WAS_CHANGED = "$.VisibilityWasChanged()";
	internal const string COMMENTS_WERE_CHANGED = "$.CommentsWereChanged()";
	internal const string BECAME_OBSOLETE = "$.BecameObsolete()";
	internal const string IS_USED_RECENTLY = "$.IsUsedRecently()";
	internal const string IS_NOT_USED_ANYMORE = "$.IsNotUsedAnymore()";
	internal const string IS_USED_DIFFERENTLY = "$.IsUsedDifferently()";

	/// <summary>
	/// Used to test an enum value against two choices at once.
	/// </summary>
	public static bool EqualsAny<T>(this T item, T item1, T item2) where T : struct
	{
		return item.Equals(item1) || item.Equals(item2);
	}

	/// <summary>
	/// Kinds without their own case fall to CodeWasChanged; this includes the combined kind, which
	/// GenerateQuery routes elsewhere. Debug builds flag such a kind through the assertion.
	/// </summary>
	internal static string GetActionKeyword(SearchByChangeKind searchByChangeKind)
	{
		switch (searchByChangeKind)
		{
			case SearchByChangeKind.WasAdded:
				return WAS_ADDED;
			case SearchByChangeKind.WasRemoved:
				return WAS_REMOVED;
			case SearchByChangeKind.VisibilityWasChanged:
				return VISIBILITY_WAS_CHANGED;
			case SearchByChangeKind.CommentsWereChanged:
				return COMMENTS_WERE_CHANGED;
			case SearchByChangeKind.BecameObsolete:
				return BECAME_OBSOLETE;
			case SearchByChangeKind.IsUsedRecently:
				return IS_USED_RECENTLY;
			case SearchByChangeKind.IsUsedDifferently:
				return IS_USED_DIFFERENTLY;
			case SearchByChangeKind.IsNotUsedAnymore:
				return IS_NOT_USED_ANYMORE;
			default:
				Debug.Assert(searchByChangeKind == SearchByChangeKind.CodeWasChanged, "searchByChangeKind == SearchByChangeKind.CodeWasChanged");
				return CODE_WAS_CHANGED;
		}
	}

	/// <summary>
	/// The Type level and any unlisted domain map to Types; "CodeContainer" and "CodeElementParent"
	/// are set for "Element" searches (CodeSearch's "All").
	/// </summary>
	static string GetCQLinqDomain(string domain)
	{
		return domain switch
		{
			"Element" => "CodeElements",
			"CodeContainer" => "CodeContainers",
			"CodeElementParent" => "CodeElementParents",
			"Member" => "Members",
			"Method" => "Methods",
			"Field" => "Fields",
			"Namespace" => "Namespaces",
			"Project" => "Projects",
			_ => "Types",
		};
	}

	/// <summary>
	/// Only Element, Member and Method get their own variable names; every other domain becomes
	/// "e".
	/// </summary>
	static string GetCQLinqVarName(string domain)
	{
		return domain switch
		{
			"Element" => "element",
			"Member" => "member",
			"Method" => "method",
			_ => "e",
		};
	}

	internal static string GenerateQuery(SearchByChangeKind searchByChangeKind, string searchDomain, MetricApplied defaultMetric)
	{
		// "All" arrives from the search UI, while the rest of this method tests for "Element".
		if (searchDomain == "All") searchDomain = "Element";

		if (searchByChangeKind == SearchByChangeKind.CodeWasChangeOrWasAddedOrWasRemoved)
		{
			return GenerateQueryCodeWasChangeOrWasAddedOrWasRemoved(searchDomain, defaultMetric);
		}
		else
		{
			// WasAdded and WasRemoved match neither group, so both flags stay false for them.
			bool changeInAssemblies = false;
			bool codeUsageChanges = false;
			switch (searchByChangeKind)
			{
				case SearchByChangeKind.CodeWasChanged:
				case SearchByChangeKind.VisibilityWasChanged:
				case SearchByChangeKind.CommentsWereChanged:
				case SearchByChangeKind.BecameObsolete:
					changeInAssemblies = true;
					break;
				case SearchByChangeKind.IsUsedRecently:
				case SearchByChangeKind.IsUsedDifferently:
				case SearchByChangeKind.IsNotUsedAnymore:
					codeUsageChanges = true;
					break;
			}

			// Usage-change queries read ThirdParty code, and they get no Debt or Issues columns.
			string debtIssues = codeUsageChanges ? "" : ",\r\n   Debt = $.AllDebt(),\r\n   Issues = $.AllIssues()";
			// This changes both the collection queried and the variable name. For example,
			// VisibilityWasChanged on "All" queries Members and names the variable "member".
			if (searchDomain == "Element")
			{
				switch (searchByChangeKind)
				{
					case SearchByChangeKind.CodeWasChanged:
					case SearchByChangeKind.CommentsWereChanged:
						searchDomain = "CodeContainer";
						break;
					case SearchByChangeKind.VisibilityWasChanged:
					case SearchByChangeKind.BecameObsolete:
						searchDomain = "Member";
						break;
					case SearchByChangeKind.IsUsedDifferently:
						searchDomain = "CodeElementParent";
						break;
				}
			}

			string cqlinqDomain = GetCQLinqDomain(searchDomain);

			// Example: IsNotUsedAnymore on "Method" reads
			// "codeBase.OlderVersion().ThirdParty.Methods", and WasAdded on "Type" reads
			// "Application.Types".
			string fromDomain = (searchByChangeKind.EqualsAny(SearchByChangeKind.WasRemoved, SearchByChangeKind.IsNotUsedAnymore) ? "codeBase.OlderVersion()." : "") +
				(codeUsageChanges ? "ThirdParty" : "Application") + "." + cqlinqDomain;

			string metricCQLKeyword = MetricAppliedHelper.GetMetricCQLKeywordFromEnum(defaultMetric);
			// The metric columns become newLoc/oldLoc for lines of code and newVal/oldVal for any
			// other metric.
			string metricName = defaultMetric == MetricApplied.NbLinesOfCode ? "Loc" : "Val";

			string visibility = searchByChangeKind != SearchByChangeKind.VisibilityWasChanged ? "" : ",\r\n   newVisibility = $.Visibility,\r\n   oldVisibility = $.OlderVersion().Visibility";

			StringBuilder sb;

			string actionKeyword = GetActionKeyword(searchByChangeKind);

			// For in-assembly change kinds outside the Field domain, the metric is selected in
			// both versions, together with its delta.
			if (changeInAssemblies && searchDomain != "Field" && !codeUsageChanges)
			{
				string letNewDotParameters;

				switch (searchDomain)
				{
					case "Member":
						// Members that are not code containers get null metrics, and then delta is
						// null too.
						letNewDotParameters = $"let new{metricName} = $.IsCodeContainer ? $.AsCodeContainer.{metricCQLKeyword} : null\r\nlet old{metricName} = $.IsCodeContainer ? $.AsCodeContainer.OlderVersion().{metricCQLKeyword} : null";
						break;
					default:
						letNewDotParameters = $"let new{metricName} = $.{metricCQLKeyword}\r\nlet old{metricName} = $.OlderVersion().{metricCQLKeyword}";
						break;
				}

				// Both branches of delta equal new minus old. Example: new 12 and old 20 gives
				// -(20 - 12) = -8. The int? cast keeps a null metric null.
				sb = StringBuilderHelper.Build("from $ in ", fromDomain, " \r\nwhere ",
					 actionKeyword, " \r\n", letNewDotParameters, "\r\nselect new {\r\n   $,\r\n   new", metricName,
					 ",\r\n   old", metricName, ",\r\n   delta = (int?)(new", metricName, " >= old", metricName, " ? new", metricName, " - old", metricName,
					 " : -(old", metricName, " - new", metricName, "))", visibility, debtIssues, "\r\n}");
			}
			else
			{
				// Added or removed items outside Field and Element get the current metric column.
				// All other cases select the element with only the visibility and debt columns.
				if (searchDomain != "Field" && searchDomain != "Element" && !codeUsageChanges)
				{
					sb = StringBuilderHelper.Build("from $ in ", fromDomain, " \r\nwhere ",
						 actionKeyword, " \r\nselect new {\r\n   $,\r\n   $.", metricCQLKeyword, debtIssues, "\r\n}");
				}
				else
				{
					sb = StringBuilderHelper.Build("from $ in ", fromDomain, " \r\nwhere ",
						 actionKeyword, " \r\nselect new {\r\n   $", visibility, debtIssues, "\r\n}");
				}
			}

			// Every "$" is replaced, including those inside the keyword constants. For example,
			// "$.WasAdded()" on "Method" becomes "method.WasAdded()".
			return sb.ToString().Replace("$", GetCQLinqVarName(searchDomain));
		}
	}

	/// <summary>
	/// Takes changed or added items from the current Application, appends items removed from the
	/// older snapshot, and fills the debt and issue columns only when the item is in the newer
	/// build. Removed items get null in those columns.
	/// </summary>
	private static string GenerateQueryCodeWasChangeOrWasAddedOrWasRemoved(string searchDomain, MetricApplied defaultMetric)
	{
		// Only lines of code or IL instruction count are expected as the metric here.
		Debug.Assert(defaultMetric.EqualsAny(MetricApplied.NbLinesOfCode, MetricApplied.NbILInst),
			"defaultMetric.EqualsAny(MetricApplied.NbLinesOfCode, MetricApplied.NbILInst)");

		string letDotMetric;

		switch (searchDomain)
		{
			case "Element":
			case "Field":
				letDotMetric = "";
				break;
			default:
				string metricCQLKeyword = MetricAppliedHelper.GetMetricCQLKeywordFromEnum(defaultMetric);
				letDotMetric = ",\r\n   $." + metricCQLKeyword;
				break;
		}

		string orDotCodeWasChanged;

		switch (searchDomain)
		{
			case "Element":
				// Within Element, only code containers are tested for changed code. Field gets no
				// code-change test, so only added and removed fields match.
				orDotCodeWasChanged = " || ($.IsCodeContainer ? $.AsCodeContainer.CodeWasChanged() : false)";
				break;
			case "Field":
				orDotCodeWasChanged = "";
				break;
			default:
				orDotCodeWasChanged = " || $.CodeWasChanged()";
				break;
		}

		string cqlinqDomain = GetCQLinqDomain(searchDomain);

		string issuesDebt = "";

		// For Project, Namespace and Type, the debt members get an "All" prefix, as in "AllDebt()"
		// and "AllNewIssues". Other domains use "Debt()" and "Issues()".
		switch (searchDomain)
		{
			case "Project":
			case "Namespace":
			case "Type":
				issuesDebt = "All"; 
				break;
		}

		string queryStr = StringBuilderHelper.Build("let changedOrAdded = Application.", cqlinqDomain, ".Where($ => $.WasAdded()", orDotCodeWasChanged,
			")\r\nlet removed        = codeBase.OlderVersion().Application.", cqlinqDomain, ".Where($ => $.WasRemoved())\r\nfrom $ in changedOrAdded.Concat(removed)" +
		"\r\nlet isInNewerBuild = $.IsInNewerBuild()\r\nselect new {\r\n   $", letDotMetric,
		",\r\n   ", issuesDebt, "Debt = isInNewerBuild ? $.", issuesDebt, "Debt() : null,\r\n   ", issuesDebt,
		"DebtDiff = isInNewerBuild ? $.", issuesDebt, "DebtDiff() : null,\r\n   ", issuesDebt, "Issues = isInNewerBuild ? $.", issuesDebt,
		"Issues() : null,\r\n   ", issuesDebt, "NewIssues = isInNewerBuild ? $.", issuesDebt, "Issues().Where(i => i.WasAdded()) : null" +
		"\r\n}").ToString();

		return queryStr.Replace("$", GetCQLinqVarName(searchDomain));
	}
}
