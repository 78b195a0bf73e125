namespace NDepend.UI.Panels.Treemap.Base
{
    /// <summary>What a treemap keeps of the node it drew in a rectangle.</summary>
    public struct TreemapNodeCoord
    {
    }

    /// <summary>The state of a treemap the session keeps (ISessionContextTreemapController).</summary>
    public class TreemapState
    {
    }

    /// <summary>Whether an exported metric sizes or colours the treemap.</summary>
    public enum SizeColor
    {
        Size,
        Color,
    }

    /// <summary>A node and its value of an exported metric.</summary>
    public class NodeVal
    {
    }

    /// <summary>Reads a metric's value of the nodes.</summary>
    public interface IMetricNodeExtracter
    {
    }
}

namespace NDepend.UI.KernelInterface.Model
{
    /// <summary>Data attached to the nodes of the code model, by node.</summary>
    public class NodesAttachedDataRef<T>
    {
    }
}

namespace NDepend.UI.KernelInterface.Controller
{
    /// <summary>A controller the kernel recycles when the session changes.</summary>
    public interface IRecyclable
    {
    }
}

namespace NDepend.Helpers.GraphicsHelper
{
    public enum ZoomDirection
    {
        In,
        Out,
    }
}

namespace NDepend.Helpers.UI.ColorCursors
{
    /// <summary>The cursors of the colour scale of a treemap.</summary>
    public class ColorCursorsInfo
    {
    }
}
