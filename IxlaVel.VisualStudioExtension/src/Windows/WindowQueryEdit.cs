/*
 * Tool window for the QueryRuleEditor panel kind, captioned "Queries and Rules Edit", using image
 * 7 of the shared bitmap strip.
 */
using System.Runtime.InteropServices;
using IxlaVel.VisualStudioExtension.Base;

namespace IxlaVel.VisualStudioExtension.Windows {
    [Guid("89a11807-c5db-4877-ad35-09b56a044008")]
    public sealed class WindowQueryEdit : NDependWindowBase {
        public WindowQueryEdit()
            : base((int) VSPanelKind.QueryRuleEditor, "Queries and Rules Edit", 7)
        {
        }    }
}
