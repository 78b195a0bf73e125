using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Layout;
using Avalonia.Media;
using GalveNo.API.Localization;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    /// <summary>
    /// The call graph's tips: how the mouse and the keys act on the graph.
    /// </summary>
    public class GraphTipsControl : Window
    {
        public GraphTipsControl()
        {
            Title = Localization.Loc("Call Graph Tips");
            Width = 480;
            SizeToContent = SizeToContent.Height;
            var tips = new StackPanel { Margin = new Thickness(15), Spacing = 6 };
            foreach (var tip in new[]
            {
                "Drag the graph to move it, use the mouse wheel to zoom.",
                "Hover a node to colour what it uses and what uses it.",
                "Click a node to list its dependencies in the dependencies grids.",
                "Double-click a node to show the graph inside it.",
                "Ctrl+click or Alt+click nodes to select several of them.",
                "Right-click a node for its menu.",
            })
            {
                tips.Children.Add(new TextBlock { Text = Localization.Loc(tip), TextWrapping = TextWrapping.Wrap });
            }
            Content = tips;
        }
    }

    /// <summary>
    /// The meaning of each node colour of the call graph, in the order the colours take
    /// precedence when a node is hovered.
    /// </summary>
    public class GraphColorsMap : Window
    {
        public GraphColorsMap()
        {
            Title = Localization.Loc("Call Graph Colors");
            Width = 360;
            SizeToContent = SizeToContent.Height;
            var legend = new StackPanel { Margin = new Thickness(15), Spacing = 6 };
            foreach (var (brush, text) in new List<(IBrush, string)>
            {
                (ColorsManager.SelectedNode, "Selected element"),
                (ColorsManager.DirectCycleNode, "Direct cycle with the hovered element"),
                (ColorsManager.IndirectCycleNode, "Indirect cycle with the hovered element"),
                (ColorsManager.UsedNode, "Used directly by the hovered element"),
                (ColorsManager.UsedNodeLight, "Used indirectly by the hovered element"),
                (ColorsManager.UsingMeNode, "Using the hovered element directly"),
                (ColorsManager.UsingMeNodeLight, "Using the hovered element indirectly"),
            })
            {
                legend.Children.Add(new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 8,
                    Children =
                    {
                        new Rectangle { Width = 16, Height = 16, Fill = brush },
                        new TextBlock { Text = Localization.Loc(text), VerticalAlignment = VerticalAlignment.Center },
                    },
                });
            }
            Content = legend;
        }
    }
}
