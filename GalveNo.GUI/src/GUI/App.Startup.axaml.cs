/*
 * Sets up the Avalonia application. Initialize loads the markup, then fills the application
 * resource dictionary: first with one lazily built dark-theme bitmap per key in the image table,
 * then with the entries from AddDarkThemeResources and AddIconResources. After the framework
 * finishes initializing, the main window is created, but only when the app runs under the classic
 * desktop lifetime. Initialize must run before OnFrameworkInitializationCompleted, so the
 * resources exist before the window and its bindings look them up.
 */
using System;
using System.IO;
using System.Windows.Input;
using System.Xml.Schema;
using System.Xml.Serialization;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data.Converters;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;

using GalveNo.API;
using System.Dynamic;

using AvaloniaEdit;

namespace GalveNo.GUI
{
    public partial class App : Application
    {
        // Dark theme images shared by the whole application, loaded on first use
        static readonly (string Key, string Path)[] _darkImages =
        {
            ("QueryImage", "avares://XDepend.GUI/Assets/Dark/query.png"),
            ("InsightImage", "avares://XDepend.GUI/Assets/Dark/insight.png"),
            ("QueryLargeImage", "avares://XDepend.GUI/Assets/Dark/icons8-query-64.png"),
            ("DiffImage", "avares://XDepend.GUI/Assets/Dark/Diff.png"),
            ("GraphImage", "avares://XDepend.GUI/Assets/Dark/graph.png"),
            ("DependencyGraphImage", "avares://XDepend.GUI/Assets/Dark/graph.png"),
            ("MatrixImage", "avares://XDepend.GUI/Assets/Dark/Matrix.png"),
            ("ToolboxImage", "avares://XDepend.GUI/Assets/Dark/toolbox2.png"),
            ("ConnectorImage", "avares://XDepend.GUI/Assets/Dark/connector3.png"),
            ("ZenithImage", "avares://XDepend.GUI/Assets/Dark/zenith.png"),
            ("TreemapImage", "avares://XDepend.GUI/Assets/Dark/Treemap.png"),
            ("ChartImage", "avares://XDepend.GUI/Assets/Dark/icons8-combo-chart-64.png"),
            ("ConfigImage", "avares://XDepend.GUI/Assets/Dark/config.png"),
            ("SettingsImage", "avares://XDepend.GUI/Assets/Dark/config.png"),
            ("ClassImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_Class_32x32.png"),
            ("AnalysisImage", "avares://XDepend.GUI/Assets/Dark/icons8-analysis-48.png"),
            ("RuleImage", "avares://XDepend.GUI/Assets/Dark/rule.png"),
            ("QueryResultImage", "avares://XDepend.GUI/Assets/Dark/icons8-query-64.png"),
            ("QualityGateImage", "avares://XDepend.GUI/Assets/Dark/gate.png"),
            ("CustomMetricImage", "avares://XDepend.GUI/Assets/Dark/CustomMetric.png"),
            ("TrendChartImage", "avares://XDepend.GUI/Assets/Dark/icons8-combo-chart-64.png"),
            ("IssueImage", "avares://XDepend.GUI/Assets/Dark/icons8-issue-58.png"),
            ("ReportImage", "avares://XDepend.GUI/Assets/Dark/Report_16x.png"),
            ("TestImage", "avares://XDepend.GUI/Assets/Dark/testing.png"),
            ("ExtensionImage", "avares://XDepend.GUI/Assets/Dark/Extension_16x.png"),
            ("RuleIssuesImage", "avares://XDepend.GUI/Assets/Dark/RuleIssues.png"),
            ("HelpImage", "avares://XDepend.GUI/Assets/Dark/help.png"),
            ("StartupProjectImage", "avares://XDepend.GUI/Assets/Dark/StartupProject_16x.png"),
            ("AboutImage", "avares://XDepend.GUI/Assets/Dark/help.png"),
            ("AppIconImage", "avares://XDepend.GUI/Assets/Dark/favicon2.ico"),
            ("SearchImage", "avares://XDepend.GUI/Assets/Dark/Search_16x.png"),
            ("TypeImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_Class_32x32.png"),
            ("ClassSmallImage", "avares://XDepend.GUI/Assets/Dark/class2.png"),
            ("ParentImage", "avares://XDepend.GUI/Assets/Dark/parent.png"),
            ("SkyLimitImage", "avares://XDepend.GUI/Assets/Dark/skylimit.png"),
            ("AssemblyNodeImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_Assembly.PNG"),
            ("NamespaceNodeImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_Namespace.PNG"),
            ("MethodNodeImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_MethodPublic.PNG"),
            ("FieldNodeImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_FieldPublic.PNG"),
            ("AssemblySmallNodeImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_Assembly16.png"),
            ("NamespaceSmallNodeImage", "avares://XDepend.GUI/Assets/Dark/NodeIcon_Namespace16.png"),
            ("SourceImage", "avares://XDepend.GUI/Assets/Dark/source2.png"),
            ("DesignImage", "avares://XDepend.GUI/Assets/Dark/design.png"),
            ("DocImage", "avares://XDepend.GUI/Assets/Dark/doc.png"),
            ("ProjectImage", "avares://XDepend.GUI/Assets/Dark/project.png"),
            ("NamespaceImage", "avares://XDepend.GUI/Assets/Dark/namespace.png"),
            ("MethodImage", "avares://XDepend.GUI/Assets/Dark/method.png"),
            ("FieldImage", "avares://XDepend.GUI/Assets/Dark/field.png"),
            ("ExternalImage", "avares://XDepend.GUI/Assets/Dark/external.png"),
            ("GraphViewImage", "avares://XDepend.GUI/Assets/Dark/graph.png"),
            ("HelpTopicImage", "avares://XDepend.GUI/Assets/Dark/help.png"),
            ("TestRunImage", "avares://XDepend.GUI/Assets/Dark/testing.png"),
            ("WarningCriticalImage", "avares://XDepend.GUI/Assets/Dark/StatusWarningCritical.png"),
            ("SeverityCriticalImage", "avares://XDepend.GUI/Assets/Dark/Severity_Critical.png"),
            ("SeverityHighImage", "avares://XDepend.GUI/Assets/Dark/Severity_High.png"),
            ("SeverityMediumImage", "avares://XDepend.GUI/Assets/Dark/Severity_Medium.png"),
            ("SeverityLowImage", "avares://XDepend.GUI/Assets/Dark/Severity_Low.png"),
            ("FilterImage", "avares://XDepend.GUI/Assets/Dark/BuildMatchAllFilter_16x.png"),
            ("FixImage", "avares://XDepend.GUI/Assets/Dark/fix.png"),
            ("NewsImage", "avares://XDepend.GUI/Assets/Dark/news.png"),
            ("HotfixImage", "avares://XDepend.GUI/Assets/Dark/hotfix.png"),
            ("HowToImage", "avares://XDepend.GUI/Assets/Dark/how.png"),
            ("HighFixImage", "avares://XDepend.GUI/Assets/Dark/highfix.png"),
        };

