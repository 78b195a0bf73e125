using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media.Imaging;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using LoadingIndicators.Avalonia;
using GalveNo.GUI;
using GalveNo.GUI.Components;
using GalveNo.Helpers;
using GalveNo.API.CodeModel;
using GalveNo.API.Graph;
using GalveNo.API.Localization;
using Avalonia.Controls.Primitives;
using System.Net.Http.Json;
using Avalonia.Layout;
using Avalonia.VisualTree;
using AvaloniaGraphControl;
using AvaloniaEdit.Utils;
using IxlaVel.Windows;
using Avalonia.Platform.Storage;
using GalveNo.CodeModel;
using Newtonsoft.Json;
using GraphData = GalveNo.API.Graph.GraphData;

namespace GalveNo.GUI.Components
{
    public partial class CallGraph : UserControl
    { 
        public async void ExportToPng(object sender, RoutedEventArgs e)
        {
            if (GalveNo.CodeModel.CCApplication.IsBrowser)
            {
                await MessageBox.Show(this, "Info",
                    "This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App", MessageKind.Info);
                return;
            }

            var topLevel = TopLevel.GetTopLevel(this);
            var storageProvider = topLevel?.StorageProvider;
            if (storageProvider != null)
            {
                var file = await storageProvider.SaveFilePickerAsync(
                    new FilePickerSaveOptions
                    {
                        Title = Localization.Loc("Save Graph As"),
                        SuggestedFileName = "graph.png",
                        FileTypeChoices =
                        [
                            new FilePickerFileType("PNG Image") { Patterns = ["*.png"] }
                        ],
                        DefaultExtension = "png"
                    });
                if (file != null)
                {
                    string path = file.Path.LocalPath;
                    await ExportGraphToPng(graph, path);
                }
            }
        }

        public async Task ExportGraphToPng(Control control, string outputPath)
        {
            var pixelSize = new PixelSize((int)control.Bounds.Width, (int)control.Bounds.Height);
            var dpi = new Vector(96, 96); // Standard 96 DPI for screen-resolution PNG

            using var bitmap = new RenderTargetBitmap(pixelSize, dpi);
            
            // Render the canvas visual into the bitmap
            bitmap.Render(control);

            // Save to disk
            bitmap.Save(outputPath);
        }

        private async void ResetZoom()
        {
            var layoutBounds = graph.Bounds;

            // 1. Force the Canvas to fit the graph perfectly (1:1 scale)
            GraphCanvas.Width = layoutBounds.Width;
            GraphCanvas.Height = layoutBounds.Height;

            // 2. Reset the visual zoom
            _zoomTransform.ScaleX = 1f;
            _zoomTransform.ScaleY = 1f;

            // 3. Re-center the visible area
            double centerX = ScrollViewer1.Offset.X + (ScrollViewer1.Viewport.Width / 2f);
            double centerY = ScrollViewer1.Offset.Y + (ScrollViewer1.Viewport.Height / 2f);

            double logicalCenterX = centerX / _zoomTransform.ScaleX;
            double logicalCenterY = centerY / _zoomTransform.ScaleY;

            ScrollViewer1.Offset = new Avalonia.Vector(
                logicalCenterX - (ScrollViewer1.Viewport.Width / 2f),
                logicalCenterY - (ScrollViewer1.Viewport.Height / 2f)
            );

            GraphCanvas.InvalidateMeasure();
            GraphCanvas.InvalidateVisual();
        }

        private void Graph_PointerPressed(object sender, Avalonia.Input.PointerPressedEventArgs e)
        {

        }

        private void BackupOriginalGraph()
        { 
            if (_originalEdges == null)
                _originalEdges = graph.Graph.Edges.Select(e => new AvaloniaGraphControl.Edge(e.Tail, e.Head)).ToList();
        }

        private void ReloadOriginalGraph()
        {
            if (_originalEdges == null)
                return;

            graph.Graph.Edges.Clear();

            foreach (var edge in _originalEdges)
                graph.Graph.Edges.Add(edge);

            graph.InvalidateVisual();
        }

        private Border? SearchCodeEntity(int codeEntity)
        {
            foreach (Control control in graph.GetVisualDescendants())
            {
                if (GetBorderForNode(control) is not { } border)
                    continue;

                if (border.Tag is GraphNode model)
                {
                    if (model.ID == codeEntity)
                        return border;
                }
            }

            return null;
        }

        private Border? Search(string text)
        {
            foreach (Control control in graph.GetVisualChildren())
            {
                if (GetBorderForNode(control) is not { } border)
                    continue;

                if (border.Tag is GraphNode model)
                {
                    if (model.Name.Contains(text))
                        return border;
                }
            }

            return null;
        }

        private async Task LockHighlight(Border border)
        {
            if (LockedBorder is not null)
                LockedBorder.Background = GetNormalNodeColor();

            LockedBorder = border;
            border.Background = ColorsManager.SelectedNode;

            await Task.Delay(2000);
        }

        private void CenterNode(Border nodeBorder)
        {
            if (graph == null || nodeBorder == null || ScrollViewer1 == null)
                return;

            // Step 1: Get node’s position relative to the Canvas
            if (nodeBorder.TranslatePoint(new(0, 0), GraphCanvas) is not { } nodePositionInCanvas)
                return;

            var nodeBounds = nodeBorder.Bounds;

            // Node’s center coordinates
            // nodePositionInCanvas is the top-left corner of the node
            // nodeBounds.Width and nodeBounds.Height are the node’s size
            double nodeCenterX = nodePositionInCanvas.X + nodeBounds.Width / 2;
            double nodeCenterY = nodePositionInCanvas.Y + nodeBounds.Height / 2;

            // Make sure it fits
            double targetScrollX = nodeCenterX - ScrollViewer1.Viewport.Width / 2;
            double targetScrollY = nodeCenterY - ScrollViewer1.Viewport.Height / 2;

            // Clamp it to ensure it doesn't scroll out of bounds
            double maxScrollX = Math.Max(0, GraphCanvas.Width - ScrollViewer1.Viewport.Width);
            double maxScrollY = Math.Max(0, GraphCanvas.Height - ScrollViewer1.Viewport.Height);

            targetScrollX = Math.Clamp(targetScrollX, 0, maxScrollX);
            targetScrollY = Math.Clamp(targetScrollY, 0, maxScrollY);

            // Apply scroll offset
            ScrollViewer1.Offset = new(targetScrollX, targetScrollY);
            LockHighlight(nodeBorder);
        }

