/*
 * Shows code nodes in a data grid with metrics hidden, refilled through UpdateGrid, and asks its
 * owner to close it by raising CloseRequested from the close button.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using GalveNo.API.CodeModel;
using GalveNo.GUI.Components;

namespace GalveNo.GUI;

public partial class GridWindow : UserControl
{
    private readonly MainView m_MainWindow;
    /// <summary>
    /// The control never closes itself; subscribers do the closing, and with none attached a click
    /// does nothing.
    /// </summary>
    public event System.Action? CloseRequested;
    public GridWindow(MainView mainWindow)
    {
        InitializeComponent();
        m_MainWindow = mainWindow;
        dataGrid.HideMetrics();
    }
    
    public void UpdateGrid(IEnumerable<NodeBaseProxy> codeElements)
    {
        dataGrid.UpdateTreeDataGridFromNodes(codeElements, "");
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e)
    {
        CloseRequested?.Invoke();
    }

    public async void FillWithParametrizedQuery(string query, string param)
    {
        
    }
}
