/*
 * Tool window for the AIPanel panel kind, captioned "Summary", using image 0 of the shared bitmap
 * strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044014")]
    public sealed class WindowAIPage : NDependWindowBase {
        public WindowAIPage()
            : base((int)VSPanelKind.AIPanel, "Summary", 0) {
        }
    }
}
