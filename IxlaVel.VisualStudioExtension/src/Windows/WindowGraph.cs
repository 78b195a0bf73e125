/*
 * Tool window for the Graph panel kind, captioned "Dependency Graph", using image 4 of the shared
 * bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044005")]
    public sealed class WindowGraph : NDependWindowBase {
        public WindowGraph()
            : base((int) VSPanelKind.Graph, "Dependency Graph", 4) {
        }    }
}
