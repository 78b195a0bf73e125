using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using GalveNo.GUI;

namespace IxlaVelBrowser
{
    /// <summary>
    /// The browser client's application: the desktop GUI's App (its themes and resources) hosting
    /// one MainView in browser mode, which talks to the server at ServerUrl over its WebSocket.
    /// </summary>
    public class App : GalveNo.GUI.App
    {
        /// <summary>
        /// The server's WebSocket address, set by Program before the app is built.
        /// </summary>
        public static string ServerUrl { get; set; }

        /// <summary>
        /// The project the start page's "Load Project" loads; empty when the host gave none.
        /// </summary>
        public static string InitialProjectPath { get; set; } = "";

        /// <summary>
        /// The one view of the client; the page's script reaches it through XDependLiveBridge.
        /// </summary>
        public static MainView MainView { get; set; }

        public override void OnFrameworkInitializationCompleted()
        {
            MainView = new MainView(true, ServerUrl, InitialProjectPath);
            // The browser host gives a single view; a desktop host gives a window to put it in.
            if (ApplicationLifetime is ISingleViewApplicationLifetime singleView)
                singleView.MainView = MainView;
            else if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
                desktop.MainWindow = new Window { Title = "IxlaVel", Content = MainView };
        }
    }
}
