/*
 * Reads an XMI file into Model. ParseXMIFile walks nested package elements from the document root,
 * turning each class element into a UMLType with a dotted full name and registering it in the
 * model's type list and lookups, then builds associations. Association ends are resolved through
 * m_associationEndTypes. ReadType fills it from attributes that carry an association reference,
 * and ReadAssociations adds ownedEnd nodes before reading association elements, so packages have
 * to be read first. Required attributes such as name and xmi:id are read without null checks.
 */
using System.Xml;
using UMLChecker.UML.Model;
using System.Linq;

namespace UMLChecker.Parser
{
    internal class XMIParser
    {
        /// <summary>
        /// Maps an association end's xmi:id to the xmi:id of the type that end points at.
        /// </summary>
        private Dictionary<string, string> m_associationEndTypes = new Dictionary<string, string>();
        private XMIModel m_Model = new XMIModel();
        internal XMIModel Model { get => m_Model; set => m_Model = value; }

        public void ParseXMIFile(string xmiFile)
        {
            var doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            doc.XmlResolver = null;
            doc.Load(xmiFile);

            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            // Prefixes are registered only when declared on the root element, and the XPath
            // queries below that use the xmi: prefix throw if it is not registered.
            if (doc.DocumentElement.Attributes["xmlns:xmi"] != null)
            {
                string xmins = doc.DocumentElement.Attributes["xmlns:xmi"].Value.ToString();
                nsmgr.AddNamespace("xmi", xmins);
            }

            if (doc.DocumentElement.Attributes["xmlns:uml"] != null)
            {
                string umlns = doc.DocumentElement.Attributes["xmlns:uml"].Value.ToString();
                nsmgr.AddNamespace("uml", umlns);
            }

            var root = doc.DocumentElement;

            Package rootPackage = ReadPackage(root, nsmgr, "");

            Model.Associations.AddRange(ReadAssociations(root, nsmgr));
        }

        private Package ReadPackage(XmlNode root, XmlNamespaceManager nsmgr, string fullnamespace)
        {
            var package = new Package();

            // A node without xmi:type, such as the document element, becomes the root package and
            // adds nothing to the namespace.
            if (root.Attributes["xmi:type"] == null)
                package.IsRoot = true;
            else
            {
                package.Name = root.Attributes["name"].Value;
                // Example: under "" a package Shapes gives "Shapes", and a child Geo under it
                // gives "Shapes.Geo".
                fullnamespace = fullnamespace + (fullnamespace == "" ? "" : ".") + package.Name;
                package.Id = root.Attributes["xmi:id"].Value;
            }

            // Only direct children are selected; deeper packages are reached through the recursive
            // call.
            var packages = root.SelectNodes("packagedElement[@xmi:type='uml:Package']", nsmgr);
            foreach (XmlNode l in packages)
            {
                var p = ReadPackage(l, nsmgr, fullnamespace);
                package.Packages.Add(p);
            }

            var classElements = root.SelectNodes("packagedElement[@xmi:type='uml:Class']", nsmgr);
            foreach (XmlNode l in classElements)
            {
                var type = ReadType(l, nsmgr);
                // Example: class Circle in Shapes.Geo gets "Shapes.Geo.Circle"; at the root it is
                // just "Circle".
                type.FullName = fullnamespace + (fullnamespace == "" ? "" : ".") + type.Name;

                package.Types.Add(type);
                Model.Types.Add(type);

                // A later class with the same full name or id replaces the dictionary entry, while
                // Types keeps both.
                Model.CodeElementsByFullname[type.FullName] = type;
                Model.CodeElementsById[type.Id] = type;
            }

            return package;
        }

        private UMLType ReadType(XmlNode root, XmlNamespaceManager nsmgr)
        {
            var element = new UMLType();

            element.Name = root.Attributes["name"].Value;
            element.Id = root.Attributes["xmi:id"].Value;

            Model.AllTypes[element.Id] = element;

            var generalizations = root.SelectNodes("generalization", nsmgr);
            foreach (XmlNode l in generalizations)
            {
                // Parents stores ids, not names; DesignChecker resolves them through AllTypes.
                if (l.Attributes["general"] != null)
                    element.Parents.Add(l.Attributes["general"].Value);
            }

            var operations = root.SelectNodes("ownedOperation", nsmgr);
            foreach (XmlNode l in operations)
            {
                var op = ReadMethod(l, nsmgr);
                element.Methods.Add(op);
            }

            var attributes = root.SelectNodes("ownedAttribute", nsmgr);
            foreach (XmlNode l in attributes)
            {
                // An attribute that belongs to an association is recorded as an association end,
                // not as a field.
                if (l.Attributes["association"] != null)
                {
                    string id = l.Attributes["xmi:id"].Value;
                    string idType = l.Attributes["type"].Value;
                    m_associationEndTypes[id] = idType;
                }
                else
                {
                    var field = ReadField(l, nsmgr);
                    element.Fields.Add(field);
                }
            }
            return element;
        }

        private Method ReadMethod(XmlNode root, XmlNamespaceManager nsmgr)
        {
            Method method = new Method();

            method.Name = root.Attributes["name"].Value;
            method.Id = root.Attributes["xmi:id"].Value;

            var ownedParams = root.SelectNodes("ownedParameter", nsmgr);
            // Every ownedParameter child is counted, whatever its direction.
            if (ownedParams != null)
                method.NBParams = ownedParams.Count;

            return method;
        }

        private Field ReadField(XmlNode root, XmlNamespaceManager nsmgr)
        {
            Field property = new Field();

            property.Name = root.Attributes["name"].Value;
            property.Id = root.Attributes["xmi:id"].Value;
            property.IdType = root.Attributes["type"]?.Value;

            return property;
        }

        private List<Association> ReadAssociations(XmlNode root, XmlNamespaceManager nsmgr)
        {
            var associations = new List<Association>();
            // The // path searches the whole document, not just the root's children.
            var unnamedAssociationsEnds = root.SelectNodes("//ownedEnd", nsmgr);

            foreach (XmlNode l in unnamedAssociationsEnds)
            {
                string id = l.Attributes["xmi:id"].Value;
                string idType = l.Attributes["type"].Value;
                m_associationEndTypes[id] = idType;
            }

            var associationsNodes = root.SelectNodes("//packagedElement[@xmi:type='uml:Association']", nsmgr);

            foreach (XmlNode l in associationsNodes)
            {
                var association = new Association();
                var memberEnd = l.Attributes["memberEnd"].Value;
                // memberEnd lists end ids separated by single spaces; an association is kept only
                // when there are exactly two ids and both are known ends, the first becoming the
                // source and the second the destination.
                var ids = memberEnd.Split(' ');
                if (ids.Count() == 2 && m_associationEndTypes.ContainsKey(ids[0]) && m_associationEndTypes.ContainsKey(ids[1]))
                {
                    association.SourceId = m_associationEndTypes[ids[0]];
                    association.DestId = m_associationEndTypes[ids[1]];
                    associations.Add(association);
                }
            }

            return associations;
        }
    }
}
