/*
 * Registers the application's shared look as resources: image icons, two brushes and an icon font,
 * all under string keys that markup and code can look up. AddIconResources builds one dictionary
 * and merges it into the application's resources. It calls LoadAsset once per icon key, and
 * LoadAsset turns an embedded asset URI into a decoded bitmap. Each call runs at once and in
 * order, so icons are ready before any view asks for them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using System;

namespace GalveNo.GUI;

public partial class App : Application
{
	/// <summary>
	/// Adds the shared icon dictionary beside the resources of App.axaml (Initialize in App.Startup calls
	/// it after loading the markup). Every icon is decoded here, at
	/// startup, so a missing asset stops the application from starting.
	/// </summary>
	private void AddIconResources()
	{
		// Every key is decoded by its own LoadAsset call, even when several keys share a file
		// (help.png backs four keys, NodeIcon_ClassPublic.PNG three). Each such key therefore
		// holds a separate Bitmap instance. The two brushes take packed ARGB values: 0x00FFFFFF
		// has alpha 0, so FgColorBrush is fully transparent white, while 0xFFFF0000 makes Muted
		// opaque red. The font family is resolved against the App.axaml base URI, and the part
		// after "#" names the family to pick from the Fonts folder.
		Resources.MergedDictionaries.Add(new ResourceDictionary
		{
			{ "IconHome", LoadAsset("avares://XDepend.GUI/Assets/rule.png") },
			{ "IconHelp", LoadAsset("avares://XDepend.GUI/Assets/icons8-query-64.png") },
			{ "IconRule", LoadAsset("avares://XDepend.GUI/Assets/gate.png") },
			{ "IconQualityGate", LoadAsset("avares://XDepend.GUI/Assets/CustomMetric.png") },
			{ "IconCodeMetric", LoadAsset("avares://XDepend.GUI/Assets/icons8-combo-chart-64.png") },
			{ "IconDashboard", LoadAsset("avares://XDepend.GUI/Assets/icons8-issue-58.png") },
			{ "IconReport", LoadAsset("avares://XDepend.GUI/Assets/Report_16x.png") },
			{ "IconRuleIssue", LoadAsset("avares://XDepend.GUI/Assets/testing.png") },
			{ "IconExtension", LoadAsset("avares://XDepend.GUI/Assets/Extension_16x.png") },
			{ "IconArchitectureIssue", LoadAsset("avares://XDepend.GUI/Assets/RuleIssues.png") },
			{ "IconSettings", LoadAsset("avares://XDepend.GUI/Assets/help.png") },
			{ "IconStartupProject", LoadAsset("avares://XDepend.GUI/Assets/StartupProject_16x.png") },
			{ "IconQuickStart", LoadAsset("avares://XDepend.GUI/Assets/help.png") },
			{ "IconFavicon", LoadAsset("avares://XDepend.GUI/Assets/favicon2.ico") },
			{ "IconSearch", LoadAsset("avares://XDepend.GUI/Assets/Search_16x.png") },
			{ "IconClass", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_ClassPublic.PNG") },
			{ "IconAssembly", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_Assembly.PNG") },
			{ "IconNamespace", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_Namespace.PNG") },
			{ "IconMethod", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_MethodPublic.PNG") },
			{ "IconField", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_FieldPublic.PNG") },
			{ "IconSettingsRow", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_ClassPublic.PNG") },
			{ "IconCqlEditor", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_ClassPublic.PNG") },
			{ "IconGraph", LoadAsset("avares://XDepend.GUI/Assets/graph.png") },
			{ "IconHelp2", LoadAsset("avares://XDepend.GUI/Assets/help.png") },
			{ "IconProject", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_Assembly.PNG") },
			{ "IconMainNamespace", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_Namespace.PNG") },
			{ "IconMainMethod", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_MethodPublic.PNG") },
			{ "IconMainField", LoadAsset("avares://XDepend.GUI/Assets/NodeIcon_FieldPublic.PNG") },
			{ "IconMenuWidgetView", LoadAsset("avares://XDepend.GUI/Assets/graph.png") },
			{ "IconFileClass", LoadAsset("avares://XDepend.GUI/Assets/help.png") },
			{ "IconFileGate", LoadAsset("avares://XDepend.GUI/Assets/testing.png") },
			{ "IconFileSmell", LoadAsset("avares://XDepend.GUI/Assets/StatusWarningCritical.png") },
			{ "IconDone", LoadAsset("avares://XDepend.GUI/Assets/StatusBigOk.png") },
			{ "IconSeverityCritical", LoadAsset("avares://XDepend.GUI/Assets/Severity_Critical.png") },
			{ "IconSeverityHigh", LoadAsset("avares://XDepend.GUI/Assets/Severity_High.png") },
			{ "IconSeverityMedium", LoadAsset("avares://XDepend.GUI/Assets/Severity_Medium.png") },
			{ "IconSeverityLow", LoadAsset("avares://XDepend.GUI/Assets/Severity_Low.png") },
			{ "IconFilterWith", LoadAsset("avares://XDepend.GUI/Assets/BuildMatchAllFilter_16x.png") },
			{ "IconFix", LoadAsset("avares://XDepend.GUI/Assets/fix.png") },
			{ "IconHotFix", LoadAsset("avares://XDepend.GUI/Assets/hotfix.png") },
			{ "IconHowToFix", LoadAsset("avares://XDepend.GUI/Assets/how.png") },
			{ "IconHighFix", LoadAsset("avares://XDepend.GUI/Assets/highfix.png") },
			{ "IconMediumFix", LoadAsset("avares://XDepend.GUI/Assets/mediumfix.png") },
			{ "IconLowFix", LoadAsset("avares://XDepend.GUI/Assets/lowfix.png") },
			{ "FgColorBrush", new ImmutableSolidColorBrush(0x00FFFFFFu) },
			{ "Muted", new ImmutableSolidColorBrush(0xFFFF0000u) },
			{ "MaterialIconsFontFamily", new FontFamily(new Uri("avares://XDepend.GUI/App.axaml"), "avares://XDepend.GUI/Assets/Fonts/#Material Icons") }
		});
	}

	private static Bitmap LoadAsset(string uri)
	{
		// The using declaration disposes the asset stream when the method returns, after the
		// Bitmap has read it. If the asset cannot be opened, the exception propagates out of
		// AddIconResources.
		using var stream = AssetLoader.Open(new Uri(uri));
		// The Bitmap is built from the stream's contents here, so the caller gets an image that no
		// longer depends on the stream.
		return new Bitmap(stream);
	}
}
