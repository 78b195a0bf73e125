/*
 * Draws a dependency matrix as a grid of square cells and lets the user inspect and open cells
 * with the pointer. SetMatrixData stores the matrix and computes per-direction weight ranges,
 * which FillBackground later maps to colour intensities; SetMatrixView supplies the view that
 * receives hovered-cell info and the second extended-data table used for the one-on-two frontiers.
 * Render paints only the cells inside the public visible row and column ranges, layering
 * background, change markers, weight text, frontiers, relation patterns and cycle borders, and
 * records each painted rectangle. The pointer handlers hit-test against those recorded rectangles,
 * so hovering and double-clicking only work on cells drawn in the most recent frame.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using GalveNo.API.Matrix;
using GalveNo.CodeModel;
using GalveNo.Helpers;
namespace GalveNo.GUI.Components
{
    public partial class MatrixControl : UserControl
    {
        /// <summary>
        /// Weight ranges seen for each dependency direction, recomputed by ComputeMinMaxWeight and
        /// read by GetColorLevelFromWeight to scale cell colours.
        /// </summary>
        private uint m_MinWeight_AUsesB, m_MaxWeight_AUsesB;
        private uint m_MinWeight_BUsesA, m_MaxWeight_BUsesA;
        private MatrixData m_MatrixData;
        private MatrixView m_MatrixView;
        /// <summary>
        /// Side length in pixels of every square cell; used for layout in MeasureOverride, for cell
        /// placement in Render and for sizing the markers drawn inside a cell.
        /// </summary>
        public int CellSize = 20;
        public int fontSize = 14;
        /// <summary>
        /// Canvas that hosts the hover arrow image; it must be assigned before the pointer moves
        /// over a drawn cell, because Matrix_PointerMoved reads its Children without a null check.
        /// </summary>
        public Canvas SubMatrixHeaderOverlay;
        private SolidColorBrush CellBackColor_Cycle = new SolidColorBrush(Color.Parse("#ff7b7b"));
        private SolidColorBrush CellBackColor_Invisible = new SolidColorBrush(Colors.Gray);
        private SolidColorBrush LineAddedOrDeletedDependencyColor = new SolidColorBrush(Colors.White);
        private SolidColorBrush DependenciesAddedOrDeletedColor = new SolidColorBrush(Color.FromArgb(255, 200, 30, 30));
        /// <summary>
        /// Maps each cell rectangle painted in the last Render to its cell data; cleared at the
        /// start of every Render and scanned linearly by both pointer handlers.
        /// </summary>
        private Dictionary<Rect, CellData> CellDataRects = new Dictionary<Rect, CellData>();
        /// <summary>
        /// Single image reused for the relation arrow shown next to the hovered cell; it is added
        /// to the overlay once and then moved and re-sourced.
        /// </summary>
        private Avalonia.Controls.Image m_RelationBitmap;
        /// <summary>
        /// Half-open index ranges of cells to paint: Render covers rows visibleRowStart up to but
        /// excluding visibleRowEnd, and likewise for columns; they are set from outside and are not
        /// clamped here.
        /// </summary>
        public int visibleColumnStart;
        public int visibleColumnEnd;
        public int visibleRowStart;
        public int visibleRowEnd;
        /// <summary>
        /// Shared pen whose Thickness is rewritten on every DrawAddedOrDeletedSign call to match
        /// the cell width.
        /// </summary>
        private Pen LineAddedOrDeletedDependency;
        private Pen darkPen;
        private Pen lightPen;
        private Pen GrayPen;
        private Pen BlackPen;
        private Pen OneOnTwoBorderLinePen;
        private SolidColorBrush textPen;
        private SolidColorBrush whitePen;

        public MatrixControl()
        {
            // Loads the XAML before creating the pens and registering handlers.
            InitializeComponent();

            GrayPen = new Pen(Brushes.Gray, 2);
            LineAddedOrDeletedDependency = new Pen(LineAddedOrDeletedDependencyColor);
            textPen = new SolidColorBrush(Colors.Black);
            whitePen = new SolidColorBrush(Colors.White);
            darkPen = new Pen(new SolidColorBrush(Color.FromArgb(255, 100, 100, 100)));
            lightPen = new Pen(new SolidColorBrush(Color.FromArgb(255, 200, 200, 200)));
            OneOnTwoBorderLinePen = new Pen(new SolidColorBrush(Color.FromArgb(255, 140, 140, 140)));
            BlackPen = new Pen(Brushes.Black);

            m_RelationBitmap = new Avalonia.Controls.Image();

            // Both handlers are registered for bubbling events so moves and presses that reach the
            // control from its children are also seen.
            AddHandler(PointerMovedEvent, Matrix_PointerMoved, RoutingStrategies.Bubble);
            AddHandler(PointerPressedEvent, Matrix_PointerPressed, RoutingStrategies.Bubble);
        }
        private void Matrix_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            // Position relative to this control, the same coordinate space as the rectangles
            // stored during Render.
            var p=e.GetPosition(this);

            // Only a double click opens a cell; single presses are ignored.
            if (e.ClickCount == 2)
            {
                foreach (var rect in CellDataRects.Keys)
                {
                    if (rect.Contains(p))
                    {
                        var cell = CellDataRects[rect];

                        // Passes the ids of the two nodes of the clicked cell to the platform
                        // proxy; the loop stops at the first rectangle containing the point.
                        CCApplication.GetInstance().PlatformProxy
                            .OpenMatrixCell(cell.NodeA.Id, cell.NodeB.Id);

                        break;
                    }
                }
            }
        }

        private void Matrix_PointerMoved(object? sender, PointerEventArgs e)
        {
            // The arrow is hidden first so it disappears when the pointer leaves all cells or
            // lands on a cell whose relation has no arrow.
            m_RelationBitmap.IsVisible =false;

            var p = e.GetPosition(this);

            foreach (var rect in CellDataRects.Keys)
            {
                if (rect.Contains(p))
                {
                    var cell = CellDataRects[rect];
                    // The arrow image is added only while the overlay is empty, so it is inserted
                    // once and then reused on later moves.
                    if (SubMatrixHeaderOverlay.Children.Count == 0)
                    {
                        SubMatrixHeaderOverlay.Children.Add(m_RelationBitmap);
                    }
                    // Reports the hovered cell to the view for every cell under the pointer,
                    // whatever its relation.
                    m_MatrixView.SetCellDataInfo(cell);
                    // Each directional relation picks its own arrow bitmap; the image is placed
                    // just right of the cell and 10 pixels above its top edge, and other relations
                    // leave it hidden.
                    switch (cell.Relation)
                    {
                        case DependencyRelation.AUSesB:
                            m_RelationBitmap.IsVisible = true;
                            m_RelationBitmap.Source = BitmapManager.ArrowUp;
                            Canvas.SetLeft(m_RelationBitmap, rect.X + rect.Width);
                            Canvas.SetTop(m_RelationBitmap, rect.Y - 10);
                            break;
                        case DependencyRelation.BUsesA:
                            m_RelationBitmap.IsVisible = true;
                            m_RelationBitmap.Source = BitmapManager.ArrowLeft;
                            Canvas.SetLeft(m_RelationBitmap, rect.X + rect.Width);
                            Canvas.SetTop(m_RelationBitmap, rect.Y - 10);
                            break;
                        case DependencyRelation.RecursiveUse:
                            m_RelationBitmap.IsVisible = true;
                            m_RelationBitmap.Source = BitmapManager.ArrowBoth;
                            Canvas.SetLeft(m_RelationBitmap, rect.X + rect.Width);
                            Canvas.SetTop(m_RelationBitmap, rect.Y - 10);
                            break;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// The weight ranges must be recomputed whenever the data changes, because cell colours in
        /// Render are scaled against them.
        /// </summary>
        public void SetMatrixData(MatrixData matrixData)
        {
            m_MatrixData = matrixData;
            ComputeMinMaxWeight();
        }
        public void SetMatrixView(MatrixView matrixView)
        {
            m_MatrixView = matrixView;
        }

        /// <summary>
        /// With data set, the desired size is exactly the grid size: for example 50 columns and 30
        /// rows at CellSize 20 give 1000 by 600; before data is set the base measurement is used.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (m_MatrixData != null)
            {
                double width = m_MatrixData.HorizontalHeader.Count * CellSize;
                double height = m_MatrixData.VerticalHeader.Count * CellSize;
                return new Size(width, height);
            }
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Turns a missing weight into 0 so weights can be compared and scaled as plain unsigned
        /// numbers.
        /// </summary>
        public static uint ZeroIfNullElseValue(uint? val)
        {
            return (uint)(val.HasValue ? val.Value : 0);
        }

        /// <summary>
        /// Scans every cell once and keeps the lowest and highest weight separately for AUSesB and
        /// BUsesA cells; other relations do not affect either range. If no cell has a given
        /// relation, its minimum stays UInt32.MaxValue and its maximum 0.
        /// </summary>
        private void ComputeMinMaxWeight()
        {
            m_MinWeight_AUsesB = UInt32.MaxValue;
            m_MaxWeight_AUsesB = 0;
            m_MinWeight_BUsesA = UInt32.MaxValue;
            m_MaxWeight_BUsesA = 0;

            // Data is indexed [column, row], so dimension 1 gives the row count and dimension 0
            // the column count.
            for (int indexRow = 0; indexRow < m_MatrixData.Data.GetLength(1); indexRow++)
            {
                for (int indexColumn = 0; indexColumn < m_MatrixData.Data.GetLength(0); indexColumn++)
                {
                    CellData cell = m_MatrixData.Data[indexColumn, indexRow];
                    uint weight = ZeroIfNullElseValue(cell.Weight);
                    DependencyRelation relation = cell.Relation;

                    if (relation == DependencyRelation.AUSesB)
                    {
                        if (weight < m_MinWeight_AUsesB)
                        {
                            m_MinWeight_AUsesB = weight;
                        }
                        if (weight > m_MaxWeight_AUsesB)
                        {
                            m_MaxWeight_AUsesB = weight;
                        }
                    }
                    else if (relation == DependencyRelation.BUsesA)
                    {
                        if (weight < m_MinWeight_BUsesA)
                        {
                            m_MinWeight_BUsesA = weight;
                        }
                        if (weight > m_MaxWeight_BUsesA)
                        {
                            m_MaxWeight_BUsesA = weight;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a weight linearly onto 150..255 within the range of its own direction: with min 2,
        /// max 10 and weight 6 the result is 150 + 105 * 4 / 8 = 202.5, truncated to 202. Relations
        /// other than AUSesB and BUsesA, and directions whose range is a single value, get full
        /// intensity 255.
        /// </summary>
        private byte GetColorLevelFromWeight(uint? weightNullable, DependencyRelation relation)
        {
            uint weight = MatrixControl.ZeroIfNullElseValue(weightNullable);
            uint maxValue = 0, minValue = 0;
            if (relation == DependencyRelation.AUSesB)
            {
                maxValue = m_MaxWeight_AUsesB;
                minValue = m_MinWeight_AUsesB;
            }
            else if (relation == DependencyRelation.BUsesA)
            {
                maxValue = m_MaxWeight_BUsesA;
                minValue = m_MinWeight_BUsesA;
            }
            else
            {
                return 255;
            }
            if (maxValue == minValue)
            {
                return 255;
            }
            return (byte)(150 + (105 * ((float)(weight - minValue) / (float)(maxValue - minValue))));
        }

        /// <summary>
        /// Paints the cell's base colour from its relation and returns whether that colour came
        /// from one of the fixed directional or cycle colours rather than from the per-cell default
        /// colours.
        /// </summary>
        private bool FillBackground(DrawingContext context, DependencyRelation relation, uint? Weight, Rect cellBounds, int indexColumn, int indexRow)
        {
            // Checks the application's requested theme, not the control's actual theme, to choose
            // between the dark and light default colours.
            bool IsDarkTheme = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
            byte levelBack = 255;
            uint v = 0;
            // With a null Weight the lifted comparison is false, so levelBack stays 255; any
            // non-null weight is scaled.
            if (Weight >= v)
            {
                levelBack = GetColorLevelFromWeight(Weight, relation);
            }
            bool isMonochromedBack = false;
            SolidColorBrush cellBackColor;
            switch (relation)
            {
                case DependencyRelation.AUSesB:
                    // AUSesB cells use a blue tone whose blue channel is the weight level; BUsesA
                    // cells use a green tone whose green channel is the level minus 30, so level
                    // 202 gives green 172 before softening with ToPastel.
                    cellBackColor = new SolidColorBrush(ColorsManager.ToPastel(Color.FromArgb(255, 50, 50, levelBack), 0.3));
                    isMonochromedBack = true;
                    break;
                case DependencyRelation.BUsesA:
                    cellBackColor = new SolidColorBrush(ColorsManager.ToPastel(Color.FromArgb(255, 0, (byte)(levelBack - 30), 0), 0.3));
                    isMonochromedBack = true;
                    break;
                case DependencyRelation.RecursiveUse:
                    cellBackColor = CellBackColor_Cycle;
                    isMonochromedBack = true;
                    break;
                case DependencyRelation.Parent:
                case DependencyRelation.Equal:
                case DependencyRelation.InvisibleParent:
                case DependencyRelation.InvisibleChild:
                    cellBackColor = CellBackColor_Invisible;
                    isMonochromedBack = false;
                    break;
                default:
                    // ExtendedData is indexed [row, column], the reverse of Data.
                    cellBackColor = IsDarkTheme ? ColorsManager.GetCachedBrush(m_MatrixData.ExtendedData[indexRow, indexColumn].DefaultBackColorDark) : ColorsManager.GetCachedBrush(m_MatrixData.ExtendedData[indexRow, indexColumn].DefaultBackColorLight);
                    break;
            }
            context.FillRectangle(cellBackColor, cellBounds);

            return isMonochromedBack;
        }

        /// <summary>
        /// Draws a small line near the top-right of the cell, plus a crossing vertical line for
        /// deleted dependencies. With CellSize 20, d is 6, the horizontal line runs from x+18 to
        /// x+14 at y+3, and the vertical one for Deleted runs at x+16 from y+1 to y+5.
        /// </summary>
        private void DrawAddedOrDeletedSign(DrawingContext context, Rect cellBounds, ComparisonState dependencyComparisonState)
        {
            int d = CellSize / 3;
            // d is rounded up to an even number so that half of it, cote2, centres the crossing
            // line exactly; CellSize 21 gives d 7, bumped to 8.
            if (d % 2 == 1)
            {
                d = d + 1;
            }
            int taillDiagonale = d - 1;
            int cote2 = d / 2;

            double width = cellBounds.Width;
            // Line thickness grows with the zoomed cell width: 1 up to 25 pixels, 2 above 25 and 3
            // above 45.
            LineAddedOrDeletedDependency.Thickness = 1;
            if (width > 25)
            {
                LineAddedOrDeletedDependency.Thickness = 2;
            }
            if (width > 45)
            {
                LineAddedOrDeletedDependency.Thickness = 3;
            }

            double start_x = Math.Round(cellBounds.X + CellSize - 1.0 - 1.0);
            double end_x = Math.Round(cellBounds.X + CellSize - taillDiagonale - 1.0);
            double here_y = Math.Round(cellBounds.Y + cote2);

            context.DrawLine(LineAddedOrDeletedDependency, new Point(start_x, here_y), new Point(end_x, here_y));

            if (dependencyComparisonState == ComparisonState.Deleted)
            {
                double here_x = Math.Round(cellBounds.X + CellSize - cote2 - 1.0);
                double start_y = Math.Round(cellBounds.Y + 1.0);
                double end_y = Math.Round(cellBounds.Y + taillDiagonale);

                context.DrawLine(LineAddedOrDeletedDependency, new Point(here_x, start_y), new Point(here_x, end_y));
            }
        }

        /// <summary>
        /// Thickness in pixels of cycle borders for a given cell side: 1 below 13, 2 from 13 to 20,
        /// 3 from 21 to 40 and 4 above 40.
        /// </summary>
        internal static int GetCellBorderOfCyclesThick(int cellSide)
        {
            if (cellSide < 13)
            {
                return 1;
            }
            else if ((cellSide > 40))
            {
                return 4;
            }
            else if (cellSide > 20)
            {
                return 3;
            }
            return 2;
        }

        /// <summary>
        /// Draws red borders on the sides flagged in cellBorderOfCycles, each num pixels thick
        /// built from that many one-pixel lines stepping inward, and for cells on a cycle also a
        /// red triangle and cycle icon in the upper-left half.
        /// </summary>
        private void DrawCellBorderOfCycles(DrawingContext context, Rect cellBounds, CellBorder cellBorderOfCycles, DashStyle CellBorderOfCyclesDashStyle, bool IsCycle, int indexColumn, int indexRow)
        {
            int adjustBottom = 0, adjustLeft = 0;
            // With odd cell widths, cells at even row or column indexes extend their border lines
            // one pixel up or left so borders of neighbouring cells join without gaps.
            if (cellBounds.Width % 2 == 1)
            {
                adjustLeft = (indexColumn + 1) % 2;
                adjustBottom = (indexRow + 1) % 2;
            }
            if (cellBorderOfCycles == CellBorder.None)
            {
            }
            else
            {
                int num = GetCellBorderOfCyclesThick((int)(cellBounds.Width) );
                Pen penBorder = new Pen(Brushes.Red);
                penBorder.DashStyle = CellBorderOfCyclesDashStyle;
                // Each pass draws one pixel line per flagged side, moving i pixels inward from
                // that side.
                for (int i = 0; i < num; i++)
                {
                    if ((cellBorderOfCycles & CellBorder.Left) == CellBorder.Left)
                    {
                        context.DrawLine(penBorder, new Point(cellBounds.X + i, cellBounds.Y - adjustBottom), new Point(cellBounds.X + i, cellBounds.Y + cellBounds.Height - 1));
                    }
                    if ((cellBorderOfCycles & CellBorder.Right) == CellBorder.Right)
                    {
                        context.DrawLine(penBorder, new Point(cellBounds.X + cellBounds.Width - 1-i, cellBounds.Y - adjustBottom), new Point(cellBounds.X + cellBounds.Width - 1-i, cellBounds.Y + cellBounds.Height - 1));
                    }
                    if ((cellBorderOfCycles & CellBorder.Up) == CellBorder.Up)
                    {
                        context.DrawLine(penBorder, new Point(cellBounds.X-adjustLeft, cellBounds.Y + i), new Point(cellBounds.X + cellBounds.Width-1, cellBounds.Y + i));
                    }
                    if ((cellBorderOfCycles & CellBorder.Bottom) == CellBorder.Bottom)
                    {
                        context.DrawLine(penBorder, new Point(cellBounds.X-adjustLeft, cellBounds.Y + cellBounds.Height - 1-i), new Point(cellBounds.X + cellBounds.Width-1, cellBounds.Y + cellBounds.Height - 1-i));
                    }

                }
                if (IsCycle)
                {
                    StreamGeometry streamGeometry = new StreamGeometry();
                    using (StreamGeometryContext sgc = streamGeometry.Open())
                    {
                        // Triangle with corners at top-left, bottom-left and top-right, filling
                        // the upper-left half of the cell.
                        sgc.BeginFigure(new Point(cellBounds.X, cellBounds.Y), true);
                        sgc.LineTo(new Point(cellBounds.X, cellBounds.Y + cellBounds.Height));
                        sgc.LineTo(new Point(cellBounds.X + cellBounds.Width, cellBounds.Y));
                        sgc.EndFigure(true);
                    }
                    context.DrawGeometry(Brushes.Red, null, streamGeometry);
                    // The icon is only drawn from CellSize 18 upward; at CellSize 20 space is 1
                    // and the icon is 9 pixels high, with its width scaled to keep the bitmap's
                    // aspect ratio.
                    if (CellSize >= 18)
                    {
                        int space = (CellSize - 15) / 3;
                        int imageSize = (CellSize / 2) - space;
                        System.Diagnostics.Debug.Assert(imageSize > 0, "height > 0");
                        var width = BitmapManager.RedCycle.Size.Width * imageSize / BitmapManager.RedCycle.Size.Height;
                        context.DrawImage(BitmapManager.RedCycle, new Rect(cellBounds.X + space, cellBounds.Y + space, width, imageSize));
                    }
                }
            }
        }

        /// <summary>
        /// Fills the cell with backColor and then draws 45-degree lines every spacing pixels, each
        /// rising from the bottom edge to the top edge; starting one cell height left of the cell
        /// lets lines enter from the left side. For a 20-pixel cell at x 0 the lines start at -21,
        /// -15 and so on up to 15, and the clip trims them to the cell.
        /// </summary>
        private void DrawHatchedBackground(DrawingContext context, Rect cellBounds, Color backColor, Color hatchColor, double spacing = 6)
        {
            // fond plein dans la couleur d'origine
            context.DrawRectangle(new SolidColorBrush(backColor), null, cellBounds);

            Pen pen = new Pen(new SolidColorBrush(hatchColor));

            // lignes diagonales assombries
            using (DrawingContext.PushedState state = context.PushClip(cellBounds))
            {
                double start = cellBounds.X - cellBounds.Height - 1;
                double end = cellBounds.X + cellBounds.Width + 1;

                for (double x = start; x < end; x += spacing)
                {
                    Point p1 = new Point(x, cellBounds.Y + cellBounds.Height);
                    Point p2 = new Point(x + cellBounds.Height, cellBounds.Y + 1);

                    context.DrawLine(pen, p1, p2);
                }
            }
        }

        /// <summary>
        /// Subtracts factor from each colour channel, stopping at 0, and forces full opacity: (180,
        /// 90, 40) with factor 100 becomes (80, 0, 0).
        /// </summary>
        internal static Color GetDarker(Color colorIn, byte factor)
        {
            return Color.FromArgb(255,
                                colorIn.R > factor ? (byte)(colorIn.R - factor) : (byte)0,
                                colorIn.G > factor ? (byte)(colorIn.G - factor) : (byte)0,
                                colorIn.B > factor ? (byte)(colorIn.B - factor) : (byte)0);
        }

        /// <summary>
        /// Overlays the pattern that marks structural relations: hatching and black borders for
        /// Equal, Parent and the invisible relations, diagonal lines for Child and the
        /// recursive-use relations. Other relations draw nothing here.
        /// </summary>
        private void DrawParentOrEqualOrInvisibleRelation(DrawingContext context,
            GalveNo.API.Matrix.DependencyRelation relation,
            CellBorder cellBorderOfInvisible,
            Rect cellBounds,
            int indexRow, int indexColumn,
            ComparisonState dependencyComparisonState)
        {
            bool IsDarkTheme = Application.Current?.RequestedThemeVariant == Avalonia.Styling.ThemeVariant.Dark;
            switch (relation)
            {
                case DependencyRelation.Equal:
                case DependencyRelation.Parent:
                case DependencyRelation.InvisibleParent:
                case DependencyRelation.InvisibleChild:
                    // The hatch is skipped for added, deleted or otherwise changed cells so their
                    // change markers stay visible.
                    if (dependencyComparisonState != API.Matrix.ComparisonState.Unmodified)
                    {
                        return;
                    }
                    // Because Render calls this after the weight text and change markers, the
                    // hatched fill covers anything drawn earlier in these cells.
                    var backColor = IsDarkTheme ? ColorsManager.GetCachedBrush(m_MatrixData.ExtendedData[indexRow, indexColumn].DefaultBackColorDark) : ColorsManager.GetCachedBrush(m_MatrixData.ExtendedData[indexRow, indexColumn].DefaultBackColorLight);
                    var hatchColor = GetDarker(backColor.Color, 100);
                    // In the dark theme the hatch uses the primary text colour instead of a
                    // darkened background.
                    if (IsDarkTheme) hatchColor = ColorsManager.TextPrimary.Color;
                    DrawHatchedBackground(context, cellBounds, backColor.Color, hatchColor);
                    if ((cellBorderOfInvisible & CellBorder.Left) == CellBorder.Left)
                    {
                        context.DrawLine(BlackPen, new Point(cellBounds.X, cellBounds.Y), new Point(cellBounds.X, cellBounds.Y + cellBounds.Height));
                    }
                    if ((cellBorderOfInvisible & CellBorder.Right) == CellBorder.Right)
                    {
                        context.DrawLine(BlackPen, new Point(cellBounds.X + cellBounds.Width, cellBounds.Y), new Point(cellBounds.X + cellBounds.Width, cellBounds.Y + cellBounds.Height));
                    }
                    if ((cellBorderOfInvisible & CellBorder.Up) == CellBorder.Up)
                    {
                        context.DrawLine(BlackPen, new Point(cellBounds.X, cellBounds.Y), new Point(cellBounds.X + cellBounds.Width, cellBounds.Y));
                    }
                    if ((cellBorderOfInvisible & CellBorder.Bottom) == CellBorder.Bottom)
                    {
                        context.DrawLine(BlackPen, new Point(cellBounds.X, cellBounds.Y + cellBounds.Height), new Point(cellBounds.X + cellBounds.Width, cellBounds.Y + cellBounds.Height));
                    }
                    break;

                case DependencyRelation.Child:
                case DependencyRelation.AUrecUseB:
                case DependencyRelation.BrecUseA:

                    // A top-left to bottom-right diagonal marks these relations; the recursive-use
                    // relations add the opposite diagonal, forming a cross.
                    context.DrawLine(darkPen, new Point(cellBounds.X, cellBounds.Y), new Point(cellBounds.X + CellSize, cellBounds.Y + CellSize));
                    context.DrawLine(lightPen, new Point(cellBounds.X, cellBounds.Y), new Point(cellBounds.X + CellSize, cellBounds.Y + CellSize));
                    context.DrawLine(lightPen, new Point(cellBounds.X, cellBounds.Y), new Point(cellBounds.X + CellSize, cellBounds.Y + CellSize));
                    if ((relation == DependencyRelation.AUrecUseB) || (relation == DependencyRelation.BrecUseA))
                    {
                        context.DrawLine(darkPen, new Point(cellBounds.X, cellBounds.Y + CellSize), new Point(cellBounds.X + CellSize, cellBounds.Y));
                        context.DrawLine(lightPen, new Point(cellBounds.X, cellBounds.Y + CellSize), new Point(cellBounds.X + CellSize, cellBounds.Y));
                        context.DrawLine(lightPen, new Point(cellBounds.X, cellBounds.Y + CellSize), new Point(cellBounds.X + CellSize, cellBounds.Y + 1)); //+ 1 --> problem at zoom 100
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws frontier lines on the right and bottom edges of a cell where its one-on-two flag
        /// differs from the neighbour's, so each shared edge is drawn by the cell to its left or
        /// above it. This reads the view's current matrix, not m_MatrixData, indexed [row, column].
        /// </summary>
        private void DrawOneOnTwoFrontier(DrawingContext context, int indexColumn, int indexRow, Rect cellBounds)
        {
            bool onCurrentOneOn2 = m_MatrixView.m_currentMatrix.ExtendedData[indexRow, indexColumn].IsOneOnTwoFalse;
            bool onNeigbourBottomOneOn2 = false;
            // The last row and last column have no neighbour; the neighbour value then stays
            // false, so an edge line is drawn there only when the current cell's flag is set.
            if (indexRow < (m_MatrixView.m_currentMatrix.ExtendedData.GetLength(0) - 1))
                onNeigbourBottomOneOn2 = (onCurrentOneOn2 ?
                    m_MatrixView.m_currentMatrix.ExtendedData[indexRow + 1, indexColumn].IsOneOnTwoTrue
                    : m_MatrixView.m_currentMatrix.ExtendedData[indexRow + 1, indexColumn].IsOneOnTwoFalse);
            bool onNeigbourRightOneOn2 = false;
            if (indexColumn < (m_MatrixView.m_currentMatrix.ExtendedData.GetLength(1) - 1))
                onNeigbourRightOneOn2 = (onCurrentOneOn2 ?
                    m_MatrixView.m_currentMatrix.ExtendedData[indexRow, indexColumn + 1].IsOneOnTwoTrue
                    : m_MatrixView.m_currentMatrix.ExtendedData[indexRow, indexColumn + 1].IsOneOnTwoFalse);

            if (onCurrentOneOn2 != onNeigbourRightOneOn2)
            {
                context.DrawLine(OneOnTwoBorderLinePen, new Point(cellBounds.X + CellSize, cellBounds.Y), new Point(cellBounds.X + CellSize, cellBounds.Y + CellSize));
            }
            if (onCurrentOneOn2 != onNeigbourBottomOneOn2)
            {
                // The bottom line stops one pixel short of the right edge.
                context.DrawLine(OneOnTwoBorderLinePen, new Point(cellBounds.X, cellBounds.Y + CellSize), new Point(cellBounds.X + CellSize - 1, cellBounds.Y + CellSize));
            }
        }

        /// <summary>
        /// Fills a triangle in the top-right corner: for a 20-pixel cell its corners are (x+20, y),
        /// (x+8, y) and (x+20, y+12).
        /// </summary>
        private void DrawUpperRightCorner(DrawingContext context, Rect cellBounds)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext sgc = streamGeometry.Open())
            {
                sgc.BeginFigure(new Point(cellBounds.X + cellBounds.Width, cellBounds.Y), true);
                sgc.LineTo(new Point(cellBounds.X + cellBounds.Width / 2 - 2, cellBounds.Y));
                sgc.LineTo(new Point(cellBounds.X + cellBounds.Width, cellBounds.Y + cellBounds.Width / 2 + 2));
                sgc.EndFigure(true);
            }
            context.DrawGeometry(DependenciesAddedOrDeletedColor, null, streamGeometry);
        }

        public override void Render(DrawingContext context)
        {
            base.Render(context);
            // Clearing first keeps hit testing in step with the cells of this frame only; cells
            // scrolled out of the visible ranges can no longer be hovered or clicked.
            CellDataRects.Clear();

            Rect defaultBack2 = new Rect(0, 0, Bounds.Width, Bounds.Height);
            // Covers the whole control so areas outside the visible cell ranges show the matrix
            // background.
            context.FillRectangle(ColorsManager.MatrixBackground, defaultBack2);

            for (int indexRow = visibleRowStart; indexRow < visibleRowEnd; indexRow++)
            {
                for (int indexColumn = visibleColumnStart; indexColumn < visibleColumnEnd; indexColumn++)
                {
                    // Cells are placed at absolute positions from their indexes, matching the
                    // full-size layout returned by MeasureOverride.
                    double x = indexColumn * CellSize;
                    double y = indexRow * CellSize;

                    CellData cellData = m_MatrixData.Data[indexColumn, indexRow];

                    Rect cellBounds = new Rect(x, y, CellSize, CellSize);
                    // Layers are drawn in order: background, change markers, weight text,
                    // frontiers, relation pattern, then cycle borders on top.
                    FillBackground(context, cellData.Relation, cellData.Weight, cellBounds, indexColumn, indexRow);

                    // Hit testing uses only rectangles stored here during rendering; the table is
                    // rebuilt from the cells drawn in each frame.
                    CellDataRects[cellBounds] = cellData;

                    if (cellData.DependencyComparisonState == ComparisonState.Added ||
                        cellData.DependencyComparisonState == ComparisonState.Deleted)
                    {
                        DrawUpperRightCorner(context, cellBounds);
                    }

                    if (
                        (cellData.DependencyComparisonState == ComparisonState.Deleted) ||
                        (cellData.DependencyComparisonState == ComparisonState.Added))
                    {
                        DrawAddedOrDeletedSign(context, cellBounds, cellData.DependencyComparisonState);
                    }

                    // Only cells with a weight show a number; a weight of 0 is still drawn.
                    if (cellData.Weight != null)
                        DrawTextCentered(context, cellData.Weight.Value.ToString(), x, y, CellSize);

                    DrawOneOnTwoFrontier(context, indexColumn, indexRow, cellBounds);

                    DrawParentOrEqualOrInvisibleRelation(
                        context,
                        cellData.Relation,
                        cellData.CellBorderOfInvisible,
                        cellBounds,
                        indexRow, indexColumn,
                        cellData.DependencyComparisonState);

                    // No dash style is passed for cycle borders.
                    DrawCellBorderOfCycles(context, cellBounds, cellData.CellBorderOfCycles, null, cellData.Cycle, indexColumn, indexRow);
                }
            }
        }

        /// <summary>
        /// Shrinks the font for long numbers so they fit the cell: with fontSize 14, three
        /// characters give 11, four give 9 and five give 8 after truncation; other lengths keep the
        /// full size.
        /// </summary>
        private int GetAdaptedFontSize(string text)
        {
            if (text.Length == 3)
                return (int)(fontSize * 0.8);
            else if (text.Length == 4)
                return (int)(fontSize * 0.7);
            else if (text.Length == 5)
                return (int)(fontSize * 0.6);

            return fontSize;
        }

        /// <summary>
        /// Draws text in white Arial centred inside the square of side size whose top-left corner
        /// is (x, y), using the measured width and height of the formatted text.
        /// </summary>
        private void DrawTextCentered(DrawingContext ctx, string text, double x, double y, double size)
        {
            var formatted = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface("Arial"),
                GetAdaptedFontSize(text),
                whitePen
            );
            formatted.TextAlignment = TextAlignment.Center;

            ctx.DrawText(formatted, new Point(
                x + (size - formatted.Width) / 2,
                y + (size - formatted.Height) / 2));
        }
    }
}
