/*
 * Tool window for the ProjectProperties panel kind, captioned "IxlaVel Project Properties", using
 * image 10 of the shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044011")]
    public sealed class WindowProjectProperties : NDependWindowBase {
        public WindowProjectProperties()
            : base((int)VSPanelKind.ProjectProperties, "IxlaVel Project Properties", 10)
        {
        }    }
}
