using System;
using NDepend.Core.CodeModelImpl;

namespace NDepend.Proxy.Treemap.Drawer
{
    /// <summary>
    /// A point of the code city's ground (the XZ plane; Y holds Z), where the routes of the
    /// dependencies between buildings are drawn.
    /// </summary>
    public struct Point2
    {
        public float X;
        public float Y;

        public Point2(float x, float y) { X = x; Y = y; }

        public static float DistanceSquared(Point2 a, Point2 b) => (a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y);

        public static float Distance(Point2 a, Point2 b) => MathF.Sqrt(DistanceSquared(a, b));
    }

    /// <summary>
    /// A building of the code city: the code element it stands for, its place on the ground and
    /// its size.
    /// </summary>
    public class BuildingData
    {
        public NodeBase NodeBase;
        public float X;
        public float Z;
        public float Width;
        public float Depth;
    }
}