        private void CenterGraph()
        {
            if (GraphCanvas == null || ScrollViewer1 == null)
                return;

            HideSpinner();
            Avalonia.Threading.Dispatcher.UIThread.Post(() =>
            {                
                var extent = ScrollViewer1.Extent;
                var viewport = ScrollViewer1.Viewport;

                if (extent.Width <= 0 || extent.Height <= 0)
                    return; // nothing to scroll yet

                // Compute the scrollable area (actual content size minus visible viewport)
                double centerX = Math.Max((extent.Width - viewport.Width) / 2, 0);
                double centerY = Math.Max((extent.Height - viewport.Height) / 2, 0);

                // Apply the offset
                ScrollViewer1.Offset = new Vector(centerX, centerY);
            }, Avalonia.Threading.DispatcherPriority.Render);
        }

        private async void InitializeGraph()
        {
            AvaloniaGraphControl.Graph graph2 = new();
            graph.Graph = graph2;
        }


#if false // generated from CallGraph.axaml
        [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
            }

            global::Avalonia.Controls.INameScope global___Avalonia_Controls_INameScope = global::Avalonia.Controls.NameScopeExtensions.FindNameScope(this);
            GraphContainer = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Grid>("GraphContainer");
            SaveToolBar = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.StackPanel>("SaveToolBar");
            SaveButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("SaveButton");
            LoadButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("LoadButton");
            ZoomInButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ZoomInButton");
            ZoomOutButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ZoomOutButton");
            ResetZoomButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ResetZoomButton");
            BackButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("BackButton");
            NextButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("NextButton");
            IssuesSwitch = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Primitives.ToggleButton>("IssuesSwitch");
            NbIssues = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("NbIssues");
            ShowInternalsButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ShowInternalsButton");
            ExportToMatrixButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ExportToMatrixButton");
            ExportToPngButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ExportToPngButton");
            ThirdPartySwitch = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Primitives.ToggleButton>("ThirdPartySwitch");
            DependencySwitch = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Primitives.ToggleButton>("DependencySwitch");
            MetricsSwitch = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Primitives.ToggleButton>("MetricsSwitch");
            CompactSwitch = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Primitives.ToggleButton>("CompactSwitch");
            TipsBar = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.StackPanel>("TipsBar");
            ShowColorMapButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ShowColorMapButton");
            TipsButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("TipsButton");
            NodeToSearch = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBox>("NodeToSearch");
            SearchPopup = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Primitives.Popup>("SearchPopup");
            codeSearch = global___Avalonia_Controls_INameScope?.Find<global::GalveNo.GUI.Components.CodeSearch>("codeSearch");
            GraphHeaderLabel = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Border>("GraphHeaderLabel");
            GraphHeaderWarning = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("GraphHeaderWarning");
            CenterContainer = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Grid>("CenterContainer");
            ScrollViewer1 = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.ScrollViewer>("ScrollViewer1");
            GraphCanvas = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Canvas>("GraphCanvas");
            graph = global___Avalonia_Controls_INameScope?.Find<global::AvaloniaGraphControl.GraphPanel>("graph");
            SpinnerBorder = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Border>("SpinnerBorder");
            Spinner = global___Avalonia_Controls_INameScope?.Find<global::LoadingIndicators.Avalonia.LoadingIndicator>("Spinner");
            bottomSplitter = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.GridSplitter>("bottomSplitter");
            IssuesPanel = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Border>("IssuesPanel");
            IssuesDataGrid = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.DataGrid>("IssuesDataGrid");
            splitter = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.GridSplitter>("splitter");
            DependenciesGrid = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Border>("DependenciesGrid");
            ElementBitmap = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Image>("ElementBitmap");
            ElementName = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("ElementName");
            NodeToolbar = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.StackPanel>("NodeToolbar");
            LevelButton = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("LevelButton");
            CurrentMaxLevelBox = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("CurrentMaxLevelBox");
            ShowShortestPath = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Button>("ShowShortestPath");
            UsedListdataGrid = global___Avalonia_Controls_INameScope?.Find<global::GalveNo.GUI.Components.CallGraph.QueryDataGrid>("UsedListdataGrid");
            UsingMeListdataGrid = global___Avalonia_Controls_INameScope?.Find<global::GalveNo.GUI.Components.CallGraph.QueryDataGrid>("UsingMeListdataGrid");
            ProjectInfoImage = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Image>("ProjectInfoImage");
            ProjectInfo = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("ProjectInfo");
            NamespaceInfoImage = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Image>("NamespaceInfoImage");
            NamespaceInfo = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("NamespaceInfo");
            ClassInfoImage = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Image>("ClassInfoImage");
            ClassInfo = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("ClassInfo");
            MethodInfoImage = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.Image>("MethodInfoImage");
            MethodInfo = global___Avalonia_Controls_INameScope?.Find<global::Avalonia.Controls.TextBlock>("MethodInfo");
        }
#endif
    }
}
