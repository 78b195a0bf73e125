/*
 * Shows and edits the project's plugin settings: a list of external tool result files and two
 * Java-only analysis switches. The constructor binds the control to itself, fills the file list
 * from the main view's configuration through RefreshData, and wires the switches so they write
 * "true" or "false" strings back and save. Browse_Click adds a picked JSON, SARIF or XML file,
 * generates rule groups from it, saves and rebuilds the list. RemoveFile_Click deletes a row and
 * the configuration entry at the same index, so displayed rows must keep the stored list's order.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using Avalonia.Platform.Storage;
using IxlaVel.Windows;
using System;
using System.Collections.ObjectModel;
using System.IO;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;

namespace GalveNo.GUI.Settings
{
    public partial class PluginsSettings : UserControl
    {
        /// <summary>
        /// Supplies the configuration being edited, the loaded project path, and the save and
        /// rules-config actions.
        /// </summary>
        MainView m_mainView;
        Bitmap extensionBitmap;

        /// <summary>
        /// Rows are added in the same order as the stored plugin list, so a row's index is also its
        /// entry's index there.
        /// </summary>
        public ObservableCollection<RowInfo> ExternalFiles { get; } = new ObservableCollection<RowInfo>();

        public PluginsSettings(MainView mainView)
        {
            InitializeComponent();
            // Lets the XAML bindings find ExternalFiles on this control.
            this.DataContext = this;

            m_mainView = mainView;

            SettingsLink.Click += SettingsLink_Click;

            extensionBitmap = new Bitmap(Avalonia.Platform.AssetLoader.Open(new Uri("avares://XDepend.GUI/Assets/connector.png")));

            RefreshData();

            // CheckStyle and FindBugs run in the Java platform's analysis when switched on here.
            EnableCheckStyle.IsVisible = EnableFindBugs.IsVisible = CCApplication.GetInstance().Programminglanguage == GalveNo.API.Analysis.Programminglanguage.JAVA;
            // Only the exact string "true" shows as checked; any other stored value, including a
            // missing one, shows unchecked.
            EnableCheckStyle.IsChecked = m_mainView.ConfigSettings.Plugins.CheckStyle == "true";
            EnableFindBugs.IsChecked = m_mainView.ConfigSettings.Plugins.FindBugs == "true";
            // Each toggle is saved at once rather than waiting for a separate save step.
            EnableCheckStyle.IsCheckedChanged += (s, e) => { m_mainView.ConfigSettings.Plugins.CheckStyle = EnableCheckStyle.IsChecked == true ? "true" : "false"; m_mainView.SaveProject(true); };
            EnableFindBugs.IsCheckedChanged += (s, e) => { m_mainView.ConfigSettings.Plugins.FindBugs = EnableFindBugs.IsChecked == true ? "true" : "false"; m_mainView.SaveProject(true); };
        }

        void SettingsLink_Click(object sender, RoutedEventArgs e)
        {
            m_mainView.ShowRulesConfig();
        }

        void RefreshData()
        {
            ExternalFiles.Clear();

            foreach (var item in m_mainView.ConfigSettings.Plugins.Plugin)
            {
                // Relative entries are resolved against the project's folder for display only. The
                // stored entry keeps its original form.
                string path = Path.IsPathRooted(item) ? Path.GetFullPath(item) : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(m_mainView.m_LoadedProject), item));

                RowInfo rowInfo = new RowInfo()
                {
                    Name = path,
                    Icon = extensionBitmap
                };

                ExternalFiles.Add(rowInfo);
            }

            // Asks the list control to redraw after the collection was rebuilt.
            ExternalToolsResults.InvalidateVisual();
        }

        async void Browse_Click(object sender, RoutedEventArgs e)
        {
            // Browser hosting has no local file picker path to use, so the user gets a notice and
            // nothing changes.
            if (CCApplication.IsBrowser)
            {
                await MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App"
                , MessageKind.Info);
                return;
            }

            var topLevel = TopLevel.GetTopLevel(m_mainView);

            var storageProvider = topLevel?.StorageProvider;
            if (storageProvider != null)
            {
                var options = new FilePickerOpenOptions
                {
                    Title = "External Tools Files",
                    AllowMultiple = false,
                    FileTypeFilter = new[]
                    {
                        new FilePickerFileType("External Tools Files") { Patterns = new[] { "*.json", "*.sarif", "*.xml" } }
                    }
                };

                var files = await storageProvider.OpenFilePickerAsync(options);
                if (files.Count > 0)
                {
                    // use file path
                    string path = files[0].Path.LocalPath;
                    // A path already listed, in any letter case, is ignored without a message.
                    if (!ListOfStringHelper.ContainsIgnoreCase(m_mainView.ConfigSettings.Plugins.Plugin, path))
                    {
                        m_mainView.ConfigSettings.Plugins.Plugin.Add(path);

                        SarifRuleGenerator.SarifRuleFetcher sarifRuleFetcher = new SarifRuleGenerator.SarifRuleFetcher();
                        // Rule groups are generated from the new file before saving, so the saved
                        // project reflects both the entry and its groups.
                        await sarifRuleFetcher.GenerateGroupsFromPlugins(path, m_mainView.m_LoadedProject);

                        m_mainView.SaveProject(true);
                        RefreshData();
                    }
                }
            }
        }

        void RemoveFile_Click(object sender, RoutedEventArgs e)
        {
            if (sender is TextBlock tb && tb.Tag is RowInfo file)
            {
                // Relies on the row and stored-entry order matching, as RefreshData builds them;
                // the removed row is not rebuilt afterwards.
                int index = ExternalFiles.IndexOf(file);
                if (index >= 0)
                {
                    ExternalFiles.Remove(file);
                    m_mainView.ConfigSettings.Plugins.Plugin.RemoveAt(index);
                    m_mainView.SaveProject(true);
                }
            }
        }
    }
}
