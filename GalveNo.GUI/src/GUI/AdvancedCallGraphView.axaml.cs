/*
 * Avalonia user control whose constructor only loads the layout defined in its markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GalveNo.GUI
{
    public partial class AdvancedCallGraphView : UserControl
    {
        public AdvancedCallGraphView()
        {
            InitializeComponent();
        }
    }
}
