/*
 * XML model of source path rebasing: each Rebasing element holds a FromPath and ToPath pair as
 * attributes, collected in document order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings
{
    public class SourceFileRebasing
    {
        [XmlElement("Rebasing")]
        public List<Rebasing> Rebasings { get; set; }
    }

    public class Rebasing
    {
        [XmlAttribute]
        public string FromPath { get; set; }

        [XmlAttribute]
        public string ToPath { get; set; }
    }
}
