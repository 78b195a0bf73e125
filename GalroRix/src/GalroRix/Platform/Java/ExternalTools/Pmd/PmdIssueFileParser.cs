using System.Xml;
using NDepend.Helpers.ExternalTools;
using NDepend.Helpers.ExternalTools.Impl;

namespace GalroRix.Platform.Java.ExternalTools.Pmd;

/// <summary>
/// Reads PMD reports: each file element holds the violations found in that file.
/// </summary>
internal class PmdIssueFileParser : IssueFileParserBase
{
    public override string ToolTechnology => "PMD";

    internal PmdIssueFileParser(XmlTextReader xmlTextReader, ExternalToolFile file)
        : base(xmlTextReader)
    {
        toolfile = file;
    }

    public override void ParseProtected()
    {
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

    private bool TryParseFile()
    {
        var filepath = m_XmlTextReader.GetAttribute("name");
        if (string.IsNullOrEmpty(filepath) || !m_XmlTextReader.ReadToDescendant("violation"))
            return false;
        do
        {
            TryParseViolation(filepath);
        }
        while (m_XmlTextReader.ReadToNextSibling("violation"));
        return true;
    }

    private void TryParseViolation(string filepath)
    {
        int.TryParse(m_XmlTextReader.GetAttribute("beginline"), out var beginLine);
        int.TryParse(m_XmlTextReader.GetAttribute("endline"), out var endLine);
        int.TryParse(m_XmlTextReader.GetAttribute("begincolumn"), out var beginColumn);
        int.TryParse(m_XmlTextReader.GetAttribute("endcolumn"), out var endColumn);
        int.TryParse(m_XmlTextReader.GetAttribute("priority"), out var priority);
        var rule = m_XmlTextReader.GetAttribute("rule") ?? string.Empty;
        var ruleset = m_XmlTextReader.GetAttribute("ruleset") ?? string.Empty;
        var packageName = m_XmlTextReader.GetAttribute("package") ?? string.Empty;
        var classname = m_XmlTextReader.GetAttribute("class") ?? string.Empty;
        var methodName = m_XmlTextReader.GetAttribute("method") ?? string.Empty;
        var description = m_XmlTextReader.ReadString().Trim();

        var issueData = PmdIssueFactory.BuildIssueData("PMD", packageName, classname, methodName, filepath, beginLine, endLine, beginColumn, endColumn, rule, ruleset, description, priority);
        issueData.toolfile = toolfile;
        m_HashSetOfMethodCoverageData.Add(issueData);
    }
}
