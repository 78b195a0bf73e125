/*
 * Fills a small user control with one metric's localized name, its current value read from the
 * application singleton, and a diff against the baseline data when both snapshots hold that key.
 */
using GalveNo.GUI.Components;
using Components = GalveNo.GUI.Components;
using Avalonia.Controls;
using GalveNo.CodeModel;
using GalveNo.Helpers;
using GalveNo.API.Localization;

namespace GalveNo.GUI.Components

{
    public partial class Metric : UserControl
    {
        public Metric()
        {
            this.InitializeComponent();
        }

        public Metric(string metric)
        {
            this.InitializeComponent();
            this.InitWithMetric(metric);
        }

        /// <summary>
        /// Can be called after the parameterless constructor; if current data lacks the key, the
        /// value and diff text keep whatever they held before.
        /// </summary>
        public void InitWithMetric(string metric)
        {
            CCApplication application = CCApplication.GetInstance();

            this.MetricName.Text = Localization.Loc(metric);

            // Retrieve last metrics summary.

            if (application.CurrentMetricsData != null
                && application.CurrentMetricsData.MetricsValues.ContainsKey(metric))
            {
                double metricValue = application.CurrentMetricsData.MetricsValues[metric];
                this.MetricValue.Text = StringHelper.GetFormattedNumber(metricValue);

                // Retrieve metrics summary diff.

                if (application.BaselineMetricsData != null
                && application.BaselineMetricsData.MetricsValues.ContainsKey(metric))
                {
                    double metricValueDiff = application.BaselineMetricsData.MetricsValues[metric];
                    // The current value is passed first and the baseline value second.
                    var Infos = DiffHelper.GetDiffInfo(metricValue, metricValueDiff, DiffEvolutionKind.DisplayArrowAndCompareValueToPrevSnapshot, 14, true);
                    // Cleared first so that calling this again replaces the diff inlines instead
                    // of adding to them.
                    this.MetricDiff.Inlines.Clear();
                    foreach (var i in Infos)
                        this.MetricDiff.Inlines.Add(i);
                }
            }
        }
    }
}
