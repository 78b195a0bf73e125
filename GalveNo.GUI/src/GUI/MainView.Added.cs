using Avalonia.Controls;

namespace GalveNo.GUI
{
    public partial class MainView
    {
        /// <summary>
        /// Called when a page is shown. The page header of MainView (CurrentComponent) holds no
        /// buttons of its own, so there is nothing to switch.
        /// </summary>
        private void ToggleHeaderButtons(Control userControl)
        {
        }
    }
}
