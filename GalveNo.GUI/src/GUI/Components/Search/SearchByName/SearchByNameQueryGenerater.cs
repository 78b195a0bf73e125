/*
 * Turns a space-separated string of name patterns and option flags into a CQLinq query that
 * selects code elements of a domain by name. Go reads the flags and splits the patterns. It then
 * gets a per-pattern condition builder and a joining operator from GetCondition, and writes one
 * condition per pattern between "from ... where" and "select". Exact names are joined with "||",
 * so any of them can match. Regex patterns are joined with "&&", so all of them must match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GalveNo.CodeModel;
using GalveNo.GUI.Components.Search;
using GalveNo.GUI.Components.Search.SearchByName;

namespace GalveNo.GUI.Components.Search.SearchByName;

static class SearchByNameQueryGenerater
{
	private static string GetCQLinqDomain(string domain)
	{
		return domain switch
		{
			"All" => "CodeElements",
			"Member" => "Members",
			// in Java use "Packages" instead of "Namespaces".
			"Namespace" => CCApplication.GetInstance().Programminglanguage == GalveNo.API.Analysis.Programminglanguage.Java ? "Packages" : "Namespaces",
			"Project" => "Projects",
			"Field" => "Fields",
			"Method" => "Methods",
			_ => "Types",
		};
	}

	private static string GetCQLinqVarName(string domain)
	{
		return domain switch
		{
			"All" => "element",
			"Member" => "member",
			"Method" => "method",
			"Namespace" => "ns",
			"Project" => "p",
			"Field" => "f",
			_ => "e",
		};
	}

	/// <summary>
	/// Example: "Foo Bar" on "Method", with exact name and match case, gives "from method in
	/// Application.Methods where method.Name == @"Foo" || method.Name == @"Bar" select method",
	/// split over several lines. Without patterns there is no where clause.
	/// </summary>
	internal static string Go(string patternsString, string domain, SearchOptions searchOptions)
	{
		bool exactName = (searchOptions & SearchOptions.NameExactName) != 0;
		bool fullName = (searchOptions & SearchOptions.NameFullName) != 0;
		bool simpleName = (searchOptions & SearchOptions.NameSimpleName) != 0;
		bool matchCase = (searchOptions & SearchOptions.NameMatchCase) != 0;
		bool includeThirdParty = (searchOptions & SearchOptions.NameIncludeThirdParty) != 0;

		// Regex characters are kept only when the search is not by exact name.
		string[] patterns = GetPatterns(patternsString, !exactName);
		Func<string, string> conditionProc;
		string andOr;
		GetCondition(domain, exactName, matchCase, fullName, simpleName, out conditionProc, out andOr);
		string declVarName = GetCQLinqVarName(domain);
		StringBuilder sb = new StringBuilder("from ");
		sb.Append(declVarName);
		sb.Append(" in ");

		if (!includeThirdParty)
		{
			sb.Append("Application.");
		}

		sb.Append(GetCQLinqDomain(domain));
		if (patterns.Length > 0)
		{
			sb.Append(" where\r\n   ");

			for (int i = 0; i < patterns.Length; i++)
			{
				sb.Append(declVarName);
				sb.Append(".");
				string pattern = patterns[i];
				string condition = conditionProc(pattern);
				sb.Append(condition);

				if (i != patterns.Length - 1)
				{
					sb.Append(" ");
					sb.Append(andOr);
					sb.Append("\r\n   ");
				}
			}
		}
		sb.Append("\r\nselect ");
		sb.Append(declVarName);
		return sb.ToString();
	}

	/// <summary>
	/// Null, empty or all-space input gives an empty array. Runs of spaces produce no empty
	/// patterns. In exact mode, a pattern that is left empty after stripping is dropped.
	/// </summary>
	private static string[] GetPatterns(string patternsString, bool regexAccepted)
	{
		patternsString = patternsString?.Trim();

		if (patternsString == null || patternsString == "")
		{
			return new string[0];
		}
		else
		{
			string[] patterns = patternsString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

			if (!regexAccepted)
			{
				List<string> patternList = new List<string>();
				foreach (var pattern in patterns)
				{
					string patternNoRegex = RemoveRegexChar(pattern);
					if (patternNoRegex.Length > 0)
					{
						patternList.Add(patternNoRegex);
					}
				}
				patterns = patternList.ToArray();
			}

			return patterns;
		}
	}

	/// <summary>
	/// Keeps letters, digits and the listed punctuation, and drops everything else, quotes
	/// included. For example, "Get$Value?" becomes "GetValue".
	/// </summary>
	private static string RemoveRegexChar(string pattern)
	{
		StringBuilder sb = new StringBuilder();

		foreach (var c in pattern.ToCharArray())
		{
			if (!char.IsLetterOrDigit(c) &&
				!("_()[]<>,.*".Contains(c.ToString())))
			{
				continue;
			}
			sb.Append(c);
		}
		return sb.ToString();
	}

	private static void GetCondition(
		string domain,
		bool exactName,
		bool matchCase,
		bool fullName,
		bool simpleName,
		out Func<string, string> conditionProc,
		out string andOr)
	{
		// fullName not supported for project and namespaces.
		if (domain == "Project" || domain == "Namespace")
		{
			fullName = false;
		}

		// simpleName not supported for projects.
		if (domain == "Project")
		{
			simpleName = false;
		}

		// Name by default.
		string nameKindString = "Name";

		// SimpleName takes precedence when both the simple-name and full-name flags are set.
		if (simpleName)
		{
			nameKindString = "SimpleName";
		}
		else if (fullName)
		{
			nameKindString = "FullName";
		}

		if (exactName)
		{
			if (matchCase)
			{
				conditionProc = (pattern =>
					nameKindString + " == @\"" + pattern + "\"");
			}
			else
			{
				// Case-insensitive exact match: both sides are lowercased, the pattern here and
				// the element name in the query.
				conditionProc = (pattern =>
					nameKindString + ".ToLower() == @\"" + pattern.ToLower() + "\"");
			}

			andOr = "||";
		}
		else
		{
			// Regex
			conditionProc = (pattern =>
			{
				// Doubling quotes keeps a quote inside the verbatim string literal of the query.
				pattern = pattern.Replace("\"", "\"\"");
				if (!matchCase)
				{
					// The "\i" suffix asks for a case-insensitive match. For example, "ab" gives
					// NameLike(@"ab\i").
					pattern += "\\i";
				}
				return nameKindString + "Like(@\"" + pattern + "\")";
			});

			andOr = "&&";
		}
	}
}
