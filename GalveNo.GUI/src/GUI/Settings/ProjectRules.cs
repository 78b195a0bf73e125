/*
 * XML models for project rules and rule files: RuleGroup elements hold named Rules whose Condition
 * is element text, and RuleFiles lists RuleFile paths, each with an Active flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings
{
    public class ProjectRules
    {
        [XmlElement("RuleGroup")]
        public List<RuleGroup> RuleGroups { get; set; }
    }

    public class RuleGroup
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Rule")]
        public List<Rule> Rules { get; set; }
    }

    public class Rule
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement("Condition")]
        public string Condition { get; set; }
    }

    public class RuleFiles
    {
        [XmlElement("RuleFile")]
        public List<RuleFile> Files { get; set; } = new();
    }

    public class RuleFile
    {
        [XmlAttribute]
        public string Path { get; set; }

        /// <summary>
        /// Active is a string attribute that starts as "True", so a RuleFile read without the
        /// attribute keeps "True".
        /// </summary>
        [XmlAttribute]
        public string Active { get; set; } = "True";
    }
}
