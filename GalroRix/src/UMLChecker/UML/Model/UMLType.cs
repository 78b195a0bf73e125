/*
 * A model class with its methods, fields and general types.
 */
namespace UMLChecker.UML.Model
{
    internal class UMLType : CodeElement
    {
        private List<Method> m_Methods = new List<Method>();
        private List<Field> m_Fields = new List<Field>();
        /// <summary>
        /// XMI ids of general types, not names; resolve them through XMIModel.AllTypes.
        /// </summary>
        private List<string> m_parents = new List<string>();
        private string m_fullName;

        /// <summary>
        /// Dotted path of the enclosing packages followed by Name.
        /// </summary>
        public string FullName { get => m_fullName; set => m_fullName = value; }
        internal List<Method> Methods { get => m_Methods; set => m_Methods = value; }
        internal List<Field> Fields { get => m_Fields; set => m_Fields = value; }
        internal List<string> Parents { get => m_parents; set => m_parents = value; }
    }
}
