/*
 * Holds the GUI theme and two numeric limits and stores them as a GuiSettings XML document through
 * XmlSerializer. Load returns a default instance when the file is absent.
 */
using System.IO;
using System.Xml.Serialization;

namespace GalveNo.GUI
{
    [XmlRoot("GuiSettings")]
    public class GuiSettingsData
    {
        [XmlElement("Theme")]
        public string Theme { get; set; } = "Dark";

        [XmlElement("NodeLimit")]
        public int NodeLimit { get; set; } = 500;

        [XmlElement("CompactLimit")]
        public int CompactLimit { get; set; } = 100;

        /// <summary>
        /// StreamWriter creates the file or overwrites an existing one, so each save replaces the
        /// whole document.
        /// </summary>
        public void Save(string filePath)
        {
            var serializer = new XmlSerializer(typeof(GuiSettingsData));
            using (var writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, this);
            }
        }

        public static GuiSettingsData Load(string filePath)
        {
            // A missing file yields the initializer defaults: theme Dark, NodeLimit 500 and
            // CompactLimit 100.
            if (!File.Exists(filePath))
                return new GuiSettingsData();

            var serializer = new XmlSerializer(typeof(GuiSettingsData));
            using (var reader = new StreamReader(filePath))
            {
                return (GuiSettingsData)serializer.Deserialize(reader);
            }
        }
    }
}
