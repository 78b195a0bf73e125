/*
 * Builds the visual tree for one call-graph row in code: a padded Border around a grid whose
 * narrow 16-pixel left column stacks arrow indicators and an info badge, and whose right column
 * holds an icon, a name and a caller/callee count pair. Content comes from the row's data context
 * through bindings to Background, Icon, Name, IsExternal, CallersCount and CalleesCount. Colours
 * not bound to data come from theme resources looked up by key. The indicators and badge start
 * hidden and are told apart only by their string Tag values. All count texts share one tag.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using ShapePath = Avalonia.Controls.Shapes.Path;

namespace GalveNo.GUI.Components;

public partial class CallGraph : UserControl
{
    /// <summary>
    /// Colours are packed as 0xAARRGGBB, so the leading FF makes each brush fully opaque.
    /// </summary>
    private static readonly IBrush OutgoingBrush = new ImmutableSolidColorBrush(0xFF0000FFu);
    private static readonly IBrush IncomingBrush = new ImmutableSolidColorBrush(0xFF008000u);
    private static readonly IBrush InfoBackgroundBrush = new ImmutableSolidColorBrush(0xFF5C8DF6u);
    private static readonly IBrush InfoForegroundBrush = new ImmutableSolidColorBrush(0xFFFFFFFFu);

    internal static Control BuildNodeRow()
    {
        var root = new Border
        {
            Padding = new Thickness(4, 4, 4, 4)
        };
        root.Bind(Border.BackgroundProperty, new Binding("Background"));
        root.CornerRadius = new CornerRadius(0, 0, 0, 0);
        // A Binding with no path binds Tag to the data context object itself, so the row's item
        // can be reached from the root control.
        root.Bind(TagProperty, new Binding());

        var layout = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("16,*")
        };
        root.Child = layout;

        var indicators = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            Spacing = 2
        };
        Grid.SetColumn(indicators, 0);
        layout.Children.Add(indicators);

        // Outgoing arrows draw a line from x 0 to 12 and a head pointing right to x 14. Incoming
        // arrows mirror this, with the line from x 8 to 20 and the head pointing left to x 0. The
        // Indirect variants differ only by a dashed line.
        indicators.Children.Add(CreateIndicator("DepOut", OutgoingBrush, "M 0,4 L 12,4", "M 6 0 L 14 4 L 6 8 Z", false));
        indicators.Children.Add(CreateIndicator("DepOutIndirect", OutgoingBrush, "M 0,4 L 12,4", "M 6 0 L 14 4 L 6 8 Z", true));
        indicators.Children.Add(CreateIndicator("DepIn", IncomingBrush, "M 8,4 L 20,4", "M 8,0 L 0,4 L 8,8 Z", false));
        indicators.Children.Add(CreateIndicator("DepInIndirect", IncomingBrush, "M 8,4 L 20,4", "M 8,0 L 0,4 L 8,8 Z", true));
        indicators.Children.Add(CreateInfoIcon());

        // The name column takes whatever width remains, and the counts get a fixed 80 pixels on
        // the right.
        var content = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,80")
        };
        Grid.SetColumn(content, 1);
        layout.Children.Add(content);

        var header = new StackPanel
        {
            Orientation = Orientation.Horizontal
        };
        content.Children.Add(header);

        var icon = new Image
        {
            Width = 16,
            Height = 16
        };
        icon.Bind(Image.SourceProperty, new Binding("Icon"));
        icon.Margin = new Thickness(5, 1, 3, 1);
        header.Children.Add(icon);

        var name = new TextBlock();
        name.Bind(TextBlock.TextProperty, new Binding("Name"));
        name.VerticalAlignment = VerticalAlignment.Center;
        name.FontSize = 12;
        // A resource observable, unlike a one-time lookup, re-applies the brush if the resource
        // under that key changes, such as on a theme switch.
        name.Bind(TextBlock.ForegroundProperty, name.GetResourceObservable("TextPrimary"));
        header.Children.Add(name);

        var counts = new Grid();
        Grid.SetColumn(counts, 1);
        // The leading "!" negates the bound value, so the counts are shown only when IsExternal is
        // false.
        counts.Bind(IsVisibleProperty, new Binding("!IsExternal"));
        counts.VerticalAlignment = VerticalAlignment.Center;
        counts.Margin = new Thickness(8, 0, 4, 0);
        // Callers sit right-aligned in the first 30-pixel column and callees left-aligned in the
        // last, so both numbers hug the 10-pixel separator column between them.
        counts.ColumnDefinitions = new ColumnDefinitions("30,10,30");
        content.Children.Add(counts);

        var callers = CreateCountText(0, "CallersCount", "LinkForeground", HorizontalAlignment.Right);
        counts.Children.Add(callers);

        var separator = new Border
        {
            Width = 1
        };
        Grid.SetColumn(separator, 1);
        separator.Bind(Border.BackgroundProperty, separator.GetResourceObservable("TextMuted"));
        separator.Margin = new Thickness(4, 2, 4, 2);
        counts.Children.Add(separator);

        var callees = CreateCountText(2, "CalleesCount", "GreenColor", HorizontalAlignment.Left);
        counts.Children.Add(callees);

        return root;
    }

    private static Grid CreateIndicator(string tag, IBrush brush, string lineData, string headData, bool dashed)
    {
        // The 20 by 8 size matches the path extents above. Hit testing is off so pointer input
        // passes through the arrow to what lies beneath.
        var indicator = new Grid
        {
            Tag = tag,
            Width = 20,
            Height = 8,
            IsVisible = false,
            IsHitTestVisible = false
        };

        var line = new ShapePath
        {
            Stroke = brush,
            StrokeThickness = 2
        };
        if (dashed)
        {
            // Dash lengths are in multiples of the stroke thickness, so with thickness 2 this
            // gives 4-pixel dashes and 4-pixel gaps.
            line.StrokeDashArray = new AvaloniaList<double> { 2, 2 };
        }
        line.Data = Geometry.Parse(lineData);
        indicator.Children.Add(line);

        var head = new ShapePath
        {
            Data = Geometry.Parse(headData),
            Fill = brush,
            Width = 8,
            Height = 8
        };
        indicator.Children.Add(head);

        return indicator;
    }

    private static Grid CreateInfoIcon()
    {
        // Hidden by default like the indicators, and identified only by its "InfoIcon" tag.
        var infoIcon = new Grid
        {
            Tag = "InfoIcon",
            IsVisible = false
        };

        var badge = new Border
        {
            Width = 14,
            Height = 14,
            CornerRadius = new CornerRadius(3, 3, 3, 3),
            Background = InfoBackgroundBrush,
            Cursor = new Cursor(StandardCursorType.Hand),
            HorizontalAlignment = HorizontalAlignment.Center
        };
        infoIcon.Children.Add(badge);

        // The Viewbox scales the "i" glyph uniformly to fit the 14 by 14 badge instead of relying
        // on a fixed font size.
        var viewbox = new Viewbox
        {
            Stretch = Stretch.Uniform
        };
        badge.Child = viewbox;

        viewbox.Child = new TextBlock
        {
            Text = "i",
            Foreground = InfoForegroundBrush,
            FontWeight = FontWeight.SemiBold,
            TextAlignment = TextAlignment.Center
        };

        return infoIcon;
    }

    /// <summary>
    /// The column argument places the text in the counts grid: 0 for callers, 2 for callees, with
    /// column 1 holding the separator.
    /// </summary>
    private static TextBlock CreateCountText(int column, string path, string foregroundKey, HorizontalAlignment alignment)
    {
        var text = new TextBlock();
        Grid.SetColumn(text, column);
        // Callers and callees get the same tag, so it marks both count texts as one kind of
        // element rather than telling them apart.
        text.Tag = "usednodes";
        text.Cursor = new Cursor(StandardCursorType.Hand);
        text.Bind(TextBlock.TextProperty, new Binding(path));
        text.Bind(TextBlock.ForegroundProperty, text.GetResourceObservable(foregroundKey));
        text.FontSize = 11;
        text.FontWeight = FontWeight.SemiBold;
        text.HorizontalAlignment = alignment;
        return text;
    }
}
