/*
 * Builds a 2-unit-wide, rounded, horizontally centred and top-aligned Border whose background
 * follows a theme resource.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace GalveNo.GUI;

public partial class PromptAssistantPage : UserControl
{
    private static Border CreateSplitterGrip()
    {
        var grip = new Border
        {
            Width = 2,
            CornerRadius = new CornerRadius(3),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Top,
            Margin = new Thickness(0)
        };
        // A dynamic resource binding re-reads GridSplitterBackground whenever that resource
        // changes, so the colour follows theme switches instead of keeping its first value.
        grip.Bind(Border.BackgroundProperty, new DynamicResourceExtension("GridSplitterBackground"));
        return grip;
    }
}
