using Avalonia.Controls;
using Avalonia.Input;
using GalveNo.API.Localization;

namespace GalveNo.GUI;

public partial class MainView : UserControl, ITranslate
{
    /// <summary>
    /// Pointer entry collapses the feature panel to a narrow strip unless the user has pinned it.
    /// </summary>
    private void CollapsedMenuBar_mouseEnter(object? sender, PointerEventArgs? e)
	{
	
			if (!_isPinned)
			{
				// 40 pixels leaves room for the collapsed menu bar only.
				FeaturesTreeGrid.ColumnDefinitions[0].Width = new GridLength(40);
				TreeGrid.IsVisible = false;
				CollapsedMenuBar.IsVisible = true;
			}

		
	}
}
