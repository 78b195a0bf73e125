/*
 * Tool window for the Matrix panel kind, captioned "Dependency Matrix", using image 3 of the
 * shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044004")]
    public sealed class WindowMatrix : NDependWindowBase {
        public WindowMatrix()
            : base((int) VSPanelKind.Matrix, "Dependency Matrix", 3) {
        }    }
}
