using System;
using System.IO;
using System.Xml;
using GalroRix.Platform.Java.ExternalTools.Pmd;
using NDepend.Helpers.ExternalTools;
using NDepend.Platform.ExternalTools;

namespace GalroRix.Platform.Java.ExternalTools;

class JavaIssueFileParserFactory : IIssueFileParserFactory
{
    internal JavaIssueFileParserFactory() {}
        
    public IIssueFileParser? GetParser(ExternalToolFile file, XmlTextReader xmlTextReader)
    {
        string fo = file.Path.ToString();
        xmlTextReader.ProhibitDtd = false;

        try
        {
            var unresolver = new DummyResolver();
            xmlTextReader.XmlResolver = unresolver;

            // MoveToContent skips the declaration, comments and whitespace, so Name is the root
            // element's name.
            xmlTextReader.MoveToContent();
            if (xmlTextReader.NodeType == XmlNodeType.Element)
            {
                switch (xmlTextReader.Name)
                {
                    case "pmd":
                        return new PmdIssueFileParser(xmlTextReader, file);
                    case "BugCollection":
                        return new FindBugsIssueFileParser(xmlTextReader, file);
                    case "checkstyle":
                        return new CheckStyleIssueFileParser(xmlTextReader, file);
                    case "pmd-cpd":
                        return new CpdIssueFileParser(xmlTextReader, file);
                    case "jarchitect-plugin":
                        return new JArchitectIssueFileParser(xmlTextReader, file);
                }
            }
        }
        catch (Exception)
        {
            if (XMLEncodingCheck.CheckIfCPD(fo))
            {
                // The retry builds a fresh reader over the rebuilt text instead of reusing the
                // reader that failed.
                var reader = new XmlTextReader(new StringReader(XMLEncodingCheck.GetTextFromCpd(fo)));
                reader.XmlResolver = new DummyResolver();
                return new CpdIssueFileParser(reader, file);
            }
        }
        return null;
    }
}
