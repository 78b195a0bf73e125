/*
 * Base for model elements: a name and an XMI id, both empty strings until set.
 */
namespace UMLChecker.UML.Model
{
    internal class CodeElement
    {
        private string m_Name = "";
        private string m_Id = "";

        public string Name { get => m_Name; set => m_Name = value; }
        public string Id { get => m_Id; set => m_Id = value; }
    }
}
