using System.Collections.Generic;

namespace NDepend.UI.Panels.Matrix.Base
{
    /// <summary>A tree of code nodes, as the matrix headers are.</summary>
    internal interface INodeTree<T>
    {
        IList<INodeTree<T>> Children { get; set; }
        T Node { get; }
    }

    /// <summary>Whether the third-party code takes rows and columns in the matrix.</summary>
    internal enum ThirdPartyNodeMode
    {
        Allow,
        Forbid,
    }

    /// <summary>Where a header node stands in its tree.</summary>
    internal enum HeaderConfigNodeState
    {
        Application,
        ParentWithoutBrother,
        ParentWithBrother,
        Child,
    }

    internal enum HeaderConfigNodeSelectedState
    {
        None,
        Selected,
        SelectedRangeRoot,
    }

    internal enum HeaderConfigNodePointedState
    {
        None,
        Pointed,
    }

    /// <summary>The expand box of a header node: nothing to expand, collapsed (+) or expanded (-).</summary>
    internal enum MinusPlusState
    {
        None,
        Plus,
        Minus,
    }

    /// <summary>How many cells a header node's block spans, across and along the header.</summary>
    internal struct LegoSize
    {
        public int Width;
        public int Height;
    }

    /// <summary>Where a header node's block starts, across and along the header.</summary>
    internal struct LegoPosition
    {
        public int X;
        public int Y;
    }
}
