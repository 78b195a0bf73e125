/*
 * A user control for choosing a baseline: a project, then either one of that project's analyses or
 * a result file picked from disk. Init picks the platform proxy for the language and fills the
 * project list from the proxy's recent projects. Changing the selected project refills the
 * analysis list through FillAnalyses. The two choose buttons open file pickers whose extension
 * depends on the language that Init stored. Callers read the choice through GetSelectedAnalysis,
 * so Init must run first, because the list fills and the pickers use the fields it sets.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Platform.Storage;
using IxlaVel.Windows;
using System;
using System.IO;
using System.Linq;
using GalveNo.API.Analysis;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI;

public partial class BaselineComponent : UserControl
{
    /// <summary>
    /// Backs RadioGroupName so it can be set or bound from XAML.
    /// </summary>
    public static readonly StyledProperty<string> RadioGroupNameProperty =
        AvaloniaProperty.Register<BaselineComponent, string>(nameof(RadioGroupName));

    public string RadioGroupName
    {
        get => GetValue(RadioGroupNameProperty);
        set => SetValue(RadioGroupNameProperty, value);
    }

    /// <summary>
    /// Set by Init and used by FillAnalyses to query recent projects and their analyses.
    /// </summary>
    private GalveNo.API.IPlatformProxy platformProxy;
    private GalveNo.API.Analysis.Programminglanguage m_programmingLanguage;

    public BaselineComponent()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The C++ proxy is assigned before the Java check, so when the Java proxy is missing the alert
    /// is shown and the method returns with that proxy still set and no projects loaded.
    /// </summary>
    public async void Init(GalveNo.API.Analysis.Programminglanguage programminglanguage)
    {
            m_programmingLanguage = programminglanguage;

        platformProxy = GalveNo.CodeModel.CCApplication.GetInstance().CppPlatformProxy;
        if (programminglanguage == GalveNo.API.Analysis.Programminglanguage.Java)
        {
            if (GalveNo.CodeModel.CCApplication.GetInstance().JavaPlatformProxy != null)
                platformProxy = GalveNo.CodeModel.CCApplication.GetInstance().JavaPlatformProxy;
            else
            {
                await IxlaVel.Windows.MessageBox.Show(this, "Java Analysis", "JavaParserNotAvailable", IxlaVel.Windows.MessageKind.Alert);
                return;
            }
        }

        // fill particular projects
        ParticularProject.Items.Clear();
        // The proxy hands the projects to this callback, which adds one item per project, keeps
        // the first one selected and loads analyses only for that first project.
        platformProxy.GetMostRecentProjects(false, projects =>
        {
            // False until the first project has been handled, so FillAnalyses runs once per fill
            // and not once per project.
            bool first = false;
            foreach (var proj in projects)
            {
                var item = new ComboBoxItem { Content = proj.Name, Tag = proj.FilePath };
                ParticularProject.Items.Add(item);
                ParticularProject.SelectedIndex = 0;
                if (!first)
                {
                    FillAnalyses(proj.FilePath);
                    first = true;
                }
            }

            // Attached only after filling, so setting SelectedIndex during the loop does not
            // trigger extra FillAnalyses calls.
            ParticularProject.SelectionChanged += ParticularProject_SelectionChanged;
        });
    }

    private void ParticularProject_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // fill particular analysis
        var item = ParticularProject.SelectedItem as ComboBoxItem;
        if (item != null)
        {
            var path = item.Tag as string;
            if (path != null)
                FillAnalyses(path);
        }
    }

    /// <summary>
    /// Result files come from a local picker, so browser mode only shows a notice.
    /// </summary>
    private async void ChooseResult_Click(object sender, RoutedEventArgs e)
    {
        if (GalveNo.CodeModel.CCApplication.IsBrowser)
        {
            await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", IxlaVel.Windows.MessageKind.Info);
            return;
        }

        var topLevel = TopLevel.GetTopLevel(this);
        if (topLevel == null) return;

        // For example, Java narrows the picker to *.jdar; every other language uses *.cdar.
        string ext = "*.cdar";
        if (m_programmingLanguage == GalveNo.API.Analysis.Programminglanguage.Java)
        {
            ext = "*.jdar";
        }

        // Show file picker
        var files = await topLevel.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = "Select a result file",
            AllowMultiple = false,
            FileTypeFilter = new[]
            {
                new FilePickerFileType("IxlaVel Projects")
                {
                    Patterns = new[] {ext}
                }
            }
        });

        // A cancelled picker returns no files, and ResultPath keeps its previous text.
        if (files.Count > 0)
        {
            string selectedPath = files[0].Path.LocalPath;
            ResultPath.Text = selectedPath;
        }
    }

    private async void ChooseProject_Click(object sender, RoutedEventArgs e)
    {
        if (GalveNo.CodeModel.CCApplication.IsBrowser)
        {
            await IxlaVel.Windows.MessageBox.Show(this, "Info", "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", IxlaVel.Windows.MessageKind.Info);
            return;
        }

        var topLevel = TopLevel.GetTopLevel(this);
        if (topLevel == null) return;

        string ext = "*.cdproj";
        if (m_programmingLanguage == GalveNo.API.Analysis.Programminglanguage.Java)
        {
            ext = "*.jdproj";
        }
        // Show file picker
        var files = await topLevel.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
        {
            Title = "Select a project file",
            AllowMultiple = false,
            FileTypeFilter = new[]
            {
                new FilePickerFileType("IxlaVel Projects")
                {
                    Patterns = new[] {ext}
                }
            }
        });

        if (files.Count > 0)
        {
            string selectedPath = files[0].Path.LocalPath;
            // Items are matched by the full path in Tag, so picking a project that is already
            // listed selects it instead of adding a duplicate.
            ComboBoxItem existingItem = ParticularProject.Items.OfType<ComboBoxItem>().FirstOrDefault(item => item.Tag as string == selectedPath);
            if (existingItem != null)
            {
                ParticularProject.SelectedItem = existingItem;
            }
            else
            {
                // Add new project
                var newItem = new ComboBoxItem
                {
                    Content = Path.GetFileName(selectedPath),
                    Tag = selectedPath
                };
                ParticularProject.Items.Add(newItem);
                ParticularProject.SelectedItem = newItem;
            }   
        }
    }

    /// <summary>
    /// Sets project to the selected item's path, or null when nothing is selected. Sets analysis to
    /// the chosen analysis path when SpecificAnalysis is checked, or to the ResultPath text when
    /// SpecificResult is checked. In every other case, including SpecificAnalysis with no analysis
    /// selected, analysis is left as "".
    /// </summary>
    public void GetSelectedAnalysis(ref string project, ref string analysis)
    {
        project = (ParticularProject.SelectedItem as ComboBoxItem)?.Tag as string;
        analysis = "";
        if (SpecificAnalysis.IsChecked.Value)
        {
            if (ParticularAnalysis.SelectedItem == null) return;
            analysis = (ParticularAnalysis.SelectedItem as ComboBoxItem).Tag as string;
        }
        else if (SpecificResult.IsChecked.Value)
            analysis = this.ResultPath.Text;
    }

    private void FillAnalyses(string path)
    {
        this.ParticularAnalysis.Items.Clear();
        // The callback receives every analysis path plus the most recent one. Only file names are
        // compared, so if two paths share the recent file name, the later one in the list ends up
        // selected.
        platformProxy.GetAllAnalysis(path, (allanalysis, recentanalysis) =>
        {
            string last = Path.GetFileName(recentanalysis);
            foreach (string res in allanalysis)
            {
                string name = Path.GetFileName(res);
                var item = new ComboBoxItem { Content = name, Tag = res };
                ParticularAnalysis.Items.Add(item);
                if (name == last)
                    ParticularAnalysis.SelectedItem = item;
            }
        });
    }
}
