/*
 * Builds the tools context menus for the quality-insight summary and handles clicks on section
 * headers that jump to a section. GetToolsMenu tests the ToolAction flags in a fixed order and
 * fills a transparent ContextMenu with items from CreateMenuItem. Each item's Tag holds the
 * incoming action combined with one tool flag, so the item carries both the issue category and the
 * chosen tool. HeaderSection_PointerPressed maps a StackPanel's Tag string to a named section
 * control and passes it to ScrollToComponent, which blinks the section if it is a Border and moves
 * scrollViewer to it. Item colours are picked from the requested theme variant at the moment each
 * item is created.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;
using GalveNo.API.Localization;
using GalveNo.Helpers;
using Avalonia.Input;

namespace GalveNo.GUI.Components;

public partial class QualityInsightSummary : UserControl
{
    /// <summary>
    /// Returns a MenuItem whose Header is a bordered card holding a 16x16 icon, a bold title and a
    /// wrapping grey description; islast only changes the card's bottom border.
    /// </summary>
    private MenuItem CreateMenuItem(ToolAction action, IImage icon, string title, string description, bool islast = false)
    {
        // isDark is true only when the requested variant is exactly Dark, so Default, Light or a
        // null Application.Current all use the light palette. Colours are fixed here, so a theme
        // switch after the menu is built leaves existing items in the old palette.
        bool isDark = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;
        Color backgroundColor;
        Color borderColor;
        Color hoverColor;
        SolidColorBrush descriptionForeground;
        if (isDark)
        {
            backgroundColor = Color.Parse("#2D2D30");
            borderColor = Color.Parse("#3E3E42");
            hoverColor = Color.Parse("#1E3A2F");
            descriptionForeground = new SolidColorBrush(Color.Parse("#999999"));
        }
        else
        {
            backgroundColor = Color.Parse("#F6F8FA");
            borderColor = Color.Parse("#D0D7DE");
            hoverColor = Color.Parse("#E3FCEF");
            descriptionForeground = new(Colors.Gray);
        }
        
        // The bottom border is 0 except on the last item, so stacked cards share a single 1-pixel
        // line instead of a doubled one. With five items, each card draws its own top edge and
        // only the fifth draws a bottom edge, closing the list.
        Border header = new()
        {
            Background = new SolidColorBrush(backgroundColor),
            BorderBrush = new SolidColorBrush(borderColor),
            BorderThickness = new Thickness(1, 1, 1, islast ? 1 : 0),
            Padding = new Thickness(8, 6, 6, 6),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Child = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Spacing = 8,
                Children =
                {
                    new Image
                    {
                        Source = icon,
                        Width = 16,
                        Height = 16
                    },
                    new StackPanel
                    {
                        Orientation = Orientation.Vertical,
                        Spacing = 2,
                        Children =
                        {
                            new TextBlock { Text = title, FontWeight = FontWeight.Bold, FontSize = 13 },
                            new TextBlock
                            {
                                Text = description, FontSize = 12, Foreground = descriptionForeground,
                                TextWrapping = TextWrapping.Wrap,
                            }
                        }
                    }
                }
            }
        };

        // The transparent, rather than null, background keeps the wrapper hit-testable over its
        // whole area, so the pointer events below fire even between the icon and the text.
        Border headerWrap = new()
        {
            Background = Brushes.Transparent,
            Child = header,
            Padding = new Thickness(0),
            Margin = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
        };

        // Hover swaps the card's background to the highlight colour, and leaving restores the base
        // colour captured above; a new brush is created on each event.
        headerWrap.PointerEntered += (_, _) =>
            header.Background = new SolidColorBrush(hoverColor);
        headerWrap.PointerExited += (_, _) =>
            header.Background = new SolidColorBrush(backgroundColor);

        // The MenuItem's own chrome is neutralised with transparent brushes and zero padding and
        // margin, so the custom card fills the row and supplies all the visible styling.
        MenuItem miPrefix = new()
        {
            Header = headerWrap,
            Background = Brushes.Transparent,
            BorderBrush = Brushes.Transparent,
            Padding = new Thickness(0),
            Margin = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Stretch
        };

        // Lets style selectors that target the custom-menu-item class apply to these items.
        miPrefix.Classes.Add("custom-menu-item");

        // The Tag is the caller's action already OR'd with a tool flag, for example
        // CriticalIssues|QualityGates, so one value identifies both category and tool.
        miPrefix.Tag = action;

        return miPrefix;
    }

    /// <summary>
    /// The first category flag that matches wins, in the order Critical, High, Medium, Low, Design,
    /// CodeSmell. For example, HighIssues|Design produces the high-issues menu, and the Design bit
    /// rides along unused in every item's Tag. It returns null when no category flag is set.
    /// </summary>
    private ContextMenu GetToolsMenu(ToolAction action)
    {
        if ((action & ToolAction.CriticalIssues) != 0)
        {
            // Each branch builds a new menu with transparent background and border, so only the
            // item cards are visible.
            ContextMenu ctxMenu = new ()
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent
            };
            // Passing true on the last entry gives that card the closing bottom border. The
            // critical and high menus are the only ones that offer Quality Gates.
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.QualityGates, BitmapManager.QualityGate_Warn, Localization.Loc("Quality Gates"), Localization.Loc("Customize critical issues Quality Gate")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodingSkills, BitmapManager.Skills,  Localization.Loc("Coding Skills"), Localization.Loc("Explore Code Safety issues")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeQuery, BitmapManager.Query, Localization.Loc("Code Quest"), Localization.Loc("Customize critical issues query for deeper code analysis")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeSearch, BitmapManager.CodeSearch, Localization.Loc("Code Search"), Localization.Loc("Filter critical issues")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeDiff, BitmapManager.Diff, Localization.Loc("Code Diff"), Localization.Loc("Explore new critical issues"), true));
            return ctxMenu;
        }
        if ((action & ToolAction.HighIssues) != 0)
        {
            ContextMenu ctxMenu = new ()
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent
            };
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.QualityGates, BitmapManager.QualityGate_Warn, Localization.Loc("Quality Gates"), Localization.Loc("Customize high issues Quality Gate")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodingSkills, BitmapManager.Skills, Localization.Loc("Coding Skills"), Localization.Loc("Explore Code Safety issues")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeQuery, BitmapManager.Query, Localization.Loc("Code Quest"), Localization.Loc("Customize high issues query for deeper code analysis")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeSearch, BitmapManager.CodeSearch, Localization.Loc("Code Search"), Localization.Loc("Filter high issues")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeDiff, BitmapManager.Diff, Localization.Loc("Code Diff"), Localization.Loc("Explore new high issues"), true));
            return ctxMenu;
        }
        if ((action & ToolAction.MediumIssues) != 0)
        {
            ContextMenu ctxMenu = new ()
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent
            };
            // The medium and low menus have four items: the same tools as the critical and high
            // menus without Quality Gates.
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodingSkills, BitmapManager.Skills, Localization.Loc("Coding Skills"), Localization.Loc("Explore medium issues related to the coding skils")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeQuery, BitmapManager.Query, Localization.Loc("Code Quest"), Localization.Loc("Customize medium issues query for deeper code analysis")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeSearch, BitmapManager.CodeSearch, Localization.Loc("Code Search"), Localization.Loc("Filter medium issues")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeDiff, BitmapManager.Diff, Localization.Loc("Code Diff"), Localization.Loc("Explore new medium issues"), true));
            return ctxMenu;
        }
        if ((action & ToolAction.LowIssues) != 0)
        {
            ContextMenu ctxMenu = new ()
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent
            };
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodingSkills, BitmapManager.Skills, Localization.Loc("Coding Skills"), Localization.Loc("Explore low issues related to the coding skils")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeQuery, BitmapManager.Query, Localization.Loc("Code Quest"), Localization.Loc("Customize low issues query for deeper code analysis")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeSearch, BitmapManager.CodeSearch, Localization.Loc("Code Search"), Localization.Loc("Filter low issues")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeDiff, BitmapManager.Diff, Localization.Loc("Code Diff"), Localization.Loc("Explore new low issues"), true));
            return ctxMenu;
        }
        if ((action & ToolAction.Design) != 0)
        {
            ContextMenu ctxMenu = new ()
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent
            };
            // The design menu keeps Coding Skills and Code Quest and replaces Code Search and Code
            // Diff with the dependency graph and matrix tools.
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodingSkills, BitmapManager.Skills, Localization.Loc("Coding Skills"), Localization.Loc("Explore coding design skills")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeQuery, BitmapManager.Query, Localization.Loc("Code Quest"), Localization.Loc("Customize query for deeper code analysis")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.DG, BitmapManager.Graph, Localization.Loc("Dependency Graph"), Localization.Loc("Explore code elements dependencies")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.DSM, BitmapManager.Matrix, Localization.Loc("Dependency Matrix"), Localization.Loc("Explore code elements dependencies in DSM"), true));
            return ctxMenu;
        }
        if ((action & ToolAction.CodeSmell) != 0)
        {
            ContextMenu ctxMenu = new ()
            {
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent
            };
            // The title reads Coding Skills, but the flag added is ImplSkills, not CodingSkills.
            // The menu ends with Code Map instead of Code Diff.
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.ImplSkills, BitmapManager.Skills, Localization.Loc("Coding Skills"), Localization.Loc("Explore Code Smells issues")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeQuery, BitmapManager.Query, Localization.Loc("Code Quest"), Localization.Loc("Customize code smell query for deeper code analysis")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeSearch, BitmapManager.CodeSearch, Localization.Loc("Code Search"), Localization.Loc("Filter by metric")));
            ctxMenu.Items.Add(CreateMenuItem(action| ToolAction.CodeMap, BitmapManager.CodeMap, Localization.Loc("Code Map"), Localization.Loc("Explore smells in code map"), true));
            return ctxMenu;
        }

        // Reached when action carries none of the six category flags; callers receive no menu.
        return null;
    }

    /// <summary>
    /// Only a StackPanel sender is handled. Its Tag text chooses the section, and a missing or
    /// unrecognised Tag leaves ctrl null, so nothing scrolls.
    /// </summary>
    private void HeaderSection_PointerPressed(object sender, PointerPressedEventArgs e)
    {
        if (sender is StackPanel sp)
        {
            Control ctrl = sp.Tag?.ToString() switch
            {
                "CriticalSection" => CriticalSection,
                "HighSection" => HighSection,
                "MediumSection" => MediumSection,
                "LongTermSection" => LongTermSection,
                "DesignMediumSection" => DesignMediumSection,
                "DesignHighSection" => DesignHighSection,
                "ReadabilityMediumSection" => ReadabilityMediumSection,
                "ReadabilityLowSection" => ReadabilityLowSection,
                 _ => null
            };
            if (ctrl != null) ScrollToComponent(ctrl);
        }
    }
    
    /// <summary>
    /// Scrolls so the target's top-left corner aligns with the viewport origin. The point is
    /// translated into the scrolled content's coordinates, not the viewport's. For example, a
    /// section whose origin lies 640 pixels down the content yields Offset (0, 640) whatever the
    /// current scroll position.
    /// </summary>
    public void ScrollToComponent(Control target)
    {
        // If the viewer's content is not a Control, nothing happens, not even the blink.
        if (scrollViewer.Content is Control content)
        {
           
            var position = target.TranslatePoint(new Avalonia.Point(0, 0), content);
            // Border sections blink even when the translation below fails, so the user may see a
            // blink without a scroll.
            if (target is Border b)
            {
                ControlsHelper.BlinkBorder(b);
            }
            // TranslatePoint returns null when target and content share no visual ancestry, for
            // example a detached section; the offset is then left unchanged.
            if (position != null)
            {
                scrollViewer.Offset = new Avalonia.Vector(position.Value.X, position.Value.Y);
            }
        }
    }
}
