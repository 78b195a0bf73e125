/*
 * A chat transcript control that appends user queries and AI responses as inlines to one wrapping
 * TextBlock, which sits in a scrolling, bordered view. Each response is rendered by a
 * MessageDrawing built on the AIView given to Init. AddMessage returns the container of a rendered
 * response. ReplaceMessage can later remove that container and append a final message in its
 * place. Both methods mark the message as treated and scroll to the end.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using AvaloniaEdit.Indentation.CSharp;
using BrinoVel.Drawing.Helpers;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens;
using BrinoVel.Model.Tokens.Links;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using GalveNo.Helpers;
using static BrinoVel.Model.Tokens.AIToken;

namespace BrinoVel.View.Drawing
{
    internal class AIDrawingPanel : UserControl
    {
        private readonly ScrollViewer _scrollViewer;
        private readonly TextBlock _inlineTextBlock;

        private BrinoVelChat m_Chat = null;
        private AIView m_MainView;

        public AIDrawingPanel()
        {
            // The border built below reuses this same Background, so the card colour fills both
            // the control and its frame.
            Background = ColorsManager.CardBackground;

            _inlineTextBlock = new TextBlock
            {
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(8),
            };

            _scrollViewer = new ScrollViewer
            {
                Content = _inlineTextBlock,
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto
            };

            var border = new Border
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Padding = new Thickness(4),
                CornerRadius = new CornerRadius(4),
                Background = Background,
                Child = _scrollViewer
            };

            Content = border;
        }

        public void Init(AIView mainView)
        {
            m_MainView = mainView;
        }

        public void SetChat(BrinoVelChat chat)
        {
            m_Chat = chat;
        }

        public InlineUIContainer AddMessage(AIMessage message)
        {
            // Stays null for queries and for responses without content, so callers get a handle
            // only when a response was rendered.
            InlineUIContainer retour = null;
            if (message.Kind == MessageKind.Query)
            {
                // A query gets one line break before it and two after it, which separates it from
                // the bot replies around it.
                _inlineTextBlock.Inlines.Add(new LineBreak());
                AddUserMessage(message);
                _inlineTextBlock.Inlines.Add(new LineBreak());
                _inlineTextBlock.Inlines.Add(new LineBreak());
            }
            else if (message.Kind == MessageKind.Response && message.Response != null)
            {
                retour = AddBotMessage(message);
            }

            // Treated is set even when the message matches neither branch and nothing was added.
            message.Treated = true;
            _scrollViewer.ScrollToEnd();
            return retour;
        }

        public void ReplaceMessage(InlineUIContainer waiting, AIMessage message)
        {
            // The waiting container is removed first, and the new content is then appended at the
            // end of the inlines rather than at the waiting item's old position. Unlike
            // AddMessage, this path adds no line breaks around a query.
            _inlineTextBlock.Inlines.Remove(waiting);
            if (message.Kind == MessageKind.Query)
            {
                AddUserMessage(message);

            }
            else if (message.Kind == MessageKind.Response && message.Response != null)
            {
                AddBotMessage(message);
            }

            message.Treated = true;
            _scrollViewer.ScrollToEnd();
        }

        private void AddUserMessage(AIMessage message)
        {
            _inlineTextBlock.Inlines.AddRange(GetUserHeaderInlines());
            _inlineTextBlock.Inlines.Add(new Run(message.Query) { Foreground = DrawingHelpers.TEXTBRUSH });
        }

        /// <summary>
        /// Built lazily with yield, so each enumeration creates a new Image and Run.
        /// </summary>
        public IEnumerable<Inline> GetUserHeaderInlines()
        {
            var image = new Image
            {
                Source = BitmapManager.User,
                Width = 24,
                Height = 24,
                Margin = new Thickness(0, 0, 4, 0), // espace avec le texte
                VerticalAlignment = VerticalAlignment.Bottom
            };

            yield return new InlineUIContainer(image);
            yield return new Run("You: ") { FontWeight = FontWeight.Bold };
        }

        public IEnumerable<Inline> GetBotHeaderInlines()
        {
            var image = new Image
            {
                Source = BitmapManager.IxlaVelLogo,
                Width = 20,
                Height = 20,
                Margin = new Thickness(3, 0, 8, 0),
                VerticalAlignment = VerticalAlignment.Bottom
            };

            yield return new InlineUIContainer(image);
            yield return new Run("IxlaVel AI: ") { FontWeight = FontWeight.Bold };
        }

        private InlineUIContainer AddBotMessage(AIMessage message)
        {
            // Each response lives in its own nested TextBlock inside one InlineUIContainer, so
            // ReplaceMessage can remove it as a single unit.
            var tb = new TextBlock
            {
                Margin = new Thickness(0, 0, 4, 0), // espace avec le texte,
                TextWrapping = TextWrapping.Wrap,
            };

            var retour = new InlineUIContainer(tb);
            tb.Inlines.AddRange(GetBotHeaderInlines());

            MessageDrawing drawing = new MessageDrawing(m_MainView);
            // When MessageDrawing invokes this callback with ShowMetrics, a PropertyGrid populated
            // for nodeId is appended to the end of the outer transcript, not inside this message's
            // TextBlock.
            var inlines = drawing.BuildInlines(message.Response, (kind, nodeId) =>
            {
                if (kind == ActionKind.ShowMetrics)
                {
                    var grid = new PropertyGrid();
                    grid.PopulateMatrics(nodeId);
                    _inlineTextBlock.Inlines.Add(new InlineUIContainer() { Child = grid });

                }
            });

            // Copied one by one into the nested TextBlock, after the bot header.
            foreach (var inline in inlines)
            {
                tb.Inlines.Add(inline);
            }
            _inlineTextBlock.Inlines.Add(retour);
            return retour;
        }
    }
}
