/*
 * Shows the project's trend-metric charts in a tree and lets the user edit one chart's name and
 * series (metric, Line/Area kind, color) as rows of combo boxes, with a live preview and a grid of
 * the selected metric's values per analysis date. Selecting a chart item calls UpdateChart, which
 * keeps the project's Chart as m_originalChart, edits a clone in m_currentChart and rebuilds the
 * rows. After setup, each row edit calls UpdateChartSeries, which rereads every row into the
 * clone, redraws the preview and sets isSeriesChanged. SaveChart and the CheckDataSaved prompt
 * both write the rows back into the project's own Chart and persist it. Metric values come from
 * the shared CCApplication instance's AllmetricsData.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using IxlaVel.Windows;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;

namespace GalveNo.GUI.Settings
{
    public partial class ChartForm : UserControl, IXDependForm
    {
        // This class represents a form for managing chart settings.
        private MainView m_MainView;
        /// <summary>
        /// Tree item of the chart last loaded by UpdateChart.
        /// </summary>
        private TreeViewItem associatedTreeViewItem;
        /// <summary>
        /// Working copy that UpdateChartSeries rebuilds from the rows and the preview draws after
        /// edits, so edits reach the project's chart only on save.
        /// </summary>
        private Chart m_currentChart;
        /// <summary>
        /// The project's own Chart instance, which only SaveChart and CheckDataSaved write to.
        /// </summary>
        private Chart m_originalChart;
        /// <summary>
        /// Base palette offered by every color combo box.
        /// </summary>
        private List<string> colors;
        /// <summary>
        /// List the color combo boxes bind to; GetSerieData maps a selected index back into it, so
        /// its order must match each combo box's items. After UpdateChart it is the same list
        /// object as colors, so series colors appended there stay in the palette for later charts.
        /// </summary>
        private List<string> modifiedcolors;
        /// <summary>
        /// False while UpdateChart builds rows, so the row handlers do not call UpdateChartSeries
        /// and flag a change during setup.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Set by UpdateChartSeries after setup and cleared by UpdateChart and Save_Click;
        /// CheckDataSaved uses it together with a name comparison to decide whether to prompt.
        /// </summary>
        private bool isSeriesChanged = false;
        /// <summary>
        /// Root tree item built by InitCharts; it has one child item per chart.
        /// </summary>
        public TreeViewItem rootItem;
        /// <summary>
        /// First chart item added by InitCharts, which is selected and loaded once the tree is
        /// filled.
        /// </summary>
        private TreeViewItem m_firstChart;
        /// <summary>
        /// Keyed by the chart's real Name, even when the tree shows a different label; a later
        /// chart with the same name overwrites the earlier entry.
        /// </summary>
        private Dictionary<string, Chart> m_ChartsByNames = new Dictionary<string, Chart>();
        private Dictionary<Chart, TreeViewItem> m_SettingTreeViewItems = new Dictionary<Chart, TreeViewItem>();
        /// <summary>
        /// Metric name to (analysis date, value) pairs for the loaded chart's series; LoadMetrics
        /// rebuilds it, and a metric used by two series has one entry.
        /// </summary>
        private Dictionary<string, List<Tuple<string, double>>> metricsData = new Dictionary<string, List<Tuple<string, double>>>();
        private HashSet<TreeViewItem> chartsDefinitions = new HashSet<TreeViewItem>();
        public ChartForm(MainView mainView)
        {
            // Must run first, because InitCharts and the lines below use SettingTreeView and
            // SplitterGrid.
            InitializeComponent();
            this.m_MainView = mainView;
            this.colors = new List<string>
            {
                "#2196F3", // Blue
                "#F44336", // Red
                "#4CAF50", // Green
                "#FFC107", // Amber
                "#9C27B0", // Purple
                "#FF9800", // Orange
                "#00BCD4", // Cyan
                "#E91E63", // Pink
                "#607D8B", // Blue Grey
                "#8BC34A", // Light Green
                "#20B2AA"  // Light Sea Green
            };
            // Builds the tree and may load the first chart before InitMetrics is called on the
            // next lines.
            InitCharts();
            CCApplication cc = CCApplication.GetInstance();
            cc.InitMetrics(null);
            // The final true registers the handler for presses that the tree item has already
            // marked handled, so clicks on an item still reach TreeView_PointerPressed.
            SettingTreeView.AddHandler(InputElement.PointerPressedEvent, TreeView_PointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, true);
            // Grid row 1 is fixed at 200 pixels and row 3 takes the remaining height.
            SplitterGrid.RowDefinitions[1].Height = new GridLength(200);
            SplitterGrid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// The item gets an empty context menu.
        /// </summary>
        private TreeViewItem CreateChartsItem()
        {
            // This method creates a tree view item for chart settings.
            var ret = TreeViewHelper.CreateTreeViewItem(Localization.Loc("Charts"), GUI.Helpers.ThemeExtensions.Theme("icons8-combo-chart-64.png"));
            ret.ContextMenu = new ContextMenu();
            return ret;
        }

        public void InitCharts()
        {
            // This method initializes the chart settings tree view.
            this.rootItem = CreateChartsItem();
            foreach (Chart c in this.m_MainView.ConfigSettings.TrendMetrics.Charts)
            {
                string name = c.Name;
                // Only the tree label is changed; the item's Tag and both dictionaries still use
                // c.Name.
                if (name == "Lines Of Code") name = "LinesOfCode";
                TreeViewItem tvitem = TreeViewHelper.CreateTreeViewItem(name, GUI.Helpers.ThemeExtensions.Theme("icons8-combo-chart-64.png"));
                chartsDefinitions.Add(tvitem);
                m_ChartsByNames[c.Name] = c;
                tvitem.ContextMenu = new ContextMenu();
                tvitem.Tag = c;
                rootItem.Items.Add(tvitem);
                m_SettingTreeViewItems[c] = tvitem;
                // Set only while still null, so it keeps the first chart in the list.
                if (m_firstChart == null)
                    m_firstChart = tvitem;
            }
            SettingTreeView.Items.Add(rootItem);
            if (m_firstChart != null)
            {
                TreeViewHelper.ExpandAndSelectItem(SettingTreeView, m_firstChart);
                // The chart is loaded only when a project is open; otherwise the editor stays
                // empty.
                if (m_firstChart.Tag != null && m_firstChart.Tag is Chart && m_MainView.IsProjectLoaded)
                    UpdateChart(m_firstChart.Tag as Chart, m_firstChart);
            }
        }

        /// <summary>
        /// Handles left presses only; the press source is usually a child visual of the item, so
        /// the loop climbs Parent links to the nearest TreeViewItem. Items whose Tag is not a
        /// Chart, such as the root, are ignored, and each press on a chart item reloads it through
        /// UpdateChart.
        /// </summary>
        private void TreeView_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint((Control)sender).Properties.IsLeftButtonPressed)
            {
                Control? sourceControl = e.Source as Control;
                while (sourceControl != null && !(sourceControl is TreeViewItem))
                {
                    sourceControl = sourceControl.Parent as Control;
                }
                TreeViewItem? tvItem = sourceControl as TreeViewItem;
                if (tvItem != null)
                {
                    if (sourceControl.Tag is Chart && m_MainView.IsProjectLoaded)
                    {
                        UpdateChart((Chart)sourceControl.Tag, tvItem);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the color's position in modifiedcolors, or 0 (the first palette color) when the
        /// list is null or lacks the color. For example "#F44336" gives 1. UpdateChart appends each
        /// series color first, so colors of loaded series are found.
        /// </summary>
        private int GetColorIndex(string color)
        {
            // This method gets the index of a color in the modified colors list.
            if (modifiedcolors != null && modifiedcolors.Contains(color))
            {
                int pos = Array.IndexOf(modifiedcolors.ToArray(), color);
                if (pos == -1)
                    return 0;
                return pos;
            }
            else
                return 0;
        }

        /// <summary>
        /// The grid is cleared first and stays empty when the name has no entry in metricsData;
        /// otherwise each pair becomes a MetricDescriptor row.
        /// </summary>
        private void PopulateMetric(string metricName)
        {
            // This method populates the metric data grid with data for the selected metric.
            metricsDataGrid.ItemsSource = null;
            List<MetricDescriptor> data = new List<MetricDescriptor>();
            if (metricsData.ContainsKey(metricName))
            {
                List<Tuple<string, double>> metricData = metricsData[metricName];
                foreach (Tuple<string, double> metric in metricData)
                {
                    data.Add(new MetricDescriptor(metric.Item1, metric.Item2));
                }
                metricsDataGrid.ItemsSource = data;
                metricsDataGrid.InvalidateVisual();
            }
        }

        /// <summary>
        /// For each series, it collects one (AnalysisDate, value) pair from every AllmetricsData
        /// entry that holds the metric, in that list's order; entries without the metric are
        /// skipped. It then adds one combo item per metric, with the localized name shown and the
        /// raw name in Tag, selects the first item and fills the grid.
        /// </summary>
        private void LoadMetrics(Chart chart)
        {
            // This method loads metrics data for the selected chart.
            metricsCombobox.Items.Clear();
            metricsData.Clear();
            CCApplication cc = CCApplication.GetInstance();
            foreach (Serie serie in chart.Series)
            {
                // Assigning a new list means a metric repeated in two series is collected once
                // instead of twice.
                metricsData[serie.MetricName] = new List<Tuple<string, double>>();
                if (cc.AllmetricsData != null)
                {
                    foreach (TrendMetricsData trendMetricsData in cc.AllmetricsData)
                    {
                        if (trendMetricsData.MetricsValues.ContainsKey(serie.MetricName))
                        {
                            metricsData[serie.MetricName].Add(Tuple.Create(trendMetricsData.AnalysisDate, trendMetricsData.MetricsValues[serie.MetricName]));
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, List<Tuple<string, double>>> pair in metricsData)
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = Localization.Loc(pair.Key);
                item.Tag = pair.Key;
                this.metricsCombobox.Items.Add(item);
            }
            // PopulateMetric is called directly rather than through a selection handler on the
            // combo box.
            if (metricsCombobox.Items.Count > 0)
            {
                metricsCombobox.SelectedIndex = 0;
                var selectedItem = metricsCombobox.SelectedItem as ComboBoxItem;
                if (selectedItem != null)
                {
                    this.PopulateMetric(selectedItem.Tag as string);
                }
            }
        }

        /// <summary>
        /// Builds a grid whose two text columns bind to Item1 and Item2 of each tuple, so it shows
        /// date and value.
        /// </summary>
        private DataGrid CreateDataGrid(List<Tuple<string, double>> data)
        {
            // This method creates a data grid for displaying metric values.
            var ret = new DataGrid
            {
                AutoGenerateColumns = false,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Background = Avalonia.Media.Brushes.White,
                Columns =
                {
                    new DataGridTextColumn
                    {
                        Header = "Analysis Date",
                        Binding = new Avalonia.Data.Binding("Item1"),
                        Width = DataGridLength.Auto,
                    },
                    new DataGridTextColumn
                    {
                        Header = "Metric Value",
                        Binding = new Avalonia.Data.Binding("Item2"),
                        Width = DataGridLength.Auto,
                    }
                },
                ItemsSource = data
            };
            return ret;
        }

        /// <summary>
        /// Copies Name, ShowInReport and each series' ChartType, MetricUnit, ScaleExp, Color and
        /// MetricName into new objects, so changing the clone's Series list leaves the source list
        /// untouched.
        /// </summary>
        private Chart CloneChart(Chart chart)
        {
            // This method creates a deep copy of a chart
            Chart clonedChart = new Chart();
            clonedChart.Name = chart.Name;
            clonedChart.ShowInReport = chart.ShowInReport;
            clonedChart.Series = new List<Serie>();
            foreach (Serie serie in chart.Series)
            {
                Serie clonedSerie = new Serie();
                clonedSerie.ChartType = serie.ChartType;
                clonedSerie.MetricUnit = serie.MetricUnit;
                clonedSerie.ScaleExp = serie.ScaleExp;
                clonedSerie.Color = serie.Color;
                clonedSerie.MetricName = serie.MetricName;
                clonedChart.Series.Add(clonedSerie);
            }
            return clonedChart;
        }
        public void UpdateChart(Chart chart, TreeViewItem treeViewItem)
        {
            // This method updates the chart form with the selected chart's details and populates the UI.
            isInitialized = false;
            isSeriesChanged = false;
            this.associatedTreeViewItem = treeViewItem;
            this.m_originalChart = chart;
            // m_currentChart must be set before the AddSerie calls below, because AddSerie reads
            // it to decide whether a row gets a Line/Area selector.
            this.m_currentChart = this.CloneChart(chart);
            ChartNameTextBox.Text = chart.Name;
            SeriesStackPanel.Children.Clear();
            // Points at the colors list itself rather than a copy.
            modifiedcolors = colors;
            // Every series color is appended before any row is built, so GetColorIndex finds it
            // when AddSerie sets the color selection.
            foreach (Serie serie in chart.Series)
            {
                if (!modifiedcolors.Contains(serie.Color))
                    modifiedcolors.Add(serie.Color);
            }
            // Rows are built from the project's chart, not the clone.
            foreach (Serie serie in chart.Series)
            {
                AddSerie(serie);
            }
            this.LoadMetrics(chart);
            // A new preview component replaces the previous one each time.
            ChartComponent chartComponent = new ChartComponent();
            this.ChartComponent.Child = chartComponent;
            if (m_MainView.IsProjectLoaded)
                chartComponent.UpdateChart(chart);
            this.ChartComponent.InvalidateVisual();
            // Set last, so the row handlers respond only to user edits made after loading.
            isInitialized = true;
        }

        private void ChartTypeComboBox_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the clone's series from the rows, in row order, then reloads the metric list
        /// and grid and replaces the preview.
        /// </summary>
        public void UpdateChartSeries()
        {
            // This method updates the chart series based on the current UI settings.
            m_currentChart.Series.Clear();
            List<StackPanel> seriesRows = GetSerieRows(SeriesStackPanel);
            foreach (var row in seriesRows)
            {
                // These empty values stay when a row lacks the matching combo box or has nothing
                // selected, for example kind stays "" for a row without a type selector.
                string metricName = "";
                string colorName = "";
                string kind = "";
                GetSerieData(row, ref metricName, ref colorName, ref kind);
                Serie serie = new Serie();
                serie.MetricName = metricName;
                serie.Color = colorName;
                serie.ChartType = kind;
                m_currentChart.Series.Add(serie);
            }
            // LoadMetrics resets the metric selector to the first metric of the new series list.
            LoadMetrics(m_currentChart);
            ChartComponent chartComponent = new ChartComponent();
            this.ChartComponent.Child = chartComponent;
            if (m_MainView.IsProjectLoaded)
                chartComponent.UpdateChart(m_currentChart);
            this.ChartComponent.InvalidateVisual();
            // Edits made during setup are not counted as changes.
            if (isInitialized) isSeriesChanged = true;
        }

        /// <summary>
        /// Collects panels tagged "SerieRow" in child order and also descends into nested panels.
        /// </summary>
        public List<StackPanel> GetSerieRows(StackPanel parentPanel)
        {
            // This method retrieves the series rows from the specified StackPanel.
            List<StackPanel> seriesRows = new List<StackPanel>();
            foreach (var child in parentPanel.Children)
            {
                if (child is StackPanel panelChild && panelChild.Tag?.ToString() == "SerieRow")
                {
                    seriesRows.Add(panelChild);
                }
                if (child is Panel panel)
                {
                    seriesRows.AddRange(GetSerieRows(panel as StackPanel));
                }
            }
            return seriesRows;
        }

        /// <summary>
        /// Reads each field from the child combo box with the matching Tag. The metric is the
        /// selected item's Tag, its raw name, not the localized label, and the color is looked up
        /// by index in modifiedcolors, the list the color box shows. The ref values keep the
        /// caller's defaults when a combo box is missing or has no selected item.
        /// </summary>
        public void GetSerieData(StackPanel row, ref string metricName, ref string metricColor, ref string serieType)
        {
            // This method retrieves the serie data from the specified StackPanel row.
            foreach (var child in row.Children)
            {
                if (child is ComboBox combobox && combobox.Tag?.ToString() == "SerieMetric")
                {
                    if (combobox.SelectedItem is ComboBoxItem selectedItem)
                        metricName = selectedItem.Tag?.ToString();
                }
                if (child is ComboBox comboboxColor && comboboxColor.Tag?.ToString() == "SerieColor")
                {
                    metricColor = modifiedcolors[comboboxColor.SelectedIndex];
                }
                if (child is ComboBox comboboxType && comboboxType.Tag?.ToString() == "SerieType")
                {
                    if (comboboxType.SelectedItem is ComboBoxItem selectedType)
                        serieType = selectedType.Tag?.ToString();
                }
            }
        }

        private async void Save_Click(object? sender, RoutedEventArgs e)
        {
            // Clearing the flag afterwards stops CheckDataSaved from prompting again for the
            // series that were just saved.
            SaveChart();
            isSeriesChanged = false;
        }

        private async void Remove_Click(object? sender, RoutedEventArgs e)
        {
        }

        public void SaveChart()
        {
            // This method saves the current chart settings to the original chart.
            this.m_originalChart.Name = ChartNameTextBox.Text;
            // The project's own Chart instance is updated in place, so the tree item's Tag and
            // m_ChartsByNames keep pointing at the saved object. Rebuilt series keep the
            // MetricUnit and ScaleExp of the previous series with the same metric.
            List<Serie> previousSeries = new List<Serie>(this.m_originalChart.Series);
            this.m_originalChart.Series.Clear();
            List<StackPanel> seriesRows = GetSerieRows(SeriesStackPanel);
            foreach (var row in seriesRows)
            {
                string metricName = "";
                string colorName = "";
                string kind = "";
                GetSerieData(row, ref metricName, ref colorName, ref kind);
                Serie serie = new Serie();
                serie.MetricName = metricName;
                serie.Color = colorName;
                serie.ChartType = kind;
                // Find returns the first series with that metric, so two rows with the same metric
                // both take its unit and scale; a metric new to the chart gets neither.
                Serie previous = previousSeries.Find(s => s.MetricName == metricName);
                if (previous != null)
                {
                    serie.MetricUnit = previous.MetricUnit;
                    serie.ScaleExp = previous.ScaleExp;
                }
                this.m_originalChart.Series.Add(serie);
            }
            // Persists the whole project through the main view.
            m_MainView.SaveProject(true);
        }

        /// <summary>
        /// For trend charts, it makes sure each direct row has a Line/Area selector and sets it
        /// from the clone's series with the same metric, or from the row's own choice. For other
        /// charts, it removes the selector and sets that series in the clone to Line.
        /// </summary>
        private void UpdateSerieTypeComboBoxes(bool isTrendChart)
        {
            // This method updates the serie type combo boxes based on whether the chart is a trend chart.
            for (int i = 0; i < SeriesStackPanel.Children.Count; i++)
            {
                if (SeriesStackPanel.Children[i] is StackPanel child && child.Tag?.ToString() == "SerieRow")
                {
                    string metricName = "";
                    string colorName = "";
                    // Default used when neither a matching series nor the row gives a chart type.
                    string kind = "Line";
                    ComboBox? kindComboBox = null;
                    for (int j = 0; j < child.Children.Count; j++)
                    {
                        if (child.Children[j] is ComboBox combobox && combobox.Tag?.ToString() == "SerieType")
                        {
                            kindComboBox = combobox;
                            break;
                        }
                    }
                    // May overwrite kind with the row's current type selection.
                    GetSerieData(child, ref metricName, ref colorName, ref kind);
                    Serie selectedSerie = null;
                    if (m_currentChart?.Series != null)
                        selectedSerie = m_currentChart.Series.Find(s => s.MetricName == metricName);
                    if (isTrendChart)
                   {
                        if (kindComboBox == null)
                        {
                            var serieTypeComboBox = new ComboBox
                            {
                                Width = 100,
                                Tag = "SerieType"
                            };
                            serieTypeComboBox.Items.Add("Line");
                            serieTypeComboBox.Items.Add("Area");
                            // Any casing of "area" selects "Area", and every other value,
                            // including null, selects "Line"; for example "AREA" gives "Area" and
                            // "Bar" gives "Line".
                            serieTypeComboBox.SelectedItem = (selectedSerie?.ChartType ?? kind ?? "Line").Equals("Area", StringComparison.OrdinalIgnoreCase) ? "Area" : "Line";
                            serieTypeComboBox.SelectionChanged += (s, args) =>
                            {
                                if (isInitialized)
                                    UpdateChartSeries();
                            };
                            // The selector goes just before the color box, or before the last
                            // child (the Remove button) when no color box is found.
                            int insertIndex = -1;
                            for (int j = 0; j < child.Children.Count; j++)
                            {
                                if (child.Children[j] is ComboBox combobox && combobox.Tag?.ToString() == "SerieColor")
                                {
                                    insertIndex = j;
                                    break;
                                }
                            }
                            if (insertIndex >= 0)
                                child.Children.Insert(insertIndex, serieTypeComboBox);
                            else
                                child.Children.Insert(child.Children.Count - 1, serieTypeComboBox);
                        } else
                        {
                            kindComboBox.SelectedItem = (selectedSerie?.ChartType ?? kind ?? "Line").Equals("Area", StringComparison.OrdinalIgnoreCase) ? "Area" : "Line";
                        }
                    } else
                    {
                        if (kindComboBox != null)
                        {
                            child.Children.Remove(kindComboBox);
                            if (selectedSerie != null)
                                selectedSerie.ChartType = "Line";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one editing row (metric box, optional type box, color box, Remove button) to
        /// SeriesStackPanel. A null serie gives a blank row with the first metric and first color.
        /// </summary>
        private void AddSerie(Serie serie)
        {
            // This method adds a new serie to the chart series stack panel.
            StackPanel seriesRow = new StackPanel
            {
                Orientation = Avalonia.Layout.Orientation.Horizontal,
                Spacing = 10,
                Tag = "SerieRow"
            };
            // This local hides the field of the same name that LoadMetrics fills.
            ComboBox metricsCombobox = new ComboBox
            {
                Width = 200,
                HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left,
                Tag = "SerieMetric",
                SelectedIndex = 0
            };
            CCApplication cc = CCApplication.GetInstance();
            if (cc.AllmetricsData != null)
            {
                if (cc.AllmetricsData.Count > 0)
                {
                    // Metric choices come from the first analysis entry; a series' metric not
                    // among them is added below.
                    List<string> metricNames = cc.AllmetricsData[0].MetricsValues.Keys.ToList();
                    foreach (string metricName in metricNames)
                    {
                        metricsCombobox.Items.Add(new ComboBoxItem
                        {
                            Content = Localization.Loc(metricName),
                            Tag = metricName
                        });
                    }
                }
            }
            // A new row starts on the first metric when any are offered.
            if (serie == null)
            {
                if (metricsCombobox.Items.Count > 0)
                metricsCombobox.SelectedIndex = 0;
            }
            else
            {
                // Matches the series' metric against each item's Tag, which holds the raw metric
                // name.
                for (int i = 0; i < metricsCombobox.Items.Count; i++)
                {
                    ComboBoxItem item = metricsCombobox.Items[i] as ComboBoxItem;
                    if (item != null && item.Tag?.ToString() == serie.MetricName)
                    {
                        metricsCombobox.SelectedIndex = i;
                        break;
                    }
                }
                // A metric the first analysis did not record is offered too, so that saving the
                // chart keeps the series' metric.
                if ((metricsCombobox.SelectedItem as ComboBoxItem)?.Tag?.ToString() != serie.MetricName && !string.IsNullOrEmpty(serie.MetricName))
                {
                    metricsCombobox.Items.Add(new ComboBoxItem { Content = Localization.Loc(serie.MetricName), Tag = serie.MetricName });
                    metricsCombobox.SelectedIndex = metricsCombobox.Items.Count - 1;
                }
            }
            ComboBox serieTypeCombobox = null;
            // Only trend charts get a type box: ChartKind "1", or a name containing "TrendChart"
            // in any casing. m_currentChart is the chart from the last UpdateChart.
            if (this.m_currentChart != null && ((this.m_currentChart.ChartKind == "1") || this.m_currentChart.Name.Contains("TrendChart", StringComparison.OrdinalIgnoreCase)))
            {
                serieTypeCombobox = new ComboBox
                {
                    Width = 100,
                    Tag = "SerieType"
                };
                serieTypeCombobox.Items.Add(new ComboBoxItem
                {
                    Content = Localization.Loc("Line"),
                    Tag = "Line"
                });
                serieTypeCombobox.Items.Add(new ComboBoxItem
                {
                    Content = Localization.Loc("Area"),
                    Tag = "Area"
                });
                // Index 1 is Area; for example "area" selects Area, while a null series or any
                // other type selects Line.
                serieTypeCombobox.SelectedIndex = serie?.ChartType?.Equals("Area", StringComparison.OrdinalIgnoreCase) == true ? 1 : 0;
                serieTypeCombobox.SelectionChanged += (s, args) =>
                {
                    if (isInitialized)
                        UpdateChartSeries();
                };
            }
            // Each palette string is drawn as an 80 by 20 swatch parsed from the string.
            ComboBox colorCombobox = new ComboBox
            {
                Width = 80,
                Tag = "SerieColor",
                ItemsSource = modifiedcolors,
                ItemTemplate = new FuncDataTemplate<string>((color, _) =>
                {
                    var stackPanel = new StackPanel
                    {
                        Orientation = Avalonia.Layout.Orientation.Horizontal
                    };
                    var colorRectangle = new Avalonia.Controls.Shapes.Rectangle
                    {
                        Fill = new Avalonia.Media.SolidColorBrush(Avalonia.Media.Color.Parse(color)),
                        Width = 80,
                        Height = 20,
                        Margin = new Avalonia.Thickness(0, 0, 5, 0)
                    };
                    stackPanel.Children.Add(colorRectangle);
                    return stackPanel;
                })
            };
            // New rows start on the first palette color.
            colorCombobox.SelectedIndex = (serie == null) ? 0 : GetColorIndex(serie.Color);
            // Each handler checks isInitialized, so edits refresh the clone and preview only after
            // UpdateChart has finished.
            colorCombobox.SelectionChanged += (s, args) =>
            {
                if (isInitialized)
                    UpdateChartSeries();
            };
            metricsCombobox.SelectionChanged += (s, args) =>
            {
                if (isInitialized)
                    UpdateChartSeries();
            };
            var removeButton = new Button { Content = Localization.Loc("Remove"), Width = 80 };
            // Takes the row out of SeriesStackPanel at once; the clone and preview are refreshed
            // only after setup.
            removeButton.Click += (s, args) =>
            {
                SeriesStackPanel.Children.Remove(seriesRow);
                if (isInitialized)
                    UpdateChartSeries();
            };
            // The child order (metric, type, color, button) matters, because
            // UpdateSerieTypeComboBoxes finds its insert position relative to the color box.
            seriesRow.Children.Add(metricsCombobox);
            if (serieTypeCombobox != null)
                seriesRow.Children.Add(serieTypeCombobox);
            seriesRow.Children.Add(colorCombobox);
            seriesRow.Children.Add(removeButton);
            SeriesStackPanel.Children.Add(seriesRow);
        }


        /// <summary>
        /// Adds a blank row; after setup, UpdateChartSeries reads it at once, so the new series
        /// appears in the preview and counts as a change.
        /// </summary>
        private void OnAddSeriesButtonClick(object? sender, RoutedEventArgs e)
        {
            AddSerie(null);
            if (isInitialized)
                UpdateChartSeries();
        }

        private void OnRemoveSeriesButtonClick(object? sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Prompts only when a chart has been loaded and either the name box differs from the
        /// clone's name or the series changed. On yes, it writes the rows into the project's chart
        /// the same way SaveChart does and persists through CCApplication.SaveProjectSettings; on
        /// no, the project's chart is left as it was.
        /// </summary>
        async Task IXDependForm.CheckDataSaved()
        {
            // This method checks if the data has been saved.
            string name = ChartNameTextBox.Text;
            // Rows are collected before the dialog is awaited.
            List <StackPanel> serieRows = GetSerieRows(SeriesStackPanel);
            Chart chartToSave = m_originalChart;
            if (m_currentChart != null && (name != m_currentChart.Name || isSeriesChanged)) {
                var ret = await MessageBox.Show(this.m_MainView, "Save", "Do you want to save the modified chart.", MessageKind.Alert);
                if (ret.DialogResult)
                {
                    chartToSave.Name = name;
                    List<Serie> previousSeries = new List<Serie>(chartToSave.Series);
                    chartToSave.Series.Clear();
                    foreach (var row in serieRows)
                    {
                        string metricName = "";
                        string colorName = "";
                        string kind = "";
                        GetSerieData(row, ref metricName, ref colorName, ref kind);
                        Serie serie = new Serie();
                        serie.MetricName = metricName;
                        serie.Color = colorName;
                        serie.ChartType = kind;
                        // For example, a row keeping metric "LinesOfCode" reuses that old series'
                        // MetricUnit and ScaleExp, while a newly chosen metric leaves them unset.
                        Serie previous = previousSeries.Find(s => s.MetricName == metricName);
                        if (previous != null)
                        {
                            serie.MetricUnit = previous.MetricUnit;
                            serie.ScaleExp = previous.ScaleExp;
                        }
                        chartToSave.Series.Add(serie);
                    }
                    CCApplication CCApp = CCApplication.GetInstance();
                    CCApp.SaveProjectSettings();
                }
            }
        }
    }
}
