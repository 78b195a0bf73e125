/*
 * Turns a FindBugs BugCollection report into issue records. Unlike the other parsers,
 * ParseProtected does not stream: it copies the whole element under the reader into an XmlDocument
 * and queries it with XPath. SrcDir texts are gathered first so that relative source paths of
 * BugInstance entries can be rooted against them. Each BugInstance then becomes one record, built
 * through PmdIssueFactory.BuildIssueData, tagged with the constructor's toolfile and added to
 * m_HashSetOfMethodCoverageData. An exception while reading one BugInstance drops only that bug.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using NDepend.Helpers.ExternalTools;
using NDepend.Helpers.ExternalTools.Impl;
using NDepend.Path;


namespace GalroRix.Platform.Java.ExternalTools.Pmd;

public class FindBugsIssueFileParser : IssueFileParserBase
{
    #region ToolTechnology

    public override string ToolTechnology => "FindBugs";
    #endregion

    /// <summary>
    /// Holds source directories from the report's SrcDir elements. It is cleared at the start of
    /// each parse, so a parse only resolves paths against its own report.
    /// </summary>
    List<string> dirs = new List<string>();
    #region Constructor, Parse and dedicated Parse functions

    internal FindBugsIssueFileParser(XmlTextReader xmlTextReader, 
        ExternalToolFile file)
        : base(xmlTextReader)
    {
        toolfile = file;
    }

    public override void ParseProtected()
    {
        var doc = new System.Xml.XmlDocument();
        // ReadOuterXml returns the element the reader is on together with everything inside it.
        // The reader must therefore be on the root BugCollection element, where the factory leaves
        // it, and afterwards it has moved past that element.
        doc.LoadXml(m_XmlTextReader.ReadOuterXml());
        
        System.Xml.XmlNode root = doc.DocumentElement;
        dirs.Clear();
        if (root != null)
        {
            // //SrcDir searches the whole document, whatever the nesting of the SrcDir elements.
            var sourcedirs = root.SelectNodes("//SrcDir");
            foreach (System.Xml.XmlNode connectionNode in sourcedirs)
            {
                string srcDir = connectionNode.InnerText;
                dirs.Add(srcDir);
            }
            var bugList = root.SelectNodes("//BugInstance");
            if (bugList.Count > 0)
            {
                foreach (System.Xml.XmlNode bugInstanceNode in bugList)
                {
                    try
                    {
                        string name = string.Empty,
                            family = string.Empty,
                            category = string.Empty,
                            PackageName = string.Empty,
                            ClassName = string.Empty;

                        int BeginColumn = 0,
                            EndLine = 0,
                            BeginLine = 0,
                            EndColumn = 0;

                        int priority = 0;
                        String methodName = string.Empty, sourcePath = string.Empty, description = string.Empty;
                        // Missing attributes keep their defaults. A priority that is not an
                        // integer leaves 0, because TryParse sets its out value to 0 on failure.
                        if (bugInstanceNode.Attributes["type"] != null) name = bugInstanceNode.Attributes["type"].Value.ToString();
                        if (bugInstanceNode.Attributes["category"] != null) category = bugInstanceNode.Attributes["category"].Value.ToString();
                        if (bugInstanceNode.Attributes["priority"] != null)
                            int.TryParse(bugInstanceNode.Attributes["priority"].Value, out priority);
                        
                        System.Xml.XmlNode shortMessage = bugInstanceNode.SelectSingleNode("shortmessage");
                        if (shortMessage != null)
                        {
                            description = shortMessage.InnerText ;
                        }
                        System.Xml.XmlNode classNode = bugInstanceNode.SelectSingleNode("Class");
                        if (classNode != null)
                        {
                            if (classNode.Attributes["classname"] != null)
                            {
                                // classname is split at its last dot: org.example.Foo gives
                                // package org.example and class Foo. Without a dot, or with a dot
                                // only at the start, both stay empty.
                                int packageEnd = classNode.Attributes["classname"].Value.ToString().LastIndexOf(".");
                                if (packageEnd > 0)
                                {
                                    PackageName = classNode.Attributes["classname"].Value.ToString().Substring(0, packageEnd);
                                    ClassName = classNode.Attributes["classname"].Value.ToString().Substring(packageEnd + 1);
                                }
                            }

                            // sourcepath is taken in turn from the Class SourceLine, the Method
                            // SourceLine and the BugInstance's own SourceLine. Each value present
                            // overwrites the one before, so the last of these to carry it wins.
                            System.Xml.XmlNode classSourceNode = classNode.SelectSingleNode("SourceLine");
                            if (classSourceNode != null)
                            {
                                if (classSourceNode.Attributes["sourcepath"] != null)
                                    sourcePath = classSourceNode.Attributes["sourcepath"].Value.ToString();
                            }
                        }

                        System.Xml.XmlNode methodNode = bugInstanceNode.SelectSingleNode("Method");
                        if (methodNode != null)
                        {
                            if (methodNode.Attributes["name"] != null)
                                methodName = methodNode.Attributes["name"].Value.ToString();
                            System.Xml.XmlNode methodSourceNode = methodNode.SelectSingleNode("SourceLine");
                            if (methodSourceNode != null)
                            {
                                if (methodSourceNode.Attributes["sourcepath"] != null)
                                    sourcePath = methodSourceNode.Attributes["sourcepath"].Value.ToString();
                            }
                        }
                        // Only this direct SourceLine child supplies the start and end lines.
                        // Columns are not read from the report and stay 0.
                        System.Xml.XmlNode sourceLineNode = bugInstanceNode.SelectSingleNode("SourceLine");
                        if (sourceLineNode != null)
                        {
                            if (sourceLineNode.Attributes["start"] != null)
                                    int.TryParse(sourceLineNode.Attributes["start"].Value.ToString(), out BeginLine);
                            if ( sourceLineNode.Attributes["end"] != null)
                                int.TryParse(sourceLineNode.Attributes["end"].Value.ToString(), out EndLine);

                            if (sourceLineNode.Attributes["sourcepath"] != null)
                                sourcePath = sourceLineNode.Attributes["sourcepath"].Value.ToString();
                        }

                        // A relative path is combined with each SrcDir using backslashes. Example:
                        // dir C:\proj\src and sourcepath org/example/Foo.java give
                        // C:\proj\src\org\example\Foo.java, which is rooted and replaces
                        // sourcePath. A combination that is still not rooted leaves sourcePath as
                        // it was.
                        if (!System.IO.Path.IsPathRooted(sourcePath))
                        {
                            foreach (var dir in dirs)
                            {
                                string sourceLine = dir + "\\" + sourcePath.Replace("/", "\\");
                                if (System.IO.Path.IsPathRooted(sourceLine))
                                    sourcePath = sourceLine;
                            }
                        }

                        var issueData = PmdIssueFactory.BuildIssueData("FindBugs", PackageName, ClassName, methodName, sourcePath, BeginLine, EndLine, BeginColumn, EndColumn, name, category, description, priority);
                        issueData.toolfile = toolfile;
                        m_HashSetOfMethodCoverageData.Add(issueData);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
    }

    private bool TryParseFilePath(out string filepath)
    {
        filepath = string.Empty;
        if (!MoveToFirstAttribute("name")
            || !ReadAttributeValueAsNonEmptyString(ref filepath))
            return false;
        return true;
    }

    private bool TryParseBug()
    {
        var type = string.Empty;
        var caterogy = string.Empty;
        type = m_XmlTextReader.GetAttribute("type");
        caterogy = m_XmlTextReader.GetAttribute("type");
        int.TryParse(m_XmlTextReader.GetAttribute("priority"), out var priority);
        if (!m_XmlTextReader.ReadToDescendant("Class")
            || !TryParseClass())
        {
            return false;
        }
        return true;
    }

    private bool TryParseClass()
    {
        var classname = m_XmlTextReader.GetAttribute("classname");
        while(ReadToNextElement())
        {

            if (m_XmlTextReader.LocalName == "Method")
                TryParseMethod();
            else if (m_XmlTextReader.LocalName == "SourceLine")
            {
                var sourcepath = m_XmlTextReader.GetAttribute("classname");
                if (m_XmlTextReader.GetAttribute("start") != null)
                {
                    int start = int.Parse(m_XmlTextReader.GetAttribute("start"));
                }
            }
        }
        return true;
    }

    private void TryParseMethod()
    {
        return;
    } 
    
    private bool TryParseViolations(string filapath)
    {
        var nbViolations = 0;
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
        var description = string.Empty;

        var beginLine = 0;
        var endLine = 0;
        var beginColumn = 0;
        var endColumn = 0;
        var rule =string.Empty;
        var ruleset =string.Empty;
        var packageName =string.Empty;
        var methodNamee =string.Empty;
        var classname =string.Empty;
        int priority = 0;
        // overwrite this properties
        if (m_XmlTextReader.GetAttribute("beginline") != null)
            beginLine = int.Parse(m_XmlTextReader.GetAttribute("beginline"));
        if (m_XmlTextReader.GetAttribute("endline") != null)
            endLine = int.Parse(m_XmlTextReader.GetAttribute("endline"));
        if (m_XmlTextReader.GetAttribute("begincolumn") != null)
            beginColumn = int.Parse(m_XmlTextReader.GetAttribute("begincolumn"));
        if (m_XmlTextReader.GetAttribute("endcolumn") != null)
            endColumn = int.Parse(m_XmlTextReader.GetAttribute("endcolumn"));
        if (m_XmlTextReader.GetAttribute("rule") != null)
            rule = m_XmlTextReader.GetAttribute("rule");
        if (m_XmlTextReader.GetAttribute("ruleset") != null)
            ruleset = m_XmlTextReader.GetAttribute("ruleset");
        if (m_XmlTextReader.GetAttribute("package") != null)
            packageName = m_XmlTextReader.GetAttribute("package");
        if (m_XmlTextReader.GetAttribute("class") != null)
            classname = m_XmlTextReader.GetAttribute("class");
        if (m_XmlTextReader.GetAttribute("method") != null)
            methodNamee = m_XmlTextReader.GetAttribute("method");

        if (m_XmlTextReader.GetAttribute("priority") != null)
            priority = int.Parse(m_XmlTextReader.GetAttribute("priority"));

        var issueData  = PmdIssueFactory.BuildIssueData("FindBugs", packageName, classname, methodNamee, filepath, beginLine, endLine, beginColumn, endColumn, rule, ruleset, description, priority);
        issueData.toolfile = toolfile;
        m_HashSetOfMethodCoverageData.Add(issueData);
        return true;
    }

    #endregion
}
