using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using GalveNo.GUI.Components;
using GalveNo.GUI.Settings;
using Xunit;

namespace XDepend.Tests
{
    // The Coding Skills page's MISRA rules and the start page's recent projects, on the Java sample (GuiSession).
    public class GuiSkillsTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiSkillsTests(GuiSession session)
        {
            m_Session = session;
        }

        void Press(Control control)
        {
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
            var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
            control.RaiseEvent(new PointerPressedEventArgs(control, pointer, m_Session.Window, default, 0, properties, KeyModifiers.None));
            Dispatcher.UIThread.RunJobs();
        }

        /// <summary>
        /// "Add the MISRA rules" then "Load the project again": the safety section counts the
        /// MISRA groups' issues (the sample's two fields set only by constructors), and a click on
        /// a group lists its rules.
        /// </summary>
        [AvaloniaFact]
        public void AddingTheMisraRulesFillsTheSafetySection()
        {
            var mainView = m_Session.MainView;
            mainView.ShowSafetyCodingSkills();
            Dispatcher.UIThread.RunJobs();
            var skills = Assert.IsType<CodingSkills>(mainView.MainContentPanel.Child);
            Press(skills.AddMisraLink);
            Press(skills.LoadAfterAddingMisra);
            GuiSession.WaitUntil(() => mainView.IsProjectLoaded && mainView.IsAllQueriesComputed);

            mainView.ShowSafetyCodingSkills();
            Dispatcher.UIThread.RunJobs();
            skills = Assert.IsType<CodingSkills>(mainView.MainContentPanel.Child);
            Assert.False(skills.AddMisraLink.IsVisible);
            var basics = skills.GetLogicalDescendants().OfType<StackPanel>().Single(p => p.Tag as string == "YellowGroup_Basic concepts");
            var text = basics.GetLogicalChildren().OfType<TextBlock>().Single();
            Assert.Equal("2 Basic concepts", text.Text);

            Press(text);
            var rules = Assert.IsType<QueriesResult>(mainView.MainContentPanel.Child);
            Assert.Contains(rules.QueriesSummary.QueriesTreeView.GetLogicalDescendants().OfType<TreeViewItem>(), i => (i.Tag as Query)?.NbOccurences == 2);
        }

        /// <summary>Once the sample was opened, the start page lists it among the recent projects.</summary>
        [AvaloniaFact]
        public void TheStartPageListsTheOpenedProject()
        {
            var mainView = m_Session.MainView;
            Press(mainView.LorvoraTreeView.Items.OfType<TreeViewItem>().First());
            var startup = Assert.IsType<Startup>(mainView.MainContentPanel.Child);

            var sample = Assert.Single(startup._recentProjects, p => p.FilePath == m_Session.ProjectFile);
            Assert.Equal(("JavaSample", 4), (sample.Name, sample.Issues));
        }
    }
}
