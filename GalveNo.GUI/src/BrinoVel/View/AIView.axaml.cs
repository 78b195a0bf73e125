/*
 * Hosts a chat panel made of a query text box, a tab strip of chats, a drawing area for the
 * current chat and a floating tooltip. The owner fills it with SetLoadedChats and SetCurrentChat,
 * turns input on and off with ActivateView and DisableView, and listens to its events. Pressing
 * Enter in the text box while the view is active raises QueryAsked with the typed text and the
 * current chat. The other events are raised through public On... methods, so any code holding the
 * view can fire them, and each does nothing when no handler is attached.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using BrinoVel.Model;
using BrinoVel.Model.Tokens.Links;
using LoadingIndicators.Avalonia;
using System;
using System.Collections.Generic;

namespace BrinoVel.View
{
	public partial class AIView : UserControl
	{
		private List<BrinoVelChat> m_LoadedChats;
		private BrinoVelChat m_CurrentChat;
		/// <summary>
		/// Gates Enter handling in TextQuery_KeyDown; it starts false, so no query is sent until
		/// ActivateView runs.
		/// </summary>
		private bool m_IsActive;

		public BrinoVelChat CurrentChat { get => m_CurrentChat; set => m_CurrentChat = value; }

		public AIView()
		{
			m_IsActive = false;
			// InitializeComponent loads the markup and creates the named controls, so it must run
			// before DrawingPanel, TextQuery and the handlers below are touched.
			InitializeComponent();
			DrawingPanel.Init(this);
			TextQuery.KeyDown += TextQuery_KeyDown;
			TextQuery.GotFocus += TextQuery_GotFocus;
			TextQuery.LostFocus += TextQuery_LostFocus;
		}


        /// <summary>
        /// Works with TextQuery_LostFocus to show a placeholder prompt: focusing clears the box
        /// only when it still holds the prompt text, so text the user typed survives.
        /// </summary>
        private void TextQuery_GotFocus(object? sender, Avalonia.Input.GotFocusEventArgs e)
        {
			if (TextQuery.Text == "Ask IxlaVel AI...")
				TextQuery.Text = "";
        }

        /// <summary>
        /// The flag and the text box's IsEnabled change together, so a disabled view neither
        /// accepts typing nor sends queries.
        /// </summary>
        public void ActivateView()
		{
			m_IsActive = true;
			TextQuery.IsEnabled = true;
		}

		public void DisableView()
		{
			m_IsActive = false;
			TextQuery.IsEnabled = false;
		}

		/// <summary>
		/// Clears the box instead of showing the prompt, and focuses it so the user can type at
		/// once.
		/// </summary>
		public void Init()
		{
			TextQuery.Text = "";
			TextQuery.Focus();
		}

		/// <summary>
		/// Keeps the list and hands the same list to the tabs panel.
		/// </summary>
		public void SetLoadedChats(List<BrinoVelChat> chats)
		{
			m_LoadedChats = chats;
			TabsPanel.UpdateChats(chats);
		}

		/// <summary>
		/// CurrentChat is set first because the Enter handler reads it when building the query
		/// event. The chat is then flagged active, shown in the tabs and the drawing panel, and
		/// scrolled to its start.
		/// </summary>
		public void SetCurrentChat(BrinoVelChat chat)
		{

			CurrentChat = chat;
			CurrentChat.IsActive = true;
			TabsPanel.SetCurrentChat(chat);
			DrawingPanel.SetChat(chat);
			ScrollToTop();
		}

		public void ScrollToTop()
		{
			DrawingContainerPanel.ScrollToHome();
		}
		public void ScrollToBottom()
		{
			DrawingContainerPanel.ScrollToEnd();
		}

		public void EditChatName(BrinoVelChat chat)
		{
			TabsPanel.EditChatName(chat);
		}

		public bool IsActive()
		{
			return m_IsActive;
		}

		/// <summary>
		/// Payload for QueryAsked: the query text and the chat it was typed in.
		/// </summary>
		public class QueryAskedEventArgs : EventArgs
		{
			private string m_queryAsked;
			private BrinoVelChat m_aiChat;

			public QueryAskedEventArgs(string queryAsked, BrinoVelChat aiChat)
			{
				m_queryAsked = queryAsked;
				m_aiChat = aiChat;
			}

			public string QueryAsked { get => m_queryAsked; set => m_queryAsked = value; }
			internal BrinoVelChat AiChat { get => m_aiChat; set => m_aiChat = value; }
		}

		public class LinkClickedEventArgs : EventArgs
		{
			private BrinoVelChat m_aiChat;
			private ResponseLink m_link;

			public LinkClickedEventArgs(ResponseLink link, BrinoVelChat aiChat)
			{
				m_link = link;
				m_aiChat = aiChat;
			}

			public ResponseLink Link { get => m_link; set => m_link = value; }
			internal BrinoVelChat AiChat { get => m_aiChat; set => m_aiChat = value; }
		}

		public class ChatEventArgs : EventArgs
		{
			private BrinoVelChat m_aiChat;

			public ChatEventArgs(BrinoVelChat aiChat)
			{
				m_aiChat = aiChat;
			}

			internal BrinoVelChat AiChat { get => m_aiChat; set => m_aiChat = value; }
		}

		/// <summary>
		/// Carries no data; the event itself is the signal, as with LoadChatEventArgs.
		/// </summary>
		public class NewChatEventArgs : EventArgs
		{
			public NewChatEventArgs()
			{
			}
		}

		public class OpenChatEventArgs : EventArgs
		{
			private string m_Name;

			public OpenChatEventArgs(string name)
			{
				Name = name;
			}

			public string Name { get => m_Name; set => m_Name = value; }
		}

		public class LoadChatEventArgs : EventArgs
		{
			public LoadChatEventArgs()
			{
			}
		}
		/// <summary>
		/// Names a message and the chat it belongs to, for the remove-message and bad-response
		/// events.
		/// </summary>
		public class MessageEventArgs : EventArgs
		{
			private AIMessage m_message;
			private BrinoVelChat m_chat;

			public MessageEventArgs(BrinoVelChat chat, AIMessage message)
			{
				Chat = chat;
				Message = message;
			}

			public AIMessage Message { get => m_message; set => m_message = value; }
			public BrinoVelChat Chat { get => m_chat; set => m_chat = value; }
		}

		/// <summary>
		/// Protected, unlike the other raisers; within this class only the Enter handler calls it.
		/// </summary>
		protected void OnQueryAsked(QueryAskedEventArgs e)
		{
			QueryAsked?.Invoke(this, e);
		}
		public virtual void OnOnlineDocumentationEvent(EventArgs e)
		{
			OnlineDocumentationEvent?.Invoke(this, e);
		}


		/// <summary>
		/// Fired when Enter is pressed; it is a separate event from QueryAskedEvent below, which
		/// only OnQueryAskedEvent raises.
		/// </summary>
		public event EventHandler<QueryAskedEventArgs> QueryAsked;

        #region EventHandlers

        public delegate void QueryAskedHandler(object sender, QueryAskedEventArgs e);
		public event QueryAskedHandler? QueryAskedEvent;

		public delegate void ClickedLinkHandler(object sender, LinkClickedEventArgs e);
		public event ClickedLinkHandler? ClickedLinkEvent;

		public delegate void CloseChatHandler(object sender, ChatEventArgs e);
		public event CloseChatHandler? CloseChatEvent;

        public delegate void NewChatHandler(object sender, NewChatEventArgs e);
        public event NewChatHandler? NewChatEvent;

		public delegate void SelectChatHandler(object sender, ChatEventArgs e);
        public event SelectChatHandler? SelectChatEvent;

		public delegate void OpenChatHandler(object sender, OpenChatEventArgs e);
		public event OpenChatHandler? OpenChatEvent;

		public delegate void OnlineDocumentationHandler(object sender, EventArgs e);
		public event OnlineDocumentationHandler? OnlineDocumentationEvent;

        public delegate void LoadChatHandler(object sender, LoadChatEventArgs e);
        public event LoadChatHandler? LoadChatEvent;

        public delegate void RemoveMessageHandler(object sender, MessageEventArgs e);
        public event RemoveMessageHandler? RemoveMessageEvent;

        public delegate void BadResponseHandler(object sender, MessageEventArgs e);
        public event BadResponseHandler? BadResponseEvent;
        #endregion

		public virtual void OnQueryAskedEvent(QueryAskedEventArgs e)
		{
			QueryAskedEvent?.Invoke(this, e);
		}

        public virtual void OnClickedLinkEvent(LinkClickedEventArgs e)
		{
			ClickedLinkEvent?.Invoke(this, e);
		}

		public virtual void OnCloseChatEvent(ChatEventArgs e)
		{
			CloseChatEvent?.Invoke(this, e);
		}

		public virtual void OnNewChatEvent(NewChatEventArgs e)
		{
			NewChatEvent?.Invoke(this, e);
		}
		public virtual void OnSelectChatEvent(ChatEventArgs e)
		{
			SelectChatEvent?.Invoke(this, e);
		}
		public virtual void OnOpenChatEvent(OpenChatEventArgs e)
		{
			OpenChatEvent?.Invoke(this, e);
		}
		public virtual void OnLoadChatEvent(LoadChatEventArgs e)
		{
			LoadChatEvent?.Invoke(this, e);
		}
		public virtual void OnRemoveMessageEvent(MessageEventArgs e)
		{
			RemoveMessageEvent?.Invoke(this, e);
		}
		public virtual void OnBadResponseEvent(MessageEventArgs e)
		{
			BadResponseEvent?.Invoke(this, e);
		}

        /// <summary>
        /// Places the tooltip 10 units right of and 10 above the point; for example, a point at
        /// (100, 50) puts its corner at left 110, top 40. TooltipBorder must sit inside a Canvas
        /// for these attached properties to take effect.
        /// </summary>
        public void ShowToolTip(Point point, string text)
        {
			TooltipText.Text = text;
			TooltipBorder.IsVisible = true;
			Canvas.SetLeft(TooltipBorder, point.X + 10);
			Canvas.SetTop(TooltipBorder, point.Y - 10);
        }

		public void HideToolTip()
		{
			TooltipBorder.IsVisible = false;
		}

		/// <summary>
		/// Only Enter with non-blank text fires the event; blank or whitespace-only input is
		/// ignored and the key stays unhandled. Marking it handled stops further processing of that
		/// key. The text box is not cleared here.
		/// </summary>
		private void TextQuery_KeyDown(object? sender, KeyEventArgs e)
		{
			if (!m_IsActive)
				return;

			if (e.Key == Key.Enter && !string.IsNullOrWhiteSpace(TextQuery.Text))
			{
				OnQueryAsked(new QueryAskedEventArgs(TextQuery.Text, CurrentChat));
				e.Handled = true;
			}
		}

        /// <summary>
        /// Puts the prompt back when the box is left empty or holding only whitespace.
        /// </summary>
        private void TextQuery_LostFocus(object? sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TextQuery.Text))
				TextQuery.Text = "Ask IxlaVel AI...";
        }
    }
}
