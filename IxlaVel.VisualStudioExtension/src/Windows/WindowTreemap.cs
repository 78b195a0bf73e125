/*
 * Tool window for the Treemap panel kind, captioned "Code Metrics View", using image 2 of the
 * shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044003")]
    public sealed class WindowTreemap : NDependWindowBase {
        public WindowTreemap()
            : base((int) VSPanelKind.Treemap, "Code Metrics View", 2) {
        }    }
}
