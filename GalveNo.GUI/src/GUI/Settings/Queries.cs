/*
 * XML model of a query and rule tree: Queries holds top-level groups and loose queries, and each
 * QueryGroup nests further Group and Query elements. SonarGroups reads the same group shape under
 * its own root. Flags are kept as string attributes. Members marked XmlIgnore hold runtime state
 * such as parent links, status and results, which the serializer neither writes nor fills. Each
 * query's text travels as CDATA content through ContentNode.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings
{
    public class Queries
    {
        /// <summary>
        /// Both lists start empty, so a Queries with no Group or Query elements never has null
        /// lists.
        /// </summary>
        [XmlElement("Group")]
        public List<QueryGroup> Groups { get; set; } = new List<QueryGroup>();

        [XmlElement("Query")]
        public List<Query> ChildQueries { get; set; } = new List<Query>();
    }

    /// <summary>
    /// Fixes the root element name and an empty namespace, so a SonarGroups document must use
    /// exactly that root.
    /// </summary>
    [XmlRoot("SonarGroups", Namespace = "")]
    public class SonarGroups
    {
        [XmlElement("Group")]
        public List<QueryGroup> Groups { get; set; }
    }

    public class QueryGroup
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Locked { get; set; }

        /// <summary>
        /// Unlike the lists in Queries, these have no initializer, so they are null on a newly
        /// constructed QueryGroup.
        /// </summary>
        [XmlElement("Group")]
        public List<QueryGroup> Groups { get; set; }

        [XmlElement("Query")]
        public List<Query> Queries { get; set; }

        [XmlAttribute]
        public string Active { get; set; }

        [XmlAttribute]
        public string ShownInReport { get; set; }

        #region Not Xml serialized
        // Not serialized
        [XmlIgnore]
        public bool isRulesGroup { get; set; }
        // Not serialized
        [XmlIgnore]
        public bool isQueriesGroup { get; set; }

        // Not serialized
        [XmlIgnore]
        public bool isGatesGroup { get; set; }

        // Not serialized
        [XmlIgnore]
        public bool isMetricsGroup { get; set; }

        /// <summary>
        /// The XML has no back links, so Parent stays null unless code walking the tree after
        /// loading sets it.
        /// </summary>
        [XmlIgnore]
        public QueryGroup Parent { get; set; }

        // Not serialized
        [XmlIgnore]
        public GalveNo.API.Issue.QueryStatus Status { get; set; }
        #endregion
    }

    public class Query
    {
        [XmlAttribute]
        public string Active { get; set; }

        [XmlAttribute]
        public string Locked { get; set; }

        [XmlAttribute]
        public string DisplayList { get; set; }

        [XmlAttribute]
        public string DisplayStat { get; set; }

        [XmlAttribute]
        public string DisplaySelectionView { get; set; }

        [XmlAttribute]
        public string IsCriticalRule { get; set; }

        #region Not Xml serialized
        // Not serialized
        [XmlIgnore]
        public QueryType QueryType { get; set; }

        // Not serialized
        [XmlIgnore]
        public string Description { get; set; }

        // Not serialized
        [XmlIgnore]
        public string HowToFix { get; set; }

        // Not serialized
        [XmlIgnore]
        public string QueryString { get; set; }

        // Not serialized
        [XmlIgnore]
        public string Name { get; set; }

        // Not serialized
        [XmlIgnore]
        public string RuleId { get; set; }

        // Not serialized
        [XmlIgnore]
        public bool IsRule { get; set; }

        // Not serialized
        [XmlIgnore]
        public QueryGroup Parent { get; set; }

        // Not serialized
        [XmlIgnore]
        public bool IsResultReady { get; set; }

        // Not serialized
        [XmlIgnore]
        public int NbOccurences { get; set; }

        // Not serialized
        [XmlIgnore]
        public GalveNo.API.Issue.QueryStatus Status { get; set; }
        #endregion

        /// <summary>
        /// Query text is the element's own text content, exposed as nodes so it can be written as a
        /// CDATA section.
        /// </summary>
        [XmlTextAttribute()]
        public System.Xml.XmlNode[] ContentNode
        {
            get
            {
                // A null QueryString writes no text content at all.
                if (QueryString == null)
                    return null;

                // The document exists only to create the CDATA node, which keeps characters like <
                // and & in the query unescaped.
                var doc = new System.Xml.XmlDocument();
                return new System.Xml.XmlNode[] { doc.CreateCDataSection(QueryString) };
            }
            set
            {
                // An empty or missing text content leaves QueryString as it was.
                if (value == null || value.Length == 0)
                    return;

                // Only the first node is read; for a CDATA or text node its Value is the raw query
                // text.
                QueryString = value[0].Value;
            }
        }
    }
}
