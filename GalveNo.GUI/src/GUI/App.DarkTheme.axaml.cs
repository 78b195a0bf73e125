using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Core;
using Avalonia.Data.Core.Plugins;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using System;
using System.Data.Common;

namespace GalveNo.GUI;

public partial class App : Application
{
#if false // one Initialize (App.Startup) calls AddDarkThemeResources; App.Startup opens the main window
    public override void Initialize()
    {
        // Load the XAML first so that any Dark theme dictionary it declares already exists and the
        // entries added next are merged into it instead of being replaced by the XAML load.
        AvaloniaXamlLoader.Load(this);        
        AddDarkThemeResources();
    }

    public override void OnFrameworkInitializationCompleted()
    {
    }
#endif

    private void AddDarkThemeResources()
    {
        // Reuse the Dark dictionary declared in XAML if there is one. An entry that is not a
        // ResourceDictionary gives null here and is replaced below, discarding what it held.
        var dark = Resources.ThemeDictionaries.TryGetValue(ThemeVariant.Dark, out var existing)
            ? existing as ResourceDictionary
            : null;
        // Only a missing or non-dictionary entry reaches this branch. A dictionary that already
        // exists keeps its own keys alongside the ones added below.
        if (dark == null)
        {
            dark = new ResourceDictionary();
            Resources.ThemeDictionaries[ThemeVariant.Dark] = dark;
        }

        // Every key added below resolves only while the Dark variant is active. Under Light,
        // lookups fall back to the other theme dictionaries or the main resources.
        AddImage(dark, "CFileIcon", "avares://XDepend.GUI/Assets/Dark/CFile.png");
        // Colours are 0xAARRGGBB. For example, 0xFF252526 is alpha 255, red 0x25 (37), green 0x25
        // (37) and blue 0x26 (38).
        AddBrush(dark, "ThemeBackgroundBrush", 0xFF252526u);
        AddBrush(dark, "ThemeDarkerBackgroundBrush", 0xFF1E1E1Eu);
        AddBrush(dark, "ThemeControlBackgroundBrush", 0xFF2D2D30u);
        AddImage(dark, "LogoImage", "avares://XDepend.GUI/Assets/DarkThemeLogo.png");
        AddImage(dark, "Logo2Image", "avares://XDepend.GUI/Assets/DarkThemeLogo2.png");
        AddImage(dark, "CloudIcon", "avares://XDepend.GUI/Assets/Dark/cloud.png");
        AddImage(dark, "UnpinIcon", "avares://XDepend.GUI/Assets/Dark/unpin.png");
        AddImage(dark, "CityIcon", "avares://XDepend.GUI/Assets/Dark/city.png");
        AddImage(dark, "PinIcon", "avares://XDepend.GUI/Assets/Dark/Pin.png");
        AddImage(dark, "PinnedOnIcon", "avares://XDepend.GUI/Assets/Dark/PinnedOn13x13.png");
        AddImage(dark, "PinnedOffIcon", "avares://XDepend.GUI/Assets/Dark/PinnedOff13x13.png");
        AddImage(dark, "AddFolderIcon", "avares://XDepend.GUI/Assets/Dark/icons8-add-folder-48.png");
        AddImage(dark, "OpenIcon", "avares://XDepend.GUI/Assets/Dark/icons8-open.png");
        AddImage(dark, "CompareIcon", "avares://XDepend.GUI/Assets/Dark/icons8-compare-64.png");
        AddImage(dark, "InsightIcon", "avares://XDepend.GUI/Assets/Dark/insight.png");
        AddImage(dark, "QueryIcon", "avares://XDepend.GUI/Assets/Dark/query.png");
        AddImage(dark, "BotIcon", "avares://XDepend.GUI/Assets/Dark/bot.png");
        AddImage(dark, "Bot2Icon", "avares://XDepend.GUI/Assets/Dark/bot2.png");
        AddImage(dark, "SkillsIcon", "avares://XDepend.GUI/Assets/Dark/skills.png");
        AddImage(dark, "AIFixPlanIcon", "avares://XDepend.GUI/Assets/Dark/AIFixPlan.png");
        AddImage(dark, "StatusWarningIcon", "avares://XDepend.GUI/Assets/Dark/StatusWarning.png");
        AddImage(dark, "WizardIcon", "avares://XDepend.GUI/Assets/Dark/Wizard.png");
        AddImage(dark, "ExtensionIcon", "avares://XDepend.GUI/Assets/Dark/extension.png");
        AddImage(dark, "CompactIcon", "avares://XDepend.GUI/Assets/Dark/compact.png");
        AddImage(dark, "GateIcon", "avares://XDepend.GUI/Assets/Dark/gate.png");
        AddImage(dark, "GraphsIcon", "avares://XDepend.GUI/Assets/Dark/icons8-graphs-48.png");
        AddImage(dark, "DiffIcon", "avares://XDepend.GUI/Assets/Dark/Diff.png");
        AddImage(dark, "TreemapIcon", "avares://XDepend.GUI/Assets/Dark/Treemap.png");
        AddImage(dark, "ComboChartIcon", "avares://XDepend.GUI/Assets/Dark/icons8-combo-chart-64.png");
        AddImage(dark, "QualityGateFailIcon", "avares://XDepend.GUI/Assets/Dark/QualityGateStatusFail.png");
        AddImage(dark, "QualityGateWarnIcon", "avares://XDepend.GUI/Assets/Dark/QualityGateStatusWarn.png");
        AddImage(dark, "QualityGatePassIcon", "avares://XDepend.GUI/Assets/Dark/QualityGateStatusPass.png");
        AddImage(dark, "AppIcon", "avares://XDepend.GUI/Assets/Dark/favicon2.ico");
        AddImage(dark, "RunIcon", "avares://XDepend.GUI/Assets/Dark/Run.png");
        AddImage(dark, "ForwardsIcon", "avares://XDepend.GUI/Assets/Dark/Forwards.png");
        AddImage(dark, "BackwardsIcon", "avares://XDepend.GUI/Assets/Dark/Backwards.png");
        AddImage(dark, "IssueIcon", "avares://XDepend.GUI/Assets/Dark/icons8-issue-58.png");
        AddImage(dark, "IssueSmallIcon", "avares://XDepend.GUI/Assets/Dark/icons8-issue-48.png");
        AddImage(dark, "NewCodeIcon", "avares://XDepend.GUI/Assets/Dark/newcode.png");
        AddImage(dark, "ModifiedCodeIcon", "avares://XDepend.GUI/Assets/Dark/modifiedcode.png");
        AddImage(dark, "OkIcon", "avares://XDepend.GUI/Assets/Dark/ok.png");
        // Several keys point at the same asset path. Each key has its own factory, so each one
        // decodes its own Bitmap instead of sharing an instance.
        AddImage(dark, "MenuAppIcon", "avares://XDepend.GUI/Assets/Dark/favicon2.ico");
        AddImage(dark, "AssemblyIcon", "avares://XDepend.GUI/Assets/Dark/NodeIcon_Assembly.PNG");
        AddImage(dark, "ProjectIcon", "avares://XDepend.GUI/Assets/Dark/project.png");
        AddImage(dark, "RegexIcon", "avares://XDepend.GUI/Assets/Dark/regex.png");
        AddImage(dark, "FileIcon", "avares://XDepend.GUI/Assets/Dark/File32.png");
        AddImage(dark, "ExitIcon", "avares://XDepend.GUI/Assets/Dark/Exit_16x.png");
        AddImage(dark, "AnalysisIcon", "avares://XDepend.GUI/Assets/Dark/icons8-analysis-48.png");
        AddImage(dark, "Run2Icon", "avares://XDepend.GUI/Assets/Dark/Run2.png");
        AddImage(dark, "RunWithReportIcon", "avares://XDepend.GUI/Assets/Dark/RunWithReport.png");
        AddImage(dark, "MenuIssueIcon", "avares://XDepend.GUI/Assets/Dark/icons8-issue-58.png");
        AddImage(dark, "MenuGateIcon", "avares://XDepend.GUI/Assets/Dark/gate.png");
        AddImage(dark, "MetricIcon", "avares://XDepend.GUI/Assets/Dark/metric.png");
        AddImage(dark, "HtmlFileIcon", "avares://XDepend.GUI/Assets/Dark/HTMLFile.png");
        AddImage(dark, "LogIcon", "avares://XDepend.GUI/Assets/Dark/log.png");
        AddImage(dark, "ChecklistIcon", "avares://XDepend.GUI/Assets/Dark/icons8-checklist-48.png");
        AddImage(dark, "MenuBotIcon", "avares://XDepend.GUI/Assets/Dark/bot.png");
        AddImage(dark, "TriggerWarningIcon", "avares://XDepend.GUI/Assets/Dark/TriggerWarning_16x.png");
        AddImage(dark, "MenuWizardIcon", "avares://XDepend.GUI/Assets/Dark/Wizard.png");
        AddImage(dark, "MenuBot2Icon", "avares://XDepend.GUI/Assets/Dark/bot.png");
        AddImage(dark, "RefactorIcon", "avares://XDepend.GUI/Assets/Dark/refactor2.png");
        AddImage(dark, "ViewsIcon", "avares://XDepend.GUI/Assets/Dark/views.png");
        AddImage(dark, "StartPageIcon", "avares://XDepend.GUI/Assets/Dark/startpage.png");
        AddImage(dark, "MenuSkillsIcon", "avares://XDepend.GUI/Assets/Dark/skills.png");
    }

    /// <summary>
    /// The factory runs on first lookup, not here. A wrong avares path or a missing asset therefore
    /// fails only when a control first asks for the key, not at startup.
    /// </summary>
    private static void AddImage(ResourceDictionary resources, string key, string path)
    {
        resources.AddDeferred(key, _ => new Bitmap(AssetLoader.Open(new Uri(path))));
    }

    /// <summary>
    /// The brush is immutable, so one instance can be shared by every control that uses the key
    /// without any of them altering it.
    /// </summary>
    private static void AddBrush(ResourceDictionary resources, string key, uint color)
    {
        resources.AddDeferred(key, _ => new ImmutableSolidColorBrush(Color.FromUInt32(color)));
    }
}
