/*
 * Paints the matrix's row header and turns pointer input on it into tree actions. For each row in
 * the visible range, Render draws one column per ancestor, with an expand/collapse box, an icon
 * and rotated text. It then draws the row's background, its tree link lines, its node icon and its
 * name. As it draws, Render refills the hit lists of box rectangles and row rectangles, which the
 * pointer handlers then search. A press on a box opens or closes that node through the platform
 * proxy. A right-click shows the node's menu, and moving the pointer reports the hovered row to
 * the MatrixView. SetMatrixView must be called before the first Render, because row colours and
 * separators are read from that view's current matrix.
 */
using MinusPlusLinkLines = GalveNo.API.Matrix.MinusPlusLinkLinesToDraw;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Styling;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalveNo.API.CodeModel;
using GalveNo.API.Matrix;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.Helpers;
using Point = Avalonia.Point;

namespace GalveNo.GUI.Components;

public partial class RowHeaderPanel : UserControl
{
    #region attributes

    public int fontSize = 12;
    /// <summary>
    /// Pixel height of each row and width of each ancestor column; every drawing offset below is
    /// derived from it, often with integer division (20/4 = 5, 20/2 = 10).
    /// </summary>
    public int CellSize { get; set; } = 20;
    public double ScrollX { get; set; } = 0;

    public List<MatrixHeaderItem> m_Rows;
    /// <summary>
    /// Ancestors already painted in the current Render pass. A parent shared by several visible
    /// rows gets its column drawn only at the first of those rows. Cleared at the start of each
    /// Render.
    /// </summary>
    private HashSet<MatrixHeaderItem> m_DrawnParents = new HashSet<MatrixHeaderItem>();
    private MatrixView m_MatrixView;

    #endregion
    #region properties
    public List<MatrixHeaderItem> Rows { get { return m_Rows; } set { m_Rows = value; } }
    #endregion
    /// <summary>
    /// Range of rows that Render paints; the end index is exclusive. Both are set from outside this
    /// class.
    /// </summary>
    public int visibleRowStart = 0, visibleRowEnd = 0;
    public Avalonia.Controls.Canvas RowHeaderOverlay;

    TextBlock tooltip, mtp;
    SolidColorBrush penbrush;

    /// <summary>
    /// Rectangles of the plus and minus images paired with the node Id, rebuilt on each Render and
    /// hit-tested by Header_PointerPressed.
    /// </summary>
    List<KeyValuePair<Rect, int>> m_PlusForNodes = new List<KeyValuePair<Rect, int>>();
    List<KeyValuePair<Rect, int>> m_MinusForNodes = new List<KeyValuePair<Rect, int>>();

    Dictionary<Rect, int> rowsRects = new Dictionary<Rect, int>();
    /// <summary>
    /// Maps each row's 400-wide background rectangle to its node, and each node back to its row
    /// index, so the pointer handlers can go from a position to a row.
    /// </summary>
    Dictionary<Rect, NodeBaseProxy> rowsElements = new Dictionary<Rect, NodeBaseProxy>();
    Dictionary<NodeBaseProxy, int> rowsIndex = new Dictionary<NodeBaseProxy, int>();

    Pen pen, blackpen;
    public RowHeaderPanel()
    {
        // Bubble routing also delivers presses and moves that start on child elements of the
        // panel.
        AddHandler(PointerPressedEvent, Header_PointerPressed, RoutingStrategies.Bubble);

        AddHandler(PointerMovedEvent, Header_PointerMoved, RoutingStrategies.Bubble);

        tooltip = new TextBlock
        {
            Background = Brushes.LightYellow,
            Foreground = Brushes.Black,
            Padding = new Thickness(6)
        };

        pen = new Pen(
            Brushes.Black,
            1,
            new DashStyle(new double[] { 1, 1 }, 0)
                , PenLineCap.Flat,
                PenLineJoin.Miter,
                10
            );

        blackpen = new Pen(
            Brushes.Black,
            1,
            null, // ⬅️ trait plein
                PenLineCap.Flat,
                PenLineJoin.Miter,
                10
        );
    }
    public void SetMatrixView(MatrixView matrixView)
    {
        m_MatrixView = matrixView;
    }

