/*
 * Holds one design issue reported on a GraphNode. Image names a display file and defaults to the
 * medium-severity one.
 */
using System.Drawing;

namespace GalveNo.GUI.Components
{
    public class NodeDesignIssue
    {
        #region Public Properties

        public GraphNode GraphNode { get; set; }
        public DesignIssueType Type { get; set; }
        public string Image { get; set; } = "Severity_Medium.png";


        public string Title { get; set; }
        public string Description { get; set; }
        public string Recommendation { get; set; }

        #endregion
    }
}
