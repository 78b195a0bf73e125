/*
 * Holds one model association as the type ids of its two ends, source first.
 */
namespace UMLChecker.UML.Model
{
    internal class Association
    {
        private string m_sourceId;
        private string m_DestId;

        public string SourceId { get => m_sourceId; set => m_sourceId = value; }
        public string DestId { get => m_DestId; set => m_DestId = value; }
    }
}
