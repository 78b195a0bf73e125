/*
 * Switches the main content panel to a requested view, refusing graph views under a build-machine
 * license, letting a data form being left check its data is saved, and keeping the back and
 * forward history in step with the status bar title and tree selection.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using IxlaVel.Windows;
using Avalonia.Input.Platform;
using LiveChartsCore.Kernel;
using static System.Formats.Asn1.AsnWriter;
using static Avalonia.Threading.Dispatcher;
using System.Runtime;

using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using CommandLine;
using IxlaVel.Windows;
using Newtonsoft.Json;
using GalveNo.API.Localization;
using GalveNo.API.Licensing;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI;

public partial class MainView : UserControl, ITranslate
{

    private async Task NavigateTo(UserControl userControl, bool save)
    {
        // Only build-machine licenses restrict views; null license data skips the check.
        if (LicenseData != null && LicenseData.LicenseKind== LicenseKind.BuildMachine)
        {
            if (
                (userControl is Components.CallGraph) ||
                (userControl is DSMControl) ||
                (userControl is TreemapControl)
                )
            {
                await MessageBox.Show(this, "Licensing", Localization.Loc("Graphs are not available in the Build Machine License"), MessageKind.Alert);                
                return;
            }
        }

        MainContentPanel.Focus();

        if (m_currentChild == null)
        {
            m_currentChild = userControl;
        }
        else
        {
            // An IXDependForm being left checks its data is saved only when save is true, and
            // navigation waits for that check to finish.
            if (m_currentChild is IXDependForm && save)
                await ((IXDependForm)m_currentChild).CheckDataSaved();
        }
        
        _backStack.Push(m_currentChild);



        MainContentPanel.Child = userControl;
        LorvoraStatusBar.SetTitle(GetComponentTitle(userControl));
                 
        // A new navigation starts a fresh branch of history, so forward entries are dropped.
        _forwardStack.Clear();
        m_currentChild = userControl;
        SelectTreeViewItem(userControl);
    }


}
