/*
 * Builds the rules settings view in code. InitializeComponent makes a two-column root grid with
 * the rule tree on the left. The right column holds two overlapping panels: one for group
 * settings, which starts hidden, and one for a single rule's settings. BuildGroupSettings and
 * BuildRuleSettings create the controls and assign the internal fields, and InitializeComponent
 * then registers those fields by name in a new name scope. Colors, brushes and icons are attached
 * as dynamic resource bindings through WithResource, and label text goes through the localization
 * extension, so theme and language changes reach existing controls without rebuilding them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using AvaloniaEdit.Indentation;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GalveNo.GUI.Components;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI.Settings {
	public partial class RulesForm : UserControl, IXDependForm {

		/// <summary>
		/// Controls built in code and exposed to the rest of RulesForm. Each one gets a Name and is
		/// registered in the name scope, so lookups by name return these same instances.
		/// </summary>
		internal Border TreeGrid;
		internal SettingTree RulesTreeView;
		internal Grid GroupSettings;
		internal Grid GroupSettingsHeader;
		internal ToggleSwitch ActiveGroupToggleSwitch;
		internal ToggleSwitch ReportToggleSwitch;
		internal Button RemoveGroupButton;
		internal Grid GroupName;
		internal TextBox GroupNameTextBox;
		internal Border AddRulesGroupBorder;
		internal Button AddGroup;
		internal Border AddRuleBorder;
		internal Button AddRule;
		internal Border AddQueryBorder;
		internal Button AddQuery;
		internal Grid RuleSettings;
		internal ToggleSwitch ActiveToggleSwitch;
		internal TextBlock SeverityValue;
		internal Button RemoveButton;
		internal TextBox RuleIdTextBox;
		internal TextBox NameTextBox;
		internal Components.CodeQuery CodeQuery;

		/// <summary>
		/// The order matters here. The two Build calls assign most of the fields, so they must run
		/// before namedElements is created. Otherwise the array would hold nulls and Register would
		/// fail on element.Name.
		/// </summary>
		private void InitializeComponent() {
			WithResource(this, BackgroundProperty, "DashboardBackground");
			WithResource(this, ForegroundProperty, "TextPrimary");

			var rootGrid = new Grid {
				RowDefinitions = new RowDefinitions("*"),
				ColumnDefinitions = new ColumnDefinitions("300,*"),
				Margin = new Thickness(5)
			};
			Content = rootGrid;

			// Rules tree
			TreeGrid = new Border {
				Name = "TreeGrid",
				BorderThickness = new Thickness(0),
				Margin = new Thickness(0)
			};
			Grid.SetColumn(TreeGrid, 0);
			WithResource(TreeGrid, Border.BorderBrushProperty, "BorderBrushDefault");
			WithResource(TreeGrid, Border.BackgroundProperty, "CardBackground");
			RulesTreeView = new SettingTree { Name = "RulesTreeView" };
			TreeGrid.Child = RulesTreeView;
			rootGrid.Children.Add(TreeGrid);

			rootGrid.Children.Add(BuildGroupSettings());
			rootGrid.Children.Add(BuildRuleSettings());

			var nameScope = new NameScope();
			var namedElements = new StyledElement[] {
				TreeGrid, RulesTreeView, GroupSettings, GroupSettingsHeader, ActiveGroupToggleSwitch,
				ReportToggleSwitch, RemoveGroupButton, GroupName, GroupNameTextBox, AddRulesGroupBorder,
				AddGroup, AddRuleBorder, AddRule, AddQueryBorder, AddQuery, RuleSettings,
				ActiveToggleSwitch, SeverityValue, RemoveButton, RuleIdTextBox, NameTextBox, CodeQuery
			};
			foreach (var element in namedElements) {
				nameScope.Register(element.Name!, element);
			}
			NameScope.SetNameScope(this, nameScope);
			nameScope.Complete();
		}

		/// <summary>
		/// Builds the group panel in four auto-sized rows: a header with the Active and Show in
		/// Report switches plus Remove and Save buttons, the group name field, an explanatory
		/// block, and the row of add buttons. It assigns the group-related fields and returns the
		/// grid for the root to place.
		/// </summary>
		private Grid BuildGroupSettings() {
			// The panel is hidden initially, so the rule panel, which shares its cell, is the one
			// visible at first.
			GroupSettings = new Grid {
				Name = "GroupSettings",
				IsVisible = false,
				Margin = new Thickness(5),
				RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto")
			};
			Grid.SetColumn(GroupSettings, 1);
			WithResource(GroupSettings, Panel.BackgroundProperty, "CardBackground");

			// Header
			GroupSettingsHeader = new Grid {
				Name = "GroupSettingsHeader",
				Margin = new Thickness(10, 0, 0, 0)
			};
			Grid.SetRow(GroupSettingsHeader, 0);

			var switches = new StackPanel { Orientation = Orientation.Horizontal };
			var activeLabel = CreateLabel("Active:");
			activeLabel.VerticalAlignment = VerticalAlignment.Center;
			activeLabel.Margin = new Thickness(5, 0, 10, 0);
			switches.Children.Add(activeLabel);
			// Both header switches start checked, as CreateToggleSwitch does for every switch.
			ActiveGroupToggleSwitch = CreateToggleSwitch("ActiveGroupToggleSwitch");
			switches.Children.Add(ActiveGroupToggleSwitch);
			var reportLabel = CreateLabel("Show in Report:");
			reportLabel.VerticalAlignment = VerticalAlignment.Center;
			reportLabel.Margin = new Thickness(0, 0, 10, 0);
			switches.Children.Add(reportLabel);
			ReportToggleSwitch = CreateToggleSwitch("ReportToggleSwitch");
			switches.Children.Add(ReportToggleSwitch);
			GroupSettingsHeader.Children.Add(switches);

			var headerButtons = new StackPanel {
				Orientation = Orientation.Horizontal,
				HorizontalAlignment = HorizontalAlignment.Right
			};
			Grid.SetColumn(headerButtons, 1);
			RemoveGroupButton = new Button {
				Name = "RemoveGroupButton",
				HorizontalAlignment = HorizontalAlignment.Right,
				Content = CreateButtonContent("IconCancel", CreateButtonText("Remove", 5))
			};
			// The Click handlers are methods of RulesForm. The Save button has no field or name
			// and is reachable only through its handler.
			RemoveGroupButton.Click += RemoveGroup_Click;
			headerButtons.Children.Add(RemoveGroupButton);
			var saveGroupButton = new Button {
				HorizontalAlignment = HorizontalAlignment.Right,
				Content = CreateButtonContent("IconSave", CreateButtonText("Save", 5))
			};
			saveGroupButton.Click += SaveGroup_Click;
			headerButtons.Children.Add(saveGroupButton);
			GroupSettingsHeader.Children.Add(headerButtons);
			GroupSettings.Children.Add(GroupSettingsHeader);

			// Group name
			GroupName = new Grid {
				Name = "GroupName",
				ColumnDefinitions = new ColumnDefinitions("*"),
				Margin = new Thickness(10, 5, 0, 0)
			};
			Grid.SetRow(GroupName, 1);
			var namePanel = new StackPanel();
			Grid.SetColumn(namePanel, 0);
			namePanel.Children.Add(CreateLabel("Name:"));
			GroupNameTextBox = CreateTextBox("GroupNameTextBox");
			namePanel.Children.Add(GroupNameTextBox);
			GroupName.Children.Add(namePanel);
			GroupSettings.Children.Add(GroupName);

			// Explanations and add buttons
			var infoPanel = new StackPanel {
				Margin = new Thickness(10),
				Spacing = 5
			};
			Grid.SetRow(infoPanel, 2);

			// Keys starting with Loc_ are passed to CreateLabel, as are literal strings like
			// "Active:". Both go through SetLocalizedText, and the text shown is whatever the
			// localization extension yields.
			var title = CreateLabel("Loc_CustomRulesFeature");
			title.FontSize = 20;
			title.FontWeight = FontWeight.Bold;
			infoPanel.Children.Add(title);

			var description = CreateLabel("Loc_CustomRulesDescription");
			description.TextWrapping = TextWrapping.Wrap;
			infoPanel.Children.Add(description);

			var purpose = CreateLabel("Loc_CustomRulesPurpose");
			purpose.FontWeight = FontWeight.Bold;
			infoPanel.Children.Add(purpose);

			// Adds five benefit lines, each a gate icon followed by its localized label.
			foreach (var key in new[] { "Loc_EnsureQuality", "Loc_DetectBugs", "Loc_EnforceArchitecture", "Loc_MonitorComplexity", "Loc_ImproveMaintainability" }) {
				var item = new StackPanel { Orientation = Orientation.Horizontal };
				item.Children.Add(CreateIcon("IconGate"));
				var itemText = CreateLabel(key);
				itemText.VerticalAlignment = VerticalAlignment.Center;
				itemText.Margin = new Thickness(2, 0, 4, 0);
				item.Children.Add(itemText);
				infoPanel.Children.Add(item);
			}

			var addPanel = new StackPanel {
				HorizontalAlignment = HorizontalAlignment.Center,
				Orientation = Orientation.Horizontal,
				Margin = new Thickness(20)
			};

			// Each add button sits in a bordered card. The first card has no margin, and the next
			// two have a 20-pixel left margin to space the three apart.
			AddRulesGroupBorder = CreateCardBorder("AddRulesGroupBorder", new Thickness(0));
			var addGroupText = CreateButtonText("Loc_AddRulesGroup", 10);
			// Wrapping lets the longer localized caption fit within the 200 by 60 button.
			addGroupText.TextWrapping = TextWrapping.Wrap;
			AddGroup = new Button {
				Name = "AddGroup",
				Width = 200,
				Height = 60,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Center,
				Content = CreateButtonContent("IconRuleIssues", addGroupText)
			};
			AddGroup.Click += AddGroup_Click;
			AddRulesGroupBorder.Child = AddGroup;
			addPanel.Children.Add(AddRulesGroupBorder);

			AddRuleBorder = CreateCardBorder("AddRuleBorder", new Thickness(20, 0, 0, 0));
			AddRule = new Button {
				Name = "AddRule",
				Width = 200,
				Height = 60,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
				Content = CreateButtonContent("IconRule", CreateButtonText("Loc_AddRule", 10))
			};
			AddRule.Click += AddRule_Click;
			AddRuleBorder.Child = AddRule;
			addPanel.Children.Add(AddRuleBorder);

			AddQueryBorder = CreateCardBorder("AddQueryBorder", new Thickness(20, 0, 0, 0));
			AddQuery = new Button {
				Name = "AddQuery",
				Width = 200,
				Height = 60,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
				Content = CreateButtonContent("IconQuery", CreateButtonText("Add Query", 10))
			};
			AddQuery.Click += AddQuery_Click;
			AddQueryBorder.Child = AddQuery;
			addPanel.Children.Add(AddQueryBorder);

			infoPanel.Children.Add(addPanel);
			GroupSettings.Children.Add(infoPanel);

			return GroupSettings;
		}

		/// <summary>
		/// Builds the rule panel: a header with the Active switch, a severity readout with a help
		/// tooltip, and Remove and Save buttons, then the ID and name fields, then the CodeQuery
		/// editor. It assigns the rule-related fields. The panel's visibility is left at its
		/// default, which is visible.
		/// </summary>
		private Grid BuildRuleSettings() {
			RuleSettings = new Grid {
				Name = "RuleSettings",
				Margin = new Thickness(5, 5, 5, 0),
				RowDefinitions = new RowDefinitions("Auto,Auto,*")
			};
			Grid.SetColumn(RuleSettings, 1);
			WithResource(RuleSettings, Panel.BackgroundProperty, "CardBackground");

			// Header
			var header = new Grid();
			Grid.SetRow(header, 0);

			var statusPanel = new StackPanel { Orientation = Orientation.Horizontal };
			var activeLabel = CreateLabel("Active:");
			activeLabel.VerticalAlignment = VerticalAlignment.Center;
			activeLabel.Margin = new Thickness(0, 0, 10, 0);
			statusPanel.Children.Add(activeLabel);
			ActiveToggleSwitch = CreateToggleSwitch("ActiveToggleSwitch");
			statusPanel.Children.Add(ActiveToggleSwitch);
			var severityLabel = CreateLabel("Severity:");
			severityLabel.VerticalAlignment = VerticalAlignment.Center;
			severityLabel.Margin = new Thickness(20, 0, 10, 0);
			statusPanel.Children.Add(severityLabel);
			// SeverityValue starts empty, and it has a name so other code can set its text.
			SeverityValue = new TextBlock {
				Name = "SeverityValue",
				FontWeight = FontWeight.SemiBold,
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(0, 0, 10, 0)
			};
			WithResource(SeverityValue, TextBlock.ForegroundProperty, "TextPrimary");
			statusPanel.Children.Add(SeverityValue);
			var severityIcon = CreateIcon("IconFix");
			// The tooltip is a rich TextBlock rather than a plain string, so the example query can
			// show colored keywords.
			ToolTip.SetTip(severityIcon, CreateSeverityHelp());
			statusPanel.Children.Add(severityIcon);
			header.Children.Add(statusPanel);

			var headerButtons = new StackPanel {
				Orientation = Orientation.Horizontal,
				HorizontalAlignment = HorizontalAlignment.Right
			};
			Grid.SetColumn(headerButtons, 1);
			RemoveButton = new Button {
				Name = "RemoveButton",
				HorizontalAlignment = HorizontalAlignment.Right,
				Content = CreateButtonContent("IconCancel", CreateButtonText("Remove", 5))
			};
			RemoveButton.Click += Remove_Click;
			headerButtons.Children.Add(RemoveButton);
			var saveButton = new Button {
				HorizontalAlignment = HorizontalAlignment.Right,
				Margin = new Thickness(5, 0, 0, 0),
				Content = CreateButtonContent("IconSave", CreateButtonText("Save", 5))
			};
			saveButton.Click += Save_Click;
			headerButtons.Children.Add(saveButton);
			header.Children.Add(headerButtons);
			RuleSettings.Children.Add(header);

			// Rule id and name
			var identity = new Grid { ColumnDefinitions = new ColumnDefinitions("200,*") };
			Grid.SetRow(identity, 1);
			var idPanel = new StackPanel();
			Grid.SetColumn(idPanel, 0);
			idPanel.Children.Add(CreateLabel("Rule ID:"));
			RuleIdTextBox = CreateTextBox("RuleIdTextBox");
			idPanel.Children.Add(RuleIdTextBox);
			identity.Children.Add(idPanel);
			var namePanel = new StackPanel { Margin = new Thickness(5, 0, 0, 0) };
			Grid.SetColumn(namePanel, 1);
			namePanel.Children.Add(CreateLabel("Name:"));
			NameTextBox = CreateTextBox("NameTextBox");
			namePanel.Children.Add(NameTextBox);
			identity.Children.Add(namePanel);
			RuleSettings.Children.Add(identity);

			// Query editor
			var queryGrid = new Grid {
				HorizontalAlignment = HorizontalAlignment.Stretch,
				VerticalAlignment = VerticalAlignment.Stretch,
				Margin = new Thickness(0, 5, 0, 0)
			};
			Grid.SetRow(queryGrid, 3);
			CodeQuery = new Components.CodeQuery { Name = "CodeQuery" };
			queryGrid.Children.Add(CodeQuery);
			RuleSettings.Children.Add(queryGrid);

			return RuleSettings;
		}

		/// <summary>
		/// Builds a monospace help text showing how a query sets severity. Keywords are colored
		/// through CreateKeywordRun, and the severity assignment is shown in bold. Inlines is
		/// dereferenced with the null-forgiving operator, so a newly created TextBlock is assumed
		/// to have an inline collection.
		/// </summary>
		private static TextBlock CreateSeverityHelp() {
			var help = new TextBlock {
				FontFamily = new FontFamily("Consolas, Courier New, Monospace"),
				TextWrapping = TextWrapping.Wrap
			};
			WithResource(help, TextBlock.ForegroundProperty, "TextPrimary");
			var inlines = help.Inlines!;
			inlines.Add(new Run { Text = "The severity is set from the query code:" });
			inlines.Add(new LineBreak());
			inlines.Add(CreateKeywordRun("warnif"));
			inlines.Add(" ");
			inlines.Add(new Run { Text = " count > 0" });
			inlines.Add(new LineBreak());
			inlines.Add(CreateKeywordRun("from"));
			inlines.Add(" ");
			inlines.Add(new Run { Text = " m in Methods where m.CyclomaticComplexity > 15" });
			inlines.Add(new LineBreak());
			inlines.Add(CreateKeywordRun("select"));
			inlines.Add(" ");
			inlines.Add(CreateKeywordRun(" new"));
			inlines.Add(" ");
			inlines.Add(new Run { Text = " { m, m.CyclomaticComplexity, " });
			inlines.Add(" ");
			inlines.Add(new Run { Text = "Severity = Severity.High", FontWeight = FontWeight.Bold });
			inlines.Add(" ");
			inlines.Add(new Run { Text = " }" });
			return help;
		}

		/// <summary>
		/// Keyword runs take their foreground from the link brush resource, so they keep tracking
		/// theme changes after the tooltip is built.
		/// </summary>
		private static Run CreateKeywordRun(string text) {
			var run = new Run { Text = text };
			WithResource(run, TextElement.ForegroundProperty, "LinkForeground");
			return run;
		}

		/// <summary>
		/// Binds the property to a dynamic resource by key rather than reading the resource once,
		/// so the value updates whenever the resource dictionary changes, for example when the
		/// theme switches. The target is returned for chaining, though callers here discard it.
		/// </summary>
		private static T WithResource<T>(T target, AvaloniaProperty property, string key) where T : AvaloniaObject {
			target.Bind(property, new DynamicResourceExtension(key));
			return target;
		}

		/// <summary>
		/// A new LocExtension is asked for its value with no service provider. A binding result is
		/// bound to Text so it can update later, and any other result is assigned once as a string.
		/// A null result leaves Text null.
		/// </summary>
		private static void SetLocalizedText(TextBlock textBlock, string key) {
			var value = new LocExtension(key).ProvideValue(null!);
			if (value is IBinding binding) {
				textBlock.Bind(TextBlock.TextProperty, binding);
			} else {
				textBlock.Text = value?.ToString();
			}
		}

		/// <summary>
		/// Every label gets both localized text and the primary text brush, which is why panel
		/// labels need no separate foreground setup.
		/// </summary>
		private static TextBlock CreateLabel(string key) {
			var textBlock = new TextBlock();
			SetLocalizedText(textBlock, key);
			WithResource(textBlock, TextBlock.ForegroundProperty, "TextPrimary");
			return textBlock;
		}

		/// <summary>
		/// Wraps CreateLabel for button captions: centered, 14-point, with only a left margin, so
		/// the caption sits after the icon. Header buttons use a 5-pixel gap and the large add
		/// buttons use 10.
		/// </summary>
		private static TextBlock CreateButtonText(string key, double leftMargin) {
			var textBlock = CreateLabel(key);
			textBlock.HorizontalAlignment = HorizontalAlignment.Center;
			textBlock.VerticalAlignment = VerticalAlignment.Center;
			textBlock.FontSize = 14;
			textBlock.Margin = new Thickness(leftMargin, 0, 0, 0);
			return textBlock;
		}

		/// <summary>
		/// Icons are fixed at 16 by 16 and take their image from the resource with the given key,
		/// so a missing key leaves the image empty rather than throwing here.
		/// </summary>
		private static Image CreateIcon(string key) {
			var image = new Image {
				VerticalAlignment = VerticalAlignment.Center,
				Width = 16,
				Height = 16
			};
			WithResource(image, Image.SourceProperty, key);
			return image;
		}

		/// <summary>
		/// The button content is an icon followed by a caption in a horizontal stack. The caller
		/// builds the caption so it can adjust wrapping or spacing first.
		/// </summary>
		private static StackPanel CreateButtonContent(string iconKey, TextBlock text) {
			var panel = new StackPanel { Orientation = Orientation.Horizontal };
			panel.Children.Add(CreateIcon(iconKey));
			panel.Children.Add(text);
			return panel;
		}

		/// <summary>
		/// Empty On and Off contents hide the switch's built-in state labels, so only the
		/// neighboring label describes it. Every switch starts checked.
		/// </summary>
		private static ToggleSwitch CreateToggleSwitch(string name) {
			var toggleSwitch = new ToggleSwitch {
				Name = name,
				IsChecked = true,
				OnContent = "",
				OffContent = ""
			};
			WithResource(toggleSwitch, TemplatedControl.ForegroundProperty, "TextPrimary");
			return toggleSwitch;
		}

		/// <summary>
		/// The text box foreground, background and border all come from theme resources, so it
		/// matches the card behind it.
		/// </summary>
		private static TextBox CreateTextBox(string name) {
			var textBox = new TextBox { Name = name };
			WithResource(textBox, TemplatedControl.ForegroundProperty, "TextPrimary");
			WithResource(textBox, TemplatedControl.BackgroundProperty, "CardBackground");
			WithResource(textBox, TemplatedControl.BorderBrushProperty, "BorderBrushDefault");
			return textBox;
		}

		/// <summary>
		/// Builds a rounded card with a 1-pixel themed border around a single child. The caller
		/// supplies the margin to place it within its row.
		/// </summary>
		private static Border CreateCardBorder(string name, Thickness margin) {
			var border = new Border {
				Name = name,
				BorderThickness = new Thickness(1),
				Margin = margin,
				CornerRadius = new CornerRadius(6),
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center
			};
			WithResource(border, Border.BorderBrushProperty, "BorderBrushDefault");
			WithResource(border, Border.BackgroundProperty, "CardBackground");
			return border;
		}
	}
}
