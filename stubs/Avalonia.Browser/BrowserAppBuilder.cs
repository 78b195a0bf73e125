// Stand-in for the AppBuilder extensions of the Avalonia.Browser package (not served, and there is
// no WebAssembly workload here): instead of mounting the app in the page's element, it runs the
// app with the classic desktop lifetime, so the App opens its view in a desktop window.
using System;
using System.Threading.Tasks;

namespace Avalonia.Browser
{
    public static class BrowserAppBuilder
    {
        /// <summary>
        /// The desktop platform (X11 here) in place of the browser's.
        /// </summary>
        public static AppBuilder UseBrowser(this AppBuilder builder) => builder.UsePlatformDetect();

        /// <summary>
        /// Runs the app until its window closes; mainDivId, the page element the browser host
        /// mounts the app in, has no counterpart on the desktop.
        /// </summary>
        public static Task StartBrowserAppAsync(this AppBuilder builder, string mainDivId)
        {
            builder.StartWithClassicDesktopLifetime(Array.Empty<string>());
            return Task.CompletedTask;
        }
    }
}
