/*
 * Shows the report settings in MainView.ConfigSettings.Report as checkboxes and writes them back.
 * The settings are stored as two decimal strings: SectionsEnabled is read as a uint ReportSections
 * mask and Flags as a ulong ReportOptionsFlags mask. RefreshData sets each box from its bit in
 * those masks. Every box change runs CheckIfChanged, which compares the boxes with the stored bits
 * and turns on Save and Cancel when they differ. Save rebuilds both masks from the boxes, stores
 * them and saves the project; Cancel reloads the boxes from the stored strings, and CheckDataSaved
 * offers to save pending edits.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using IxlaVel.Windows;
using GalveNo.GUI.Settings;
using NDepend.Project;

namespace GalveNo.GUI
{
    public partial class ReportingSettings : UserControl, IXDependForm
    {
        /// <summary>
        /// Owner of the shared ConfigSettings that every read and write here goes through, and the
        /// target of SaveProject and the MessageBox owner.
        /// </summary>
        private MainView m_MainView;
        /// <summary>
        /// Stays false while the constructor first fills the boxes, so the change events raised by
        /// that load cannot turn on Save and Cancel.
        /// </summary>
        private bool isIntialized = false;

        /// <summary>
        /// The order matters: handlers are attached before RefreshData, so loading the boxes raises
        /// change events. isIntialized is set only afterwards, which keeps both buttons in their
        /// markup state after construction.
        /// </summary>
        public ReportingSettings(MainView mainView)
        {
            InitializeComponent();

            CancelChanges.Click += CancelChanges_Click;
            SaveChanges.Click += SaveChanges_Click;

            m_MainView = mainView;

            // All checkboxes share one handler; a new option needs a line here, a bit in
            // SaveChanges_Click, a check in CheckIfChanged and a load in RefreshData, or it will
            // not be tracked or persisted.
            ApplicationMetricsCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            AbstractnessInstabilityCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            ProjectMetricsCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            ProjectDependenciesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            ProjectsBuildOrderCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            TrendChartsCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            AnalysisLogCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            QualityGatesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            CodeRulesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            CodeQueriesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            NamespacesMetricsCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            NamespacesDependenciesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            TypesMetricsCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            TypesDependenciesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            HideTypesMetricsCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            HideTypesDependenciesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            HideNamespacesMetricsCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            HideNamespacesDependenciesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            TooManyCodeRulesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
 CollapseRulesBodiesCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            AllowBreakLongLineCheckBox.IsCheckedChanged += CheckBox_IsCheckedChanged;
            
            RefreshData();
            isIntialized=true;
        }
        
        /// <summary>
        /// Rebuilds both masks from scratch rather than editing the stored values, so any stored
        /// bit without a checkbox here is cleared on save.
        /// </summary>
        private void SaveChanges_Click(object? sender, RoutedEventArgs e)
        {
            // Report is the same object that CheckIfChanged and RefreshData later parse, so the
            // strings written below become the new baseline for change detection.
            var report = m_MainView.ConfigSettings.Report;
            //Sections
            ReportSections enabledSections = 0;
            // GetValueOrDefault treats an indeterminate (null) box as unchecked, so such a box
            // never sets its bit.
            if (ApplicationMetricsCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.ApplicationMetrics;
            if (ProjectMetricsCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.ProjectsMetrics;
            if (AbstractnessInstabilityCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.ProjectsAbstractnessVSInstability;
            if (ProjectDependenciesCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.ProjectsDependencies;
            if (ProjectsBuildOrderCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.ProjectsBuildOrder;
            if (TrendChartsCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.TrendCharts;
            if (AnalysisLogCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.AnalysisLog;
            if (QualityGatesCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.QualityGates;
            if (CodeRulesCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.CodeRules;
            if (CodeQueriesCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.CodeQueries;
            if (NamespacesMetricsCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.PackagesMetrics;
            if (NamespacesDependenciesCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.PackagesDependencies;
            if (TypesMetricsCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.TypesMetrics;
            if (TypesDependenciesCheckBox.IsChecked.GetValueOrDefault())
                enabledSections |= ReportSections.TypesDependencies;
            // Stored as the decimal text of the uint value; with every section box unchecked the
            // mask stays 0 and "0" is written, which RefreshData and CheckIfChanged parse back
            // without error.
            report.SectionsEnabled = ((uint)enabledSections).ToString();

            //Flags
            ReportOptionsFlags flags = 0L;
            // Same pattern as the sections, but over the 64-bit ReportOptionsFlags, which is why
            // the literal is 0L and the result is cast to ulong.
            if (HideTypesMetricsCheckBox.IsChecked.GetValueOrDefault())
                flags |= ReportOptionsFlags.HideTypesMetricsOnLargeApp;
            if (HideTypesDependenciesCheckBox.IsChecked.GetValueOrDefault())
                flags |= ReportOptionsFlags.HideTypesDependenciesOnLargeApp;
            if (HideNamespacesMetricsCheckBox.IsChecked.GetValueOrDefault())
                flags |= ReportOptionsFlags.HidePackagesMetricsOnLargeApp;
            if (HideNamespacesDependenciesCheckBox.IsChecked.GetValueOrDefault())
                flags |= ReportOptionsFlags.HidePackagesDependenciesOnLargeApp;
            if (TooManyCodeRulesCheckBox.IsChecked.GetValueOrDefault())
                flags |= ReportOptionsFlags.DontShowTooManyCodeRulesMatchedItems;
            if (CollapseRulesBodiesCheckBox.IsChecked.GetValueOrDefault())
                flags |= ReportOptionsFlags.CollapseCodeQueriesBodies;
            if (AllowBreakLongLineCheckBox.IsChecked.GetValueOrDefault())
                flags |= ReportOptionsFlags.AllowBreakLongLine;
            report.Flags = ((ulong)flags).ToString();

            //Save
            m_MainView.SaveProject(true);
            // The boxes now match the freshly stored masks, so both buttons are turned off until
            // the next edit.
            SaveChanges.IsEnabled = false;
            CancelChanges.IsEnabled = false;
        }

        /// <summary>
        /// Discards edits by reloading the boxes from the stored strings; nothing in ConfigSettings
        /// changes.
        /// </summary>
        private void CancelChanges_Click(object? sender, RoutedEventArgs e)
        {
            // With isIntialized now true, each box set here raises a change event while the rest
            // are still unreset, so CheckIfChanged can turn the buttons on mid-reload; the two
            // lines below must therefore come after this call.
            RefreshData();
            SaveChanges.IsEnabled = false;
            CancelChanges.IsEnabled = false;
        }

        /// <summary>
        /// Ignores which box changed and rechecks the whole form each time.
        /// </summary>
        private void CheckBox_IsCheckedChanged(object? sender, RoutedEventArgs e)
        {
            CheckIfChanged();
        }

        /// <summary>
        /// Returns true when any box differs from its stored bit, and as a side effect turns on
        /// Save and Cancel once the form is initialized. It only ever enables them; turning them
        /// off is left to Save and Cancel, so toggling a box back to its stored state leaves them
        /// on.
        /// </summary>
        private bool CheckIfChanged()
        {
            bool hasBeenChanged = false;

            // Parses the stored string on every call, so it throws FormatException if
            // SectionsEnabled is not a decimal number and OverflowException if it exceeds the uint
            // range.
            var enabledSections = (ReportSections)uint.Parse(m_MainView.ConfigSettings.Report.SectionsEnabled);
            // IsChecked is bool? and the comparison is lifted, so a null box never equals true or
            // false and always counts as a change.
            if (ApplicationMetricsCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.ApplicationMetrics))
                hasBeenChanged = true;
            if (ProjectMetricsCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.ProjectsMetrics))
                hasBeenChanged = true;
            if (AbstractnessInstabilityCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.ProjectsAbstractnessVSInstability))
                hasBeenChanged = true;
            if (ProjectDependenciesCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.ProjectsDependencies))
                hasBeenChanged = true;
            if (ProjectsBuildOrderCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.ProjectsBuildOrder))
                hasBeenChanged = true;
            if (TrendChartsCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.TrendCharts))
                hasBeenChanged = true;
            if (AnalysisLogCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.AnalysisLog))
                hasBeenChanged = true;
            if (QualityGatesCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.QualityGates))
                hasBeenChanged = true;
            if (CodeRulesCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.CodeRules))
                hasBeenChanged = true;
            if (CodeQueriesCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.CodeQueries))
                hasBeenChanged = true;
            if (NamespacesMetricsCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.PackagesMetrics))
                hasBeenChanged = true;
            if (NamespacesDependenciesCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.PackagesDependencies))
                hasBeenChanged = true;
            if (TypesMetricsCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.TypesMetrics))
                hasBeenChanged = true;
            if (TypesDependenciesCheckBox.IsChecked != enabledSections.HasFlag(ReportSections.TypesDependencies))
                hasBeenChanged = true;

            // Same parse rules as above, over the ulong range for Flags.
            var flags = (ReportOptionsFlags)ulong.Parse(m_MainView.ConfigSettings.Report.Flags);
            if (HideTypesMetricsCheckBox.IsChecked != flags.HasFlag(ReportOptionsFlags.HideTypesMetricsOnLargeApp))
                hasBeenChanged = true;
            if (HideTypesDependenciesCheckBox.IsChecked != flags.HasFlag(ReportOptionsFlags.HideTypesDependenciesOnLargeApp))
                hasBeenChanged = true;
            if (HideNamespacesMetricsCheckBox.IsChecked != flags.HasFlag(ReportOptionsFlags.HidePackagesMetricsOnLargeApp))
                hasBeenChanged = true;
            if (HideNamespacesDependenciesCheckBox.IsChecked != flags.HasFlag(ReportOptionsFlags.HidePackagesDependenciesOnLargeApp))
                hasBeenChanged = true;
            if (TooManyCodeRulesCheckBox.IsChecked != flags.HasFlag(ReportOptionsFlags.DontShowTooManyCodeRulesMatchedItems))
                hasBeenChanged = true;
            if (CollapseRulesBodiesCheckBox.IsChecked != flags.HasFlag(ReportOptionsFlags.CollapseCodeQueriesBodies))
                hasBeenChanged = true;
            if (AllowBreakLongLineCheckBox.IsChecked != flags.HasFlag(ReportOptionsFlags.AllowBreakLongLine))
                hasBeenChanged = true;

            // Every comparison runs even after one match, and the flag alone decides whether the
            // buttons are touched; the return value is unaffected by isIntialized.
            if (hasBeenChanged && isIntialized)
            {
                SaveChanges.IsEnabled = true;
                CancelChanges.IsEnabled = true;
            }

            // CheckDataSaved relies on this result to decide whether to prompt.
            return hasBeenChanged;
    }

        /// <summary>
        /// Both strings are parsed before any box is set, so a bad string throws before the form is
        /// partly updated. Each box gets a definite true or false, never null.
        /// </summary>
        private void RefreshData()
        {
            // Flags parses as ulong and SectionsEnabled as uint, matching the widths
            // SaveChanges_Click writes.
            var reportOptionsFlags = ulong.Parse(m_MainView.ConfigSettings.Report.Flags);
            var reportSectionsEnabled = uint.Parse(m_MainView.ConfigSettings.Report.SectionsEnabled);

            var flags = (ReportOptionsFlags)reportOptionsFlags;
            var enabledSections = (ReportSections)reportSectionsEnabled;
            ApplicationMetricsCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.ApplicationMetrics);
            ProjectMetricsCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.ProjectsMetrics);
            AbstractnessInstabilityCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.ProjectsAbstractnessVSInstability);
            ProjectDependenciesCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.ProjectsDependencies);
            ProjectsBuildOrderCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.ProjectsBuildOrder);
            TrendChartsCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.TrendCharts);
            AnalysisLogCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.AnalysisLog);
            QualityGatesCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.QualityGates);
            CodeRulesCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.CodeRules);
            CodeQueriesCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.CodeQueries);
            NamespacesMetricsCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.PackagesMetrics);
            NamespacesDependenciesCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.PackagesDependencies);
            TypesMetricsCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.TypesMetrics);
            TypesDependenciesCheckBox.IsChecked = enabledSections.HasFlag(ReportSections.TypesDependencies);
            HideTypesMetricsCheckBox.IsChecked = flags.HasFlag(ReportOptionsFlags.HideTypesMetricsOnLargeApp);
            HideTypesDependenciesCheckBox.IsChecked = flags.HasFlag(ReportOptionsFlags.HideTypesDependenciesOnLargeApp);
            HideNamespacesMetricsCheckBox.IsChecked = flags.HasFlag(ReportOptionsFlags.HidePackagesMetricsOnLargeApp);
            HideNamespacesDependenciesCheckBox.IsChecked = flags.HasFlag(ReportOptionsFlags.HidePackagesDependenciesOnLargeApp);
            TooManyCodeRulesCheckBox.IsChecked = flags.HasFlag(ReportOptionsFlags.DontShowTooManyCodeRulesMatchedItems);
            CollapseRulesBodiesCheckBox.IsChecked = flags.HasFlag(ReportOptionsFlags.CollapseCodeQueriesBodies);
            AllowBreakLongLineCheckBox.IsChecked = flags.HasFlag(ReportOptionsFlags.AllowBreakLongLine);
        }


        /// <summary>
        /// Interface hook for checking pending edits. It prompts only when CheckIfChanged reports a
        /// difference, which also turns on the buttons as a side effect. If the user declines, the
        /// edits stay in the boxes and nothing is stored.
        /// </summary>
        async Task IXDependForm.CheckDataSaved()
        {
            if (CheckIfChanged())
            {
                // Awaits the user's answer before going on, so the caller's await completes only
                // after any save below has finished.
                var ret = await MessageBox.Show(m_MainView, "Save", "Do you want to save the modified config.", MessageKind.Alert);
                if (ret.DialogResult)
                {
                    // Reuses the Save handler directly; it reads neither sender nor event args, so
                    // passing null is harmless here.
                    SaveChanges_Click(null, null);
                }
            }
        }
    }
}
