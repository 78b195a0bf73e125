using System.Collections.Generic;
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using Newtonsoft.Json;
using GalveNo.API.Query;
using GalveNo.API.Treemap;
using GalveNo.CodeModel;
using GalveNo.GUI.Components;
using GalveNo.GUI.Components.Treemap;
using GalveNo.API.CodeModel;
using System.Runtime.CompilerServices;

namespace GalveNo.GUI
{
    public partial class TreemapControl : UserControl
    {
        // ------------------------------------
        // ZOOM / SCROLL
        // ------------------------------------

        private double _zoom;
        private double _zoomfactor;
        private const double MinZoom = 0.2;
        private const double MaxZoom = 5;
        private const double ZoomStep = 0.1;

        // ------------------------------------
        // ROTATION 3D
        // ------------------------------------
        private float _yaw;
        private float _pitch;

        // ------------------------------------
        // PAN
        // ------------------------------------
        private Point _lastMousePos;
        private Point? _lastPanPoint;
        private Vector _offset;

        // ------------------------------------
        // DATA
        // ------------------------------------
        private Bitmap? _bitmap;
        internal bool IsDrawn => _bitmap != null;

        // ------------------------------------
        // Drag functionnality
        // ------------------------------------ 
        private Point _pointerPosPressed;
        private DateTime _pointerTimePressed;
        private const double DragThreshold = 3; // px

        // Tell if the component is initialized (init get called after the size is defined)
        private bool m_IsInitialized = false;  
        private (RecordCellType2 kindOfMatch, List<int> nodes)? _pendingHighlight;
        public  int TreemapId; // Id in engine
        private int m_currentNodeId;
        private TreemapView m_treemapView;

        // Node currently hover to display the mini-toolbar    
        public NodeBaseProxy? CurrentNodeBase;

        private bool _isNewsPaperImageInitialized = false;

        /// <summary>
        /// The treemap of a view; nodeId is the element the city is built for (0: the whole code
        /// base).
        /// </summary>
        public TreemapControl(TreemapView treemapView, int nodeId = 0)
        {
            InitializeComponent();
            m_treemapView = treemapView;
            m_currentNodeId = nodeId;
            _zoom = 1; // the view's zoom (m_zoom) starts at 100%; at 0 the city is drawn at no size
            PointerPressed += TreemapControl_PointerPressed;
            PointerPressed += OnPointerPressed;
            PointerReleased += OnPointerReleased;
            PointerMoved += OnPointerMoved;
            PointerExited += TreemapControl_PointerExited;
        }

        private void TreemapControl_PointerExited(object? sender, PointerEventArgs e)
        {
            if (m_treemapView.TreemapOverlay.IsHitTestVisible == false)
                m_treemapView.HideTreemapOverlay();
                        
        }
       
