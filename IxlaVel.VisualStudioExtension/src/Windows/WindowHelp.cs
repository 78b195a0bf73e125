/*
 * Tool window for the Help panel kind, captioned "IxlaVel Help", using image 5 of the shared
 * bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044006")]
    public sealed class WindowHelp : NDependWindowBase {
        public WindowHelp()
            : base((int) VSPanelKind.Help, "IxlaVel Help", 5) {
        }    }
}
