/*
 * Maps an XML "Group" root element, reading its name and its active and report flags as raw
 * strings, with nested groups and queries as repeated child elements.
 */
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings;

[XmlRoot("Group")]
public class MisraRoot
{
    [XmlAttribute] public string Name { get; set; }
    [XmlAttribute] public string Active { get; set; }
    [XmlAttribute] public string ShownInReport { get; set; }

    [XmlElement("Group")] public List<QueryGroup> Groups { get; set; }

    [XmlElement("Query")] public List<Query> Queries { get; set; }
}
