/*
 * Classifies one query's source text and writes the findings back onto that query. Analyze pulls a
 * name and the RuleID, Description and HowToFix tag values with regexes. It then picks a type by
 * precedence: a QualityGate element beats a TrendMetric element, and a usable name plus a first
 * keyword of warnif makes a rule. Before the keyword search it removes block comments and skips
 * lines that start with //, so header tags written in comments do not count as the first keyword.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace GalveNo.GUI.Settings
{
    public class QueryAnalyzer
    {
        public static void Analyze(Query query)
        {
            string content = query.QueryString;

            string name = TryExtractName(content);
            string ruleId = TryExtractTagValue(content, "RuleID");
            string description = TryExtractTagValue(content, "Description");
            string howToFix = TryExtractTagValue(content, "HowToFix");

            bool isGate = Regex.IsMatch(content, @"<\s*QualityGate\b", RegexOptions.IgnoreCase);
            bool isTrendMetric = Regex.IsMatch(content, @"<\s*TrendMetric\b", RegexOptions.IgnoreCase);

            // Singleline lets the dot cross newlines, so a multi-line block comment is removed
            // whole; the lazy match stops at the first closing marker.
            string normalized = Regex.Replace(content, @"/\*.*?\*/", "", RegexOptions.Singleline);
            string[] lines = normalized.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            string? firstKeyword = null;
            foreach (var line in lines)
            {
                var trimmed = line.Trim();
                if (string.IsNullOrWhiteSpace(trimmed) || trimmed.StartsWith("//"))
                    continue;

                // Splitting on space, tab, '(' and '<' isolates the leading word, so "warnif count
                // > 0" gives "warnif" and "from m in Methods" gives "from".
                firstKeyword = trimmed
                    .Split(new[] { ' ', '\t', '(', '<' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
                break;
            }

            QueryType queryType;

            if (isGate)
                queryType = QueryType.QualityGate;
            else if (isTrendMetric)
                queryType = QueryType.TrendMetric;
            else if (!string.IsNullOrWhiteSpace(name) &&
                     string.Equals(firstKeyword, "warnif", StringComparison.OrdinalIgnoreCase))
                queryType = QueryType.Rule;
            else if (!string.IsNullOrWhiteSpace(name))
                queryType = QueryType.Query;
            else
                queryType = QueryType.Unknown;

            query.Name = name;
            query.RuleId = ruleId;
            query.Description = description;
            query.HowToFix = howToFix;
            query.QueryType = queryType;


        }
        public static string TryExtractName(string content)
        {
            // A Name tag inside a // comment takes priority over a Name attribute on a gate or
            // trend element.
            var commentMatch = Regex.Match(content, @"//\s*<Name>(.*?)</Name>", RegexOptions.IgnoreCase);
            if (commentMatch.Success)
                return commentMatch.Groups[1].Value.Trim();

            // Group 1 captures the element kind, so the name is in group 2, for example "Build
            // Gate" from <QualityGate Name="Build Gate">.
            var gateOrTrendMatch = Regex.Match(content,
                @"<\s*(QualityGate|TrendMetric)[^>]*\sName\s*=\s*""(.*?)""",
                RegexOptions.IgnoreCase);
            if (gateOrTrendMatch.Success)
                return gateOrTrendMatch.Groups[2].Value.Trim();

            return "AnonymousQuery";
        }



        public static string TryExtractSeverity(string content)
        {
            // For "Severity = Severity.High" this returns "High"; with no match it returns "Not
            // Set" rather than null.
            var sev = Regex.Match(content, @"\bSeverity\s*=\s*Severity\.(\w+)", RegexOptions.IgnoreCase);
            if (!sev.Success)
                return "Not Set";

            return sev.Groups[1].Value;
        }

        public static string? TryExtractTagValue(string content, string tagName)
        {
            // Without Singleline the dot stops at line ends, so the opening and closing tags must
            // be on the same line; the optional leading slashes, stars and spaces let a tag sit
            // inside a comment.
            var match = Regex.Match(
                content,
                $@"[\/\* ]*<\s*{tagName}\s*>(.*?)<\s*/{tagName}\s*>",
                RegexOptions.IgnoreCase
            );
            return match.Success ? match.Groups[1].Value.Trim() : null;
        }
    }
}
