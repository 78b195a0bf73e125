/*
 * Lays out a list of chart models as a vertical stack of chart controls, rebuilding the grid from
 * scratch on each call.
 */
using Avalonia.Controls;
using GalveNo.GUI.Settings;
using System.Collections.Generic;
using GalveNo.CodeModel;
using Avalonia;

namespace GalveNo.GUI.Components;

public partial class Charts : UserControl
{
    public Charts()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each call replaces all earlier content; an empty list leaves a grid with one column and no
    /// rows.
    /// </summary>
    public void PopulateCharts(List<Chart> charts)
    {
        CCApplication app = CCApplication.GetInstance();
        int chartsCount = charts.Count;

        // Clear previous charts
        ChartsGrid.Children.Clear();
        ChartsGrid.RowDefinitions.Clear();
        ChartsGrid.ColumnDefinitions.Clear();

        // Single column
        ChartsGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

        // One row per chart
        for (int i = 0; i < chartsCount; i++)
        {
            // Auto rows size to each child's fixed 300-pixel height plus its 6-pixel margins, so
            // the third chart starts about 624 pixels down.
            ChartsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        }

        // Add charts
        for (int i = 0; i < charts.Count; i++)
        {
            var chartComponent = new ChartComponent
            {
                Height = 300,
                Margin = new Thickness(6)
            };

            chartComponent.UpdateChart(charts[i]);

            // The row index equals the list position, so charts appear top to bottom in list
            // order.
            Grid.SetRow(chartComponent, i);
            Grid.SetColumn(chartComponent, 0);
            ChartsGrid.Children.Add(chartComponent);
        }
    }
}
