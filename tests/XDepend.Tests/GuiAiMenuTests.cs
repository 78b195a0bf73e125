using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using GalveNo.API.CodeModel;
using GalveNo.API.Localization;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using NDepend.UI.Shared.CodeContextMenu;
using ProjectMaker2;
using Xunit;

namespace XDepend.Tests
{
    /// <summary>
    /// The AI pages, the toolbar's back/forward and language menu, and the compilation options
    /// dialog on the GUI with the Java sample loaded.
    /// </summary>
    public class GuiAiMenuTests : IClassFixture<GuiSession>
    {
        readonly GuiSession m_Session;

        public GuiAiMenuTests(GuiSession session)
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

        static void Click(Control control) =>
            control.RaiseEvent(new RoutedEventArgs(control is MenuItem ? MenuItem.ClickEvent : Button.ClickEvent));

        /// <summary>
        /// The context menu of a method: Prompt Builder ▸ Refactor opens the AI prompt builder with
        /// the provider's prompt for that method.
        /// </summary>
        [AvaloniaFact]
        public void ContextMenuRefactorOpensThePromptBuilderOnTheMethod()
        {
            MainView view = m_Session.MainView;
            NodeBaseProxy area = null;
            CCApplication.GetInstance().PlatformProxy.GetCodeElementId("Code:M:sample.shapes.Circle.area()", node => area = node);

            GlobalMenus.ShowFor(view, area);
            Dispatcher.UIThread.RunJobs();
            var refactor = view.ContextMenu.Items.OfType<MenuItem>().SelectMany(m => m.Items.OfType<MenuItem>()).First(m => Equals(m.Tag, MenuAction.Refactor));
            ((MenuItem)refactor.Parent).IsSubMenuOpen = true; // the click reaches the menu's handler through the open submenu
            Dispatcher.UIThread.RunJobs();
            Click(refactor);

            GuiSession.WaitUntil(() => (view.MainContentPanel.Child as PromptAssistantPage)?.PromptTextBlock.Text.Contains("Refactor the Method:** area()") == true);
        }

        /// <summary>
        /// Opening a method's issue by its id (the issue's context menu) builds the Resolve Issue
        /// prompt naming the issue's rule (the sample's rule finds types only, so the issue is
        /// built here).
        /// </summary>
        [AvaloniaFact]
        public void IssuePromptByIdNamesTheIssuesRule()
        {
            MainView view = m_Session.MainView;
            var provider = NDepend.Data.Providers.XDataProvider.GetInstance();
            var area = provider.CodeBase.Application.Methods.First(m => m.FullName == "sample.shapes.Circle.area()");
            var issue = new NDepend.Core.IssuesImpl.CodeIssue(new NDepend.Core.IssuesImpl.Rule("Area rule", null, null, false), area, default, default, NDepend.TechnicalDebt.Severity.High, null, null);

            view.ShowIssuePrompt(provider.GetNodeBaseProxyFromIssue(issue).Id);

            GuiSession.WaitUntil(() => (view.MainContentPanel.Child as PromptAssistantPage)?.PromptTextBlock.Text?.Contains("Resolve the issue :") == true);
            Assert.Contains("Resolve the issue :Area rule in line", ((PromptAssistantPage)view.MainContentPanel.Child).PromptTextBlock.Text);
        }

        /// <summary>The AI companion menu opens the chat page; a chat added there answers the matrix, without the AI service, with a link to the dependency matrix.</summary>
        [AvaloniaFact]
        public void AICompanionOpensWithAChatTab()
        {
            MainView view = m_Session.MainView;
            view.ShowAICompanion();

            GuiSession.WaitUntil(() => view.MainContentPanel.Child is AIControl);
            var ai = (AIControl)view.MainContentPanel.Child;
            var tabs = ai.FindControl<TabControl>("MyTabControl");
            Click((Button)((TabItem)tabs.Items[tabs.ItemCount - 2]).Header); // "+"
            Click(m_Session.Window.OwnedWindows.Single().GetVisualDescendants().OfType<Button>().First()); // OK
            GuiSession.WaitUntil(() => tabs.SelectedItem is TabItem { Tag: BrinoVel.Model.BrinoVelChat });
            var chat = (BrinoVel.Model.BrinoVelChat)((TabItem)tabs.SelectedItem).Tag;
            var box = ai.FindControl<TextBox>("QuestionBox");
            box.Text = "matrix";
            box.RaiseEvent(new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, Key = Key.Enter });
            GuiSession.WaitUntil(() => chat.Messages.Count == 2);
            Assert.Equal(BrinoVel.Model.Responses.PanelKind.DependencyMatrix, ((NDepend.UI.Panels.BrinoVel.Model.Tokens.Links.GoToPanelLink)chat.Messages[1].Response.Links.Values.Single()).Kind);
        }

        /// <summary>The Fix Plan item shows the quality insights of the analysed project.</summary>
        [AvaloniaFact]
        public void FixPlanShowsTheProjectsInsights()
        {
            MainView view = m_Session.MainView;
            LeftClick(view.LorvoraTreeView.Items.OfType<TreeViewItem>().ElementAt(3));

            var page = Assert.IsType<QualityInsightSummary>(view.MainContentPanel.Child);
            Assert.Contains(page.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "JavaSample");
        }

        /// <summary>The toolbar's back and forward buttons walk the pages opened.</summary>
        [AvaloniaFact]
        public void BackAndForwardWalkThePagesOpened()
        {
            MainView view = m_Session.MainView;
            view.ShowAICompanion();
            Dispatcher.UIThread.RunJobs();
            LeftClick(view.LorvoraTreeView.Items.OfType<TreeViewItem>().ElementAt(3));

            Click(view.LorvoraStatusBar.BackButton);
            Assert.IsType<AIControl>(view.MainContentPanel.Child);
            Click(view.LorvoraStatusBar.NextButton);
            Assert.IsType<QualityInsightSummary>(view.MainContentPanel.Child);
        }

        /// <summary>Choosing DE in the toolbar's language menu switches the language and reloads the project.</summary>
        [AvaloniaFact]
        public void LanguageMenuSwitchesTheLanguageAndReloadsTheProject()
        {
            MainView view = m_Session.MainView;
            var menu = (MenuFlyout)view.LorvoraStatusBar.LanguageText.FindAncestorOfType<Button>().Flyout;

            Click(menu.Items.OfType<MenuItem>().First(m => (string)m.Header == "DE"));
            Assert.Equal("de", LocalizationService.CurrentLanguage);
            Assert.Equal("DE", view.LorvoraStatusBar.LanguageText.Text);
            Assert.False(view.IsProjectLoaded);
            GuiSession.WaitUntil(() => view.IsProjectLoaded);
            Click(menu.Items.OfType<MenuItem>().First(m => (string)m.Header == "EN"));
            GuiSession.WaitUntil(() => view.IsProjectLoaded);
        }

        /// <summary>OK writes the edited compilation options back into the project node's info.</summary>
        [AvaloniaFact]
        public async System.Threading.Tasks.Task CompilationOptionsOkWritesTheEditedOptions()
        {
            var info = new NodeProjectInfo { Output = "out", IncludePaths = "inc", Libs = "m" };
            var dialog = new CompilationOptions(info);
            Assert.Equal("inc", dialog.IncludeBox.Text);
            var closed = dialog.ShowDialog<bool>(m_Session.Window);

            dialog.IncludeBox.Text = "inc;src";
            Click(dialog.OkButton);

            Assert.True(await closed);
            Assert.Equal(("inc;src", "m"), (info.IncludePaths, info.Libs));
        }
    }
}
