using System;
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings
{
    /// <summary>
    /// Persist recurrence is stored as an integer string in an XML attribute, and the typed view
    /// falls back to Default on missing, non-numeric or undefined values.
    /// </summary>
    public class HistoricAnalysisResult
    {
        [XmlAttribute]
        public string? PersistRecurrence { get; set; }

        [XmlAttribute]
        public string UseCustomDir { get; set; }

        [XmlAttribute]
        public string CustomDir { get; set; }

        [XmlIgnore]
        public NDepend.Project.LogRecurrence PersistRecurrenceEnum
        {
            get
            {
                int value;
                if (int.TryParse(PersistRecurrence, out value))
                {
                    if (Enum.IsDefined(typeof(NDepend.Project.LogRecurrence), value))
                        return (NDepend.Project.LogRecurrence)value;
                }
                // Covers null, unparsable text and integers that name no defined LogRecurrence
                // member.
                return NDepend.Project.LogRecurrence.Default;
            }
            set { PersistRecurrence = ((int)value).ToString(); }
        }
    }
}
