/*
 * Hosts a tab strip of AI chat tabs above a question box, with the data supplied through the
 * platform proxy. InitChats loads the chat list once and opens one tab per chat. A chat with no
 * messages opens on a StartPage, and any other chat opens in an AIDrawingPanel2 that loads its
 * history. Every tab change goes through _tabs and RefreshTabs, which keep the new-chat and
 * saved-chats tabs at the end. Pressing Enter sends the question to the chat in the selected tab
 * and shows a waiting placeholder until the proxy's callback delivers the answer.
 */
using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.View;
using BrinoVel.View.Drawing;
using GalveNo.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GalveNo.API.Localization;
using GalveNo.CodeModel;

namespace GalveNo.GUI.Components;

public partial class AIControl : UserControl
{
  private ObservableCollection<TabItem> Tabs = new ObservableCollection<TabItem>();
  private TabControl _tabControl;
  private MainView m_mainView;
  private readonly List<Button> _tabButtons = new();
  private readonly List<TabItem> _tabs = new();
  private TabItem _plusTab;
  private TabItem existingChatsTab;

  public AIControl(MainView parentWindow)
  {
    InitializeComponent();
    m_mainView = parentWindow;

    // Bouton "+"
    string? path = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark ? "avares://XDepend.GUI/Assets/Dark/icons8-plus.png" : "avares://XDepend.GUI/Assets/icons8-plus.png";
      var plusIcon = new Avalonia.Controls.Image
    {
      Source = new Avalonia.Media.Imaging.Bitmap(
            Avalonia.Platform.AssetLoader.Open(new Uri(path))
        ),
      Width = 20,
      Height = 20
    };

    var plusButton = new Button
    {
      Content = plusIcon,
      Padding = new Avalonia.Thickness(5),
      Background = ColorsManager.TransparentColor,
      BorderBrush = ColorsManager.TransparentColor
    };

    // The plus tab's header button opens the new-chat dialog.
    plusButton.Click += PlusButton_Click;

    _plusTab = new TabItem { Header = plusButton, IsEnabled = true };

    // Tab Chat
    existingChatsTab = CreateExtraTab("query", "avares://XDepend.GUI/Assets/FolderOpen32x32.png");

    // Builds the initial item list so the two fixed tabs appear before any chat has loaded.
    RefreshTabs();
    QuestionBox.KeyDown += QuestionBox_KeyDown;
  }

  /// <summary>
  /// Builds a tab whose header is an icon button that opens the saved-chats modal.
  /// </summary>
  private TabItem CreateExtraTab(string kind, string iconPath)
  {
    string? path = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark ? iconPath.Replace("/Assets/", "/Assets/Dark/") : iconPath;
    var plusIcon = new Image
    {
      Source = new Avalonia.Media.Imaging.Bitmap(
                  Avalonia.Platform.AssetLoader.Open(new Uri(path))
              ),
      Width = 20,
      Height = 20
    };

    var plusButton = new Button
    {
      Content = plusIcon,
      Padding = new Avalonia.Thickness(1),
      Background = Avalonia.Media.Brushes.Transparent,
      BorderBrush = Avalonia.Media.Brushes.Transparent
    };
    plusButton.Click += (_, _) => OpenChat();

    var tab = new TabItem { Header = plusButton, IsEnabled = true };

    return tab;
  }

  /// <summary>
  /// Shows the chat list in the main view's modal overlay. While the list has not been loaded yet
  /// (m_chats is null), the click does nothing.
  /// </summary>
  private void OpenChat()
  {
    if (m_chats != null)
    {
      ChatsWindow chatsWindow = new ChatsWindow();
      chatsWindow.UpdateChats(m_chats);

      // Récupérer les contrôles du modal depuis la fenêtre parente
      var modalOverlay = m_mainView.ModalOverlay;
      var modalPresenter = m_mainView.ModalContentPresenter;

      // The chat window cannot be shown without both modal parts, so the error is logged and
      // nothing opens.
      if (modalOverlay == null || modalPresenter == null)
      {
        System.Console.Error.WriteLine("[GUI Error] Modal dialog structures could not be resolved.");
        return;
      }

      // Any selection, including a null one, first hides the modal and detaches the chat window.
      chatsWindow.ChatSelected += (selectedChat) =>
      {
        // Masquer le modal
        modalOverlay.IsVisible = false;
        modalPresenter.Content = null;

        if (selectedChat != null)
        {
          bool alreadyExists = false;
          // A chat already open in a tab is matched by Id through the tab's Tag, and its tab is
          // selected instead of loading the chat again.
          foreach (var tab in _tabs)
          {
            if (tab.Tag is BrinoVelChat existingChat && existingChat.Id == selectedChat.Id)
            {
              MyTabControl.SelectedItem = tab;
              alreadyExists = true;
              break;
            }
          }

          if (!alreadyExists)
          {
            // Otherwise the full chat is fetched by Id and opened once the callback returns it.
            CCApplication.GetInstance().PlatformProxy.LoadChat(selectedChat.Id, (chat) =>
            {
              HandleChatAsync(chat);
            });
          }
        }
      };

      modalPresenter.Content = chatsWindow;
      modalOverlay.IsVisible = true;
    }
  }