        /// <summary>
        /// Loads App.axaml and then adds the shared dark images, the dark theme entries (App.DarkTheme) and
        /// the icons (App.Icons).
        /// </summary>
        public override void Initialize()
        {
            // The markup load has to come first because it builds the Resources dictionary that
            // the following calls add to. AddDarkImageResources casts Resources to
            // ResourceDictionary, which depends on what this load produced.
            AvaloniaXamlLoader.Load(this);
            // The order of these three calls is the order in which the entries are added to the
            // dictionary.
            AddDarkImageResources();
            AddDarkThemeResources();
            AddIconResources();
        }

        /// <summary>
        /// Registers each table entry as a deferred resource, so startup only parses URIs and
        /// creates no bitmaps. A bitmap is built from its asset the first time its key is resolved.
        /// A missing or unreadable asset therefore shows up at that lookup, not in Initialize. Keys
        /// that share a path, such as GraphImage, DependencyGraphImage and GraphViewImage, each get
        /// their own factory. Each of them builds its own Bitmap instead of sharing one instance.
        /// </summary>
        void AddDarkImageResources()
        {
            // The key and path are deconstructed from each tuple. Every key in the table is a
            // separate dictionary entry, even where paths repeat.
            foreach (var (key, path) in _darkImages)
            {
                // The URI is parsed here, so a malformed path string fails during Initialize
                // rather than at first use. Because uri is a fresh local in each iteration, each
                // deferred factory captures its own path, not the last one in the table.
                var uri = new Uri(path);
                ((ResourceDictionary)Resources).AddDeferred(key, _ => new Bitmap(AssetLoader.Open(uri)));
            }
        }

        /// <summary>
        /// Avalonia calls this after Initialize, so every resource registered there can already be
        /// resolved when MainWindow is constructed.
        /// </summary>
        public override void OnFrameworkInitializationCompleted()
        {
            // Only the classic desktop lifetime gets a window from this method. Under any other
            // lifetime, no window is created here.
            if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                // Assigning MainWindow hands the window to the desktop lifetime, which shows it
                // when the application starts running.
                desktop.MainWindow = new MainWindow();
            }

            // The base call runs after the window is assigned, so the framework's own completion
            // step sees the finished setup.
            base.OnFrameworkInitializationCompleted();
        }
    }
}
