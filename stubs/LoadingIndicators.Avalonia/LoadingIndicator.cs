// Stand-in for the LoadingIndicator control of the LoadingIndicators.Avalonia package (not
// served): a drawn spinner that turns while IsActive is true and is hidden otherwise.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;

namespace LoadingIndicators.Avalonia
{
    public class LoadingIndicator : Control
    {
        public static readonly StyledProperty<bool> IsActiveProperty =
            AvaloniaProperty.Register<LoadingIndicator, bool>(nameof(IsActive), true);

        public static readonly StyledProperty<LoadingIndicatorMode> ModeProperty =
            AvaloniaProperty.Register<LoadingIndicator, LoadingIndicatorMode>(nameof(Mode));

        public static readonly StyledProperty<double> SpeedRatioProperty =
            AvaloniaProperty.Register<LoadingIndicator, double>(nameof(SpeedRatio), 1.0);

        private const double DefaultSize = 40;
        private const double DegreesPerSecond = 360;

        private readonly DispatcherTimer m_Timer;
        private DateTime m_LastTick;
        private double m_Angle;

        static LoadingIndicator()
        {
            AffectsRender<LoadingIndicator>(IsActiveProperty, ModeProperty);
        }

        public LoadingIndicator()
        {
            m_Timer = new DispatcherTimer(TimeSpan.FromMilliseconds(30), DispatcherPriority.Render, OnTick);
            m_Timer.Stop();
        }

        public bool IsActive
        {
            get => GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public LoadingIndicatorMode Mode
        {
            get => GetValue(ModeProperty);
            set => SetValue(ModeProperty, value);
        }

        public double SpeedRatio
        {
            get => GetValue(SpeedRatioProperty);
            set => SetValue(SpeedRatioProperty, value);
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            UpdateTimer();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            m_Timer.Stop();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == IsActiveProperty)
                UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (IsActive && VisualRoot != null)
            {
                m_LastTick = DateTime.UtcNow;
                m_Timer.Start();
            }
            else
            {
                m_Timer.Stop();
            }
        }

        private void OnTick(object? sender, EventArgs e)
        {
            var now = DateTime.UtcNow;
            m_Angle = (m_Angle + (now - m_LastTick).TotalSeconds * DegreesPerSecond * SpeedRatio) % 360;
            m_LastTick = now;
            InvalidateVisual();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(DefaultSize, DefaultSize);
        }

        public override void Render(DrawingContext context)
        {
            if (!IsActive)
                return;

            double size = Math.Min(Bounds.Width, Bounds.Height);
            if (size <= 0)
                return;

            var color = this.TryFindResource("SystemAccentColor", ActualThemeVariant, out var accent) && accent is Color c
                ? c
                : Colors.SteelBlue;
            double thickness = Math.Max(2, size / 12);
            var center = new Point(Bounds.Width / 2, Bounds.Height / 2);
            double radius = size / 2 - thickness;
            var pen = new Pen(new SolidColorBrush(color), thickness, lineCap: PenLineCap.Round);

            // Only ArcsRing has its own drawing in this stub. Every other mode falls through to
            // the same two arcs with an inner counter-turning arc, unlike the package, which gives
            // each mode its own look.
            if (Mode == LoadingIndicatorMode.ArcsRing)
            {
                context.DrawEllipse(null, new Pen(new SolidColorBrush(color, 0.25), thickness), center, radius, radius);
                DrawArc(context, pen, center, radius, m_Angle, 90);
            }
            else
            {
                DrawArc(context, pen, center, radius, m_Angle, 100);
                DrawArc(context, pen, center, radius, m_Angle + 180, 100);
                DrawArc(context, pen, center, radius * 0.6, -m_Angle * 1.5, 120);
            }
        }

        private static void DrawArc(DrawingContext context, Pen pen, Point center, double radius, double startDegrees, double sweepDegrees)
        {
            Point At(double degrees)
            {
                double radians = degrees * Math.PI / 180;
                return new Point(center.X + radius * Math.Cos(radians), center.Y + radius * Math.Sin(radians));
            }

            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(At(startDegrees), false);
                ctx.ArcTo(At(startDegrees + sweepDegrees), new Size(radius, radius), 0, false, SweepDirection.Clockwise);
                ctx.EndFigure(false);
            }
            context.DrawGeometry(null, pen, geometry);
        }
    }
}
