/*
 * Runs the startup screen: it fills localized labels, shows either the recent-projects list or the
 * browser-mode layout, and sends the user's choices to the parent MainView. The constructor runs
 * Translate right after InitializeComponent and branches once on CCApplication.IsBrowser. The
 * desktop branch asks the C++ proxy for recent projects, then the Java proxy, and sorts the
 * combined list by analysis date into a collection bound to the grid. Buttons and double-taps call
 * MainView's LoadProject, CompareAnalyses or TreatManualLicense. The licence and trial methods
 * switch which grids are visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Input;
using GalveNo.Helpers;
using Avalonia.Platform.Storage;
using GalveNo.CodeModel;
using GalveNo.API.Localization;
using System.IO;
using Avalonia.VisualTree;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using Avalonia.Media.Imaging;

namespace GalveNo.GUI.Components
{
    public partial class Startup : UserControl
    {
        #region private members

        /// <summary>
        /// Set once in the constructor. Every handler goes through it for the loaded project path,
        /// the owner window, and the load, compare and licence operations.
        /// </summary>
        private MainView m_ParentView;
        /// <summary>
        /// Bound as the grid's ItemsSource in InitRecentProjects, so each Add or Clear shows up in
        /// RecentProjectsList straight away.
        /// </summary>
        public ObservableCollection<ProjectDescriptor> _recentProjects = new ObservableCollection<ProjectDescriptor>();

        #endregion
        #region constructor
        public Startup(MainView parent)
        {
            // Must come first, because Translate and the browser branch below write to named
            // controls that only exist once the XAML is loaded.
            InitializeComponent();
            // Static event, so this control re-translates itself whenever the language changes.
            LocalizationService.LanguageChanged += LocalizationService_LanguageChanged;
            m_ParentView = parent;
            Translate();
            ManualActivationLink.PointerPressed += ManualActivationLink_PointerPressed;
            // Browser mode hides creation, comparison and recent projects, and turns Open into
            // loading the project path held by the parent.
            if (CCApplication.IsBrowser)
            {
                CreateProjectSection.IsVisible = false;
                CompareBuildsSection.IsVisible = false;
                RecentProjectsGrid.IsVisible = false;
                // Fixed English text, the same as Translate's browser branch, so a later language
                // change leaves these labels as they are.
                OpenProjectText.Text = "Load Project";
                OpenProjectDescription.Text = "Load project set from the plugin settings";
                // Only the empty string is checked here; SettingsLoaded and OpenProject_Click
                // check both null and empty before loading.
                if (m_ParentView.m_LoadedProject == "")
                {
                    OpenProject.IsEnabled = false;
                    SettingsLabel.IsVisible = true;
                }
            }
            else
                InitRecentProjects();
        }

        /// <summary>
        /// Loads the project from the plugin settings when one is set, and otherwise disables Open
        /// and shows the settings label. The 10 passed to LoadProject matches every other call in this class.
        /// </summary>
        public async void SettingsLoaded()
        {
                // A null path and an empty path both count as no project set.
                if (m_ParentView.m_LoadedProject != "" && m_ParentView.m_LoadedProject != null)
                {
                    m_ParentView.LoadProject(m_ParentView.m_LoadedProject, 10);
                }
                else
                {
                    OpenProject.IsEnabled = false;
                    SettingsLabel.IsVisible = true;
                }
        }
        private void ManualActivationLink_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            WebHelper.BrowseLink("https://www.vendor.example/Manual");
        }
        #endregion
        private void LocalizationService_LanguageChanged()
        {
            Translate();
        }
        /// <summary>
        /// On a double click, hit-tests the pointer position and climbs the visual tree until it
        /// reaches a DataGridRow or runs out of parents.
        /// </summary>
        private void Startup_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                // If the sender is not a DataGrid, grid is null, the ?. call gives null, and the
                // loop never runs.
                DataGrid grid = sender as DataGrid;
                var pos = e.GetPosition(grid);
                var visual = grid?.InputHitTest(pos) as Avalonia.Controls.Control;

                // Exact type comparison, so a control derived from DataGridRow would not stop the
                // climb.
                while (visual != null && visual.GetType() != typeof(DataGridRow))
                    visual = visual.GetVisualParent() as Avalonia.Controls.Control;

                var row = visual as DataGridRow;

                if (row != null)
                {
                }
            }
        }
        /// <summary>
        /// ObservableCollection has no AddRange, so items are added one at a time, each raising its
        /// own change notification.
        /// </summary>
        static void AddRange<T>(ObservableCollection<T> target, IEnumerable<T> items)
        {
            foreach (var item in items)
                target.Add(item);
        }
        private static bool TryParseAnalysisDate(string value, out DateTime date)
        {
            // Blank values and the placeholder text (in any letter case) count as unparsable and
            // get DateTime.MinValue.
            if (string.IsNullOrWhiteSpace(value) || value.Equals("No Analysis Result", StringComparison.OrdinalIgnoreCase))
            {
                date = DateTime.MinValue;
                return false;
            }
            return DateTime.TryParse(value, out date);
        }
        /// <summary>
        /// Orders newest first. Unparsable dates become MinValue and sink to the end, and since
        /// OrderByDescending is stable, ties keep their earlier order, with C++ projects before
        /// Java ones. Example: A with no result and B with a valid date come out as B, A.
        /// </summary>
        private void SortRecentProjectsByAnalysisDate()
        {
            // ToList copies the sorted sequence before Clear. A deferred query would otherwise be
            // enumerating the collection it empties.
            var sorted = _recentProjects
                .OrderByDescending(p => TryParseAnalysisDate(p.AnalysisDate, out var date) ? date : DateTime.MinValue)
                .ToList();
            _recentProjects.Clear();
            foreach (var project in sorted)
                _recentProjects.Add(project);
        }
        public void InitRecentProjects()
        {
            // Clearing first means a repeated call rebuilds the list instead of adding duplicates.
            _recentProjects.Clear();
            RecentProjectsList.ItemsSource = _recentProjects;
            // Without a C++ proxy nothing is requested and the list stays empty, even if a Java
            // proxy exists.
            if (CCApplication.GetInstance().CppPlatformProxy != null)
            {
                // The Java request is made inside the C++ callback, so Java projects are appended
                // after the C++ ones and one sort runs once both lists are in.
                CCApplication.GetInstance().CppPlatformProxy.GetMostRecentProjects(true, projectDescriptions =>
                {
                    AddRange(_recentProjects, projectDescriptions);
                    if (CCApplication.GetInstance().JavaPlatformProxy != null)
                    {
                        CCApplication.GetInstance().JavaPlatformProxy.GetMostRecentProjects(true, javaProjects =>
                        {

                            AddRange(_recentProjects, javaProjects);
                            SortRecentProjectsByAnalysisDate();

                        });
                    }
                    else
                    {
                        // With no Java proxy, only the C++ results are sorted.
                        SortRecentProjectsByAnalysisDate();
                    }
                });


            }
        }
        public void Translate()
        {
            WelcomeText.Text = Localization.Loc("Welcome");
            VersionText.Text = Localization.Loc("Version");
            TrialMessage.Text = Localization.Loc("");
            KeepControlText.Text = Localization.Loc("KeepControl");
            NewProjectText.Text = Localization.Loc("NewProject");
            NewProjectDescription.Text = Localization.Loc("CreateNewProjectDescription");
            AskMoreEval.Text = Localization.Loc("AskMoreEval");
            // Browser mode keeps the fixed English Open texts that the constructor set, whatever
            // the language.
            if (CCApplication.IsBrowser)
            {
                OpenProjectText.Text = "Load Project";
                OpenProjectDescription.Text = "Load project set from the plugin settings";
            }
            else
            {
                OpenProjectText.Text = Localization.Loc("OpenProject");
                OpenProjectDescription.Text = Localization.Loc("OpenProjectDescription");
            }
            WhatToDoMessage.Text = Localization.Loc("StartupActionHeader");
            CompareBuildsText.Text = Localization.Loc("CompareBuilds");
            CompareBuildsDescription.Text = Localization.Loc("CompareBuildsDescription");
            FeaturesHeader.Text = Localization.Loc("FeaturesHeader");
            CodeInsightText.Text = Localization.Loc("CodeInsight");
            CodeQuestText.Text = Localization.Loc("CodeQuest");
            AICompagnonText.Text = Localization.Loc("Code City");
            CodingSkillsText.Text = Localization.Loc("CodingSkills");
            RulesChecksText.Text = Localization.Loc("QualityInsights");
            CodeDiffText.Text = Localization.Loc("CodeDiff");
            CustomBoardsText.Text = Localization.Loc("CustomBoards");
            QualityGatesText.Text = Localization.Loc("QualityGates");
            CallGraphText.Text = Localization.Loc("CallGraph");
            DSMText.Text = Localization.Loc("AI Prompting");
            CodeMapText.Text = Localization.Loc("CodeMap");
            ChartsText.Text = Localization.Loc("Charts");
            RecentProjectsHeader.Text = Localization.Loc("RecentProjectsHeader");
            ExpiredTrialMessage.Text = Localization.Loc("ExpiredTrialMessage");
            PurchaseLicenseText.Text = Localization.Loc("PurchaseLicense");
            ExpiredLicenseMessage.Text = Localization.Loc("ExpiredLicenseMessage");
            RenewLicenseText.Text = Localization.Loc("RenewLicense");
            ManualActivationInstruction.Text = Localization.Loc("ManualActivationInstruction");
            ManualCryptedDataLabel.Text = Localization.Loc("ManualCryptedDataLabel");
            ActivateTrialText.Text = Localization.Loc("ActivateTrial");

            // Headers are set by position, so the grid needs at least four columns in this order:
            // project, issues, quality gates, last analysis.
            RecentProjectsList.Columns[0].Header = Localization.Loc("ProjectSensitive");
            RecentProjectsList.Columns[1].Header = Localization.Loc("IssuesSensitive");
            RecentProjectsList.Columns[2].Header = Localization.Loc("QualityGates");
            RecentProjectsList.Columns[3].Header = Localization.Loc("LastAnalysis");
        }

        /// <summary>
        /// Blocks new actions while a project loads; EnableAfterLoading turns the same four
        /// controls back on.
        /// </summary>
        public void DisableWhenLoading()
        {
            CreateProject.IsEnabled = false;
            OpenProject.IsEnabled = false;
            CompareBuilds.IsEnabled = false;
            RecentProjectsList.IsEnabled = false;
        }
        public void EnableAfterLoading()
        {
            CreateProject.IsEnabled = true;
            OpenProject.IsEnabled = true;
            CompareBuilds.IsEnabled = true;
            RecentProjectsList.IsEnabled = true;
        }
        public void ShowTrialExpiredMessage(string message)
        {
            // Keeps the first line only. Replace strips every occurrence of the prefix and Trim
            // removes the space around it, so "ManualTrial: Expired\nDetails" becomes "Expired".
            var firstLine = message.Split('\n')[0];
            var messageWithoutPrefix = firstLine.Replace("ManualTrial:", "").Trim();
            ExpiredTrialMessage.Text = messageWithoutPrefix;
            TrialExpiredGrid.IsVisible = true;
            RecentProjectsGrid.IsVisible = false;
        }
        public void ShowLicenseExpiredMessage(string message)
        {
            // Same first-line and prefix handling as ShowTrialExpiredMessage, but shown in the
            // licence-expired grid.
            var firstLine = message.Split('\n')[0];
            var messageWithoutPrefix = firstLine.Replace("ManualTrial:", "").Trim();
            ExpiredLicenseMessage.Text = messageWithoutPrefix;
            ProLicenseExpiredGrid.IsVisible = true;
            RecentProjectsGrid.IsVisible = false;
        }

        public void ShowManualTrial(string message)
        {
            // 12 is the length of "ManualTrial:", so everything after the prefix goes into the
            // query box. Without the prefix, the box keeps whatever text it already had.
            if (message.StartsWith("ManualTrial:"))
            {
                var cryptedData = message.Substring(12);
                ManualCryptedDataQuery.Text = cryptedData;
            }
            ProLicenseExpiredGrid.IsVisible = false;
            RecentProjectsGrid.IsVisible = false;
            ManualActivationGrid.IsVisible = true;
        }
        public void ShowTrialMessage(string message)
        {
            // A null message gives an empty string. Splitting on both CR and LF with empty entries
            // removed drops leading blank lines and leaves no stray CR after a Windows line
            // ending.
            string messageFirstPart = message?.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
            string trialMessage = messageFirstPart;
            TrialMessage.IsVisible = true;
            TrialMessage.Text = trialMessage;

            ProLicenseExpiredGrid.IsVisible = false;
            ManualActivationGrid.IsVisible = false;
            TrialExpiredGrid.IsVisible = false;

            // In the browser the recent-projects grid stays hidden, matching the constructor's
            // layout.
            if (!CCApplication.IsBrowser)
            {
                RecentProjectsGrid.IsVisible = true;
                RecentProjectsList.IsEnabled = true;
            }
        }
        private async void ManualActivation_Click(object? sender, RoutedEventArgs e)
        {
            // Passes the response text the user entered to the parent for licence processing.
            m_ParentView.TreatManualLicense(ManualCryptedDataResponse.Text);
        }
        private async void AskMoreEvaluation_Click(object? sender, RoutedEventArgs e)
        {
            WebHelper.BrowseLink("https://www.vendor.example/MoreEval");
        }
        private async void Purchase_Click(object? sender, RoutedEventArgs e)
        {
            WebHelper.BrowseLink("https://www.vendor.example/Purchase");
        }

        private void GoToWebLink(object? sender, PointerPressedEventArgs e)
        {

            // The panel's Tag holds a relative page, which is appended to the site root.
            StackPanel grid = sender as StackPanel;
            if (grid != null && grid.Tag is string url)
            {
                string website = "https://www.vendor.example/";
                string fullUrl = website + url;
                try
                {
                    // UseShellExecute lets the operating system hand the URL to the default
                    // browser instead of treating it as an executable.
                    var psi = new ProcessStartInfo(fullUrl)
                    {
                        UseShellExecute = true
                    };
                    Process.Start(psi);
                }
                catch (Exception ex)
                {
                    // Failures only go to the console; the user sees nothing.
                    Console.WriteLine("Failed to open URL: " + ex.Message);
                }
            }
        }

        private void RecentProjectsList_DoubleTapped(object? sender, RoutedEventArgs e)
        {
            var grid = sender as DataGrid;
            // Uses the grid's current selection, which the first tap of the double-tap has already
            // set to the tapped row.
            if (grid != null && grid.SelectedItem is ProjectDescriptor project)
            {
                m_ParentView.LoadProject(project.FilePath, 10);

            }
        }

        private async void CreateProject_Click(object? sender, RoutedEventArgs e)
        {
            NewProjectWindow dialog = new NewProjectWindow(m_ParentView.ParentWindow);
            // The dialog opens modally over the main window, but the returned Task is not awaited,
            // so the handler does not wait for it to close.
            Task result = dialog.ShowDialog(m_ParentView.ParentWindow);

        }

        private async void CompareBuilds_Click(object? sender, RoutedEventArgs e)
        {
            CompareBuildWindow dialog = new CompareBuildWindow();
            MainWindow parent = m_ParentView.ParentWindow;
            // Only an explicit true continues; false, or null when the window is closed, does
            // nothing.
            bool? result = await dialog.ShowDialog<bool?>(parent);
            if (result == true)
            {
                // User clicked OK
                string firstproject = "";
                string firstanalysis = "";
                // Fills both strings through ref parameters with the project and analysis the user
                // picked in each slot.
                dialog.GetFirstAnalysis(ref firstproject, ref firstanalysis);
                string secondproject = "";
                string secondanalysis = "";
                dialog.GetSecondAnalysis(ref secondproject, ref secondanalysis);
                m_ParentView.CompareAnalyses(firstproject, firstanalysis, secondproject, secondanalysis);
            }
            else
            {
                // User cancelled or closed dialog
            }

        }

        private async void OpenProject_Click(object? sender, RoutedEventArgs e)
        {



            // Browser mode has no file picker, so it loads the parent's configured path or
            // disables Open, the same as SettingsLoaded.
            if (CCApplication.IsBrowser)
            {
                if (m_ParentView.m_LoadedProject != "" && m_ParentView.m_LoadedProject != null)
                    m_ParentView.LoadProject(m_ParentView.m_LoadedProject,10);
                else
                {
                    OpenProject.IsEnabled = false;
                    SettingsLabel.IsVisible = true;
                }
            }
            else
            {

                // Returns without doing anything if the view is not hosted in a Window, since the
                // picker needs one.
                var topLevel = TopLevel.GetTopLevel(m_ParentView) as Window;
                if (topLevel == null)
                    return;

                var filePicker = topLevel.StorageProvider;
                var options = new FilePickerOpenOptions
                {
                    Title = "Open Project",
                    AllowMultiple = false,
                    FileTypeFilter = new[]
                    {
                    new FilePickerFileType("Project Files")
                    {
                        // A single filter accepts the three project file extensions.
                        Patterns = new[] { "*.cdproj",  "*.jdproj", "*.rdproj" }
                    }
                }
                };

                var result = await filePicker.OpenFilePickerAsync(options);
                // A cancelled picker returns an empty list, so nothing is loaded.
                if (result != null && result.Count > 0)
                {
                    var file = result[0];
                    // LocalPath turns the picked file's URI into a file-system path for
                    // LoadProject.
                    var path = file.Path.LocalPath;

                    m_ParentView.LoadProject(path, 10);

                }
            }


        }
    }
}
