/*
 * Tool window for the ErrorList panel kind, captioned "Analysis Error List", using image 11 of the
 * shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044012")]
    public sealed class WindowErrorList : NDependWindowBase {
        public WindowErrorList()
            : base((int) VSPanelKind.ErrorList, "Analysis Error List", 11)
        {
        }    }
}