        private void TreemapControl_PointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
            {
                // hit-test your geometry here
                var pos = e.GetPosition(this);
                double screenX = pos.X;
                double screenY = pos.Y;                             
                double worldX = (screenX - _offset.X) / _zoom;
                double worldY = (screenY - _offset.Y) / _zoom;
                CCApplication.GetInstance().PlatformProxy.GetMovedPointIntreemap(TreemapId, (int)worldX, (int)worldY,
                (CCMetricData metricsData) =>
                {
                    Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                    {
                        GlobalMenus.ShowFor(this, metricsData.NodeBaseProxy!, e.GetCurrentPoint(this).Position);
                        e.Handled = true;
                    });
                });

            }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            this.LayoutUpdated += OnLayoutUpdated;
        }

        private async void OnLayoutUpdated(object? sender, EventArgs e)
        {
            if (!m_IsInitialized && Bounds.Width > 0 && Bounds.Height > 0)
            {
                await Dispatcher.UIThread.InvokeAsync(() =>
                {
                    // Layout lui-même terminé, mais rendu pas forcément
                }, DispatcherPriority.Render);
                Init();

            }
        }

        public void RequestHighlight(RecordCellType2 kindOfMatch, List<int> nodes)
        {
            if (m_IsInitialized)
            {
                m_treemapView.HighlightNodes(kindOfMatch, nodes);
            }
            else
            { 
                // On stocke pour plus tard
                _pendingHighlight = (kindOfMatch, nodes);
            }
        }


       

        public void Init()
        {
            if (m_IsInitialized == false)
            {
                this.LayoutUpdated -= OnLayoutUpdated;
                CCApplication.GetInstance().PlatformProxy.CreateTreemap((int id) => {
                    this.TreemapId = id;
                    // Register the 3D city to the Manager for collaboration
                    TreemapManager.RegisterTreemapControl(id, this);
                    m_treemapView.m_MainView.ConfigSettings.CityData.Is3D = m_treemapView.Is3D;
                    CCApplication.GetInstance().PlatformProxy.InitTreemap(id, m_currentNodeId, (int)this.Bounds.Width, (int)this.Bounds.Height, m_treemapView.m_MainView.ConfigSettings.CityData);
                    // The platform's map starts at another level than the view's (method level).
                    CCApplication.GetInstance().PlatformProxy.DoUpdateTreemapLevel(id, m_treemapView.m_CurrentDetailLevel, (int)this.Bounds.Width, (int)this.Bounds.Height, m_treemapView.m_MainView.ConfigSettings.CityData);
                    m_IsInitialized = true;
                    
                    // process the highlight is there is
                    if (_pendingHighlight is not null)
                    {
                        var (kind, nodes) = _pendingHighlight.Value;
                        m_treemapView.HighlightNodes(kind, nodes);
                        _pendingHighlight = null;
                    }
                });
            }
        }

        public void PauseTour()
        {
            CCApplication.GetInstance().PlatformProxy.PauseTour(this.TreemapId);
        }


        public void StartTour(CityData cityData,  CityCommandsData cityCommandsData, ZenithMetric metric, ZenithScope scope)
        {
           
            cityData.PanX = 0;
            cityData.PanY = 0;
            CCApplication.GetInstance().PlatformProxy.StartTour(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height, cityData, cityCommandsData, metric, scope);
        }
        public void GotoStepTour(int step, CityData cityData, CityCommandsData? cityCommandsData = null)
        {
            CCApplication.GetInstance().PlatformProxy.GotoStepTour(this.TreemapId, step, _bitmap.PixelSize.Width, _bitmap.PixelSize.Height, cityData, cityCommandsData);
        }

        public void StopTour(CityData cityData, CityCommandsData? cityCommandsData = null)
        {
            cityData.PanX = 0;
            cityData.PanY = 0;
            
            if (_bitmap != null)
            { 
                CCApplication.GetInstance().PlatformProxy.StopTour(this.TreemapId, _bitmap.PixelSize.Width, _bitmap.PixelSize.Height, cityData, cityCommandsData);
            }
        }


        public void ResizeCity(CityData cityData, CityCommandsData? cityCommandsData = null)
        {
            cityData.PanX = 0;
            cityData.PanY = 0;
            cityData.Zoom = (float)_zoomfactor;
            m_treemapView.CityData.Is3D = true;
            CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,(int)this.Bounds.Width, (int)this.Bounds.Height, cityData, cityCommandsData, null);
        }
        public void ModifyCity(CityData cityData, CityCommandsData? cityCommandsData = null)
        {
            cityData.PanX = 0;
            cityData.PanY = 0;
            cityData.Zoom = (float)_zoomfactor;
            m_treemapView.CityData.Is3D = true;
            CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height, cityData, cityCommandsData, null);
        }
        public void UpdateBitmap(byte[] pngData, int currentStep, int totalSteps, int nodeId, int x, int y)
        {
            m_treemapView.HideSpinner();
            m_treemapView.UpdateTourData(currentStep, totalSteps, nodeId);
            // Dispose old bitmap
            if (_bitmap != null)
            {
                _bitmap.Dispose();
            }

            using (var ms = new System.IO.MemoryStream(pngData))
            {
                _bitmap = new Bitmap(ms);
            }

            if (_isNewsPaperImageInitialized == false)
            {
                double factor = 0.6;
                int targetWidth = (int)(_bitmap.PixelSize.Width  * factor);
                int targetHeight = (int)(_bitmap.PixelSize.Height * factor);
                int offsetX = (_bitmap.PixelSize.Width - targetWidth) / 2;
                int offsetY = (_bitmap.PixelSize.Height   - targetHeight) / 2;

                var cropped = new RenderTargetBitmap(new PixelSize(targetWidth, targetHeight));
                using (var ctx = cropped.CreateDrawingContext())
                {
                    var sourceRect = new Rect(offsetX, offsetY, targetWidth, targetHeight);
                    var destRect = new Rect(0, 0, targetWidth, targetHeight);
                    ctx.DrawImage(_bitmap, sourceRect, destRect);
                }
                m_treemapView.SetNewsPaperImage(cropped);
                _isNewsPaperImageInitialized = true;
            }




            this.InvalidateMeasure();
            this.InvalidateVisual();


            if (nodeId != 0) 
            {
                CCApplication.GetInstance().PlatformProxy.GetMetrics(nodeId,
                    (CCMetricData metricsData) =>
                    {
                        Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                        {
                            m_treemapView.ShowTreemapOverlay(metricsData, new(x+20, y+20), true);
                        });

                    });
            }

        }

        public void SetZoom(double zoom)
        {
            _zoom = Math.Clamp(zoom, MinZoom, MaxZoom);
            this.InvalidateMeasure();
            this.InvalidateVisual();
        }
        
                    
            
        private void OnPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
            {
                // Detect Double-click opens the file/code view
                if (e.ClickCount == 2) 
                {
                    // hit-test your geometry here
                    var pos = e.GetPosition(this);
                    double screenX = pos.X;
                    double screenY = pos.Y;                             
                    double worldX = (screenX - _offset.X) / _zoom;
                    double worldY = (screenY - _offset.Y) / _zoom;
                    CCApplication.GetInstance().PlatformProxy.GetMovedPointIntreemap(TreemapId, (int)worldX, (int)worldY,
                        (CCMetricData metricsData) =>
                        {
                            if (CCApplication.IsBrowser )
                            {
                                IxlaVelBrowser.Browser.VsCodeBridge.OpenFileAtLine(metricsData.FilePath , metricsData.Line);
                                Console.WriteLine(metricsData.Line);

                            }
                            else
                            { 
                                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                                {
                                    this.m_treemapView.ShowSummary(metricsData.NodeBaseProxy.Id);
                                });
                            }
                        });
                }

                else
                {
                    _lastMousePos = e.GetPosition(this);
                    isDragging = true;

                    _pointerPosPressed = e.GetPosition(this);
                    _pointerTimePressed = DateTime.Now;
                }
            }
        }

        private async void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            {
                isDragging = false;
                Point finalPointerPosition = e.GetPosition(this);
                var elapsedTime = DateTime.Now - this._pointerTimePressed;
                bool altPressed = e.KeyModifiers.HasFlag(KeyModifiers.Alt);
                bool ctrlPressed = e.KeyModifiers.HasFlag(KeyModifiers.Control);
                bool shiftPressed = e.KeyModifiers.HasFlag(KeyModifiers.Shift);

                bool isDragActivated = false;
                {

                    // Detect drag
                    double screenX = finalPointerPosition.X;
                    double screenY = finalPointerPosition.Y;                             
                    double worldX = (screenX - _offset.X) / _zoom;
                    double worldY = (screenY - _offset.Y) / _zoom;
                    // slight move of the pointer = no drag
                    var dx = screenX - this._pointerPosPressed.X;
                    var dy = screenY - this._pointerPosPressed.Y;
                    var distance = Math.Sqrt(dx * dx + dy * dy);
                    if (distance >= DragThreshold)
                    {
                        // is Drag?

                        // quick drag in browser we lost late rotation (idkwhy)
                        if (CCApplication.IsBrowser && m_treemapView.Is3D && ctrlPressed == false)
                        {
                            // Garder en 3D si 3D activé
                            m_treemapView.CityData.Is3D = true;
                            CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height, m_treemapView.CityData);
                        }
                        return;

                    }
                    else if (elapsedTime.TotalMilliseconds  >= 500)   // hold alt + left click + move quickly?
                    { 
                        // drag
                    }
                    else if (altPressed )     // Code city  
                    {
                        // function City                      
                        
                        CityCommandsData cityCommandsData = new CityCommandsData()
                        {
                            NodeCenterX = (int)worldX,
                            NodeCenterY = (int)worldY
                        };
                        
                        m_treemapView.ShowSpinner("Updating the code city...");
                        await Dispatcher.UIThread.InvokeAsync(() => { }, 
                        DispatcherPriority.Render);
                        m_treemapView.ShowCallGrahMessage();
                        m_treemapView.CityData.Is3D = true;
                        CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height, m_treemapView.CityData, cityCommandsData);
                        cityCommandsData = null;
                    }
                    else if (shiftPressed) // Dependencies City
                    {
                        // Dependencies City
                        CityCommandsData cityCommandsData = new CityCommandsData()
                        {
                            NodeCenterX = (int)worldX,
                            NodeCenterY = (int)worldY,
                            HighLightDependencies = true
                        };
                        m_treemapView.ShowSpinner("Updating the code city...");
                        await Dispatcher.UIThread.InvokeAsync(() => { }, 
                        DispatcherPriority.Render);
                        m_treemapView.ShowDependenciesMessage();
                        m_treemapView.CityData.Is3D = true;
                        CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height,  m_treemapView.CityData, cityCommandsData);
                        cityCommandsData = null;
                    }


                    else
                    {
                        CCApplication.GetInstance().PlatformProxy.GetMovedPointIntreemap(TreemapId, (int)worldX, (int)worldY,
                            (CCMetricData metricsData) =>
                            {
                                Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                                {
                                    m_treemapView.ShowDetails(metricsData);
                                    if (ctrlPressed)
                                         m_treemapView.ShowMiniToolbar(metricsData.NodeBaseProxy, _lastMousePos);

                                    // Save the data of the clicked node
                                    this.CurrentNodeBase = metricsData.NodeBaseProxy;
                                    
                                });

                            });
                    }
                }

            }
        }

        protected override void OnPointerWheelChanged(PointerWheelEventArgs e)
        {
            if (m_treemapView.Is3D)
            {
                base.OnPointerWheelChanged(e);
                float zoomFactor = 0.1f;
                
                
                if (e.Delta.Y > 0)
                {
                    _zoomfactor = Math.Max(0.1f, _zoomfactor - zoomFactor);
                }
                else
                {
                    _zoomfactor = Math.Min(5.0, _zoomfactor + zoomFactor);
                }

                
                m_treemapView.CityData.Zoom = (float)_zoomfactor;

                m_treemapView.CityData.PanX = 0;
                m_treemapView.CityData.PanY = 0;

                if (!CCApplication.IsBrowser)  // Ne marche pas bien dans le browser
                {
                    // Garder en 3D si 3D activé
                    m_treemapView.CityData.Is3D = true;
                    CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height, m_treemapView.CityData);
                }
                else
                {
                    // Throttling pour éviter crash navigateur
                    long currentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    if (currentTime - _lastRotationTime >= ThrottleDelayMs)
                    {
                        _lastRotationTime = currentTime;

                        // Garder en 3D si 3D activé
                        m_treemapView.CityData.Is3D = true;
                        CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height, m_treemapView.CityData);
                    }

                }
                e.Handled = true;
            }
            else

            { 
                var mouse = e.GetPosition(this);
                double oldZoom = _zoom;

                if (e.Delta.Y > 0)
                    SetZoom(_zoom + ZoomStep);
                else
                    SetZoom(_zoom - ZoomStep);

                double ratio = _zoom / oldZoom;
                _offset = mouse - ratio * (mouse - _offset);
                this.InvalidateVisual();
            }
        }


        private bool isDragging = false;

        private void OnPointerMoved(object? sender, PointerEventArgs e)
        {

            var currentPos = e.GetPosition(this);
            var props = e.GetCurrentPoint(this).Properties;

            // if drag for panning
            if (props.IsLeftButtonPressed && isDragging)
            {
                var dx = (float)(currentPos.X - _lastMousePos.X);
                var dy = (float)(currentPos.Y - _lastMousePos.Y);


                // PAN 3D Isometric camera
                if (m_treemapView.Is3D)
                {

                    // --- DRAG 2D (Ctrl) ---
                    if (e.KeyModifiers.HasFlag(KeyModifiers.Control))
                    {
                        m_treemapView.CityData.PanX = (float)dx;
                        m_treemapView.CityData.PanY = (float)dy;
                        m_treemapView.CityData.Is3D = true;
                        CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId,_bitmap.PixelSize.Width, _bitmap.PixelSize.Height, m_treemapView.CityData);
                  
                    }
                    else
                    {
                        // --- ROTATION ---
                        _yaw -= dx * 0.5f;
                        _pitch = Math.Clamp(_pitch + dy * 0.5f, 10, 85);
                        m_treemapView.CityData.Yaw = (int)_yaw;
                        m_treemapView.CityData.Pitch = (int)_pitch;
                        m_treemapView.CityData.PanX = 0;
                        m_treemapView.CityData.PanY = 0;
                        m_treemapView.CityData.Zoom = (float)_zoomfactor;

                        if (!CCApplication.IsBrowser)  // Ne marche pas bien dans le browser
                        {
                            // Garder en 3D si 3D activé
                            m_treemapView.CityData.Is3D = true;
                            CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId, _bitmap.PixelSize.Width, _bitmap.PixelSize.Height, m_treemapView.CityData);
                        }
                        else
                        {
                            // Throttling pour éviter crash navigateur
                            long currentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                            if (currentTime - _lastRotationTime >= ThrottleDelayMs)
                            {
                                _lastRotationTime = currentTime;

                                // Garder en 3D si 3D activé
                                m_treemapView.CityData.Is3D = true;
                                CCApplication.GetInstance().PlatformProxy.ModifyCity(this.TreemapId, _bitmap.PixelSize.Width, _bitmap.PixelSize.Height, m_treemapView.CityData);
                            }

                        }
                    }
                    _lastMousePos = currentPos;
                }
                else
                {
                    // normal 2D (no 3D engine activated)
                    _offset = new Vector(_offset.X + dx, _offset.Y + dy);
                    this.InvalidateVisual();
                }

                this._lastMousePos = currentPos;

            }

            // if mouse on a node    
            if ((m_treemapView.IsInfoActivated() && !m_treemapView._isTourActive) || !m_treemapView.Is3D)
            {
                // De-Zoom and Offset calculation
                double screenX = currentPos.X;
                double screenY = currentPos.Y;
                double worldX = (screenX - _offset.X) / _zoom;
                double worldY = (screenY - _offset.Y) / _zoom;

                CCApplication.GetInstance().PlatformProxy.GetMovedPointIntreemap(TreemapId, (int)worldX, (int)worldY,
                (CCMetricData metricsData) =>
                {
                    Avalonia.Threading.Dispatcher.UIThread.Post(() =>
                    {

                        m_treemapView.ShowTreemapOverlay(metricsData, currentPos, false);

                    });

                });
            }
        }

    // ------------------------------------
    // ZOOM
    // ------------------------------------
    private long _lastRotationTime = 0;
    private const int ThrottleDelayMs = 0;

    private void OnPointerWheelChanged(object? sender, PointerWheelEventArgs e)
        {
            if (m_treemapView.Is3D == false)
            { 

                var mouse = e.GetPosition(this);
                double oldZoom = _zoom;

                if (e.Delta.Y > 0)
                    SetZoom(_zoom + ZoomStep);
                else
                    SetZoom(_zoom - ZoomStep);

                double ratio = _zoom / oldZoom;
                _offset = mouse - ratio * (mouse - _offset);
                this.InvalidateVisual();
            }
        }
        
        
        protected override Size MeasureOverride(Size availableSize)
        {
            if (_bitmap != null)
            {
                // La taille réelle multipliée par zoom
                return new Size(_bitmap.PixelSize.Width * _zoom,
                                _bitmap.PixelSize.Height * _zoom);
            }
            else return new Size(0, 0);
                
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Retourne simplement la taille fournie par le parent
            return finalSize;
        }


        public override void Render(DrawingContext context)
        {
            if (_bitmap == null) return;

            using (context.PushTransform(Matrix.CreateTranslation(_offset.X, _offset.Y)))
            using (context.PushTransform(Matrix.CreateScale(_zoom, _zoom)))
            {
                context.DrawImage(_bitmap,new Rect(0, 0, _bitmap.PixelSize.Width, _bitmap.PixelSize.Height));
            }
        }
        
        
#if false // generated from TreemapControl.axaml
        [System.CodeDom.Compiler.GeneratedCode("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.0.0")]
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void InitializeComponent(bool loadXaml = true) {
            if (loadXaml) {
                global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
            }
        }
#endif
    }
}
