/*
 * Fills a dashboard view with two project-summary grids and a set of metric sections made of
 * cards. PopulateMetrics is the entry point: it reads DashboardData from the MainView passed to
 * the constructor, fills the summaries through PopulateProjectDescription, then builds one
 * header-and-card section per dictionary entry. Each section holds Metric controls laid out four
 * per row. After a successful run a flag makes every later call return at once, so the content is
 * built only once per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Interactivity;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Components;

public partial class Metrics : UserControl
{
    public bool IsPopulated { get => m_isPopulated; set => m_isPopulated = value; }
    /// <summary>
    /// Set to true only at the end of PopulateMetrics and never reset here.
    /// </summary>
    private bool m_isPopulated = false;
    private MainView m_MainView;

    public Metrics(MainView mainView)
    {
        InitializeComponent();
        m_MainView = mainView;
    }

    private void PopulateProjectDescription(GalveNo.API.Dashboard.DashboardData dashboardData)
    {
        var dbs = dashboardData.DashboardSummary;

        NewSummaryGrid.Children.Clear();

        OldSummaryGrid.Children.Clear();

        // Each summary row puts its label in column 0 and its value in column 1 of rows 0 to 2.
        // AddSummaryRow adds no row or column definitions, so the grid must already define them or
        // the cells overlap.
        AddSummaryRow(NewSummaryGrid, 0, Localization.Loc("ProjectName") + " : ", dbs.ProjectName, Brushes.Black);
        AddSummaryRow(NewSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", dbs.AnalysisDateDesc + " " + dbs.SinceWhenStringFormatted, Brushes.Black);
        AddSummaryRow(NewSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", " " + dbs.Product + " v" + dbs.Version, Brushes.DarkGray);

        // In the non-comparing case the baseline grid is left empty and hidden together with its
        // label, and nothing here shows them again.
        if (dbs.IsComparing)
        {
            AddSummaryRow(OldSummaryGrid, 0, Localization.Loc("Baseline") + " : ", dbs.BaseProjectName, Brushes.Black);
            AddSummaryRow(OldSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", dbs.BaseAnalysisDateDesc + " " + dbs.BaseSinceWhenStringFormatted, Brushes.Black);
            AddSummaryRow(OldSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", " " + dbs.Product + " v" + dbs.Version, Brushes.DarkGray);
        }
        else
        {
            OldSummaryGrid.IsVisible = false;
            BaselineProjectInfoLabel.IsVisible = false;
        }
    }

    /// <summary>
    /// Adds two TextBlocks to an existing row of the grid: the label in column 0 and the value in
    /// column 1.
    /// </summary>
    private void AddSummaryRow(Grid grid, int row, string label, string value, IBrush valueBrush)
    {
        var labelText = new TextBlock
        {
            Text = label,
            Foreground = Brushes.DarkGray,
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
        };
        Grid.SetRow(labelText, row);
        Grid.SetColumn(labelText, 0);
        grid.Children.Add(labelText);

        var valueText = new TextBlock
        {
            Text = value,
            Foreground = Brushes.DarkGray,
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
        };
        Grid.SetRow(valueText, row);
        Grid.SetColumn(valueText, 1);
        grid.Children.Add(valueText);
    }

    public void PopulateMetrics(Dictionary<string, List<string>> metrics)
    {
        // Guards against rebuilding, so a later call with a different dictionary has no effect.
        if (IsPopulated) return;

        PopulateProjectDescription(m_MainView.DashboardData);

        MetricsGrid.Children.Clear();

        // Row definitions are cleared as well as children, so that the one row added per section
        // below starts again at index 0 and matches gridRow.
        MetricsGrid.RowDefinitions.Clear();

        var colors = new[] { "#00D4FF", "#4CAF50", "#FFC107", "#E91E63", "#9C27B0", "#00BCD4" };
        int colorIndex = 0;

        int gridRow = 0;

        // The key is a bool and false sorts before true, so a "Code Size" entry goes first.
        // Because OrderBy is stable, the other sections keep the dictionary's enumeration order.
        // For example, keys {A, Code Size, B} become {Code Size, A, B}.
        var orderedMetrics = metrics.OrderBy(x => x.Key != "Code Size").ToList();

        foreach (var section in orderedMetrics)
        {
            // The dictionary key is used as the localization key, and the localized text is shown
            // in upper case.
            string sectionName = Localization.Loc(section.Key).ToUpper();
            var sectionIconMetrics = section.Value;
            // Colors cycle through the six entries, so the seventh section (index 6, and 6 % 6 =
            // 0) reuses the first color.
            var cardColor = Color.Parse(colors[colorIndex % colors.Length]);
            colorIndex++;

            var sectionPanel = new StackPanel { Margin = new Avalonia.Thickness(0, 0, 0, 32), Spacing = 16 };

            var headerGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto, *"),
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Top,
                Margin = new Avalonia.Thickness(0, 0, 0, 8)
            };

            var accentLine = new Border { 
                Width = 4,
                Height = 20,
                CornerRadius = new CornerRadius(2),
                Background = new SolidColorBrush(cardColor),
                HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };
            headerGrid.Children.Add(accentLine);

            var headerText = new TextBlock
            {
                Text = sectionName,
                FontSize = 13,
                FontWeight = FontWeight.Bold,
                LetterSpacing = 1.5,
                Opacity = 0.8,
                Foreground = Brushes.White,
                Margin = new Avalonia.Thickness(12, 0, 0, 0),
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };
            // The header text shares column 0 with the left-aligned 4-pixel accent line. Its
            // 12-pixel left margin places it beside the line rather than over it.
            Grid.SetColumn(headerText, 0);
            headerGrid.Children.Add(headerText);

            var divider = new Border { 
                Height = 1,
                Margin = new Avalonia.Thickness(16, 0, 0, 0),
                Background = new LinearGradientBrush
                {
                    StartPoint = new Avalonia.RelativePoint(0, 0, Avalonia.RelativeUnit.Relative),
                    EndPoint = new Avalonia.RelativePoint(1, 0, Avalonia.RelativeUnit.Relative),
                    GradientStops = new GradientStops
                    {
                        new GradientStop(Color.FromArgb(40, 255, 255, 255), 0),
                        new GradientStop(Color.FromArgb(0, 255, 255, 255), 1)
                    }
                },
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };
            Grid.SetColumn(divider, 1);
            headerGrid.Children.Add(divider);

            sectionPanel.Children.Add(headerGrid);

            const int maxPerRow = 4;

            var container = new Grid();

            for (int i = 0; i < maxPerRow; i++)
                container.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

            // This is ceiling division. For example, 9 metrics give (9 + 3) / 4 = 3 rows, 4 give 1
            // row, and an empty list gives 0 rows with no cards.
            int rows = (sectionIconMetrics.Count + maxPerRow - 1) / maxPerRow;

            for (int i = 0; i < rows; i++)
                container.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

            for (int i = 0; i < sectionIconMetrics.Count; i++)
            {
                var iconMetric = sectionIconMetrics[i];

                var item = new Metric(iconMetric)
                {
                    Margin = new Avalonia.Thickness(0, 0, 12, 12)
                };

                // Index i maps row-major onto the grid. For example, i = 5 goes to row 5 / 4 = 1
                // and column 5 % 4 = 1.
                Grid.SetRow(item, i / maxPerRow);
                Grid.SetColumn(item, i % maxPerRow);

                container.Children.Add(item);
            }

            sectionPanel.Children.Add(container);

            // One Auto row is added per section, so the row count always equals gridRow + 1 when
            // the section is placed.
            MetricsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

            Grid.SetRow(sectionPanel, gridRow);
            MetricsGrid.Children.Add(sectionPanel);

            gridRow++;
        }

        // The flag is set only after everything has been built. If an exception occurs earlier,
        // the next call clears the grids and builds them again.
        IsPopulated = true;
    }

}
