/*
 * Runs the toolbar commands of a dependency matrix view and keeps its three parts, the column
 * header, the row header and the cell grid, in step. Most command handlers show a spinner and
 * forward a request to the platform proxy. UpdateMatrix is where this code hides the spinner again
 * and loads new headers, data and button states. Cell-weight handlers update the depth indicator
 * at once and then notify the proxy. Zoom animates a shared cell size and font size across all
 * three controls. The viewport methods turn scroll offsets into visible row and column index
 * ranges, which the headers and grid share so that only the visible slice is laid out.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using System;
using System.Threading.Tasks;
using GalveNo.API.Matrix;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public partial class MatrixView : UserControl
    {
        /// <summary>
        /// Shows the spinner and asks the proxy for a project-level matrix; the spinner stays up
        /// until UpdateMatrix is called, since that is the only place here that calls HideSpinner.
        /// </summary>
        private async void ViewProjects(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.ViewProjectsOnMatrix();
        }

        /// <summary>
        /// The button behind this handler is enabled by UpdateMatrix only when the two headers are
        /// equivalent, so triangularizing always works on a square matrix with matching axes.
        /// </summary>
        private async void Triangularize(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.Triangularize();
        }

        private async void RemoveEmptyRows(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.RemoveEmptyRows();
        }

        private async void RemoveEmptyColumns(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.RemoveEmptyColumns();
        }

        /// <summary>
        /// Asks the proxy for a single command that removes both empty rows and empty columns,
        /// rather than running the two separate row and column commands one after the other.
        /// </summary>
        private async void RemoveEmptyRowsColumns(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.RemoveEmptyRowsColumns();
        }
        
        private async void RemoveThirdPartyRows(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.RemoveThirdPartyRows();
        }
        
        private async void RemoveApplicationRows(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.RemoveApplicationRows();
        }


        /// <summary>
        /// Swapping is enabled only when the headers differ, which is exactly the opposite of the
        /// condition for the triangularize button.
        /// </summary>
        private async void SwapHeaders(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.SwapHeaders();
        }

        private async void CopyVerticalToHorizontal(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.CopyMatrixVerticalToHorizontal();
        }

        private async void CopyHorizontalToVertical(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.CopyMatrixHorizontalToVertical();
        }

        /// <summary>
        /// Undo and redo availability come from IsUndoItemAvailable and IsRedoItemAvailable in the
        /// last MatrixData passed to UpdateMatrix, not from any state kept in this control.
        /// </summary>
        private async void OnUndo(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.OnMatrixUndo();
        }

        private async void OnRedo(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.OnMatrixRedo();
        }

        /// <summary>
        /// Updates the label, icon and check marks before the proxy recomputes, so the choice shows
        /// at once; SetMatrixDepth later sets the same visuals from the returned weight mode, so
        /// the two must stay in agreement.
        /// </summary>
        private async void IndirectDepth(object sender, RoutedEventArgs e)
        {

            DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct & indirect depth of use");
            DepthImage.Source = BitmapManager.IndirectDepth;
            IndirectCheck.IsChecked = true;
            DirectCheck.IsChecked = false;

            // The proxy receives the untranslated key string, while only the label shows the
            // localized text, so this key must match what the proxy expects.
            CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct & indirect depth of use");
        }

        /// <summary>
        /// Every direct weight mode clears IndirectCheck and sets DirectCheck; the direct handlers
        /// differ only in their label, icon and the key passed to the proxy.
        /// </summary>
        private async void DirectNamespaces(object sender, RoutedEventArgs e)
        {
            DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # namespaces");
            DepthImage.Source = BitmapManager.NodeIcon_Namespace;
            IndirectCheck.IsChecked = false;
            DirectCheck.IsChecked = true;

            CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct: # namespaces");
        }

        private async void DirectTypes(object sender, RoutedEventArgs e)
        {
            DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # types");
            DepthImage.Source = BitmapManager.NodeIcon_ClassPublic;
            IndirectCheck.IsChecked = false;
            DirectCheck.IsChecked = true;

            CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct: # types");
        }

        private async void DirectMembers(object sender, RoutedEventArgs e)
        {
            DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # members");
            DepthImage.Source = BitmapManager.NodeIcon_MethodPublic;
            IndirectCheck.IsChecked = false;
            DirectCheck.IsChecked = true;

            CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct: # members");
        }

        private async void DirectMethods(object sender, RoutedEventArgs e)
        {
            DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # methods");
            DepthImage.Source = BitmapManager.NodeIcon_MethodPublic;
            IndirectCheck.IsChecked = false;
            DirectCheck.IsChecked = true;

            CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct: # methods");
        }

        private async void DirectFields(object sender, RoutedEventArgs e)
        {
            DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # fields");
            DepthImage.Source = BitmapManager.NodeIcon_FieldPublic;
            IndirectCheck.IsChecked = false;
            DirectCheck.IsChecked = true;

            CCApplication.GetInstance().PlatformProxy.OnCellWeightChanged("Direct: # fields");
        }


        /// <summary>
        /// The target is a multiple of the current size; for example, CellSize 20 with ZoomStep 2
        /// asks for 40, which AnimateZoom then clamps to the allowed range.
        /// </summary>
        private async void ZoomIn(object sender, RoutedEventArgs e)
        {
            await AnimateZoom(CellSize * ZoomStep);
        }

        private async void ZoomOut(object sender, RoutedEventArgs e)
        {
            await AnimateZoom(CellSize / ZoomStep);
        }

        /// <summary>
        /// Clamps the requested size, updates the zoom counter, then steps the cell and font sizes
        /// toward their targets over AnimationFrames frames, awaiting between frames so each step
        /// is drawn.
        /// </summary>
        private async Task AnimateZoom(double newSize)
        {
            double startSize = CellSize;
            double targetSize =
                Math.Clamp(newSize, MinCellSize, MaxCellSize);

            // When clamping leaves almost no change, for example when the size is already at
            // MaxCellSize, it returns early so the zoom counter is not changed for a zoom that did
            // nothing.
            if (Math.Abs(targetSize - startSize) < 0.1)
                return;

            // zoomFacotr moves by exactly one per effective zoom, however far clamping shortened
            // the step, and its value is shown in ZoomFactor.
            if (targetSize > startSize)
            {
                zoomFacotr = zoomFacotr + 1;
                ZoomFactor.Text = zoomFacotr.ToString();
            }
            else
            {
                zoomFacotr = zoomFacotr - 1;
                ZoomFactor.Text = zoomFacotr.ToString();
            }

            double startFontSize = fontSize;
            // The target font scales linearly with cell size, while the start value is read from
            // the fontSize field.
            double targetFontSize = targetSize * FontScale;

            for (int i = 1; i <= AnimationFrames; i++)
            {
                // t runs from 1/AnimationFrames up to exactly 1; EaseOutQuad turns 0.5 into 0.75,
                // so most of the change happens in the early frames.
                double t = (double)i / AnimationFrames;
                double easedT = EaseOutQuad(t);
                double currentSize = Lerp(startSize, targetSize, easedT);
                double currentFont = Lerp(startFontSize, targetFontSize, easedT);

                ApplyZoomStep(currentSize, currentFont);
                // Awaiting the delay hands control back to the UI thread between frames; the whole
                // animation takes about AnimationFrames times 15 ms.
                await Task.Delay(15); // allows UI to render
            }

            // Applies the exact targets once more after the loop, so the final state does not
            // depend on the floating-point result of the last eased step.
            ApplyZoomStep(targetSize, targetFontSize);
        }

        private void ApplyZoomStep(double cellSize, double fontSize)
        {
            // CellSize is an integer, so each step is rounded, for example 22.6 becomes 23, and
            // the same value goes to all three controls so that the headers line up with the
            // cells.
            CellSize = (int)Math.Round(cellSize);

            ColumnHeader.CellSize = CellSize;
            RowHeader.CellSize = CellSize;
            matrix.CellSize = CellSize;

            ColumnHeader.FontSize = fontSize;
            RowHeader.FontSize = fontSize;
            matrix.FontSize = fontSize;
            RefreshMatrix();

        }

        /// <summary>
        /// Linear interpolation: t of 0 gives a and t of 1 gives b; Lerp(20, 40, 0.75) returns 35.
        /// </summary>
        private double Lerp(double a, double b, double t)
            => a + (b - a) * t;

        /// <summary>
        /// Maps 0 to 0 and 1 to 1, with a slope that falls from 2 to 0, so the motion slows as it
        /// nears the target.
        /// </summary>
        private double EaseOutQuad(double t)
            => t * (2 - t);

        private async void ViewApplicationProjects(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.ViewApplicationProjectsOnMatrix();
        }

        private async void ViewNamespaces(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.ViewNamespacesOnMatrix();
        }

        private async void ViewApplicationNamespaces(object sender, RoutedEventArgs e)
        {
            ShowSpinner();
            CCApplication.GetInstance().PlatformProxy.ViewApplicationNamespacesOnMatrix();
        }

        /// <summary>
        /// Invalidates measure, arrange and visual on the headers and the grid, so a size change
        /// reaches layout as well as drawing.
        /// </summary>
        public void RefreshMatrix()
        {
            ColumnHeader.InvalidateArrange();
            ColumnHeader.InvalidateMeasure();
            ColumnHeader.InvalidateVisual();
            RowHeader.InvalidateArrange();
            RowHeader.InvalidateMeasure();
            RowHeader.InvalidateVisual();
            matrix.InvalidateArrange();
            matrix.InvalidateMeasure();
            matrix.InvalidateVisual();
        }

        /// <summary>
        /// Computes both visible ranges from the scroll position. For example, scrollX 95, viewport
        /// width 200 and CellSize 20 give a column start of 4 and an end of Ceiling(295 / 20) = 15,
        /// capped at Columns.Count.
        /// </summary>
        public void UpdateViewport()
        {
            // === Horizontal viewport ===
            double scrollX = scrollViewer.Offset.X;
            double viewportWidth = scrollViewer.Viewport.Width;

            Rect columnViewport = new Rect(
                scrollX,
                0,
                viewportWidth,
                ColumnHeader.Bounds.Height);

            // When the header has no columns yet, the previous visible range is kept, but the grid
            // below is still invalidated.
            if (ColumnHeader.Columns != null)
            {
                ColumnHeader.visibleColumnStart = Math.Max(
                    0,
                    (int)(columnViewport.X / CellSize));

                // Ceiling keeps a partly visible last column in the range, and Min stops the end
                // from going past the column count.
                ColumnHeader.visibleColumnEnd = Math.Min(
                    ColumnHeader.Columns.Count,
                    (int)Math.Ceiling(columnViewport.Right / CellSize));

                // The grid copies the header's range so that cells and headers draw the same
                // slice.
                matrix.visibleColumnStart = ColumnHeader.visibleColumnStart;
                matrix.visibleColumnEnd = ColumnHeader.visibleColumnEnd;

                ColumnHeader.InvalidateArrange();
                ColumnHeader.InvalidateMeasure();
                ColumnHeader.InvalidateVisual();
            }

            // === Vertical viewport ===
            double scrollY = scrollViewer.Offset.Y;
            double viewportHeight = scrollViewer.Viewport.Height;

            Rect rowViewport = new Rect(
                0,
                scrollY,
                RowHeader.Bounds.Width,
                viewportHeight);

            if (RowHeader.Rows != null)
            {
                RowHeader.visibleRowStart = Math.Max(
                    0,
                    (int)(rowViewport.Y / CellSize));

                // Same rule for rows: scrollY 50, height 100 and CellSize 20 give start 2 and end
                // Ceiling(150 / 20) = 8, capped at Rows.Count.
                RowHeader.visibleRowEnd = Math.Min(
                    RowHeader.Rows.Count,
                    (int)Math.Ceiling(rowViewport.Bottom / CellSize));

                matrix.visibleRowStart = RowHeader.visibleRowStart;
                matrix.visibleRowEnd = RowHeader.visibleRowEnd;

                RowHeader.InvalidateArrange();
                RowHeader.InvalidateMeasure();
                RowHeader.InvalidateVisual();
            }

            // Inform matrix to measure and arrange using latest info
            matrix.InvalidateArrange();
            matrix.InvalidateMeasure();
            matrix.InvalidateVisual();
        }


        /// <summary>
        /// Horizontal half of UpdateViewport, for changes that move only the columns; it leaves the
        /// row range as it is.
        /// </summary>
        public void UpdateHorizontalViewport()
        {
            // === Horizontal viewport (columns) ===
            double scrollX = scrollViewer.Offset.X;
            double viewportWidth = scrollViewer.Viewport.Width;

            // Create a horizontal viewport rectangle
            Rect columnViewport = new Rect(
                scrollX,
                0,
                viewportWidth,
                ColumnHeader.Bounds.Height);

            if (ColumnHeader.Columns != null)
            {
                // Compute visible column range
                ColumnHeader.visibleColumnStart = Math.Max(
                    0,
                    (int)(columnViewport.X / CellSize));

                ColumnHeader.visibleColumnEnd = Math.Min(
                    ColumnHeader.Columns.Count,
                    (int)Math.Ceiling(columnViewport.Right / CellSize));

                // Sync with the matrix
                matrix.visibleColumnStart = ColumnHeader.visibleColumnStart;
                matrix.visibleColumnEnd = ColumnHeader.visibleColumnEnd;

                // Trigger re-layout and re-render
                ColumnHeader.InvalidateArrange();
                ColumnHeader.InvalidateMeasure();
                ColumnHeader.InvalidateVisual();
            }

            // Notify matrix to re-layout with new visible range
            matrix.InvalidateArrange();
            matrix.InvalidateMeasure();
            matrix.InvalidateVisual();
        }

        /// <summary>
        /// Vertical half of UpdateViewport; it recomputes only the row range and leaves the column
        /// range untouched.
        /// </summary>
        public void UpdateVerticalViewport()
        {
            // === Vertical viewport (rows) ===
            double scrollY = scrollViewer.Offset.Y;
            double viewportHeight = scrollViewer.Viewport.Height;

            // Create a vertical viewport rectangle
            Rect rowViewport = new Rect(
                0,
                scrollY,
                RowHeader.Bounds.Width,
                viewportHeight);

            if (RowHeader.Rows != null)
            {
                // Compute visible row range
                RowHeader.visibleRowStart = Math.Max(
                    0,
                    (int)(rowViewport.Y / CellSize));

                RowHeader.visibleRowEnd = Math.Min(
                    RowHeader.Rows.Count,
                    (int)Math.Ceiling(rowViewport.Bottom / CellSize));

                // Sync with the matrix
                matrix.visibleRowStart = RowHeader.visibleRowStart;
                matrix.visibleRowEnd = RowHeader.visibleRowEnd;

                // Trigger re-layout and re-render
                RowHeader.InvalidateArrange();
                RowHeader.InvalidateMeasure();
                RowHeader.InvalidateVisual();
            }

            // Notify matrix to re-layout with new visible range
            matrix.InvalidateArrange();
            matrix.InvalidateMeasure();
            matrix.InvalidateVisual();
        }

        /// <summary>
        /// Hides the spinner even when matrixData is null; in that case the previously shown
        /// matrix, buttons and depth indicator stay as they are.
        /// </summary>
        public void UpdateMatrix(MatrixData matrixData)
        {
            HideSpinner();

            if (matrixData != null)
            {
                m_currentMatrix = matrixData;

                // Headers are loaded before UpdateViewport runs, because the visible ranges are
                // capped by the new header row and column counts.
                ColumnHeader.SetHeader(matrixData.HorizontalHeader);
                RowHeader.SetHeader(matrixData.VerticalHeader);
                matrix.SetMatrixData(matrixData);


                SetMatrixDepth(matrixData.MatrixWeightMode);
                SetBindingMode(matrixData.MatrixBindingMode);

                TriangularizeButton.IsEnabled = matrixData.IsHeadersEquivalent;
                SwapButton.IsEnabled = !matrixData.IsHeadersEquivalent;
                UndoButton.IsEnabled = matrixData.IsUndoItemAvailable;
                RedoButton.IsEnabled = matrixData.IsRedoItemAvailable;

                // Runs last, so the visible ranges are computed against the new headers and the
                // current CellSize.
                UpdateViewport();
            }
        }

        /// <summary>
        /// Maps a weight mode to the same label, icon and check marks that the matching click
        /// handler sets; any mode not listed leaves the display unchanged.
        /// </summary>
        public void SetMatrixDepth(MatrixWeightMode matrixWeightMode)
        {
            if (matrixWeightMode == MatrixWeightMode.DirectAndIndirectUsers)
            {
                DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct & indirect depth of use");
                DepthImage.Source = BitmapManager.IndirectDepth;
                IndirectCheck.IsChecked = true;
                DirectCheck.IsChecked = false;
            }
            else if (matrixWeightMode == MatrixWeightMode.NamespaceLocUsers)
            {
                DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # namespaces");
                DepthImage.Source = BitmapManager.NodeIcon_Namespace;
                IndirectCheck.IsChecked = false;
                DirectCheck.IsChecked = true;
            }
            else if (matrixWeightMode == MatrixWeightMode.TypeUsers)
            {
                DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # types");
                DepthImage.Source = BitmapManager.NodeIcon_ClassPublic;
                IndirectCheck.IsChecked = false;
                DirectCheck.IsChecked = true;
            }
            else if (matrixWeightMode == MatrixWeightMode.MemberUsers ||
                matrixWeightMode == MatrixWeightMode.Null)
            {
                DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # members");
                DepthImage.Source = BitmapManager.NodeIcon_MethodPublic1;
                IndirectCheck.IsChecked = false;
                DirectCheck.IsChecked = true;
            }
            else if (matrixWeightMode == MatrixWeightMode.MethodUsers)
            {
                DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # methods");
                DepthImage.Source = BitmapManager.NodeIcon_MethodPublic;
                IndirectCheck.IsChecked = false;
                DirectCheck.IsChecked = true;
            }
            else if (matrixWeightMode == MatrixWeightMode.FieldUsers)
            {
                DepthText.Text = GalveNo.API.Localization.Localization.Loc("Direct: # fields");
                DepthImage.Source = BitmapManager.NodeIcon_FieldPublic;
                IndirectCheck.IsChecked = false;
                DirectCheck.IsChecked = true;
            }
        }

        public void SetBindingMode(MatrixBindingMode matrixBindingMode)
        {
        }

        /// <summary>
        /// Only the first call shows the spinner and requests a matrix from the proxy; later calls
        /// do nothing except set the flag again.
        /// </summary>
        public  void Init()
        {
            if (!m_IsInitialized)
            {
                ShowSpinner();
                CCApplication.GetInstance().PlatformProxy.UpdateMatrix();
            }

            m_IsInitialized = true;
        }
    }
}
