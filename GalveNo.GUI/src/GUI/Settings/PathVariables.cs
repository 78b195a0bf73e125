/*
 * XML model of named path variables: each Variable element becomes a PathVariable whose Name and
 * Value are attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings
{
    public class PathVariables
    {
        [XmlElement("Variable")]
        public List<PathVariable> Variables { get; set; }
    }

    public class PathVariable
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }
}
