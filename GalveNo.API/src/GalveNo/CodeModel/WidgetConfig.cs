/*
 * Holds the settings of one widget: its kind, title, header colour, position, size and an extra
 * configuration string. Every value is a plain field behind a getter and setter, with no checks.
 */
namespace GalveNo.CodeModel
{
	public class WidgetConfig
	{
		private WidgetKind m_Kind;
		private string m_Title;

		/// <summary>
		/// The header colour is a hex RGB string, and the constructor sets the same default again.
		/// </summary>
		private string m_HeaderColor = "#72A0C1";
		/// <summary>
		/// Position and size are doubles with no range checks, and they default to zero.
		/// </summary>
		private double m_xPosition;
		private double m_yPosition;

		private double m_width;

		private double m_height;
		
		private string m_specificConfig;

		public WidgetConfig(WidgetKind kind)
		{
			m_Kind = kind;
			m_HeaderColor = "#72A0C1";
		}

		public string Title {
			get { return m_Title; }
			set { m_Title = value; }
		}

		public string HeaderColor {
			get { return m_HeaderColor; }
			set { m_HeaderColor = value; }
		}

		public double XPosition {
			get { return m_xPosition; }
			set { m_xPosition = value; }
		}

		public double YPosition {
			get { return m_yPosition; }
			set { m_yPosition = value; }
		}

		public double Width {
			get { return m_width; }
			set { m_width = value; }
		}

		public double Height {
			get { return m_height; }
			set { m_height = value; }
		}

		public string SpecificConfig {
			get { return m_specificConfig; }
			set { m_specificConfig = value; }
		}

		public WidgetKind Kind {
			get { return m_Kind; }
			set { m_Kind = value; }
		}
	}
}
