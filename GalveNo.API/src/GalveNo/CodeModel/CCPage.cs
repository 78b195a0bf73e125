/*
 * Holds a page name and the widget configurations placed on it.
 */
using System.Collections.Generic;

namespace GalveNo.CodeModel
{
	public class CCPage
	{
		private string m_Name;
		
		public string Name {
			get { return m_Name; }
			set { m_Name = value; }
		}

		/// <summary>
		/// Starts empty; the setter replaces the whole list.
		/// </summary>
		private List<WidgetConfig> m_widgets = new List<WidgetConfig>();

		public List<WidgetConfig> Widgets {
			get { return m_widgets; }
			set { m_widgets = value; }
		}
	}
}
