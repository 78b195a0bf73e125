/*
 * Fills the CodeInsight control's maintainability column chart from the five counts in
 * CodeInsightData, one column per maintainability-index band. Each column is colored by its
 * position from a red-to-dark-green palette, and the X axis labels the bands in the same order as
 * the values.
 */
using Avalonia;
using Avalonia.Controls;
using System;
using System.Threading.Tasks;
using LiveChartsCore;
using LiveChartsCore.ConditionalDraw;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using Avalonia.Controls;
using Avalonia.Threading;
using GalveNo.API;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using GalveNo.API.CodeInsight;

namespace GalveNo.GUI.Components;

public partial class CodeInsight : UserControl
{

    /// <summary>
    /// Each call replaces the chart's Series and XAxes outright, so calling it again redraws the
    /// chart with the new data.
    /// </summary>
    async private Task FillMaintainabilityChartAsync(CodeInsightData codeInsightData)
    {
        // Palette order follows the bands: index 0, the lowest band, is red, and index 4, the
        // highest, is dark green.
        var paints = new[]{
            new SolidColorPaint(SKColor.Parse("#EC5E69")), // red
            new SolidColorPaint(SKColor.Parse("#FD832A")), // orange
            new SolidColorPaint(SKColor.Parse("#ffde1a")), // yellow
            new SolidColorPaint(SKColor.Parse("#01B969")), // green
            new SolidColorPaint(SKColor.Parse("#238b45")) // dark green
        };
        int m1 = codeInsightData.M1;
        int m2 = codeInsightData.M2;
        int m3 = codeInsightData.M3;
        int m4 = codeInsightData.M4;
        int m5 = codeInsightData.M5;
        // Values m1 to m5 must stay in the same order as the axis labels, because a column's
        // position alone ties it to its band and its color.
        this.maintainabilityChart.Series = new ISeries[]
        {
            new ColumnSeries<double>
            {
                Name = "Types Count", // no more relevant: the X axes labels defines each MI
                IsVisibleAtLegend = false,
                Values = new double[] { m1, m2, m3, m4, m5 }
            }.OnPointMeasured(point =>{
                // Points with no drawn visual yet are skipped, so there is nothing to fill.
                if (point.Visual is null)
                    return;
                // color according to index
                var paint = paints[point.Index % paints.Length];
                // With five values and five paints, the modulo maps each column to its own color,
                // e.g. index 2 gets yellow.
                point.Visual.Fill = paint;
            })
        };
        // Chart xAxis
        this.maintainabilityChart.XAxes = new Axis[]
        {
            new Axis
            {
                // Label i names the band of value i, so reordering either array mislabels the
                // columns.
                Labels = new string[]{ "MI<20", "20<=MI<40", "40<=MI<60", "60<MI<=80", "80<MI<=100" },
                LabelsRotation = 0,   // horizontal to avoid rotated text
                SeparatorsPaint = new SolidColorPaint(new SKColor(200, 200, 200)), // vertical lines color between column
                SeparatorsAtCenter = false,
                TicksPaint = new SolidColorPaint(new SKColor(35, 35, 35)),
                TicksAtCenter = true,
                ForceStepToMin = true,
                MinStep = 1,
            }
        };
        
    }
}
