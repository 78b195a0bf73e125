/*
 * Walks an XML result file with a forward-only reader and hands each non-empty type element to
 * ReadType, which reads that element's package and name attributes and then keeps reading forward
 * from there. The file is opened as UTF-8 with external resolution turned off. Any exception ends
 * the walk without being rethrown, and the finally block closes both the stream and the XML
 * reader.
 */
using System;
using System.Text;
using System.Xml;
using NodeLib.NodeLibSupport;
using System.IO;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.DuringAnalysis;
using NDepend.Path;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeElementsImpl;
using GalroRix.CodeStructureContainer.JavaProvider;


namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class SourceResultReader
    {

        public void Parse(string file, NodeAssemblyAnalyzed project)
        {
            StreamReader input = null;
            XmlTextReader reader = null;

            try
            {
                input = new StreamReader(file, System.Text.Encoding.UTF8);
                reader = new XmlTextReader(input);
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == "type")
                                ReadElement(reader, project);

                            break;
                    }
                }
            }
            catch (Exception ex)
            { }
            finally
            {
                if (input != null)
                {
                    input.Close();
                    input.Dispose();
                }
                if (reader != null)
                    reader.Close();

            }

        }


        private void ReadElement( XmlTextReader reader, NodeAssemblyAnalyzed project)
        {
            // A self-closing type element has no children to read, so it is passed over before
            // ReadType runs.
            if (reader.IsEmptyElement)
                return; //meaning the file is an template;

            if (reader.Name == "type")
            {
                ReadType(reader, null, project);
            }
        }

        private void ReadType( XmlTextReader reader, NodeTypeAnalyzed parent, NodeAssemblyAnalyzed project)
        {
            bool isEnd = false;


            string packagename = reader.GetAttribute("package");
            string name = reader.GetAttribute("name");
            

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        if (isEnd)
                            return;
                        break;
                }
            }
        }

    }
}
