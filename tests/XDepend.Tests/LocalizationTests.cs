using System.Linq;
using System.Text.RegularExpressions;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Xunit;

namespace XDepend.Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// The keys that are names get their English text from the embedded table when the main
        /// window translates its menu and the start page its columns; the other keys are their text.
        /// </summary>
        [AvaloniaFact]
        public void TheMenuAndTheStartPageShowTheTextsOfTheirKeys()
        {
            var window = new MainWindow();
            window.Show();
            Dispatcher.UIThread.RunJobs();

            Assert.Equal("Project", window.ProjectMenuLabel.Text);
            var startup = Assert.IsType<Startup>(window.mainView.MainContentPanel.Child);
            Assert.Equal("Recent Projects", startup.RecentProjectsHeader.Text);
            Assert.Equal("Issues", startup.RecentProjectsList.Columns[1].Header);
        }

        /// <summary>The new project and source folder windows and the cohesion page show texts, not their keys; the rules group page's and the AI prompt page's keys have texts.</summary>
        [AvaloniaFact]
        public void TheWindowsAndPagesShowNoKeys()
        {
            var newProject = new NewProjectWindow(new MainWindow());
            Assert.Equal("New Project", newProject.Title);
            foreach (Control page in new Control[] { newProject, new SourceFolderSelector(), new CohesionControl() })
                Assert.DoesNotContain(page.GetLogicalDescendants().OfType<TextBlock>(), t => t.Text != null && !t.Text.Contains(' ') && Regex.IsMatch(t.Text, "[a-z][A-Z]"));
            Assert.DoesNotContain(new[] { "Loc_CustomRulesFeature", "Loc_CustomRulesDescription", "Loc_CustomRulesPurpose", "Loc_EnsureQuality", "Loc_DetectBugs", "Loc_EnforceArchitecture",
                "Loc_MonitorComplexity", "Loc_ImproveMaintainability", "Loc_AddRule", "Loc_AddRulesGroup", "ChooseMethod" }, k => (string)new GalveNo.GUI.Helpers.LocExtension(k).ProvideValue(null!) == k);
        }
    }
}
