/*
 * Lists the platform's project analyses in a data grid and, when a row is double-tapped, asks the
 * parent view to load that analysis. The constructor binds the grid to Items before calling Init,
 * which refills Items through a platform-proxy callback.
 */
using System;
using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI.Components;

using GalveNo.CodeModel;
public partial class AnalysisResults : UserControl
{
    private MainView m_ParentWindow;
    public ObservableCollection<CCAnalysis> Items;
    public AnalysisResults(MainView parentWindow)
    {
        InitializeComponent();
        DataContext = this;
        m_ParentWindow = parentWindow;
        Items = new ObservableCollection<CCAnalysis>();
        (AnalysisList as DataGrid).ItemsSource = Items;
        AnalysisList.DoubleTapped += AnalysisList_DoubleTapped;
        Init();
    }

    private void AnalysisList_DoubleTapped(object? sender, TappedEventArgs e)
    {
        var dataGrid = sender as DataGrid;
        var point = e.GetPosition(dataGrid);
        var cell = dataGrid?.InputHitTest(point) as Control;
        // The hit test returns the innermost control under the pointer, so climb the visual tree
        // until an element of exactly type DataGridRow is found; a tap outside any row finds none
        // and does nothing.
        while (cell != null && cell.GetType() != typeof(DataGridRow))
            cell = cell.GetVisualParent() as Control;
        var dataGridCell = cell as DataGridRow;
        if (dataGridCell != null)
        {
            var cci = dataGridCell.DataContext as CCAnalysis;
            m_ParentWindow.LoadSpecificAnalysis(cci);
        }
    }

    public void Init()
    {
        // Clearing first lets Init be called again to reload without duplicating rows.
        Items.Clear();
        CCApplication.GetInstance().PlatformProxy.GetAllProjectAnalysis(delegate(System.Collections.Generic.List<CCAnalysis> allAnalysis)
        {
            foreach (var analysis in allAnalysis)
                Items.Add(analysis);
        });
    }
}

public class InverseBoolConverter : IValueConverter
{
    public static readonly InverseBoolConverter Instance = new();
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        => value is bool b ? !b : value;
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        => value is bool b ? !b : value;
}
