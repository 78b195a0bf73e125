/*
 * Builds, in code, the visual tree for one call-graph node and returns its root border, whose
 * bindings all resolve against the node's data context. Inside the root, one grid holds two
 * overlaid views. The first is a grouped view with assembly, namespace and class rows plus a list
 * of compact children. The second is a flat card with a parent header, a title, metric badges and
 * a toolbar. The IsGroupNode binding and its negation pick which view shows. GroupRow and
 * ToolbarButton are static helpers that return a fresh control each time they are called.
 */
using System;
using System.Collections.Concurrent;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Metadata;
using Avalonia.Threading;

namespace GalveNo.GUI.Components;

public partial class CallGraph : UserControl
{
    private partial class XamlClosure_2
    {
        /// <summary>
        /// Each call builds a new, unshared tree, so every node gets its own controls. The service
        /// provider is passed on to the item panel and item templates, and it is also queried for a
        /// name scope so that the flat container can be registered in it.
        /// </summary>
        public static object Build_2(IServiceProvider serviceProvider)
        {
            // The indexer with the ! operator attaches a binding instead of setting a value.
            // Background, border brush and visibility therefore follow the node's data. The bare
            // Binding() on Tag puts the whole data context object on the root.
            var root = new Border
            {
                [!Border.BackgroundProperty] = new Binding("Color"),
                BorderThickness = new Thickness(1),
                [!Border.BorderBrushProperty] = new Binding("BorderColorBrush"),
                CornerRadius = new CornerRadius(10),
                Padding = new Thickness(10),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                [!Control.TagProperty] = new Binding(),
                [!Visual.IsVisibleProperty] = new Binding("IsVisible"),
            };

            // The effect is not a control in the tree, so it has no data context of its own.
            // DefaultAnchor lets the BorderColor binding resolve through the root. The
            // WeakReference means the effect does not keep the root alive. A zero offset centres
            // the glow on all sides.
            root.Effect = new DropShadowEffect
            {
                [!DropShadowEffectBase.ColorProperty] = new Binding("BorderColor") { DefaultAnchor = new WeakReference(root) },
                BlurRadius = 12,
                Opacity = 0.8,
                OffsetX = 0,
                OffsetY = 0,
            };

            // Hierarchical view: assembly, namespace and class rows followed by the members.
            var namespaceRow = GroupRow(new Binding("NamespaceBitmap"), "NamespaceName");
            // The assembly row built inline below has no visibility binding, so it always shows
            // while the grouped panel is visible. The namespace and class rows can each be hidden
            // on their own.
            namespaceRow.Bind(Visual.IsVisibleProperty, new Binding("IsNamespaceVisible"));

            // The class icon comes from a theme resource, not from the data. GroupRow accepts
            // either kind because its icon parameter is an IBinding.
            var classRow = GroupRow(new DynamicResourceExtension("IconClass"), "TypeName");
            classRow.Bind(Visual.IsVisibleProperty, new Binding("IsTypeVisible"));

            // This panel shows only when IsGroupNode is true. Its Tag holds Model, not the whole
            // context. Each child in CompactChildren gets its own control from the item template.
            // The template's arguments are ignored, and the item reaches that control as its data
            // context through the ItemsControl.
            var groupedPanel = new StackPanel
            {
                [!Control.TagProperty] = new Binding("Model"),
                [!Visual.IsVisibleProperty] = new Binding("IsGroupNode"),
                Children =
                {
                    GroupRow(new DynamicResourceExtension("IconAssembly"), "ProjectName"),
                    namespaceRow,
                    classRow,
                    new ItemsControl
                    {
                        [!ItemsControl.ItemsSourceProperty] = new Binding("CompactChildren"),
                        ItemsPanel = new FuncTemplate<Panel?>(() => (Panel)Build_3(serviceProvider)),
                        ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)Build_4(serviceProvider)),
                    },
                },
            };

