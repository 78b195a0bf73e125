using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Styling;
using Avalonia.Threading;
using AvaloniaEdit;
using System;
using System.Linq;
using System.Threading.Tasks;
using GalveNo.API;
using GalveNo.GUI.Components;
using GalveNo.GUI.Helpers;
using Path = Avalonia.Controls.Shapes.Path;


namespace GalveNo.GUI
{
    public partial class PromptAssistantPage : UserControl
    {
        /// <summary>
        /// Triangle path 8 units wide and 4 tall, which matches the Width and Height given to every
        /// arrow Path in CreateDropDownArrow, so the shape is drawn unscaled.
        /// </summary>
        private const string DropDownArrowGeometry = "M 0 0 L 4 4 L 8 0 Z";

        internal Button ChooseMethodButton;
        internal Popup SearchPopup;
        internal CodeSearch codeSearch;
        internal Button TaskButton;
        internal RadioButton TaskExplain;
        internal RadioButton TaskResolveIssue;
        internal RadioButton TaskRefactor;
        internal RadioButton TaskDocument;
        internal RadioButton TaskGenerateUnitTests;
        internal RadioButton TaskEnrichContext;
        internal Button FocusButton;
        internal RadioButton FocusGeneral;
        internal RadioButton FocusPerformance;
        internal RadioButton FocusMaintainability;
        internal RadioButton FocusSecurity;
        internal Button ResponseStyleButton;
        internal RadioButton StyleBulletSummary;
        internal RadioButton StyleConciseExplanation;
        internal RadioButton StyleDetailedAnalysis;
        internal RadioButton StyleCodeOnly;
        internal TextBox Feature;
        internal TextBox Intent;
        internal TextBox OtherTags;
        internal CheckBox ChkPreservePublicAPI;
        internal CheckBox ChkPreserveBehavior;
        internal CheckBox ChkMinimalChanges;
        internal CheckBox ChkHighlightRisks;
        internal TextBox TxtMaxTokens;
        internal Button CopyToClipBoard;
        internal Popup IssuesPopup;
        internal QueryDataGrid IssuesGrid;
        internal TextBlock TxtSelectedOptions;
        internal TextEditor PromptTextBlock;
        internal GridSplitter splitter;
        internal Button ResetContext;
        internal CheckBox ChkMetricComplexity;
        internal CheckBox ChkMetricLOC;
        internal CheckBox ChkMetricMaintainability;
        internal CheckBox ChkMetricEfferentCoupling;
        internal CheckBox ChkMetricAfferentCoupling;
        internal CheckBox ChkCalledSignatures;
        internal CheckBox ChkCallingSignatures;
        internal CheckBox ChkCalledBodies;
        internal CheckBox ChkCallingBodies;
        internal CheckBox ChkIssueCritical;
        internal CheckBox ChkIssueHigh;
        internal CheckBox ChkIssueMedium;
        internal CheckBox ChkIssueLow;

        /// <summary>
        /// Builds the whole page in code. Every control the rest of the class touches is created
        /// here, given a Name and registered in one NameScope, so lookups by name work once the
        /// scope is attached and completed.
        /// </summary>
        private void InitializeComponent()
        {
            var nameScope = new NameScope();

            MinWidth = 800;
            BindResource(this, BackgroundProperty, "DashboardBackground");

            var layoutGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,*") };
            Content = new Border { Margin = new Thickness(10), Child = layoutGrid };

            layoutGrid.Children.Add(BuildToolbar(nameScope));
            layoutGrid.Children.Add(BuildIssuesPopup(nameScope));
            layoutGrid.Children.Add(BuildPromptArea(nameScope));

            NameScope.SetNameScope(this, nameScope);
            nameScope.Complete();
        }

