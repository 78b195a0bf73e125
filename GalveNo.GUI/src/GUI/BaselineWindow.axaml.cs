/*
 * Lets the user pick a baseline for comparing analysis results: which project to compare against
 * (the current one, another one, or none) and which build result of it (N days ago, most recent, a
 * listed analysis, or a chosen file). InitWithBaseline stores the saved setting and sets the radio
 * buttons and lists from it. GetModifiedBaseline reads the controls back into a new
 * BuildComparisonSetting and compares each choice with the stored setting, raising ChangedConfig
 * on any difference, so InitWithBaseline must run first. Project and analysis lists are filled
 * inside platform proxy callbacks, and choosing a project reloads its analyses.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.CodeModel;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI
{
    public partial class BaselineWindow : Window
    {
        /// <summary>
        /// True once GetModifiedBaseline finds any difference from the setting given to
        /// InitWithBaseline; Cancel_Click resets it to false.
        /// </summary>
        public bool ChangedConfig { get => m_changedConfig; set => m_changedConfig = value; }
        bool m_changedConfig = false;
        public BaselineWindow()
        {
            // InitializeComponent must run first so the named controls used below exist before
            // handlers are attached to them.
            InitializeComponent();

            Ok.Click += Ok_Click;
            Cancel.Click += Cancel_Click;
            NotCompare.IsCheckedChanged += NotCompare_IsCheckedChanged;


            // The combo box is filled inside the callback, so it stays empty until the proxy
            // answers with the recent projects.
            var app = CCApplication.GetInstance();
            app.PlatformProxy.GetMostRecentProjects(false,
                (List<ProjectDescriptor> projects) =>
                {
                    foreach (var project in projects)
                    {
                        var comboBoxItem = new ComboBoxItem()
                        {
                            Content = project.Name,
                            Tag = project.FilePath
                        };
                        ParticularProject.Items.Add(comboBoxItem);

                        // Runs on every pass, so the first project ends up selected whenever the
                        // list is non-empty; an empty list leaves no selection and loads no
                        // analyses.
                        ParticularProject.SelectedIndex = 0;
                    }

                    // The Tag holds the project file path, which is what FillAnalyses needs.
                    if (ParticularProject.SelectedItem is ComboBoxItem comboBoxItem2 && comboBoxItem2.Tag is string path)
                    {
                        FillAnalyses(path);
                    }

                    // Attached only after the list is filled, so the selection changes made above
                    // do not each trigger a reload; the single explicit FillAnalyses call covers
                    // the initial selection.
                    ParticularProject.SelectionChanged += ParticularProject_SelectionChanged;
                });
        }
        /// <summary>
        /// Also fires when ChooseProject_Click adds or selects an item, reloading analyses for that
        /// project.
        /// </summary>
        private void ParticularProject_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            if (ParticularProject.SelectedItem is ComboBoxItem comboBoxItem && comboBoxItem.Tag is string path)
            {
                FillAnalyses(path);
            }
        }
        /// <summary>
        /// Replaces the analysis list with every analysis of the project at path and preselects the
        /// one the proxy reports as most recent.
        /// </summary>
        private void FillAnalyses(string path)
        {
            // Cleared before the callback runs, so old entries disappear even while the new list
            // is still loading.
            ParticularAnalysis.Items.Clear();
            var app = CCApplication.GetInstance();
            app.PlatformProxy.GetAllAnalysis(path, (allanalysis, recentanalysis) =>
            {
                // Matching is by file name only, so entries "x/run1" and "y/run1" both match a
                // recent analysis named "run1", and the later one stays selected.
                var recentAnalysisName = Path.GetFileName(recentanalysis);
                foreach (var analysis in allanalysis)
                {
                    var analysisname = Path.GetFileName(analysis);
                    var comboBoxItem = new ComboBoxItem()
                    {
                        Content = analysisname,
                        Tag = analysis
                    };
                    ParticularAnalysis.Items.Add(comboBoxItem);
                    if (analysisname == recentAnalysisName)
                        ParticularAnalysis.SelectedItem = comboBoxItem;
                }
            });
        }

        async void ChooseResult_Click(object sender, RoutedEventArgs e)
        {
            if (CCApplication.IsBrowser)
            {
                // Pure browser mode: no file system access
                await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", IxlaVel.Windows.MessageKind.Info);
                return;
            }
            var topLevel = TopLevel.GetTopLevel(this);
            if (topLevel == null) return;

            // Java projects use the .jdar extension; any other language keeps .cdar.
            var ext = "*.cdar";
            if (CCApplication.GetInstance().PlatformProxy.Language == "java")
            {
                ext = "*.jdar";
            }

            var storageProvider = topLevel.StorageProvider;
            var options = new Avalonia.Platform.Storage.FilePickerOpenOptions
            {
                Title = "Select a result file",
                AllowMultiple = false,
                FileTypeFilter = new[]
                    {
                         new Avalonia.Platform.Storage.FilePickerFileType("IxlaVel Projects") { Patterns = new[] { ext } },
                    }
            };
            var files = await storageProvider.OpenFilePickerAsync(options);
            // Cancelling the picker returns an empty list and leaves ResultPath unchanged.
            if (files.Count > 0)
            {
                var selectedPath = files[0].Path.LocalPath;
                // Only the text box is set here; the path is read when GetModifiedBaseline runs.
                ResultPath.Text = selectedPath;
            }
        }

        async void ChooseProject_Click(object sender, RoutedEventArgs e)
        {
            if (CCApplication.IsBrowser)
            {
                // Pure browser mode: no file system access
                await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", IxlaVel.Windows.MessageKind.Info);
                return;
            }
            var topLevel = TopLevel.GetTopLevel(this);
            if (topLevel == null) return;

            var storageProvider = topLevel.StorageProvider;
            var options = new Avalonia.Platform.Storage.FilePickerOpenOptions
            {
                Title = "Select a project file",
                AllowMultiple = false,
                FileTypeFilter = new[]
                    {
                         new Avalonia.Platform.Storage.FilePickerFileType("IxlaVel Projects") { Patterns = new[] { "*.cdproj" } },
                    }
            };
            var files = await storageProvider.OpenFilePickerAsync(options);
            if (files.Count > 0)
            {
                var selectedPath = files[0].Path.LocalPath;

                // Compares full paths as strings, so picking a project already listed reselects it
                // instead of adding a duplicate.
                var existingItem = ParticularProject.Items.OfType<ComboBoxItem>().FirstOrDefault((x) => x.Tag as string == selectedPath);
                if (existingItem != null)
                {
                    ParticularProject.SelectedItem = existingItem;
                }
                else
                {
                    var newItem = new ComboBoxItem
                    {
                        Content = Path.GetFileName(selectedPath),
                        Tag = selectedPath
                    };
                    ParticularProject.Items.Add(newItem);
                    // Selecting the item raises SelectionChanged, which loads its analyses through
                    // FillAnalyses once that handler has been attached.
                    ParticularProject.SelectedItem = newItem;
                }
            }
        }
        /// <summary>
        /// Checking "don't compare" greys out the build-result options; unchecking re-enables all
        /// four.
        /// </summary>
        private void NotCompare_IsCheckedChanged(object? sender, RoutedEventArgs e)
        {
            if (NotCompare.IsChecked.Value)
            {
                NbDaysOption.IsEnabled = false;
                MostRecentOption.IsEnabled = false;
                ParticularAnalysisOption.IsEnabled = false;
                ParticularFileOption.IsEnabled = false;
            }
            else
            {
                NbDaysOption.IsEnabled = true;
                MostRecentOption.IsEnabled = true;
                ParticularAnalysisOption.IsEnabled = true;
                ParticularFileOption.IsEnabled = true;
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel discards the change flag before closing; Ok keeps whatever the flag already
            // holds.
            m_changedConfig = false;
            this.Close();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Besides building the setting, it sets m_changedConfig whenever a field differs from
        /// m_currentBaseline; it never sets the flag back to false.
        /// </summary>
        public BuildComparisonSetting GetModifiedBaseline()
        {
            BuildComparisonSetting modifiedBaseline = new BuildComparisonSetting();

            // The first checked radio button decides; if none is checked, ProjectMode keeps the
            // default of a new BuildComparisonSetting.
            if (CurrentProjectCompare.IsChecked.Value)
                modifiedBaseline.ProjectMode = "CurrentProject";
            else if (NotCompare.IsChecked.Value)
                modifiedBaseline.ProjectMode = "DontCompare";
            else if (AnotherProjectCompare.IsChecked.Value)
            {
                modifiedBaseline.ProjectMode = "AnotherProject";
                // The project path is taken only when a selected project item carries a string
                // Tag.
                if (ParticularProject.SelectedItem is ComboBoxItem comboBoxItem && comboBoxItem.Tag as string is string path)
                {
                    modifiedBaseline.ProjectFileToCompareWith = path;
                }
            }
            if (modifiedBaseline.ProjectMode != m_currentBaseline.ProjectMode)
                m_changedConfig = true;

            if (NbDaysOption.IsChecked.Value)
            {
                if (m_currentBaseline.BuildMode != "NDaysAgoAnalysisResult")
                    m_changedConfig = true;
                modifiedBaseline.BuildMode = "NDaysAgoAnalysisResult";
                // NbDays holds the strings added in InitWithBaseline, so this yields text such as
                // "30" and compares as text.
                modifiedBaseline.NDaysAgo = NbDays.SelectedValue.ToString();

                if (modifiedBaseline.NDaysAgo != m_currentBaseline.NDaysAgo)
                    m_changedConfig = true;
            }
            else if (MostRecentOption.IsChecked.Value)
            {
                if (m_currentBaseline.BuildMode != "Recent")
                    m_changedConfig = true;
                modifiedBaseline.BuildMode = "Recent";
            }
            else if (ParticularAnalysisOption.IsChecked.Value)
            {
                if (m_currentBaseline.BuildMode != "ParticularAnalysisResult")
                    m_changedConfig = true;
                modifiedBaseline.BuildMode = "ParticularAnalysisResult";
                // An empty text box leaves the field at its default.
                if (ResultPath.Text != "")
                    modifiedBaseline.BuildFileToCompareWith = ResultPath.Text;
                if (ParticularAnalysis.SelectedItem is ComboBoxItem analysisItem)
                    modifiedBaseline.BuildFileToCompareWith = analysisItem.Tag is CCAnalysis tagAnalysis ? tagAnalysis.AnalysisPath : analysisItem.Tag as string ?? modifiedBaseline.BuildFileToCompareWith;

                if (modifiedBaseline.BuildFileToCompareWith != m_currentBaseline.BuildFileToCompareWith)
                    m_changedConfig = true;
            }
            else if (ParticularFileOption.IsChecked.Value)
            {
                if (m_currentBaseline.BuildMode != "ParticularAnalysisResult")
                    m_changedConfig = true;
                // The file option stores the same BuildMode as the analysis option; only
                // BuildFileToCompareWith, taken here from ResultPath alone, tells them apart.
                modifiedBaseline.BuildMode = "ParticularAnalysisResult";
                if (ResultPath.Text != "")
                    modifiedBaseline.BuildFileToCompareWith = ResultPath.Text;

                if (modifiedBaseline.BuildFileToCompareWith != m_currentBaseline.BuildFileToCompareWith)
                    m_changedConfig = true;
            }

            // Final comparison that also covers the case where no build option is checked.
            if (modifiedBaseline.BuildMode != m_currentBaseline.BuildMode)
                m_changedConfig = true;

            return modifiedBaseline;
        }
        /// <summary>
        /// Saved setting given to InitWithBaseline, used as the reference for change detection.
        /// </summary>
        private BuildComparisonSetting m_currentBaseline;
        public void InitWithBaseline(BuildComparisonSetting baseline)
        {
            m_currentBaseline = baseline;

            // Rebuilt on each call so repeated calls do not stack duplicate day entries.
            NbDays.Clear();
            NbDays.Items.Add("1");
            NbDays.Items.Add("2");
            NbDays.Items.Add("3");
            NbDays.Items.Add("4");
            NbDays.Items.Add("5");
            NbDays.Items.Add("6");
            NbDays.Items.Add("7");
            NbDays.Items.Add("14");
            NbDays.Items.Add("21");
            NbDays.Items.Add("28");
            NbDays.Items.Add("30");
            NbDays.Items.Add("60");
            NbDays.Items.Add("90");
            // Items 1 to 7 take indexes 0 to 6, then 14, 21 and 28 take 7 to 9, so index 10 is the
            // 30-day entry.
            NbDays.SelectedIndex = 10; // 30

            if (baseline.ProjectMode == "CurrentProject")
            {
                CurrentProjectCompare.IsChecked = true;
            }
            else if (baseline.ProjectMode == "AnotherProject")
            {
                AnotherProjectCompare.IsChecked = true;
            }
            else
            {
                // Any ProjectMode other than the two known values is treated as no comparison.
                NotCompare.IsChecked = true;
                NbDaysOption.IsEnabled = false;
                MostRecentOption.IsEnabled = false;
                ParticularAnalysisOption.IsEnabled = false;
            }
            if (baseline.BuildMode == "NDaysAgoAnalysisResult")
            {
                NbDaysOption.IsChecked = true;
                NbDays.SelectedValue = baseline.NDaysAgo;
            }
            else if (baseline.BuildMode == "Recent")
            {
                MostRecentOption.IsChecked = true;
            }
            else if (baseline.BuildMode == "ParticularAnalysisResult")
            {
                ParticularAnalysisOption.IsChecked = true;
                // Cleared before the asynchronous fill so only entries from this call remain.
                ParticularAnalysis.Items.Clear();

                // fill analysis
                var app = CCApplication.GetInstance();
                // Unlike FillAnalyses, this lists analyses without a project path and matches the
                // saved file by full path rather than by file name.
                app.PlatformProxy.GetAllProjectAnalysis((results) =>
                {
                    foreach (var result in results)
                    {
                        var comboBoxItem = new ComboBoxItem()
                        {
                            Content = Path.GetFileName(result.AnalysisPath),
                            Tag = result.AnalysisPath
                        };
                        ParticularAnalysis.Items.Add(comboBoxItem);
                    }

                    var found = false;
                    foreach (var item in ParticularAnalysis.Items)
                    {
                        var comboBoxItem = item as ComboBoxItem;

                        // The search stops at the first item whose full path equals the saved one.
                        if (comboBoxItem.Tag as string == baseline.BuildFileToCompareWith)
                        {
                            found = true;
                            ParticularAnalysis.SelectedItem = comboBoxItem;
                            break;
                        }
                    }
                    // If the saved path is not among the listed analyses, the dialog switches to
                    // the file option and shows that path instead. This happens only when
                    // BuildFileToCompareWith is non-empty.
                    if (!found && !string.IsNullOrEmpty(baseline.BuildFileToCompareWith))
                    {
                        ParticularFileOption.IsChecked = true;
                        ResultPath.Text = baseline.BuildFileToCompareWith;
                    }
                });

            }
        }
    }
}
