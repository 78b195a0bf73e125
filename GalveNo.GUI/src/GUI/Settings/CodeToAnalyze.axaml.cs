/*
 * Handlers for the buttons of the code-to-analyze settings panel. Each opens the platform's file
 * or folder picker from the main view's top level and turns the chosen items into local paths.
 * Those paths are either added to the config's exclude list with a "File:" or "Folder:" prefix, or
 * handed to AddNewProjects. After a change the project is saved and RefreshData redraws the panel,
 * keeping the stored settings and the view in step. Each file-picking handler first stops in
 * browser mode with an info message. The CMake handler adds its path only after an asynchronous
 * validity callback.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Platform.Storage;
using AvaloniaEdit;
using IxlaVel.Windows;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Settings;

public partial class CodeToAnalyze : UserControl
{
    private async void ExcludeFiles_Click(object sender, RoutedEventArgs e)
    {
        // In browser mode the handler only shows the message and returns, so the exclude list and
        // the saved project stay as they were.
        if (CCApplication.IsBrowser)
        {
            await MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
            return;
        }

        TopLevel topLevel = TopLevel.GetTopLevel(m_mainView);
        // The pattern match covers both a missing top level and a missing storage provider; in
        // either case the click does nothing.
        if (topLevel?.StorageProvider is IStorageProvider storageProvider)
        {
            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Exclude Files",
                AllowMultiple = true,
                FileTypeFilter = [new("Source Files") { Patterns = ["*.*"] }]
            });

            // Cancelling the picker gives an empty list, so nothing is saved or refreshed.
            if (files.Count > 0)
            {
                foreach (IStorageFile file in files)
                {
                    // LocalPath turns the picker's file URI into an operating-system path, which
                    // is the form kept in the exclude entries.
                    string path = file.Path.LocalPath;

                    // The check and the insert both use the prefixed string, so the "File:" prefix
                    // keeps a file entry apart from a "Folder:" entry for the same path.
                    if (!ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Excludes.Exclude, "File:" + path))
                    {
                        m_mainView.ConfigSettings.Excludes.Exclude.Add("File:" + path);
                    }
                }
                // Saving and refreshing happen once after the loop, not per selected file.
                m_mainView.SaveProject(true);
                RefreshData();
            }
        }
    }

    private async void ExcludeFolder_Click(object sender, RoutedEventArgs e)
    {
        // Unlike the file handlers, this one has no browser-mode check; it only returns when no
        // top level is found.
        TopLevel? topLevel = TopLevel.GetTopLevel(m_mainView);
        if (topLevel is null) return;

        IStorageProvider storageProvider = topLevel.StorageProvider;

        var folders = await storageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions
        {
            Title = "Select Folder To Exclude",
            AllowMultiple = true
        });

        if (folders.Count > 0)
        {
            foreach (IStorageFolder folder in folders)
            {
                // Trailing separators are trimmed so the same folder always yields one entry text,
                // for example "C:\src\" and "C:\src" both become "Folder:C:\src".
                string selectedPath = folder.Path.LocalPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                // Entries already present are skipped, so picking a folder again does not add a
                // second copy.
                if (!ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Excludes.Exclude, "Folder:" + selectedPath))
                {
                    m_mainView.ConfigSettings.Excludes.Exclude.Add("Folder:" + selectedPath);
                }
            }
            m_mainView.SaveProject(true);
            RefreshData();
        }
    }

    /// <summary>
    /// Adds a project from a chosen folder rather than a file, and has no browser-mode check.
    /// </summary>
    private async void ChooseEclipseFolder_Click(object sender, RoutedEventArgs e)
    {
        TopLevel? topLevel = TopLevel.GetTopLevel(m_mainView);
        if (topLevel is null) return;

        IStorageProvider storageProvider = topLevel.StorageProvider;

        var folders = await storageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions
        {
            Title = "Select Eclipse Folder",
            AllowMultiple = false
        });

        if (folders.Count > 0)
        {
            // With AllowMultiple false only the first folder is used, trimmed the same way as
            // excluded folders.
            var selectedPath = folders[0].Path.LocalPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // The single path goes through the same AddNewProjects call used by the file-based
            // project handlers.
            AddNewProjects([selectedPath]);
            m_mainView.SaveProject(true);
            RefreshData();
        }
    }

    private async void ChooseAdaProject_Click(object sender, RoutedEventArgs e)
    {
        if (CCApplication.IsBrowser)
        {
            await MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
            return;
        }

        TopLevel topLevel = TopLevel.GetTopLevel(m_mainView);
        if (topLevel?.StorageProvider is IStorageProvider storageProvider)
        {
            // The filter limits the picker to ".gpr" files.
            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Select Gnat Studio",
                AllowMultiple = false,
                FileTypeFilter = [new("Gnat Studio projet") { Patterns = ["*.gpr"] }]
            });

            if (files.Count > 0)
            {
                var path = files[0].Path.LocalPath;
                // Save and refresh follow the add, so the new project is stored before the panel
                // redraws.
                AddNewProjects([path]);
                m_mainView.SaveProject(true);
                RefreshData();
            }
        }
    }

    private async void ChooseBuildMonitor_Click(object sender, RoutedEventArgs e)
    {
        if (CCApplication.IsBrowser)
        {
            await MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
            return;
        }

        TopLevel topLevel = TopLevel.GetTopLevel(m_mainView);
        if (topLevel?.StorageProvider is IStorageProvider storageProvider)
        {
            // The filter limits the picker to ".build" files.
            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Select Build Monitor File",
                AllowMultiple = false,
                FileTypeFilter = [new("Build Monitor File") { Patterns = ["*.build"] }]
            });

            if (files.Count > 0)
            {
                var path = files[0].Path.LocalPath;
                AddNewProjects([path]);
                m_mainView.SaveProject(true);
                RefreshData();
            }
        }
    }

    private async void ChooseProjectMaker_Click(object sender, RoutedEventArgs e)
    {
        if (CCApplication.IsBrowser)
        {
            await MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
            return;
        }

        TopLevel topLevel = TopLevel.GetTopLevel(m_mainView);
        if (topLevel?.StorageProvider is IStorageProvider storageProvider)
        {
            // Two patterns are allowed here, so both ".proj" and ".sl" files can be chosen.
            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Select ProjectMaker File",
                AllowMultiple = false,
                FileTypeFilter = [new("ProjectMaker File") { Patterns = ["*.proj", "*.sl"] }]
            });

            if (files.Count > 0)
            {
                var path = files[0].Path.LocalPath;
                AddNewProjects([path]);
                m_mainView.SaveProject(true);
                RefreshData();
            }
        }
    }

    private async void ChooseCMake_Click(object sender, RoutedEventArgs e)
    {
        if (CCApplication.IsBrowser)
        {
            await MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
            return;
        }

        TopLevel topLevel = TopLevel.GetTopLevel(m_mainView);
        if (topLevel?.StorageProvider is IStorageProvider storageProvider)
        {
            // The filter limits the picker to ".json" files, but the content is still checked
            // before use.
            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Select CMake Compilation Database",
                AllowMultiple = false,
                FileTypeFilter = [new("CMake Compilation Database Files") { Patterns = ["*.json"] }]
            });

            if (files.Count > 0)
            {
                var path = files[0].Path.LocalPath;
                // The file is validated through the platform proxy. Adding, saving and refreshing
                // run inside the callback, only when the result is true.
                CCApplication.GetInstance().PlatformProxy.CheckIfValidCMake(path, result =>
                {
                    if (result)
                    {
                        AddNewProjects([path]);
                        m_mainView.SaveProject(true);
                        RefreshData();
                    }
                    else
                    {
                        // An invalid file adds nothing; the alert is raised from the callback and
                        // its returned task is not awaited.
                        MessageBox.Show(m_mainView, "CMake Format Error", "The provided CMake file is not valid", MessageKind.Alert);
                    }
                });
            }
        }
    }
}