  /// <summary>
  /// Empty chats open on a StartPage. Others get a drawing panel whose history loads after the tab
  /// has been added and selected.
  /// </summary>
  private async Task HandleChatAsync(BrinoVelChat chat)
  {
    if (chat.Messages.Count == 0)
    {
      AddStartPageTab(chat);
    }
    else
    {
      // Add a new tab in the TabControl
      var chatpanel = AddNewTab(chat);
      await chatpanel.LoadChatAsync();
    }
  }
  /// <summary>
  /// Tag holds the chat so the Enter handler and the duplicate check in OpenChat can find it. The
  /// panel is returned so the caller can await its loading.
  /// </summary>
  private AIDrawingPanel2 AddNewTab(BrinoVelChat chat)
  {
    var headerPanel = CreateTabHeader(chat.Name);

    // Create the TabItem to manage the chat
    var chatPanel = new AIDrawingPanel2(m_mainView, chat);
    var tabItem = new TabItem
    {
      Header = headerPanel,
      Content = chatPanel,
      Tag = chat // Store the chat in the tab
    };

    // Add the TabItem to the TabControl
    _tabs.Add(tabItem);
    RefreshTabs();
    MyTabControl.SelectedItem = tabItem;
    return chatPanel;
  }

  /// <summary>
  /// Start page tabs also carry the chat in Tag, which lets the Enter handler swap the StartPage
  /// for a chat panel on the first question.
  /// </summary>
  private void AddStartPageTab(BrinoVelChat chat)
  {
    var headerPanel = CreateTabHeader(chat.Name);

    var tabItem = new TabItem
    {
      Header = headerPanel,
      Tag = chat, // Store the chat in the tab
      Content = new StartPage(chat)
    };

    // Add the TabItem to the TabControl
    _tabs.Add(tabItem);
    RefreshTabs();
    MyTabControl.SelectedItem = tabItem;
  }

  /// <summary>
  /// Query tabs have no Tag, so pressing Enter while one is selected sends nothing.
  /// </summary>
  private void AddNewTab(GalveNo.GUI.Settings.Query query)
  {
    var headerPanel = CreateTabHeader(query.Name);

    CodeQuery codeQuery = new CodeQuery(m_mainView);
    codeQuery.SetQuery(query.QueryString);
    var tab = new TabItem
    {
      Header = headerPanel,
      Content = codeQuery
    };

    _tabs.Add(tab);
    RefreshTabs();
    MyTabControl.SelectedItem = tab;
  }

  /// <summary>
  /// Rebuilds the items from _tabs on each change and appends the new-chat and saved-chats tabs
  /// last. Callers set the selected tab again afterwards.
  /// </summary>
  private void RefreshTabs()
  {
    MyTabControl.Items.Clear();
    foreach (var tab in _tabs)
    {
      MyTabControl.Items.Add(tab);
    }
    MyTabControl.Items.Add(_plusTab);
    MyTabControl.Items.Add(existingChatsTab);
  }

  /// <summary>
  /// The bot icon and title are docked left and the close button right. The icon follows the theme
  /// in effect when the header is created.
  /// </summary>
  private DockPanel CreateTabHeader(string title)
  {
    string? path = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark ? "avares://XDepend.GUI/Assets/Dark/bot.png" : "avares://XDepend.GUI/Assets/bot.png";
    DockPanel panel = new DockPanel();

    var image = new Avalonia.Controls.Image
    {
      Source = new Avalonia.Media.Imaging.Bitmap(
            Avalonia.Platform.AssetLoader.Open(new Uri(path))
        ),
      Width = 16,
      Height = 16,
      Margin = new Avalonia.Thickness(0, 0, 5, 0),
    };
    DockPanel.SetDock(image, Dock.Left);
    panel.Children.Add(image);


    var txt = new TextBlock()
    {
      Text = title,
      Margin = new Avalonia.Thickness(0, 0, 5, 0),
      Foreground = ColorsManager.TextPrimary
    };
    DockPanel.SetDock(txt, Dock.Left);
    panel.Children.Add(txt);

    var image2 = new Avalonia.Controls.Image
    {
      Source = GalveNo.Helpers.BitmapManager.Close,
      Width = 20,
      Height = 20,
      Margin = new Avalonia.Thickness(0, 0, 0, 0),
    };

    var closePanelButton = new Button
    {
      Content = image2,
      Padding = new Avalonia.Thickness(0),
      Margin = new Avalonia.Thickness(0),
      Background = ColorsManager.TransparentColor,
      BorderBrush = null
    };
    // The header panel itself identifies the tab to close, since each tab gets its own header
    // instance.
    closePanelButton.Click += (_, __) => CloseTab(panel);
    DockPanel.SetDock(closePanelButton, Dock.Right);
    panel.Children.Add(closePanelButton);
    return panel;
  }

