/*
 * Builds the chat view for an AI conversation: each stored or new message becomes a vertical stack
 * of Avalonia controls appended to the messages panel, which is then scrolled to the end. User
 * queries get a "You" header and their plain text. Answers get an "IxlaVel AI" header, then
 * content built token by token from the response: plain tokens gather into one pending text block,
 * while "##" tokens are looked up in the response's components or links. Those tokens become
 * metrics grids, summaries, call graphs, query result grids or clickable links. Query grids can
 * later append more panels to the same message when a row is double-clicked.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.VisualTree;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens;
using BrinoVel.Model.Tokens.Links;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Query;
using GalveNo.CodeModel;
using GalveNo.Helpers;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using Avalonia.Controls.Documents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Threading;
using Rectangle = Avalonia.Controls.Shapes.Rectangle;
using Orientation = Avalonia.Layout.Orientation;
using GalveNo.API.Localization;

namespace BrinoVel.View.Drawing
{
    public partial class AIDrawingPanel2 : UserControl
    {
        /// <summary>
        /// Main view used for navigation from links and passed to the query grid and call graph
        /// controls that need it.
        /// </summary>
        MainView m_MainView;
        /// <summary>
        /// Chat whose messages are replayed by LoadChatAsync and whose Id is sent when a call graph
        /// is opened from a query row.
        /// </summary>
        BrinoVelChat m_Chat;

        public AIDrawingPanel2(MainView mainView, BrinoVelChat chat)
        {
            InitializeComponent();

            m_MainView = mainView;
            m_Chat = chat;
        }

        /// <summary>
        /// Builds a sentence ending in a clickable "CodeInsight Data" link for one code element.
        /// Clicking the link asks the main view to open CodeInsight for the given node id. The
        /// result is placed under metrics, summaries and call graphs.
        /// </summary>
        public TextBlock GetCodeInsightLink(int nodeId)
        {
            var lblCodeInsight = new TextBlock();
            lblCodeInsight.Inlines.Add(new Run(Localization.Loc("To get more info about this code element you can refer to its") + " "));

            var lnkCodeInsightLink = new TextBlock
            {
                Text = Localization.Loc("CodeInsight Data"),
                Foreground = ColorsManager.CornflowerBlue,
                TextDecorations = TextDecorations.Underline,
                Cursor = new Cursor(StandardCursorType.Hand),
            };
            // The handler captures nodeId, so each link keeps pointing at the element it was built
            // for.
            lnkCodeInsightLink.PointerPressed += (_, __) =>
            {
                m_MainView.GotoCodeInsight(nodeId);
            };

            // Wrapping the link text block in an InlineUIContainer lets a control sit inline right
            // after the localized run, so sentence and link read as one line.
            var container = new InlineUIContainer
            {
                Child = lnkCodeInsightLink
            };

            lblCodeInsight.Inlines.Add(container);
            return lblCodeInsight;
        }

        /// <summary>
        /// Adds a transparent 10-unit-high rectangle as a vertical spacer. The stack panel's own
        /// 4-unit spacing still applies on both sides of it.
        /// </summary>
        private void AddNewLine(StackPanel container)
        {
            var rectNewLine = new Rectangle();
            rectNewLine.Height = 10;
            rectNewLine.Fill = Brushes.Transparent;
            container.Children.Add(rectNewLine);
        }

        /// <summary>
        /// Returns a fixed 400 by 300 light-gray bordered property grid filled with the metrics of
        /// the node id. The grid stretches to fill the border.
        /// </summary>
        public Border GetPropertyMetrics(int nodeId)
        {
            var border = new Border
            {
                Width = 400,
                Height = 300,
            };
            border.BorderBrush = Brushes.LightGray;
            border.BorderThickness = new Thickness(1);

            var propertyGrid = new GalveNo.GUI.Components.PropertyGrid
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            propertyGrid.PopulateMatrics(nodeId);
            border.Child = propertyGrid;

            return border;
        }

        /// <summary>
        /// Replays every stored message through AddMessage in stored order. Messages that
        /// AddMessage skips leave nothing behind. The loop has no await, so all controls exist
        /// before the returned task completes.
        /// </summary>
        public async Task LoadChatAsync()
        {
            foreach (var message in m_Chat.Messages)
            {
                AddMessage(message);
            }
        }

        /// <summary>
        /// Turns the platform's callback-style chat action into a task. The task completes with
        /// whatever response the callback passes, and stays pending until that callback runs.
        /// </summary>
        private Task<AIResponse> ExecuteChatActionAsync(AIMessage message)
        {
            var tcs = new TaskCompletionSource<AIResponse>();

            CCApplication.GetInstance().PlatformProxy.ExecuteChatAction(
                message,
                response => tcs.SetResult(response));

            return tcs.Task;
        }

        /// <summary>
        /// Builds and appends the controls for one message and returns its outer stack panel;
        /// RemoveMessage accepts that panel.
        /// </summary>
        public Control AddMessage(AIMessage msg)
        {
            // Other messages without a response are not shown at all, and the caller gets null back
            // instead of a control.
            if (msg.Response == null && msg.Kind != MessageKind.Query)
                return null;

            // Query messages are drawn as the user's turn, showing the query text. Every other
            // kind is drawn as an answer built from the response tokens.
            var isUser = msg.Kind == MessageKind.Query;

            if (isUser)
            {
                StackPanel headerContainerSystem = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Background = ColorsManager.CardBackground,
                    Spacing = 4
                };
                headerContainerSystem.Children.Add(new Image
                {
                    Source = BitmapManager.User,
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(3),
                });
                headerContainerSystem.Children.Add(new TextBlock
                {
                    Text = Localization.Loc("You"),
                    VerticalAlignment = VerticalAlignment.Center,
                    FontWeight = FontWeight.Bold
                });

                var border = new Border
                {
                    Child = headerContainerSystem,
                    BorderBrush = ColorsManager.BorderBrushDefault,
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(4)
                };

                // The header border and the query text are stacked vertically. The whole stack is
                // what gets added and returned.
                var container = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Spacing = 4
                };
                container.Children.Add(border);
                container.Children.Add(new TextBlock { Text = msg.Query });

                // Appending and then scrolling to the end keeps the newest message in view.
                MessagesPanel.Children.Add(container);
                PART_ScrollViewer.ScrollToEnd();
                return container;
            }
            else
            {
                // Every answer element, including ones added later by query-row double-clicks,
                // goes into this one container.
                var container = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Spacing = 4
                };

                StackPanel headerContainerSystem = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Background = ColorsManager.CardBackground,
                    Spacing = 4
                };
                headerContainerSystem.Children.Add(new Image
                {
                    Source = BitmapManager.IxlaVelLogo,
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(3),
                });
                headerContainerSystem.Children.Add(new TextBlock
                {
                    Text = "IxlaVel AI",
                    VerticalAlignment = VerticalAlignment.Center,
                    FontWeight = FontWeight.Bold
                });

                var border = new Border
                {
                    Child = headerContainerSystem,
                    BorderBrush = ColorsManager.BorderBrushDefault,
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(4)
                };
                container.Children.Add(border);

                // Pending text block for consecutive plain words and links. It is created on first
                // use and flushed into the container before any component, so the visual order
                // follows the token order.
                TextBlock run = null;
                foreach (var token in msg.Response.Tokens)
                {
                    // A "##" token is a key. Components are checked first, then links. A key found
                    // in neither dictionary, or mapped to null, produces nothing on screen.
                    if (token.Text.StartsWith("##"))
                    {
                        if (msg.Response.Components.ContainsKey(token.Text))
                        {
                            var componentToken = msg.Response.Components[token.Text];
                            if (componentToken != null)
                            {
                                int nodeId;
                                // Metrics needs numeric data. For example, data "57" shows the
                                // metrics grid and CodeInsight link for node 57. Non-numeric
                                // metrics data shows nothing, because the later branches test
                                // other component kinds.
                                if (componentToken.ComponentKind == ComponentKind.Metrics
                                     && int.TryParse(componentToken.ComponentData, out nodeId))
                                {
                                    // Flush the pending text so it appears above the metrics
                                    // block.
                                    if (run != null)
                                    {
                                        container.Children.Add(run);
                                        run = null;
                                    }

                                    AddNewLine(container);

                                    TextBlock textLabel = new TextBlock();
                                    textLabel.Text = Localization.Loc("Here's the metrics of the code element:");
                                    container.Children.Add(textLabel);
                                    container.Children.Add(GetPropertyMetrics(nodeId));
                                    container.Children.Add(GetCodeInsightLink(nodeId));
                                }
                                else if (componentToken.ComponentKind == ComponentKind.Query)
                                {
                                    if (run != null)
                                    {
                                        container.Children.Add(run);
                                        run = null;
                                    }
                                    // For a Query component, the data is handed to the grid as the
                                    // query itself, with no parsing here.
                                    var grid = new QueryDataGrid(this.m_MainView)
                                    {
                                        Width = 800,
                                        Height = 300
                                    };
                                    // Handler for double-clicks on result rows. It is registered
                                    // with handledEventsToo, so it still fires when the grid's own
                                    // row handling has already marked the press as handled.
                                    grid.AddHandler(InputElement.PointerPressedEvent, (s, e) =>
                                    {
                                        // Only the second click of a double-click acts; single
                                        // clicks fall through untouched.
                                        if (e.ClickCount == 2)
                                        {
                                            // The hit-tested control under the pointer is walked
                                            // up to its row. The row's DataContext must be a query
                                            // row result with a node proxy, or the click is
                                            // ignored.
                                            var source = grid.InputHitTest(e.GetPosition(grid));
                                            if (source is Control ctrl)
                                            {
                                                var row = ctrl.FindAncestorOfType<TreeDataGridRow>();
                                                var rowContext = ((StyledElement)row)?.DataContext as CCQueryRowResult;
                                                NodeBaseProxy nodeProxy;
                                                if (rowContext != null && (nodeProxy = rowContext.NodeProxy) != null)
                                                {
                                                    // The component's ActionKind picks what gets shown
                                                    // for the clicked row. The new panels are appended
                                                    // at the end of this message's container, after any
                                                    // later text. Repeated double-clicks append them
                                                    // again each time.
                                                    if (componentToken.ActionKind == ActionKind.Metrics)
                                                    {
                                                        var label = new TextBlock();
                                                        AddNewLine(container);
                                                        label.Text = Localization.Loc("Here's the metrics of the code element:");
                                                        container.Children.Add(label);
                                                        container.Children.Add(GetPropertyMetrics(nodeProxy.Id));
                                                        AddNewLine(container);
                                                        container.Children.Add(GetCodeInsightLink(nodeProxy.Id));
                                                    }
                                                    else if (componentToken.ActionKind == ActionKind.Synthesis)
                                                    {
                                                        var synthesis = new GalveNo.GUI.Components.Synthesis
                                                        {
                                                            Width = 800,
                                                            Height = 400
                                                        };
                                                        AddNewLine(container);
                                                        var label = new TextBlock();
                                                        label.Text = Localization.Loc("Here's the summary of the code element:");
                                                        container.Children.Add(label);

                                                        container.Children.Add(synthesis);
                                                        synthesis.InitSynthesis(nodeProxy.Id);
                                                        AddNewLine(container);
                                                        container.Children.Add(GetCodeInsightLink(nodeProxy.Id));
                                                        AddNewLine(container);
                                                    }
                                                    else if (componentToken.ActionKind == ActionKind.CallGraph)
                                                    {
                                                        var callGraph = new GalveNo.GUI.Components.CallGraph(this.m_MainView)
                                                        {
                                                            Width = 800,
                                                            Height = 400
                                                        };
                                                        Dispatcher.UIThread.Invoke(() =>
                                                        {
                                                        }, DispatcherPriority.Render);

                                                        // Unlike the Metrics and Synthesis actions, this
                                                        // branch adds no spacer before the label.
                                                        callGraph.InitGraph();

                                                        var label = new TextBlock();
                                                        label.Text = Localization.Loc("Here's the call graph of the code element:");
                                                        container.Children.Add(label);

                                                        container.Children.Add(callGraph);

                                                        AddNewLine(container);
                                                        // Graph is seeded with the clicked node alone as
                                                        // both the node set and the focus node.
                                                        callGraph.UpdateGraphFromNodes([nodeProxy.Id], nodeProxy.Id, false, GraphDep.MethodDepAndAncestorsProperties);
                                                        AddNewLine(container);
                                                        container.Children.Add(GetCodeInsightLink(nodeProxy.Id));
                                                        AddNewLine(container);

                                                        // Only the call-graph action is reported back to the
                                                        // platform, with this chat's id, the node id and the
                                                        // action kind.
                                                        CCApplication.GetInstance().PlatformProxy.AddChatMessage(this.m_Chat.Id, nodeProxy.Id, ActionKind.CallGraph);
                                                    }
                                                    // Scroll after appending so the panels added by the
                                                    // double-click are visible.
                                                    this.PART_ScrollViewer.ScrollToEnd();
                                                }
                                            }
                                        }
                                    }, RoutingStrategies.Bubble, handledEventsToo: true);
                                    // The caption and the grid are added before the query runs, so
                                    // the callback below can find the grid's position.
                                    var gridinfo = new TextBlock();
                                    gridinfo.Text = Localization.Loc("Here's the result");
                                    container.Children.Add(gridinfo);
                                    container.Children.Add(grid);
                                    // When the query reports no result, the grid and its caption
                                    // are replaced by a "No result found." text. The text takes
                                    // the grid's index; inserting there shifts the grid down by
                                    // one before it and the caption are removed, leaving the
                                    // message in its place.
                                    grid.UpdateWithQuery(componentToken.ComponentData, (isResult) =>
                                    {
                                        if (!isResult)
                                        {
                                            int index = container.Children.IndexOf(grid);
                                            var noResult = new TextBlock();
                                            noResult.Text = Localization.Loc("No result found.");
                                            container.Children.Insert(index, noResult);
                                            container.Children.Remove(grid);
                                            container.Children.Remove(gridinfo);
                                        }
                                    });
                                }
                                else if (componentToken.ComponentKind == ComponentKind.Synthesis
                                    && int.TryParse(componentToken.ComponentData, out nodeId))
                                {
                                    if (run != null)
                                    {
                                        container.Children.Add(run);
                                        run = null;
                                    }
                                    // Synthesis needs numeric data too. Here the summary control
                                    // is initialised with the node id before being added, and
                                    // padded with spacers above and below.
                                    var columnsPanel = new GalveNo.GUI.Components.Synthesis
                                    {
                                        Width = 400,
                                        Height = 300,
                                    };
                                    columnsPanel.InitSynthesis(nodeId);

                                    AddNewLine(container);
                                    var labelSynthesis = new TextBlock();
                                    AddNewLine(container);
                                    labelSynthesis.Text = Localization.Loc("Here's the summary of the code element:");
                                    container.Children.Add(labelSynthesis);

                                    container.Children.Add(columnsPanel);
                                    AddNewLine(container);
                                    container.Children.Add(GetCodeInsightLink(nodeId));
                                    AddNewLine(container);
                                }
                                else if (componentToken.ComponentKind == ComponentKind.CallGraph)
                                {
                                    // CallGraph data must split on "$$" into exactly three parts,
                                    // of which only the first is read, as the node id. For
                                    // example, "42$$x$$y" draws the graph for node 42. Any other
                                    // part count, or a non-numeric first part, shows nothing.
                                    string[] arrData = componentToken.ComponentData.Split("$$");
                                    if (arrData.Count() == 3)
                                    {
                                        if (int.TryParse(arrData[0], out nodeId))
                                        {
                                            if (run != null)
                                            {
                                                container.Children.Add(run);
                                                run = null;
                                            }

                                            var callGraph = new GalveNo.GUI.Components.CallGraph(this.m_MainView)
                                            {
                                                Width = 800,
                                                Height = 400
                                            };
                                            Dispatcher.UIThread.Invoke(() =>
                                            {
                                            }, DispatcherPriority.Render);

                                            // InitGraph runs before the graph is added and before
                                            // UpdateGraphFromNodes is given the node.
                                            callGraph.InitGraph();

                                            var label = new TextBlock();
                                            AddNewLine(container);
                                            label.Text = Localization.Loc("Here's the call graph of the code element:");
                                            container.Children.Add(label);

                                            container.Children.Add(callGraph);
                                            AddNewLine(container);

                                            callGraph.UpdateGraphFromNodes([nodeId], nodeId, false, GraphDep.MethodDepAndAncestorsProperties);
                                            AddNewLine(container);
                                            container.Children.Add(GetCodeInsightLink(nodeId));
                                            AddNewLine(container);
                                        }
                                    }
                                }
                            }
                        }
                        else if (msg.Response.Links.ContainsKey(token.Text))
                        {
                            // Links do not flush the pending text. They are added into it, so a
                            // link reads inline with the surrounding words.
                            var link = msg.Response.Links[token.Text];
                            if (link != null)
                            {
                                var lnkText = new TextBlock
                                {
                                    Text = link.Text,
                                    Foreground = ColorsManager.CornflowerBlue,
                                    TextDecorations = TextDecorations.Underline,
                                    Cursor = new Cursor(StandardCursorType.Hand),
                                };
                                // Clicking the link passes its Data to the main view's CodeQuest
                                // navigation.
                                lnkText.PointerPressed += (_, __) =>
                                {
                                    m_MainView.GotoCodeQuest(link.Data);
                                };

                                var linkContainer = new InlineUIContainer
                                {
                                    Child = lnkText
                                };

                                // A trailing space run keeps the link separated from the next
                                // word.
                                if (run == null)
                                    run = new TextBlock();
                                run.Inlines.Add(linkContainer);
                                run.Inlines.Add(new Run(" "));
                            }
                        }
                    }
                    else
                    {
                        if (run == null)
                            run = new TextBlock();

                        // A token that is exactly a carriage return or a line feed becomes a line
                        // break inside the current text block rather than a new block.
                        if (token.Text == "\r" || token.Text == "\n")
                        {
                            run.Inlines.Add(new LineBreak());
                        }
                        else
                        {
                            // Each word token gets a trailing space, since tokens carry no
                            // separators.
                            Run cppRun = new Run(token.Text + " ");
                            // A "<b>" prefix is stripped and the rest shown bold in dark red. For
                            // example, "<b>Parse" becomes "Parse", and replacing the text also
                            // drops the trailing space added above.
                            if (token.Text.StartsWith("<b>"))
                            {
                                //bold
                                cppRun.Text = token.Text.Substring(3);
                                cppRun.FontWeight = FontWeight.Bold;
                                cppRun.Foreground = Brushes.DarkRed;
                            }
                            run.Inlines.Add(cppRun);
                        }
                    }
                }

                // Flush text that followed the last component, or all the text if there were no
                // components.
                if (run != null)
                {
                    container.Children.Add(run);
                }

                MessagesPanel.Children.Add(container);
                PART_ScrollViewer.ScrollToEnd();
                return container;
            }
        }

        /// <summary>
        /// Removes a control previously returned by AddMessage; a control not in the panel leaves
        /// it unchanged.
        /// </summary>
        public void RemoveMessage(Control ui)
        {
            MessagesPanel.Children.Remove(ui);
        }
    }
}
