/*
 * A model operation with the count of its XMI parameter nodes.
 */
namespace UMLChecker.UML.Model
{
    internal class Method : CodeElement
    {
        private int m_NBParams;

        public int NBParams { get => m_NBParams; set => m_NBParams = value; }
    }
}
