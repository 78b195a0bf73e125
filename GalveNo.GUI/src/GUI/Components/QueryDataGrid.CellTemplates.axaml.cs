/*
 * Builds the Avalonia controls used as cells of a query result grid, plus the comparers that sort
 * its rows. Each cell builder wraps a TextBlock in a Border and binds the text to an indexed path
 * (ListColumns, StringColumns or NumberColumns) on the row in its DataContext, so a cell follows
 * whichever row it is given. Backgrounds come from the row's IsParent flag through a converter,
 * and title cells also get pointer handlers for clicks and hover. Both comparers read values
 * through GetColumnValue and fall back step by step to list length, time strings and then
 * case-insensitive text.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using GalveNo.Helpers;
using GalveNo.API.Query;
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;

namespace GalveNo.GUI.Components
{
    public partial class QueryDataGrid : UserControl
    {
        /// <summary>
        /// The title cell shows the item count of the list at ListColumns[columnIndex] and carries
        /// that list in Tag, so the PointerPressed handler can reach it from the sender.
        /// </summary>
        Control GetTitleCellTemplateForColumnIndexString(int columnIndex, bool isDark)
        {
            var text = new TextBlock();

            // The path is resolved against the DataContext, so the same control shows a new count
            // when it is handed a different row.
            var textBinding = new Binding($"ListColumns[{columnIndex}].Count");
            text.Bind(TextBlock.TextProperty, textBinding);

            text.VerticalAlignment = VerticalAlignment.Center;
            text.Background = Brushes.Transparent;

            var blueColor = ColorsManager.CornflowerBlue;
            text.Foreground = blueColor;

            text.Padding = new Thickness(4.0, 0.0, 4.0, 0.0);
            text.Bind(Control.TagProperty, new Binding($"ListColumns[{columnIndex}]"));

            text.FontSize = 14;
            text.Cursor = new Cursor(StandardCursorType.Hand);

            text.HorizontalAlignment = HorizontalAlignment.Right;

            // Handle PointerPressed
            text.AttachedToVisualTree += (_, __) =>
            {
                // Each attach adds the handler once and each detach removes it, so re-attaching a
                // recycled cell does not stack duplicate subscriptions.
                text.PointerPressed += OnButtonClick;
            };
            text.DetachedFromVisualTree += (_, __) =>
            {
                text.PointerPressed -= OnButtonClick;
            };

            var border = new Border
            {
                BorderBrush = isDark ? new SolidColorBrush(Color.Parse("#3E3E42"), 1) : Brushes.LightGray,
                BorderThickness = new Thickness(1.0, 0.0, 0.0, 0.0),
                Child = text
            };

            // This gives the resting colour; the hover handlers below assign Background directly
            // on top of it.
            border.Bind(Border.BackgroundProperty,
                   new Binding
                   {
                       Path = "IsParent",
                       Converter = new IsParentToBackgroundConverter()
                   });

            // Hover color
            border.PointerEntered += (_, _) =>
            {
                // Only parent rows react to hover; for other rows entering leaves the background
                // as it was.
                if (border.DataContext is CCQueryRowResult row)
                {
                    if (row.IsParent)
                    {
                        border.Background = ColorsManager.QueryGridParentRowColor;
                    }
                }
            };

            border.PointerExited += (_, _) =>
            {
                if (border.DataContext is CCQueryRowResult row)
                {
                    // The converter is called directly with the current IsParent value, so leaving
                    // restores the same colour the binding would produce for that row.
                    var converter = new IsParentToBackgroundConverter();
                    var backgroundColor = converter.Convert(row.IsParent, typeof(IBrush), null, CultureInfo.InvariantCulture) as IBrush;
                    border.Background = backgroundColor;
                }
            };

            return border;
        }

        /// <summary>
        /// The string cell shows StringColumns[columnIndex] as centred, unwrapped semibold text.
        /// DebtBackgroundConverter picks the background from that text together with IsParent, and
        /// parent rows override it with the fixed parent colour.
        /// </summary>
        Control GetCellTemplateForColumnIndexString(CCQueryRowResult row, INameScope nameScope, int columnIndex)
        {
            var border = new Border();

            border.Padding = new Thickness(3.0, 1.0, 3.0, 1.0);
            border.HorizontalAlignment = HorizontalAlignment.Stretch;
            border.VerticalAlignment = VerticalAlignment.Stretch;
            border.BorderBrush = Brushes.Gray;
            border.BorderThickness = new Thickness(0.0, 1.0, 0.0, 0.0);

            // Create a TextBlock for display
            var textBlock = new TextBlock();
            var issueCount = $"StringColumns[{columnIndex}]";
            // Bind Text to the specific column index
            var textBinding = new Binding(issueCount);
            textBlock.Bind(TextBlock.TextProperty, textBinding);

            textBlock.FontWeight = FontWeight.SemiBold;
            textBlock.Foreground = Brushes.Black;
            textBlock.VerticalAlignment = VerticalAlignment.Center;

            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
            textBlock.TextWrapping = TextWrapping.NoWrap;
            border.Child = textBlock;

            // Bind background color to the column value and the parent flag
            border.Bind(Border.BackgroundProperty, new MultiBinding
            {
                Converter = new DebtBackgroundConverter(),
                Bindings = { new Binding(issueCount), new Binding("IsParent") }
            });

            // Parent rows get the fixed parent colour and lose the top rule; this direct set
            // replaces the multi-binding above until the cell is reused for a non-parent row.
            if (row.IsParent)
            {
                border.Background = ColorsManager.QueryGridParentRowColor;
                border.BorderThickness = new Thickness(0.0);
            }

            // Runs when the cell is reused for another row. A parent row gets the fixed colour and
            // no top rule. Any other row gets a new multi-binding and its one-unit top rule back,
            // undoing what a previous parent row left behind.
            border.DataContextChanged += (_, _) =>
            {
                if (border.DataContext is CCQueryRowResult r && r.IsParent)
                {
                    border.Background = ColorsManager.QueryGridParentRowColor;
                    border.BorderThickness = new Thickness(0.0);
                }
                else
                {
                    // The binding is rebuilt rather than assumed still present, because the parent
                    // branch's direct assignment may have replaced it.
                    border.Bind(Border.BackgroundProperty, new MultiBinding
                    {
                        Converter = new DebtBackgroundConverter(),
                        Bindings = { new Binding(issueCount), new Binding("IsParent") }
                    });
                    border.BorderThickness = new Thickness(0.0, 1.0, 0.0, 0.0);
                }
            };

            return border;
        }

        /// <summary>
        /// The numerical cell shows NumberColumns[columnIndex] right-aligned, with a left rule
        /// between columns and a background driven by IsParent.
        /// </summary>
        Control GetCellTemplateForColumnIndexNumerical(CCQueryRowResult row, INameScope nameScope, int columnIndex, bool isDark)
        {
            var border = new Border();

            border.Bind(Border.BackgroundProperty,
                   new Binding
                   {
                       Path = "IsParent",
                       Converter = new IsParentToBackgroundConverter()
                   });

            border.BorderBrush = isDark ? new SolidColorBrush(Color.Parse("#3E3E42"), 1) : Brushes.LightGray;
            border.BorderThickness = new Thickness(1.0, 0.0, 0.0, 0.0);

            var text = new TextBlock
            {
                FontSize = 14,
                Padding = new Thickness(4.0, 0.0, 4.0, 0.0)
            };

            // The text is seeded from the row before the binding is attached; ContainsKey keeps a
            // missing key from throwing. For example, NumberColumns {2: 5} with columnIndex 3
            // gives an empty string.
            text.Text = row.NumberColumns.ContainsKey(columnIndex) == true ? row.NumberColumns[columnIndex].ToString() : "";
            // Bind Text to the specific column index
            var textBinding = new Binding($"NumberColumns[{columnIndex}]");
            text.Bind(TextBlock.TextProperty, textBinding);
            text.VerticalAlignment = VerticalAlignment.Center;

            text.HorizontalAlignment = HorizontalAlignment.Right;

            border.Child = text;

            return border;
        }

        /// <summary>
        /// The time cell uses the same frame as the numerical cell but reads StringColumns, and it
        /// sets no horizontal alignment on the text.
        /// </summary>
        Control GetCellTemplateForColumnIndexTime(CCQueryRowResult row, INameScope nameScope, int columnIndex, bool isDark)
        {
            var border = new Border();
            border.Bind(Border.BackgroundProperty,
                new Binding
                {
                    Path = "IsParent",
                    Converter = new IsParentToBackgroundConverter()
                });

            border.BorderBrush = isDark ? new SolidColorBrush(Color.Parse("#3E3E42"), 1) : Brushes.LightGray;
            border.BorderThickness = new Thickness(1.0, 0.0, 0.0, 0.0);

            var text = new TextBlock
            {
                FontSize = 14,
                Padding = new Thickness(4.0, 0.0, 4.0, 0.0)
            };

            // Bind Text to the specific column index
            var textBinding = new Binding($"StringColumns[{columnIndex}]");
            text.Bind(TextBlock.TextProperty, textBinding);
            text.VerticalAlignment = VerticalAlignment.Center;

            border.Child = text;

            return border;
        }

        /// <summary>
        /// Tries a numeric comparison first, then list length, then time strings, then
        /// case-insensitive text.
        /// </summary>
        public int CompareByIndex(CCQueryRowResult a, CCQueryRowResult b, int columnIndex)
        {
            var valA = GetColumnValue(a, columnIndex);
            var valB = GetColumnValue(b, columnIndex);

            // Both values must be IConvertible and non-empty before numeric conversion is tried,
            // so empty cells skip straight to the later steps.
            if (valA is IConvertible && valB is IConvertible && !string.IsNullOrEmpty(valA.ToString()) && !string.IsNullOrEmpty(valB.ToString()))
            {
                try
                {
                    // "12" against "3" compares as 12 against 3, giving a positive result. A
                    // non-numeric string such as "2h" throws FormatException, which is swallowed
                    // so the later steps can decide.
                    return Convert.ToDouble(valA).CompareTo(Convert.ToDouble(valB));
                }
                catch (FormatException)
                {
                }
            }

            if (valA is IList listA && valB is IList listB)
            {
                // Lists are ordered by item count, so a 2-item list sorts before a 5-item list.
                return listA.Count.CompareTo(listB.Count);
            }
            else if (valA is string s && valB is string sB && (Regex.IsMatch(s, @"\d+h") || Regex.IsMatch(s, @"\d+min")))
            {
                // Only the first value is tested against the pattern; "2h" against "30min"
                // compares their minute totals from ParseTimeStringToMinutes.
                return ParseTimeStringToMinutes(s).CompareTo(ParseTimeStringToMinutes(sB));
            }
            else
            {
                // string.Compare places a null value before any string, so empty cells sort first
                // in ascending order.
                return string.Compare(valA?.ToString(), valB?.ToString(), StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The same as CompareByIndex but without the numeric step, so "12" sorts before "3" here
        /// because the comparison is by text.
        /// </summary>
        public int CompareByIndexString(CCQueryRowResult a, CCQueryRowResult b, int columnIndex)
        {
            var valA = GetColumnValue(a, columnIndex);
            var valB = GetColumnValue(b, columnIndex);

            if (valA is IList listA && valB is IList listB)
            {
                return listA.Count.CompareTo(listB.Count);
            }
            else if (valA is string s && valB is string sB && (Regex.IsMatch(s, @"\d+h") || Regex.IsMatch(s, @"\d+min")))
            {
                return ParseTimeStringToMinutes(s).CompareTo(ParseTimeStringToMinutes(sB));
            }

            // Ordinal comparison with case ignored, so "abc" and "ABC" compare equal.
            return string.Compare(valA?.ToString(), valB?.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A 2-unit rounded bar used as a column splitter.
        /// </summary>
        static Control CreateGridSplitterBorder()
        {
            var splitter = new Border
            {
                Width = 2,
                CornerRadius = new CornerRadius(3),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Stretch,
                Margin = new Thickness(0)
            };
            // The indexer form binds Background to the "GridSplitterBackground" resource, so the
            // bar follows that resource when it changes, for example on a theme switch.
            splitter[!Border.BackgroundProperty] = new DynamicResourceExtension("GridSplitterBackground");

            return splitter;
        }
    }
}
