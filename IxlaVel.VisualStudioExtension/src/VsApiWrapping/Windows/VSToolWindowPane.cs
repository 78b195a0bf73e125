using Microsoft.VisualStudio.Shell;

namespace IxlaVel.VisualStudioExtension.VsApiWrapping.Windows {
    /// <summary>
    /// The tool window, as handed to the kernel with the panel it is to show.
    /// </summary>
    public sealed class VSToolWindowPane {
        readonly ToolWindowPane m_ToolWindowPane;

        public VSToolWindowPane(ToolWindowPane toolWindowPane) {
            m_ToolWindowPane = toolWindowPane;
        }
    }
}