  private void CloseTab(DockPanel headerPanel)
  {
    // Matching is by reference on Header, and a header not found in _tabs leaves the tabs
    // unchanged. Closing only removes the tab locally; nothing is sent to the proxy.
    var tabToRemove = _tabs.FirstOrDefault(t => t.Header == headerPanel);
    if (tabToRemove != null)
    {
      _tabs.Remove(tabToRemove);
      RefreshTabs();
    }
  }

  /// <summary>
  /// Shows the new-chat form as a modal dialog over the main window, and only a true result creates
  /// the chat. The new chat joins m_chats when the list is loaded and opens on a StartPage.
  /// </summary>
  private async void PlusButton_Click(object? sender, RoutedEventArgs e)
  {
    NewChatForm newChatForm = new NewChatForm();
    var topLevel = TopLevel.GetTopLevel(m_mainView);
    var ownerWindow = topLevel as Window;

    var result = await newChatForm.ShowDialog<bool?>(ownerWindow);
    if (result.GetValueOrDefault())
    {
      CCApplication.GetInstance().PlatformProxy.AddNewChat(newChatForm.ChatName ,(chat) =>
      {
        m_chats?.Add(chat);
        AddStartPageTab(chat);
      });
    }
  }

  /// <summary>
  /// Requests the chat list only on the first call. The flag is set right after the request, not
  /// when the callback arrives.
  /// </summary>
  public async void InitChats()
  {
    if (!m_IsInitialized)
    {
      CCApplication.GetInstance().PlatformProxy.LoadChats((chats) =>
      {
        HandleChatsAsync(chats);
      });
    }
    m_IsInitialized = true;
  }

  private async Task HandleChatsAsync(List<BrinoVelChat> chats)
  {
    m_chats = chats;
    // A single empty chat opens on a StartPage, the same result the loop below gives it.
    if (chats.Count == 1 && chats.First().Messages.Count == 0)
    {
      AddStartPageTab(chats.First());
    }
    else
    {
      // Chats open in list order, and each non-empty chat's history finishes loading before the
      // next tab is added.
      foreach (var chat in chats)
      {
        if (chat.Messages.Count == 0)
        {
          AddStartPageTab(chat);
        }
        else
        {
          var chatpanel = AddNewTab(chat);
          await chatpanel.LoadChatAsync();
        }
      }
    }
  }

  /// <summary>
  /// m_chats stays null until LoadChats answers. OpenChat and the new-chat callback check for that.
  /// </summary>
  private bool m_IsInitialized = false;
  private List<BrinoVelChat> m_chats;

  private void QuestionBox_KeyDown(object? sender, Avalonia.Input.KeyEventArgs e)
  {
    // Only Enter with non-blank text is acted on and marked handled. Other keys and Enter on blank
    // text pass through.
    if (e.Key == Key.Enter && !String.IsNullOrWhiteSpace(QuestionBox.Text))
    {
      // Get the selected tab
      if (MyTabControl.SelectedItem is TabItem selectedTab &&
          selectedTab.Tag is BrinoVelChat chat)
      {
        // Retrieve the chat panel from the selected tab
        AIDrawingPanel2? chatPanel = null;

        // The first question in a start page tab replaces its StartPage with a chat panel for the
        // same chat.
        if (selectedTab.Content is StartPage startPage)
        {
          // Create chat panel
          chatPanel = new AIDrawingPanel2(m_mainView, startPage.Chat);
          selectedTab.Content = chatPanel;
        }
        else if (selectedTab.Content is AIDrawingPanel2 drawingPanel)
        {
          chatPanel = drawingPanel;
        }
        if (chatPanel != null)
        {
          // Add the user's message
          var askMessage = new AIMessage()
          {
            Kind = MessageKind.ASK,
            Query = QuestionBox.Text
          };
          chatPanel.AddMessage(askMessage);

          // Add the AI response (dynamically updated)
          var waitingResponse = new AIResponse();
          // The placeholder response shows the localized waiting text until the proxy answers.
          waitingResponse.SetTokens(Localization.Loc("Waiting Response..."));
          var responseMessage = new AIMessage() { Kind = MessageKind.RESPONSE, Response = waitingResponse };
          var uiControl = chatPanel.AddMessage(responseMessage);
          // The box is cleared before the request. The query is read from askMessage, so clearing
          // does not change what is sent.
          QuestionBox.Text = "";
          // When the answer arrives, the placeholder's control is removed. The same message, now
          // holding the real response, is then added again at the end.
          CCApplication.GetInstance().PlatformProxy.TreatQuery(chat.Id, askMessage.Query, (response) =>
          {
            responseMessage.Response = response;
            chatPanel.RemoveMessage(uiControl);
            chatPanel.AddMessage(responseMessage);
          });
        }
      }

      // Enter is marked handled even when no chat tab is selected, and in that case the text stays
      // in the box.
      e.Handled = true;
    }
  }
}
