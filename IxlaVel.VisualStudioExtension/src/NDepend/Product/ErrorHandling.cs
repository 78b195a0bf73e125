using System;
using System.Windows.Forms;
using IxlaVel.VisualStudioExtension.Base;

namespace NDepend.Product.ErrorHandling {
    public enum KindOfErrorForm {
        Panel
    }

    /// <summary>
    /// Shows an unexpected exception with what was being done.
    /// </summary>
    public sealed class ErrorForm : Form {
        public ErrorForm(String description, Exception ex, KindOfErrorForm kindOfErrorForm) {
            this.Text = description;
            this.Controls.Add(new TextBox {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Both,
                Dock = DockStyle.Fill,
                Text = description + "\r\n\r\n" + ex
            });
        }
    }

    /// <summary>
    /// What the error system needs to know of the running application.
    /// </summary>
    public static class StaticHolderForContextsUsedByTheErrorSystem {
        static bool s_AppCurrentlyStartingUp;
        static IDPIAwarenessContext s_DPIAwarenessContext;

        public static void SetAppCurrentlyStartingUp() {
            s_AppCurrentlyStartingUp = true;
        }

        public static void ResetAppCurrentlyStartingUp() {
            s_AppCurrentlyStartingUp = false;
        }

        public static void SetDPIAwarenessContext(IDPIAwarenessContext dpiAwarenessContext) {
            s_DPIAwarenessContext = dpiAwarenessContext;
        }

        public static void Reset() {
            s_AppCurrentlyStartingUp = false;
            s_DPIAwarenessContext = null;
        }
    }
}
