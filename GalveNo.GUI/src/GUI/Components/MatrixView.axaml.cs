/*
 * Hosts a dependency matrix with separate column-header and row-header panes, and shows details
 * about the cell or header under focus. The constructor hands each header renderer and the matrix
 * renderer its overlay element and a back reference to this view, sets the initial splitter sizes,
 * and keeps the three ScrollViewers moving together. The weight and binding check boxes act as
 * exclusive pairs and pass the choice to the application's PlatformProxy. The info text is built
 * from inline runs; it counts relations along a row or column of m_currentMatrix.Data, which is
 * indexed [column, row]. ShowSpinner is called when the binding changes, and hiding it is left to
 * callers of HideSpinner.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using CommandLine;
using GalveNo.API.CodeModel;
using GalveNo.API.Localization;
using GalveNo.API.Matrix;
using GalveNo.CodeModel;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class MatrixView : UserControl
    {
        private bool m_IsInitialized = false;
        private double _lastRowHeaderWidth = -1;
        private int fontSize = 0;
        private const double ZoomStep = 1.1;
        private const int ZoomAnimationDuration = 150;
        private const int AnimationFrames = 10;
        private const double FontScale = 0.6;
        /// <summary>
        /// Re-entrancy guard shared by the three ScrollChanged handlers. Setting one viewer's
        /// Offset can raise ScrollChanged on another, and without this flag each handler would
        /// write back into the one that started the change.
        /// </summary>
        bool isSyncing = false;
        private int CellSize = 20;
        private int MinCellSize = 5;
        private int MaxCellSize = 60;
        /// <summary>
        /// Must be assigned before GetHelpForRow, GetHelpForColumn or SetDependenciesInfo run,
        /// since they read its Data array without a null check.
        /// </summary>
        public MatrixData m_currentMatrix;
        int zoomFacotr = 19;
        public MatrixView()
        {
            this.InitializeComponent();
            // These assignments use named controls that InitializeComponent has just created, so
            // they must stay after it.
            ColumnHeader.ColumnHeaderOverlay = ColumnHeaderOverlay;
            RowHeader.RowHeaderOverlay = RowHeaderOverlay;
            matrix.SubMatrixHeaderOverlay = SubMatrixOverlay;
            ColumnHeader.SetMatrixView(this);
            RowHeader.SetMatrixView(this);
            matrix.SetMatrixView(this);
            // The header band starts 200 high and 260 wide, and the row and column at index 2 take
            // the remaining space as star sizes.
            SplitterGrid.RowDefinitions[0].Height = new GridLength(200);
            SplitterGrid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
            SplitterGrid.ColumnDefinitions[0].Width = new GridLength(260);
            SplitterGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);

            // The main viewer drives both headers: its X goes to the column header, its Y goes to
            // the row header, and the other axis of each header is pinned to 0.
            scrollViewer.ScrollChanged += (_, _) =>
            {
                if (isSyncing) return;
                isSyncing = true;

                // mirror scrollViewer onto the two outer overlay ScrollViewers
                columnScrollViewer.Offset = new Vector(scrollViewer.Offset.X, 0);
                rowScrollViewer.Offset = new Vector(0, scrollViewer.Offset.Y);
                UpdateViewport();
                isSyncing = false;
            };

            // Row-header scrolling feeds back only the vertical offset and keeps the main viewer's
            // current X.
            rowScrollViewer.ScrollChanged += (_, _) =>
            {
                if (isSyncing) return;
                isSyncing = true;

                scrollViewer.Offset = new Vector(scrollViewer.Offset.X, rowScrollViewer.Offset.Y);

                // update viewport for row‐header renderer
                UpdateVerticalViewport();
                isSyncing = false;
            };

            // Column-header scrolling feeds back only the horizontal offset and keeps the main
            // viewer's current Y.
            columnScrollViewer.ScrollChanged += (_, _) =>
            {
                if (isSyncing) return;
                isSyncing = true;

                scrollViewer.Offset = new Vector(columnScrollViewer.Offset.X, scrollViewer.Offset.Y);

                // update viewport for column‐header renderer
                UpdateHorizontalViewport();
                isSyncing = false;
            };

            // Each handler acts only when its box becomes checked. The handler then clears the
            // partner box, and the partner's own handler ignores the unchecked state, so the pair
            // does not bounce.
            DirectCheck.IsCheckedChanged += DirectCheck_IsCheckedChanged;
            IndirectCheck.IsCheckedChanged += IndirectCheck_IsCheckedChanged;
            DontBindCheck.IsCheckedChanged += DontBindCheck_IsCheckedChanged;
            BindCheck.IsCheckedChanged += BindCheck_IsCheckedChanged;
        }

        /// <summary>
        /// Reads IsChecked.Value, which assumes a two-state box; a null IsChecked would throw. The
        /// spinner is shown before the synchronous proxy call that follows.
        /// </summary>
        private void BindCheck_IsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (BindCheck.IsChecked.Value)
            {
                ShowSpinner();
                CCApplication.GetInstance().PlatformProxy.SetBinding();
                DontBindCheck.IsChecked = false;
            }
        }

        /// <summary>
        /// Mirror of BindCheck_IsCheckedChanged: it requests no binding and clears BindCheck.
        /// </summary>
        private void DontBindCheck_IsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (DontBindCheck.IsChecked.Value)
            {
                ShowSpinner();
                CCApplication.GetInstance().PlatformProxy.SetBindingNone();
                BindCheck.IsChecked = false;
            }
        }

        /// <summary>
        /// The label uses the localized text, but the proxy receives the unlocalized key string, so
        /// the two must stay in step with DirectCheck's key.
        /// </summary>
        private void IndirectCheck_IsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (IndirectCheck.IsChecked.Value)
            {
                DirectCheck.IsChecked = false;
                DepthText.Text = Localization.Loc("Direct & indirect depth of use");
                DepthImage.Source = BitmapManager.IndirectDepth;
                IndirectCheck.IsChecked = true;
                DirectCheck.IsChecked = false;
                CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct & indirect depth of use");
            }
            else
            {

            }
        }

        /// <summary>
        /// Selects the direct weight mode. Clearing IndirectCheck re-enters its handler, which only
        /// acts on the checked state.
        /// </summary>
        private void DirectCheck_IsCheckedChanged(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (DirectCheck.IsChecked.Value)
            {
                IndirectCheck.IsChecked = false;
                DepthText.Text = Localization.Loc("Direct: # methods");
                DepthImage.Source = BitmapManager.NodeIcon_MethodPublic;
                CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct: # methods");
            }
            else
            {

            }
        }

        /// <summary>
        /// Besides showing the spinner, this invalidates it and forces a layout pass, so it is
        /// measured and arranged before the caller continues with blocking work.
        /// </summary>
        public void ShowSpinner()
        {
            SpinnerBorder.IsVisible = true;
            Spinner.IsActive = true;
            Spinner.InvalidateVisual();
            SpinnerBorder.InvalidateVisual();
            Spinner.UpdateLayout();
            SpinnerBorder.UpdateLayout();
        }

        /// <summary>
        /// Dimension 0 of the array is columns, so a row is read by walking every column at a fixed
        /// row index. For example, a [3,4] array gives a row of 3 cells.
        /// </summary>
        public CellData[] GetRow(CellData[,] cells, int rowIndex)
        {
            int columns = cells.GetLength(0); // Number of columns
            CellData[] row = new CellData[columns];

            for (int col = 0; col < columns; col++)
            {
                row[col] = cells[col, rowIndex];
            }

            return row;
        }

        public CellData[] GetColumn(CellData[,] cells, int colIndex)
        {
            // Dimension 1 is rows, so a [3,4] array gives a column of 4 cells for any colIndex
            // from 0 to 2.
            int rows = cells.GetLength(1); // Number of rows
            CellData[] col = new CellData[rows];

            for (int row = 0; row < rows; row++)
            {
                col[row] = cells[colIndex, row];
            }

            return col;
        }

        /// <summary>
        /// Adds to the caller's counters rather than resetting them, and any relation other than
        /// the three listed is ignored. For example, cells AUsesB, AUsesB, AUsesBAndBUsesA and one
        /// unrelated cell add 2 to used and 1 to both.
        /// </summary>
        internal void GetHelpForRow(int index, ref int used, ref int usingme, ref int both)
        {
            var row = GetRow(m_currentMatrix.Data, index);
            foreach (var r in row)
            {
                switch (r.Relation)
                {
                    case DependencyRelation.AUsesB: used++; break;
                    case DependencyRelation.BUsesA: usingme++; break;
                    case DependencyRelation.AUsesBAndBUsesA: both++; break;
                }
            }
        }

        /// <summary>
        /// Same counting as GetHelpForRow, but along a column of Data.
        /// </summary>
        internal void GetHelpForColumn(int index, ref int used, ref int usingme, ref int both)
        {
            var col = GetColumn(m_currentMatrix.Data, index);
            foreach (var c in col)
            {
                switch (c.Relation)
                {
                    case DependencyRelation.AUsesB: used++; break;
                    case DependencyRelation.BUsesA: usingme++; break;
                    case DependencyRelation.AUsesBAndBUsesA: both++; break;
                }
            }
        }

        /// <summary>
        /// Writes only when the weight is present and non-zero; otherwise MatrixInfo keeps whatever
        /// text it already showed. The heading names NodeA, and the second line depends on the
        /// relation. For any other relation only the heading and a line break are written.
        /// </summary>
        public void SetCellDataInfo(CellData cellData)
        {
            if (cellData.Weight.HasValue && cellData.Weight.Value != 0)
            {

                MatrixInfo.Inlines.Clear();
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run("The "));
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeA.GetElementType()));
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" "));
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeA.Name) { FontWeight = FontWeight.Bold });
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());

                if (cellData.Relation == DependencyRelation.AUsesB)
                {
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("Use") + " "));
                    // Nullable ToString gives the plain number, and the padding spaces make the
                    // coloured background read as a badge around it.
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + cellData.Weight.ToString() + " ")
                    { Background = ColorsManager.CornflowerBlue, Foreground = Avalonia.Media.Brushes.White, FontWeight = FontWeight.Bold });
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + Localization.Loc("of the") + " "));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeB.GetElementType()) { FontWeight = FontWeight.Bold });
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" "));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeB.Name) { FontWeight = FontWeight.Bold });
                }

                else if (cellData.Relation == DependencyRelation.BUsesA)
                {
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("Used by") + " "));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + cellData.Weight.ToString() + " ")
                    { Background = ColorsManager.PassTag, Foreground = Avalonia.Media.Brushes.White, FontWeight = FontWeight.Bold });
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + Localization.Loc("of the") + " "));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeB.GetElementType()));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" "));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeB.Name) { FontWeight = FontWeight.Bold });
                }

                else if (cellData.Relation == DependencyRelation.AUsesBAndBUsesA)
                {
                    // A mutual dependency shows no weight badge, only the partner element's type
                    // and name.
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("has dependency cycle with the") + " "));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeB.GetElementType()));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" "));
                    MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(cellData.NodeB.Name) { FontWeight = FontWeight.Bold });
                }

                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());
            }
        }
        /// <summary>
        /// Rebuilds MatrixInfo for a whole header entry: a heading for the element, then counts
        /// over its row or column. The "Use" and "Used by" lines are always written, even at zero.
        /// The cycle line is added only when both is above zero. For example, used 3, usingme 1 and
        /// both 0 give two badges and no cycle line.
        /// </summary>
        public void SetDependenciesInfo(NodeBaseProxy xCodeElement, int index, bool isColumn)
        {
            // Counters start at zero here because the GetHelpFor methods only add to them.
            int used = 0;
            int usingme = 0;
            int both = 0;

            MatrixInfo.Inlines.Clear();
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("The") + " "));
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(xCodeElement.GetElementType()));
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" "));
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(xCodeElement.Name) { FontWeight = FontWeight.Bold });
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());

            // isColumn decides which slice of Data is scanned at the given index.
            if (isColumn)
                GetHelpForColumn(index, ref used, ref usingme, ref both);
            else
                GetHelpForRow(index, ref used, ref usingme, ref both);

            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("Use") + " "));
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + used.ToString() + " ")
            { Background = ColorsManager.CornflowerBlue, Foreground = Avalonia.Media.Brushes.White, FontWeight = FontWeight.Bold });

            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + Localization.Loc("Rows.")));
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("Used by") + " "));
            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + usingme.ToString() + " ")
            { Background = ColorsManager.PassTag, Foreground = Avalonia.Media.Brushes.White, FontWeight = FontWeight.Bold });

            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + Localization.Loc("Rows.")));
            if(both>0)
            {
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(Localization.Loc("With") + " "));
                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + both.ToString() + " ")
                { Background = ColorsManager.FailTag, Foreground = Avalonia.Media.Brushes.White, FontWeight = FontWeight.Bold });

                MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.Run(" " + Localization.Loc("dependency cycles.")));
            }

            MatrixInfo.Inlines.Add(new Avalonia.Controls.Documents.LineBreak());
        }


        /// <summary>
        /// Undoes ShowSpinner by deactivating and hiding it. Unlike ShowSpinner, it forces no
        /// layout pass.
        /// </summary>
        public void HideSpinner()
        {
            Spinner.IsActive = false;
            SpinnerBorder.IsVisible = false;
            Spinner.InvalidateVisual();
            SpinnerBorder.InvalidateVisual();
        }
    }
}
