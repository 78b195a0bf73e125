// Stand-in for the engine's issue-file import (NDepend.Helpers.ExternalTools and .Impl): the base
// of the parsers that read an external tool's report (PMD, CPD, CheckStyle, FindBugs, plugin XML)
// with an XmlTextReader, and the issue records they fill.
using System.Collections.Generic;
using System.Xml;
using NDepend.Helpers.ExternalTools.Impl;
using NDepend.Path;
using NDepend.Platform.ExternalTools;

namespace NDepend.Helpers.ExternalTools
{
    /// <summary>A report file of an external tool.</summary>
    public sealed class ExternalToolFile
    {
        public ExternalToolFile(IAbsoluteFilePath path)
        {
            Path = path;
        }

        public IAbsoluteFilePath Path { get; }
    }

    /// <summary>
    /// Reads one report: the parser moves m_XmlTextReader through the file and records an issue
    /// per finding, by method (m_HashSetOfMethodCoverageData) or by file (HashSetOfMethodCoverageDataFromFile).
    /// </summary>
    public abstract class IssueFileParserBase : IIssueFileParser
    {
        /// <summary>Numbers the duplications of all CPD reports read.</summary>
        public static int nbduplicata;

        protected readonly XmlTextReader m_XmlTextReader;
        protected readonly HashSet<DataForIssue> m_HashSetOfMethodCoverageData = new HashSet<DataForIssue>();
        public ExternalToolFile toolfile;

        protected IssueFileParserBase(XmlTextReader xmlTextReader)
        {
            m_XmlTextReader = xmlTextReader;
        }

        public abstract string ToolTechnology { get; }
        public abstract void ParseProtected();

        public IEnumerable<DataForIssue> DataForIssues => m_HashSetOfMethodCoverageData;
        public Dictionary<string, List<DataForIssueFromFile>> HashSetOfMethodCoverageDataFromFile { get; } = new Dictionary<string, List<DataForIssueFromFile>>();

        protected bool ReadToDescendant(string name)
        {
            m_XmlTextReader.MoveToContent();
            return m_XmlTextReader.ReadToDescendant(name);
        }

        /// <summary>Moves to the next element, at any depth; false at the end of the file.</summary>
        protected bool ReadToNextElement()
        {
            while (m_XmlTextReader.Read())
            {
                if (m_XmlTextReader.NodeType == XmlNodeType.Element)
                    return true;
            }
            return false;
        }

        /// <summary>Moves to the element's first attribute; true when it has the given name.</summary>
        protected bool MoveToFirstAttribute(string name) => m_XmlTextReader.MoveToFirstAttribute() && m_XmlTextReader.Name == name;

        /// <summary>Moves to the next attribute; true when it has the given name.</summary>
        protected bool MoveToNextAttribute(string name) => m_XmlTextReader.MoveToNextAttribute() && m_XmlTextReader.Name == name;

        protected bool ReadAttributeValueAsInteger(ref int value) => int.TryParse(m_XmlTextReader.Value, out value);

        protected bool ReadAttributeValueAsNonEmptyString(ref string value)
        {
            if (string.IsNullOrEmpty(m_XmlTextReader.Value))
                return false;
            value = m_XmlTextReader.Value;
            return true;
        }
    }
}

namespace NDepend.Helpers.ExternalTools.Impl
{
    /// <summary>A finding of an external tool, placed on a method of the code.</summary>
    public sealed class DataForIssue
    {
        public DataForIssue(string tool, string filePath, string packageName, byte kind, string className, string methodName,
            int beginLine, string name, string family, int endLine, int beginColumn, int endColumn, string description, int priority, int nbCopies)
        {
            Tool = tool;
            FilePath = filePath;
            PackageName = packageName;
            ClassName = className;
            MethodName = methodName;
            BeginLine = beginLine;
            Name = name;
            Family = family;
            EndLine = endLine;
            Description = description;
            Priority = priority;
        }

        public ExternalToolFile toolfile;
        public string Tool { get; }
        public string FilePath { get; }
        public string PackageName { get; }
        public string ClassName { get; }
        public string MethodName { get; }
        public int BeginLine { get; }
        public string Name { get; }
        public string Family { get; }
        public int EndLine { get; }
        public string Description { get; }
        public int Priority { get; }
    }

    /// <summary>A finding of an external tool, placed on a line of a file.</summary>
    public sealed class DataForIssueFromFile
    {
        public DataForIssueFromFile(string tool, string filepath, int line, string name, string family, string description, int endLine, string priority)
        {
            Tool = tool;
            Filepath = filepath;
            Line = line;
            Name = name;
            Family = family;
            Description = description;
            EndLine = endLine;
            Priority = priority;
        }

        public ExternalToolFile toolfile;
        /// <summary>For a duplication: how many files hold the block.</summary>
        public int NbCopies;
        public string Tool { get; }
        public string Filepath { get; }
        public int Line { get; }
        public string Name { get; }
        public string Family { get; }
        public string Description { get; }
        public int EndLine { get; }
        public string Priority { get; }
    }
}
