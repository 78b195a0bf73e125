/*
 * Shows the saved queries of one kind in a tree under a localized hint, and raises QuerySelected
 * with the Query tied to a double-clicked item, or with null when the close button is clicked.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using CommandLine;
using GalveNo.API.Localization;
using GalveNo.GUI.Components;
namespace GalveNo.GUI.Settings;

public partial class SettingWindow : UserControl
{
    /// <summary>
    /// Handlers get null when the window closes without a choice, so they must check for it.
    /// </summary>
    public event Action<Query>? QuerySelected;
    public SettingWindow(ConfigSettings configSettings, QueryType kind)
    {

        // Must run first, since it creates the named controls used below.
        InitializeComponent();


        SettingsLabel.Text = Localization.Loc( "Double click on a" ) + " " + kind + " " + Localization.Loc( "to load it in Code Quest" ); 

        // handledEventsToo lets this handler still see presses that the tree items already marked
        // handled.
        SettingsTreeView.SettingTreeView.AddHandler(
            InputElement.PointerPressedEvent,
            LorvoraTreeView_PointerPressed,
            RoutingStrategies.Direct | RoutingStrategies.Bubble,
            handledEventsToo: true
        );

        SettingsTreeView.PopulateSettings(configSettings, kind);
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        QuerySelected?.Invoke(null);
    }

    private void LorvoraTreeView_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Only a second left click counts; a right-button double click is ignored.
        if (e.ClickCount is 2 && e.GetCurrentPoint(sender as Control).Properties.IsLeftButtonPressed)
        {
            Control container;
            // Climbs from the clicked element, such as text inside an item, up to its enclosing
            // TreeViewItem, ending at null if there is none.
            for (container = e.Source as Control; container != null && container is not TreeViewItem; container = container.Parent as Control) { }
            if (container is TreeViewItem item)
            {
                // Items whose Tag holds no Query raise nothing.
                if (container.Tag is Query query)
                {
                    QuerySelected?.Invoke(query);
                }
            }
        }
    }
}
