/*
 * Shows and edits which projects, include folders and exclusions the loaded analysis configuration
 * holds, and starts or stops analysis through the main view. Every edit follows the same path: a
 * click handler changes the lists in m_mainView.ConfigSettings, saves, then calls RefreshData to
 * rebuild the three bound collections. The collections are only a view of the configuration and
 * are rebuilt from it. RefreshData resolves each project entry against the folder of the loaded
 * project and drops duplicates and missing paths. The programming language reported by
 * CCApplication decides which buttons show, which icons rows get and whether projects are files or
 * folders.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;
using IxlaVel.Windows;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using GalveNo.API.Analysis;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Settings
{
    public partial class CodeToAnalyze : UserControl
    {
        /// <summary>
        /// Rebuilt by RefreshData with one row per distinct existing project. Because entries are
        /// filtered and merged, row positions do not match positions in
        /// ConfigSettings.Projects.Name.
        /// </summary>
        public ObservableCollection<RowInfo> SelectedProjects { get; } = new();
        /// <summary>
        /// One row per ConfigSettings.Dirs.Name entry, in the same order, so a row's index is also
        /// its index in that list.
        /// </summary>
        public ObservableCollection<RowInfo> SelectedAdditionalIncludes { get; } = new();
        /// <summary>
        /// One row per ConfigSettings.Excludes.Exclude entry, in the same order, so
        /// RemoveExclude_Click can remove by index.
        /// </summary>
        public ObservableCollection<RowInfo> Excludes { get; } = new();
        /// <summary>
        /// Kept after the dialog closes, because EditVSProjects reads its Excludes, Includes and
        /// IDEFiles lists.
        /// </summary>
        private VSSelectorWindow m_VSWindow;
        private MainView m_mainView;
        /// <summary>
        /// True while RefreshData rebuilds the lists, so ConfigComboBox_SelectionChanged ignores
        /// selection changes made during population.
        /// </summary>
        private bool m_IsRefreshing = false;

        public CodeToAnalyze(MainView mainview)
        {
            InitializeComponent();
            // Binding to the control itself lets the XAML reach the three collections above.
            this.DataContext = this;
            this.m_mainView = mainview;

            this.RunAnalysis.Click += RunAnalysis_Click;
            this.RunFullAnalysis.Click += RunFullAnalysis_Click;
            this.StopAnalysis.Click += StopAnalysis_Click;
            // Button visibility is set before the lists are filled.
            CheckLanguage();
            RefreshData();

            // Temporarily hide some menus for v2025.1
            bool hideSomeMenus = true;
            if (hideSomeMenus)
            {
                // The flag is always true, so the VS and build monitor buttons never show.
                this.VSButton.IsVisible = false;
                this.BuildMonitorButton.IsVisible = false;
            }
        }
        public void CheckLanguage()
        {
            // Exactly one of the three language groups is made visible. Java and the default
            // branch also relabel the include-path headings.
            if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.RUST)
            {
                this.CppButtons.IsVisible = false; ;
                this.ChooseJavaProject.IsVisible = false;
                this.ChooseAdaProject.IsVisible = false;
                this.ChooseRustProject.IsVisible = true;

            }
            else if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.JAVA)
            {
                this.CppButtons.IsVisible = false;
                this.ChooseJavaProject.IsVisible = true;
                this.ChooseRustProject.IsVisible = false;
                this.ChooseAdaProject.IsVisible = false;
                IncludePaths.Text = Localization.Loc("Add External Third Party Folders");
                IncludePathsList.Text = Localization.Loc("External Third Party Folders");
            }
            else
            {
                this.CppButtons.IsVisible = true;
                this.ChooseAdaProject.IsVisible = false;
                this.ChooseJavaProject.IsVisible = false;
                this.ChooseRustProject.IsVisible = false;
                IncludePaths.Text = Localization.Loc("Add additional include paths");
                IncludePathsList.Text = Localization.Loc("Include Paths");
            }
            
        }
        private void StopAnalysis_Click(object? sender, RoutedEventArgs e)
        {
            // Puts the buttons back in their idle state: both run buttons visible and stop hidden.
            m_mainView.StopAnalysisOnCurrentProject();
            RunFullAnalysis.IsVisible = true;
            RunAnalysis.IsVisible = true;
            StopAnalysis.IsVisible = false;
        }

        private async void RunFullAnalysis_Click(object? sender, RoutedEventArgs e)
        {

            // Passing true asks the main view for a full analysis; RunAnalysis_Click passes false.
            m_mainView.RunAnalysisOnCurrentProject(true);
        }
        private async void RunAnalysis_Click(object? sender, RoutedEventArgs e)
        {
            
            m_mainView.RunAnalysisOnCurrentProject(false);
        }
        private Bitmap GetIconFromExtension(string path)
        {
            // Rust and Java projects are folders, so they get a fixed icon. For other languages
            // the icon comes from the file extension.
            if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.RUST)                                                                                //Rust
                return new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/rust.png")));
            else if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.JAVA)                                                               //Java
                return new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/FolderClosed32.png")));
            else
            {
                // Lower-casing makes the match ignore case, so "App.VCXPROJ" yields ".vcxproj" and
                // VS.png. An extension not listed, or none at all, falls to terminal.png.
                string extension = Path.GetExtension(path).ToLowerInvariant();

                string relpath = extension switch
                {
                    ".slnx" or ".sln" or ".vcxproj" or ".vcproj" => "VS.png",                                                                                       //Visual Studio Solution

                    ".json" => "cmake.ico",                                                                                                                         //CMake
                    ".build" => "terminal.png",                                                                                                                     //Meson
                    ".gpr" => "gnatstudio_logo.png",                                                                                                                //AdaCore GNAT

                    ".sl" or ".proj" => "NodeIcon_Assembly.PNG",                                                                                                    //MSBuild

                    _ => "terminal.png" //  Default
                };
                return new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/" + relpath)));
            }
        }

        private string GetExcludeIcon(string exclude)
        {
            // Lower-casing lets "Project:core" match "project:". The checks use Contains in this
            // order, and an entry with no known prefix gets source.png.
            exclude = exclude.ToLower();
            if (exclude.Contains("folder:")) return "avares://XDepend.GUI/Assets/FolderClosed32.png";
                else if (exclude.Contains("file:")) return "avares://XDepend.GUI/Assets/File.png";
                else if (exclude.Contains("regex:")) return "avares://XDepend.GUI/Assets/File.png";
                else if (exclude.Contains("project:")) return "avares://XDepend.GUI/Assets/NodeIcon_Assembly.PNG";
            else return "avares://XDepend.GUI/Assets/source.png";
        }

        /// <summary>
        /// Rebuilds all three collections from the configuration. Project rows are normalised to
        /// absolute paths, so the absolute and relative entries that AddNewProjects stores for one
        /// project produce a single row.
        /// </summary>
        void RefreshData()
        {
            m_IsRefreshing = true;
            SelectedProjects.Clear();
            // Case-insensitive, so "C:\W\a.sln" and "c:\w\A.sln" count as one project.
            HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string project in m_mainView.ConfigSettings.Projects.Name)
            {
                string proj = project;
                // Java entries carry a "Directory:" prefix, which must be removed before the text
                // is parsed as a path.
                if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.JAVA) proj = proj.Replace("Directory:", "");
                string rawPath = proj;
                string configPart = "";

                //  1) Powershell and Java
                var (rp, cp) = ParseProjectEntry(proj);
                // For example, "src\a.sln??Debug||x64" gives rawPath "src\a.sln" and configPart
                // "Debug".
                rawPath = rp;
                configPart = cp;
                //------------------------------------------------------------
                string projectPath = Path.IsPathRooted(rawPath) ? Path.GetFullPath(rawPath) : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_mainView.m_LoadedProject), rawPath)); ;
                if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.JAVA || CCApplication.GetInstance().Programminglanguage == Programminglanguage.RUST)
                {
                    // Java and Rust projects are folders, so a row needs an existing directory. A
                    // path already seen is also skipped.
                    if (!seen.Add(projectPath) || !Directory.Exists(projectPath))
                    {
                        continue;
                    }
                }
                else
                {
                    // Other languages point at a solution or project file, which must exist on
                    // disk.
                    if (!seen.Add(projectPath) || !File.Exists(projectPath))
                    {
                        continue;
                    }
                }
                seen.Add(projectPath);
                
                RowInfo ri = new RowInfo
                {
                    Name = projectPath,
                    SelectedConfiguration = configPart, 
                    Icon = GetIconFromExtension(projectPath)
                };
                // Only C++ rows get a configuration list. An active configuration from the
                // platform fills SelectedConfiguration only when the entry stored none, so a saved
                // choice takes priority.
                if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.CXX)                  //CXX
                {
                    CCApplication.GetInstance().PlatformProxy.GetSolutionConfigurations(ri.Name, (projects, configs, activeConfig) =>
                    {
                        if (!string.IsNullOrEmpty(activeConfig) && string.IsNullOrEmpty(ri.SelectedConfiguration))
                            ri.SelectedConfiguration = activeConfig;
                        foreach (string cfg in configs)
                        {
                            ri.Configurations.Add(cfg);
                        }
                    });
                }
                SelectedProjects.Add(ri);
            }
            // The collections are cleared and refilled in place, so each bound control is asked to
            // redraw.
            ProjectsToAnalyze.InvalidateVisual();

            SelectedAdditionalIncludes.Clear();
            // Include folders are shown exactly as stored, with no resolving or existence check.
            foreach (string Dir in m_mainView.ConfigSettings.Dirs.Name)
            {
                RowInfo ri = new RowInfo
                {
                    Name = Dir,
                    Icon = new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/FolderClosed32.png")))
                };
                SelectedAdditionalIncludes.Add(ri);
            }
            AdditionalControl.InvalidateVisual();

            Excludes.Clear();
            // Each exclude's icon depends on its prefix, as chosen by GetExcludeIcon.
            foreach (string Exclude in m_mainView.ConfigSettings.Excludes.Exclude)
            {
                RowInfo ri = new RowInfo
                {
                    Name = Exclude,
                    Icon = new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri( GetExcludeIcon(Exclude))))
                };
                Excludes.Add(ri);
            }
            ExcludesControl.InvalidateVisual();

            // Cleared only at the end, after all three lists are rebuilt.
            m_IsRefreshing = false;
        }

        //----------------------------------------------------------------------

        private (string path, string config) ParseProjectEntry(string entry)
        {
            // "path??config||platform" keeps only the text between "??" and "||". For example,
            // "a.sln??Release||x64" gives ("a.sln", "Release"), and "a.sln??Release" gives
            // ("a.sln", "Release").
            if (entry.Contains("??"))       //  Powershell (MSVC on Windows)
            {
                var parts = entry.Split(new[] { "??" }, StringSplitOptions.None);
                var p = parts[0];
                var c = parts[1];
                if (c.Contains("||")) c = c.Substring(0, c.IndexOf("||"));  //remove x64
                return (p, c);
            }
            else if (entry.Contains("||"))  //  Java (Windows and macOS/Linux)
            {
                // "path||config" is split on every "||". Only the first two pieces are returned,
                // so "src||Debug" gives ("src", "Debug").
                var parts = entry.Split(new[] { "||" }, StringSplitOptions.None);
                return (parts[0], parts[1]);
            }
            else
            {
                // Entries without a separator are a bare path with an empty configuration.
                return (entry, "");   //No Configuration for this project
            }
        }

        // Whether the entry's path, resolved against the project's folder, is the row's path.
        private bool IsRowEntry(string entry, RowInfo row) =>
            string.Equals(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_mainView.m_LoadedProject), ParseProjectEntry(entry.Replace("Directory:", "")).path)), row.Name, StringComparison.OrdinalIgnoreCase);

        //---

        private void ConfigComboBox_SelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // Changes made while RefreshData fills the combo boxes are ignored, so loading never
            // rewrites or saves the configuration.
            if (!m_IsRefreshing)
            {
                if (sender is ComboBox combo && combo.Tag is RowInfo row)
                {
                    // Only the first stored entry that resolves to the row's path is rewritten.
                    // Any other matching form of the same project stays as it was.
                    int index = m_mainView.ConfigSettings.Projects.Name.FindIndex(p => IsRowEntry(p, row));
                    if (index >= 0)
                    {
                        string? selectedConfig = combo.SelectedItem as string;
                        // The entry is rewritten in absolute "path??config" form from the row's
                        // bound SelectedConfiguration. A later ParseProjectEntry reads it back as
                        // (path, config).
                        m_mainView.ConfigSettings.Projects.Name[index] = row.Name + "??" + row.SelectedConfiguration;
                        m_mainView.SaveProject(false);
                    }
                }
            }
        }
        private async void EditProject_Click(object? sender, RoutedEventArgs e)
        {
            if (sender is TextBlock tb && tb.Tag is RowInfo row)
            {
                // The selector starts at this row's path and receives the current exclude list.
                // Its outcome is applied only when the dialog reports success.
                m_VSWindow = new VSSelectorWindow();
                m_VSWindow.Init(row.Name, "", m_mainView.ConfigSettings.Excludes.Exclude);
                await m_VSWindow.ShowDialog(TopLevel.GetTopLevel(m_mainView) as Window);
                if (m_VSWindow.DialogResult) EditVSProjects();
            }
        }

        private void RemoveProject_Click(object? sender, RoutedEventArgs e)
        {
            if (sender is TextBlock tb && tb.Tag is RowInfo row)
            {
                // Removes every entry whose path, resolved against the project's folder, is the
                // row's path (both forms AddNewProjects stores), then saves and rebuilds all lists
                // from the configuration.
                int index = SelectedProjects.IndexOf(row);
                // The row is removed by reference. IndexOf only confirms that it is still in the
                // list.
                if (index >= 0)
                {
                    SelectedProjects.Remove(row);
                    m_mainView.ConfigSettings.Projects.Name.RemoveAll(p => IsRowEntry(p, row));
                    m_mainView.SaveProject();
                    RefreshData();
                }
            }
        }

        private void RemoveExclude_Click(object? sender, RoutedEventArgs e)
        {
            if (sender is TextBlock tb && tb.Tag is RowInfo row)
            {
                // Removing by index relies on Excludes mirroring ConfigSettings.Excludes.Exclude
                // entry for entry. RefreshData keeps that order and adds no filtering.
                int index = Excludes.IndexOf(row);
                if (index >= 0)
                {
                    Excludes.Remove(row);
                    m_mainView.ConfigSettings.Excludes.Exclude.RemoveAt(index);
                    m_mainView.SaveProject();
                    RefreshData();
                }
            }
        }

        private void RemoveAdditionalIncludes_Click(object? sender, RoutedEventArgs e)
        {
            if (sender is TextBlock tb && tb.Tag is RowInfo row)
            {
                // The same index mapping holds between SelectedAdditionalIncludes and
                // ConfigSettings.Dirs.Name.
                int index = SelectedAdditionalIncludes.IndexOf(row);
                if (index >= 0)
                {
                    SelectedAdditionalIncludes.Remove(row);
                    m_mainView.ConfigSettings.Dirs.Name.RemoveAt(index);
                    m_mainView.SaveProject();
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// Stores each project twice: once as an absolute path and once relative to the loaded
        /// project's folder. Each form is added only if no case-insensitive match already exists.
        /// The caller saves afterwards.
        /// </summary>
        private void AddNewProjects(List<string> projects)
        {
            foreach (string prj in projects)
            {
                string currentpath = Path.GetFullPath(prj);
                // For example, with the project at "C:\w\p.proj" and prj "C:\w\src\a.sln", the two
                // entries are "C:\w\src\a.sln" and "src\a.sln".
                string relativepath = Path.GetRelativePath(Path.GetDirectoryName(m_mainView.m_LoadedProject), currentpath);

                if (CCApplication.GetInstance().Programminglanguage == Programminglanguage.JAVA)
                {
                    // Both Java forms get the prefix that RefreshData and IsRowEntry strip again.
                    currentpath = "Directory:" + currentpath;
                    relativepath = "Directory:" + relativepath;
                }

                if (!GalveNo.Helpers.ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Projects.Name, currentpath))
                {
                    m_mainView.ConfigSettings.Projects.Name.Add(currentpath);
                }

                if (!GalveNo.Helpers.ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Projects.Name, relativepath))
                {
                    m_mainView.ConfigSettings.Projects.Name.Add(relativepath);
                }
            }

        }

        /// <summary>
        /// Updates the exclude list from the selector window: the projects the window marked as
        /// excluded are added, and those it marked as included are removed. Folder, file and regex
        /// entries, and the projects of other solutions, stay.
        /// </summary>
        private void EditVSProjects()
        {
            // Each excluded file becomes "Project:" plus its name without the extension. For
            // example, "C:\s\core.vcxproj" becomes "Project:core", which is added only if no
            // case-insensitive match exists.
            if (m_VSWindow.Excludes.Count > 0)
            {
                List<string> paths = new List<string>();
                foreach (string path in m_VSWindow.Excludes)
                {
                    paths.Add("Project:" + Path.GetFileNameWithoutExtension(path));
                }

                foreach (string prj in paths)
                {
                    if (prj == null || prj == "") continue;

                    if (GalveNo.Helpers.ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Excludes.Exclude, prj))
                    {
                        continue;
                    }

                    m_mainView.ConfigSettings.Excludes.Exclude.Add(prj);
                }
            }

            // Includes are handled after excludes, so a project in both lists ends up not
            // excluded.
            if (m_VSWindow.Includes.Count > 0)
            {
                List<string> paths = new List<string>();
                foreach (string path in m_VSWindow.Includes)
                {
                    // Keyed like the excluded projects above, so "src/core.vcxproj" removes
                    // "Project:core" (compared case-insensitively).
                    paths.Add("Project:" + Path.GetFileNameWithoutExtension(path));
                }

                foreach (string prj in paths)
                {
                    if (prj == null || prj == "") continue;

                    // Only entries equal to a "Project:" name are removed. Folder, file and regex
                    // entries never match.
                    GalveNo.Helpers.ListOfStringHelper.RemoveIgnoreCase(m_mainView.ConfigSettings.Excludes.Exclude, prj);
                }
            }

            // The files chosen in the selector are stored as projects before the single save and
            // refresh.
            AddNewProjects(m_VSWindow.IDEFiles);
            m_mainView.SaveProject();
            RefreshData();
        }
        private async void AddAdditionalInclude_Click(object? sender, RoutedEventArgs e)
        {
            if (CCApplication.IsBrowser)
            {
                // Browser mode has no folder picker here, so the action stops after the notice.
                await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
                return;
            }

            var topLevel = TopLevel.GetTopLevel(m_mainView);
            // Without a top-level window there is no storage provider to open a picker from.
            if (topLevel == null) return;

            var storageProvider = topLevel.StorageProvider;

            var options = new Avalonia.Platform.Storage.FolderPickerOpenOptions
            {
                Title = "Select Additional Include Folder",
                AllowMultiple = false
            };

            var folders = await storageProvider.OpenFolderPickerAsync(options);

            if (folders.Count > 0)
            {
                // Trailing separators are trimmed so that "C:\inc\" and "C:\inc" count as one
                // folder in the case-insensitive duplicate check.
                string selectedPath = folders[0].Path.LocalPath.TrimEnd(
                    Path.DirectorySeparatorChar,
                    Path.AltDirectorySeparatorChar
                );

                if (!GalveNo.Helpers.ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Dirs.Name, selectedPath))
                {
                    m_mainView.ConfigSettings.Dirs.Name.Add(selectedPath);
                }

                m_mainView.SaveProject();
            }

            // Runs even when the picker is cancelled. The lists are then rebuilt unchanged.
            RefreshData();
        }

        private async void ChooseJavaProject_Click(object? sender, RoutedEventArgs e)
        {
            if (CCApplication.IsBrowser)
            {
                await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
                return;
            }
            var topLevel = TopLevel.GetTopLevel(m_mainView);
            if (topLevel == null) return;

            var storageProvider = topLevel.StorageProvider;

            var options = new Avalonia.Platform.Storage.FolderPickerOpenOptions
            {
                Title = "Select Source Folder",
                AllowMultiple = false
            };

            var folders = await storageProvider.OpenFolderPickerAsync(options);

            if (folders.Count > 0)
            {
                // Path.TrimEndingDirectorySeparator removes one trailing separator but leaves a
                // root such as "C:\" whole.
                string selectedPath = Path.TrimEndingDirectorySeparator(folders[0].Path.LocalPath);
                // The folder is stored through AddNewProjects, so it gets the "Directory:" prefix
                // in both absolute and relative form.
                AddNewProjects(new List<string>() { selectedPath });
                m_mainView.SaveProject();
            }

            RefreshData();
        }

        public static bool IsValidRustProject(string folderPath)
        {
            // Accepts a folder holding Cargo.toml if it also has a .rs file anywhere under src, or
            // main.rs or lib.rs at its top level. Without these, it is accepted only when
            // Cargo.toml lacks "[package]".
            if (string.IsNullOrWhiteSpace(folderPath) || !Directory.Exists(folderPath))
                return false;

            string cargoTomlPath = Path.Combine(folderPath, "Cargo.toml");
            if (!File.Exists(cargoTomlPath))
                return false;

            string srcPath = Path.Combine(folderPath, "src");
            if (Directory.Exists(srcPath))
            {
                // The search is recursive, so a single "src\bin\tool.rs" is enough.
                var rsFiles = Directory.GetFiles(srcPath, "*.rs", SearchOption.AllDirectories);
                if (rsFiles.Length > 0)
                    return true;
            }

            if (File.Exists(Path.Combine(folderPath, "main.rs")) ||
                File.Exists(Path.Combine(folderPath, "lib.rs")))
            {
                return true;
            }

            try
            {
                // The manifest is read only when no source files were found.
                string cargoContent = File.ReadAllText(cargoTomlPath);
                if (!cargoContent.Contains("[package]"))
                    return true;                           //Work in progress project
            }
            catch
            {
                // A manifest that cannot be read rejects the folder rather than letting the
                // exception escape.
                return false; 
            }
            return false;
        }



        private async void ChooseRustProject_Click(object? sender, RoutedEventArgs e)
        {
            if (CCApplication.IsBrowser)
            {
                await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
                return;
            }
            var topLevel = TopLevel.GetTopLevel(m_mainView);
            if (topLevel == null) return;

            var storageProvider = topLevel.StorageProvider;

            var options = new Avalonia.Platform.Storage.FolderPickerOpenOptions
            {
                Title = "Select Rust Folder",
                AllowMultiple = false
            };

            var folders = await storageProvider.OpenFolderPickerAsync(options);

            if (folders.Count > 0)
            {
                string selectedPath = Path.TrimEndingDirectorySeparator(folders[0].Path.LocalPath);
                // A rejected folder is never stored, and the user is told to pick another.
                if (IsValidRustProject(selectedPath))
                {
                    AddNewProjects(new List<string>() { selectedPath });
                    m_mainView.SaveProject();
                }
                else
                {
                    IxlaVel.Windows.MessageBox.Show(this, "Rust", "This is not a valid Rust project, Choose another folder", MessageKind.Alert);
                }
                
            }

            // Rebuilds the lists whether or not anything was added.
            RefreshData();
        }

        private async void ChooseVSSolution_Click(object? sender, RoutedEventArgs e)
        {
            // Unlike EditProject_Click, the selector receives no starting path or exclude list.
            // Its results go through the same EditVSProjects path.
            m_VSWindow = new VSSelectorWindow();
            await m_VSWindow.ShowDialog(TopLevel.GetTopLevel(m_mainView) as Window);
            if (m_VSWindow.DialogResult) EditVSProjects();
        }

        private async void ChooseQt_Click(object? sender, RoutedEventArgs e)
        {
            QtProjectInfo qtProjectInfo = new QtProjectInfo();
            // Only shows the dialog. Nothing here reads a result from it or changes the
            // configuration.
            await qtProjectInfo.ShowDialog(TopLevel.GetTopLevel(m_mainView) as Window);   
        }

        private async void ChooseSourceFolder_Click(object? sender, RoutedEventArgs e)
        {
            SourceFolderSelector sourceFolderSelector = new SourceFolderSelector();
            // The typed result is true only when the dialog is confirmed. A confirmed dialog with
            // no paths still saves and refreshes.
            var ret = await sourceFolderSelector.ShowDialog<bool>(TopLevel.GetTopLevel(m_mainView) as Window);
            if (ret)
            {
                if (sourceFolderSelector.ProjectPaths.Count > 0)
                {
                    AddNewProjects(sourceFolderSelector.ProjectPaths);
                }
                m_mainView.SaveProject();
                RefreshData();
            }
        }

        private async void ExcludeRegExPath_Click(object? sender, RoutedEventArgs e)
        {
            // The typed name is stored with a "RegEx:" prefix. For example, "test.*" becomes
            // "RegEx:test.*", which GetExcludeIcon gives the file icon after lower-casing.
            MesageResult result = await IxlaVel.Windows.MessageBox.Show(m_mainView, "Exclude using RegEx Expression", "RegEx Expression", MessageKind.Naming);
            if (result.DialogResult)
            {
                // A case-insensitive duplicate causes no change, no save and no refresh.
                if (!GalveNo.Helpers.ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Excludes.Exclude, "RegEx:" + result.Name))
                {
                    m_mainView.ConfigSettings.Excludes.Exclude.Add("RegEx:" + result.Name);
                    m_mainView.SaveProject();
                    RefreshData();
                }
            }
        }

        private async void ExcludeProject_Click(object? sender, RoutedEventArgs e)
        {
            if (CCApplication.IsBrowser)
            {
                await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
                return;
            }

            MesageResult result = await IxlaVel.Windows.MessageBox.Show(m_mainView, "Exclude Project", "Project to exclude", MessageKind.Naming);
            if (result.DialogResult)
            {
                // Stored in the same "Project:name" form that EditVSProjects writes, so marking
                // that project as included in the selector removes this entry again.
                if (!GalveNo.Helpers.ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Excludes.Exclude, "Project:" + result.Name))
                {
                    m_mainView.ConfigSettings.Excludes.Exclude.Add("Project:" + result.Name);
                    m_mainView.SaveProject();
                    RefreshData();
                }
            }
        }
    }
}
