/*
 * Draws the column header strip of a matrix view by hand and turns clicks and hovers on it into
 * node actions. Render first clears every hit-test collection. For each visible column it draws
 * the column's ancestor rows, a coloured cell, an optional plus/minus toggle with link lines, a
 * kind icon and the rotated name, and it records the rectangles it used. The pointer handlers
 * check those recorded rectangles to open or close nodes through PlatformProxy, to show the
 * context menu, and to pass hover information to the matrix view. SetMatrixView and SetHeader must
 * be called before rendering, because Render reads both the columns and the view's current matrix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Input;
using Avalonia;
using Avalonia.Data.Converters;
using GalveNo.API.CodeModel;
using GalveNo.API.Matrix;
using Avalonia.Interactivity;
using GalveNo.CodeModel;
using System.Xml.Linq;
using GalveNo.GUI.Settings;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components;

public class ColumnHeaderPanel : UserControl
{
   /// <summary>
   /// Width of each column and height of each ancestor row; every offset is derived from it with
   /// integer division, so with 20 a quarter is 5 and a half is 10.
   /// </summary>
   public int CellSize { get; set; } = 20;
   public double ScrollX { get; set; } = 0;
   List<MatrixHeaderItem> m_Columns;
   public List<MatrixHeaderItem> Columns
   {
      get => m_Columns;
      set => m_Columns = value;
   }

   /// <summary>
   /// Ancestors already drawn in the current Render, so a parent shared by several visible columns
   /// gets its row drawn once, at the first such column.
   /// </summary>
   HashSet<MatrixHeaderItem> m_DrawnParents = new();
   MatrixView m_MatrixView;

   public int fontSize = 0;
   /// <summary>
   /// Half-open range of column indices to draw; visibleColumnEnd is exclusive and is also where
   /// the trailing background fill starts.
   /// </summary>
   public int visibleColumnStart = 0;
   public int visibleColumnEnd = 0;

   public Canvas ColumnHeaderOverlay;
   private TextBlock tooltip;
   private SolidColorBrush penbrush;

   /// <summary>
   /// Hit areas of the plus and minus icons drawn in the last Render, each paired with the node Id
   /// to open or close.
   /// </summary>
   List<KeyValuePair<Rect, int>> m_PlusForNodes = new();
   List<KeyValuePair<Rect, int>> m_MinusForNodes = new();
   /// <summary>
   /// Column rectangles from the last Render, mapped to the column Id, the column's node and,
   /// through columnsIndex, that node's column index.
   /// </summary>
   Dictionary<Rect, int> columnsRects = new();
   Dictionary<Rect, NodeBaseProxy> columnsElements = new();
   Dictionary<NodeBaseProxy, int> columnsIndex = new();
   Pen pen;
   Pen blackpen;
   public ColumnHeaderPanel()
   {
      AddHandler(InputElement.PointerPressedEvent, Header_PointerPressed, RoutingStrategies.Bubble, false);
      AddHandler(InputElement.PointerMovedEvent, Header_PointerMoved, RoutingStrategies.Bubble, false);
      tooltip = new TextBlock
      {
         Background = Brushes.LightYellow,
         Foreground = Brushes.Black,
         Padding = new Thickness(6)
      };
      pen = new Pen(Brushes.Black, 1, new DashStyle(new double[] { 1, 1 }, 0));
      blackpen = new Pen(Brushes.Black, 1);
   }

   public void SetMatrixView(MatrixView matrixView)
   {
      m_MatrixView = matrixView;
   }

   protected override Size MeasureOverride(Size availableSize)
   {
      var estimatedWidth = (Columns?.Count ?? 0) * CellSize * 1.0f; // ErrorRPanel.width from xaml does not work 
      // With columns present, the width is the column count times CellSize (50 columns at 20 gives
      // 1000) and the height stays the current one.
      if (Columns != null && Columns.Count > 0)
         return new Size(estimatedWidth, Bounds.Height);
      return base.MeasureOverride(availableSize);
   }

   protected override Size ArrangeOverride(Size finalSize)
   {
      return finalSize;
   }

   /// <summary>
   /// Hit-tests against the rectangles recorded by the last Render, so it only reacts to what is
   /// currently on screen. A plus hit opens a node and a minus hit closes one, at most one of each
   /// per click. A right click over a column shows the global menu for that column's node and marks
   /// the event handled.
   /// </summary>
   private void Header_PointerPressed(object sender, PointerPressedEventArgs e)
   {
      Point point = e.GetPosition(this);
      foreach (KeyValuePair<Rect, int> element in m_PlusForNodes)
      {
         if (element.Key.Contains(e.GetPosition(this)))
         {
            GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.OpenHorizontalNode(element.Value);
            break;
         }
      }
      foreach (KeyValuePair<Rect, int> element in m_MinusForNodes)
      {
         if (element.Key.Contains(e.GetPosition(this)))
         {
            GalveNo.CodeModel.CCApplication.GetInstance().PlatformProxy.CloseHorizontalNode(element.Value);
            break;
         }
      }
      if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
      {
         foreach (Rect rect in columnsElements.Keys)
         {
            if (rect.Contains(point))
            {
               NodeBaseProxy node = columnsElements[rect];
               if (columnsIndex.ContainsKey(node))
               {
                  GlobalMenus.ShowFor(this, node, e.GetCurrentPoint(this).Position, false);
                  e.Handled = true;
               }

               break;
            }
         }
      }
   }

   public void ShowColumnTooltip(double x, double y, string text)
   {
   }

   /// <summary>
   /// On hover, the first recorded column rectangle under the pointer sends its node and column
   /// index to the matrix view.
   /// </summary>
   private void Header_PointerMoved(object sender, PointerEventArgs e)
   {
      Point point = e.GetPosition(this);
      foreach (Rect rect in columnsElements.Keys)
      {
         if (rect.Contains(point))
         {
            NodeBaseProxy node = columnsElements[rect];
         if (columnsIndex.ContainsKey(node))
         {
            m_MatrixView.SetDependenciesInfo(node, columnsIndex[node], true);
         }
            break;
         }
      }
   }
   private void Header_PointerExited(object sender, PointerEventArgs e)
   {
      tooltip.IsVisible = true;
   }
   public void SetHeader(List<MatrixHeaderItem> columns)
   {
      Columns = columns;
   }

   /// <summary>
   /// Centers the text vertically in a CellSize row. Added items are drawn bold and changed items
   /// are underlined; with a text height of 14 and CellSize 20 the text starts at y+3 and the line
   /// is at y+17.
   /// </summary>
   private void DrawItemHorizontally(DrawingContext ctx, MatrixHeaderItem item, double x, double y)
   {
      SolidColorBrush textBrush = ColorsManager.TextPrimary;

      FormattedText text = new FormattedText(item.Name, System.Globalization.CultureInfo.CurrentCulture,
         FlowDirection.LeftToRight, new Typeface("Segoe UI"), FontSize, textBrush);

      if (item.Added)
         text.SetFontWeight(FontWeight.Bold);
      else if (item.Changed)
      {
         Pen penModified = new Pen(ColorsManager.BorderBrushDefault, 1);
         ctx.DrawLine(penModified,
            new Point(x, y + text.Height + (CellSize - text.Height) / 2),
            new Point(x + text.Width, y + text.Height + (CellSize - text.Height) / 2));
      }
      ctx.DrawText(text, new Point(x, y + (CellSize - text.Height) / 2));
   }
   /// <summary>
   /// Writes the name top-to-bottom. A rotation of π/2 makes the glyphs extend to the left of the
   /// origin, so x is first moved right by the text height plus half the spare width to keep them
   /// inside the column. Changed items get a line down the column's left edge, as long as the text.
   /// </summary>
   private void DrawItemVertically(DrawingContext ctx, MatrixHeaderItem column, double x, double y)
   {
      SolidColorBrush textBrush = ColorsManager.TextPrimary;

      FormattedText text = new FormattedText(column.Name, System.Globalization.CultureInfo.CurrentCulture,
         FlowDirection.LeftToRight, new Typeface("Segoe UI"), FontSize, textBrush);

      if (column.Added)
         text.SetFontWeight(FontWeight.Bold);
      else if (column.Changed)
      {
         Pen penModified = new Pen(ColorsManager.BorderBrushDefault, 1);
         ctx.DrawLine(penModified, new Point(x, y), new Point(x, y + text.Width));
      }
      x = x + text.Height + (CellSize - text.Height) / 2;

      y += 5;
      Matrix transform = Matrix.CreateRotation(Math.PI / 2) * Matrix.CreateTranslation(x, y);

      using (ctx.PushTransform(transform))
      {
         ctx.DrawText(text, new Point(0, 0));
      }
   }

   /// <summary>
   /// Collects the column's ancestors root-first and gives each one a CellSize row. An ancestor not
   /// drawn yet gets a band filled from x to the right, a toggle, a connector, an icon and its
   /// name. The returned y is always depth times CellSize (two ancestors at 20 give 40), so the
   /// column's own content starts below all ancestor rows.
   /// </summary>
   private double DrawParents(DrawingContext ctx, MatrixHeaderItem column, double x)
   {
      // Draw parents
      double y = 0;
      List<MatrixHeaderItem> parents = new List<MatrixHeaderItem>();
      MatrixHeaderItem item = column.Parent;
      while (item != null)
      {
         parents.Insert(0, item);
         item = item.Parent;
      }
      List<Point> points = new List<Point>();
      var parentBG = ColorsManager.CardBackground;
         foreach (MatrixHeaderItem parent in parents)
      {

         if (!m_DrawnParents.Contains(parent))
         {
            double start = x;
            ctx.FillRectangle(parentBG, new Rect(start, y, Bounds.Width, CellSize), 0);
            if (parent.IsExpanded)
            {
               Rect rect = new Rect(start + CellSize / 4, y + CellSize / 4, CellSize / 2, CellSize / 2);
               ctx.DrawImage(BitmapManager.Minus, rect);
               m_MinusForNodes.Add(new KeyValuePair<Rect, int>(rect, parent.Id));
            }
            else
            {
               Rect rect = new Rect(start + CellSize / 4, y + CellSize / 4, CellSize / 2, CellSize / 2);
               ctx.DrawImage(BitmapManager.Plus, rect);
               m_PlusForNodes.Add(new KeyValuePair<Rect, int>(rect, parent.Id));
            }
            // Moves past the toggle: 5 + 10 + 1 = 16 with CellSize 20.
            start += CellSize / 4 + CellSize / 2 + 1;

            ctx.DrawLine(ColorsManager.BorderBrushDefaultPen,
               new Point(start, y + CellSize / 2), new Point(start + 5, y + CellSize / 2));
            // Marks a point below the toggle's center (x+10, y+15 at CellSize 20); after the loop
            // a line from there reaches y+25, into the next ancestor row.
            points.Add(new Point(start - (CellSize / 4) - 1, y + (CellSize / 2) + (CellSize / 4)));
            start += 5;
            ctx.DrawImage(BitmapManager.GetBitmap(parent.KindOfNode), new Rect(start, y + 3, CellSize - 6, CellSize - 6));
            start = start + (CellSize - 6) + 1;

            DrawItemHorizontally(ctx, parent, start, y);
            m_DrawnParents.Add(parent);
         }
         // Advances even for ancestors skipped as already drawn, so every column keeps its content
         // aligned under the full ancestor depth.
         y += CellSize;
      }

      foreach (Point point in points)
      {
         ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, point, new Point(point.X, point.Y + (CellSize / 2)));
      }
      return y;
   }
   public override void Render(DrawingContext ctx)
   {
      bool isDark = PreferenceManager.Instance.CurrentTheme == "Dark" || 
                    (PreferenceManager.Instance.CurrentTheme == "System" && Avalonia.Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark);
      // The hit-test data is rebuilt on every frame, so stale rectangles from a previous layout
      // cannot trigger actions.
      m_DrawnParents.Clear();
      m_PlusForNodes.Clear();
      m_MinusForNodes.Clear();
      columnsRects.Clear();
      columnsElements.Clear();
      columnsIndex.Clear();
      base.Render(ctx);
      // Also draws the column just before the visible start; the public field itself is left
      // as it is.
      int firstColumn = visibleColumnStart;
      if (firstColumn > 0) firstColumn--;
      // Bounded by both visibleColumnEnd and the column count, so an end index past the last
      // column is tolerated.
      for (int i = firstColumn; i < visibleColumnEnd && i < Columns.Count; i++)
      {
         // Draw current item
         MatrixHeaderItem column = Columns[i];
         double x = i * CellSize;
         double y = DrawParents(ctx, column, x);
         // The background colour comes from row 0 of the current matrix's extended data at this
         // column index, picking the dark or light variant.
         SolidColorBrush brush = isDark
            ? ColorsManager.GetCachedBrush(m_MatrixView.m_currentMatrix.ExtendedData[0, i].DefaultBackColorDark)
            : ColorsManager.GetCachedBrush(m_MatrixView.m_currentMatrix.ExtendedData[0, i].DefaultBackColorLight);
         Rect rect = new Rect(x, y, CellSize, 400);
         ctx.FillRectangle(brush, rect, 0);

         // Draws a separator at the right edge when the two flags differ. The first flag is this
         // column's IsOneOnTwoFalse, and it selects which flag of the next column to compare
         // against. For the last column the second flag stays false, so the line appears exactly
         // when IsOneOnTwoFalse is true.
         bool prevCellOneIsTrue = m_MatrixView.m_currentMatrix.ExtendedData[0, i].IsOneOnTwoFalse;
         bool currCellOneIsTrue = false;
         if (i < Columns.Count - 1)
            currCellOneIsTrue = prevCellOneIsTrue ? m_MatrixView.m_currentMatrix.ExtendedData[0, i + 1].IsOneOnTwoTrue : m_MatrixView.m_currentMatrix.ExtendedData[0, i + 1].IsOneOnTwoFalse;
         if (prevCellOneIsTrue != currCellOneIsTrue)
         {
            ctx.DrawLine(ColorsManager.BorderBrushDefaultPen,
               new Point(x + CellSize, y),
               new Point(x + CellSize, y + 400));
         }
         columnsRects[rect] = column.Id;
         columnsElements[rect] = column.NodeBase;
         columnsIndex[column.NodeBase] = i;  

         // The link flags add short connector lines that tie this column's toggle to neighbouring
         // tree lines; the top stub is 5 high, and y then moves past it.
         if ((column.MinusPlusLinkLinesToDraw & MinusPlusLinkLinesToDraw.TopPartOfPlusMinusVerticalLink) != 0)
         {
            ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, new Point(x + CellSize / 2, y), new Point(x + CellSize / 2, y + 5));
         }
         y += 5;

         bool plusMinusExists = false;
         // Parent columns get a toggle box of CellSize/2 (10 at 20), inset by a quarter from the
         // column's left edge, and it is registered for clicks.
         if (column.IsParent)
         {
            if (column.IsExpanded)
            {

               Rect boxRect = new Rect(x + CellSize / 4, y, CellSize / 2, CellSize / 2);
               ctx.DrawImage(BitmapManager.Minus, boxRect);
               m_MinusForNodes.Add(new KeyValuePair<Rect, int>(boxRect, column.Id));
            }
            else
            {

               Rect boxRect = new Rect(x + CellSize / 4, y, CellSize / 2, CellSize / 2);
               ctx.DrawImage(BitmapManager.Plus, boxRect);
               m_PlusForNodes.Add(new KeyValuePair<Rect, int>(boxRect, column.Id));
            }
            plusMinusExists = true;
         }
         // With a toggle, the horizontal halves run at the box's mid-height (y+5) up to the box;
         // without one, they run at y to the column's center.
         if ((column.MinusPlusLinkLinesToDraw & MinusPlusLinkLinesToDraw.LeftPartOfPlusMinusHorizontalLink) != 0)
         {
            if (plusMinusExists)
               ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, new Point(x, y + (CellSize / 4)), new Point(x + (CellSize / 4), y + (CellSize / 4)));
            else
               ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, new Point(x, y), new Point(x + (CellSize / 2), y));
         }
         if ((column.MinusPlusLinkLinesToDraw & MinusPlusLinkLinesToDraw.RightPartOfPlusMinusHorizontalLink) != 0)
         {
            if (plusMinusExists)
               ctx.DrawLine(ColorsManager.BorderBrushDefaultPen,
                  new Point(x + (CellSize / 2) + (CellSize / 4), y + (CellSize / 4)), new Point(x + CellSize, y + (CellSize / 4)));
            else
               ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, new Point(x + (CellSize / 2), y), new Point(x + CellSize, y));
         }

         if (((column.MinusPlusLinkLinesToDraw & MinusPlusLinkLinesToDraw.LeftPartOfPlusMinusHorizontalLink) != 0) ||
             ((column.MinusPlusLinkLinesToDraw & MinusPlusLinkLinesToDraw.RightPartOfPlusMinusHorizontalLink) != 0) ||
             ((column.MinusPlusLinkLinesToDraw & MinusPlusLinkLinesToDraw.TopPartOfPlusMinusVerticalLink) != 0))
         {
            if (plusMinusExists)
               ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, new Point(x + (CellSize / 2), y + (CellSize / 2)), new Point(x + (CellSize / 2), y + (CellSize / 2) + 5));
            else
               ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, new Point(x + (CellSize / 2), y), new Point(x + (CellSize / 2), y + 5));
         }
         else if (plusMinusExists)
         {
            ctx.DrawLine(ColorsManager.BorderBrushDefaultPen, new Point(x + (CellSize / 2), y + (CellSize / 2)), new Point(x + (CellSize / 2), y + (CellSize / 2) + 5));
         }

         // Skips past the toggle plus a 6 gap (16 at CellSize 20), or just 5 when there is none.
         if (plusMinusExists)
            y = y + (CellSize / 2) + 6;
         else
            y = y + 5;

         // draw group bitmap
         ctx.DrawImage(BitmapManager.GetBitmap(column.KindOfNode), new Rect(x + 3, y, CellSize - 6, CellSize - 6));
         // The icon is a CellSize-6 square inset by 3, so y advances 17 at CellSize 20 before the
         // name is drawn.
         y = y + (CellSize - 6) + 3;
         // draw name
         DrawItemVertically(ctx, column, x, y);
      }

      // Covers everything right of the last visible column with the matrix background; with an end
      // index of 30 at CellSize 20 the fill starts at x=600.
      double restx = visibleColumnEnd * CellSize;
      var restRect = new Rect(restx, 0, Bounds.Width, Bounds.Height);
      ctx.FillRectangle(ColorsManager.MatrixBackground, restRect);
   }
}