        /// <summary>
        /// Row 0 of the page: icon, title, method chooser, the three option drop-downs, the
        /// constraints drop-down and the copy button, in that order from left to right.
        /// </summary>
        private Border BuildToolbar(NameScope nameScope)
        {
            var toolbar = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 4,
                Margin = new Thickness(4, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            };

            var wizardIcon = CreateIcon("IconWizard");
            wizardIcon.VerticalAlignment = VerticalAlignment.Center;
            wizardIcon.Margin = new Thickness(0, 0, 0, 2);
            toolbar.Children.Add(wizardIcon);

            var title = CreateLabel("AI Prompt Builder : ");
            title.VerticalAlignment = VerticalAlignment.Center;
            title.Margin = new Thickness(0, 0, 0, 2);
            toolbar.Children.Add(title);

            toolbar.Children.Add(BuildMethodChooser(nameScope));
            toolbar.Children.Add(BuildTaskButton(nameScope));
            toolbar.Children.Add(BuildFocusButton(nameScope));
            toolbar.Children.Add(BuildResponseStyleButton(nameScope));
            toolbar.Children.Add(BuildConstraintsButton(nameScope));
            toolbar.Children.Add(BuildCopyButton(nameScope));

            var toolbarBorder = new Border { BorderThickness = new Thickness(1), Child = toolbar };
            BindResource(toolbarBorder, Border.BackgroundProperty, "ToolbarBackground");
            BindResource(toolbarBorder, Border.BorderBrushProperty, "BorderBrushDefault");
            Grid.SetRow(toolbarBorder, 0);
            return toolbarBorder;
        }

        /// <summary>
        /// ChooseMethodButton must be assigned before CreateAnchoredPopup runs below, because the
        /// popup captures the field's current value as its anchor.
        /// </summary>
        private StackPanel BuildMethodChooser(NameScope nameScope)
        {
            var chooser = new StackPanel { Spacing = 2, Orientation = Orientation.Horizontal };

            ChooseMethodButton = Named(new Button(), "ChooseMethodButton", nameScope);
            var buttonContent = new StackPanel { Orientation = Orientation.Horizontal };

            var methodIcon = CreateIcon("IconMethod");
            methodIcon.VerticalAlignment = VerticalAlignment.Bottom;
            buttonContent.Children.Add(methodIcon);

            var chooseMethodText = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            // The localisation extension is evaluated with no service provider. It can return
            // either a binding, which keeps the text in step with the language, or a plain string,
            // so both cases are handled.
            object localizedText = new LocExtension("ChooseMethod").ProvideValue(null!);
            if (localizedText is IBinding localizedBinding)
                chooseMethodText.Bind(TextBlock.TextProperty, localizedBinding);
            else
                chooseMethodText.Text = localizedText as string;
            BindResource(chooseMethodText, TextBlock.ForegroundProperty, "TextPrimary");
            buttonContent.Children.Add(chooseMethodText);

            buttonContent.Children.Add(CreateDropDownArrow(new Thickness(4, 2, 2, 0)));
            ChooseMethodButton.Content = buttonContent;
            chooser.Children.Add(ChooseMethodButton);

            // The search popup lives beside the button in the same panel. Light dismiss closes it
            // on any click outside, so no close button is needed.
            SearchPopup = Named(CreateAnchoredPopup(650, 450), "SearchPopup", nameScope);
            codeSearch = Named(new CodeSearch(), "codeSearch", nameScope);
            SearchPopup.Child = CreatePopupFrame(codeSearch);
            chooser.Children.Add(SearchPopup);

            return chooser;
        }

        /// <summary>
        /// No GroupName is set on these radios. Avalonia then groups radio buttons by their parent
        /// panel, so each flyout's StackPanel forms its own exclusive group. Moving a radio into
        /// another panel would merge or split the groups.
        /// </summary>
        private Button BuildTaskButton(NameScope nameScope)
        {
            TaskButton = Named(new Button(), "TaskButton", nameScope);

            // The header TextBlock sits in the same panel as the radios. It is not a RadioButton,
            // so it does not affect the grouping.
            var options = new StackPanel { Spacing = 6 };
            options.Children.Add(CreateHeader("Task"));
            TaskExplain = CreateRadio("TaskExplain", "Explain", nameScope);
            options.Children.Add(TaskExplain);
            TaskResolveIssue = CreateRadio("TaskResolveIssue", "Resolve Issue", nameScope);
            options.Children.Add(TaskResolveIssue);
            TaskRefactor = CreateRadio("TaskRefactor", "Refactor", nameScope);
            options.Children.Add(TaskRefactor);
            TaskDocument = CreateRadio("TaskDocument", "Document", nameScope);
            options.Children.Add(TaskDocument);
            TaskGenerateUnitTests = CreateRadio("TaskGenerateUnitTests", "Generate Unit Tests", nameScope);
            options.Children.Add(TaskGenerateUnitTests);
            TaskEnrichContext = CreateRadio("TaskEnrichContext", "Enrich Context", nameScope);
            options.Children.Add(TaskEnrichContext);

            TaskButton.Flyout = CreateOptionsFlyout(options);
            TaskButton.Content = CreateDropDownContent("IconTask", new Thickness(0, 1, 0, 0), "Task");
            return TaskButton;
        }

