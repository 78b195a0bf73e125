/*
 * Reads a PMD CPD report. Each duplication element becomes one issue per file element it lists,
 * and all of them share a generated family name such as duplication__N. ParseProtected visits
 * every duplication in document order, and TryParseDuplication reads its lines and tokens
 * attributes. TryParseViolations builds one DataForIssueFromFile per copy. Once all copies are
 * known, it stamps each with the copy count and files it under its own path in
 * HashSetOfMethodCoverageDataFromFile. A report without duplication elements throws an
 * XmlException.
 */
using System.Collections.Generic;
using System.Xml;
using NDepend.Helpers.ExternalTools;
using NDepend.Helpers.ExternalTools.Impl;
using NDepend.Path;

namespace GalroRix.Platform.Java.ExternalTools.Pmd;

internal class CpdIssueFileParser : IssueFileParserBase
{
    #region ToolTechnology

    public override string ToolTechnology => "CPD";
    #endregion

    #region Constructor, Parse and dedicated Parse functions

    internal CpdIssueFileParser(XmlTextReader xmlTextReader, ExternalToolFile file)
        : base(xmlTextReader)
    {
        toolfile = file;
    }

    public override void ParseProtected()
    {
        if (!ReadToDescendant("duplication"))
        {
            throw new XmlException("Can't find any element <duplication>", 
                null, m_XmlTextReader.LineNumber, m_XmlTextReader.LinePosition);
        }
        do
        {
            TryParseDuplication();
        }
        while (m_XmlTextReader.ReadToFollowing("duplication"));
    }

    bool TryParseDuplication()
    {
        var nblines = 0;
        var nbtokens = 0;
        // nbduplicata is static on IssueFileParserBase, so the numbering continues across CPD
        // parser instances. It is incremented before the attribute checks, so a duplication
        // skipped for missing attributes still uses up a number. Example: with the counter at 4,
        // this group is duplication__4 and the next one duplication__5.
        var famillyname = "duplication__" + IssueFileParserBase.nbduplicata;

        IssueFileParserBase.nbduplicata++;
        // When MoveToFirstAttribute finds no lines attribute, or MoveToNextAttribute finds no
        // tokens after it, the duplication is skipped without reading its files.
        if (MoveToFirstAttribute("lines"))
            ReadAttributeValueAsInteger(ref nblines);
        else
            return false;
        if (MoveToNextAttribute("tokens"))
            ReadAttributeValueAsInteger(ref nbtokens);
        else
            return false;
        // go to next element
        m_XmlTextReader.MoveToContent();
        // MoveToContent first returns the reader from the tokens attribute to the duplication
        // element, so the file search starts at its children.
        if (!m_XmlTextReader.ReadToDescendant("file")
            || !TryParseViolations(nblines, nbtokens, famillyname))
        {
            return false;
        }
        return true;
    }

    private bool TryParseViolations(int nblines, int nbtokens, string famillyname)
    {
        var nbfiles = 0;
        var list = new List<DataForIssueFromFile>();
        do
        {
            // Copies are named by their position within this duplication, starting at 1: three
            // file elements give duplication1, duplication2 and duplication3.
            string name = "duplication" + (nbfiles+1);
            list.Add(TryParseViolation(nblines, nbtokens, famillyname, name));
            nbfiles++;
        }
        while (m_XmlTextReader.ReadToNextSibling("file"));
        // NbCopies can only be set after the sibling loop, when the total is known. Every copy in
        // the group gets the same value, for example 3 for three files.
        foreach ( var issue in list)
        {
            issue.NbCopies = nbfiles;
            if (!HashSetOfMethodCoverageDataFromFile.ContainsKey(issue.Filepath))
            {
                HashSetOfMethodCoverageDataFromFile[issue.Filepath] = new System.Collections.Generic.List<DataForIssueFromFile>();
            }
            issue.toolfile = toolfile;
            HashSetOfMethodCoverageDataFromFile[issue.Filepath].Add(issue);
        }
        if (nbfiles == 0)
            return false;
        return true;
    }

    /// <summary>
    /// The path attribute is the file path under which the copy is filed, and line is its starting
    /// line. The duplication's line count is passed along with them. A non-integer line makes
    /// int.Parse throw.
    /// </summary>
    private DataForIssueFromFile TryParseViolation(int nblines, int nbtokens,string famillyname, string name)
    {
        var className = string.Empty;
        var beginLine = 0;


        // overwrite this properties
        if (m_XmlTextReader.GetAttribute("line") != null)
            beginLine = int.Parse(m_XmlTextReader.GetAttribute("line"));
        if (m_XmlTextReader.GetAttribute("path") != null)
            className = m_XmlTextReader.GetAttribute("path");
        var issueData = new DataForIssueFromFile("CPD", className,
                                                  beginLine, name,
                                                  famillyname, string.Empty,
                                                  nblines, string.Empty);
        issueData.toolfile = toolfile;
        return issueData;
    }

    #endregion
}
