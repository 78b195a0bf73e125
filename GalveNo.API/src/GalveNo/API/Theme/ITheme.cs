/*
 * Eight read-only Avalonia brushes make up a theme: base background and foreground, panel fill and
 * border, button colors and two accents.
 */
using Avalonia.Media;

namespace GalveNo.API.Theme
{
	public interface ITheme
	{
		public IBrush Background { get; }
		public IBrush Foreground { get; }

		public IBrush PanelBackground { get; }
		public IBrush PanelBorder { get; }

		public IBrush ButtonBackground { get; }
		public IBrush ButtonForeground { get; }

		public IBrush AccentPrimary { get; }
		public IBrush AccentSecondary { get; }
	}
}
