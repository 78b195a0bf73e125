// Stand-in for the product's kernel inside Visual Studio (VsApiWrapping.PackageKernel: menus,
// panels, solution persistence), never reached: the package builds it only once the activation,
// which refuses, has passed.
using System;
using System.Collections.Generic;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IxlaVel.VisualStudioExtension.Base;
using NDepend.Base;
using NDepend.Product.Activation;

namespace IxlaVel.VisualStudioExtension.VsApiWrapping {
    /// <summary>
    /// Stand-in for the product's kernel inside Visual Studio (menus, panels, solution
    /// persistence). The product's panels are the Avalonia GUI (XDepend.GUI, .NET 10), which a
    /// .NET Framework process cannot load; the package builds the kernel only once the start-up
    /// check passes, and that check refuses (AppDomainHelpersImpl).
    /// </summary>
    sealed class PackageKernel : IPackageKernel, IDisposable {
        internal PackageKernel(Package package, DTE2 dte, Version vsVersion, IActivationObjects activationObjects, IDictionary<PanelKind, Type> dicoPanelKind2WindowType, IDPIAwarenessContext dpiAwarenessContext) {
            throw new NotSupportedException("The IxlaVel panels (XDepend.GUI, .NET 10) cannot be loaded in Visual Studio " + vsVersion + ".");
        }

        public IVsPersistSolutionProps VsPersistSolutionProps { get; }
        public IWindowsManager WindowsManager { get; }

        public void OnStartupComplete(Package package, bool solutionOpenedEventAlreadyFired, IDPIAwarenessContext dpiAwarenessContext) {
        }

        public void Dispose() {
        }
    }
}
