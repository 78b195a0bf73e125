/*
 * Maps a file name to an avares asset URI, using Assets/Dark/ when the app requests the Dark theme
 * and Assets/ otherwise, including when no application exists.
 */
using Avalonia;
using Avalonia.Styling;

namespace GalveNo.GUI.Helpers
{
    public static class ThemeExtensions
    {
        public static string Theme(this string filename)
        {
            string path = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark 
                        ? "Assets/Dark/" 
                        : "Assets/";
            return $"avares://XDepend.GUI/{path}{filename}";
        }
    }
}
