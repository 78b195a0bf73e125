using Avalonia.Controls;
using Avalonia.Input;
using GalveNo.API.Localization;

namespace GalveNo.GUI;

public partial class MainView : UserControl, ITranslate
{
    /// <summary>
    /// Pointer entry shows the feature panel at its saved width while it is unpinned.
    /// </summary>
    private void CollapsedMenuBar_mouseEnter(object? sender, PointerEventArgs? e)
	{
	
			if (!_isPinned)
			{
				FeaturesTreeGrid.ColumnDefinitions[0].Width = _lastTreeWidth;
				TreeGrid.IsVisible = true;
				CollapsedMenuBar.IsVisible = false;
			}

		
	}
}
