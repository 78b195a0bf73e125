/*
 * Lets the user choose Visual Studio solution or project files and shows one checkbox per project
 * so they can pick which ones to include. Picked files are recorded, then passed to Init. For a
 * solution, Init asks the platform proxy for the solution's projects and adds a checkbox for each
 * one in its callback. Any other file gets a single checkbox. GetChosenProjects later splits the
 * checkboxes into included and excluded paths and also returns the picked files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using GalveNo.CodeModel;
using GalveNo.Helpers.Collections;

namespace GalveNo.GUI.Settings;

public partial class VSSelector : UserControl
{
	/// <summary>
	/// Every checkbox Init creates, in creation order; GetChosenProjects and SetAllCheckBoxes both
	/// read it.
	/// </summary>
	private List<CheckBox> _projectCheckBoxes = new List<CheckBox>();
	/// <summary>
	/// Files from the picker are appended here on each pick; Init's clean flag does not reset this
	/// list.
	/// </summary>
	private List<string> m_IDEFiles = new List<string>();
	private List<string> excludes;

    public VSSelector()
    {
        InitializeComponent();

        ChooseSolutionButton.Click += ChooseSolutionButton_Click;
		SelectAllButton.Click += (_, _) => SetAllCheckBoxes(true);
		UnselectAllButton.Click += (_, _) => SetAllCheckBoxes(false);
	}

	/// <summary>
	/// Each picked file is handed to Init with an empty exclude list and clean false, so its
	/// projects start checked and are appended after any existing checkboxes.
	/// </summary>
	private async void ChooseSolutionButton_Click(object? sender, RoutedEventArgs e)
	{
		var topLevel = TopLevel.GetTopLevel(this);
		var storageProvider = topLevel?.StorageProvider;
		if (storageProvider != null)
		{
			var fileTypes = new List<FilePickerFileType>
			{
				new FilePickerFileType("Solution/Project Files") { Patterns = new[] { "*.sln", "*.slnx", "*.vcxproj", "*.vcproj" } }
			};

			var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
			{
				Title = "Select Solution or Project",
				AllowMultiple = true,
				FileTypeFilter = fileTypes
			});


			if (files.Count > 0)
			{
				foreach(var file in files)
				{
					var path = file.Path.LocalPath;
					m_IDEFiles.Add(path);
					Init("", path, new List<string>());
				}
			}

		}
	}

	/// <summary>
	/// Uses each checkbox's Tag path, or an empty string if Tag is null; the caller's lists are
	/// appended to, not cleared.
	/// </summary>
	internal void GetChosenProjects(ref List<string> includes, ref List<string> excludes, ref List<string> IDEFiles)
	{
		foreach (var checkBox in _projectCheckBoxes)
		{
			if (checkBox.IsChecked ?? false) includes.Add(checkBox.Tag?.ToString() ?? "");
			else excludes.Add(checkBox.Tag?.ToString() ?? "");
		}
		foreach (var file in m_IDEFiles)
		{
			IDEFiles.Add(file);
		}
	}

	internal void Init(string defaultBrowseDir, string solutionPath, List<string> excludes, bool clean = false)
	{
		this.excludes = excludes;

		if (clean)
		{
			ProjectsPanel.Children.Clear();
			_projectCheckBoxes.Clear();
		}

		// The extension test ignores case, so "App.SLN" also takes the solution branch.
		if (!string.IsNullOrWhiteSpace(solutionPath) && (solutionPath.EndsWith(".sln", StringComparison.OrdinalIgnoreCase) || solutionPath.EndsWith(".slnx", StringComparison.OrdinalIgnoreCase)))
		{
			// Stays disabled until the callback below has added the projects.
			ChooseSolutionButton.IsEnabled = false;

			CCApplication.GetInstance().PlatformProxy.GetSolutionConfigurations(solutionPath,
				new Action<List<string>, List<string>, string>((projects, configs, activeconfig) =>
				{
					// Sorts by bare file name, ignoring case and folder, so "x/Alpha.vcxproj"
					// comes before "a/beta.vcxproj".
					projects.BugFreeSort((row1, row2) => String.Compare(Path.GetFileNameWithoutExtension(row1), Path.GetFileNameWithoutExtension(row2), true));
					foreach (var path in projects)
					{
						Debug.Assert(path != null, "path != null");
						// The exclusion key uses the bare project name, e.g. "Project:Core" for
						// "src/Core.vcxproj".
						var include = !excludes.Contains("Project:" + Path.GetFileNameWithoutExtension(path));
						var checkBox = new CheckBox
						{
							Content = path,
							IsChecked = include,
							Tag = path
						};
						_projectCheckBoxes.Add(checkBox);
						ProjectsPanel.Children.Add(checkBox);
					}
					ChooseSolutionButton.IsEnabled = true;

					if (projects.Count == 0)
						IxlaVel.Windows.MessageBox.Show(this, "VS Selector", "No valid project found", IxlaVel.Windows.MessageKind.Alert);
				})
			);
		}
		else if (!string.IsNullOrWhiteSpace(solutionPath))
		{
			// Here the key is the full path as given, not the bare name used for solution
			// projects.
			var include = !excludes.Contains("Project:" + solutionPath);
			var checkBox = new CheckBox
			{
				Content = Path.GetFileName(solutionPath),
				IsChecked = include,
				Tag = solutionPath
			};
			_projectCheckBoxes.Add(checkBox);
			ProjectsPanel.Children.Add(checkBox);
		}
	}

	private void SetAllCheckBoxes(bool isChecked)
	{
		foreach (var checkBox in _projectCheckBoxes)
			checkBox.IsChecked = isChecked;
	}
}
