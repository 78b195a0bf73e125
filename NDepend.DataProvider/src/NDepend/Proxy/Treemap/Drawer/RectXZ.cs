/*
 * Axis-aligned rectangle on the X/Z plane, with the Z axis mapped to Point2.Y, plus its center and
 * side-midpoint ports.
 */
using System.Collections.Generic;

namespace NDepend.Proxy.Treemap.Drawer
{
    public struct RectXZ
    {
        public float X;
        public float Z;
        public float W;
        public float D;

        public RectXZ(float x, float z, float w, float d) { X = x; Z = z; W = w; D = d; }

        public Point2 Center => new Point2(X + W / 2f, Z + D / 2f);
        public Point2 TopMid => new Point2(X + W / 2f, Z);
        public Point2 BottomMid => new Point2(X + W / 2f, Z + D);
        public Point2 LeftMid => new Point2(X, Z + D / 2f);
        public Point2 RightMid => new Point2(X + W, Z + D / 2f);

        public IEnumerable<Point2> Ports()
        {
            yield return TopMid;
            yield return BottomMid;
            yield return LeftMid;
            yield return RightMid;
        }

        /// <summary>
        /// Edges count as inside: a point exactly on the border returns true.
        /// </summary>
        public bool Contains(Point2 p)
        {
            return p.X >= X && p.X <= (X + W) && p.Y >= Z && p.Y <= (Z + D);
        }
    }
}
