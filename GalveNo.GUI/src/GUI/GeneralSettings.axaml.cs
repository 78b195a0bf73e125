/*
 * Shows and edits a project's general settings (name, project file, output folder, code query
 * timeout, rows per page, two comparison baselines and, for C++, parser, standard and plugin
 * options), keeping each pending edit in an m_Modified field rather than in the shared
 * ConfigSettings. RefreshData fills the controls from m_MainView.ConfigSettings. Change handlers
 * then copy raw edits into those fields and call CheckIfChanged. ValidateForm checks the boxes
 * later and returns the bad ones. Folder, file and baseline pickers go through the top level of
 * m_MainView, and baselines can be copied between the analysis and UI slots without a dialog.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using System;
using System.Collections.Generic;
using GalveNo.API.Analysis;
using GalveNo.GUI.Settings;
using GalveNo.API.Localization;
using GalveNo.CodeModel;

namespace GalveNo.GUI;

public partial class GeneralSettings : UserControl, IXDependForm
{
    /// <summary>
    /// Source of the saved settings (ConfigSettings, m_LoadedProject) and of the top level used as
    /// owner of pickers and dialogs.
    /// </summary>
    private MainView m_MainView;
    /// <summary>
    /// Pending edits in raw text form; they are filled only by handlers, so each stays null until
    /// its control is edited after construction.
    /// </summary>
    String m_ModifiedFilePath;
    String m_ModifiedProjectName;
    String m_ModifiedOutputFolder;
    String m_ModifiedStandard;
    String m_ModifiedQtPath;
    String m_ModifiedNbCores;
    String m_ModifiedMaxErrors;
    String m_ModifiedTimeout;
    /// <summary>
    /// Stored as a number, unlike the other pending edits; it keeps its last good value when the
    /// box holds non-numeric text, and starts at 0.
    /// </summary>
    int m_ModifiedRowsPerPage;
    String m_ModifiedCodeQueryTimeout;
    /// <summary>
    /// Timeout as loaded by RefreshData's callback, kept apart from m_ModifiedCodeQueryTimeout,
    /// which follows the box.
    /// </summary>
    String m_InitialCodeQueryTimeOut;
    /// <summary>
    /// Pending baselines; null means no change, and the copy buttons create fresh objects so the
    /// saved settings objects are not written through.
    /// </summary>
    BuildComparisonSetting m_ModifiedBaseline;
    BuildComparisonSetting m_ModifiedUIBaseline;
    bool isIntialized = false;
    public GeneralSettings(MainView mainView)
    {
        InitializeComponent();
        m_MainView = mainView;
        SaveProjectFile.Click += SaveProjectFile_Click;
        OutputFolderBrowse.Click += OutputFolderBrowse_Click; ;
        UIBaselineSettings.Click += UIBaselineSettings_Click;
        BaselineSettings.Click += BaselineSettings_Click;
        QtPathBrowse.Click += QtPathBrowse_Click;
        AnalysisToUI.Click += AnalysisToUI_Click;
        UIToAnalysis.Click += UIToAnalysis_Click;
        // Runs before the text and selection handlers below are attached, so loading saved values
        // here does not fill the m_Modified fields or call CheckIfChanged; later calls to the
        // public RefreshData do fire those handlers.
        RefreshData();
        CppStandard.SelectionChanged += CppStandard_SelectionChanged;
        ProjectName.TextChanged += ProjectName_TextChanged;
        NbCores.TextChanged += NbCores_TextChanged;
        RowsPerPage.TextChanged += RowsPerPage_TextChanged;
        MaxErrors.TextChanged += MaxErrors_TextChanged;
        ParserTimeOut.TextChanged += ParserTimeOut_TextChanged;
        EnableClangTidy.IsCheckedChanged += EnableClangTidy_IsCheckedChanged;
        EnableVera.IsCheckedChanged += EnableVera_IsCheckedChanged;
        TidyArgs.TextChanged += TidyArgs_TextChanged;
        CodeQueryTimeout.TextChanged += CodeQueryTimeout_TextChanged;

        // For Java projects the C++ standard, external tools and parser groups are hidden,
        // matching ValidateForm and RefreshData, which handle those boxes only for C++.
        if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.JAVA)
        {
            CppStandard.IsVisible = false;
            CppStandardLabel.IsVisible = false;
            ExternalTools.IsVisible = false;
            ParserConfig.IsVisible = false;
        }
    }

    private void RowsPerPage_TextChanged(object? sender, TextChangedEventArgs e)
    {
        ClearInvalid(RowsPerPage);
        RowsPerPageError.Text = "";
        int newValue;
        // Parsing happens on every keystroke here, unlike the other numeric boxes, which keep raw
        // text until ValidateForm; for "12a" the message shows and m_ModifiedRowsPerPage keeps its
        // previous value.
        if (!Int32.TryParse(RowsPerPage.Text, out newValue))
        {
            RowsPerPageError.IsVisible = true;
            RowsPerPageError.Text = "Rows must be a number";
        }
        else
        {
            m_ModifiedRowsPerPage = newValue;
        }
        CheckIfChanged();
    }

    private void CodeQueryTimeout_TextChanged(object? sender, TextChangedEventArgs e)
    {
        ClearInvalid(CodeQueryTimeout);
        CodeQueryTimeoutError.Text = "";
        // Any text is accepted here, including empty or non-numeric input; ValidateForm has no
        // check for this box.
        m_ModifiedCodeQueryTimeout = CodeQueryTimeout.Text;
        CheckIfChanged();
    }

    private void TidyArgs_TextChanged(object? sender, TextChangedEventArgs e)
    {
        // Tidy arguments and both plugin checkboxes keep no pending field; CheckIfChanged is
        // called with the controls as they stand.
        CheckIfChanged();
    }

    private void EnableVera_IsCheckedChanged(object? sender, RoutedEventArgs e)
    {
        CheckIfChanged();
    }

    private void EnableClangTidy_IsCheckedChanged(object? sender, RoutedEventArgs e)
    {
        CheckIfChanged();
    }

    private void UIToAnalysis_Click(object? sender, RoutedEventArgs e)
    {
        // A new object is created, rather than reusing the saved BuildComparisonSetting, so
        // CopyBaselines writes into a pending copy only.
        if (m_ModifiedBaseline == null)
            m_ModifiedBaseline = new BuildComparisonSetting();

        // A pending UI baseline from a dialog or earlier copy wins over the saved
        // BaselineInUISetting.
        if (m_ModifiedUIBaseline != null)
            CopyBaselines(m_ModifiedUIBaseline, m_ModifiedBaseline);
        else
            CopyBaselines(m_MainView.ConfigSettings.BaselineInUISetting, m_ModifiedBaseline);

        AnalysisBaseline.Text = GetBaselineSettingsDescription(m_ModifiedBaseline);
        // Buttons are enabled directly instead of through CheckIfChanged, so a copy counts as a
        // change even when the values match.
        CancelChanges.IsEnabled = true;
        SaveChanges.IsEnabled = true;
    }

    /// <summary>
    /// Overwrites these five fields on the target in place; the target object itself stays the same
    /// instance.
    /// </summary>
    private void CopyBaselines(BuildComparisonSetting baselineFrom, BuildComparisonSetting balineTo)
    {
        balineTo.BuildMode = baselineFrom.BuildMode;
        balineTo.ProjectMode = baselineFrom.ProjectMode;
        balineTo.NDaysAgo = baselineFrom.NDaysAgo;
        balineTo.ProjectFileToCompareWith = baselineFrom.ProjectFileToCompareWith;
        balineTo.BuildFileToCompareWith = baselineFrom.BuildFileToCompareWith;
    }

    private void AnalysisToUI_Click(object? sender, RoutedEventArgs e)
    {
        // Mirror of UIToAnalysis_Click: the analysis baseline, pending or saved, is copied into a
        // new or existing pending UI baseline.
        if (m_ModifiedUIBaseline == null)
            m_ModifiedUIBaseline = new BuildComparisonSetting();

        if (m_ModifiedBaseline != null)
            CopyBaselines(m_ModifiedBaseline, m_ModifiedUIBaseline);
        else
            CopyBaselines(m_MainView.ConfigSettings.BuildComparisonSetting, m_ModifiedUIBaseline);


        UIBaseline.Text = GetBaselineSettingsDescription(m_ModifiedUIBaseline);
        CancelChanges.IsEnabled = true;
        SaveChanges.IsEnabled = true;
    }

    private void ParserTimeOut_TextChanged(object? sender, TextChangedEventArgs e)
    {
        ClearInvalid(ParserTimeOut);
        ParserTimeoutError.Text = "";
        m_ModifiedTimeout = ParserTimeOut.Text;
        CheckIfChanged();
    }

    private void MaxErrors_TextChanged(object? sender, TextChangedEventArgs e)
    {
        ClearInvalid(MaxErrors);
        MaxError.Text = "";
        m_ModifiedMaxErrors = MaxErrors.Text;
        CheckIfChanged();
    }

    private void NbCores_TextChanged(object? sender, TextChangedEventArgs e)
    {
        ClearInvalid(NbCores);
        NbCoresError.Text = "";
        m_ModifiedNbCores = NbCores.Text;
        CheckIfChanged();
    }

    private async void QtPathBrowse_Click(object? sender, RoutedEventArgs e)
    {
        // With no top level the click does nothing; with a cancelled picker the list is empty and
        // nothing changes either.
        var topLevel = TopLevel.GetTopLevel(m_MainView);
        if (topLevel == null) return;

        var storage = topLevel.StorageProvider;
        var options = new FolderPickerOpenOptions
        {
            Title = Localization.Loc("Select Qt path"),
            AllowMultiple = false
        };

        var folders = await storage.OpenFolderPickerAsync(options);

        if (folders.Count > 0)
        {
            // The first folder's local file-system path is stored; AllowMultiple is false so at
            // most one is returned.
            m_ModifiedQtPath = folders[0].Path.LocalPath;
            QtPath.Text = m_ModifiedQtPath;
            CheckIfChanged();
        }
    }

    private async void OutputFolderBrowse_Click(object? sender, RoutedEventArgs e)
    {
        var topLevel = TopLevel.GetTopLevel(m_MainView);
        if (topLevel == null) return;

        var storage = topLevel.StorageProvider;
        var options = new FolderPickerOpenOptions
        {
            Title = Localization.Loc("Select Output Folder"),
            AllowMultiple = false
        };

        var folders = await storage.OpenFolderPickerAsync(options);

        if (folders.Count > 0)
        {
            m_ModifiedOutputFolder = folders[0].Path.LocalPath;
            OutputDirectory.Text = m_ModifiedOutputFolder;
            CheckIfChanged();
        }
    }

    private void ScrollToControl(Control control)
    {
        // Scrolls any enclosing scroll viewer so the control becomes visible.
        control.BringIntoView();
    }

    /// <summary>
    /// m_ModifiedProjectName follows every edit; OnOk saves it only when it differs from the saved
    /// AppName.
    /// </summary>
    private async void ProjectName_TextChanged(object? sender, TextChangedEventArgs e)
    {
        ProjectNameError.Text = "";
        ClearInvalid(ProjectName);
        m_ModifiedProjectName = ProjectName.Text;
        CheckIfChanged();
    }

    private void CppStandard_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Reads the string Content of the chosen ComboBoxItem; the initial selection made by
        // RefreshData at construction does not reach here.
        String selectedStandard = ((CppStandard.SelectedItem as ComboBoxItem).Content as string);
        m_ModifiedStandard = selectedStandard;
        CheckIfChanged();
    }

    public List<TextBox> ValidateForm()
    {
        // An empty list means the form is valid; each bad box gets a red border and a message, and
        // each good one has its border restored.
        var invalid = new List<TextBox>();

        // Whitespace-only names count as empty, and this check runs for every language.
        if (string.IsNullOrWhiteSpace(ProjectName.Text))
        {
            MarkInvalid(ProjectName, invalid);
            ProjectNameError.Text = Localization.Loc("Project Name must be not empty");
        }
        else
        {
            ClearInvalid(ProjectName);
        }

        if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.CPP)
        {
            // The parser timeout must be strictly positive: "0" and "-5" fail, "30" passes.
            if (!Int32.TryParse(ParserTimeOut.Text, out int timeout) || timeout <= 0)
            {
                MarkInvalid(ParserTimeOut, invalid);
                ParserTimeoutError.Text = Localization.Loc("Time Out must be a number");
            }
            else
            {
                ClearInvalid(ParserTimeOut);
            }

            // Rows, cores and max errors accept zero: "0" passes, "-1" or "abc" fails.
            if (!int.TryParse(RowsPerPage.Text, out int rows) || rows < 0)
            {
                MarkInvalid(RowsPerPage, invalid);
                RowsPerPageError.Text = Localization.Loc("Nb rows must be a number");
            }
            else
            {
                ClearInvalid(RowsPerPage);
            }

            if (!int.TryParse(NbCores.Text, out int nbCores) || nbCores < 0)
            {
                MarkInvalid(NbCores, invalid);
                NbCoresError.Text = Localization.Loc("Nb Cores must be a number");
            }
            else
            {
                ClearInvalid(NbCores);
            }

            if (!int.TryParse(MaxErrors.Text, out int nbErrors) || nbErrors < 0)
            {
                MarkInvalid(MaxErrors, invalid);
                MaxError.Text = Localization.Loc("Max errors must be a number");
            }
            else
            {
                ClearInvalid(MaxErrors);
            }
        }
        return invalid;
    }

    private void MarkInvalid(TextBox tb, List<TextBox> list)
    {
        // Sets a local border value that ClearInvalid later removes.
        tb.BorderBrush = Brushes.Red;
        tb.BorderThickness = new Avalonia.Thickness(2);
        list.Add(tb);
    }

    private void ClearInvalid(TextBox tb)
    {
        // Clearing the local values, rather than setting fixed ones, returns the box to its style
        // or template border.
        tb.ClearValue(TemplatedControl.BorderBrushProperty);
        tb.ClearValue(TemplatedControl.BorderThicknessProperty);
    }

    /// <summary>
    /// The dialog starts from the saved analysis baseline, not from any pending edit in
    /// m_ModifiedBaseline. If the top level is not a Window (the browser's single view), no
    /// dialog can be made or owned, so the click does nothing.
    /// </summary>
    private async void BaselineSettings_Click(object? sender, RoutedEventArgs e)
    {
        TopLevel? topLevel = TopLevel.GetTopLevel(m_MainView);
        var owner = topLevel as Avalonia.Controls.Window;
        if (owner == null) return;
        BaselineWindow? window = new BaselineWindow();
        // The dialog is modal and awaited, so the result is read only after it closes.
        window.InitWithBaseline(m_MainView.ConfigSettings.BuildComparisonSetting);
        await window.ShowDialog(owner);
        BuildComparisonSetting? baseLineConfig = window.GetModifiedBaseline();
        // When the dialog reports no change the pending baseline is left as it was, so an earlier
        // pending edit survives.
        if (window.ChangedConfig)
        {
            m_ModifiedBaseline = baseLineConfig;
            AnalysisBaseline.Text = GetBaselineSettingsDescription(m_ModifiedBaseline);
            CheckIfChanged();
        }
    }

    private async void UIBaselineSettings_Click(object? sender, RoutedEventArgs e)
    {
        TopLevel? topLevel = TopLevel.GetTopLevel(m_MainView);
        var owner = topLevel as Avalonia.Controls.Window;
        if (owner == null) return;
        BaselineWindow? window = new BaselineWindow();
        // Starts from the saved UI baseline even when m_ModifiedUIBaseline holds a pending edit.
        window.InitWithBaseline(m_MainView.ConfigSettings.BaselineInUISetting);
        await window.ShowDialog(owner);
        BuildComparisonSetting? baseLineConfig = window.GetModifiedBaseline();
        if (window.ChangedConfig)
        {
            m_ModifiedUIBaseline = baseLineConfig;
            UIBaseline.Text = GetBaselineSettingsDescription(m_ModifiedUIBaseline);
            CheckIfChanged();
        }
    }

    private async void SaveProjectFile_Click(object? sender, RoutedEventArgs e)
    {
        // In browser mode an info box is shown and no picker opens.
        if (CCApplication.IsBrowser)
        {
            await IxlaVel.Windows.MessageBox.Show(
                this,
                "Info",
                "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App" ,
                IxlaVel.Windows.MessageKind.Info
            );

            return;
        }

        var topLevel = TopLevel.GetTopLevel(m_MainView);
        var storageProvider = topLevel?.StorageProvider;

        // Without a storage provider the click does nothing.
        if (storageProvider is not null)
        {
            var options = new FilePickerOpenOptions
            {
                Title = Localization.Loc("Select IxlaVel Project File"),
                AllowMultiple = false,
                FileTypeFilter = new[]
                {
                    new FilePickerFileType(Localization.Loc("IxlaVel Project Files"))
                    {
                        // Only files with the .cdproj pattern are offered.
                        Patterns = new[] { "*.cdproj" },
                    }
                }
            };

            var files = await storageProvider.OpenFilePickerAsync(options);

            if (files.Count > 0)
            {
                // Only the chosen path is recorded as a pending edit; no file is written or read
                // here.
                m_ModifiedFilePath = files[0].Path.LocalPath;
                ProjectFile.Text = m_ModifiedFilePath;
                CheckIfChanged();
            }
        }
    }

    public String GetBaselineSettingsDescription(BuildComparisonSetting baseline)
    {
        String result = null;
        // Builds the text in two parts, project mode then build mode; for ProjectMode
        // "AnotherProject", ProjectFileToCompareWith "C:\p\other.cdproj" and BuildMode "Recent"
        // the result is "Compare with another project(other.cdproj)(Most Recent Analysis) ".
        if (baseline.ProjectMode == "CurrentProject")
            result = Localization.Loc("Compare with same project") + " ";
        else if (baseline.ProjectMode == "AnotherProject")
            result = Localization.Loc("Compare with another project") + "(" + System.IO.Path.GetFileName(baseline.ProjectFileToCompareWith) + ")";
        else
            return Localization.Loc("No baseline for comparison defined.");

        // An unknown ProjectMode has already returned the fixed sentence above; an unknown
        // BuildMode leaves only the project part.
        if (baseline.BuildMode == "NDaysAgoAnalysisResult")
            result = result + "(" + Localization.Loc("Analysis done") + " " + baseline.NDaysAgo + Localization.Loc("days ago") + ")";
        else if (baseline.BuildMode == "Recent")
            result = result + "(" + Localization.Loc("Most Recent Analysis") + ") ";
        else if (baseline.BuildMode == "ParticularAnalysisResult")
            result = result + "(" + Localization.Loc("Particular Analysis:") + System.IO.Path.GetFileName(baseline.BuildFileToCompareWith) + ")";
        return result;
    }

    public String GetHistoricAnalysisResultSettingsDescription()
    {
        String persistRecurrence = m_MainView.ConfigSettings.HistoricAnalysisResult.PersistRecurrence;
        // The "not stored" sentence is chosen from the enum value alone, without looking at the
        // folder settings.
        if (m_MainView.ConfigSettings.HistoricAnalysisResult.PersistRecurrenceEnum == NDepend.Project.LogRecurrence.Never)
        {
            return Localization.Loc("Historic analysis results are not stored.");
        }
        else
        {
            String result = Localization.Loc("Historic analysis results are stored") + " " + LogRecurrenceHelper.EnumToString(m_MainView.ConfigSettings.HistoricAnalysisResult.PersistRecurrenceEnum).ToLower() + ", ";
            String dir;
            // Exact string test: only "False" selects the default folder text; any other value,
            // including "false", shows CustomDir.
            if (m_MainView.ConfigSettings.HistoricAnalysisResult.UseCustomDir == "False")
            {
                dir = Localization.Loc("Default folder");
            }
            else
            {
                dir = m_MainView.ConfigSettings.HistoricAnalysisResult.CustomDir;
            }
            return result + Localization.Loc("in directory") + "\"" + dir + "\".";
        }
    }

    public int GetSelectedIndex(String standard)
    {
        // Indices must stay in step with the item order of the CppStandard combo box, newest
        // first; an unknown or null standard falls back to 0, the same as C++23.
        if (standard == "C++23")
            return 0;
        else if (standard == "C++20")
            return 1;
        else if (standard == "C++17")
            return 2;
        else if (standard == "C++14")
            return 3;
        else if (standard == "C++11")
            return 4;
        else if (standard == "C++98")
            return 5;
        else
            return 0;
    }

    public void RefreshData()
    {
        ProjectName.Text = m_MainView.ConfigSettings.AppName;
        ProjectFile.Text = m_MainView.m_LoadedProject;
        OutputDirectory.Text = m_MainView.ConfigSettings.OutputDir.Path;
        UIBaseline.Text = GetBaselineSettingsDescription(m_MainView.ConfigSettings.BaselineInUISetting);
        AnalysisBaseline.Text = GetBaselineSettingsDescription(m_MainView.ConfigSettings.BuildComparisonSetting);
        RowsPerPage.Text = m_MainView.ConfigSettings.ProjectParserSettings.RowsPerPage.ToString();
        // The box and m_InitialCodeQueryTimeOut are set inside the callback, so they change
        // whenever PlatformProxy invokes it, not necessarily before RefreshData returns.
        CCApplication.GetInstance().PlatformProxy.GetCodeQueryTimeout(timeout => {
            CodeQueryTimeout.Text = timeout.ToString();
            m_InitialCodeQueryTimeOut = timeout.ToString();
        });

        // C++-only controls are loaded only for C++, so for other languages they keep whatever
        // they held before.
        if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.CPP)
        {
            ParserTimeOut.Text = m_MainView.ConfigSettings.ProjectParserSettings.ParserTimeOut;
            NbCores.Text = m_MainView.ConfigSettings.ProjectParserSettings.ParserNbCores;
            MaxErrors.Text = m_MainView.ConfigSettings.ProjectParserSettings.ParserNbErrors;
            // Plugin flags are strings; only the exact lowercase "true" ticks a box.
            EnableClangTidy.IsChecked = (m_MainView.ConfigSettings.Plugins.Modernize == "true");
            EnableVera.IsChecked = (m_MainView.ConfigSettings.Plugins.Vera == "true");
            TidyArgs.Text = m_MainView.ConfigSettings.Plugins.CLangArgs;
            CppStandard.SelectedIndex = GetSelectedIndex(m_MainView.ConfigSettings.CppStandard.Standard);
            QtPath.Text = m_MainView.ConfigSettings.ProjectParserSettings.QmakeFilePath;
        }
        isIntialized = true;
    }
}
