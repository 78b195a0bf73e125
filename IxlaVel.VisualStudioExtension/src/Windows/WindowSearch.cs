/*
 * Tool window for the Search panel kind, captioned "Search Results", using image 12 of the shared
 * bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044013")]
    public sealed class WindowSearch : NDependWindowBase {
        public WindowSearch()
            : base((int)VSPanelKind.Search, "Search Results", 12)
        {
        }    }
}
