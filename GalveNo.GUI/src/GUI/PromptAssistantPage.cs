/*
 * Lets the user assemble an AI prompt about a chosen code node or issue from option controls, and
 * copy the result to the clipboard. The constructor loads theme-dependent syntax highlighting into
 * the prompt editor, wires control events, and fills the controls from the project's stored
 * context and prompt configuration. Later option changes rebuild an AiPromptConfig from the
 * controls via GetConfigFromGUI, store it on the main view's ConfigSettings and call
 * GeneratePrompt. Context checkboxes convert to and from PromptContextConfig through
 * ApplyContextConfig and GetContextConfig.
 */
using AvaloniaEdit.Highlighting;
using AvaloniaEdit.Highlighting.Xshd;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data.Converters;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using LiveChartsCore.Kernel;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using Newtonsoft.Json;
using System.Xml;
using GalveNo.API.AI;
using GalveNo.API.AI.Model;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.GUI.Components;

namespace GalveNo.GUI;

public partial class PromptAssistantPage : UserControl
{


    NodeBaseProxy? currentNode;
    CCQueryRowResult? currentIssue;
    MainView m_MainView;

    Avalonia.Controls.StackPanel chooseIssuePanel;
    Avalonia.Controls.StackPanel chooseMethodPanel;

    int currentIssueLine = -1;

    public PromptAssistantPage(MainView mainView)
    {
        InitializeComponent();

        IssuesGrid.HideMetrics();

        m_MainView = mainView;

        // A dark theme variant selects SyntaxDark. If Application.Current is null, the comparison
        // is false and the light Syntax is used.
        string xshdString = Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark ? CodeEditorSyntax.SyntaxDark : CodeEditorSyntax.Syntax;

        // Interpret the string as XML
        using (var stringReader = new System.IO.StringReader(xshdString))
        using (var xmlTextReader = new System.Xml.XmlTextReader(stringReader))
        {
            // Load the custom syntax highlighting
            IHighlightingDefinition customHighlighting =
                HighlightingLoader.Load(xmlTextReader, HighlightingManager.Instance);

            // Register the highlighting under a specific name
            HighlightingManager.Instance.RegisterHighlighting("CSharpCustom", new string[] { ".cs" }, customHighlighting);

            // Set the customized syntax highlighting
            PromptTextBlock.SyntaxHighlighting = customHighlighting;

            ChooseMethodButton.Click += ChooseMethodButton_Click;

            codeSearch.NodeDoubleClicked += CodeSearch_NodeDoubleClicked;
            IssuesGrid.RowDoubleClicked += IssuesGrid_RowDoubleClicked;

            codeSearch.SetLightMode();
            codeSearch.Init(mainView);

            CopyToClipBoard.Click += CopyToClipBoard_Click;

            PromptTextBlock.TextChanged += QueryCodeEditor_TextChanged;

            // Both configs are applied before HookEvents attaches the change handlers. Setting
            // IsChecked here therefore does not run OnGuiChanged, which would save the project and
            // regenerate the prompt once per restored control.
            ApplyContextConfig(m_MainView.ConfigSettings.PromptContextConfig);
            SetGUIFromConfig(m_MainView.ConfigSettings.AIPromptConfig);

            HookEvents();
        }
    }

    /// <summary>
    /// async void because it is an event handler. Without a top-level window there is no clipboard,
    /// and the click does nothing.
    /// </summary>
    private async void CopyToClipBoard_Click(object? sender, RoutedEventArgs e)
    {
        IClipboard? clipboard = TopLevel.GetTopLevel(this)?.Clipboard;

        if (clipboard != null)
        {
            await clipboard!.SetTextAsync(PromptTextBlock.Text);
            // The tooltip is shown only after SetTextAsync has completed.
            ShowCopiedToolTip(CopyToClipBoard);
        }
    }