            // Flat view: a single card with header, title, metrics and toolbar.
            var flatHeader = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Opacity = 0.6,
                Children =
                {
                    new Image
                    {
                        // The parent header is dimmed to 0.6 opacity. The slash separator and the
                        // class part after it share the same IsNotNullOrEmpty test on
                        // ParentClassName. When the class name is null or empty both are hidden,
                        // so no stray slash trails the parent name.
                        Width = 12,
                        Height = 12,
                        [!Image.SourceProperty] = new Binding("ParentBitmap"),
                        VerticalAlignment = VerticalAlignment.Center,
                    },
                    new TextBlock
                    {
                        [!TextBlock.TextProperty] = new Binding("ParentName"),
                        FontSize = 10,
                        Margin = new Thickness(6, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                    },
                    new TextBlock
                    {
                        Text = "/",
                        Margin = new Thickness(4, 0, 4, 0),
                        [!Visual.IsVisibleProperty] = new Binding("ParentClassName") { Converter = Avalonia.Data.Converters.StringConverters.IsNotNullOrEmpty },
                        Opacity = 0.4,
                    },
                    new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        [!Visual.IsVisibleProperty] = new Binding("ParentClassName") { Converter = Avalonia.Data.Converters.StringConverters.IsNotNullOrEmpty },
                        Children =
                        {
                            new Image
                            {
                                // The class icon here is the same theme resource used by the
                                // grouped class row, so both views show one icon for classes.
                                Width = 12,
                                Height = 12,
                                [!Image.SourceProperty] = new DynamicResourceExtension("IconClass"),
                                VerticalAlignment = VerticalAlignment.Center,
                            },
                            new TextBlock
                            {
                                [!TextBlock.TextProperty] = new Binding("ParentClassName"),
                                FontSize = 10,
                                Margin = new Thickness(6, 0, 0, 0),
                                VerticalAlignment = VerticalAlignment.Center,
                            },
                        },
                    },
                },
            };

            // The title uses a larger icon (18) and font (14, semibold) than the 12-pixel, size-10
            // header, which sets it apart as the node's main label.
            var titleRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 2, 0, 2),
                Children =
                {
                    new Image
                    {
                        // The title foreground is a fixed immutable brush, not a binding. Unlike
                        // the card's border, it does not change with the node's data.
                        Width = 18,
                        Height = 18,
                        [!Image.SourceProperty] = new Binding("Bitmap"),
                        VerticalAlignment = VerticalAlignment.Center,
                    },
                    new TextBlock
                    {
                        [!TextBlock.TextProperty] = new Binding("Name"),
                        FontSize = 14,
                        FontWeight = FontWeight.SemiBold,
                        Foreground = new ImmutableSolidColorBrush(0xFF00D4FF),
                        Margin = new Thickness(8, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                    },
                },
            };

            // Two equal star columns split the width in half. The whole grid and the toolbar below
            // both bind to IsMetricsVisible, so they appear and disappear together.
            var metricsGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("*,*"),
                [!Visual.IsVisibleProperty] = new Binding("IsMetricsVisible"),
                Margin = new Thickness(0, 4, 0, 0),
                Children =
                {
                    new StackPanel
                    {
                        // The left column stacks the LOC text above the MI badge.
                        [Grid.ColumnProperty] = 0,
                        Spacing = 2,
                        Children =
                        {
                            new TextBlock
                            {
                                // LOC is bound as the text directly, so any label or formatting it
                                // needs has to come from the bound value.
                                [!TextBlock.TextProperty] = new Binding("LOC"),
                                FontSize = 11,
                                Opacity = 0.8,
                            },
                            new StackPanel
                            {
                                Orientation = Orientation.Horizontal,
                                Spacing = 4,
                                Children =
                                {
                                    new TextBlock
                                    {
                                        // The MI badge's background comes from
                                        // MaintainabilityColor while its text stays white.
                                        // Readability therefore depends on the colours that
                                        // binding supplies.
                                        Text = "MI:",
                                        FontSize = 10,
                                        Opacity = 0.5,
                                        VerticalAlignment = VerticalAlignment.Center,
                                    },
                                    new Border
                                    {
                                        [!Border.BackgroundProperty] = new Binding("MaintainabilityColor"),
                                        CornerRadius = new CornerRadius(2),
                                        Padding = new Thickness(4, 1, 4, 1),
                                        Child = new TextBlock
                                        {
                                            [!TextBlock.TextProperty] = new Binding("Maintainability"),
                                            FontSize = 10,
                                            Foreground = new ImmutableSolidColorBrush(0xFFFFFFFF),
                                            FontWeight = FontWeight.Bold,
                                        },
                                    },
                                },
                            },
                        },
                    },
                    new StackPanel
                    {
                        [Grid.ColumnProperty] = 1,
                        Spacing = 2,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Children =
                        {
                            new TextBlock
                            {
                                // The right column is right-aligned so that CC and the rating line
                                // up with the card's right edge.
                                [!TextBlock.TextProperty] = new Binding("CC"),
                                FontSize = 11,
                                Opacity = 0.8,
                                HorizontalAlignment = HorizontalAlignment.Right,
                            },
                            new StackPanel
                            {
                                Orientation = Orientation.Horizontal,
                                Spacing = 4,
                                [!Visual.IsVisibleProperty] = new Binding("IsDebtRatioVisible"),
                                Children =
                                {
                                    new TextBlock
                                    {
                                        // The rating row has its own IsDebtRatioVisible binding,
                                        // so it can hide while CC stays visible. Unlike the MI
                                        // badge, both its background and its text colour are
                                        // bound.
                                        Text = "Rating:",
                                        FontSize = 10,
                                        Opacity = 0.5,
                                        VerticalAlignment = VerticalAlignment.Center,
                                    },
                                    new Border
                                    {
                                        [!Border.BackgroundProperty] = new Binding("DebtRatioBackColor"),
                                        CornerRadius = new CornerRadius(2),
                                        Padding = new Thickness(4, 1, 4, 1),
                                        Child = new TextBlock
                                        {
                                            [!TextBlock.TextProperty] = new Binding("DebtRatio"),
                                            [!TextBlock.ForegroundProperty] = new Binding("DebtRatioForeColor"),
                                            FontSize = 10,
                                            FontWeight = FontWeight.Bold,
                                        },
                                    },
                                },
                            },
                        },
                    },
                },
            };

            // A one-pixel top-only border draws a divider line between the metrics and the
            // buttons. The faint fixed brush keeps that line subtle.
            var toolbar = new Border
            {
                Margin = new Thickness(0, 6, 0, 0),
                Padding = new Thickness(0, 4, 0, 0),
                BorderBrush = new ImmutableSolidColorBrush(0x1AFFFFFF),
                BorderThickness = new Thickness(0, 1, 0, 0),
                [!Visual.IsVisibleProperty] = new Binding("IsMetricsVisible"),
                Child = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Spacing = 8,
                    Children =
                    {
                        ToolbarButton("usedandusingonly", "Use/Used By", "IconWhoIUseIndirectly"),
                        ToolbarButton("usedonly", "Use", "IconWhoIUseDirectly"),
                        ToolbarButton("usingmeonly", "Used By", "IconWhoIsUsingMeDirectly"),
                        ToolbarButton("codeinsight", "Insight", "IconInsight"),
                    },
                },
            };

            // This card shows when IsGroupNode is false, through the ! prefix in the binding path,
            // so it is the counterpart of the grouped panel. Its Tag also holds Model.
            var flatContainer = new Border
            {
                Name = "FlatNodeContainer",
                Background = new ImmutableSolidColorBrush(0xFF1E1E1E),
                CornerRadius = new CornerRadius(4),
                Padding = new Thickness(8),
                BorderBrush = new ImmutableSolidColorBrush(0x33FFFFFF),
                BorderThickness = new Thickness(1),
                [!Visual.IsVisibleProperty] = new Binding("!IsGroupNode"),
                [!Control.TagProperty] = new Binding("Model"),
                Child = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Spacing = 4,
                    Children = { flatHeader, titleRow, metricsGrid, toolbar },
                },
            };
            (serviceProvider.GetService(typeof(INameScope)) as INameScope)?.Register("FlatNodeContainer", flatContainer);

            // Both views sit in the same grid cell. Because a hidden control takes no layout
            // space, the node sizes to whichever view is visible.
            root.Child = new Grid
            {
                Children = { groupedPanel, flatContainer },
            };

            // Nothing is attached to a visual tree here; the caller decides where the returned
            // border goes.
            return root;

            // Being static, this helper cannot capture the outer variables. Every call creates new
            // controls, which is required because a control can have only one parent. The textPath
            // argument is used as a binding path on the node's data, and the bold text uses the
            // default font size.
            static StackPanel GroupRow(IBinding icon, string textPath)
            {
                return new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Margin = new Thickness(0, 0, 0, 2),
                    Children =
                    {
                        new Image
                        {
                            Width = 16,
                            Height = 16,
                            [!Image.SourceProperty] = icon,
                            Margin = new Thickness(5, 1, 5, 1),
                        },
                        new TextBlock
                        {
                            [!TextBlock.TextProperty] = new Binding(textPath),
                            Margin = new Thickness(0, 0, 5, 0),
                            FontWeight = FontWeight.Bold,
                        },
                    },
                };
            }

            // Each button differs only by its tag string, tooltip text and icon resource key. The
            // button carries no click handler or command here.
            static Button ToolbarButton(string tag, string tip, string iconKey)
            {
                // The tag is a plain string set directly, not bound, so it stays the same for
                // every node that uses this template.
                var button = new Button
                {
                    Tag = tag,
                    Content = new Image
                    {
                        [!Image.SourceProperty] = new DynamicResourceExtension(iconKey),
                        Width = 14,
                        Height = 14,
                    },
                };
                // The style class lets stylesheets target all four toolbar buttons together.
                button.Classes.Add("FlatToolbarBtn");
                // The tooltip is attached through the ToolTip.SetTip attached property, not
                // through a property on the button itself.
                ToolTip.SetTip(button, tip);
                // The caller adds the button to the toolbar panel's Children, which makes that
                // panel its parent.
                return button;
            }
        }
    }
}
