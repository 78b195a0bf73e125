/*
 * Builds the dark theme's brushes and images through a private static class nested in the App
 * partial class. Each public method creates a new object on every call: solid brushes from 32-bit
 * ARGB literals, one radial gradient brush, and bitmaps decoded from application assets under one
 * fixed avares folder. Nothing is cached or shared between calls, so a caller that wants a single
 * instance must keep the one it receives. Every method returns object, so the caller decides
 * whether to treat the result as a brush or a Bitmap.
 */
using System;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace GalveNo.GUI;

public partial class App : Application
{
    /// <summary>
    /// Private to App, so only App's own code can reach these factories. It holds no state beyond
    /// one constant string.
    /// </summary>
    private static class ThemeResources
    {
        /// <summary>
        /// Every bitmap URI starts with this root. Its trailing slash lets a bare file name be
        /// appended by plain concatenation: "next2.png" becomes this root followed directly by
        /// next2.png.
        /// </summary>
        private const string DarkAssetsRoot = "avares://XDepend.GUI/Assets/Dark/";

        /// <summary>
        /// Opens the asset stream and decodes it into a new Bitmap on every call. A file name with
        /// no matching asset makes AssetLoader.Open throw, so a misspelled name shows up only when
        /// that icon is first requested, not at startup.
        /// </summary>
        private static Bitmap LoadDarkAsset(string fileName)
            => new Bitmap(AssetLoader.Open(new Uri(DarkAssetsRoot + fileName)));

        // Accent and border brushes
        public static object AccentBrush() => new ImmutableSolidColorBrush(0xFF39ADDFu);
        /// <summary>
        /// Colors are written as 0xAARRGGBB, so a leading FF makes the brush fully opaque. An
        /// ImmutableSolidColorBrush cannot be changed after creation, so handing one to several
        /// controls cannot leak a color change between them.
        /// </summary>
        public static object BorderBrush() => new ImmutableSolidColorBrush(0xFF3E3E42u);

        // Toolbar and tool icons
        public static object NextIcon() => LoadDarkAsset("next2.png");
        /// <summary>
        /// Each icon method decodes its file again when called. Two controls asking for the same
        /// icon therefore hold two separate Bitmap objects.
        /// </summary>
        public static object PreviousIcon() => LoadDarkAsset("previous.png");
        public static object RustLogo() => LoadDarkAsset("rust.png");
        public static object GnatStudioLogo() => LoadDarkAsset("gnatstudio_logo.png");
        public static object VisualStudioLogo() => LoadDarkAsset("VS.png");
        public static object CMakeLogo() => LoadDarkAsset("CMake.png");
        public static object QtLogo() => LoadDarkAsset("qt.png");
        public static object EclipseLogo() => LoadDarkAsset("eclipse_logo.png");
        public static object ProjectMakerIcon() => LoadDarkAsset("ProjectMaker.png");
        public static object TerminalIcon() => LoadDarkAsset("terminal.png");
        public static object RunIcon() => LoadDarkAsset("Run2.png");
        public static object RunWithReportIcon() => LoadDarkAsset("RunWithReport.png");
        public static object StopIcon() => LoadDarkAsset("icons8-stop-64.png");
        public static object FileIcon() => LoadDarkAsset("File.png");
        public static object CancelIcon() => LoadDarkAsset("Cancel_16x.png");
        public static object ExpandIcon() => LoadDarkAsset("expand.png");
        public static object CollapseIcon() => LoadDarkAsset("collapse.png");
        /// <summary>
        /// Loads the same file as ClassNodeIcon, but each method still yields its own Bitmap.
        /// </summary>
        public static object ClassIcon() => LoadDarkAsset("NodeIcon_Class_32x32.png");
        public static object FolderClosedIcon() => LoadDarkAsset("FolderClosed.png");

