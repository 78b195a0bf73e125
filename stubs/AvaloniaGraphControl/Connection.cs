// Stand-in for the Connection class of the AvaloniaGraphControl package (not served): the visual
// of one edge inside a GraphPanel, drawn along the route the layout gave it.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace AvaloniaGraphControl
{
    public class Connection : Control
    {
        public static readonly StyledProperty<IBrush?> BrushProperty =
            AvaloniaProperty.Register<Connection, IBrush?>(nameof(Brush), Brushes.Gray);

        static Connection()
        {
            AffectsRender<Connection>(BrushProperty);
        }

        public Connection(Edge edge)
        {
            Edge = edge;
            IsHitTestVisible = false;
        }

        public IBrush? Brush
        {
            get => GetValue(BrushProperty);
            set => SetValue(BrushProperty, value);
        }

        public Edge Edge { get; }

        /// <summary>
        /// The route in the panel's coordinates, set by the panel after each layout.
        /// </summary>
        internal IReadOnlyList<Point> Route { get; set; } = Array.Empty<Point>();

        /// <summary>
        /// Tip of the arrow at the tail and at the head end (the route stops at the arrow's base).
        /// </summary>
        internal Point? TailTip { get; set; }

        internal Point? HeadTip { get; set; }

        public override void Render(DrawingContext context)
        {
            if (Route.Count < 2 || Brush is null)
                return;

            var pen = new Pen(Brush, 1.2);
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(Route[0], false);
                for (int i = 1; i < Route.Count; i++)
                    ctx.LineTo(Route[i]);
                ctx.EndFigure(false);
            }
            context.DrawGeometry(null, pen, geometry);

            if (TailTip is { } tail)
                DrawArrow(context, Route[0], tail);
            if (HeadTip is { } head)
                DrawArrow(context, Route[Route.Count - 1], head);
        }

        private void DrawArrow(DrawingContext context, Point basePoint, Point tip)
        {
            var dir = tip - basePoint;
            double length = Math.Sqrt(dir.X * dir.X + dir.Y * dir.Y);
            if (length < 0.001)
                return;

            var side = new Vector(-dir.Y, dir.X) * (3.5 / length);
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(tip, true);
                ctx.LineTo(basePoint + side);
                ctx.LineTo(basePoint - side);
                ctx.EndFigure(true);
            }
            context.DrawGeometry(Brush, null, geometry);
        }
    }
}
