using System;
using NDepend.Base;

namespace IxlaVel.VisualStudioExtension.Base {
    /// <summary>
    /// The panel each tool window shows; the windows pass it as an int so that their constructors
    /// do not need the product types.
    /// </summary>
    public enum VSPanelKind {
        StartPage,
        Dashboard,
        AIPanel,
        Treemap,
        Matrix,
        Graph,
        Help,
        QueryExplorer,
        QueryRuleEditor,
        ClassBrowser,
        Information,
        ProjectProperties,
        ErrorList,
        Search
    }

    public static class VSPanelKindHelper {
        /// <summary>
        /// Both enums name the panels alike.
        /// </summary>
        public static PanelKind GetPanelKind(VSPanelKind vsPanelKind) {
            return (PanelKind)Enum.Parse(typeof(PanelKind), vsPanelKind.ToString());
        }
    }
}
