// Stand-in for the engine's issue-file import framework (NDepend.Helpers.ExternalTools(.Impl),
// NDepend.Platform.ExternalTools): the base of the parsers that read the report of an external
// tool (PMD, CPD, CheckStyle, FindBugs, plugin XML) and the issue records they fill.
using System;
using System.Collections.Generic;
using System.Xml;
using NDepend.Helpers.ExternalTools.Impl;
using NDepend.Path;

namespace NDepend.Helpers.ExternalTools
{
    /// <summary>The report file of an external tool.</summary>
    public sealed class ExternalToolFile
    {
        public ExternalToolFile(IAbsoluteFilePath path)
        {
            Path = path;
        }

        public IAbsoluteFilePath Path { get; }
    }

    public interface IIssueFileParser
    {
        string ToolTechnology { get; }

        /// <summary>Reads the whole report; its issues are then in the parser's issue sets.</summary>
        void Parse();
    }

    /// <summary>
    /// Base of a report parser over an XmlTextReader positioned on the report's root element. Issues
    /// located by method go to m_HashSetOfMethodCoverageData, issues located by file (line) to
    /// HashSetOfMethodCoverageDataFromFile, keyed by file path.
    /// </summary>
    public abstract class IssueFileParserBase : IIssueFileParser
    {
        /// <summary>Numbers the CPD duplications across reports.</summary>
        public static int nbduplicata;

        protected readonly XmlTextReader m_XmlTextReader;
        protected ExternalToolFile toolfile;
        protected readonly HashSet<DataForIssue> m_HashSetOfMethodCoverageData = new HashSet<DataForIssue>();

        protected IssueFileParserBase(XmlTextReader xmlTextReader)
        {
            m_XmlTextReader = xmlTextReader;
        }

        public abstract string ToolTechnology { get; }
        public abstract void ParseProtected();

        public void Parse() => ParseProtected();

        public Dictionary<string, List<DataForIssueFromFile>> HashSetOfMethodCoverageDataFromFile { get; } = new Dictionary<string, List<DataForIssueFromFile>>();
        public IEnumerable<DataForIssue> IssuesData => m_HashSetOfMethodCoverageData;

        /// <summary>Moves to the first element named <paramref name="name"/> below the current one.</summary>
        protected bool ReadToDescendant(string name)
        {
            m_XmlTextReader.MoveToContent();
            return m_XmlTextReader.ReadToDescendant(name);
        }

        /// <summary>Moves to the next element start; false at the end of the report.</summary>
        protected bool ReadToNextElement()
        {
            while (m_XmlTextReader.Read())
            {
                if (m_XmlTextReader.NodeType == XmlNodeType.Element) return true;
            }
            return false;
        }

        /// <summary>Moves to the element's first attribute, which must be named <paramref name="name"/>.</summary>
        protected bool MoveToFirstAttribute(string name) => m_XmlTextReader.MoveToFirstAttribute() && m_XmlTextReader.Name == name;

        /// <summary>Moves to the next attribute, which must be named <paramref name="name"/>.</summary>
        protected bool MoveToNextAttribute(string name) => m_XmlTextReader.MoveToNextAttribute() && m_XmlTextReader.Name == name;

        protected bool ReadAttributeValueAsInteger(ref int value) => int.TryParse(m_XmlTextReader.Value, out value);

        protected bool ReadAttributeValueAsNonEmptyString(ref string value)
        {
            if (string.IsNullOrEmpty(m_XmlTextReader.Value)) return false;
            value = m_XmlTextReader.Value;
            return true;
        }
    }
}

namespace NDepend.Helpers.ExternalTools.Impl
{
    /// <summary>An issue a tool reports on code: where (package, class, method, file, lines, columns) and what (rule, family, text, priority).</summary>
    public sealed class DataForIssue
    {
        public DataForIssue(string toolName, string filePath, string packageName, byte flags, string className, string methodName, int beginLine,
            string name, string familyName, int endLine, int beginColumn, int endColumn, string description, int priority, int nbCopies)
        {
            ToolName = toolName;
            FilePath = filePath;
            PackageName = packageName;
            Flags = flags;
            ClassName = className;
            MethodName = methodName;
            BeginLine = beginLine;
            Name = name;
            FamilyName = familyName;
            EndLine = endLine;
            BeginColumn = beginColumn;
            EndColumn = endColumn;
            Description = description;
            Priority = priority;
            NbCopies = nbCopies;
        }

        public string ToolName { get; }
        public string FilePath { get; }
        public string PackageName { get; }
        public byte Flags { get; }
        public string ClassName { get; }
        public string MethodName { get; }
        public int BeginLine { get; }
        public string Name { get; }
        public string FamilyName { get; }
        public int EndLine { get; }
        public int BeginColumn { get; }
        public int EndColumn { get; }
        public string Description { get; }
        public int Priority { get; }
        public int NbCopies { get; }
        public NDepend.Helpers.ExternalTools.ExternalToolFile toolfile;
    }

    /// <summary>An issue a tool reports on a file line (CheckStyle, CPD).</summary>
    public sealed class DataForIssueFromFile
    {
        public DataForIssueFromFile(string toolName, string filepath, int line, string name, string familyName, string description, int endLine, string priority)
        {
            ToolName = toolName;
            Filepath = filepath;
            Line = line;
            Name = name;
            FamilyName = familyName;
            Description = description;
            EndLine = endLine;
            Priority = priority;
        }

        public string ToolName { get; }
        public string Filepath { get; }
        public int Line { get; }
        public string Name { get; }
        public string FamilyName { get; }
        public string Description { get; }
        public int EndLine { get; }
        public string Priority { get; }
        /// <summary>For a duplication: the number of files holding a copy.</summary>
        public int NbCopies { get; set; }
        public NDepend.Helpers.ExternalTools.ExternalToolFile toolfile;
    }
}

namespace NDepend.Platform.ExternalTools
{
    using NDepend.Helpers.ExternalTools;

    /// <summary>Gives the parser for a report, chosen by the platform from its root element; null when no parser reads it.</summary>
    public interface IIssueFileParserFactory
    {
        IIssueFileParser GetParser(ExternalToolFile file, XmlTextReader xmlTextReader);
    }
}