        // Export icons
        public static object ExportIcon() => LoadDarkAsset("export.png");
        public static object HtmlFileIcon() => LoadDarkAsset("HTMLFile.png");
        public static object ExcelWorksheetIcon() => LoadDarkAsset("ExcelWorksheetView.png");
        public static object XmlFileIcon() => LoadDarkAsset("MarkupXML.png");
        public static object TextFileIcon() => LoadDarkAsset("TextFile.png");
        public static object ExportToGraphIcon() => LoadDarkAsset("ExportToGraph.png");
        /// <summary>
        /// The file name, including its upper-case extension, is appended to the root unchanged.
        /// </summary>
        public static object ExportToTreemapIcon() => LoadDarkAsset("ExportToTreemapColorMetric.PNG");
        public static object DashboardIcon() => LoadDarkAsset("dashboard.png");
        public static object CopyAnalysisToUiIcon() => LoadDarkAsset("copyanalysistoui.png");
        public static object CopyUiToAnalysisIcon() => LoadDarkAsset("copyuitoanalysis.png");
        public static object OpenIcon() => LoadDarkAsset("icons8-open.png");

        /// <summary>
        /// Returns a mutable RadialGradientBrush rather than an immutable one, so its stops could
        /// be edited after it is handed out.
        /// </summary>
        public static object BackgroundGradientBrush()
        {
            // Radii are relative to the painted bounds: 1.0 horizontally and 0.5 vertically,
            // centred in the middle of the area.
            var brush = new RadialGradientBrush
            {
                Center = new RelativePoint(0.5, 0.5, RelativeUnit.Relative),
                RadiusX = RelativeScalar.Parse("1.0"),
                RadiusY = RelativeScalar.Parse("0.5")
            };
            brush.GradientStops.Add(new GradientStop(Color.FromUInt32(0xFF283138u), 0d));
            // Both stops use the same color at offsets 0 and 1, so the brush paints one uniform
            // color however large the radii are.
            brush.GradientStops.Add(new GradientStop(Color.FromUInt32(0xFF283138u), 1d));
            return brush;
        }

        // Severity flags
        public static object FlagDarkRedIcon() => LoadDarkAsset("FlagDarkRed.png");
        public static object FlagRedIcon() => LoadDarkAsset("FlagRed.png");
        public static object FlagYellowIcon() => LoadDarkAsset("FlagYellow.png");
        public static object FlagGreenIcon() => LoadDarkAsset("FlagGreen.png");

        // Error panel brushes
        public static object ErrorBackgroundBrush() => new ImmutableSolidColorBrush(0xFF3A2A2Au);
        public static object ErrorBorderBrush() => new ImmutableSolidColorBrush(0xFF5A3A3Au);
        public static object ErrorForegroundBrush() => new ImmutableSolidColorBrush(0xFFFF6B6Bu);
        /// <summary>
        /// Unlike the surrounding brushes, this is a mutable SolidColorBrush, so its Color can be
        /// reassigned after creation.
        /// </summary>
        public static object TypeNameBrush() => new SolidColorBrush { Color = Color.FromUInt32(0xFF4EC9B0u) };

        // Status and tree node icons
        public static object StatusErrorIcon() => LoadDarkAsset("StatusError.png");
        public static object StarIcon() => LoadDarkAsset("star.png");
        public static object HotIcon() => LoadDarkAsset("hot.png");
        public static object AssemblyNodeIcon() => LoadDarkAsset("NodeIcon_Assembly_32x32.PNG");
        public static object NamespaceNodeIcon() => LoadDarkAsset("NodeIcon_Namespace_32x32.png");
        public static object ClassNodeIcon() => LoadDarkAsset("NodeIcon_Class_32x32.png");
        public static object TreemapColorIcon() => LoadDarkAsset("TreemapColor.png");

