using Avalonia;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using GalveNo.GUI;

[assembly: AvaloniaTestApplication(typeof(XDepend.Tests.GuiTestApp))]

namespace XDepend.Tests
{
    /// <summary>
    /// The GUI's App under Avalonia's headless platform, for every [AvaloniaFact] of the test
    /// assembly (one per assembly).
    /// </summary>
    public static class GuiTestApp
    {
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
