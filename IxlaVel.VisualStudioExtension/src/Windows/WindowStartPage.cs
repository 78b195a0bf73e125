/*
 * Tool window for the StartPage panel kind, captioned "IxlaVel Start Page", using image 0 of the
 * shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044001")]
    public sealed class WindowStartPage : NDependWindowBase {
        public WindowStartPage()
            : base((int)VSPanelKind.StartPage, "IxlaVel Start Page", 0) {
        }
    }
}