        private Button BuildFocusButton(NameScope nameScope)
        {
            FocusButton = Named(new Button(), "FocusButton", nameScope);

            var options = new StackPanel { Spacing = 6 };
            options.Children.Add(CreateHeader("Focus"));
            FocusGeneral = CreateRadio("FocusGeneral", "General", nameScope);
            options.Children.Add(FocusGeneral);
            FocusPerformance = CreateRadio("FocusPerformance", "Performance", nameScope);
            options.Children.Add(FocusPerformance);
            FocusMaintainability = CreateRadio("FocusMaintainability", "Maintainability", nameScope);
            options.Children.Add(FocusMaintainability);
            FocusSecurity = CreateRadio("FocusSecurity", "Security", nameScope);
            options.Children.Add(FocusSecurity);

            FocusButton.Flyout = CreateOptionsFlyout(options);
            FocusButton.Content = CreateDropDownContent("IconFocus", new Thickness(0, 2, 0, 0), "Focus");
            return FocusButton;
        }

        private Button BuildResponseStyleButton(NameScope nameScope)
        {
            ResponseStyleButton = Named(new Button(), "ResponseStyleButton", nameScope);

            var options = new StackPanel { Spacing = 6 };
            options.Children.Add(CreateHeader("Response Style"));
            StyleBulletSummary = CreateRadio("StyleBulletSummary", "Bullet Summary", nameScope);
            options.Children.Add(StyleBulletSummary);
            StyleConciseExplanation = CreateRadio("StyleConciseExplanation", "Concise Explanation", nameScope);
            options.Children.Add(StyleConciseExplanation);
            StyleDetailedAnalysis = CreateRadio("StyleDetailedAnalysis", "Detailed Analysis", nameScope);
            options.Children.Add(StyleDetailedAnalysis);
            StyleCodeOnly = CreateRadio("StyleCodeOnly", "Code Only", nameScope);
            options.Children.Add(StyleCodeOnly);

            // The tag boxes share the panel with the style radios but are not radios, so a style
            // choice stays exclusive.
            options.Children.Add(CreateLabel("Tags:"));
            Feature = CreateInputBox("Feature", 150, nameScope);
            options.Children.Add(CreateTagRow("Feature:", Feature));
            Intent = CreateInputBox("Intent", 150, nameScope);
            options.Children.Add(CreateTagRow("Intent:", Intent));
            OtherTags = CreateInputBox("OtherTags", 150, nameScope);
            options.Children.Add(CreateTagRow("Others:", OtherTags));

            ResponseStyleButton.Flyout = CreateOptionsFlyout(options);
            ResponseStyleButton.Content = CreateDropDownContent("IconResponse", new Thickness(0, 2, 0, 0), "Response Style");
            return ResponseStyleButton;
        }

        /// <summary>
        /// This button is not registered by name and is not kept in a field. Its values are reached
        /// only through the named checkboxes and TxtMaxTokens inside its flyout.
        /// </summary>
        private Button BuildConstraintsButton(NameScope nameScope)
        {
            var constraintsButton = new Button();

            var options = new StackPanel { Spacing = 6, Width = 220 };
            options.Children.Add(CreateHeader("Constraints"));
            ChkPreservePublicAPI = CreateCheckBox("ChkPreservePublicAPI", "Preserve Public API", nameScope);
            options.Children.Add(ChkPreservePublicAPI);
            ChkPreserveBehavior = CreateCheckBox("ChkPreserveBehavior", "Preserve Behavior", nameScope);
            options.Children.Add(ChkPreserveBehavior);
            ChkMinimalChanges = CreateCheckBox("ChkMinimalChanges", "Minimal Changes", nameScope);
            options.Children.Add(ChkMinimalChanges);
            ChkHighlightRisks = CreateCheckBox("ChkHighlightRisks", "Highlight Risks", nameScope);
            options.Children.Add(ChkHighlightRisks);
            options.Children.Add(CreateLabel("Max Tokens:"));
            // This is free text. Nothing here restricts input to digits, so whatever reads it has
            // to cope with empty or non-numeric values.
            TxtMaxTokens = CreateInputBox("TxtMaxTokens", 100, nameScope);
            options.Children.Add(TxtMaxTokens);

            constraintsButton.Flyout = CreateOptionsFlyout(options);
            constraintsButton.Content = CreateDropDownContent("IconConstraints", new Thickness(0, 2, 0, 0), "Constraints");
            return constraintsButton;
        }

