/*
 * Builds the app's image and brush resources on demand instead of at startup: each entry in a
 * static table is a factory delegate, and nothing is loaded until a caller invokes one. Almost
 * every factory decodes an image from the application's embedded assets through one shared helper.
 * The only other entry creates a solid color brush. Because the table is a plain array with no
 * keys, callers can only tell the entries apart by their position.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using Avalonia.Themes.Fluent;
using AvaloniaGraphControl;
using System;
using System.Collections.Frozen;
using System.Threading.Tasks;

namespace GalveNo.GUI;
public partial class App : Application
{
    /// <summary>
    /// Each delegate builds a new object every time it is called, so a file listed twice, or one
    /// delegate called twice, yields separate Bitmap instances rather than a shared one. Entries
    /// are matched by position, so inserting, removing or reordering entries shifts every later
    /// index. The brush entry passes a uint that the brush constructor reads as a packed ARGB
    /// value, with alpha in the highest byte.
    /// </summary>
    private static readonly Func<object>[] DeferredResourceBuilders =
    {
        () => LoadAssetBitmap("source.png"),
        () => LoadAssetBitmap("query.png"),
        () => LoadAssetBitmap("bot.png"),
        () => LoadAssetBitmap("bot.png"),
        () => LoadAssetBitmap("skills.png"),
        () => LoadAssetBitmap("TriggerWarning_16x.png"),
        () => LoadAssetBitmap("TriggerWarning_16x.png"),
        () => LoadAssetBitmap("Wizard.png"),
        () => LoadAssetBitmap("extension.png"),
        () => LoadAssetBitmap("extension.png"),
        () => LoadAssetBitmap("gate.png"),
        () => LoadAssetBitmap("icons8-graphs-48.png"),
        () => LoadAssetBitmap("Diff.png"),
        () => LoadAssetBitmap("Treemap.png"),
        () => LoadAssetBitmap("icons8-combo-chart-64.png"),
        () => LoadAssetBitmap("QualityGateStatusFail.png"),
        () => LoadAssetBitmap("QualityGateStatusWarn.png"),
        () => LoadAssetBitmap("QualityGateStatusPass.png"),
        () => LoadAssetBitmap("favicon2.ico"),
        () => LoadAssetBitmap("Run.png"),
        () => LoadAssetBitmap("Forwards.png"),
        () => LoadAssetBitmap("Backwards.png"),
        () => LoadAssetBitmap("icons8-issue-48.png"),
        () => LoadAssetBitmap("icons8-issue-48.png"),
        () => LoadAssetBitmap("favicon2.ico"),
        () => LoadAssetBitmap("NodeIcon_Assembly.PNG"),
        () => LoadAssetBitmap("NodeIcon_Assembly.PNG"),
        () => new ImmutableSolidColorBrush(0xFFF2F2F2u),
        () => LoadAssetBitmap("Task.png"),
        () => LoadAssetBitmap("Focus.png"),
        () => LoadAssetBitmap("Response.png"),
        () => LoadAssetBitmap("Constraints.png"),
        () => LoadAssetBitmap("context.png"),
        () => LoadAssetBitmap("Copy_16x.png"),
        () => LoadAssetBitmap("Exit_16x.png"),
        () => LoadAssetBitmap("icons8-analysis-48.png"),
        () => LoadAssetBitmap("Run2.png"),
        () => LoadAssetBitmap("RunWithReport.png"),
        () => LoadAssetBitmap("icons8-issue-58.png"),
        () => LoadAssetBitmap("gate.png"),
        () => LoadAssetBitmap("metric.png"),
        () => LoadAssetBitmap("HTMLFile.png"),
        () => LoadAssetBitmap("log.png"),
        () => LoadAssetBitmap("icons8-checklist-48.png"),
        () => LoadAssetBitmap("Wizard.png"),
        () => LoadAssetBitmap("TriggerWarning_16x.png"),
        () => LoadAssetBitmap("Wizard.png"),
        () => LoadAssetBitmap("bot.png"),
        () => LoadAssetBitmap("refactor2.png"),
        () => LoadAssetBitmap("views.png"),
        () => LoadAssetBitmap("startpage.png"),
        () => LoadAssetBitmap("skills.png"),
        () => LoadAssetBitmap("query.png"),
        () => LoadAssetBitmap("insight.png"),
        () => LoadAssetBitmap("icons8-query-64.png"),
        () => LoadAssetBitmap("Diff.png"),
        () => LoadAssetBitmap("graph.png"),
        () => LoadAssetBitmap("graph.png"),
        () => LoadAssetBitmap("Matrix.png"),
        () => LoadAssetBitmap("Treemap.png"),
        () => LoadAssetBitmap("icons8-combo-chart-64.png"),
        () => LoadAssetBitmap("config.png"),
        () => LoadAssetBitmap("config.png"),
        () => LoadAssetBitmap("NodeIcon_ClassPublic.PNG"),
        () => LoadAssetBitmap("icons8-analysis-48.png"),
    };

    /// <summary>
    /// Loads a file by plain name from the Assets folder of the embedded resource tree; the name is
    /// appended to the path as is, so subfolders need a relative path in the name.
    /// </summary>
    private static Bitmap LoadAssetBitmap(string fileName)
    {
        // There is no catch here, so a missing asset or an undecodable image fails inside the
        // factory that called this, at the moment that factory is invoked.
        return new Bitmap(AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/" + fileName)));
    }
}
