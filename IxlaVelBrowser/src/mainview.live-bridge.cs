/*
 * Exported to JavaScript: a non-empty project path string is logged, then passed to
 * MainView.LoadProjectFromPlugin.
 */
using System;
using System.Runtime.InteropServices.JavaScript;
using IxlaVelBrowser;

public partial class XDependLiveBridge
{
    [System.Runtime.InteropServices.JavaScript.JSExport]
    public static void OnProjectPathChanged(string? m)
    {
        // Null or empty input returns here, so nothing is logged or loaded.
        if (string.IsNullOrEmpty(m))
            return;

        Console.WriteLine("[C# App] Live setting update intercepted: " + m);

        IxlaVelBrowser.App.MainView.LoadProjectFromPlugin(m);
    }
}