        private Button BuildCopyButton(NameScope nameScope)
        {
            CopyToClipBoard = Named(new Button
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0)
            }, "CopyToClipBoard", nameScope);

            var content = new StackPanel { Orientation = Orientation.Horizontal };

            var copyIcon = CreateIcon("IconCopy");
            copyIcon.VerticalAlignment = VerticalAlignment.Center;
            copyIcon.Margin = new Thickness(0, 2, 0, 0);
            content.Children.Add(copyIcon);

            var copyText = CreateLabel("Copy Prompt");
            copyText.Margin = new Thickness(3, 0, 3, 0);
            copyText.VerticalAlignment = VerticalAlignment.Center;
            content.Children.Add(copyText);

            CopyToClipBoard.Content = content;
            return CopyToClipBoard;
        }

        /// <summary>
        /// Shares the method button as its anchor through CreateAnchoredPopup, so it opens below
        /// the chooser rather than below any issue control.
        /// </summary>
        private Popup BuildIssuesPopup(NameScope nameScope)
        {
            IssuesPopup = Named(CreateAnchoredPopup(600, 350), "IssuesPopup", nameScope);
            IssuesGrid = Named(new QueryDataGrid(), "IssuesGrid", nameScope);
            IssuesPopup.Child = CreatePopupFrame(IssuesGrid);
            return IssuesPopup;
        }

        private Border BuildPromptArea(NameScope nameScope)
        {
            // Columns are editor (star), splitter (Auto) and context panel (Auto, fixed at 300
            // wide). The editor absorbs all the remaining width when the window resizes.
            var areaGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("*,Auto,Auto") };
            areaGrid.Children.Add(BuildPromptEditor(nameScope));
            areaGrid.Children.Add(BuildSplitter(nameScope));
            areaGrid.Children.Add(BuildContextOptions(nameScope));

            var areaBorder = new Border { BorderThickness = new Thickness(1), Child = areaGrid };
            Grid.SetRow(areaBorder, 1);
            BindResource(areaBorder, Border.BorderBrushProperty, "BorderBrushDefault");
            BindResource(areaBorder, Border.BackgroundProperty, "CardBackground");
            return areaBorder;
        }

        private Grid BuildPromptEditor(NameScope nameScope)
        {
            var editorGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,*") };
            Grid.SetColumn(editorGrid, 0);

            // Height 30 matches the spacer row in BuildContextOptions, so the editor and the
            // context panel start at the same vertical offset.
            var optionsBar = new StackPanel { Orientation = Orientation.Horizontal, Height = 30 };
            Grid.SetRow(optionsBar, 0);
            TxtSelectedOptions = Named(new TextBlock
            {
                Margin = new Thickness(10, 0, 0, 0),
                VerticalAlignment = VerticalAlignment.Center
            }, "TxtSelectedOptions", nameScope);
            BindResource(TxtSelectedOptions, TextBlock.ForegroundProperty, "TextPrimary");
            optionsBar.Children.Add(TxtSelectedOptions);
            editorGrid.Children.Add(optionsBar);

            PromptTextBlock = Named(new TextEditor
            {
                FontFamily = new FontFamily("Consolas"),
                FontSize = 14,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            }, "PromptTextBlock", nameScope);
            BindResource(PromptTextBlock, TemplatedControl.ForegroundProperty, "TextPrimary");
            BindResource(PromptTextBlock, TemplatedControl.BackgroundProperty, "CardBackground");

            var editorBorder = new Border { BorderThickness = new Thickness(0, 1, 1, 1), Child = PromptTextBlock };
            Grid.SetRow(editorBorder, 1);
            BindResource(editorBorder, Border.BorderBrushProperty, "BorderBrushDefault");
            editorGrid.Children.Add(editorBorder);

            return editorGrid;
        }

        private GridSplitter BuildSplitter(NameScope nameScope)
        {
            // The brush is white with zero alpha, so the splitter is invisible. Its Background is
            // still non-null, so it still receives pointer hits across its 3-pixel width.
            splitter = Named(new GridSplitter
            {
                Width = 3,
                Height = 80,
                ResizeDirection = GridResizeDirection.Columns,
                Background = new ImmutableSolidColorBrush(0x00FFFFFFu),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Stretch
            }, "splitter", nameScope);
            Grid.SetColumn(splitter, 1);

            // Replaces the GridSplitter template with a bare Border bound to Background, so the
            // default theme look is dropped and only the transparent strip remains. The style is
            // added to the splitter itself and affects no other GridSplitter.
            var splitterStyle = new Style(selector => selector.OfType<GridSplitter>());
            splitterStyle.Setters.Add(new Setter(TemplatedControl.TemplateProperty,
                new FuncControlTemplate<GridSplitter>((_, _) => new Border
                {
                    [!Border.BackgroundProperty] = new TemplateBinding(TemplatedControl.BackgroundProperty)
                })));
            splitter.Styles.Add(splitterStyle);

            return splitter;
        }

        private Grid BuildContextOptions(NameScope nameScope)
        {
            // Fixed width of 300; the splitter only moves space between Auto and star columns, so
            // this width bounds the panel.
            var contextGrid = new Grid { RowDefinitions = new RowDefinitions("Auto,*"), Width = 300 };
            Grid.SetColumn(contextGrid, 2);

            // Empty on purpose: its 30-pixel height mirrors the options bar above the editor to
            // keep the two columns aligned.
            var spacer = new StackPanel { Orientation = Orientation.Horizontal, Height = 30 };
            Grid.SetRow(spacer, 0);
            contextGrid.Children.Add(spacer);

            var sections = new StackPanel();
            sections.Children.Add(BuildContextHeader(nameScope));

            sections.Children.Add(CreateSectionHeader("Code Metrics", new Thickness(0, 0, 0, 1)));
            var metrics = new StackPanel { Spacing = 4, Margin = new Thickness(4, 0, 0, 8) };
            ChkMetricComplexity = CreateContextCheckBox("ChkMetricComplexity", "Cyclomatic Complexity", nameScope);
            metrics.Children.Add(ChkMetricComplexity);
            ChkMetricLOC = CreateContextCheckBox("ChkMetricLOC", "Lines of Code (LOC)", nameScope);
            metrics.Children.Add(ChkMetricLOC);
            ChkMetricMaintainability = CreateContextCheckBox("ChkMetricMaintainability", "Maintainability Index", nameScope);
            metrics.Children.Add(ChkMetricMaintainability);
            ChkMetricEfferentCoupling = CreateContextCheckBox("ChkMetricEfferentCoupling", "Efferent Coupling", nameScope);
            metrics.Children.Add(ChkMetricEfferentCoupling);
            ChkMetricAfferentCoupling = CreateContextCheckBox("ChkMetricAfferentCoupling", "Afferent Coupling", nameScope);
            metrics.Children.Add(ChkMetricAfferentCoupling);
            sections.Children.Add(metrics);

            sections.Children.Add(CreateSectionHeader("Code Design", new Thickness(0, 1, 0, 1)));
            var design = new StackPanel { Spacing = 4, Margin = new Thickness(4, 0, 0, 8) };
            ChkCalledSignatures = CreateContextCheckBox("ChkCalledSignatures", "Called Methods — Signatures", nameScope);
            design.Children.Add(ChkCalledSignatures);
            ChkCallingSignatures = CreateContextCheckBox("ChkCallingSignatures", "Calling Methods — Signatures", nameScope);
            design.Children.Add(ChkCallingSignatures);
            ChkCalledBodies = CreateContextCheckBox("ChkCalledBodies", "Called Methods — Full Body", nameScope);
            design.Children.Add(ChkCalledBodies);
            ChkCallingBodies = CreateContextCheckBox("ChkCallingBodies", "Calling Methods — Full Body", nameScope);
            design.Children.Add(ChkCallingBodies);
            sections.Children.Add(design);

            sections.Children.Add(CreateSectionHeader("Quality Issues", new Thickness(0, 1, 0, 1)));
            var issues = new StackPanel { Spacing = 4, Margin = new Thickness(4, 0, 0, 0) };
            ChkIssueCritical = CreateContextCheckBox("ChkIssueCritical", "Critical", nameScope);
            issues.Children.Add(ChkIssueCritical);
            ChkIssueHigh = CreateContextCheckBox("ChkIssueHigh", "High", nameScope);
            issues.Children.Add(ChkIssueHigh);
            ChkIssueMedium = CreateContextCheckBox("ChkIssueMedium", "Medium", nameScope);
            issues.Children.Add(ChkIssueMedium);
            ChkIssueLow = CreateContextCheckBox("ChkIssueLow", "Low", nameScope);
            issues.Children.Add(ChkIssueLow);
            sections.Children.Add(issues);

            var optionsBorder = new Border
            {
                BorderThickness = new Thickness(1),
                Child = new ScrollViewer { Content = sections }
            };
            Grid.SetRow(optionsBorder, 1);
            BindResource(optionsBorder, Border.BackgroundProperty, "CardBackground");
            BindResource(optionsBorder, Border.BorderBrushProperty, "BorderBrushDefault");
            contextGrid.Children.Add(optionsBorder);

            return contextGrid;
        }

        /// <summary>
        /// Header for the context panel. "Reset to" opens a menu of three presets, and each preset
        /// clears and rebuilds the context through the Select handlers.
        /// </summary>
        private Border BuildContextHeader(NameScope nameScope)
        {
            var header = new StackPanel { Orientation = Orientation.Horizontal };

            var contextLabel = CreateLabel("Context:");
            contextLabel.VerticalAlignment = VerticalAlignment.Center;
            contextLabel.Margin = new Thickness(5, 0, 0, 0);
            header.Children.Add(contextLabel);

            ResetContext = Named(new Button
            {
                Height = 24,
                Padding = new Thickness(2, 0, 2, 0),
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(2, 0, 0, 0)
            }, "ResetContext", nameScope);

            var contextMenu = new MenuFlyout { Placement = PlacementMode.BottomEdgeAlignedLeft };
            var noContextItem = new MenuItem { Header = "No Context" };
            noContextItem.Click += SelectNoContext;
            contextMenu.Items.Add(noContextItem);
            var lightContextItem = new MenuItem { Header = "Light Context" };
            lightContextItem.Click += SelectLightContext;
            contextMenu.Items.Add(lightContextItem);
            var richContextItem = new MenuItem { Header = "Rich Context" };
            richContextItem.Click += SelectRichContext;
            contextMenu.Items.Add(richContextItem);
            ResetContext.Flyout = contextMenu;

            var resetContent = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 4,
                VerticalAlignment = VerticalAlignment.Center
            };
            resetContent.Children.Add(CreateIcon("IconSwapHeaders"));
            var resetLabel = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
            BindResource(resetLabel, TextBlock.ForegroundProperty, "TextPrimary");
            // Inlines is declared nullable; a freshly created TextBlock supplies a collection, so
            // the null-forgiving operator is used.
            resetLabel.Inlines!.Add("Reset to");
            resetContent.Children.Add(resetLabel);
            resetContent.Children.Add(CreateDropDownArrow(new Thickness(2, 0, 2, 0)));
            ResetContext.Content = resetContent;

            header.Children.Add(ResetContext);

            var headerBorder = new Border { BorderThickness = new Thickness(1), Child = header };
            BindResource(headerBorder, Border.BackgroundProperty, "SectionHeaderBackground");
            BindResource(headerBorder, Border.BorderBrushProperty, "BorderBrushDefault");
            return headerBorder;
        }

        /// <summary>
        /// Sets Name and registers it in one step so the two cannot drift apart. Registering the
        /// same name twice in a scope is rejected, so every name passed here must be unique on the
        /// page.
        /// </summary>
        private static T Named<T>(T element, string name, NameScope nameScope) where T : StyledElement
        {
            element.Name = name;
            nameScope.Register(name, element);
            return element;
        }

        /// <summary>
        /// The binding follows the resource observable rather than reading the value once. Theme or
        /// resource changes therefore update the control live, and a missing key yields no value
        /// instead of throwing.
        /// </summary>
        private static void BindResource(Control control, AvaloniaProperty property, string key)
        {
            control.Bind(property, control.GetResourceObservable(key));
        }

        private static Image CreateIcon(string key)
        {
            var icon = new Image { Width = 16, Height = 16 };
            BindResource(icon, Image.SourceProperty, key);
            return icon;
        }

        private static TextBlock CreateLabel(string text)
        {
            var label = new TextBlock { Text = text };
            BindResource(label, TextBlock.ForegroundProperty, "TextPrimary");
            return label;
        }

        private static TextBlock CreateHeader(string text)
        {
            var header = CreateLabel(text);
            header.FontWeight = FontWeight.SemiBold;
            return header;
        }

        private static Path CreateDropDownArrow(Thickness margin)
        {
            var arrow = new Path
            {
                Data = Geometry.Parse(DropDownArrowGeometry),
                Width = 8,
                Height = 4,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = margin
            };
            BindResource(arrow, Shape.FillProperty, "TextPrimary");
            return arrow;
        }

        private static StackPanel CreateDropDownContent(string iconKey, Thickness iconMargin, string text)
        {
            var content = new StackPanel { Orientation = Orientation.Horizontal };

            var icon = CreateIcon(iconKey);
            icon.VerticalAlignment = VerticalAlignment.Center;
            icon.Margin = iconMargin;
            content.Children.Add(icon);

            var label = CreateLabel(text);
            label.Margin = new Thickness(3, 0, 3, 0);
            label.VerticalAlignment = VerticalAlignment.Center;
            content.Children.Add(label);

            content.Children.Add(CreateDropDownArrow(new Thickness(2, 2, 2, 0)));
            return content;
        }

        private static Flyout CreateOptionsFlyout(StackPanel options)
        {
            return new Flyout { Placement = PlacementMode.Bottom, Content = options };
        }

        /// <summary>
        /// Radios receive their Content as plain, non-localised text.
        /// </summary>
        private static RadioButton CreateRadio(string name, string content, NameScope nameScope)
        {
            var radio = Named(new RadioButton { Content = content }, name, nameScope);
            BindResource(radio, TemplatedControl.ForegroundProperty, "TextPrimary");
            return radio;
        }

        private static CheckBox CreateCheckBox(string name, string content, NameScope nameScope)
        {
            var checkBox = Named(new CheckBox { Content = content }, name, nameScope);
            BindResource(checkBox, TemplatedControl.ForegroundProperty, "TextPrimary");
            return checkBox;
        }

        /// <summary>
        /// Unlike CreateCheckBox, this subscribes OnContextOptionChanged. The handler then fires
        /// for every change, including changes made in code, such as a reset that unticks boxes.
        /// </summary>
        private CheckBox CreateContextCheckBox(string name, string content, NameScope nameScope)
        {
            var checkBox = Named(new CheckBox { Content = content }, name, nameScope);
            checkBox.IsCheckedChanged += OnContextOptionChanged;
            checkBox.FontSize = 14;
            checkBox.Padding = new Thickness(2);
            BindResource(checkBox, TemplatedControl.ForegroundProperty, "TextPrimary");
            return checkBox;
        }

        private static TextBox CreateInputBox(string name, double width, NameScope nameScope)
        {
            var box = Named(new TextBox { Width = width }, name, nameScope);
            BindResource(box, TemplatedControl.ForegroundProperty, "TextPrimary");
            BindResource(box, TemplatedControl.BackgroundProperty, "CardBackground");
            BindResource(box, TemplatedControl.BorderBrushProperty, "BorderBrushDefault");
            return box;
        }

        private static StackPanel CreateTagRow(string label, TextBox box)
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            var caption = CreateLabel(label);
            caption.VerticalAlignment = VerticalAlignment.Center;
            caption.Width = 80;
            row.Children.Add(caption);
            row.Children.Add(box);
            return row;
        }

        private static Border CreateSectionHeader(string text, Thickness borderThickness)
        {
            var title = CreateHeader(text);
            title.FontSize = 13;

            var header = new Border
            {
                BorderThickness = borderThickness,
                Padding = new Thickness(4),
                Child = title
            };
            BindResource(header, Border.BackgroundProperty, "SectionHeaderBackground");
            BindResource(header, Border.BorderBrushProperty, "BorderBrushDefault");
            return header;
        }

        /// <summary>
        /// Reads ChooseMethodButton at call time, so it must run after that field is assigned. Both
        /// popups built through it share that anchor. An offset of 2 leaves a small gap below the
        /// button.
        /// </summary>
        private Popup CreateAnchoredPopup(double width, double height)
        {
            return new Popup
            {
                PlacementTarget = ChooseMethodButton,
                Placement = PlacementMode.BottomEdgeAlignedLeft,
                IsLightDismissEnabled = true,
                Width = width,
                Height = height,
                WindowManagerAddShadowHint = true,
                HorizontalOffset = 0,
                VerticalOffset = 2
            };
        }

        private static Border CreatePopupFrame(Control content)
        {
            var frame = new Border
            {
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(5),
                Padding = new Thickness(5),
                Child = content
            };
            BindResource(frame, Border.BackgroundProperty, "CardBackground");
            BindResource(frame, Border.BorderBrushProperty, "BorderBrushDefault");
            return frame;
        }

