/*
 * Window that loads its layout, then hands the main view to its search control.
 */
using Avalonia.Controls;


namespace GalveNo.GUI;

public partial class CodeSearchWindow : Window
{
    public CodeSearchWindow(MainView mainView)
    {
        InitializeComponent();
        codeSearch.Init(mainView);
    }
}
