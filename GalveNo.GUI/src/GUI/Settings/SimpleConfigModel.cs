/*
 * XML-serializable settings for the output directory, project names, directories, exclusions, zip
 * option, C++ standard and report options; every value is held as a string or a list of strings,
 * so no type conversion happens during deserialization.
 */
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings;

public class OutputDir
{
    [XmlAttribute]
    public string KeepXmlFiles { get; set; }
    /// <summary>
    /// The element text becomes Path, so &lt;OutputDir KeepXmlFiles="true"&gt;out&lt;/OutputDir&gt;
    /// gives Path "out" and KeepXmlFiles "true".
    /// </summary>
    [XmlText]
    public string Path { get; set; }

}

public class Projects
{
    [XmlElement("Name")]
    public List<string> Name { get; set; }

}

public class FrameworkProjects
{

}

public class Dirs
{
    /// <summary>
    /// Each repeated &lt;Dir&gt; child adds one entry to this list.
    /// </summary>
    [XmlElement("Dir")]
    public List<string> Name { get; set; }

}
public class Excludes
{
    [XmlElement("Exclude")]
    public List<string> Exclude { get; set; }

}

public class ZipSourceFiles
{
    [XmlText]
    public string Value { get; set; }
}

public class CppStandard
{
    [XmlText]
    public string Standard { get; set; }
}

public class Report
{
    [XmlAttribute] public string Flags { get; set; }
    [XmlAttribute] public string Kind { get; set; }
    [XmlAttribute] public string XslPath { get; set; }
    [XmlAttribute] public string SectionsEnabled { get; set; }
}
