using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;

namespace GalveNo.GUI.Components;

/// <summary>
/// The members of the call graph that its other pieces use and that no piece declares.
/// </summary>
public partial class CallGraph : UserControl
{
    /// <summary>
    /// The node card of the graph (XamlClosure_2.Build_2): the graph panel shows each GraphNode
    /// through it. Build_2 looks up the name scope among its services.
    /// </summary>
    static readonly FuncDataTemplate<GraphNode> NodeTemplate = new((_, nameScope) =>
    {
        var services = new ServiceContainer();
        services.AddService(typeof(INameScope), nameScope);
        return (Control)XamlClosure_2.Build_2(services);
    });

    /// <summary>
    /// Set while a node is held for dragging; a held node's toolbar is hidden when it joins a
    /// multi-selection.
    /// </summary>
    bool IsHoldingItem = false;

    private partial class XamlClosure_2
    {
        /// <summary>
        /// Items panel of the member list of a grouped node.
        /// </summary>
        public static object Build_3(IServiceProvider serviceProvider)
        {
            return BuildColumnsPanel();
        }

        /// <summary>
        /// One member of a grouped node: its icon and its name, as the rows above it.
        /// </summary>
        public static object Build_4(IServiceProvider serviceProvider)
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
                        [!Image.SourceProperty] = new Binding("Bitmap"),
                        Margin = new Thickness(5, 1, 5, 1),
                    },
                    new TextBlock
                    {
                        [!TextBlock.TextProperty] = new Binding("Name"),
                        Margin = new Thickness(0, 0, 5, 0),
                    },
                },
            };
        }
    }

    /// <summary>
    /// The value below which the given share of the values lie, by the same clamped floor index
    /// as Betweenness90Percentile.
    /// </summary>
    private static double Percentile(List<double> values, double share)
    {
        var sorted = values.OrderBy(x => x).ToArray();
        int idx = (int)(share * sorted.Length);
        return sorted[Math.Min(idx, sorted.Length - 1)];
    }

    /// <summary>
    /// The word for a node's kind in the design issue texts ("type", "namespace" ...).
    /// </summary>
    private static string GetNodeType(KindOfElement kind)
    {
        return new NodeBaseProxy { KindOfNode = kind }.GetElementType();
    }

    /// <summary>
    /// The nearest border named name among the control and its visual parents.
    /// </summary>
    private static Border? FindParentByName(Control? control, string name)
    {
        while (control != null)
        {
            if (control is Border border && border.Name == name)
                return border;
            control = control.GetVisualParent() as Control;
        }
        return null;
    }

    private void OnGraphInsideElementUpdated(GraphData graphData)
    {
        UpdateGraph(graphData);
    }

    /// <summary>
    /// Gives every node card back its normal colours, undoing a selection.
    /// </summary>
    private void restoreBordersColor()
    {
        bool isDarkTheme = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;
        foreach (var border in graph.GetVisualDescendants().OfType<Border>().Where(b => b.Tag is GraphNode).ToList())
        {
            ChangeBorderColors(border, GetNormalNodeColor(), !isDarkTheme);
            border.BorderBrush = GetNormalNodeColor();
            border.BorderThickness = new Thickness(1);
        }
    }
}
