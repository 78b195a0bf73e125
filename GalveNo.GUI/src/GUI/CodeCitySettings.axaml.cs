/*
 * Mirrors the city settings held in the main view's configuration into text boxes and writes them
 * back. The constructor fills the boxes from CityData, and any later text change enables the Save
 * and Cancel buttons. Save parses each box into that same CityData object and asks the main view
 * to save the project. Cancel refills the boxes from the stored values. A flag stops the boxes
 * being filled in code from counting as a user edit.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.API.Treemap;

namespace GalveNo.GUI;

public partial class CodeCitySettings : UserControl
{
    private MainView _mainView;
    /// <summary>
    /// False while the boxes are filled in code, so the TextChanged events those assignments raise
    /// are ignored.
    /// </summary>
    private bool _isInitialized = false;

    public CodeCitySettings(MainView mainView)
    {
        // Must run before LoadSettings, which writes into the boxes this call creates.
        InitializeComponent();
        _mainView = mainView;
        LoadSettings(mainView.ConfigSettings.CityData);
        _isInitialized = true;
    }

    private void LoadSettings(CityData cityData)
    {
        // Cleared first because each Text assignment below can raise TextChanged, which would
        // otherwise enable the buttons.
        _isInitialized = false;

        // Global
        MaxNodesBox.Text = cityData.MaxNodes.ToString();
        TopIssuesBox.Text = cityData.TopIssuesThreshold.ToString();
        HotIssuesBox.Text = cityData.HotIssuesThreshold.ToString();
        MediumIssuesBox.Text = cityData.MediumIssuesThreshold.ToString();

        // Method Fire
        MethodFireCCBox.Text = cityData.MethodFireCCLimit.ToString();
        MethodFireLocBox.Text = cityData.MethodFireLocLimit.ToString();
        MethodFireIssuesBox.Text = cityData.MethodFireIssuesLimit.ToString();

        // Type Fire
        TypeFireLocBox.Text = cityData.TypeFireLocLimit.ToString();
        TypeFireIssuesBox.Text = cityData.TypeFireIssuesLimit.ToString();

        // Metric Limits
        MethodLocBox.Text = cityData.MethodLocLimit.ToString();
        MethodCouplingBox.Text = cityData.MethodCouplingLimit.ToString();
        MethodPopBox.Text = cityData.MethodPopularityLimit.ToString();

        ClassLocBox.Text = cityData.ClassLocLimit.ToString();
        ClassCouplingBox.Text = cityData.ClassCouplingLimit.ToString();
        ClassPopBox.Text = cityData.ClassPopularityLimit.ToString();

        _isInitialized = true;
        // The boxes now match the stored values, so there is nothing to save or cancel.
        SetActionButtonsEnabled(false);
    }

    private void Save_Click(object? sender, RoutedEventArgs e)
    {
        var data = _mainView.ConfigSettings.CityData;

        data.MaxNodes = GetInt(MaxNodesBox);
        data.TopIssuesThreshold = GetInt(TopIssuesBox);
        data.HotIssuesThreshold = GetInt(HotIssuesBox);
        data.MediumIssuesThreshold = GetInt(MediumIssuesBox);

        data.MethodFireCCLimit = GetInt(MethodFireCCBox);
        data.MethodFireLocLimit = GetInt(MethodFireLocBox);
        data.MethodFireIssuesLimit = GetInt(MethodFireIssuesBox);

        data.TypeFireLocLimit = GetInt(TypeFireLocBox);
        data.TypeFireIssuesLimit = GetInt(TypeFireIssuesBox);

        data.MethodLocLimit = GetInt(MethodLocBox);
        data.MethodCouplingLimit = GetInt(MethodCouplingBox);
        data.MethodPopularityLimit = GetInt(MethodPopBox);

        data.ClassLocLimit = GetInt(ClassLocBox);
        data.ClassCouplingLimit = GetInt(ClassCouplingBox);
        data.ClassPopularityLimit = GetInt(ClassPopBox);

        // The edited values live in the shared CityData object, so saving the project stores them.
        _mainView.SaveProject(false);
        SetActionButtonsEnabled(false);
    }

    private int GetInt(TextBox box)
    {
        // Empty, non-numeric or out-of-range text becomes 0 with no error shown. For example, "12"
        // gives 12, but "abc" or "" gives 0.
        return int.TryParse(box.Text, out int val) ? val : 0;
    }

    private void Cancel_Click(object? sender, RoutedEventArgs e)
    {
        LoadSettings(_mainView.ConfigSettings.CityData);
        SetActionButtonsEnabled(false);
    }

    private void OnSettingChanged(object? sender, TextChangedEventArgs e)
    {
        // Skips changes made by LoadSettings.
        if (!_isInitialized) return;
        SetActionButtonsEnabled(true);
    }

    private void SetActionButtonsEnabled(bool enabled)
    {
        if (SaveChanges != null) SaveChanges.IsEnabled = enabled;
        if (CancelChanges != null) CancelChanges.IsEnabled = enabled;
    }
}
