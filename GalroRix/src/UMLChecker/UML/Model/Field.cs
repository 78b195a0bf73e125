/*
 * A model attribute; IdType holds its type's XMI id, or null when absent.
 */
namespace UMLChecker.UML.Model
{
    internal class Field : CodeElement
    {
        private string m_idType;

        public string IdType { get => m_idType; set => m_idType = value; }
    }
}
