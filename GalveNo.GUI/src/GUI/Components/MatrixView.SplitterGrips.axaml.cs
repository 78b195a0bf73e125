/*
 * Builds the thin rounded bars drawn as grips on the matrix view's splitters: a short horizontal
 * bar centred in its slot and a narrow vertical bar that stretches to the full height. Both take
 * their background from the "GridSplitterBackground" resource, bound dynamically so that a theme
 * change repaints them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using GalveNo.API.CodeModel;

namespace GalveNo.GUI.Components;

public partial class MatrixView : UserControl
{
    /// <summary>
    /// Grip for a horizontal splitter: a fixed 80×2 bar, centred both ways, with a 2 px margin.
    /// </summary>
    private static Border CreateHorizontalSplitterGrip()
    {
        var grip = new Border
        {
            Width = 80,
            Height = 2,
            CornerRadius = new CornerRadius(3),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(2)
        };
        grip.Bind(Border.BackgroundProperty, new DynamicResourceExtension("GridSplitterBackground"));
        return grip;
    }

    /// <summary>
    /// Grip for a vertical splitter: 2 px wide with no height set, so the Stretch alignment makes
    /// it fill the splitter's height.
    /// </summary>
    private static Border CreateVerticalSplitterGrip()
    {
        var grip = new Border
        {
            Width = 2,
            CornerRadius = new CornerRadius(3),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Stretch,
            Margin = new Thickness(0)
        };
        grip.Bind(Border.BackgroundProperty, new DynamicResourceExtension("GridSplitterBackground"));
        return grip;
    }
}
