/*
 * Shows the project's coverage files as a list of resolved full paths and lets the user add or
 * remove them. The constructor picks which coverage-tool controls are visible from the
 * application's current programming language, then fills the list. RefreshData rebuilds
 * CoverageFiles from the project's configuration. Browse_Click therefore edits the configuration
 * first, saves the project and then refreshes. RemoveFile_Click instead drops the row and the
 * matching configuration entries itself, and saves without a refresh.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System;
using GalveNo.CodeModel;
using GalveNo.Helpers;
using GalveNo.API.Analysis;

namespace GalveNo.GUI.Settings;
public partial class CoverageSettings : UserControl
{
    private MainView m_mainView;
    /// <summary>
    /// Rebuilt from the configuration by RefreshData; the view binds to it through the DataContext
    /// set in the constructor.
    /// </summary>
    public ObservableCollection<RowInfo> CoverageFiles { get; } = new ObservableCollection<RowInfo>();
    /// <summary>
    /// Loaded once in the constructor and shared as the icon of every row.
    /// </summary>
    private Bitmap coverageBitmap;
    public CoverageSettings(MainView mainView)
    {
        InitializeComponent();
        DataContext = this;

        m_mainView = mainView;
        coverageBitmap = new Bitmap(AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/testing.png")));
        // C# projects show the Microsoft and Bullseye options; any other language shows only
        // Jacoco.
        if (CCApplication.GetInstance().Programminglanguage == API.Analysis.Programminglanguage.CSharp)
        {
            Microsoft.IsVisible = true;
            Bullseye.IsVisible = true;
            Jacoco.IsVisible = false;
        }
        else
        {
            Microsoft.IsVisible = false;
            Bullseye.IsVisible = false;
            Jacoco.IsVisible = true;
        }

        RefreshData();
    }

    void RefreshData()
    {
        CoverageFiles.Clear();
        // Comparison ignores case, so entries that differ only in letter case, or in relative
        // versus absolute form, produce a single row.
        HashSet<string> coverageFilesSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (string coverageFile in m_mainView.ConfigSettings.CoverageFiles.CoverageFile)
        {
            // Relative entries resolve against the project's folder, so the displayed Name is always
            // a full path; RemoveFile_Click resolves the same way to match it.
            string statsFilePath = Path.IsPathRooted(coverageFile) ? Path.GetFullPath(coverageFile) : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_mainView.m_LoadedProject), coverageFile));
            if (!coverageFilesSet.Add(statsFilePath))
            {
                continue;
            }

            // Entries whose file no longer exists stay in the configuration but get no row.
            if (!File.Exists(statsFilePath))
            {
                continue;
            }

            coverageFilesSet.Add(statsFilePath);

            var item = new RowInfo()
            {
                Name = statsFilePath,
                Icon = coverageBitmap
            };
            CoverageFiles.Add(item);
        }
        CoverageFilesControl.InvalidateVisual();
    }
    private async void Browse_Click(object? sender, RoutedEventArgs e)
    {
        var topLevel = TopLevel.GetTopLevel(m_mainView);
        var storageProvider = topLevel?.StorageProvider;

        if (storageProvider != null)
        {
            var result = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Coverage Files",
                AllowMultiple = false,
                FileTypeFilter =
                [
                    new FilePickerFileType("Coverage Files (*.coverage; *.xml; *.coveragexml; *.cov)") { Patterns = ["*.coverage", "*.xml", "*.coveragexml", "*.cov"] }
                ]
            });

            // An empty result, as when the user cancels the picker, changes nothing.
            if (result.Count > 0)
            {
                string selectedPath = result[0].Path.LocalPath;

                var configSettings = m_mainView.ConfigSettings;
                // A path the helper reports as already listed returns early, so the project is not
                // saved again.
                if (ListOfStringHelper.ContainsIgnoreCase(configSettings.CoverageFiles.CoverageFile, selectedPath))
                {
                    return;
                }
                configSettings.CoverageFiles.CoverageFile.Add(selectedPath);
                m_mainView.SaveProject(true);
                RefreshData();
            }
        }
    }

    private void RemoveFile_Click(object sender, RoutedEventArgs e)
    {
        if (sender is TextBlock textBlock && textBlock.Tag is RowInfo info)
        {
            // A row that is no longer in the list ends the handler, so a repeated click does
            // nothing.
            var rowIndex = CoverageFiles.IndexOf(info);
            if (rowIndex < 0)
                return;

            CoverageFiles.Remove(info);
            var coverageFileList = m_mainView.ConfigSettings.CoverageFiles.CoverageFile;
            // Walks backwards so RemoveAt does not shift entries still to be visited. Every entry
            // that resolves to the row's path is removed; with the project at C:\proj\app.proj,
            // both "cov\a.xml" and "C:\proj\cov\a.xml" resolve to C:\proj\cov\a.xml, and both go.
            for (int i = coverageFileList.Count - 1; i >= 0; i--)
            {
                string entry = coverageFileList[i];
                string entryPath = Path.IsPathRooted(entry) ? Path.GetFullPath(entry) : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_mainView.m_LoadedProject), entry));
                if (string.Equals(entryPath, info.Name, StringComparison.OrdinalIgnoreCase))
                    coverageFileList.RemoveAt(i);
            }

            // Saves once, after all matching entries are gone.
            m_mainView.SaveProject(true);
        }
    }
}
