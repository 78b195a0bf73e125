/*
 * Walks a JArchitect plugin report. When the root element has a tool attribute, its value replaces
 * the default tool name. Then every file element with a non-empty name attribute is visited, and
 * its violation children are counted one by one. A report with no file element throws an
 * XmlException carrying the reader's position.
 */
using System.Xml;
using NDepend.Helpers.ExternalTools;
using NDepend.Helpers.ExternalTools.Impl;
using NDepend.Path;

namespace GalroRix.Platform.Java.ExternalTools.Pmd;

internal class JArchitectIssueFileParser : IssueFileParserBase
{
    private string toolname = "JArchitectPlugin";
    public override string ToolTechnology => "JArchitectPlugin";
   
    #region Constructor, Parse and dedicated Parse functions

    internal JArchitectIssueFileParser(XmlTextReader xmlTextReader, ExternalToolFile file)
        : base(xmlTextReader)
    {
        toolfile = file;
    }

    public override void ParseProtected()
    {
        // tool is read before ReadToDescendant, while the reader is still on the root element that
        // carries it. After the move, GetAttribute would read from a file element instead.
        if (m_XmlTextReader.GetAttribute("tool") != null)
            toolname = m_XmlTextReader.GetAttribute("tool");
        if (!ReadToDescendant("file"))
        {
            throw new XmlException("Can't find any element <file>", 
                null, m_XmlTextReader.LineNumber, m_XmlTextReader.LinePosition);
        }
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

        // MoveToContent returns the reader from the name attribute to the file element, so
        // ReadToDescendant searches that file's children.
        m_XmlTextReader.MoveToContent();
        if (!m_XmlTextReader.ReadToDescendant("violation")
            || !TryParseViolations(filepath))
        {
            return false;
        }
        return true;
    }

    private bool TryParseViolations(string filapath)
    {
        int nbViolations = 0;
        do
        {
            if (TryParseViolation(filapath))
                nbViolations++;
        }
        while (m_XmlTextReader.ReadToNextSibling("violation"));
        if (nbViolations == 0)
            return false;
        return true;
    }

    private bool TryParseViolation(string filepath)
    {
        return true;
    }
    #endregion

}
