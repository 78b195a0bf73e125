using Avalonia;
using Avalonia.Headless;
using GalveNo.GUI;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(XDepend.Tests.GuiHeadlessApp))]

namespace XDepend.Tests
{
    /// <summary>
    /// The GUI's App under Avalonia's headless platform, for every [AvaloniaFact] of the test
    /// assembly (one per assembly).
    /// </summary>
    public static class GuiHeadlessApp
    {
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
    }
}
