/*
 * Makes an obstacle RectXZ from a building, with Width and Depth each enlarged by 20.
 */
using NDepend.UI.Panels.Treemap;

namespace NDepend.Proxy.Treemap.Drawer
{
    public static class BuildingAdapter
    {
        public static RectXZ ToRect(BuildingData b) => new RectXZ(b.X, b.Z, b.Width+20, b.Depth+20);
    }
}