    /// <summary>
    /// Checkbox and max-token changes go to OnGuiChanged, which persists the project. The three
    /// free-text boxes go to OnGuiChanged2, which only updates the in-memory config.
    /// </summary>
    void HookEvents()
    {
        TaskExplain.IsCheckedChanged += OnGuiChanged;
        TaskResolveIssue.IsCheckedChanged += OnGuiChanged;
        TaskRefactor.IsCheckedChanged += OnGuiChanged;
        TaskDocument.IsCheckedChanged += OnGuiChanged;
        TaskGenerateUnitTests.IsCheckedChanged += OnGuiChanged;
        TaskEnrichContext.IsCheckedChanged += OnGuiChanged;

        FocusGeneral.IsCheckedChanged += OnGuiChanged;
        FocusPerformance.IsCheckedChanged += OnGuiChanged;
        FocusMaintainability.IsCheckedChanged += OnGuiChanged;
        FocusSecurity.IsCheckedChanged += OnGuiChanged;

        StyleBulletSummary.IsCheckedChanged += OnGuiChanged;
        StyleConciseExplanation.IsCheckedChanged += OnGuiChanged;
        StyleDetailedAnalysis.IsCheckedChanged += OnGuiChanged;
        StyleCodeOnly.IsCheckedChanged += OnGuiChanged;

        ChkPreservePublicAPI.IsCheckedChanged += OnGuiChanged;
        ChkPreserveBehavior.IsCheckedChanged += OnGuiChanged;
        ChkMinimalChanges.IsCheckedChanged += OnGuiChanged;
        ChkHighlightRisks.IsCheckedChanged += OnGuiChanged;

        // Runs on every keystroke, so each edit of the token count saves the project and
        // regenerates the prompt.
        TxtMaxTokens.TextChanged += OnGuiChanged;

        Feature.TextChanged += OnGuiChanged2;
        Intent.TextChanged += OnGuiChanged2;
        OtherTags.TextChanged += OnGuiChanged2;
    }

    /// <summary>
    /// Closes the open option flyouts. It writes the config back, saves it without triggering
    /// reanalysis, refreshes the summary text, and rebuilds the prompt.
    /// </summary>
    private void OnGuiChanged(object? sender, RoutedEventArgs e)
    {
        (FocusButton.Flyout as Flyout)?.Hide();
        (ResponseStyleButton.Flyout as Flyout)?.Hide();
        // Toggling Resolve Issue leaves the task flyout open; every other sender closes it.
        if (sender != TaskResolveIssue)
            (TaskButton.Flyout as Flyout)?.Hide();

        m_MainView.ConfigSettings.AIPromptConfig = GetConfigFromGUI();
        m_MainView.SaveProject(doesAffectAnalysis: false);

        UpdateSelectedOptionsText();

        GeneratePrompt();
    }

    /// <summary>
    /// Does not hide the response-style flyout or save the project, unlike OnGuiChanged. Feature,
    /// intent and tag edits stay in ConfigSettings until a later save.
    /// </summary>
    private void OnGuiChanged2(object? sender, RoutedEventArgs e)
    {
        (FocusButton.Flyout as Flyout)?.Hide();
        (TaskButton.Flyout as Flyout)?.Hide();

        m_MainView.ConfigSettings.AIPromptConfig = GetConfigFromGUI();

        GeneratePrompt();
    }

    public void ApplyContextConfig(PromptContextConfig config)
    {
        // A null config leaves every context checkbox in its current state.
        if (config == null)
            return;

        ChkMetricComplexity.IsChecked = config.IncludeCyclomaticComplexity;
        ChkMetricLOC.IsChecked = config.IncludeLOC;
        ChkMetricEfferentCoupling.IsChecked = config.IncludeEfferentCoupling;
        ChkMetricAfferentCoupling.IsChecked = config.IncludeAfferentCoupling;
        ChkMetricMaintainability.IsChecked = config.IncludeMaintainabilityIndex;

        ChkCalledSignatures.IsChecked = config.IncludeCalledSignatures;
        ChkCallingSignatures.IsChecked = config.IncludeCallingSignatures;
        ChkCalledBodies.IsChecked = config.IncludeCalledBodies;
        ChkCallingBodies.IsChecked = config.IncludeCallingBodies;

        ChkIssueCritical.IsChecked = config.IncludeCriticalIssues;
        ChkIssueHigh.IsChecked = config.IncludeHighIssues;
        ChkIssueMedium.IsChecked = config.IncludeMediumIssues;
        ChkIssueLow.IsChecked = config.IncludeLowIssues;

    }

