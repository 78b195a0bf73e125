using System;
using System.Collections.Generic;
using GalveNo.API.CodeModel;

namespace GalveNo.API.Matrix
{
    /// <summary>
    /// The dependency matrix as the matrix view draws it: the two headers, the cell of each
    /// (row, column), and the state of the undo and redo stacks.
    /// </summary>
    public class MatrixData
    {
        public List<MatrixHeaderItem> HorizontalHeader { get; set; }
        public List<MatrixHeaderItem> VerticalHeader { get; set; }
        public List<int> ColumnsIds { get; set; }
        public List<int> RowsIds { get; set; }
        public CellData[,] Data { get; set; }
        public ExtendedCellData[,] ExtendedData { get; set; }
        public bool IsHeadersEquivalent { get; set; }
        public bool IsUndoItemAvailable { get; set; }
        public bool IsRedoItemAvailable { get; set; }
        public MatrixWeightMode MatrixWeightMode { get; set; }
        public MatrixBindingMode MatrixBindingMode { get; set; }
    }

    /// <summary>
    /// MatrixData as JSON carries it: JSON has no two-dimensional arrays, so the cells travel as
    /// an array of rows.
    /// </summary>
    public class MatrixDataWireDto
    {
        public List<MatrixHeaderItem> HorizontalHeader { get; set; }
        public List<MatrixHeaderItem> VerticalHeader { get; set; }
        public List<int> ColumnsIds { get; set; }
        public List<int> RowsIds { get; set; }
        public CellData[][] Data { get; set; }
        public ExtendedCellData[][] ExtendedData { get; set; }
        public bool IsHeadersEquivalent { get; set; }
        public bool IsUndoItemAvailable { get; set; }
        public bool IsRedoItemAvailable { get; set; }
        public MatrixWeightMode MatrixWeightMode { get; set; }
        public MatrixBindingMode MatrixBindingMode { get; set; }
    }

    /// <summary>
    /// A row or column of the matrix: the element, its parent, whether it is expanded, and the
    /// parts of the plus/minus link lines drawn beside it.
    /// </summary>
    public class MatrixHeaderItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public KindOfElement KindOfNode { get; set; }
        public NodeBaseProxy NodeBase { get; set; }
        public MatrixHeaderItem Parent { get; set; }
        public bool IsParent { get; set; }
        public bool IsExpanded { get; set; }
        public bool Added { get; set; }
        public bool Changed { get; set; }
        public MinusPlusLinkLinesToDraw MinusPlusLinkLinesToDraw { get; set; }
    }

    /// <summary>
    /// A cell of the matrix: the two elements, how they relate, the weight of the dependency,
    /// whether it is in a cycle, how it changed since the baseline, and the borders to draw.
    /// </summary>
    public class CellData
    {
        public NodeBaseProxy NodeA { get; set; }
        public NodeBaseProxy NodeB { get; set; }
        public DependencyRelation Relation { get; set; }
        public uint? Weight { get; set; }
        public bool Cycle { get; set; }
        public ComparisonState DependencyComparisonState { get; set; }
        public CellBorder CellBorderOfCycles { get; set; }
        public CellBorder CellBorderOfInvisible { get; set; }
    }

    /// <summary>
    /// How a cell is painted: its default back colours on the light and dark themes, and which
    /// of the two alternating shades it takes.
    /// </summary>
    public class ExtendedCellData
    {
        public string DefaultBackColorLight { get; set; }
        public string DefaultBackColorDark { get; set; }
        public bool IsOneOnTwoTrue { get; set; }
        public bool IsOneOnTwoFalse { get; set; }
    }

    [Flags]
    public enum CellBorder
    {
        None = 0,
        Up = 1,
        Bottom = 2,
        Left = 4,
        Right = 8
    }

    /// <summary>
    /// The parts of the link lines drawn between a header item's plus/minus box and its
    /// neighbours. The column header names them by part, the row header by direction.
    /// </summary>
    [Flags]
    public enum MinusPlusLinkLinesToDraw
    {
        TopPartOfPlusMinusVerticalLink = 1,
        VerticalDown = 2,
        LeftPartOfPlusMinusHorizontalLink = 4,
        RightPartOfPlusMinusHorizontalLink = 8,
        VerticalUp = TopPartOfPlusMinusVerticalLink,
        Horizontal = LeftPartOfPlusMinusHorizontalLink | RightPartOfPlusMinusHorizontalLink
    }
}
