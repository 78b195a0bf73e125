/*
 * Converts the tokens of an AI response into Avalonia inlines for a wrapping TextBlock.
 * BuildInlines looks at each token's type and yields a matching piece: a clickable link, a
 * coloured metric badge, a data grid, a header box, line breaks or plain runs. Component grids and
 * audit drawings are kept in dictionaries on the instance, so only repeated passes over the same
 * MessageDrawing reuse them. AIDrawingPanel creates a new instance for each answer and enumerates
 * the result once, so there each grid is built on its first and only pass. Draw exists for the
 * interface but is not supported.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using BrinoVel.Drawing.Helpers;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens;
using BrinoVel.Model.Tokens.Links;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GalveNo.API.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Components;

namespace BrinoVel.View.Drawing
{
    /// <summary>
    /// Turns response tokens into inlines; the grids and audit drawings are cached per token, so a
    /// rebuilt response reuses the same controls.
    /// </summary>
    internal class MessageDrawing: IResponseDrawing
    {
        /// <summary>
        /// Keyed by the token object, so reuse depends on the token type's Equals and GetHashCode;
        /// the entries live as long as this instance.
        /// </summary>
        public Dictionary<ComponentToken, QueryDataGrid> m_gridDrawing = new Dictionary<ComponentToken, QueryDataGrid>();
        public Dictionary<AuditToken, AuditDrawing> m_auditDrawing = new Dictionary<AuditToken, AuditDrawing>();
        /// <summary>
        /// Remembers the container that last held each grid, so a later pass can empty it before
        /// the grid is placed in a new one.
        /// </summary>
        private readonly Dictionary<QueryDataGrid, InlineUIContainer> m_gridContainers = new Dictionary<QueryDataGrid, InlineUIContainer>();

        private readonly AIView _mainView;

        public MessageDrawing(AIView mainView)
        {
            _mainView = mainView;
        }

        /// <summary>
        /// Lazy iterator: each pass over the result yields new inlines, except the cached grids.
        /// </summary>
        public IEnumerable<Inline> BuildInlines(AIResponse response, Action<ActionKind, int> elementSelectedAction)
        {
            // The type checks run in a fixed order (link, metric, component, audit, then text),
            // and each matched branch ends with continue, so the first match decides how a token
            // is drawn.
            foreach (var token in response.Tokens)
            {
                // A link is a TextBlock inside a container rather than a Run, so it can take
                // pointer events and show a hand cursor.
                if (token is ResponseLink link)
                {
                    var text = new TextBlock()
                    {
                        Text = link.Text,
                        Foreground = GalveNo.Helpers.ColorsManager.CornflowerBlue,
                        TextDecorations = TextDecorations.Underline,
                        Cursor = new Cursor(StandardCursorType.Hand)
                    };
                    // The foreach variable is a fresh variable on each iteration, so every handler
                    // captures its own link.
                    text.PointerPressed += (_, __) =>
                    {
                        // Reads CurrentChat at click time, so the event carries the chat that is
                        // current then, not the one when the link was built.
                        _mainView.OnClickedLinkEvent(new AIView.LinkClickedEventArgs(link, _mainView.CurrentChat));
                    };
                    yield return new InlineUIContainer { Child = text };
                    yield return new Run(" ");
                    continue;
                }
                MetricToken metricToken = token as MetricToken;

                if (metricToken != null)
                {
                    Border metricBorder = null;

                    // When both are set, maintainability wins and the debt rank is ignored.
                    var maintToken = metricToken.Maintainability;
                    var debtToken = metricToken.DebtRank;
                    // Convert.ToInt32 throws when the maintainability text is not an integer, and
                    // that aborts the enumeration.
                    if (maintToken != null)
                        metricBorder = new Border()
                        {
                            Background = new SolidColorBrush(DrawingHelpers.GeMaintainabilitytBackColor(Convert.ToInt32(maintToken.Text))),
                            Padding = new Thickness(2, 0, 2, 0),
                            Child = new TextBlock()
                            {
                                Text = metricToken.Text,
                                FontSize = DrawingHelpers.RegularFontSize,
                                Foreground = Brushes.Black
                            }
                        };
                    else if (debtToken != null)
                    {
                        // Color.Parse reads BackColor as colour text; a string it cannot parse
                        // throws and ends the enumeration.
                        metricBorder = new Border()
                        {
                            Background = new SolidColorBrush(Color.Parse(debtToken.BackColor)),
                            Padding = new Thickness(2, 0, 2, 0),
                            Child = new TextBlock()
                            {
                                Text = metricToken.Text,
                                FontSize = DrawingHelpers.RegularFontSize,
                                Foreground = Brushes.Black
                            }
                        };
                    }
                    else
                        metricBorder = new Border()
                        {
                            Background = Brushes.Transparent,
                            Padding = new Thickness(2, 0, 2, 0),
                            Child = new TextBlock()
                            {
                                Text = metricToken.Text,
                                FontSize = DrawingHelpers.RegularFontSize,
                                Foreground = Brushes.Black
                            }
                        };

                    // The three badge variants differ only in background, and like links each
                    // badge is followed by a space.
                    yield return new InlineUIContainer { Child = metricBorder };
                    yield return new Run(" ");
                    continue;
                }

                var componentToken = token as ComponentToken;
                if (componentToken != null)
                {
                    QueryDataGrid grid;
                    // A cached grid already has a parent after the first display, so it is
                    // detached from its previous container before it is yielded again.
                    if (!m_gridDrawing.TryGetValue(componentToken, out grid))
                    {
                        grid = new QueryDataGrid();
                        // Every grid gets the same fixed 600 by 200 size, whatever its row count.
                        grid.Width = 600;
                        grid.Height = 200;
                        grid.NodeDoubleClicked += (sender, node) => { };
                        // The query runs only once, when the grid is created.
                        grid.UpdateWithQuery(componentToken.ComponentData);
                        // Stored only after the query has run, so a later pass skips both creation
                        // and querying.
                        m_gridDrawing[componentToken] = grid;
                    }

                    // The grid starts on a new line, but no break follows it, so the next token
                    // continues on the grid's line.
                    yield return new LineBreak();

                    if (m_gridContainers.TryGetValue(grid, out var oldContainer))
                        oldContainer.Child = null;
                    var gridContainer = new InlineUIContainer { Child = grid };
                    // Overwrites the previous entry, so only the newest container is emptied on
                    // the next pass.
                    m_gridContainers[grid] = gridContainer;
                    yield return gridContainer;
                    continue;
                }

                // An audit token yields no inline; the branch only makes sure a cached
                // AuditDrawing exists for the token.
                AuditToken auditToken = token as AuditToken;
                if (auditToken != null)
                {
                    AuditDrawing auditDrawing;
                    if (!m_auditDrawing.TryGetValue(auditToken, out auditDrawing))
                    {
                        auditDrawing = new AuditDrawing(_mainView);
                        m_auditDrawing[auditToken] = auditDrawing;
                    }

                    continue;
                }

                // The separators are matched exactly, so a "\r\n" token falls through and is
                // rendered as text.
                if (token.Text == "\r" || token.Text == "\n")
                {
                    // A line break gets no trailing space, and the if/else chain reaches the end
                    // of the loop without a continue.
                    yield return new LineBreak();
                }

                else if (token.Text == "#header#")
                {
                    // A header is drawn as a light gray bordered box holding a single bold space,
                    // then a line break, so it forms a bar on its own line.
                    var text = new Border()
                    {
                        Background = Brushes.LightGray,
                        BorderBrush = Brushes.Black,
                        BorderThickness = new Thickness(1),
                        Padding = new Thickness(2),
                        Child = new TextBlock
                        {
                            Text = " ",
                            FontWeight = FontWeight.Bold
                        }
                    };
                    yield return new InlineUIContainer { Child = text };
                    yield return new LineBreak();
                    continue;

                }
                else
                {
                    var tokenText = token.Text;
                    var run = new Run(tokenText);
                    // Only a leading "<b>" is stripped (3 chars); any closing tag stays in the
                    // text.
                    if (tokenText.StartsWith("<b>"))
                    {
                        // For example "<b>Warning" becomes "Warning", shown in bold dark red.
                        run.Text = tokenText.Substring(3);
                        run.FontWeight = FontWeight.Bold;
                        run.Foreground = Brushes.DarkRed;
                    }
                    yield return run;
                    // Every plain token is followed by a space, including the last one.
                    yield return new Run(" ");
                }
            }
        }

        /// <summary>
        /// Responses from this class can only be shown through BuildInlines; drawing onto a
        /// DrawingContext always throws.
        /// </summary>
        public int Draw(AIResponse response, DrawingContext graphics, int xposition, int yposition, int width)
        {
            throw new NotSupportedException();
        }
    }
}
