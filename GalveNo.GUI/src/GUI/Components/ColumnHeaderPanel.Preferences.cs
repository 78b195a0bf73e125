using Avalonia;
using Avalonia.Styling;

namespace GalveNo.GUI.Components
{
    /// <summary>
    /// The user's display preferences as the matrix headers read them.
    /// </summary>
    public class PreferenceManager
    {
        public static PreferenceManager Instance { get; } = new PreferenceManager();

        /// <summary>
        /// "Dark" or "Light", the theme the application shows now.
        /// </summary>
        public string CurrentTheme
        {
            get { return Application.Current?.ActualThemeVariant == ThemeVariant.Dark ? "Dark" : "Light"; }
        }
    }
}
