/*
 * Shows metric charts in this control's ChartContainer using LiveChartsCore on Avalonia.
 * UpdateChart sets the localized header, then chooses a builder from the settings Chart's
 * ChartKind. Each builder creates a new chart control, adds one series per configured series, sets
 * the axes and legend, and makes that chart the container's child. Of the builders, only the line
 * builder reads data: it walks the snapshots in the CCApplication singleton's AllmetricsData and
 * lines every series up with the dates of the first configured metric. The constructor can change
 * LiveCharts' process-wide configuration when the UI language is Chinese.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Kernel;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.SkiaSharpView.Painting.Effects;
using LiveChartsCore.SkiaSharpView.SKCharts;
using LiveChartsCore.SkiaSharpView.VisualElements;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI.Settings;
using Chart = GalveNo.GUI.Settings.Chart;
using CCChart = GalveNo.GUI.Settings.Chart;

namespace GalveNo.GUI.Components
{
    public partial class ChartComponent : UserControl
    {
        private bool isInitialized = false;

        /// <summary>
        /// InitializeComponent loads the markup that creates HeaderTitle and ChartContainer, which
        /// the Update methods use, so it runs before anything else.
        /// </summary>
        public ChartComponent()
        {
            InitializeComponent();

            // 获取当前 UI 文化设置
            var culture = System.Globalization.CultureInfo.CurrentUICulture;

            // Any Chinese UI culture matches, for example zh-CN or zh-TW, because only the
            // two-letter language code is compared; other cultures keep LiveCharts' default
            // typeface.
            if (culture.TwoLetterISOLanguageName.Equals("zh", StringComparison.OrdinalIgnoreCase))
            {
                string fontFamily = "Noto Sans CJK SC";
                
                // LiveCharts.Configure sets process-wide state, so every chart created after this
                // call uses the CJK typeface, including charts in other instances. Each new
                // component under a Chinese culture runs this configuration again.
                LiveCharts.Configure(config =>
                    config
                        .AddSkiaSharp()
                        .HasGlobalSKTypeface(SkiaSharp.SKTypeface.FromFamilyName(fontFamily))
                );
            }
        }

        /// <summary>
        /// Compares exact, case-sensitive strings. "#324AF6" is the only hex value recognized, and
        /// it maps to the named Blue. Any other input, such as "red" or null, falls through to
        /// Blue.
        /// </summary>
        private SkiaSharp.SKColor GetChartColor(string color)
        {
            if (color == "Red")
                return SkiaSharp.SKColors.Red;
            else if (color == "Green")
                return SkiaSharp.SKColors.Green;
            else if (color == "#324AF6")
                return SkiaSharp.SKColors.Blue;
            else if (color == "Yellow")
                return SkiaSharp.SKColors.Yellow;
            else if (color == "Orange")
                return SkiaSharp.SKColors.Orange;
            else if (color == "Purple")
                return SkiaSharp.SKColors.Purple;
            else
                return SkiaSharp.SKColors.Blue; // 默认蓝色
        }
        /// <summary>
        /// "Lines of Code" is the only name looked up under a different key ("LinesOfCode"); every
        /// other name is passed to Loc as its own key.
        /// </summary>
        public void UpdateChart(Chart chart)
        {
            if (chart.Name == "Lines of Code")
                HeaderTitle.Text = Localization.Loc("LinesOfCode");
            else
                HeaderTitle.Text = Localization.Loc(chart.Name);

            // The kinds are separate if-tests on the exact strings "1" to "4". Any other value,
            // for example null or "5", builds nothing and leaves the previous chart in
            // ChartContainer, even though the header text above has already changed.
            if (chart.ChartKind == "1")
            {
                UpdateBasicLineChart(chart);
            }
            if (chart.ChartKind == "2")
            {
                UpdateBasicBarChart(chart);
            }
            if (chart.ChartKind == "3")
            {
                UpdatePieChart(chart, false);
            }
            if (chart.ChartKind == "4")
            {
                UpdatePieChart(chart, true);
            }
        }
        /// <summary>
        /// Builds one StackedAreaSeries per configured series. Each series gets its raw MetricName
        /// as its name, an empty value collection and a fill parsed from its Color string;
        /// SKColor.Parse throws on a string it cannot parse. The background is always white.
        /// </summary>
        public void UpdateStackedAreaChart(CCChart chart)
        {
            var app = CCApplication.GetInstance();

            var cartesianChart = new CartesianChart();
            cartesianChart.Background = new SolidColorBrush(Colors.White);
            var series = new List<StackedAreaSeries<double>>();
            var xaxesLabels = new List<string>();
            bool xaxesFlag = false;
            foreach (var serie in chart.Series)
            {
                var line = new StackedAreaSeries<double>();

                line.Values = new ObservableCollection<double>();
                line.Name = serie.MetricName;
                line.Fill = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColor.Parse(serie.Color));
                xaxesFlag = true;

                series.Add(line);
            }

            cartesianChart.Series = series.ToArray();

            cartesianChart.LegendPosition = LiveChartsCore.Measure.LegendPosition.Right;

            // The label list passed here stays empty. The Labeler prints positions with two
            // decimals in the current culture, so 2 becomes "2.00".
            cartesianChart.XAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = SkiaSharp.SKColors.DarkOrange.AsLvcColor(),
                    CrosshairLabelsPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkRed, 1),
                    CrosshairPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkOrange, 1),
                    Labels = xaxesLabels,
                    Labeler = (value) => value.ToString("N2")
                }
            };

            cartesianChart.YAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = SkiaSharp.SKColors.DarkOrange.AsLvcColor(),
                    CrosshairLabelsPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkRed, 1),
                    CrosshairPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkOrange, 1),
                    CrosshairSnapEnabled = true
                }
            };

            // Setting Child replaces whatever chart the container held before; a new chart control
            // is built on every call.
            ChartContainer.Child = cartesianChart;
        }
        /// <summary>
        /// Builds a time-series line chart from the history in AllmetricsData. Each configured
        /// series becomes either a filled area or a line with markers, and the colors for
        /// background, text, tooltip and crosshair follow the app theme.
        /// </summary>
        public void UpdateBasicLineChart(Chart chart)
        {
            var app = CCApplication.GetInstance();

            var cartesianChart = new CartesianChart();
            
            // 根据当前主题设置图表背景和文字颜色
            bool isDarkTheme = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
            // isDarkTheme is true only when the application explicitly requests the Dark variant.
            // Default, Light or a missing Application.Current all give the light palette.
            var textColor = isDarkTheme ? SkiaSharp.SKColors.White : SkiaSharp.SKColors.Black;
            // One paint instance is shared by the legend text and the tooltip text.
            var textPaint = new SolidColorPaint(textColor);
            
            // 图表背景色：深色主题使用深色，浅色主题使用白色
            var bgColor = isDarkTheme ? Avalonia.Media.Color.Parse("#2D2D30") : Avalonia.Media.Colors.White;
            cartesianChart.Background = new Avalonia.Media.SolidColorBrush(bgColor);
            
            var tooltipColor = isDarkTheme ? new SkiaSharp.SKColor(255, 200, 100) : SkiaSharp.SKColors.DarkOrange;
            var tooltipBg = isDarkTheme ? new SkiaSharp.SKColor(80, 80, 100) : SkiaSharp.SKColors.DarkOrange;
            var tooltipTextColor = isDarkTheme ? SkiaSharp.SKColors.White : SkiaSharp.SKColors.DarkRed;
            
            cartesianChart.LegendPosition = LiveChartsCore.Measure.LegendPosition.Right;
            cartesianChart.LegendTextPaint = textPaint;
            
            // 配置 Tooltip 样式和交互
            cartesianChart.TooltipPosition = LiveChartsCore.Measure.TooltipPosition.Top;  // 将 Tooltip 固定在图表顶部
            cartesianChart.TooltipTextPaint = textPaint;  // Tooltip 文本颜色
            // Tooltip 背景色：深色主题使用深色背景
            if (isDarkTheme)
            {
                cartesianChart.TooltipBackgroundPaint = new SolidColorPaint(new SkiaSharp.SKColor(45, 45, 48));
            }
            else
            {
                cartesianChart.TooltipBackgroundPaint = new SolidColorPaint(SkiaSharp.SKColors.White);
            }
            cartesianChart.ZoomMode = LiveChartsCore.Measure.ZoomAndPanMode.None;  // 禁用缩放以避免冲突
            
            // The list is typed as ISeries so that area and plain line series can sit in the same
            // chart.
            var series = new List<ISeries>();
            var xaxesLabels = new List<string>();
            bool xaxesFlag = false;
            // The first configured series sets the x axis: its metric decides which snapshots
            // become points, and those snapshots supply the AnalysisDate labels.
            string firstMetricName = null;
            foreach (var serie in chart.Series)
            {
                var values = new List<double?>();
                if (!xaxesFlag)
                    firstMetricName = serie.MetricName;
                // Example with series LOC then Bugs and snapshots A{LOC:10}, B{LOC:12, Bugs:3},
                // C{Bugs:5}: labels are [A, B], LOC gets [10, 12] and Bugs gets [null, 3]. C is
                // skipped for every series because it lacks LOC. The order of AllmetricsData sets
                // the left-to-right order.
                foreach (var ctv in app.AllmetricsData)
                {
                    // Later series add one point per labelled snapshot; a snapshot without this
                    // metric adds a null gap, so points stay aligned with the label dates.
                    if (!xaxesFlag)
                    {
                        if (ctv.MetricsValues.ContainsKey(serie.MetricName))
                        {
                            // Labels are added only while the first series is processed, so later
                            // series can never add dates.
                            xaxesLabels.Add(ctv.AnalysisDate);
                            values.Add(ctv.MetricsValues[serie.MetricName]);
                        }
                    }
                    else if (ctv.MetricsValues.ContainsKey(firstMetricName))
                    {
                        if (ctv.MetricsValues.ContainsKey(serie.MetricName))
                            values.Add(ctv.MetricsValues[serie.MetricName]);
                        else
                            values.Add(null);
                    }
                }
                // The flag is set after the first series finishes, so every following series takes
                // the aligned branch. If the first metric appears in no snapshot, the labels stay
                // empty and every series ends up with no points.
                xaxesFlag = true;

                // Color must be a string that SKColor.Parse accepts; otherwise building the chart
                // throws here.
                var color = SkiaSharp.SKColor.Parse(serie.Color);
                
                // 如果是 Area 图表类型，绘制带填充的面积图
                if (!string.IsNullOrEmpty(serie.ChartType) && serie.ChartType.Equals("Area", StringComparison.OrdinalIgnoreCase))
                {
                    // 单历史快照时补一个端点，否则 LiveChartsCore 折线序列不会绘制路径（只有 Geometry 点）
                    var areaValues = new List<double?>(values);
                    // For example, [7] becomes [7, 7]. The padding is done on a copy, so values
                    // itself keeps its length.
                    if (areaValues.Count == 1)
                        areaValues.Add(areaValues[0]);

                    // The fill keeps the series' RGB with alpha 100 out of 255, about 39% opaque,
                    // so overlapping areas stay visible. The legend name is the metric name passed
                    // through Localization.Loc.
                    var areaSeries = new LiveChartsCore.SkiaSharpView.LineSeries<double?>
                    {
                        Values = areaValues,
                        Name = Localization.Loc(serie.MetricName),
                        Stroke = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(color)
                        {
                            StrokeThickness = 2
                        },
                        Fill = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(new SkiaSharp.SKColor(color.Red, color.Green, color.Blue, 100)),
                        GeometrySize = 0  // 隐藏点，只显示线和填充
                    };

                    series.Add(areaSeries);
                }
                else
                {
                    // 默认使用普通线图
                    var line = new LiveChartsCore.SkiaSharpView.LineSeries<double?>
                    {
                        Values = values,
                        Name = Localization.Loc(serie.MetricName),
                        Stroke = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(color)
                        {
                            StrokeThickness = 2
                        },
                        GeometryFill = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(color),
                        GeometryStroke = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(color)
                        {
                            StrokeThickness = 1
                        },
                        GeometrySize = 6,
                        Fill = null
                    };

                    // Plain lines draw 6-pixel markers in the series color and no area fill. A
                    // null from the alignment step is a missing value rather than a zero.
                    series.Add(line);
                }
            }
            // Series are added in the order of chart.Series.
            cartesianChart.Series = series;

            cartesianChart.LegendPosition = LiveChartsCore.Measure.LegendPosition.Right;

            // 坐标轴背景色和 tooltip 颜色
            var axisLabelBackground = isDarkTheme ? new SkiaSharp.SKColor(80, 80, 100) : SkiaSharp.SKColors.DarkOrange;
            var axisLabelText = isDarkTheme ? SkiaSharp.SKColors.White : SkiaSharp.SKColors.DarkRed;
            
            // The X axis shows the snapshot dates as category labels. Its crosshair colors follow
            // the theme and do not use the fixed orange of the other builders.
            cartesianChart.XAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = axisLabelBackground.AsLvcColor(),
                    CrosshairLabelsPaint = new SolidColorPaint(axisLabelText, 1),
                    CrosshairPaint = new SolidColorPaint(tooltipColor, 1),
                    Labels = xaxesLabels,
                    LabelsPaint = new SolidColorPaint(textColor)  // X 轴标签颜色
                }
            };

            // CrosshairSnapEnabled makes the horizontal crosshair jump to the nearest data point
            // instead of following the pointer freely.
            cartesianChart.YAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = axisLabelBackground.AsLvcColor(),
                    CrosshairLabelsPaint = new SolidColorPaint(axisLabelText, 1),
                    CrosshairPaint = new SolidColorPaint(tooltipColor, 1),
                    CrosshairSnapEnabled = true,
                    LabelsPaint = new SolidColorPaint(textColor)  // Y 轴标签颜色
                }
            };

            ChartContainer.Child = cartesianChart;
        }

        /// <summary>
        /// Builds one ColumnSeries per configured series, each with an empty value collection, its
        /// raw, non-localized MetricName as its name and a fill parsed from Color. The background
        /// is white whatever the theme.
        /// </summary>
        public void UpdateBasicBarChart(Chart chart)
        {
            var app = CCApplication.GetInstance();

            var cartesianChart = new CartesianChart();
            cartesianChart.Background = new SolidColorBrush(Colors.White);
            var series = new List<ColumnSeries<double>>();
            var xaxesLabels = new List<string>();
            foreach (var serie in chart.Series)
            {
                var bar = new ColumnSeries<double>();

                bar.Values = new ObservableCollection<double>();
                bar.Name = serie.MetricName;
                bar.Fill = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColor.Parse(serie.Color));
                xaxesLabels.Add(serie.MetricName);

                series.Add(bar);
            }

            cartesianChart.Series = series.ToArray();

            cartesianChart.LegendPosition = LiveChartsCore.Measure.LegendPosition.Right;

            cartesianChart.XAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = SkiaSharp.SKColors.DarkOrange.AsLvcColor(),
                    CrosshairPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkOrange, 1),
                    LabelsPaint = null,
                    Labeler = (value) => value.ToString("N2")
                }
            };

            cartesianChart.YAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = SkiaSharp.SKColors.DarkOrange.AsLvcColor(),
                    CrosshairPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkOrange, 1),
                    CrosshairSnapEnabled = true
                }
            };

            ChartContainer.Child = cartesianChart;
        }
        /// <summary>
        /// Builds a horizontal stacked-bar chart (StackedRowSeries), one series per configured
        /// series, each with an empty value collection and a parsed fill. Labels are hidden on both
        /// axes because their LabelsPaint is null.
        /// </summary>
        public void UpdateStackedBarChart(Chart chart)
        {
            var app = CCApplication.GetInstance();

            var cartesianChart = new CartesianChart();
            cartesianChart.Background = new SolidColorBrush(Colors.White);
            var series = new List<StackedRowSeries<double>>();
            var xaxesLabels = new List<string>();
            foreach (var serie in chart.Series)
            {
                var bar = new StackedRowSeries<double>();

                bar.Values = new ObservableCollection<double>();
                bar.Name = serie.MetricName;
                bar.Fill = new LiveChartsCore.SkiaSharpView.Painting.SolidColorPaint(SkiaSharp.SKColor.Parse(serie.Color));
                xaxesLabels.Add(serie.MetricName);

                series.Add(bar);
            }

            cartesianChart.Series = series.ToArray();

            cartesianChart.LegendPosition = LiveChartsCore.Measure.LegendPosition.Right;

            cartesianChart.XAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = SkiaSharp.SKColors.DarkOrange.AsLvcColor(),
                    CrosshairPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkOrange, 1),
                    LabelsPaint = null,
                    Labeler = (value) => value.ToString("N2"),
                }
            };

            cartesianChart.YAxes = new Axis[]
            {
                new Axis
                {
                    CrosshairLabelsBackground = SkiaSharp.SKColors.DarkOrange.AsLvcColor(),
                    LabelsPaint = null,
                    CrosshairPaint = new SolidColorPaint(SkiaSharp.SKColors.DarkOrange, 1),
                    CrosshairSnapEnabled = true,
                }
            };

            ChartContainer.Child = cartesianChart;
        }

        /// <summary>
        /// Replaces the container's content with a PieChart that has a white background and a
        /// legend on the right; no series are assigned to it here.
        /// </summary>
        public void UpdatePieChart(Chart chart, bool isDoughnut)
        {
            var app = CCApplication.GetInstance();

            var pieChart = new PieChart();
            pieChart.Background = new SolidColorBrush(Colors.White);
            var series = new List<ColumnSeries<double>>();
            var xaxesLabels = new List<string>();
            pieChart.LegendPosition = LiveChartsCore.Measure.LegendPosition.Right;

            ChartContainer.Child = pieChart;
        }
        /// <summary>
        /// OuterRadiusOffset sets how far the slices' outer edge sits inside the full available
        /// radius, and MaxRadialColumnWidth limits how thick each ring section can be, both in
        /// pixels.
        /// </summary>
        private static void SetStyle(double sectionsOuter, double sectionsWidth, PieSeries<ObservableValue> series)
        {
            series.OuterRadiusOffset = sectionsOuter;
            series.MaxRadialColumnWidth = sectionsWidth;
        }
    }
}