#if false // SelectNoContext, SelectLightContext and SelectRichContext are built from PromptAssistantPage.axaml.cs.
        /// <summary>
        /// Preset with no code context. Reset runs before the options are set again, so the prompt
        /// is rebuilt only from the values assigned here.
        /// </summary>
        public void SelectNoContext(object? sender, RoutedEventArgs e)
        {
            Reset();

            // Invoke runs the delegate synchronously. From a click handler this is already the UI
            // thread, so the steps run in order before the handler returns.
            Dispatcher.UIThread.Invoke(() =>
            {
                XDApplication.CPDContextController!.ClearContext();
                _contextOption = CodeContextOption.None;
                _intentOption = ResponseIntentOption.None;
                // The prompt is rendered only after the context is cleared and both options are
                // set, so the preview never reflects a half-updated state.
                XDApplication.PromptAssistantContentManager!.RenderPrompt(_promptBuilder.BuildPrompt());
            });
        }

        /// <summary>
        /// Light preset: the method together with its callers and callees, as signatures only. The
        /// body flags keep their defaults in UpdateContext.
        /// </summary>
        public void SelectLightContext(object? sender, RoutedEventArgs e)
        {
            Reset();

            Dispatcher.UIThread.Invoke(() =>
            {
                _contextOption = CodeContextOption.Method | CodeContextOption.MethodCallers | CodeContextOption.MethodCallees;
                _intentOption = ResponseIntentOption.None;

                // The context is cleared before it is refilled, so entries from an earlier preset
                // do not accumulate.
                XDApplication.CPDContextController!.ClearContext();
                // Resolves the method by name and accepts only perfect matches across all scopes.
                // The resulting value is passed straight to UpdateContext.
                var method = XDApplication.XDCurrentProject!.CurrentCodeBase.ResolveMethod("RunLinq2CQLQuery", ObjectResolveScopes.AllPerfectMatch);
                // Nested Invoke on the same thread also runs inline, so the update and the render
                // happen in sequence after the clear.
                Dispatcher.UIThread.Invoke(() =>
                {
                    XDApplication.CPDContextController!.UpdateContext(_contextOption, method);
                    XDApplication.PromptAssistantContentManager!.RenderPrompt(_promptBuilder.BuildPrompt());
                });
            });
        }

        /// <summary>
        /// Rich preset: same context flags as the light preset, but it also asks for the full
        /// bodies of both called and calling methods. That is the only difference between the two
        /// handlers.
        /// </summary>
        public void SelectRichContext(object? sender, RoutedEventArgs e)
        {
            Reset();

            Dispatcher.UIThread.Invoke(() =>
            {
                _contextOption = CodeContextOption.Method | CodeContextOption.MethodCallers | CodeContextOption.MethodCallees;
                _intentOption = ResponseIntentOption.None;

                XDApplication.CPDContextController!.ClearContext();
                var method = XDApplication.XDCurrentProject!.CurrentCodeBase.ResolveMethod("RunLinq2CQLQuery", ObjectResolveScopes.AllPerfectMatch);
                Dispatcher.UIThread.Invoke(() =>
                {
                    // Both body flags are true. This makes the prompt the largest of the three
                    // presets for the same method.
                    XDApplication.CPDContextController!.UpdateContext(_contextOption, method, includeCalledMethodsBodies: true, includeCallingMethodsBodies: true);
                    XDApplication.PromptAssistantContentManager!.RenderPrompt(_promptBuilder.BuildPrompt());
                });
            });
        }

#endif
    }
}
