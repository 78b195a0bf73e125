/*
 * Refreshes the dashboard's coverage display from the summary in m_DashboardData. It rewrites the
 * coverage text block's inlines, then rebuilds the two-slice pie chart from the same percentage.
 */
using System;
using Avalonia.Controls;
using GalveNo.API.Dashboard;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Components
{

    public partial class Dashboard : UserControl
    {

        public void UpdateCoverageChart()
        {
            DashboardSummary dashboardSummary = m_DashboardData.DashboardSummary;

            // Update coverage label
            Coverage.Inlines.Clear();
            if (dashboardSummary.IsCoverageDataAvailable)
            {
                // The percentage is rounded to two decimals and appended straight after the
                // localized label, so 83.456 shows as "83.46%".
                Coverage.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("Percentage Coverage:") + Math.Round(dashboardSummary.PercentageCoverage, 2) + "%"));
            }
            else
            {
                Coverage.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("No coverage data available")));
            }

            // Assigning a new collection replaces both series on every call instead of updating
            // the existing ones.
            CoveragePieChart.Series =
            [
                new LiveChartsCore.SkiaSharpView.PieSeries<int>
                {
                    // The cast truncates, so 83.7% coverage gives 16 here and 83 for the covered
                    // slice.
                    Values = [
                        (int)(100 - dashboardSummary.PercentageCoverage),
                    ],
                    Name = Localization.Loc("Uncovered"),
                    Fill = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColor.Parse("#D14E4E")),
                    InnerRadius = 40,
                    MaxRadialColumnWidth = 60,
                },
                new LiveChartsCore.SkiaSharpView.PieSeries<int>
                {
                    Values = [(int)dashboardSummary.PercentageCoverage],
                    Name = Localization.Loc("Covered"),
                    Fill = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColor.Parse("#2FC55D")),
                    InnerRadius = 40,
                    MaxRadialColumnWidth = 60,
                }
            ];
        }
    }
}
