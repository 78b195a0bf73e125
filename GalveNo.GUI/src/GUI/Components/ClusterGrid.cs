using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using GalveNo.API.CodeModel;

namespace GalveNo.GUI.Components
{
    /// <summary>
    /// The type clusters of the cohesion tab: one block per cluster, its name over the names of
    /// the types in it.
    /// </summary>
    public class ClusterGrid : UserControl
    {
        public ClusterGrid(Dictionary<string, List<NodeBaseProxy>> clusters)
        {
            var panel = new StackPanel { Margin = new Thickness(5) };
            foreach (var cluster in clusters)
            {
                panel.Children.Add(new TextBlock { Text = cluster.Key, FontWeight = FontWeight.Bold, Margin = new Thickness(0, 5, 0, 2) });
                var types = new WrapPanel();
                foreach (var node in cluster.Value)
                    types.Children.Add(new TextBlock { Text = node.Name, Margin = new Thickness(10, 0, 10, 2) });
                panel.Children.Add(types);
            }
            Content = new ScrollViewer { Content = panel };
        }
    }
}
