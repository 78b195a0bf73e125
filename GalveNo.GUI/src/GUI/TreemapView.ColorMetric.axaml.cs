/*
 * Recolors the treemap by the metric stored in the clicked menu item's Tag.
 */
using Treemap = GalveNo.API.Treemap;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using GalveNo.API;

namespace GalveNo.GUI;

public partial class TreemapView : UserControl
{
    private void OnColorMetricClick(object? s, RoutedEventArgs e)
    {
        // Senders that aren't a MenuItem, or whose Tag isn't a MetricApplied, are ignored
        // silently.
        if (s is MenuItem mi && 
            mi.Tag is Treemap.MetricApplied metric)
            DoUpdateColorTreemap(metric);
    }
}
