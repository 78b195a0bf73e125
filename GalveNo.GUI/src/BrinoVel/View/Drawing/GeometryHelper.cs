/*
 * Converts an Avalonia RoundedRect into a closed, filled StreamGeometry. Only the top-left radii
 * are read, and they are used for all four corners.
 */
using Avalonia;
using Avalonia.Media;
using BrinoVel.Model.Tokens;
using System;
using System.Linq;
using System.Text.Json.Serialization;

namespace BrinoVel.View.Drawing
{
    public static class GeometryHelper
    {
        public static StreamGeometry RoundedRectToGeometry(RoundedRect roundedRect)
        {
            var geometry = new StreamGeometry();
            // The context is disposed when the method exits, which completes the geometry before
            // the caller receives it.
            using var ctx = geometry.Open();

            var r = roundedRect.Rect;
            var radiusX = roundedRect.RadiiTopLeft.X;
            var radiusY = roundedRect.RadiiTopLeft.Y;

            // Clamp pour éviter que rayon > moitié des dimensions
            radiusX = Math.Min(radiusX, r.Width / 2);
            // Example: a 100 by 40 rect with radii of 30 keeps radiusX at 30 but clamps radiusY to
            // 20, giving 30 by 20 elliptical corners.
            radiusY = Math.Min(radiusY, r.Height / 2);

            // Starts just right of the top-left corner and runs clockwise, pairing a straight edge
            // with a quarter arc at each corner before closing.
            ctx.BeginFigure(new Point(r.X + radiusX, r.Y), true);
            ctx.LineTo(new Point(r.Right - radiusX, r.Y));
            ctx.ArcTo(new Point(r.Right, r.Y + radiusY), new Size(radiusX, radiusY), 0, false, SweepDirection.Clockwise);
            ctx.LineTo(new Point(r.Right, r.Bottom - radiusY));
            ctx.ArcTo(new Point(r.Right - radiusX, r.Bottom), new Size(radiusX, radiusY), 0, false, SweepDirection.Clockwise);
            ctx.LineTo(new Point(r.X + radiusX, r.Bottom));
            ctx.ArcTo(new Point(r.X, r.Bottom - radiusY), new Size(radiusX, radiusY), 0, false, SweepDirection.Clockwise);
            ctx.LineTo(new Point(r.X, r.Y + radiusY));
            ctx.ArcTo(new Point(r.X + radiusX, r.Y), new Size(radiusX, radiusY), 0, false, SweepDirection.Clockwise);
            ctx.EndFigure(true);

            return geometry;
        }
    }
}
