/*
 * Shows the outcome of a set of quality gates for the dashboard held by the main view, along with
 * a summary of the analysed project and, when comparing, of its baseline. UpdateGates drives
 * everything: it fills the summary grids from the main view's DashboardData and looks up each
 * named gate in the main view's ConfigSettings. It then stamps each gate's status, sorts the
 * gates, and sets the counts and the overall status banner. It finally asks the platform proxy for
 * gate descriptions and lays out one Gate tile per gate inside that callback. Pressing the
 * GatesSettings element hands off to the main view's gates settings screen.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using GalveNo.API.Dashboard;
using GalveNo.API.Issue;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class Gates : UserControl
    {
        /// <summary>
        /// Main view supplying dashboard data, configuration settings and the settings screen; set
        /// once in the constructor.
        /// </summary>
        MainView m_MainWindow;
        /// <summary>
        /// Starts false; within this class only the IsPopulated setter changes it.
        /// </summary>
        bool m_isPopulated;

        public bool IsPopulated
        {
            get { return m_isPopulated; }
            set { m_isPopulated = value; }
        }

        public Gates(MainView mainWindow)
        {
            m_isPopulated = false;

            // Must run before the handler is attached below, because GatesSettings and the other
            // named controls come from the loaded markup.
            InitializeComponent();

            m_MainWindow = mainWindow;

            GatesSettings.PointerPressed += GatesSettings_PointerPressed;
        }

        void GatesSettings_PointerPressed(object sender, PointerPressedEventArgs e)
        {
            m_MainWindow.ShowGatesSettings();
        }

        /// <summary>
        /// Both grids are cleared first so repeated updates replace rows rather than stacking them.
        /// The baseline grid and its label are hidden unless the summary is comparing.
        /// </summary>
        private void PopulateProjectDescription(DashboardData dashboardData)
        {
            DashboardSummary summary = dashboardData.DashboardSummary;

            NewSummaryGrid.Children.Clear();
            OldSummaryGrid.Children.Clear();

            AddSummaryRow(NewSummaryGrid, 0, Localization.Loc("ProjectName") + " : ", summary.ProjectName, Brushes.Black);
            AddSummaryRow(NewSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", summary.AnalysisDateDesc + " " + summary.SinceWhenStringFormatted, Brushes.Black);
            AddSummaryRow(NewSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", " " + summary.Product + " v" + summary.Version, Brushes.DarkGray);

            if (summary.IsComparing)
            {
                AddSummaryRow(OldSummaryGrid, 0, Localization.Loc("Baseline") + " : ", summary.BaseProjectName, Brushes.Black);
                AddSummaryRow(OldSummaryGrid, 1, Localization.Loc("AnalysisDate") + " : ", summary.BaseAnalysisDateDesc + " " + summary.BaseSinceWhenStringFormatted, Brushes.Black);
                // The baseline row reuses the current summary's Product and Version.
                AddSummaryRow(OldSummaryGrid, 2, Localization.Loc("AnalyzedBy") + " : ", " " + summary.Product + " v" + summary.Version, Brushes.DarkGray);
                OldSummaryGrid.IsVisible = true;
                BaselineProjectInfoLabel.IsVisible = true;
            }
            else
            {
                OldSummaryGrid.IsVisible = false;
                BaselineProjectInfoLabel.IsVisible = false;
            }
        }

        /// <summary>
        /// Places a dark gray label in column 0 and the value, in the caller's brush, in column 1
        /// of the given row. The target grid needs at least two columns.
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

            var valueText = new TextBlock
            {
                Text = value,
                Foreground = valueBrush,
                VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
            };
            Grid.SetRow(valueText, row);
            Grid.SetColumn(valueText, 1);

            grid.Children.Add(labelText);
            grid.Children.Add(valueText);
        }

        /// <summary>
        /// Each call rebuilds the summary, counts, banner and tiles from scratch using the given
        /// name lists.
        /// </summary>
        public void UpdateGates(DashboardQualityGates qgates)
        {
            PopulateProjectDescription(m_MainWindow.DashboardData);

            List<string> gatenames = new List<string>();
            gatenames.AddRange(qgates.FailGates);
            gatenames.AddRange(qgates.WarnGates);
            gatenames.AddRange(qgates.PassGates);

            // Names with no matching gate in the configuration are dropped. A name listed twice
            // yields two entries.
            var query_gates = gatenames.Select(g => m_MainWindow.ConfigSettings.GetGateByName(g)).Where(g => g != null).ToList();
            // A gate's status is that of the list it comes in.
            foreach (var gate in query_gates)
                gate.Status = qgates.FailGates.Contains(gate.Name) ? QueryStatus.Failed : qgates.WarnGates.Contains(gate.Name) ? QueryStatus.Warn : QueryStatus.Passed;

            // OrderBy is stable, so failed gates come first, then warning, then passed, then
            // any other status. Gates with the same status keep the fail, warn, pass list order.
            var sortedGates = query_gates.OrderBy(g => GetStatusPriority(g.Status)).ToList();

            // Both counts come from resolved gates, so names missing from the configuration are
            // not counted.
            FailedDesc.Text = sortedGates.Where(g=>g.Status == QueryStatus.Failed).Count().ToString() + " " + Localization.Loc("Fail");
            WarnDesc.Text = sortedGates.Where(g=>g.Status == QueryStatus.Warn).Count().ToString() + " " + Localization.Loc("Warn");
            // Uses raw list sizes rather than resolved gates. For example, 2 fail, 1 warn and 4
            // pass names give 7 - 1 - 2 = 4, even if a pass name has no configured gate.
            PassDesc.Text = (gatenames.Count() - qgates.WarnGates.Count() - qgates.FailGates.Count()).ToString() + " " + Localization.Loc("Pass");

            // With no gates at all, the banner stays Passed.
            QualityGateStatus finalStatus = QualityGateStatus.Passed;

            // Because failed gates are sorted first, the first failed gate settles the result and
            // ends the loop. Otherwise any warning gate lowers it to Warning.
            foreach (var gate in sortedGates)
            {
                if (gate.Status == QueryStatus.Failed)
                {
                    finalStatus = QualityGateStatus.Failed;
                    break;
                }
                else if (gate.Status == QueryStatus.Warn && finalStatus != QualityGateStatus.Failed)
                {
                    finalStatus = QualityGateStatus.Warning;
                }
            }

            GatesStatus.Text = finalStatus switch
            {
                QualityGateStatus.Passed => Localization.Loc("Pass"),
                QualityGateStatus.Warning => Localization.Loc("Warn"),
                QualityGateStatus.Failed => Localization.Loc("Failed"),
                _ => "Unknown"
            };

            // Any unmatched status falls back to the pass colour.
            GatesStatusContainer.Background = finalStatus switch
            {
                QualityGateStatus.Passed => ColorsManager.PassTag,
                QualityGateStatus.Warning => ColorsManager.WarnTag,
                QualityGateStatus.Failed => ColorsManager.FailTag,
                _ => ColorsManager.PassTag
            };

            // The tile grid is rebuilt only inside this callback, which receives descriptions
            // keyed by gate name.
            CCApplication.GetInstance().PlatformProxy.GetAllQualityGatesDesc(qgdescs => {

                GatesGrid.Children.Clear();
                GatesGrid.RowDefinitions.Clear();
                GatesGrid.ColumnDefinitions.Clear();
                int ncolumns = 3;
                // Ceiling division: 7 gates over 3 columns give (7 + 2) / 3 = 3 rows, and 0 gates
                // give 0 rows.
                int nbrows = (sortedGates.Count + ncolumns - 1) / ncolumns;

                for (int i = 0; i < ncolumns; i++)
                    GatesGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

                for (int i = 0; i < nbrows; i++)
                    GatesGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

                for (int i = 0; i < sortedGates.Count; i++)
                {
                    string gdesc = "";

                    // A gate without a description gets an empty one.
                    if (qgdescs.ContainsKey(sortedGates[i].Name)) gdesc = qgdescs[sortedGates[i].Name];

                    var gate = new Gate(m_MainWindow, sortedGates[i], gdesc);

                    gate.Margin = new Avalonia.Thickness(3);

                    // Tiles fill row by row in sorted order; index 4 lands at row 1, column 1.
                    int row = i / ncolumns;
                    int column = i % ncolumns;

                    Grid.SetRow(gate, row);
                    Grid.SetColumn(gate, column);
                    GatesGrid.Children.Add(gate);
                }
               });
        }

        /// <summary>
        /// Gives the sort key for each status; any status other than the three known ones sorts
        /// last with 3.
        /// </summary>
        private int GetStatusPriority(QueryStatus status) => status switch
        {
            QueryStatus.Failed => 0,
            QueryStatus.Warn => 1,
            QueryStatus.Passed => 2,
            _ => 3
        };
    }
}
