using System.IO;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using GalveNo.API.Helpers;
using GalveNo.GUI;
using GalveNo.GUI.Settings;
using Xunit;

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
