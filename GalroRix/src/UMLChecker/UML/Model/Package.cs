/*
 * A model package with its child packages and classes; IsRoot marks the element parsed without an
 * xmi:type, whose Name and Id stay empty.
 */
namespace UMLChecker.UML.Model
{
    internal class Package : CodeElement
    {
        private bool m_isRoot;
        private List<UMLType> m_Types = new List<UMLType>();
        private List<Package> m_Packages = new List<Package>();

        public bool IsRoot { get => m_isRoot; set => m_isRoot = value; }
        internal List<UMLType> Types { get => m_Types; set => m_Types = value; }
        internal List<Package> Packages { get => m_Packages; set => m_Packages = value; }
    }
}
