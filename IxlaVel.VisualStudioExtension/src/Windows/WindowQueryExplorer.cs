/*
 * Tool window for the QueryExplorer panel kind, captioned "Queries and Rules Explorer", using
 * image 6 of the shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044007")]
    public sealed class WindowQueryExplorer : NDependWindowBase {
        public WindowQueryExplorer()
            : base((int) VSPanelKind.QueryExplorer, "Queries and Rules Explorer", 6) {
        }    }
}
