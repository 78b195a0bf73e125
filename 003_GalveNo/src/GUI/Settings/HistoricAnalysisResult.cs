using System;
using System.Xml.Serialization;

namespace GalveNo.GUI.Settings
{
    /// <summary>
    /// Persist recurrence is stored as an integer string in an XML attribute, and the typed view
    /// falls back to OverWrite on missing, non-numeric or undefined values.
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
        public GalveNo.API.Analysis.LogRecurrence PersistRecurrenceEnum
        {
            get
            {
                int value;
                if (int.TryParse(PersistRecurrence, out value))
                {
                    if (Enum.IsDefined(typeof(GalveNo.API.Analysis.LogRecurrence), value))
                        return (GalveNo.API.Analysis.LogRecurrence)value;
                }
                // Covers null, unparsable text and integers that name no defined LogRecurrence
                // member.
                return GalveNo.API.Analysis.LogRecurrence.OverWrite;
            }
            set { PersistRecurrence = ((int)value).ToString(); }
        }
    }
}
