using System.Xml;
using NDepend.Helpers.ExternalTools;
using NDepend.Helpers.ExternalTools.Impl;
using NDepend.Path;

namespace GalroRix.Platform.Java.ExternalTools.Pmd;

internal class CheckStyleIssueFileParser : IssueFileParserBase
{
    public override string ToolTechnology => "CheckStyle";

    internal CheckStyleIssueFileParser(XmlTextReader xmlTextReader, ExternalToolFile file)
        : base(xmlTextReader)
    {
        toolfile = file;
    }

    public override void ParseProtected()
    {
        // A false result means no file element was found, and the report is rejected with an
        // exception instead of being treated as empty.
        if (!ReadToDescendant("file"))
        {
            throw new XmlException("Can't find any element <file>", 
                null, m_XmlTextReader.LineNumber, m_XmlTextReader.LinePosition);
        }
        // The do-while handles the file element already reached, then ReadToFollowing jumps to the
        // next file element anywhere after the current position. TryParseFile's result is ignored,
        // so a file without a name or without errors is simply passed over.
        do
        {
            TryParseFile();
        }
        while (m_XmlTextReader.ReadToFollowing("file"));
    }

    private bool TryParseFilePath(out string filepath)
    {
        filepath = string.Empty;
        if (!MoveToFirstAttribute("name")
            || !ReadAttributeValueAsNonEmptyString(ref filepath))
            return false;
        return true;
    }

    private bool TryParseFile()
    {
        if (!TryParseFilePath(out var filepath))
        {
            return false;
        }

        // MoveToContent brings the reader from the name attribute back to the owning file element,
        // which ReadToDescendant needs as its starting point to search that file's children.
        m_XmlTextReader.MoveToContent();
        if (!m_XmlTextReader.ReadToDescendant("error")
            || !TryParseViolations(filepath))
        {
            return false;
        }
        return true;
    }

    private bool TryParseViolations(string filapath)
    {
        var nbViolations = 0;
        // Errors are read as siblings of the first one, so only error elements directly under the
        // same file element are collected.
        do
        {
            if (TryParseViolation(filapath))
                nbViolations++;
        }
        while (m_XmlTextReader.ReadToNextSibling("error"));
        if (nbViolations == 0)
            return false;
        return true;
    }

    /// <summary>
    /// Missing attributes keep their defaults, empty strings and 0. A line value that is not an
    /// integer makes int.Parse throw.
    /// </summary>
    private bool TryParseViolation(string filepath)
    {
        var family = string.Empty;
        var description = string.Empty;
        var className = string.Empty;

        var beginColumn = 0;
        var endColumn = 0;
        var priority = string.Empty;
        // overwrite this properties
        if (m_XmlTextReader.GetAttribute("line") != null)
            beginColumn = int.Parse(m_XmlTextReader.GetAttribute("line"));
        if (m_XmlTextReader.GetAttribute("message") != null)
            description = m_XmlTextReader.GetAttribute("message");
        if (m_XmlTextReader.GetAttribute("severity") != null)
            priority = m_XmlTextReader.GetAttribute("severity");
        if (m_XmlTextReader.GetAttribute("source") != null)
        {
            string nameComplet=m_XmlTextReader.GetAttribute("source");
            int endFamillyName= nameComplet.LastIndexOf(".");
            // If a dot was found
            if (endFamillyName>0)
            {
                family=nameComplet.Substring(endFamillyName+1);
                string packageandclass=nameComplet.Substring(0,endFamillyName);
                endFamillyName = packageandclass.LastIndexOf(".");
                if (endFamillyName>0)
                    className = packageandclass.Substring(endFamillyName+1);
            }
            else
                family =nameComplet;
            if (nameComplet.Contains("com.puppycrawl.tools.checkstyle.checks."))
            {
                family = nameComplet.Replace("com.puppycrawl.tools.checkstyle.checks.","");
            }
        }
        // The list for a path is created with its first issue, so issues from several file
        // elements with the same name end up in one list.
        if (!HashSetOfMethodCoverageDataFromFile.ContainsKey(filepath))
        {
            HashSetOfMethodCoverageDataFromFile[filepath] = new System.Collections.Generic.List<DataForIssueFromFile>();
        }
        var issueData = new DataForIssueFromFile("CheckStyle", filepath, beginColumn, family, className, description,
            endColumn, priority);
        issueData.toolfile = toolfile;
        HashSetOfMethodCoverageDataFromFile[filepath].Add(issueData);
        return true;
    }

}
