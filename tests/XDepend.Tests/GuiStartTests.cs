using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    // The headless App of the test assembly is GuiHeadlessApp.
    public class GuiStartTests
    {
        /// <summary>
        /// The main window opens on the start page; nothing is licensed (the activation
        /// refuses), so TreatLicenData leaves the start page's project actions disabled and shows the
        /// activation's message.
        /// </summary>
        [AvaloniaFact]
        public void MainWindowOpensOnTheStartPage()
        {
            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();

            var startup = Assert.IsType<Startup>(window.mainView.MainContentPanel.Child);
            Assert.False(startup.OpenProject.IsEnabled);
            Assert.True(startup.ProLicenseExpiredGrid.IsVisible);
            Assert.StartsWith("This copy is not activated", startup.ExpiredLicenseMessage.Text);
        }
    }
}
