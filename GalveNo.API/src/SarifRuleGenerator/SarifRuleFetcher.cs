/*
 * Turns the rules listed in SARIF JSON files into query blocks and merges them into the <Queries>
 * node of a project XML file. GenerateRulesFromAllPlugins handles every existing path under the
 * project's <Plugins> element, and GenerateGroupsFromPlugins handles one path; both read the tool
 * name, build XML text with GenerateSarifGroups, which reads rules through GetRulesFromSarif, then
 * call MergeToolGroup. MergeToolGroup reloads and saves the project file on each call, so plugins
 * processed later see what earlier ones wrote. Rules end up under one group per tool, then one
 * group per category.
 */
using System.Text.Json;
using System.Xml.Linq;
using System.Text;

namespace SarifRuleGenerator
{
    public class SarifRuleFetcher
    {
        /// <summary>
        /// The category string is the grouping key unchanged, so rules group by exact,
        /// case-sensitive category text.
        /// </summary>
        private static string GetSarifGroupName(string category)
        {
            return category; // Use SARIF category directly
        }
        /// <summary>
        /// Lower-cases the SARIF level and maps error, warning and note to Critical, High and Low;
        /// anything else, including null or the "Medium" default set in GetRulesFromSarif, becomes
        /// Medium, while "Warning" gives "High".
        /// </summary>
        private static string MapSarifSeverity(string level)
        {
            return level?.ToLower() switch
            {
                "error" => "Critical",
                "warning" => "High",
                "note" => "Low",
                _ => "Medium"
            };
        }
        /// <summary>
        /// Reads the first &lt;Plugins&gt; element anywhere in the project file, trims each
        /// &lt;Plugin&gt; value and silently drops paths with no file behind them.
        /// </summary>
        public void GenerateRulesFromAllPlugins(string loadedProjectPath)
        {
            var doc = XDocument.Load(loadedProjectPath);

            var pluginsNode = doc.Root?
                .Descendants("Plugins")
                .FirstOrDefault();

            if (pluginsNode == null)
                return;

            // Get all plugin paths
            var pluginPaths = pluginsNode
                .Elements("Plugin")
                .Select(p => p.Value.Trim())
                .Where(File.Exists)
                .ToList();

            // Process each plugin
            foreach (var path in pluginPaths)
            {
                // Each plugin is handled separately, so one unreadable SARIF only logs a message,
                // and merges already saved by earlier plugins stay in the file.
                try
                {
                    ProcessSarifPlugin(path, loadedProjectPath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Failed to import {path}: {ex.Message}");
                }
            }
        }

        private void ProcessSarifPlugin(string sarifPath, string loadedProjectPath)
        {
            // The class has no fields, so a fresh instance generates the same text as this one
            // would.
            var generator = new SarifRuleFetcher();

            // 1. Extract tool name from SARIF
            string toolName = GetToolNameFromSarif(sarifPath);

            // 2. Sanitize tool name for file name
            toolName = SanitizeFileName(toolName);

            // 3. Generate XML for this SARIF
            string sarifRulesXml = generator.GenerateSarifGroups(
                sarifPath,
                toolName);

            MergeToolGroup(toolName, sarifRulesXml, loadedProjectPath);
        }

        /// <summary>
        /// Collects one SarifRule per entry of runs[].tool.driver.rules; with no runs property the
        /// list is empty, and a run without rules is skipped. Category defaults to "Other" and
        /// severity to "Medium", but id and shortDescription.text are required, so GetProperty
        /// throws when they are missing.
        /// </summary>
        public List<SarifRule> GetRulesFromSarif(string sarifPath)
        {
            using var stream = File.OpenRead(sarifPath);
            using var doc = JsonDocument.Parse(stream);

            var result = new List<SarifRule>();

            if (!doc.RootElement.TryGetProperty("runs", out var runs))
                return result;

            foreach (var run in runs.EnumerateArray())
            {
                // Unlike GetToolNameFromSarif, a missing name throws here; this raw, unsanitized
                // name is what the generated query compares against issue.ToolName.
                var toolName = run.GetProperty("tool")
                                  .GetProperty("driver")
                                  .GetProperty("name")
                                  .GetString();

                if (!run.GetProperty("tool")
                    .GetProperty("driver")
                    .TryGetProperty("rules", out var rules))
                    continue;

                foreach (var ruleElement in rules.EnumerateArray())
                {
                    // Category (in properties)
                    string category = "Other";
                    if (ruleElement.TryGetProperty("properties", out var props) &&
                        props.TryGetProperty("category", out var categ))
                    {
                        category = categ.GetString();
                    }

                    // Severity (in defaultConfiguration.level)
                    string severity = "Medium";
                    if (ruleElement.TryGetProperty("defaultConfiguration", out var defConf) &&
                        defConf.TryGetProperty("level", out var lvl))
                    {
                        severity = lvl.GetString();
                    }

                    result.Add(new SarifRule
                    {
                        Id = ruleElement.GetProperty("id").GetString(),
                        Name = ruleElement.GetProperty("shortDescription")
                                          .GetProperty("text")
                                          .GetString(),
                        Severity = severity,
                        Category = category,
                        Tool = toolName
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces each character the platform forbids in file names with '_' and then removes
        /// spaces, so "My Tool/X" becomes "MyTool_X"; the result is the name the tool group is
        /// matched and created by.
        /// </summary>
        private static string SanitizeFileName(string name)
        {
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');

            return name.Replace(" ", "");
        }

        /// <summary>
        /// Merge rule: one tool group by Name, category groups inside it by Name, and queries
        /// inside a category deduplicated by their rule id.
        /// </summary>
        private void MergeToolGroup(
    string toolName,
    string rulesXml,
    string loadedProjectPath)
        {
            var doc = XDocument.Load(loadedProjectPath);

            var queriesNode = doc.Root?
                .Descendants("Queries")
                .FirstOrDefault();

            // Throws when the file has no <Queries> element; in the plugin loop that exception is
            // caught and logged.
            if (queriesNode == null)
                throw new Exception("<Queries> node not found.");

            // The generated text is a run of sibling <Group> elements with no single root, so it
            // is wrapped in <Root> before parsing.
            var newGroups = XElement
                .Parse($"<Root>{rulesXml}</Root>")
                .Elements("Group")
                .ToList();

            // Find existing tool <Group>
            var toolGroup = queriesNode
                .Elements("Group")
                .FirstOrDefault(g => (string)g.Attribute("Name") == toolName);

            if (toolGroup == null)
            {
                // Create tool-level Group
                toolGroup = new XElement("Group",
                    new XAttribute("Name", toolName),
                    new XAttribute("Active", "True"),
                    new XAttribute("ShownInReport", "False"));

                queriesNode.Add(toolGroup);
            }

            // Insert category groups inside tool group
            foreach (var newGroup in newGroups)
            {
                string subGroupName =
                    (string)newGroup.Attribute("Name");

                var existing = toolGroup
                    .Elements("Group")
                    .FirstOrDefault(g =>
                        (string)g.Attribute("Name") == subGroupName);

                if (existing == null)
                {
                    toolGroup.Add(newGroup);
                    continue;
                }

                // Keyed by the rule id, so a rule already there (edited, re-levelled or renamed
                // since) is kept as it is and not added a second time.
                string RuleId(string query) => System.Text.RegularExpressions.Regex.Match(query, "<RuleID>(.*?)</RuleID>").Groups[1].Value;
                // Ids of the queries already in this category group; the set is built once and not
                // updated in the loop below, so only ids already in the file are filtered out.
                var existingQueries = existing
                    .Elements("Query")
                    .Select(q => RuleId(q.Value))
                    .ToHashSet();

                foreach (var query in newGroup.Elements("Query"))
                {
                    if (!existingQueries.Contains(RuleId(query.Value)))
                    {
                        existing.Add(query);
                    }
                }
            }

            // Overwrites the project file in place with the merged document.
            doc.Save(loadedProjectPath);
        }

        public async Task GenerateGroupsFromPlugins(
    string sarifPath,
    string loadedProjectPath)
        {
            // Unlike the batch path, which skips missing plugin files, a missing path is an error
            // here.
            if (!File.Exists(sarifPath))
                throw new FileNotFoundException("SARIF file not found", sarifPath);

            // 1️⃣ Extract tool name from SARIF file
            string toolName = GetToolNameFromSarif(sarifPath);
            toolName = SanitizeFileName(toolName);

            // 2️⃣ Generate rules XML for this SARIF
            var sarifRuleFetcher = new SarifRuleFetcher();

            string rulesXml = sarifRuleFetcher.GenerateSarifGroups(
                sarifPath,
                toolName
            );

            MergeToolGroup(toolName, rulesXml, loadedProjectPath);
        }
        /// <summary>
        /// Reads only the first run; if runs is absent or empty, or the driver has no name, the
        /// name is "SarifTool", but a run lacking tool or driver still makes GetProperty throw.
        /// </summary>
        private static string GetToolNameFromSarif(string sarifPath)
        {
            using var stream = File.OpenRead(sarifPath);
            using var doc = JsonDocument.Parse(stream);

            if (doc.RootElement.TryGetProperty("runs", out var runs) &&
                runs.GetArrayLength() > 0)
            {
                var run = runs[0];

                if (run.GetProperty("tool")
                       .GetProperty("driver")
                       .TryGetProperty("name", out var name))
                {
                    return name.GetString();
                }
            }

            return "SarifTool"; // fallback
        }
        /// <summary>
        /// Builds one &lt;Group&gt; per category, in the order the categories first appear, with
        /// one &lt;Query&gt; per rule inside it; group names are XML-escaped, while rule text goes
        /// inside CDATA.
        /// </summary>
        public string GenerateSarifGroups(string sarifPath, string toolname)
        {
            var rules = this.GetRulesFromSarif(sarifPath);

            var grouped = rules.GroupBy(r => GetSarifGroupName(r.Category));

            var sb = new StringBuilder();

            foreach (var group in grouped)
            {
                sb.AppendLine($"  <Group Name=\"{System.Security.SecurityElement.Escape(group.Key)}\" Active=\"True\" ShownInReport=\"False\">");

                foreach (var r in group)
                {
                    var sev = MapSarifSeverity(r.Severity);

                    // CDATA keeps the query's '>' and the //<Name> style markers as literal text
                    // rather than XML.
                    sb.AppendLine("    <Query Active=\"True\" DisplayList=\"True\" DisplayStat=\"True\" DisplaySelectionView=\"False\" IsCriticalRule=\"False\"><![CDATA[");
                    sb.AppendLine($"//<Name>{r.Name}</Name>");
                    // MergeToolGroup removes duplicate queries by matching this exact
                    // <RuleID>...</RuleID> line, so changing its format stops duplicates from
                    // being detected.
                    sb.AppendLine($"//<RuleID>{r.Id}</RuleID>");

                    sb.AppendLine("warnif count > 0");
                    sb.AppendLine("from issue in ImportedIssues");
                    sb.AppendLine($"where issue.ToolName == \"{r.Tool}\"");
                    sb.AppendLine($"   && issue.Type == \"{r.Id}\"");
                    sb.AppendLine("select new {");
                    sb.AppendLine("    issue,");
                    sb.AppendLine("    FileName = issue.SourceDecl.SourceFile.FileName,");
                    sb.AppendLine("    Line = issue.BeginLine,");
                    // Every issue carries a fixed ten-minute debt.
                    sb.AppendLine("    Debt = 10.ToMinutes().ToDebt(),");
                    // For example, a SARIF level of "error" yields Severity.Critical.
                    sb.AppendLine($"    Severity = Severity.{sev}");
                    sb.AppendLine("}");
                    sb.AppendLine("//<Description>");
                    sb.AppendLine($"// SARIF rule: {r.Name}");
                    sb.AppendLine("//</Description>");
                    sb.AppendLine("]]></Query>");
                }

                sb.AppendLine("  </Group>");
            }
            return sb.ToString();
        }

    }
}
