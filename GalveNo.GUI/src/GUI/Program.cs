using System;
using Avalonia;

namespace GalveNo.GUI
{
    /// <summary>
    /// The desktop start: App (App.Startup) opens MainWindow, which hosts MainView.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            AppBuilder.Configure<App>().UsePlatformDetect().WithInterFont().StartWithClassicDesktopLifetime(args);
        }
    }
}