        // General palette
        public static object OverlayBrush() => new ImmutableSolidColorBrush(0x801E1E1Eu);
        /// <summary>
        /// OverlayBrush, just above, has alpha 0x80, about half opacity, so content beneath it
        /// stays visible. This brush and those that follow are fully opaque.
        /// </summary>
        public static object TextBrush() => new ImmutableSolidColorBrush(0xFFD4D4D4u);
        public static object SecondaryTextBrush() => new ImmutableSolidColorBrush(0xFFCCCCCCu);
        public static object MutedTextBrush() => new ImmutableSolidColorBrush(0xFF999999u);
        /// <summary>
        /// Uses the same color value as AccentBrush, but as a separate instance.
        /// </summary>
        public static object SelectionBrush() => new ImmutableSolidColorBrush(0xFF39ADDFu);
        /// <summary>
        /// Another separate instance with the same accent color value as SelectionBrush.
        /// </summary>
        public static object LinkBrush() => new ImmutableSolidColorBrush(0xFF39ADDFu);
        public static object HighlightTextBrush() => new ImmutableSolidColorBrush(0xFFFFFFFFu);
        public static object HeaderTextBrush() => new ImmutableSolidColorBrush(0xFFFFFFFFu);
        public static object ErrorTextBrush() => new ImmutableSolidColorBrush(0xFFFF6B6Bu);
        public static object SuccessTextBrush() => new ImmutableSolidColorBrush(0xFF6BFF6Bu);
        public static object WarningTextBrush() => new ImmutableSolidColorBrush(0xFFFFA500u);
        public static object ButtonBackgroundBrush() => new ImmutableSolidColorBrush(0xFF3A3A44u);
        public static object ButtonBorderBrush() => new ImmutableSolidColorBrush(0xFF404040u);
        public static object PanelBorderBrush() => new ImmutableSolidColorBrush(0xFF3E3E42u);
        public static object SuccessBackgroundBrush() => new ImmutableSolidColorBrush(0xFF4E8B79u);
        public static object ButtonHoverBrush() => new ImmutableSolidColorBrush(0xFF5A5A5Eu);
        public static object InputBackgroundBrush() => new ImmutableSolidColorBrush(0xFF3A3A44u);
        public static object PlaceholderTextBrush() => new ImmutableSolidColorBrush(0xFFAAAAAAu);
        public static object InfoTextBrush() => new ImmutableSolidColorBrush(0xFF5A9EE0u);
        public static object PanelBackgroundBrush() => new ImmutableSolidColorBrush(0xFF2A2A2Au);
        public static object SelectedItemBrush() => new ImmutableSolidColorBrush(0xFF3A3A6Au);
        public static object SeparatorBrush() => new ImmutableSolidColorBrush(0xFF3E3E42u);
        /// <summary>
        /// Uses the same color value as SelectedItemBrush.
        /// </summary>
        public static object SelectedItemHoverBrush() => new ImmutableSolidColorBrush(0xFF3A3A6Au);
        public static object WarningBackgroundBrush() => new ImmutableSolidColorBrush(0xFF6A4E2Au);
        /// <summary>
        /// Shares its color value with WarningTextBrush, while its background pair uses a darker
        /// tone.
        /// </summary>
        public static object WarningForegroundBrush() => new ImmutableSolidColorBrush(0xFFFFA500u);
        public static object WindowBackgroundBrush() => new ImmutableSolidColorBrush(0xFF2D2D30u);
        public static object InfoBackgroundBrush() => new ImmutableSolidColorBrush(0xFF2A3A4Au);

        // Graph icons
        public static object DependencyGraphAncestorIcon() => LoadDarkAsset("DependencyGraphAncestor_16x.png");
        /// <summary>
        /// Like every icon here, the file is decoded only when this method is called, not when the
        /// theme class is first used.
        /// </summary>
        public static object SequenceClusterIcon() => LoadDarkAsset("SequenceCluster_16x.png");
        public static object WrenchIcon() => LoadDarkAsset("icons8-wrench-48.png");
    }
}
