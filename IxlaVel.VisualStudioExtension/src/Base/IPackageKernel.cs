using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IxlaVel.VisualStudioExtension.VsApiWrapping.Windows;
using NDepend.Base;

namespace IxlaVel.VisualStudioExtension.Base {
    /// <summary>
    /// The product's kernel inside Visual Studio, as the package and its tool windows call it.
    /// </summary>
    public interface IPackageKernel {
        /// <summary>The solution properties and user options are handed to it.</summary>
        IVsPersistSolutionProps VsPersistSolutionProps { get; }
        IWindowsManager WindowsManager { get; }
        void OnStartupComplete(Package package, bool solutionOpenedEventAlreadyFired, IDPIAwarenessContext dpiAwarenessContext);
    }

    public interface IWindowsManager {
        /// <summary>The control a tool window shows for the panel.</summary>
        Control GetParentControlFromPanelKind(PanelKind panelKind, VSToolWindowPane toolWindowPane);
    }
}
