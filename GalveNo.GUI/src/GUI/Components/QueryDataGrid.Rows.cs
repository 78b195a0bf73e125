/*
 * Builds the cells and the parent/child row hierarchy for the query result tree grid. GridScope
 * holds the owning grid, the theme flag and the query result, and builds the Code Insight link
 * cell. RowsScope creates parent rows for each ancestor node, supplies children from groupedRows
 * and builds first-column cells; it also hides the spinner after the grid's second layout pass.
 * ColumnScope builds the number and prompt cells for one column and compares two rows for sorting
 * on that column. Click handlers are added when a cell enters the visual tree and removed when it
 * leaves.
 */
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Converters;
using Avalonia.Controls.Models.TreeDataGrid;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using GalveNo.API;
using GalveNo.API.CodeModel;
using GalveNo.API.Query;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components;

public partial class QueryDataGrid : UserControl
{
    private sealed partial class GridScope {
        /// <summary>
        /// Owning control; every scope reaches the tree grid and its helper methods through this
        /// field.
        /// </summary>
        public QueryDataGrid grid;
        /// <summary>
        /// Chooses the left divider color when a cell is built, so cells that already exist keep
        /// their color if this flag changes.
        /// </summary>
        public bool isDark;
        /// <summary>
        /// Its Columns count sets how many blank string columns a new parent row gets.
        /// </summary>
        public CCQueryResult queryResult;

        /// <summary>
        /// UpdateLayout runs any pending layout now; the three invalidations then queue a fresh
        /// measure, arrange and render so the next pass redraws with current data.
        /// </summary>
        internal void RefreshGrid ()
        {
            this.grid.treeDataGrid.UpdateLayout ();
            this.grid.treeDataGrid.InvalidateMeasure ();
            this.grid.treeDataGrid.InvalidateArrange ();
            ((Visual) this.grid.treeDataGrid).InvalidateVisual ();
        }

        /// <summary>
        /// Leaf rows get an insight icon and a "Code Insight" link; parent rows get empty text and
        /// a hidden icon, and the background follows IsParent. Tag holds the row's NodeProxy, which
        /// OnCodeInsightClick can read from the sender.
        /// </summary>
        internal Control BuildCodeInsightCell(CCQueryRowResult row, INameScope a)
        {
          StackPanel stackPanel1 = new StackPanel () {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Right,
            Margin = new Thickness(0.0, 0.0, 4.0, 0.0)
          };
          Image image = new Image () {
            Source = BitmapManager.Insight,
            Width = 16.0,
            Height = 16.0,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0.0, 0.0, 4.0, 0.0)
          };
          TextBlock text = new TextBlock {
            VerticalAlignment = VerticalAlignment.Center,
            Background = Brushes.Transparent,
            Foreground = ColorsManager.CornflowerBlue,
            Padding = new Thickness(0.0)
          };
          text.Bind (Control.TagProperty, new Binding ("NodeProxy"));
          text.FontSize = 14.0;
          text.Cursor = new Cursor (StandardCursorType.Hand);
          text.Bind (TextBlock.TextProperty, new Binding ("IsParent")
          {
            Converter = new FuncValueConverter<bool, string> (isParent => isParent ? "" : "Code Insight")
          });
          image.Bind (Visual.IsVisibleProperty, new Binding ("IsParent")
          {
            Converter = new FuncValueConverter<bool, bool> (isParent => !isParent)
          });
          // Adding on attach and removing on detach keeps the click subscription only while the
          // cell is on screen, so repeated attach/detach cycles do not stack handlers.
          text.AttachedToVisualTree += (_, __) => text.PointerPressed += new EventHandler<PointerPressedEventArgs> (this.grid.OnCodeInsightClick);
          text.DetachedFromVisualTree += (_, __) => text.PointerPressed -= new EventHandler<PointerPressedEventArgs> (this.grid.OnCodeInsightClick);
          stackPanel1.Children.Add (image);
          stackPanel1.Children.Add (text);
          Border left = new Border ();
          left.Bind (Border.BackgroundProperty, new Binding ("IsParent")
          {
            Converter = new QueryDataGrid.IsParentToBackgroundConverter ()
          });
          // Fixed dark gray divider in dark theme, LightGray otherwise; only the left edge is
          // drawn.
          left.BorderBrush = this.isDark ? (IBrush) new SolidColorBrush (Color.Parse ("#3E3E42")) : (IBrush) Brushes.LightGray;
          left.BorderThickness = new Thickness (1.0, 0.0, 0.0, 0.0);
          left.Child = stackPanel1;
          // Hovering a parent row paints it with the parent-row color; leaf rows keep their
          // background.
          left.PointerEntered += (_, _) =>
          {
            if (left.DataContext is CCQueryRowResult dataContext && dataContext.IsParent)
              left.Background = (IBrush) ColorsManager.QueryGridParentRowColor;
          };
          // On leave the background is recomputed from IsParent through the same converter the
          // binding uses, undoing any hover color.
          left.PointerExited += (_, _) =>
          {
            if (left.DataContext is CCQueryRowResult dataContext)
            {
              IBrush parentToBackgroundConverter = new QueryDataGrid.IsParentToBackgroundConverter().Convert(dataContext.IsParent, typeof (IBrush), null, CultureInfo.InvariantCulture) as IBrush;
              left.Background = parentToBackgroundConverter;
            }
          };
          return left;
        }

