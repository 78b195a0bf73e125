/*
 * Avalonia user control whose constructor only calls InitializeComponent to build its declared
 * content.
 */
using Avalonia.Controls;

namespace GalveNo.GUI;

public partial class ParserSettings : UserControl
{
    public ParserSettings()
    {
        this.InitializeComponent();
    }
}
