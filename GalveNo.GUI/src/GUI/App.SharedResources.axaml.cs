using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using System;
using System.Collections.Generic;

namespace GalveNo.GUI
{
    public partial class App : Application
    {
        /// <summary>
        /// Shared across all App code; holds windows registered by other parts of the application.
        /// </summary>
        static private List<Window> _WindowsList;

#if false // App.Icons's LoadAsset (full avares:// address) is the one built
        private static Bitmap LoadAsset(string fileName)
        {
            return new Bitmap(AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/" + fileName)));
        }
#endif

        /// <summary>
        /// Light radial wash from white near the upper centre to pale green at the rim, used as the
        /// shared window background.
        /// </summary>
        private static IBrush CreateBackgroundGradient()
        {
            // RelativeUnit.Relative makes 0.48/0.38 fractions of the painted area, so the centre
            // sits near the upper middle whatever the window size.
            // RadiusX 1.25 and RadiusY 0.95 give an ellipse wider than tall; they are fractions
            // of the painted area too.
            var brush = new RadialGradientBrush
            {
                Center = new RelativePoint(0.48, 0.38, RelativeUnit.Relative),
                GradientOrigin = new RelativePoint(0.46, 0.34, RelativeUnit.Relative),
                RadiusX = new RelativeScalar(1.25, RelativeUnit.Relative),
                RadiusY = new RelativeScalar(0.95, RelativeUnit.Relative)
            };
            // Stops must stay in rising Offset order from 0 to 1; the spacing narrows toward the
            // edge (0.82, 0.92, 1) so the green deepens faster near the rim.
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFFFFFFF), Offset = 0 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFFAFDFA), Offset = 0.1 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFF3FAF4), Offset = 0.22 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFECF6ED), Offset = 0.35 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFE3F0E4), Offset = 0.5 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFDAEBDB), Offset = 0.65 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFCFE4D2), Offset = 0.82 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFC3DCC7), Offset = 0.92 });
            brush.GradientStops.Add(new GradientStop { Color = Color.FromUInt32(0xFFB7D4BC), Offset = 1 });
            return brush;
        }

        /// <summary>
        /// Factories for the shared brushes and bitmaps, in a fixed order; entries are matched by
        /// position, so inserting, removing or reordering one shifts every later entry. Duplicate
        /// entries are deliberate separate slots, each creating its own instance when invoked.
        /// </summary>
        private static readonly Func<object>[] SharedResourceFactories =
        {
            () => new ImmutableSolidColorBrush(0xFFFFFFFF),
            () => new ImmutableSolidColorBrush(0xFFDADCFA),
            () => new ImmutableSolidColorBrush(0xFFF5CC84),
            () => new ImmutableSolidColorBrush(0xFFFFA500),
            () => new SolidColorBrush { Color = Color.FromUInt32(0xFFF3F3F3) },
            () => new SolidColorBrush { Color = Color.FromUInt32(0xFFE5E5E5) },
            () => new SolidColorBrush { Color = Color.FromUInt32(0xFFD6D6D6) },
            () => new SolidColorBrush { Color = Color.FromUInt32(0xFF008000) },
            () => LoadAsset("DependencyGraphAncestor_16x.png"),
            () => LoadAsset("SequenceCluster_16x.png"),
            () => LoadAsset("icons8-wrench-48.png"),
            () => LoadAsset("CFile.png"),
            () => new ImmutableSolidColorBrush(0xFF808080),
            () => CreateBackgroundGradient(),
            () => new ImmutableSolidColorBrush(0xFFDDDDDD),
            () => new ImmutableSolidColorBrush(0xFF000000),
            () => new ImmutableSolidColorBrush(0xFF222222),
            () => new ImmutableSolidColorBrush(0xFF444444),
            () => new ImmutableSolidColorBrush(0xFF222222),
            () => new ImmutableSolidColorBrush(0xFF2196F3),
            () => new ImmutableSolidColorBrush(0xFFD3D3D3),
            () => new ImmutableSolidColorBrush(0xFFFFEDC8),
            () => new ImmutableSolidColorBrush(0xFFE8EEF7),
            () => LoadAsset("Save_16x.png"),
            () => LoadAsset("Save_16x.png"),
            () => LoadAsset("FolderOpened_16x.png"),
            () => LoadAsset("FolderOpened_16x.png"),
            () => LoadAsset("ZoomIn.png"),
            () => LoadAsset("ZoomOut.png"),
            () => LoadAsset("GraphShowEdges.png"),
            () => LoadAsset("GraphShowEdges.png"),
            () => LoadAsset("ExportToMatrix.PNG"),
            () => LoadAsset("Snapshot.png"),
            () => LoadAsset("WhoIsUsingMeDirectly.PNG"),
            () => LoadAsset("WhoCreateMeIndirectly.PNG"),
            () => LoadAsset("ShowDetailsPane_16x.png"),
            () => LoadAsset("metric.png"),
            () => LoadAsset("colormap.png"),
            () => LoadAsset("close.png"),
            () => LoadAsset("city.png"),
            () => new ImmutableSolidColorBrush(0xFF000000),
            () => new ImmutableSolidColorBrush(0xFF333333),
            () => new ImmutableSolidColorBrush(0xFF808080),
            () => new ImmutableSolidColorBrush(0xFF000000),
            () => new ImmutableSolidColorBrush(0xFF324AF6),
            () => new ImmutableSolidColorBrush(0xFF324AF6),
            () => new ImmutableSolidColorBrush(0xFF000000),
            () => new ImmutableSolidColorBrush(0xFFFF0000),
            () => new ImmutableSolidColorBrush(0xFF008000),
            () => new ImmutableSolidColorBrush(0xFFFFA500),
            () => new ImmutableSolidColorBrush(0xFFD3D3D3),
            () => new ImmutableSolidColorBrush(0xFFD3D3D3),
            () => new ImmutableSolidColorBrush(0xFFA0A0A0),
            () => new ImmutableSolidColorBrush(0xFFEAEAF2),
            () => new ImmutableSolidColorBrush(0xFF666666),
            () => new ImmutableSolidColorBrush(0xFF1E5AA8),
            () => new ImmutableSolidColorBrush(0xFFF5F5F5),
            () => new ImmutableSolidColorBrush(0xFFDADCFA),
            () => new ImmutableSolidColorBrush(0xFFD3D3D3),
            () => new ImmutableSolidColorBrush(0xFFECECEC),
            () => new ImmutableSolidColorBrush(0x00FFFFFF),
            () => new ImmutableSolidColorBrush(0xFFFF0000),
            () => LoadAsset("StatusError.png"),
            () => new ImmutableSolidColorBrush(0xFFFFFFFF),
            () => new ImmutableSolidColorBrush(0xFFF5F5F5),
            () => new ImmutableSolidColorBrush(0xFFF6E2E1),
            () => new ImmutableSolidColorBrush(0xFFDEF0E4),
            () => LoadAsset("news.png"),
            () => LoadAsset("BlackLogo.png"),
            () => LoadAsset("BlackLogo.png"),
            () => LoadAsset("PinnedOn13x13.png"),
            () => LoadAsset("PinnedOn13x13.png"),
            () => LoadAsset("star.png"),
            () => LoadAsset("hotfix.png"),
            () => LoadAsset("PinnedOn13x13.png"),
            () => LoadAsset("PinnedOff13x13.png"),
            () => LoadAsset("icons8-add-folder-48.png"),
            () => LoadAsset("icons8-open.png"),
            () => LoadAsset("icons8-compare-64.png"),
            () => LoadAsset("insight.png"),
        };
    }
}
