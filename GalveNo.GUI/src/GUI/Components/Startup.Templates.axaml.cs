/*
 * Builds two item templates in code for the Startup control and reacts to the end of an analysis.
 * ItemTemplate shows an icon and a name for any item that has Icon and Name properties.
 * GateSummaryTemplate shows failed, warning and passed counts, each next to a fixed theme icon.
 * AnalysisCompleted re-enables OpenProject and hides SettingsLabel.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Threading;

namespace GalveNo.GUI.Components;

public partial class Startup : UserControl
{
    /// <summary>
    /// One static converter instance is shared by every panel that ItemTemplate builds.
    /// </summary>
    private static readonly IValueConverter StringToBitmap = new StringToBitmapConverter();

    /// <summary>
    /// The factory ignores its data and scope arguments and builds a new panel per item. The string
    /// bindings resolve against that panel's DataContext, so renaming Icon or Name on the item type
    /// breaks them without a compile error.
    /// </summary>
    public static readonly FuncDataTemplate<object> ItemTemplate = new((_, _) => new StackPanel
    {
        Orientation = Orientation.Horizontal,
        Spacing     = 5,
        Children =
        {
            new Image
            {
                // The icon is fixed at 16 by 16 whatever the bitmap's size, and a 4-pixel left
                // margin offsets it from the row edge.
                Width  = 16,
                Height = 16,
                Margin = new Thickness(4, 0, 0, 0),
                [!Image.SourceProperty] = new Binding("Icon") { Converter = StringToBitmap }
            },
            new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin            = new Thickness(4, 0, 0, 0),
                [!TextBlock.TextProperty]       = new Binding("Name"),
                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextPrimary")
            }
        }
    });

    /// <summary>
    /// The counts are bound by name and the icons come from theme resources, so the icons can
    /// change with the theme while the data only supplies numbers.
    /// </summary>
    public static readonly FuncDataTemplate<object> GateSummaryTemplate = new((_, _) => new StackPanel
    {
        Orientation = Orientation.Horizontal,
        Spacing     = 5,
        Children =
        {
            new Image
            {
                // Only this first icon has a 4-pixel left margin; the next two have 2 pixels.
                Width  = 16,
                Height = 16,
                Margin = new Thickness(4, 0, 0, 0),
                [!Image.SourceProperty] = new DynamicResourceExtension("IconGateFail")
            },
            new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                [!TextBlock.TextProperty]       = new Binding("FailedCount"),
                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextPrimary")
            },
            new Image
            {
                Width  = 16,
                Height = 16,
                Margin = new Thickness(2, 0, 0, 0),
                [!Image.SourceProperty] = new DynamicResourceExtension("IconGateWarn")
            },
            new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                [!TextBlock.TextProperty]       = new Binding("WarningCount"),
                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextPrimary")
            },
            new Image
            {
                Width  = 16,
                Height = 16,
                Margin = new Thickness(2, 0, 0, 0),
                [!Image.SourceProperty] = new DynamicResourceExtension("IconGatePass")
            },
            new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                [!TextBlock.TextProperty]       = new Binding("PassedCount"),
                [!TextBlock.ForegroundProperty] = new DynamicResourceExtension("TextPrimary")
            }
        }
    });

    /// <summary>
    /// The method has no await, so it runs to the end before returning.
    /// </summary>
    public async void AnalysisCompleted()
    {
        // Invoke runs the action on the UI thread and waits for it, so a background thread can
        // call this method.
        Dispatcher.UIThread.Invoke(() => OpenProject.IsEnabled = true);
        Dispatcher.UIThread.Invoke(() => SettingsLabel.IsVisible = false);
    }
}
