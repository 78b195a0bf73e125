using Avalonia.Headless.XUnit;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    public class GuiProjectTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiProjectTests(GuiSession session)
        {
            m_Session = session;
        }

        [AvaloniaFact]
        public void OpeningTheJavaSampleFillsTheDashboard()
        {
            var mainView = m_Session.MainView;
            Assert.IsType<Dashboard>(mainView.MainContentPanel.Child);
        }
    }
}
