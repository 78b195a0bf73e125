using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI;

/// <summary>
/// Asks where to put a new rule file (*.cdrules), writes it empty if it does not exist yet, and
/// closes with its path; Cancel closes with null.
/// </summary>
public partial class NewRuleFileDialog : Window
{
    public NewRuleFileDialog()
    {
        InitializeComponent();
        Browse.Click += Browse_Click;
        OkButton.Click += OkButton_Click;
        CancelButton.Click += (_, _) => Close(null);
    }

    private async void Browse_Click(object? sender, RoutedEventArgs e)
    {
        var file = await StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = "New Rule File",
            DefaultExtension = "cdrules",
            FileTypeChoices = new List<FilePickerFileType> { new FilePickerFileType("XDepend Rule Files") { Patterns = new[] { "*.cdrules" } } }
        });
        if (file != null)
            FilePath.Text = file.Path.LocalPath;
    }

    private void OkButton_Click(object? sender, RoutedEventArgs e)
    {
        string path = FilePath.Text;
        if (string.IsNullOrWhiteSpace(path))
            return;
        if (!File.Exists(path))
        {
            using var stream = new StreamWriter(path);
            new XmlSerializer(typeof(Queries)).Serialize(stream, new Queries());
        }
        Close(path);
    }
}
