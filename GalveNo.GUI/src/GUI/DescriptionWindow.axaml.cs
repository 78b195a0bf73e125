/*
 * Shows description text and asks its host to close it through an event, since the control cannot
 * close itself.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;


namespace GalveNo.GUI;

public partial class DescriptionWindow : UserControl
{
    public DescriptionWindow()
    {
        InitializeComponent();
    }

    public event Action CloseRequested;

    public void ShowDescription(string description)
    {
        Description.Text = description;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        // Does nothing when no handler has subscribed.
        CloseRequested?.Invoke();
    }
}
