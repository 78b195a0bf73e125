/*
 * Walks the configured query-group tree and any extra rule files, classifying each query and
 * recording groups, queries and gates in lookup tables on the settings object given to the
 * constructor. AnalyzeAndFlagRules first traverses the groups under the settings' Queries, then
 * deserializes each rule file into a group named after that file. Traverse sets parent links, runs
 * QueryAnalyzer on each query, and marks a group and its ancestors as holding rules, queries,
 * gates or metrics. Parent links must be set before the marking methods climb them, which is why
 * Traverse sets them before recursing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;


namespace GalveNo.GUI.Settings
{
    public class QueryGroupProcessor
    {
        /// <summary>
        /// Receives every entry for AllGroups, AllGates and AllQueries, whichever settings object
        /// AnalyzeAndFlagRules is given.
        /// </summary>
        private readonly ConfigSettings m_configSettings;

        public QueryGroupProcessor(ConfigSettings configSettings)
        {
            m_configSettings = configSettings;
        }



        /// <summary>
        /// The parameter supplies the groups and rule files and receives RuleFilesGroups, while the
        /// lookup tables are written to the constructor's instance.
        /// </summary>
        public void AnalyzeAndFlagRules(ConfigSettings configSettings)
        {
            foreach (var queryGroup in configSettings.Queries.Groups)
            {
                // Indexer assignment means a later group with the same name replaces the earlier
                // entry instead of throwing.
                m_configSettings.AllGroups[queryGroup.Name] = queryGroup;

                // now we are going through the main queries

                Traverse(queryGroup);
            }

            // now the RuleFile's queries
            foreach (var ruleFile in configSettings.RuleFiles?.Files ?? new List<RuleFile>())
            {
                // Any failure opening or deserializing a rule file skips only that file; that
                // group is not added and the loop continues with the next file.
                try
                {
                    var xmlSerializer = new XmlSerializer(typeof(Queries));
                    Queries queriesRoot;
                    using (var stream = new StreamReader(ruleFile.Path))
                    {
                        queriesRoot = (Queries)xmlSerializer.Deserialize(stream);
                    }

                    // now traverse and also handle the root level stuff
                    var queryGroup = new QueryGroup();
                    // The group takes the file name without its directory, for example
                    // "custom.xml" from "C:\rules\custom.xml"; this group itself is not entered in
                    // AllGroups, though its subgroups are during Traverse.
                    queryGroup.Name = Path.GetFileName(ruleFile.Path);
                    queryGroup.Queries = queriesRoot.ChildQueries;
                    queryGroup.Groups = queriesRoot.Groups;

                    Traverse(queryGroup);
                    configSettings.RuleFilesGroups.Add(queryGroup);
                }
                catch (Exception ex)
                {

                }
            }
        }




        /// <summary>
        /// Returns true when this group or any descendant holds a rule; Queries and Groups must
        /// both be non-null because their Count is read directly.
        /// </summary>
        public bool Traverse(QueryGroup group)
        {
            // logic is here, if I am a rule group, then ALL parents are a rule group too
            bool ruleGroup = false;
            bool queryGroup = false;
            bool gateGroup = false;
            bool metricGroup = false;
            // A group with no queries and no subgroups gets all four flags on itself, but its
            // parents are not marked from here.
            if (group.Queries.Count == 0 && group.Groups.Count == 0)
            {
                group.isMetricsGroup = true;
                group.isGatesGroup = true;
                group.isRulesGroup = true;
                group.isQueriesGroup = true;
            }



            // First do Queries, since they dont have any children
            foreach (Query query in group.Queries)
            {
                query.Parent = group;
                QueryAnalyzer.Analyze(query);

                // Entries are keyed by name, so duplicates overwrite, and every unnamed query
                // shares the key "AnonymousQuery".
                if (query.QueryType == QueryType.QualityGate)
                    m_configSettings.AllGates[query.Name] = query;
                else
                    m_configSettings.AllQueries[query.Name] = query;

                // An Unknown query sets no group flag and leaves IsRule unchanged.
                switch (query.QueryType)
                {
                    case QueryType.Rule:
                        ruleGroup = true;
                        query.IsRule = true;
                        break;
                    case QueryType.Query:
                        queryGroup = true;
                        query.IsRule = false;
                        break;
                    case QueryType.QualityGate:
                        gateGroup = true;
                        query.IsRule = false;
                        break;
                    case QueryType.TrendMetric:
                        metricGroup = true;
                        query.IsRule = false;
                        break;
                }
            }
            // Now check subgroups
            foreach (QueryGroup g in group.Groups)
            {
                // Parent is set before recursing so the marking methods inside the child's
                // Traverse can climb up through this group.
                g.Parent = group;
                m_configSettings.AllGroups[g.Name] = g;
                bool value = Traverse(g);
                ruleGroup |= value;
            }


            if (ruleGroup)
                MarkGroupAndParentsAsRuleGroup(group);

            if (queryGroup)
                MarkGroupAndParentsAsQueryGroup(group);

            if (gateGroup)
                MarkGroupAndParentsAsGateGroup(group);

            if (metricGroup)
                MarkGroupAndParentsAsMetricGroup(group);


            return ruleGroup;
        }

        /// <summary>
        /// Climbing stops at the root or at the first ancestor already flagged; the other three
        /// marking methods follow the same pattern for their own flags.
        /// </summary>
        private void MarkGroupAndParentsAsQueryGroup(QueryGroup group)
        {
            group.isQueriesGroup = true;
            if (group.Parent != null && !group.Parent.isQueriesGroup)
                MarkGroupAndParentsAsQueryGroup(group.Parent);
        }



        private void MarkGroupAndParentsAsRuleGroup(QueryGroup group)
        {

            group.isRulesGroup = true;
            if (group.Parent != null && !group.Parent.isRulesGroup)
                MarkGroupAndParentsAsRuleGroup(group.Parent);
        }

        private void MarkGroupAndParentsAsGateGroup(QueryGroup group)
        {

            group.isGatesGroup = true;
            if (group.Parent != null && !group.Parent.isGatesGroup)
                MarkGroupAndParentsAsGateGroup(group.Parent);
        }

        private void MarkGroupAndParentsAsMetricGroup(QueryGroup group)
        {
            group.isMetricsGroup = true;
            if (group.Parent != null && !group.Parent.isMetricsGroup)
                MarkGroupAndParentsAsMetricGroup(group.Parent);
        }
    }
}
