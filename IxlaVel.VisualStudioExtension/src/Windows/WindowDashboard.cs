/*
 * Tool window for the Dashboard panel kind, captioned "Dashboard", using image 1 of the shared
 * bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044002")]
    public sealed class WindowDashboard : NDependWindowBase {
        public WindowDashboard()
            : base((int)VSPanelKind.Dashboard, "Dashboard", 1) {
        }    }
}