    /// <summary>
    /// Height is Rows.Count × CellSize (50 rows at 20 px gives 1000) and width stays the current
    /// Bounds.Width. With no rows, the base measurement is used instead.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        double height = (Rows?.Count ?? 0) * CellSize;
        if (Rows != null && Rows.Count > 0) return new Size(Bounds.Width, height);
        return base.MeasureOverride(availableSize);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        return finalSize;
    }

    #region mouse

    /// <summary>
    /// Checks both box lists against the press position, stopping at the first hit in each. A
    /// right-button press on a row whose node is indexed also opens the context menu and marks the
    /// event handled.
    /// </summary>
    void Header_PointerPressed(object sender, PointerPressedEventArgs e)
    {
        var pos = e.GetPosition(this);

        foreach (var kvp in m_PlusForNodes)
        {
            if (kvp.Key.Contains(e.GetPosition(this)))
            {
                CCApplication.GetInstance().PlatformProxy.OpenVerticalNode(kvp.Value);
                break;
            }
        }

        foreach (var kvp in m_MinusForNodes)
        {
            if (kvp.Key.Contains(e.GetPosition(this)))
            {
                CCApplication.GetInstance().PlatformProxy.CloseVerticalNode(kvp.Value);
                break;
            }
        }

        if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
        {
            foreach (var kvp in rowsElements)
            {
                var rect = kvp.Key;
                if (rect.Contains(pos))
                {
                    var node = rowsElements[rect];
                    if (rowsIndex.ContainsKey(node))
                    {
                        GlobalMenus.ShowFor(this, node, e.GetCurrentPoint(this).Position, false);
                        e.Handled = true;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The tooltip is added only when the overlay has no children, so it is the overlay's sole
    /// child. RowHeaderOverlay must be assigned before this is called.
    /// </summary>
    public void ShowRowTooltip(double x, double y, string text)
    {
        if (RowHeaderOverlay.Children.Count == 0)
        {
            RowHeaderOverlay.Children.Add(tooltip);
        }

        tooltip.IsVisible = true;

        tooltip.Text = text;
        Canvas.SetLeft(tooltip, x);
        Canvas.SetTop(tooltip, y);
    }
    /// <summary>
    /// Hides the tooltip on every move, then finds the row under the pointer and passes its node
    /// and row index to the MatrixView.
    /// </summary>
    void Header_PointerMoved(object sender, PointerEventArgs e)
    {
        tooltip.IsVisible = false;
        var pos = e.GetPosition(this);

        foreach (var kvp in rowsElements)
        {
            var rect = kvp.Key;
            if (rect.Contains(pos))
            {
                var node = rowsElements[rect];
                if (rowsIndex.ContainsKey(node))
                {
                    m_MatrixView.SetDependenciesInfo(node, rowsIndex[node], false);
                }
                break;
            }
        }
    }

    void Header_PointerExited(object sender, PointerEventArgs e)
    {
        tooltip.IsVisible = true;
    }
    #endregion
    public void SetHeader(List<MatrixHeaderItem> rows)
    {
        Rows = rows;
    }

    /// <summary>
    /// Centres the text vertically in the row: with CellSize 20 and a 16 px text height, it is
    /// drawn at y + 2. Added items are bold, and changed items that are not added get a line under
    /// the text at y + 18.
    /// </summary>
    void DrawItemHorizontally(DrawingContext ctx, MatrixHeaderItem item, double x, double y)
    {
        var b = ColorsManager.TextPrimary;

        var text = new FormattedText(
                  item.Name,
                CultureInfo.CurrentCulture,
                 FlowDirection.LeftToRight,
                 new Typeface("Segoe UI"),
                 FontSize,
                 b);

        if (item.Added)
            text.SetFontWeight(FontWeight.Bold);
        else if (item.Changed)
        {
            ctx.DrawLine(
               ColorsManager.BorderBrushDefaultPen,
               new Point(x, y + text.Height + (CellSize - text.Height) / 2),
               new Point(x + text.Width, y + text.Height + (CellSize - text.Height) / 2));
        }

        ctx.DrawText(text, new Point(x, y + (CellSize - text.Height) / 2));
    }
    /// <summary>
    /// For changed columns, the marker is a vertical line on the column's left edge, as long as the
    /// text.
    /// </summary>
    void DrawItemVertically(DrawingContext ctx, MatrixHeaderItem column, double x, double y)
    {
        var b = ColorsManager.TextPrimary;

        var text = new FormattedText(
                  column.Name,
                CultureInfo.CurrentCulture,
                 FlowDirection.LeftToRight,
                 new Typeface("Segoe UI"),
                 FontSize,
                 b);

        if (column.Added)
            text.SetFontWeight(FontWeight.Bold);
        else if (column.Changed)
        {
            ctx.DrawLine(
               ColorsManager.BorderBrushDefaultPen,
               new Point(x, y),
               new Point(x, y + text.Width));
        }
        // Translation => sur l’axe PERPENDICULAIRE
        x = x + text.Height + (CellSize - text.Height) / 2;
        // Rotating by π/2 in y-down coordinates turns the text clockwise, so it reads downward and
        // its body lands to the left of the origin. Shifting x by the text height puts the glyphs
        // between x + 2 and x + 18 for a 20 px column and 16 px text.
        y = y + 5;

        // The rotation is applied first and the translation second, so the text is turned about
        // its own origin before it is moved into place.
        var matrix =
            Matrix.CreateRotation(Math.PI / 2) * Matrix.CreateTranslation(x, y);
        using (ctx.PushTransform(matrix))
        {
            ctx.DrawText(text, new Point(0, 0));
        }

    }

    /// <summary>
    /// Builds the ancestor chain root-first by inserting each parent at index 0, so column k holds
    /// the depth-k ancestor. The return value is the indent after all ancestors (two ancestors at
    /// CellSize 20 give 40), and Render starts the row there. Ancestors drawn earlier in the pass
    /// are skipped but still advance x.
    /// </summary>
    double DrawParents(DrawingContext ctx, MatrixHeaderItem column, double y)
    {
        double x = 0;
        var drawnParents = new List<MatrixHeaderItem>();
        var parent = column.Parent;
        while (parent != null)
        {
            drawnParents.Insert(0, parent);
            parent = parent.Parent;
        }

        var vlines = new List<Point>();

        foreach (var item in drawnParents)
        {
            if (!m_DrawnParents.Contains(item))
            {
                var yy = y;

                // The column is filled from this row to the bottom of the panel, so later rows
                // that share the ancestor need not repaint it.
                ctx.FillRectangle(ColorsManager.CardBackground, new Rect(
                 x, y, CellSize, Bounds.Height));

                if (item.IsExpanded)
                {
                    // A box half a cell wide, inset a quarter cell: at CellSize 20 it is (x+5,
                    // y+5, 10, 10).
                    var boxRect = new Rect(x + CellSize / 4, yy + CellSize / 4, CellSize / 2, CellSize / 2);
                    ctx.DrawImage(BitmapManager.Minus, boxRect);
                    m_MinusForNodes.Add(new KeyValuePair<Rect, int>(boxRect,
                     item.Id));
                }
                else
                {
                    var boxRect = new Rect(x + CellSize / 4, yy + CellSize / 4, CellSize / 2, CellSize / 2);
                    ctx.DrawImage(BitmapManager.Plus, boxRect);
                    m_PlusForNodes.Add(new KeyValuePair<Rect, int>(boxRect,
                    item.Id));
                }

                // Moves below the box: y + 5 + 10 + 1 = y + 16 at CellSize 20.
                yy = yy + CellSize / 4 + CellSize / 2 + 1;

                ctx.DrawLine(
                 ColorsManager.BorderBrushDefaultPen,
                 new Point(x + CellSize / 2, yy),
                 new Point(x + CellSize / 2, yy + 5));
                // The connector starts at the box's right edge and vertical middle (x+15, y+10 at
                // CellSize 20) and runs half a cell to the right, into the next column.
                vlines.Add(new Point(x + CellSize / 2 + CellSize / 4, yy - CellSize / 4 - 1));
                yy = yy + 5;

                ctx.DrawImage(BitmapManager.GetBitmap(item.KindOfNode), new Rect((x + 3), yy, CellSize - 6, CellSize - 6));

                yy = yy + (CellSize - 6) + 1;

                DrawItemVertically(ctx, item, x, yy);

                m_DrawnParents.Add(item);
            }

            x += CellSize;
        }

        // Connectors are drawn only after every column has been filled, so a later column's
        // background cannot cover them.
        foreach (var v in vlines)
        {
            ctx.DrawLine(
                ColorsManager.BorderBrushDefaultPen,
                v,
                new Point(v.X + CellSize / 2, v.Y));
        }

        return x;
    }
    #region pointed

    /// <summary>
    /// Every hit list and the drawn-parent set are cleared before drawing, so the pointer handlers
    /// always see what the last pass painted.
    /// </summary>
    public override void Render(DrawingContext ctx)
    {
        bool isDark = Application.Current?.RequestedThemeVariant == ThemeVariant.Dark;
        m_DrawnParents.Clear();

        m_PlusForNodes.Clear();
        m_MinusForNodes.Clear();

        rowsElements.Clear();
        rowsIndex.Clear();
        rowsRects.Clear();

        base.Render(ctx);

        Rect rectworld = new Rect(0, 0, Bounds.Width, Bounds.Height); ;

      
        ctx.FillRectangle(Brushes.Transparent, rectworld);

        int firstRow = visibleRowStart;
        // Starts one row above visibleRowStart when there is one, so the row just above the range
        // is painted as well.
        if (firstRow > 0) firstRow--;
        for (int row = firstRow; row < visibleRowEnd && row < Rows.Count; row++)
        {
            var item = Rows[row];
            var y = row * CellSize;
            var x = DrawParents(ctx, item, y);

            // The background comes from column 0 of the current matrix's ExtendedData for this
            // row, in its dark or light variant depending on the application theme.
            SolidColorBrush brush = isDark ? ColorsManager.GetCachedBrush(m_MatrixView.m_currentMatrix.ExtendedData[row, 0].DefaultBackColorDark) : ColorsManager.GetCachedBrush(m_MatrixView.m_currentMatrix.ExtendedData[row, 0].DefaultBackColorLight);
            var rect = new Rect(
                x, y, 400, CellSize);
            ctx.FillRectangle(brush, rect);

            // A separator goes under the row when linev and nextlinev differ. If this row's
            // IsOneOnTwoFalse is set, the line is drawn when the next row's IsOneOnTwoTrue is
            // clear. Otherwise it is drawn when the next row's IsOneOnTwoFalse is set. After the
            // last row, nextlinev stays false, so the line depends only on linev.
            bool linev = m_MatrixView.m_currentMatrix.ExtendedData[row, 0].IsOneOnTwoFalse;

            bool nextlinev = false;
            if (row < Rows.Count - 1) nextlinev = linev ? m_MatrixView.m_currentMatrix.ExtendedData[row + 1, 0].IsOneOnTwoTrue : m_MatrixView.m_currentMatrix.ExtendedData[row + 1, 0].IsOneOnTwoFalse;

            if (linev != nextlinev)
            {
                ctx.DrawLine(
                ColorsManager.BorderBrushDefaultPen,
                new Point(x, y + CellSize),
                new Point(x + 400, y + CellSize));
            }
            // Records the row for hit-testing; the rectangle starts at the ancestor indent, not at
            // 0.
            rowsRects[rect] = item.Id;
            rowsElements[rect] = item.NodeBase;
            rowsIndex[item.NodeBase] = row;

            // The Horizontal flag draws a 5 px stub from the indent toward the box or icon.
            if ((item.MinusPlusLinkLinesToDraw & MinusPlusLinkLines.Horizontal) != 0)
                ctx.DrawLine(
                ColorsManager.BorderBrushDefaultPen,
                new Point(x, y + CellSize / 2), new Point(x + 5, y + CellSize / 2));

            x += 5;

            var b = false;
            // A parent row gets a box at x, a quarter cell down, and b records that the link lines
            // below must bend around it.
            if (item.IsParent)
            {
                if (item.IsExpanded)
                {
                    var r = new Rect(x, y + CellSize / 4, CellSize / 2, CellSize / 2);
                    ctx.DrawImage(BitmapManager.Minus, r);
                    m_MinusForNodes.Add(new KeyValuePair<Rect, int>(r, item.Id));
                }
                else
                {
                    var r = new Rect(x, y + CellSize / 4, CellSize / 2, CellSize / 2);
                    ctx.DrawImage(BitmapManager.Plus, r);
                    m_PlusForNodes.Add(new KeyValuePair<Rect, int>(r, item.Id));
                }
                b = true;
            }


            // With a box, the up line meets the box's centre column (x + CellSize/4) at its top
            // edge. Without one, it runs straight down to mid-cell at x.
            if ((item.MinusPlusLinkLinesToDraw & MinusPlusLinkLines.VerticalUp) != 0)
            {
                if (b)
                    ctx.DrawLine(
                    ColorsManager.BorderBrushDefaultPen,
                    new Point(x + CellSize / 4, y), new Point(x + CellSize / 4, y + CellSize / 4));
                else
                    ctx.DrawLine(
                    ColorsManager.BorderBrushDefaultPen,
                    new Point(x, y), new Point(x, y + CellSize / 2));
            }

            if ((item.MinusPlusLinkLinesToDraw & MinusPlusLinkLines.VerticalDown) != 0)
            {
                if (b)
                    ctx.DrawLine(
                    ColorsManager.BorderBrushDefaultPen,
                    new Point(x + CellSize / 4, y + CellSize / 2 + CellSize / 4), new Point(x + CellSize / 4, y + CellSize));
                else
                    ctx.DrawLine(
                    ColorsManager.BorderBrushDefaultPen,
                    new Point(x, y + CellSize / 2), new Point(x, y + CellSize));
            }

            // With any link flag, or with a box, a 5 px stub at mid-height joins the box or line
            // to the node icon.
            if ((item.MinusPlusLinkLinesToDraw & MinusPlusLinkLines.VerticalUp) != 0 || (item.MinusPlusLinkLinesToDraw & MinusPlusLinkLines.VerticalDown) != 0 ||
              (item.MinusPlusLinkLinesToDraw & MinusPlusLinkLines.Horizontal) != 0)
            {
                if (b)
                    ctx.DrawLine(
                    ColorsManager.BorderBrushDefaultPen,
                    new Point(x + CellSize / 2, y + CellSize / 2), new Point(x + CellSize / 2 + 5, y + CellSize / 2));
                else
                    ctx.DrawLine(
                     ColorsManager.BorderBrushDefaultPen,
                     new Point(x, y + CellSize / 2), new Point(x + 5, y + CellSize / 2));
            }
            else if (b)
            {
                ctx.DrawLine(
                 ColorsManager.BorderBrushDefaultPen,
                 new Point(x + CellSize / 2, y + CellSize / 2), new Point(x + CellSize / 2 + 5, y + CellSize / 2));
            }

            // Skips the box and its stub (10 + 5 + 1 = 16 at CellSize 20), or just the 5 px stub
            // when there is no box.
            if (b)
                x = x + CellSize / 2 + 5 + 1;
            else x += 5;

            // The icon is a (CellSize − 6) square inset 3 px from the top, and the name starts 3
            // px after it.
            ctx.DrawImage(BitmapManager.GetBitmap(item.KindOfNode), new Rect((x), (y + 3), CellSize - 6, CellSize - 6));

            x = x + (CellSize - 6) + 2 + 1;

            DrawItemHorizontally(ctx, item, x, y);
        }

        // Paints the matrix background from the end of the visible rows downward, hiding anything
        // left below them.
        double yb = visibleRowEnd * CellSize;
        Rect rectBr = new Rect(0, yb, Bounds.Width, Bounds.Height);
        ctx.FillRectangle(ColorsManager.MatrixBackground, rectBr);
    }
    #endregion
}
