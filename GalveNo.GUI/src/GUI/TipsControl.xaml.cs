/*
 * Avalonia user control whose constructor only loads its XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GalveNo.GUI;

public partial class TipsControl : UserControl
{
    public TipsControl()
    {
        InitializeComponent();
    }

    
}
