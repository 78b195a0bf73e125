using System.IO;
using System.Xml.Serialization;

namespace BrinoVel.Settings
{
	/// <summary>
	/// Settings of the AI assistant, kept in ai.xml beside the GUI settings (gui.xml). The address
	/// of the AI service that GptManager posts to: by default the local stand-in
	/// (stubs/AIService), which listens on 127.0.0.1.
	/// </summary>
	[XmlRoot("AISettings")]
	public class AISetting
	{
		[XmlElement("ServiceAddress")]
		public string ServiceAddress { get; set; } = "http://127.0.0.1:5290";

		public static string FilePath => Path.Combine(GalveNo.GUI.AppPaths.UserAppDataDirectory, "ai.xml");

		/// <summary>
		/// A missing file yields the defaults.
		/// </summary>
		public static AISetting Load(string filePath)
		{
			if (!File.Exists(filePath))
				return new AISetting();

			var serializer = new XmlSerializer(typeof(AISetting));
			using (var reader = new StreamReader(filePath))
			{
				return (AISetting)serializer.Deserialize(reader);
			}
		}
	}
}
