/*
 * Lets the user lay out a page by placing, dragging and removing widgets on a canvas, keeping the
 * page's WidgetConfig list and the saved project in step with the screen. Init builds one
 * WidgetContainer per stored config, once. A press on a toolbar button creates a widget of that
 * kind at the pointer, and a press near the top of a widget starts a drag of that widget. Pointer
 * moves shift the dragged widget through a TranslateTransform, and release turns that offset into
 * real canvas coordinates, grows the canvas and writes every widget's position and size back to
 * the page. The press, move and release handlers share _draggingWidget and
 * _initialPointerPosition.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using IxlaVel.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using GalveNo.CodeModel;
using GalveNo.GUI;
using GalveNo.GUI.Settings;
using WidgetConfig = GalveNo.GUI.Settings.WidgetConfig;
using WidgetKind = GalveNo.GUI.Settings.WidgetKind;

namespace GalveNo.GUI.Extensions
{
    public partial class PageCreator : UserControl
    {
        Dictionary<WidgetContainer, TranslateTransform> m_transformers = new();
        /// <summary>
        /// Widget being moved between a press and a release, or null when no drag is in progress;
        /// the move handler does nothing while it is null.
        /// </summary>
        WidgetContainer _draggingWidget;
        Board m_Page;
        /// <summary>
        /// Pointer position captured at press time; move deltas are measured from it as a total
        /// since the press, not per event.
        /// </summary>
        Point _initialPointerPosition;
        private MainView m_ParentWindow;
        /// <summary>
        /// Makes Init a one-time operation, so later calls do not rebuild the widgets.
        /// </summary>
        bool m_IsInitialized = false;
        TranslateTransform _dragTransform;
        CCApplication m_application;
        TreeViewItem pageTreeviewItem;

        public PageCreator(CCApplication application, MainView parentWindow, TreeViewItem treeviewWorkingSetItem, Board page)
        {
            InitializeComponent();
            this.m_Page = page;
            pageTreeviewItem = treeviewWorkingSetItem;
            this.m_application = application;
            this.m_ParentWindow = parentWindow;
            // Tunnel routing runs this handler before handlers on the button itself, so the press
            // is seen even if the button handles the event.
            SynthesisWidget.AddHandler(Button.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
            QueryWidget.AddHandler(Button.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
            GraphWidget.AddHandler(Button.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
            MetricWidget.AddHandler(Button.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
            ChartWidget.AddHandler(Button.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
            GatesWidget.AddHandler(Button.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
            RuleWidget.AddHandler(Button.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
            // Move and release are handled on the whole canvas rather than on each widget, so a
            // drag keeps working while the pointer is anywhere over the canvas.
            PageContainer.AddHandler(Canvas.PointerMovedEvent, OnToolbarButtonPointerMoved, RoutingStrategies.Tunnel);
            PageContainer.AddHandler(Canvas.PointerReleasedEvent, OnToolbarButtonPointerReleased, RoutingStrategies.Tunnel);
        }

        public void Init()
        {
            if (!m_IsInitialized)
            {
                // Iterates a snapshot because children are removed inside the loop; only
                // WidgetContainers are removed, and other canvas children stay.
                foreach (Control control in PageContainer.Children.ToList())
                {
                    if (control is WidgetContainer member)
                    {
                        PageContainer.Children.Remove(member);                        
                    }
                }

                // Minimum canvas size, grown to fit the widgets; e.g. a widget at X 3800 with
                // width 600 makes the width 4400.
                var canvasHeight = 1000.0;
                var canvasWidth = 4000.0;
                foreach (var widget in m_Page.Widgets)
                {
                    var widgetContainer = new WidgetContainer(widget, this, m_ParentWindow, false);
                    widgetContainer.Width = widget.Width;
                    widgetContainer.Height = widget.Height;
                    PageContainer.Children.Add(widgetContainer);
                    Canvas.SetTop(widgetContainer, widget.YPosition);
                    Canvas.SetLeft(widgetContainer, widget.XPosition);
                    // Restored widgets get the same press handler as new ones, so they can be
                    // dragged.
                    widgetContainer.AddHandler(Control.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
                    // Starts each widget with a zero offset; the move handler writes drag offsets
                    // into this transform and UpdateCanvasPosition later folds them into
                    // Canvas.Left/Top.
                    widgetContainer.RenderTransform = new TranslateTransform(0,0);

                    canvasHeight = Math.Max(canvasHeight, widget.YPosition + widget.Height);
                    canvasWidth = Math.Max(canvasWidth, widget.XPosition + widget.Width);
                }
                
                if(canvasWidth > 0)
                    PageContainer.Width = canvasWidth;
                if(canvasHeight > 0)
                    PageContainer.Height = canvasHeight;
                m_IsInitialized = true;
            }
        }
        
        void OnToolbarButtonPointerPressed(object? sender, PointerPressedEventArgs e)
        {
            if(sender is Button)
            {
                _initialPointerPosition = e.GetPosition(this);
                // Stays null if the sender is not one of the seven toolbar buttons, in which case
                // nothing is created.
                WidgetConfig config = null;
                if (sender == QueryWidget)
                {
                    config = new WidgetConfig();
                    config.Kind = WidgetKind.Query;
                    config.Width = 600;
                    config.Height = 500;
                }else if(sender == RuleWidget)
                {
                    config = new WidgetConfig();
                    config.Kind = WidgetKind.Rule;
                    config.Width = 600;
                    config.Height = 500;
                }else if(sender == GatesWidget)
                {
                    config = new WidgetConfig();
                    config.Kind = WidgetKind.Gate;
                    config.Width = 250;
                    config.Height = 150;
                }
                else if (sender == GraphWidget)
                {
                    config = new WidgetConfig();
                    config.Kind = WidgetKind.Graph;
                    config.Width = 600;
                    config.Height = 500;
                }
                else if (sender == SynthesisWidget)
                {
                    config = new WidgetConfig();
                    config.Kind = WidgetKind.Summary;
                    config.Width = 600;
                    config.Height = 500;
                } else if (sender == MetricWidget)
                {
                    config = new WidgetConfig();
                    config.Kind = WidgetKind.Metric;
                    config.Width = 150;
                    config.Height = 150;
                }else if (sender == ChartWidget)
                {
                    config = new WidgetConfig();
                    config.Kind = WidgetKind.Chart;
                    config.Width = 600;
                    config.Height = 500;
                }

                if (config != null)
                {
                    // The config is added to the page before the control reaches the canvas, so it
                    // is part of the page even if no release follows.
                    var widget = new WidgetContainer(config, this, m_ParentWindow, true);
                    m_Page.Widgets.Add(config);
                    widget.Width = config.Width;
                    widget.Height = config.Height;
                    // Places the widget so the pointer sits 30 pixels in from its left edge and 5
                    // below its top; the pointer position is taken relative to this control.
                    Canvas.SetTop(widget, _initialPointerPosition.Y - 5);
                    Canvas.SetLeft(widget, _initialPointerPosition.X - 30);
                    PageContainer.Children.Add(widget);
                    widget.ShowConfig(null, null);
                    // The new widget becomes the drag target at once, so the same press-and-move
                    // gesture positions it.
                    _draggingWidget = widget;
                    _draggingWidget.AddHandler(Control.PointerPressedEvent, OnToolbarButtonPointerPressed, RoutingStrategies.Tunnel);
                    // Each new widget gets its own transform, which the move handler changes
                    // during the drag.
                    _dragTransform = new TranslateTransform(0,0);
                    _draggingWidget.RenderTransform = _dragTransform;
                    m_ParentWindow.SaveProject(true);
                }
            }
            else if (sender is WidgetContainer widget)
            {
                // Only a press in the top 30 pixels of the widget starts a drag; presses lower
                // down leave _draggingWidget unchanged.
                var local = e.GetPosition(widget);
                if (local.Y < 30)
                {
                    _draggingWidget = widget;
                    // Taken in canvas coordinates, which already include the scroll offset, to
                    // match the scroll-adjusted positions the move handler computes.
                    _initialPointerPosition = e.GetPosition(PageContainer);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation first; if it is declined, neither the page nor the canvas changes.
        /// When confirmed, the config and the control are removed and the project is saved.
        /// </summary>
        public async void RemoveWidget(WidgetContainer widgetContainer)
        {
            var result = await MessageBox.Show(this.m_ParentWindow, "Remove Widget", "Are you sure to remove the widget", MessageKind.Alert);
            if (result.DialogResult)
            {
                m_Page.Widgets.Remove(widgetContainer.WidgetConfig);                
                PageContainer.Children.Remove(widgetContainer);
                m_ParentWindow.SaveProject(true);
            }
        }

        /// <summary>
        /// Folds the drag offset into the attached position and resets the offset; e.g. Left 100
        /// with transform X 40 becomes Left 140 with X 0.
        /// </summary>
        void UpdateCanvasPosition(WidgetContainer widget)
        {
            if (widget.RenderTransform is TranslateTransform transform)
            {
                double newLeft = Canvas.GetLeft(widget) + transform.X;
                double newTop = Canvas.GetTop(widget) + transform.Y;

                Canvas.SetLeft(widget, newLeft);
                Canvas.SetTop(widget, newTop);


                transform.X = 0;
                transform.Y = 0;
            }
        }
        
        void OnToolbarButtonPointerMoved(object? sender, PointerEventArgs e)
        {
            // A widget that is being resized is not moved, so a resize gesture does not turn into
            // a drag.
            if (_draggingWidget == null || _draggingWidget._isResizing) return;
            var currentPos = e.GetPosition(this);
            var scrollX = PageScroll.Offset.X;
            var scrollY = PageScroll.Offset.Y;
            // Adds the scroll offset to turn a viewport-relative position into canvas content
            // coordinates; e.g. pointer X 200 with scroll 300 gives 500.
            var pointerX = currentPos.X + scrollX;
            var pointerY = currentPos.Y + scrollY;
            // Total movement since the press, which is why it is assigned to the transform rather
            // than added to it.
            var deltaX = pointerX - _initialPointerPosition.X;
            var deltaY = pointerY - _initialPointerPosition.Y;

            // Bounds gives the layout position without the render transform, so this is where the
            // widget's top would land with the new offset.
            var newTop = _draggingWidget.Bounds.Top + deltaY;
            var newLeft = _draggingWidget.Bounds.Left + deltaX;

            // Rejects a move that would put the top above 50 or the left edge below 0, leaving the
            // last accepted offset in place. The check is skipped when the press was at Y 50 or
            // less, so a widget started from there can still be dragged down.
            if(_initialPointerPosition.Y > 50 && (newTop < 50 || newLeft < 0))
            {
                return;
            }

            if (_draggingWidget.RenderTransform is TranslateTransform transform)
            {
                transform.X = deltaX;
                transform.Y = deltaY;
            }
        }

        void OnToolbarButtonPointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            // A release with no drag still re-measures the canvas and syncs and saves every
            // widget's config.
            if (_draggingWidget == null)
            {
                UpdateCanvasSize(PageContainer);
                SyncronizePageWithConfig();
            }
            else
            {
                // Final position is the attached position plus any pending drag offset.
                var actualX = Canvas.GetLeft(_draggingWidget);
                var actualY = Canvas.GetTop(_draggingWidget);

                var transform = _draggingWidget.RenderTransform as TranslateTransform;
                if (transform != null)
                {
                    actualX += transform.X;
                    actualY += transform.Y;
                }

                // Enforces a top of at least 50 by raising Canvas.Top by the shortfall; e.g. Top
                // 80 with offset -60 gives 20, so Top becomes 110, which yields 50 after the
                // offset.
                if(actualY < 50)
                {
                    Canvas.SetTop(_draggingWidget, Canvas.GetTop(_draggingWidget) + 50 - actualY);
                    actualY = 50;
                }

                // Widgets in config mode, or with unchanged position and size, end the drag
                // without anything being saved; the drag is cleared in every case.
                if (!_draggingWidget._isConfigMode && 
                        (actualX != _draggingWidget.WidgetConfig.XPosition ||
                                actualY != _draggingWidget.WidgetConfig.YPosition ||
                                _draggingWidget.WidgetConfig.Width != _draggingWidget.Width ||
                                _draggingWidget.WidgetConfig.Height != _draggingWidget.Height))
                {

                    UpdateCanvasPosition(_draggingWidget);
                    UpdateCanvasSize(PageContainer);
                    SyncronizePageWithConfig();
                }
                _draggingWidget = null;
            }
        }

        /// <summary>
        /// TransformToVisual includes the render transform, so this returns the widget's visible
        /// top-left in canvas coordinates; it falls back to the attached Left/Top when no transform
        /// is available.
        /// </summary>
        Point GetActualPosition(Visual visual, Canvas canvas)
        {
            var transform = visual.TransformToVisual(canvas);
            if (transform.HasValue)
            {
                return transform.Value.Transform(new Point(0, 0));
            }
            return new Point(Canvas.GetLeft(visual), Canvas.GetTop(visual));
        }
        
        /// <summary>
        /// Rebuilds the page's list from the canvas children in child order, replacing
        /// m_Page.Widgets. Configs whose widgets are not on the canvas drop out of the list, and
        /// the result is saved through the application instance.
        /// </summary>
        void SyncronizePageWithConfig()
        {
            var pageGroups = new List<WidgetConfig>();
            foreach (var control in PageContainer.Children)
            {
                if(control is WidgetContainer widget)
                {
                    var left = Canvas.GetLeft(widget);
                    var top = Canvas.GetTop(widget);
                    var transform = widget.RenderTransform as TranslateTransform;
                    if(transform != null)
                    {
                        left += transform.X;
                        top += transform.Y;
                    }
                    Control widgetContainer = widget;
                    Control groupWidget = widgetContainer;
                    if (groupWidget != null)
                    {
                        var widgetConfig = widget.WidgetConfig;
                        // Widgets in config mode keep their stored size; others take their
                        // rendered size.
                        if (!widget._isConfigMode)
                        {
                            var widgetWidth = groupWidget.Bounds.Width;
                            var widgetHeight = groupWidget.Bounds.Height;
                            widgetConfig.Width = widgetWidth;
                            widgetConfig.Height = widgetHeight;
                        }
                        widgetConfig.XPosition = left;
                        widgetConfig.YPosition = top;
                        pageGroups.Add(widgetConfig);
                    }                    
                }
            }
            m_Page.Widgets = pageGroups;
            CCApplication.GetInstance().SaveProjectSettings();
        }

        /// <summary>
        /// Only grows the canvas and never shrinks it; e.g. a widget whose visible left is 3900
        /// with width 600 on a 4000-wide canvas sets the width to 4500.
        /// </summary>
        void UpdateCanvasSize(Canvas canvas)
        {
            var maxWidth = 0.0;
            var maxHeight = 0.0;
            var curHeight = canvas.Bounds.Height;
            var curWidth = canvas.Bounds.Width;
            foreach (var child in canvas.Children)
            {
                if (child is WidgetContainer groupWidget)
                {
                    var left = Canvas.GetLeft(groupWidget);
                    var top = Canvas.GetTop(groupWidget);
                    var position = GetActualPosition(groupWidget, canvas);
                    Control widget = groupWidget;
                    if (widget != null)
                    {
                        var width = widget.Bounds.Width;
                        var height = widget.Bounds.Height;
                        maxWidth = Math.Max(maxWidth, position.X + width);
                        maxHeight = Math.Max(maxHeight, position.Y + height);
                    }
                }
            }
            if (maxWidth > curWidth)
                canvas.Width = maxWidth;
            if(maxHeight > curHeight)
                canvas.Height = maxHeight;
        }
    }
}
