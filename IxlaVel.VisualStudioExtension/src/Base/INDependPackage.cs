using System;
using System.Windows.Forms;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;

namespace IxlaVel.VisualStudioExtension.Base {
    /// <summary>
    /// What the tool windows and the kernel see of the package: its state, its kernel and the
    /// control shown when it is disabled.
    /// </summary>
    public interface INDependPackage {
        Package Package { get; }
        bool IsDisabled { get; }
        bool TryGetPackageKernel<T>(out T packageKernel) where T : class;
        IDisposable CreateNewVisualStudioDpiAwarenessScope();
        Control GetPackageDisabledControl();
    }

    /// <summary>
    /// The calls the package class makes on its implementation.
    /// </summary>
    public interface INDependPackageImpl : INDependPackage {
        InitializePackageActions Initialize(DTE2 dte, ThreadAssert threadAssert);
        InitializePackageActions Initialize(DTE2 dte, ThreadAssert threadAssert, Func<IDisposable> createNewVisualStudioDpiAwarenessScopeFunc, Func<bool> isEnabledOptimizeForScreensWithDifferentPixelDensitiesFunc);
        void SolutionOpenedEventAlreadyFired();
        void OnStartupComplete();
        CallPackageBaseDispose DoDispose();
    }

    /// <summary>
    /// Implemented by the package class; the tool windows reach the implementation through it.
    /// </summary>
    public interface INDependPackageHolder {
        INDependPackage GetINDependPackageObj();
    }

    public enum CallPackageBaseDispose {
        No,
        Yes
    }
}
