/*
 * Builds a scrollable cheat sheet of example queries, grouped into section cards, each with
 * syntax-coloured query text and a run icon. BuildCard makes one card per section and tags it with
 * the section title. It fills the card with blocks from BuildQueryBlock, which uses
 * HighlightSyntax to colour the query text. OnSectionButtonClick uses that tag to find the
 * matching card in _cardsGrid and scroll to it. Clicking a run icon passes the block's query text
 * to the main view.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using GalveNo.Helpers;

namespace GalveNo.GUI
{
    /// <summary>
    /// One cheat-sheet entry: a caption and the query text that is shown and sent to the main view
    /// when run.
    /// </summary>
    public class QueryData
    {
        public string? Title { get; set; }
        public string? Query { get; set; }
        public Action<string>? OnRun { get; set; }
    }

    public partial class CQLinqCheat : UserControl
    {
        MainView m_MainView;
        /// <summary>
        /// Grid holding the section cards; while it is null, section buttons do nothing.
        /// </summary>
        private Grid? _cardsGrid;
        private ScrollViewer? _scrollViewer;
        public Dictionary<string, List<QueryData>> CheatSheetData { get; set; } = new();

        private void OnSectionButtonClick(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // The button's Tag carries the section name and must equal a card's Tag, which
            // BuildCard sets to the section title.
            if ((sender as Button)?.Tag?.ToString() is not { } section || _cardsGrid == null)
                return;

            // Scans in child order and stops at the first match, so with duplicate section titles
            // only the earliest card is reached.
            foreach (var child in _cardsGrid.Children)
            {
                if (child is Control c && (string?)c.Tag == section)
                {
                    c.BringIntoView();
                    break;
                }
            }
        }

        /// <summary>
        /// The card's Tag is what OnSectionButtonClick matches against, so sectionTitle doubles as
        /// the navigation key.
        /// </summary>
        private Border BuildCard(string sectionTitle, List<QueryData> queries)
        {
            var card = new Border
            {
                BorderBrush = ColorsManager.BorderBrushDefault,
                BorderThickness = new Thickness(1),
                Margin = new Thickness(10),
                Background = ColorsManager.CardBackground,
                Tag = sectionTitle
            };

            var contentPanel = new StackPanel();

            var headerPanel = new Border
            {
                Background = ColorsManager.ToolbarBackground,
                BorderBrush = ColorsManager.BorderBrushDefault,
                BorderThickness = new Thickness(0, 0, 0, 1)
            };

            var headerText = new TextBlock
            {
                Text = sectionTitle,
                FontSize = 18,
                FontWeight = FontWeight.Bold,
                Margin = new Thickness(5),
                Foreground = ColorsManager.TextPrimary
            };
            headerPanel.Child = headerText;
            contentPanel.Children.Add(headerPanel);

            foreach (var query in queries)
            {
                contentPanel.Children.Add(BuildQueryBlock(query));
            }

            card.Child = contentPanel;
            return card;
        }

        private Control BuildQueryBlock(QueryData data)
        {
            var wrapper = new StackPanel { Margin = new Thickness(5, 8) };

            wrapper.Children.Add(new TextBlock
            {
                Text = data.Title,
                FontWeight = FontWeight.SemiBold,
                Margin = new Thickness(3),
                Foreground = ColorsManager.TextPrimary
            });

            // The star column lets the query text take the remaining width and wrap, while the
            // auto column keeps the run icon at its natural size on the right.
            var queryAndButtonGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                },
                Margin = new Thickness(3)
            };

            var codeText = new TextBlock
            {
                FontFamily = new FontFamily("Consolas"),
                TextWrapping = TextWrapping.Wrap,
                Foreground = ColorsManager.TextPrimary
            };
            codeText.Inlines.AddRange(HighlightSyntax(data.Query));
            Grid.SetColumn(codeText, 0);
            queryAndButtonGrid.Children.Add(codeText);

            var runButton = new Image
            {
                Source = BitmapManager.Run,
                Width = 16,
                Height = 16,
                Cursor = new Cursor(StandardCursorType.Hand),
                Margin = new Thickness(5,0, 10, 0)
            };
            // The handler captures this entry's data, so each icon runs its own query.
            runButton.PointerReleased += (_, _) => m_MainView.ShowGeneratedQuery(data.Query);
            Grid.SetColumn(runButton, 1);
            queryAndButtonGrid.Children.Add(runButton);

            wrapper.Children.Add(queryAndButtonGrid);

            return wrapper;
        }

        /// <summary>
        /// Keyword matching is exact and case-sensitive, so "from t in Types" colours "from" and
        /// "in" but leaves "Where" or "From" plain.
        /// </summary>
        private IEnumerable<Inline> HighlightSyntax(string query)
        {
            var keywords = new HashSet<string>
                { "from", "in", "where", "select", "orderby", "groupby" };
            var inlines = new List<Inline>();

            // Newlines count as separators too, and every piece is followed by a single space Run,
            // so line breaks in the query render as spaces. Runs of spaces give empty words, which
            // still get their trailing space, so their width is kept.
            var words = query.Split(new[] { ' ', '\n' });
            foreach (var word in words)
            {
                if (keywords.Contains(word))
                {
                    inlines.Add(new Run { Text = word, Foreground = ColorsManager.CornflowerBlue });
                }
                else
                {
                    inlines.Add(new Run { Text = word, Foreground = ColorsManager.TextPrimary });
                }
                inlines.Add(new Run { Text = " " });
            }
            return inlines;
        }
    }
}
