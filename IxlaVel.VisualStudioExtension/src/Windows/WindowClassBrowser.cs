/*
 * Tool window for the ClassBrowser panel kind, captioned "IxlaVel Class Browser", using image 8 of
 * the shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044009")]
    public sealed class WindowClassBrowser : NDependWindowBase {
        public WindowClassBrowser()
            : base((int) VSPanelKind.ClassBrowser, "IxlaVel Class Browser", 8)
        {
        }    }
}
