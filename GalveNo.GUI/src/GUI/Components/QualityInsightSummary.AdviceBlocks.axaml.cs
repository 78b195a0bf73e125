/*
 * Builds a one-line advice sentence inside a TextBlock. The sentence has optional lead-in text
 * with icons, a clickable "result grid" link and a bordered "More tools" button that opens a tools
 * context menu for the issue category. The category string is mapped to a ToolAction and passed to
 * GetToolsMenu. The flags on each menu item's Tag then decide which m_MainView views a click
 * opens. Fill shows or hides a section by its action count, writes the count label and extra data,
 * then calls BuildAdviceBlock with the action as the grid tag. All buttons share
 * _lastOpenContextMenu, so opening one menu closes whichever menu was opened last.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Styling;
using System;
using GalveNo.API;
using GalveNo.API.Dashboard;
using GalveNo.API.Issue;
using GalveNo.Helpers;
using static GalveNo.API.Localization.Localization;

namespace GalveNo.GUI.Components;

public partial class QualityInsightSummary : UserControl
{
    /// <summary>
    /// Rebuilds the whole sentence on each call. The three bools decide which segments appear.
    /// resultGridTag goes both to the link's Tag and to the CodeQuery menu handler.
    /// </summary>
    public void BuildAdviceBlock(
        TextBlock textBlock,
        string category,
        bool hasAdvice,
        bool hasAIPrompt,
        bool hasCodeInsight,
        object adviceTag = null,
        object resultGridTag = null)
    {
        // Clearing first lets the same TextBlock be rebuilt repeatedly without duplicating
        // inlines.
        textBlock.Inlines.Clear();

        // If Application.Current is null this is false, so the light-theme brushes are used.
        // Brushes are picked once per call, so a later theme switch only shows after a rebuild.
        bool isDarkTheme = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;

        var textBrush = isDarkTheme ? new SolidColorBrush(Color.Parse("#D4D4D4")) : new SolidColorBrush(Colors.Black);

        // Use the accent color for refactor links
        var refactorBrush = isDarkTheme 
            ? new SolidColorBrush(Color.Parse("#39ADDF")) 
            : new SolidColorBrush(Color.Parse("#324AF6"));

        // Border highlights
        var borderColor = Application.Current?.FindResource("BorderBrushHover") as SolidColorBrush
                          ?? new SolidColorBrush(isDarkTheme ? Color.Parse("#5A5A5E") : Color.Parse("#A0A0A0"));

        // The fallback applies when the resource is missing or is not a SolidColorBrush.
        var hoverBackground = Application.Current?.FindResource("FeatureItemHoverBackground") as SolidColorBrush
                          ?? new SolidColorBrush(isDarkTheme ? Color.Parse("#3A3A44") : Color.Parse("#EAEAF2"));

        // --- Base texts ---

        if (hasAIPrompt || hasCodeInsight)
        {
            // With both flags set the text reads " Use the [icon]AI prompt/[icon]CodeInsight from
            // the result grid". With neither flag set it reads only " from the result grid"
            // followed by the button.
            textBlock.Inlines.Add(
                CreateText(
                    " " + Loc("Use the"),
                    14,
                    foreground: textBrush));
        }

        if (hasAIPrompt)
        {
            var iconUri = isDarkTheme ? "avares://XDepend.GUI/Assets/Dark/Wizard.png" : "avares://XDepend.GUI/Assets/Wizard.png";
            textBlock.Inlines.Add(CreateImage(iconUri));
            textBlock.Inlines.Add(
                CreateText(
                    Loc("AI prompt"),
                    14,
                    foreground: textBrush));
        }

        // The slash separator appears only when both segments are present.
        if (hasAIPrompt && hasCodeInsight)
        {
            textBlock.Inlines.Add(
                CreateText(
                    "/",
                    14,
                    foreground: textBrush));
        }

        if (hasCodeInsight)
        {
            var iconUri = isDarkTheme ? "avares://XDepend.GUI/Assets/Dark/insight.png" : "avares://XDepend.GUI/Assets/insight.png";
            textBlock.Inlines.Add(CreateImage(iconUri));
            textBlock.Inlines.Add(
                CreateText(
                    Loc("CodeInsight"),
                    14,
                    foreground: textBrush));
        }

        // This and the link are always added, whatever the flags are.
        textBlock.Inlines.Add(
            CreateText(
                " " + Loc("from") + " ",
                14,
                foreground: textBrush));

        // Passing onClick makes CreateText return a hand-cursor TextBlock tagged with
        // resultGridTag. Its click hands that TextBlock to GoToQuery.
        textBlock.Inlines.Add(
            CreateText(
                Loc("the result grid"),
                14,
                weight: FontWeight.SemiBold,
                foreground: refactorBrush,
                onClick: ResultGrid_PointerPressed,
                resultGridTag));

        // Any unmatched category, such as "Design Rules", keeps the CodeSmell default. The
        // "Smells" branch gives the same value.
        var toolAction = ToolAction.CodeSmell;
        if (category == "Critical Issues")
            toolAction = ToolAction.CriticalIssues;
        else if (category == "High Issues")
            toolAction = ToolAction.HighIssues;
        else if (category == "Medium Issues")
            toolAction = ToolAction.MediumIssues;
        else if (category == "Low Issues")
            toolAction = ToolAction.LowIssues;
        else if (category == "Smells")
            toolAction = ToolAction.CodeSmell;
        else if (category == "Design")
            toolAction = ToolAction.Design;

        // If the menu is null the count is 0 and the button shows "0 More tools" with no menu
        // behaviour.
        var contextMenu = GetToolsMenu(toolAction);
        int toolsCount = contextMenu?.ItemCount ?? 0;

        var borderButton = new Border
        {
            BorderBrush = borderColor,
            BorderThickness = new Avalonia.Thickness(1),
            CornerRadius = new Avalonia.CornerRadius(4),
            Padding = new Avalonia.Thickness(6, 2, 6, 2),
            Margin = new Avalonia.Thickness(5, 0, 0, 0),
            Background = Brushes.Transparent,
            Cursor = new Cursor(StandardCursorType.Hand),
            Child = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                Spacing = 4,
                Children =
                {
                    new Image
        {
            Source = BitmapManager.Toolbox,
            Width = 14,
            Height = 14,
            VerticalAlignment = VerticalAlignment.Center
        },
                    new TextBlock
                    {
                        Text = $"{toolsCount} {Loc("More tools")}",
                        Foreground = refactorBrush,
                        FontSize = 14,
                        VerticalAlignment = VerticalAlignment.Center
                    },
                    new TextBlock
                    {
                        Text = "v",
                        Foreground = refactorBrush,
                        FontSize = 12,
                        VerticalAlignment = VerticalAlignment.Center
                    }
                }
            }
        };

        if (contextMenu != null)
        {
            foreach (MenuItem item in contextMenu.Items)
            {
                item.Click += (s, e) =>
                {
                    // Items whose Tag is not a ToolAction do nothing when clicked.
                    if (item.Tag is not ToolAction tools)
                        return;
                    // The flag blocks below are independent, so one tag carrying several tool
                    // flags opens several views in this order. Inside this block the first
                    // severity that matches wins, e.g. CodeSearch|Critical|High searches Critical
                    // only.
                    if (tools.HasFlag(ToolAction.CodeSearch))
                    {
                        if (tools.HasFlag(ToolAction.CriticalIssues))
                            m_MainView.ShowIssuesSearch(GalveNo.API.Issue.Severity.Critical);
                        else if (tools.HasFlag(ToolAction.HighIssues))
                            m_MainView.ShowIssuesSearch(GalveNo.API.Issue.Severity.High);
                        else if (tools.HasFlag(ToolAction.MediumIssues))
                            m_MainView.ShowIssuesSearch(GalveNo.API.Issue.Severity.Medium);
                        else if (tools.HasFlag(ToolAction.LowIssues))
                            m_MainView.ShowIssuesSearch(GalveNo.API.Issue.Severity.Low);
                        else if (tools.HasFlag(ToolAction.CodeSmell))
                            m_MainView.ShowCodeSearch();
                    }
                    // These two checks are not chained with else, so a tag with both Critical and
                    // High opens both quality gates.
                    if (tools.HasFlag(ToolAction.QualityGates))
                    {
                        if (tools.HasFlag(ToolAction.CriticalIssues))
                            m_MainView.ShowQualityGate("Critical Issues");
                        if (tools.HasFlag(ToolAction.HighIssues))
                            m_MainView.ShowQualityGate("High Issues");
                    }
                    if (tools.HasFlag(ToolAction.ImplSkills))
                    {
                        m_MainView.ShowImplSkills();
                    }
                    if (tools.HasFlag(ToolAction.CodingSkills))
                    {
                        // Any severity flag selects safety coding skills. Design selects design
                        // skills only when no severity flag is present. Anything else falls back
                        // to safety coding skills.
                        if (tools.HasFlag(ToolAction.CriticalIssues) || tools.HasFlag(ToolAction.HighIssues)
                            || tools.HasFlag(ToolAction.MediumIssues) || tools.HasFlag(ToolAction.LowIssues))
                            m_MainView.ShowSafetyCodingSkills();
                            else if (tools.HasFlag(ToolAction.Design))
                                m_MainView.ShowDesignSkills();
                            else 
                                m_MainView.ShowSafetyCodingSkills();
                    }
                    if (tools.HasFlag(ToolAction.CodeDiff))
                    {
                        m_MainView.ShowCodeDiff();
                    }
                    if (tools.HasFlag(ToolAction.CodeQuery))
                    {
                        // The query comes from the grid tag. Nothing happens unless that tag is an
                        // InsightAction, as Fill passes.
                        var ia = resultGridTag as InsightAction;
                        if (ia != null)
                            m_MainView.ShowGeneratedQuery(ia.Query);
                    }
                    if (tools.HasFlag(ToolAction.CodeMap))
                    {
                        m_MainView.ShowCodeMap();
                    }

                    if (tools.HasFlag(ToolAction.DG))
                    {
                        m_MainView.ShowDependencyGraph();
                    }

                    if (tools.HasFlag(ToolAction.DSM))
                    {
                        m_MainView.ShowDSM();
                    }

                };
            }

            borderButton.ContextMenu = contextMenu;
            // Pressing the button opens the menu directly below it instead of waiting for a
            // context request.
            borderButton.PointerPressed += (_, __) =>
            {
                // Closes the menu opened by any other advice block, so only one stays open.
                _lastOpenContextMenu?.Close();

                contextMenu.PlacementTarget = borderButton;
                contextMenu.Placement = PlacementMode.Bottom;
                contextMenu.Open();

                _lastOpenContextMenu = contextMenu;
            };
        }

        // Marking the context request handled stops the attached ContextMenu from opening on its
        // own through a right-click. Opening goes only through the press handler.
        borderButton.ContextRequested += (s, e) => e.Handled = true;

        // The background swap on enter and exit gives the button its hover highlight.
        borderButton.PointerEntered += (_, __) =>
        {
            borderButton.Background = hoverBackground;
        };

        borderButton.PointerExited += (_, __) =>
        {
            borderButton.Background = Brushes.Transparent;
        };

        // The button is embedded inline so it flows at the end of the sentence text.
        textBlock.Inlines.Add(new InlineUIContainer
        {
            Child = borderButton
        });
    }

    /// <summary>
    /// Produces a horizontal row with the tool name in semibold and its description in gray, both
    /// at size 13.
    /// </summary>
    private StackPanel CreateToolRow(string name, string description)
    {
        var panel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 6
        };

        panel.Children.Add(new TextBlock
        {
            Text = name,
            FontWeight = FontWeight.SemiBold,
            FontSize = 13
        });

        panel.Children.Add(new TextBlock
        {
            Text = description,
            Foreground = Brushes.Gray,
            FontSize = 13
        });

        return panel;
    }

    /// <summary>
    /// Loads a new Bitmap from the avares URI on every call and sizes it 16x16 to sit inline with
    /// 14pt text.
    /// </summary>
    private InlineUIContainer CreateImage(string uri)
    {
        return new InlineUIContainer
        {
            Child = new Image
            {
                Source = new Bitmap(AssetLoader.Open(new Uri(uri))),
                Width = 16,
                Height = 16,
                Margin = new Avalonia.Thickness(2, 0, 2, 0),
                VerticalAlignment = VerticalAlignment.Center
            }
        };
    }

    /// <summary>
    /// A plain Run cannot take a click handler, so clickable text is wrapped in a TextBlock inside
    /// an InlineUIContainer. A default weight becomes Normal and a null foreground becomes Black.
    /// </summary>
    private Inline CreateText(
        string text,
        double fontSize,
        FontWeight weight = default,
        IBrush foreground = null,
        EventHandler<PointerPressedEventArgs> onClick = null,
        object tag = null)
    {
        if (onClick == null)
        {
            return new Run(text)
            {
                FontSize = fontSize,
                FontWeight = weight == default ? FontWeight.Normal : weight,
                Foreground = foreground ?? Brushes.Black,
                BaselineAlignment = BaselineAlignment.Center
            };
        }

        var tb = new TextBlock
        {
            Text = text,
            FontSize = fontSize,
            FontWeight = weight == default ? FontWeight.Normal : weight,
            Foreground = foreground ?? Brushes.Black,
            VerticalAlignment = VerticalAlignment.Center,
            Tag = tag,
            Cursor = new Cursor(StandardCursorType.Hand)
        };

        tb.PointerPressed += onClick;

        return new InlineUIContainer
        {
            Child = tb
        };
    }

    /// <summary>
    /// Writes the Tag of the clicked TextBlock to the console and ignores any other sender.
    /// </summary>
    private void RefactorMethods_PointerPressed(object sender, RoutedEventArgs e)
    {
        if (sender is TextBlock text)
        {
            Console.WriteLine($"Advice clicked — Tag: {text.Tag}");
        }
    }


    /// <summary>
    /// The sender is the link TextBlock whose Tag holds resultGridTag, which GoToQuery receives.
    /// </summary>
    private void ResultGrid_PointerPressed(object sender, RoutedEventArgs e)
    {
        GoToQuery(sender);
    }

    /// <summary>
    /// Example: action.Count 3 with label "%count types" shows "3 types", followed by the extra
    /// data that GetExtraData builds from the section name, the debt and five criteria all rated
    /// High. A count of 0 or less hides the section.
    /// </summary>
    private void Fill(InsightAction action, Border section, TextBlock count, TextBlock advice, string label)
    {
        if (action.Count > 0)
        {
            section.IsVisible = true;
            count.Inlines.Clear();
            count.Inlines.Add(new Run(label.Replace("%count", action.Count.ToString())));
            count.Inlines.AddRange(GetExtraData(section.Name, action.Debt,
                (Loc("Maintainability"), Loc("High")),
                (Loc("Readability"), Loc("High")),
                (Loc("Testability"), Loc("High")),
                (Loc("Scalability"), Loc("High")),
                (Loc("Reusability"), Loc("High"))
                ));
            // Storing the action on the count TextBlock keeps it reachable from that element.
            count.Tag = action;
            // Uses the "Design" category with AI prompt off and CodeInsight on. The action becomes
            // the result-grid tag for both the link and the CodeQuery menu item.
            BuildAdviceBlock(advice, "Design", true, false, true, null, action);
        }
        else
            section.IsVisible = false;
    }

}
