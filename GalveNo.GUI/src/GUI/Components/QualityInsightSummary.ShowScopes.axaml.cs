/*
 * Routes an event from this control to the main view's ShowScopes.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace GalveNo.GUI.Components;

public partial class QualityInsightSummary : UserControl
{
    /// <summary>
    /// Both arguments are ignored, so e may be null.
    /// </summary>
    private void drv(object sender, RoutedEventArgs? e) => m_MainView.ShowScopes();
}
