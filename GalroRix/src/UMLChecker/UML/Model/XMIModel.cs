/*
 * Holds what XMIParser extracts from one file: the parsed classes in document order, lookups by id
 * and by full name, and the associations between class ids.
 */
namespace UMLChecker.UML.Model
{
    internal class XMIModel
    {
        /// <summary>
        /// Keyed by dotted full name; DesignChecker uses it to tell whether a field's type belongs
        /// to the model.
        /// </summary>
        private Dictionary<string, CodeElement> m_codeElementsByFullName = new Dictionary<string, CodeElement>();
        private Dictionary<string, CodeElement> m_codeElementsById = new Dictionary<string, CodeElement>();
        private List<Package> m_packages = new List<Package>();
        private List<UMLType> m_types = new List<UMLType>();
        private List<Association> m_associations = new List<Association>();
        /// <summary>
        /// Every parsed class by xmi:id, used to turn generalization parent ids into names.
        /// </summary>
        private Dictionary<string, UMLType> m_allTypes = new Dictionary<string, UMLType>();

        internal List<Package> Packages { get => m_packages; set => m_packages = value; }
        internal Dictionary<string, CodeElement> CodeElementsByFullname { get => m_codeElementsByFullName; set => m_codeElementsByFullName = value; }
        internal Dictionary<string, CodeElement> CodeElementsById { get => m_codeElementsById; set => m_codeElementsById = value; }
        internal List<Association> Associations { get => m_associations; set => m_associations = value; }
        internal Dictionary<string, UMLType> AllTypes { get => m_allTypes; set => m_allTypes = value; }
        internal List<UMLType> Types { get => m_types; set => m_types = value; }
    }
}
