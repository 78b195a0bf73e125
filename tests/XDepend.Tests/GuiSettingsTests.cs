using System.Collections.Generic;
using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.Helpers;
using GalveNo.GUI;
using GalveNo.GUI.Settings;
using Xunit;
using static XDepend.Tests.GuiMatrixCityTests;

namespace XDepend.Tests
{
    /// <summary>
    /// The settings pages of the navigation tree open on a project, and what a form saves goes
    /// into the project file.
    /// </summary>
    public class GuiSettingsTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiSettingsTests(GuiSession session)
        {
            m_Session = session;
        }

        static void LeftClick(TreeViewItem item)
        {
            var pointer = new Pointer(Pointer.GetNextFreeId(), PointerType.Mouse, true);
            var properties = new PointerPointProperties(RawInputModifiers.LeftMouseButton, PointerUpdateKind.LeftButtonPressed);
            item.RaiseEvent(new PointerPressedEventArgs(item, pointer, item, default, 0, properties, KeyModifiers.None));
            Dispatcher.UIThread.RunJobs();
        }

        [AvaloniaFact]
        public void EachSettingsPageOpensAndGeneralSettingsSaveTheProjectName()
        {
            MainView view = m_Session.MainView;
            string file = m_Session.ProjectFile;

            var settingsItem = view.LorvoraTreeView.Items.OfType<TreeViewItem>().Last();
            foreach (TreeViewItem item in settingsItem.Items.OfType<TreeViewItem>())
            {
                view.MainContentPanel.Child = null;
                LeftClick(item);
                Assert.NotNull(view.MainContentPanel.Child);
            }

            LeftClick(settingsItem.Items.OfType<TreeViewItem>().ElementAt(1));
            var general = Assert.IsType<GeneralSettings>(view.MainContentPanel.Child);
            general.ProjectName.Text = "Renamed";
            general.CodeQueryTimeout.Text = "7";
            Dispatcher.UIThread.RunJobs();
            general.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            Assert.Equal("Renamed", SettingsManager.Load(file).AppName);
            Assert.Contains("CodeQueryTimeout=\"7\"", File.ReadAllText(file));
            general.ProjectName.Text = "JavaSample";
            general.CodeQueryTimeout.Text = "30";
            general.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>Answers the naming or confirmation box over the window (OK).</summary>
        static void Answer(Window window, string name = "")
        {
            Dispatcher.UIThread.RunJobs();
            var box = window.GetVisualDescendants().OfType<IxlaVel.Windows.MessageBox>().Last();
            box.FindControl<TextBox>("TxtName").Text = name;
            var ok = box.GetVisualDescendants().OfType<Button>().First(b => b.Command != null);
            ok.Command.Execute(ok.CommandParameter);
            Drawn(window);
        }

        static void Remove(RulesForm form, TreeViewItem item, Button remove)
        {
            form.RulesTreeView.SettingTreeView.SelectedItem = item;
            Click(remove);
            Answer((Window)TopLevel.GetTopLevel(form));
        }

        /// <summary>
        /// Settings ▸ Rules: a removed rule's name takes a new rule; a top-level group added there
        /// and a group the SonarQube import adds are removed; in a rule file, a rule at its top level
        /// is removed from the tree and the file.
        /// </summary>
        [AvaloniaFact]
        public void TheRulesTreeRemovesWhatWasAddedAndFreesTheNames()
        {
            MainView view = m_Session.MainView;
            var window = m_Session.Window;
            view.ShowRulesConfig();
            Drawn(window);
            var form = Assert.IsType<RulesForm>(view.MainContentPanel.Child);
            var tree = form.RulesTreeView;
            Remove(form, tree.GetQueryTreeViewItem(view.ConfigSettings.GetQueryByName("Types with fields")), form.RemoveButton);
            var design = view.ConfigSettings.GetGroupByName("Design");
            tree.AddNewRule(design);
            Answer(window, "Types with fields");
            Assert.Contains(design.Queries, q => q.Name == "Types with fields");

            tree.AddNewGroup(null);
            Answer(window, "Mine");
            // What the SonarQube import does with the group it fetched.
            var sonar = view.ConfigSettings.AddNewGroup("SonarQube");
            sonar.Groups = new List<QueryGroup>();
            view.ConfigSettings.Queries.Groups.Add(sonar);
            form.AddNewGroup(null, sonar);
            foreach (var group in new[] { tree.GetGroupByName("Mine"), sonar })
            {
                Remove(form, tree.GetGroupTreeViewItem(group), form.RemoveGroupButton);
                Assert.DoesNotContain(group, view.ConfigSettings.Queries.Groups);
                Assert.DoesNotContain(tree.GetGroupTreeViewItem(group), tree.rootItem.Items);
            }

            var path = Path.Combine(m_Session.Dir, "rules.xml");
            File.WriteAllText(path, "<Queries><Query Active=\"True\"><![CDATA[// <Name>Top rule</Name>\nwarnif count > 0 from t in Types select t]]></Query></Queries>");
            var fileForm = new RulesForm(view, new RuleFile { Path = path });
            _ = view.SetChildContent(fileForm);
            Drawn(window);
            var rule = fileForm.RulesTreeView.rootItem.Items.OfType<TreeViewItem>().Single();
            Remove(fileForm, rule, fileForm.RemoveButton);
            Assert.Empty(fileForm.RulesTreeView.rootItem.Items);
            Assert.DoesNotContain("Top rule", File.ReadAllText(path));
        }

        [AvaloniaFact]
        public void SonarQubeTokenIsStoredEncryptedAndReadsBack()
        {
            MainView view = m_Session.MainView;
            string file = m_Session.ProjectFile;
            var form = new SonarQubeSettingsForm(view);
            form.TokenBox.Text = "squ_secret_token";
            form.SaveChanges.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            Assert.DoesNotContain("squ_secret_token", File.ReadAllText(file));
            Assert.Equal("squ_secret_token", SecureStorage.Decrypt(SettingsManager.Load(file).SonarQube.Token));
        }
    }
}
