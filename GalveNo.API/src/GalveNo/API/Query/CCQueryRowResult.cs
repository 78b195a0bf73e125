using System.Collections.Generic;
using System.Globalization;
using Avalonia.Media;
using GalveNo.API.CodeModel;

namespace GalveNo.API.Query
{
    /// <summary>
    /// One row of a query result: the element of the first column, and the cells of the other
    /// columns keyed by column index, in the dictionary of their kind (text, number or list of
    /// elements).
    /// </summary>
    public class CCQueryRowResult
    {
        public NodeBaseProxy NodeProxy { get; set; }
        public Dictionary<int, string> StringColumns { get; set; } = new Dictionary<int, string>();
        public Dictionary<int, double> NumberColumns { get; set; } = new Dictionary<int, double>();
        public Dictionary<int, List<NodeBaseProxy>> ListColumns { get; set; } = new Dictionary<int, List<NodeBaseProxy>>();

        /// <summary>
        /// A grouping row (a project, namespace or type over the rows it holds), not a match.
        /// </summary>
        public bool IsParent { get; set; }
        public List<CCQueryRowResult> Children { get; set; } = new List<CCQueryRowResult>();

        /// <summary>
        /// The group the grid shows the row under: the folder its file is in, or its parent.
        /// </summary>
        public string CommonPath { get; set; }
        public NodeBaseProxy ParentNode { get; set; }
        public int ParentId => NodeProxy != null ? NodeProxy.ParentId : -1;

        public NodeBaseProxy GetRootNode()
        {
            return NodeProxy;
        }

        /// <summary>
        /// The row this row is shown under. Rows come from the server flat, so there is none.
        /// </summary>
        public CCQueryRowResult? GetInOrderParent()
        {
            return null;
        }

        /// <summary>
        /// The text of a cell: the element's name in the first column, then the text, the number
        /// or the number of elements the cell holds; empty when the row has no such cell.
        /// </summary>
        public string GetLabel(int columnIndex, CCQueryResult result)
        {
            if (StringColumns.TryGetValue(columnIndex, out string text))
                return text;
            if (NumberColumns.TryGetValue(columnIndex, out double number))
                return number.ToString(CultureInfo.InvariantCulture);
            if (ListColumns.TryGetValue(columnIndex, out List<NodeBaseProxy> nodes))
                return nodes.Count.ToString();
            if (columnIndex == 0 && NodeProxy != null)
                return NodeProxy.Name;
            return "";
        }

        /// <summary>
        /// The brush of a cell's text on the dark or the light theme.
        /// </summary>
        public IBrush GetLabelBackLight(int columnIndex, bool isDark)
        {
            return isDark ? Brushes.White : Brushes.Black;
        }
    }

    /// <summary>
    /// A query as the query screens send it.
    /// </summary>
    public class CCQueryData
    {
    }
}