        /// <summary>
        /// Runs the same synchronous layout plus invalidation sequence as RefreshGrid.
        /// </summary>
        internal void RefreshGridAgain()
        {
            this.grid.treeDataGrid.UpdateLayout();
            this.grid.treeDataGrid.InvalidateMeasure();
            this.grid.treeDataGrid.InvalidateArrange();
            ((Visual) this.grid.treeDataGrid).InvalidateVisual();
        }
    }

    private sealed class RowsScope
    {
        /// <summary>
        /// Parent rows keyed by their NodeBaseProxy, so each parent entity gets exactly one row.
        /// </summary>
        public Dictionary<object, CCQueryRowResult> allNodes;
        /// <summary>
        /// Passed to every GetParent call, so it affects which node counts as a row's parent.
        /// </summary>
        public string commonFolder;
        /// <summary>
        /// Child rows grouped by parent node; GetChildRows reads from it.
        /// </summary>
        public Dictionary<NodeBaseProxy, List<CCQueryRowResult>> groupedRows;
        /// <summary>
        /// Fixed width given to the first column's icon-and-name panel.
        /// </summary>
        public int firstColumnWidth;
        public List<string> columns;
        /// <summary>
        /// Counts LayoutUpdated events seen by OnLayoutUpdated.
        /// </summary>
        public int layoutPasses;
        /// <summary>
        /// Must hold the delegate subscribed to LayoutUpdated, because OnLayoutUpdated removes
        /// exactly this instance.
        /// </summary>
        public EventHandler handler;
        public QueryDataGrid.GridScope outer;
        public Func<CCQueryRowResult, INameScope, Control> firstCellTemplate;
        public Func<CCQueryRowResult, IEnumerable<CCQueryRowResult>> childrenSelector;

        public RowsScope()
        {
        }

        /// <summary>
        /// Returns the row for parentEntity, creating it and then its missing ancestors. Example:
        /// with chain A → B → no parent, a call for A creates A, recurses to create B, and stops
        /// when GetParent(B) is null. If A already exists it returns at once without walking up.
        /// </summary>
        internal CCQueryRowResult GetOrCreateParentRow(NodeBaseProxy parentEntity)
        {
            CCQueryRowResult row;
            if (!this.allNodes.TryGetValue(parentEntity, out row))
            {
                row = new CCQueryRowResult()
                {
                    NodeProxy = parentEntity,
                    IsParent = true
                };
                // Column 0 is skipped; columns 1 to Count-1 are set to empty text so parent rows
                // show blanks in every data column.
                for (int index = 1; index < this.outer.queryResult.Columns.Count; ++index)
                    row.StringColumns[index] = "";
                // The row is stored before recursing, so an entity met again further up the chain
                // is found rather than created twice.
                this.allNodes[parentEntity] = row;
                NodeBaseProxy parent = this.outer.grid.GetParent(this.outer.grid.currentResult, parentEntity, this.commonFolder);
                if (parent != null)
                    this.GetOrCreateParentRow(parent);
            }
            return row;
        }

        /// <summary>
        /// HasParent, GetParentNode and IsRootRow each call GetParent on the row's root node;
        /// IsRootRow is the negation of HasParent.
        /// </summary>
        internal bool HasParent(CCQueryRowResult row) => this.outer.grid.GetParent(this.outer.grid.currentResult, row.GetRootNode(), this.commonFolder) != null;

        internal NodeBaseProxy GetParentNode(CCQueryRowResult row) => this.outer.grid.GetParent(this.outer.grid.currentResult, row.GetRootNode(), this.commonFolder);

        /// <summary>
        /// Rows without a root node or without a group get a new empty list; otherwise the stored
        /// list itself is returned, so changes to it change groupedRows.
        /// </summary>
        internal List<CCQueryRowResult> GetChildRows(CCQueryRowResult parent)
        {
            NodeBaseProxy nodeBaseProxy = parent.GetRootNode();
            List<CCQueryRowResult> ccQueryRowResultList;
            return nodeBaseProxy != null && this.groupedRows.TryGetValue(nodeBaseProxy, out ccQueryRowResultList) ? ccQueryRowResultList : new List<CCQueryRowResult>();
        }

        internal bool IsRootRow(CCQueryRowResult row) => this.outer.grid.GetParent(this.outer.grid.currentResult, row.GetRootNode(), this.commonFolder) == null;

        /// <summary>
        /// A null row yields no control. Unlike the other cells, the parent-row background is fixed
        /// when the cell is built rather than bound.
        /// </summary>
        internal Control BuildFirstColumnCell(CCQueryRowResult row, INameScope a)
        {
          if (row == null)
            return (Control) null;
          Border left = new Border()
          {
            Background = row.IsParent ? (IBrush) ColorsManager.QueryGridParentRowColor : (IBrush) Brushes.Transparent,
            BorderBrush = this.outer.isDark ? (IBrush) new SolidColorBrush(Color.Parse("#3E3E42")) : (IBrush) Brushes.LightGray,
            BorderThickness = new Thickness(1.0, 0.0, 0.0, 0.0)
          };
          StackPanel content = new StackPanel()
          {
            Orientation = Orientation.Horizontal,
            Width = (double) this.firstColumnWidth,
            HorizontalAlignment = HorizontalAlignment.Left
          };
          // The icon is chosen from the row and the column names through GetIconForRow.
          content.Children.Add(new Image()
          {
            Source = this.outer.grid.GetIconForRow(row, this.columns),
            Width = 16.0,
            Height = 16.0,
            Margin = new Thickness(3.0, 0.0, 5.0, 0.0),
            VerticalAlignment = VerticalAlignment.Center
          });
          content.Children.Add((Control) this.outer.grid.CreateElementTextBlock(row));
          left.Child = content;
          return left;
        }

        /// <summary>
        /// Has the shape childrenSelector needs and forwards to GetChildRows.
        /// </summary>
        internal IEnumerable<CCQueryRowResult> SelectChildren(CCQueryRowResult parentRow) => this.GetChildRows(parentRow);

        /// <summary>
        /// The first LayoutUpdated is ignored; on the second the handler unsubscribes itself and
        /// the spinner is hidden, so this normally runs its work once.
        /// </summary>
        internal void OnLayoutUpdated(object s, EventArgs e)
        {
            ++this.layoutPasses;
            if (this.layoutPasses < 2)
                return;
            ((Layoutable) this.outer.grid.treeDataGrid).LayoutUpdated -= this.handler;
            this.outer.grid.HideSpinner();
        }
    }

    /// <summary>
    /// A column's name and index, as the cell builders of ColumnScope read them.
    /// </summary>
    private sealed class NameAndIndex<TName, TIndex>
    {
        public TName name;
        public TIndex index;
    }

    private sealed partial class ColumnScope
    {
        /// <summary>
        /// The name decides which prompt click handler is used; the index selects the value read in
        /// cells and comparisons.
        /// </summary>
        public NameAndIndex<string, int> column;
        public QueryDataGrid.RowsScope owner;

        public ColumnScope()
        {
        }

        /// <summary>
        /// Shows the NumberColumns entry at this column's index, right-aligned.
        /// PercentToColorConverter colors the background from that value and IsParent. The path is
        /// built from the index, e.g. index 3 gives "NumberColumns[3]".
        /// </summary>
        internal Control BuildNumberCell(CCQueryRowResult row, INameScope a)
        {
          Border control = new Border()
          {
            Padding = new Thickness(6.0, 1.0),
            HorizontalAlignment = HorizontalAlignment.Stretch,
            VerticalAlignment = VerticalAlignment.Stretch,
            BorderBrush = (IBrush) Brushes.Gray,
            BorderThickness = new Thickness(0.0, 1.0, 0.0, 0.0)
          };
          TextBlock textBlock = new TextBlock();
          textBlock.Bind(TextBlock.TextProperty, new Binding("NumberColumns")
          {
            Converter = new DictionaryValueConverter(this.column.index)
          });
          textBlock.Foreground = Brushes.Black;
          textBlock.FontWeight = FontWeight.SemiBold;
          textBlock.VerticalAlignment = VerticalAlignment.Center;
          textBlock.HorizontalAlignment = HorizontalAlignment.Right;
          textBlock.TextWrapping = TextWrapping.NoWrap;
          control.Child = textBlock;
          control.Bind(Border.BackgroundProperty, new MultiBinding()
          {
            Converter = (IMultiValueConverter) new PercentToColorConverter(),
            Bindings = (IList<IBinding>) new List<IBinding>()
            {
              (IBinding) new Binding(string.Format("NumberColumns[{0}]", this.column.index)),
              (IBinding) new Binding("IsParent")
            }
          });
          // Replaces the initial top border: parent rows get none, leaf rows a 1-pixel bottom
          // line.
          control.Bind(Border.BorderThicknessProperty, new Binding("IsParent")
          {
            Converter = new FuncValueConverter<bool, Thickness> (isParent => isParent ? new Thickness(0.0) : new Thickness(0.0, 0.0, 0.0, 1.0))
          });
          return control;
        }

        /// <summary>
        /// Tests run in order, numeric, list, time string, then text. Numeric needs both values to
        /// be IConvertible with non-empty text and to pass IsNumber. "12" vs "3" compares 12 to 3,
        /// giving a positive result, whereas text order would put "12" first.
        /// </summary>
        internal int CompareRows(CCQueryRowResult a, CCQueryRowResult b)
        {
            object columnValue1 = this.owner.outer.grid.GetColumnValue(a, this.column.index);
            object columnValue2 = this.owner.outer.grid.GetColumnValue(b, this.column.index);
            if (columnValue1 is IConvertible && columnValue2 is IConvertible && !string.IsNullOrEmpty(columnValue1.ToString()) && !string.IsNullOrEmpty(columnValue2.ToString())
                && IsNumber(columnValue1) && IsNumber(columnValue2))
                return Convert.ToDouble(columnValue1).CompareTo(Convert.ToDouble(columnValue2));
            // Lists are ordered by element count, not by their contents.
            if (columnValue1 is IList intList1 && columnValue2 is IList intList2)
                return intList1.Count.CompareTo(intList2.Count);
            // Only the first value is checked for an hour or minute pattern such as "2h" or
            // "45min"; both values are then converted to minutes.
            if (columnValue1 is string a1 && columnValue2 is string b1 && (Regex.IsMatch(a1, "\\d+h") || Regex.IsMatch(a1, "\\d+min")))
                return this.owner.outer.grid.ParseTimeStringToMinutes(a1).CompareTo(this.owner.outer.grid.ParseTimeStringToMinutes(b1));
            // Fallback is case-insensitive ordinal text order; string.Compare puts null before any
            // string.
            string str = columnValue1 != null ? columnValue1.ToString() : null;
            string strB = columnValue2 != null ? columnValue2.ToString() : null;
            return string.Compare(str, strB, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Any non-string value counts as numeric; a string counts only if double.TryParse accepts
        /// it, so "abc" fails and "3.5" passes.
        /// </summary>
        private static bool IsNumber(object value) => !(value is string text) || double.TryParse(text, out _);

        /// <summary>
        /// Same layout and hover behavior as the Code Insight cell, but with a wizard icon and "AI
        /// Prompt" text. Tag holds the whole row. The AIDocumentPrompt column routes clicks to
        /// OnDocumentPromptClick; every other column routes them to OnPromptClick.
        /// </summary>
        internal Control BuildPromptCell(CCQueryRowResult row, INameScope a)
        {
          StackPanel stackPanel1 = new StackPanel () {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Right,
            Margin = new Thickness(0.0, 0.0, 4.0, 0.0)
          };
          Image image = new Image () {
            Source = BitmapManager.Wizard,
            Width = 16.0,
            Height = 16.0,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0.0, 0.0, 4.0, 0.0)
          };
          TextBlock text = new TextBlock {
            VerticalAlignment = VerticalAlignment.Center,
            Background = Brushes.Transparent,
            Foreground = ColorsManager.CornflowerBlue,
            Padding = new Thickness(0.0)
          };
          text.Bind (Control.TagProperty, new Binding ("."));
          text.FontSize = 14.0;
          text.Cursor = new Cursor (StandardCursorType.Hand);
          text.Bind (TextBlock.TextProperty, new Binding ("IsParent")
          {
            Converter = new FuncValueConverter<bool, string> (isParent => isParent ? "" : "AI Prompt")
          });
          image.Bind (Visual.IsVisibleProperty, new Binding ("IsParent")
          {
            Converter = new FuncValueConverter<bool, bool> (isParent => !isParent)
          });
          if (this.column.name == "AIDocumentPrompt")
          {
            text.AttachedToVisualTree += (_, __) => text.PointerPressed += new EventHandler<PointerPressedEventArgs> (this.owner.outer.grid.OnDocumentPromptClick);
            text.DetachedFromVisualTree += (_, __) => text.PointerPressed -= new EventHandler<PointerPressedEventArgs> (this.owner.outer.grid.OnDocumentPromptClick);
          }
          else
          {
            text.AttachedToVisualTree += (_, __) => text.PointerPressed += new EventHandler<PointerPressedEventArgs> (this.owner.outer.grid.OnPromptClick);
            text.DetachedFromVisualTree += (_, __) => text.PointerPressed -= new EventHandler<PointerPressedEventArgs> (this.owner.outer.grid.OnPromptClick);
          }
          stackPanel1.Children.Add (image);
          stackPanel1.Children.Add (text);
          Border left = new Border ();
          left.Bind (Border.BackgroundProperty, new Binding ("IsParent")
          {
            Converter = new QueryDataGrid.IsParentToBackgroundConverter ()
          });
          left.BorderBrush = this.owner.outer.isDark ? (IBrush) new SolidColorBrush (Color.Parse ("#3E3E42")) : (IBrush) Brushes.LightGray;
          left.BorderThickness = new Thickness (1.0, 0.0, 0.0, 0.0);
          left.Child = stackPanel1;
          left.PointerEntered += (_, _) =>
          {
            if (left.DataContext is CCQueryRowResult dataContext && dataContext.IsParent)
              left.Background = (IBrush) ColorsManager.QueryGridParentRowColor;
          };
          left.PointerExited += (_, _) =>
          {
            if (left.DataContext is CCQueryRowResult dataContext)
            {
              IBrush parentToBackgroundConverter = new QueryDataGrid.IsParentToBackgroundConverter().Convert(dataContext.IsParent, typeof (IBrush), null, CultureInfo.InvariantCulture) as IBrush;
              left.Background = parentToBackgroundConverter;
            }
          };
          return left;
        }
    }
}
