using System.IO;
using Avalonia.Controls.Documents;
using Avalonia.Threading;
using GalveNo.GUI.Components;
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

        /// <summary>
        /// Dashboard, with no baseline to compare with: each complexity value is shown once, with
        /// no delta after it (the other Code metrics likewise).
        /// </summary>
        [AvaloniaFact]
        public void DashboardShowsComplexityOnceWithoutBaseline()
        {
            m_Session.MainView.ShowDashboard();
            Dispatcher.UIThread.RunJobs();
            var dashboard = Assert.IsType<Dashboard>(m_Session.MainView.MainContentPanel.Child);

            Assert.All(dashboard.AverageComplexity.Inlines, inline => Assert.IsType<Run>(inline));
        }
    }
}
