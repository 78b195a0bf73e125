using System.IO;
using Avalonia.Headless.XUnit;
using GalveNo.GUI.Settings;
using Xunit;

namespace XDepend.Tests
{
    public class GuiVisualTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiVisualTests(GuiSession session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Settings, Code to analyze: the project's source folder ("Directory:src", relative to the
        /// project file's folder) is listed as one row with its full path.
        /// </summary>
        [AvaloniaFact]
        public void CodeToAnalyzeListsTheSourceFolderOfTheProject()
        {
            var form = new CodeToAnalyze(m_Session.MainView);

            var row = Assert.Single(form.SelectedProjects);
            Assert.Equal(Path.Combine(m_Session.Dir, "src"), row.Name);
        }
    }
}
