/*
 * Edits the SonarQube part of the main view's configuration through a form of text boxes, a check
 * box and a toggle switch. RefreshData copies the saved settings into the controls, any edit
 * enables Save and Cancel, Save writes the controls back into ConfigSettings.SonarQube and saves
 * the project, and Cancel reloads the controls from the saved settings. Synchronize builds a
 * config from the saved settings and passes it to the main view to fetch rules while a spinner is
 * shown. The token is stored encrypted and decrypted for display and for synchronization.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Media.Imaging;
using System;
using System.Text.Json;
using System.Net.Http;
using System.IO;
using GalveNo.API.CodeModel;
using GalveNo.API.Helpers;

namespace GalveNo.GUI;

public partial class SonarQubeSettingsForm : UserControl
{
    /// <summary>
    /// The main view owns ConfigSettings; every read and write in this form goes through it.
    /// </summary>
    private MainView m_MainView;

    /// <summary>
    /// False means the token box masks its text.
    /// </summary>
    private bool _tokenVisible = false;

    public SonarQubeSettingsForm(MainView mainView)
    {
        InitializeComponent();

        m_MainView = mainView;
        // RefreshData runs before the handlers are attached, so filling the controls at load does
        // not enable Save and Cancel.
        RefreshData();

        //Events
        ScannerPathBox.TextChanged += ScannerPathBox_TextChanged;
        ProjectPropsBox.TextChanged += ProjectPropsBox_TextChanged;
        // The args box and the toggle switch reuse other controls' handlers; every change handler
        // here does the same thing, enabling both buttons.
        ScannerArgsBox.TextChanged += ScannerPathBox_TextChanged;
        ActiveGroupToggleSwitch.IsCheckedChanged += OnlySonarCheckBox_IsCheckedChanged;
        SonarQubeServerBox.TextChanged += SonarQubeServerBox_TextChanged;
        TokenBox.TextChanged += TokenBox_TextChanged;
        OnlySonarCheckBox.IsCheckedChanged += OnlySonarCheckBox_IsCheckedChanged;
        Synchronize.Click += Synchronize_Click;
    }

    private void Synchronize_Click(object? sender, RoutedEventArgs e)
    {
        // Values come from the saved settings, not the boxes, so unsaved edits are not used for
        // synchronization until Save is clicked.
        SonarQubeConfig newData = new SonarQubeConfig();

        newData.SonarQubeServer = m_MainView.ConfigSettings.SonarQube.SonarQubeServer;
        newData.ProjectPropertiesPath = m_MainView.ConfigSettings.SonarQube.ProjectPropertiesPath;
        newData.ScannerPath = m_MainView.ConfigSettings.SonarQube.ScannerPath;
        newData.ScannerArgs = m_MainView.ConfigSettings.SonarQube.ScannerArgs;
        newData.OnlyUseSonarQubeData = m_MainView.ConfigSettings.SonarQube.OnlyUseSonarQubeData;
        newData.ActivateSonarQubeExecution = m_MainView.ConfigSettings.SonarQube.ActivateSonarQubeExecution;
        // Decrypted here because the saved Token holds the output of SecureStorage.Encrypt from
        // Save_Click.
        newData.Token = SecureStorage.Decrypt(m_MainView.ConfigSettings.SonarQube.Token);

        ShowSpinner();
        // The callback hides the spinner whatever error value it receives.
        m_MainView.AddSonarQuebeRules(newData, (error) =>
        {
            this.HideSpinner();
        });
    }

    private void TokenBox_TextChanged(object? sender, TextChangedEventArgs e)
    {
        SaveChanges.IsEnabled = true;
        CancelChanges.IsEnabled = true;
    }

    private void SonarQubeServerBox_TextChanged(object? sender, TextChangedEventArgs e)
    {
        SaveChanges.IsEnabled = true;
        CancelChanges.IsEnabled = true;
    }

    /// <summary>
    /// Invalidating and updating layout asks the spinner to draw right away, before the
    /// synchronization work starts.
    /// </summary>
    public void ShowSpinner()
    {
        SpinnerBorder.IsVisible = true;
        Spinner.IsActive = true;

        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();

        Spinner.UpdateLayout();
        SpinnerBorder.UpdateLayout();
    }
    public void HideSpinner()
    {
        Spinner.IsActive = false;
        SpinnerBorder.IsVisible = false;

        Spinner.InvalidateVisual();
        SpinnerBorder.InvalidateVisual();
    }
    private void OnlySonarCheckBox_IsCheckedChanged(object? sender, RoutedEventArgs e)
    {
        SaveChanges.IsEnabled = true;
        CancelChanges.IsEnabled = true;
    }
    private void ProjectPropsBox_TextChanged(object? sender, TextChangedEventArgs e)
    {
        SaveChanges.IsEnabled = true;
        CancelChanges.IsEnabled = true;
    }
    private void ScannerPathBox_TextChanged(object? sender, TextChangedEventArgs e)
    {
        SaveChanges.IsEnabled = true;
        CancelChanges.IsEnabled = true;
    }
    private void ToggleTokenVisibility_Click(object? sender, RoutedEventArgs e)
    {
        _tokenVisible = !_tokenVisible;
        // A '\0' password char turns masking off so the token shows as plain text; otherwise each
        // character is drawn as a dot.
        TokenBox.PasswordChar = _tokenVisible ? '\0' : '●';
    }

    private TopLevel? GetTopLevel() =>
        TopLevel.GetTopLevel(this);

    private async void BrowseScannerPath_Click(object sender, RoutedEventArgs e)
    {
        var topLevel = GetTopLevel();
        // Without a top-level window or storage provider, for example when the control is not
        // attached yet, no picker can open, so the click does nothing.
        if (topLevel?.StorageProvider == null)
            return;

        var folders = topLevel.StorageProvider;

        var result = await folders.OpenFilePickerAsync(
            new FilePickerOpenOptions
            {
                Title = "Select SonarScanner Executable",
                AllowMultiple = false,
                FileTypeFilter = new[]
                {
                        new FilePickerFileType("Executable")
                        {
                            // The "*" pattern lets any file be chosen, covering scanner launchers
                            // that have no extension.
                            Patterns = new[] { "*.exe", "*.bat", "*.cmd", "*.sh", "*" }
                        }
                }
            });

        // The result is empty when the picker is dismissed, leaving the box unchanged; setting
        // Text raises TextChanged, which enables Save and Cancel.
        if (result.Count > 0)
            ScannerPathBox.Text = result[0].Path.LocalPath;
    }

    private async void BrowseProjectProps_Click(object sender, RoutedEventArgs e)
    {
        var topLevel = GetTopLevel();
        if (topLevel?.StorageProvider == null)
            return;

        var folders = topLevel.StorageProvider;

        var result = await folders.OpenFilePickerAsync(
            new FilePickerOpenOptions
            {
                Title = "Select sonar-project.properties",
                AllowMultiple = false,
                FileTypeFilter = new[]
                {
                        new FilePickerFileType("Properties File")
                        {
                            Patterns = new[] { "*.properties" }
                        }
                }
            });

        if (result.Count > 0)
            ProjectPropsBox.Text = result[0].Path.LocalPath;
    }
    private async void Cancel_Click(object sender, RoutedEventArgs e)
    {
        // Both buttons are disabled because the controls are about to match the saved settings
        // again.
        SaveChanges.IsEnabled = false;
        CancelChanges.IsEnabled = false;
        RefreshData();
    }
    private async void Save_Click(
        object sender,
        RoutedEventArgs e)
    {
        m_MainView.ConfigSettings.SonarQube.SonarQubeServer = SonarQubeServerBox.Text!;
        m_MainView.ConfigSettings.SonarQube.ProjectPropertiesPath = ProjectPropsBox.Text!;
        m_MainView.ConfigSettings.SonarQube.ScannerPath = ScannerPathBox.Text!;
        m_MainView.ConfigSettings.SonarQube.ScannerArgs = ScannerArgsBox.Text!;
        // IsChecked is nullable; the ! assumes the check box is never in the indeterminate state.
        m_MainView.ConfigSettings.SonarQube.OnlyUseSonarQubeData = OnlySonarCheckBox.IsChecked!.Value;
        m_MainView.ConfigSettings.SonarQube.ActivateSonarQubeExecution = ActiveGroupToggleSwitch.IsChecked!.Value;
        // The token is encrypted before storing, so the settings hold only its encrypted form.
        m_MainView.ConfigSettings.SonarQube.Token = SecureStorage.Encrypt(TokenBox.Text!);

        // When OnlyUseSonarQubeData is on, every group in the settings is deactivated at save
        // time.
        if (m_MainView.ConfigSettings.SonarQube.OnlyUseSonarQubeData)
        {
            m_MainView.ConfigSettings.DeactivateAllGroups();
        }

        m_MainView.SaveProject(false);

        SaveChanges.IsEnabled = false;
        CancelChanges.IsEnabled = false;
    }

    private void RefreshData()
    {
        SonarQubeServerBox.Text = m_MainView.ConfigSettings.SonarQube.SonarQubeServer;
        ProjectPropsBox.Text = m_MainView.ConfigSettings.SonarQube.ProjectPropertiesPath;
        ScannerPathBox.Text = m_MainView.ConfigSettings.SonarQube.ScannerPath;
        ScannerArgsBox.Text = m_MainView.ConfigSettings.SonarQube.ScannerArgs;
        OnlySonarCheckBox.IsChecked = m_MainView.ConfigSettings.SonarQube.OnlyUseSonarQubeData;
        ActiveGroupToggleSwitch.IsChecked = m_MainView.ConfigSettings.SonarQube.ActivateSonarQubeExecution;
        // Decrypt reverses the Encrypt done in Save_Click so the box shows the readable token.
        TokenBox.Text = SecureStorage.Decrypt(m_MainView.ConfigSettings.SonarQube.Token);
    }
}