    /// <summary>
    /// An indeterminate (null) checkbox counts as false.
    /// </summary>
    public PromptContextConfig GetContextConfig()
    {
        return new PromptContextConfig
        {
            IncludeCyclomaticComplexity = ChkMetricComplexity.IsChecked ?? false,
            IncludeLOC = ChkMetricLOC.IsChecked ?? false,
            IncludeEfferentCoupling = ChkMetricEfferentCoupling.IsChecked ?? false,
            IncludeAfferentCoupling = ChkMetricAfferentCoupling.IsChecked ?? false,
            IncludeMaintainabilityIndex = ChkMetricMaintainability.IsChecked ?? false,

            IncludeCalledSignatures = ChkCalledSignatures.IsChecked ?? false,
            IncludeCallingSignatures = ChkCallingSignatures.IsChecked ?? false,
            IncludeCalledBodies = ChkCalledBodies.IsChecked ?? false,
            IncludeCallingBodies = ChkCallingBodies.IsChecked ?? false,

            IncludeCriticalIssues = ChkIssueCritical.IsChecked ?? false,
            IncludeHighIssues = ChkIssueHigh.IsChecked ?? false,
            IncludeMediumIssues = ChkIssueMedium.IsChecked ?? false,
            IncludeLowIssues = ChkIssueLow.IsChecked ?? false
        };
    }



    /// <summary>
    /// Builds a fresh config from the controls. The current Task, Focus and ResponseStyle values on
    /// ConfigSettings are not read.
    /// </summary>
    public AiPromptConfig GetConfigFromGUI()
    {
        AiPromptConfig c = new AiPromptConfig();

        // Within each group the first checked option in this order wins. If none is checked, the
        // property keeps whatever default AiPromptConfig gives it.
        if (TaskExplain.IsChecked == true) c.Task = AiTask.ExplainCode;
        else if (TaskResolveIssue.IsChecked == true) c.Task = AiTask.ResolveIssues;
        else if (TaskRefactor.IsChecked == true) c.Task = AiTask.Refactor;
        else if (TaskDocument.IsChecked == true) c.Task = AiTask.GenerateDocumentation;
        else if (TaskGenerateUnitTests.IsChecked == true) c.Task = AiTask.GenerateUnitTests;
        else if (TaskEnrichContext.IsChecked == true) c.Task = AiTask.EnrichContext;

        if (FocusGeneral.IsChecked == true) c.Focus = AiFocus.General;
        else if (FocusPerformance.IsChecked == true) c.Focus = AiFocus.Performance;
        else if (FocusMaintainability.IsChecked == true) c.Focus = AiFocus.Maintainability;
        else if (FocusSecurity.IsChecked == true) c.Focus = AiFocus.SecurityReliability;

        if (StyleBulletSummary.IsChecked == true) c.ResponseStyle = AiResponseStyle.BulletSummary;
        else if (StyleConciseExplanation.IsChecked == true) c.ResponseStyle = AiResponseStyle.ConciseExplanation;
        else if (StyleDetailedAnalysis.IsChecked == true) c.ResponseStyle = AiResponseStyle.DetailedAnalysis;
        else if (StyleCodeOnly.IsChecked == true) c.ResponseStyle = AiResponseStyle.CodeOnly;

        // Writes into the Constraints object that the new AiPromptConfig exposes; no replacement
        // object is created here.
        c.Constraints.PreservePublicAPI = ChkPreservePublicAPI.IsChecked ?? false;
        c.Constraints.PreserveBehavior = ChkPreserveBehavior.IsChecked ?? false;
        c.Constraints.MinimalChanges = ChkMinimalChanges.IsChecked ?? false;
        c.Constraints.HighlightRisks = ChkHighlightRisks.IsChecked ?? false;

        // Any text int.TryParse accepts is used as is, including zero or negatives. For example
        // "4096" gives 4096, while "abc" or an empty box gives 2000.
        if (int.TryParse(TxtMaxTokens.Text, out int val))
            c.MaxTokens = val;
        else
            c.MaxTokens = 2000;

        return c;
    }
}
