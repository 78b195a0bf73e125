/*
 * Tool window for the Information panel kind, captioned "IxlaVel Info", using image 9 of the
 * shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044010")]
    public sealed class WindowInfo : NDependWindowBase {
        public WindowInfo()
            : base((int)VSPanelKind.Information, "IxlaVel Info", 9)
        {
        }    }
}
