using System;
using System.Windows.Forms;

namespace IxlaVel.VisualStudioExtension.Base {
    /// <summary>
    /// The content of every tool window while the package is disabled: the reason, read-only.
    /// </summary>
    public sealed class PackageDisabledControl : UserControl {
        public PackageDisabledControl(String packageDisabledReason) {
            this.Text = packageDisabledReason;
            this.Controls.Add(new TextBox {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                Text = packageDisabledReason
            });
        }
    }
}
