/*
 * Shows a dialog window that closes with a bool result. Picking a .cdar file through the platform
 * storage provider stores its local path in ProjectPaths and closes with true. Launching
 * ProjectMaker.exe from the application directory, cancelling, or dismissing the picker without a
 * choice closes with false.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace GalveNo.GUI;

public partial class SourceFolderSelector : Window
{
    /// <summary>
    /// Holds the local paths of picked files; with AllowMultiple off, each pick adds at most one
    /// entry.
    /// </summary>
    public List<string> ProjectPaths = [];
    
    public SourceFolderSelector()
    {
        InitializeComponent();

        this.ProjectMaker.Click += ProjectMaker_Click;
        this.BuildSpecification.Click += BuildSpecification_Click;
        this.Cancel.Click += Cancel_Click;
    }

    private void ProjectMaker_Click(object? sender, RoutedEventArgs e)
    {
        // Use AppContext.BaseDirectory as it is more robust for single-file apps 
        // and considers the cwd unsafe.
        string baseDir = AppContext.BaseDirectory;
        string exePath = Path.Combine(baseDir, "ProjectMaker.exe");

        // When the executable is absent, the click does nothing and the window stays open.
        if (File.Exists(exePath))
        {
            Process.Start(new ProcessStartInfo(exePath) { UseShellExecute = true });

            this.Close(false);
        }
    }

    private async void BuildSpecification_Click(object? sender, RoutedEventArgs e)
    {
        var storage = TopLevel.GetTopLevel(this)?.StorageProvider;
        // Without a top level there is no picker, so the window stays open.
        if (storage == null) return;

        var result = await storage.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = "Select a Source List or Project File",
            AllowMultiple = false,
            FileTypeFilter = new[] { new FilePickerFileType("IxlaVel Projects") { Patterns = new[] { "*.cdar" } } }
        });

        if (result.Count > 0)
        {
            foreach (IStorageFile file in result)
            {
                string? fullPath = file.Path.LocalPath;
                if (fullPath != null)
                {
                    this.ProjectPaths.Add(fullPath);
                }
            }
            // True tells the caller that ProjectPaths holds the selection.
            this.Close(true);
        }
        else this.Close(false);
    }

    private void Cancel_Click(object? sender, RoutedEventArgs e)
    {
        this.Close(false);
    }
}
