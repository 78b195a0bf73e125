using System;

namespace IxlaVel.VisualStudioExtension.Base {
    /// <summary>
    /// Implemented by tool windows that tell Visual Studio their DPI awareness mode.
    /// </summary>
    public interface IVsDpiAeware {
        uint Mode { get; }
    }

    /// <summary>
    /// The DPI mode the kernel and the error forms create their controls in.
    /// </summary>
    public interface IDPIAwarenessContext {
    }

    public sealed class DPIAwarenessContextDisabled : IDPIAwarenessContext {
    }

    /// <summary>
    /// Per-monitor v2: controls are created inside the scopes made by the given function.
    /// </summary>
    public sealed class DPIAwarenessContextPerMonitorAwareV2 : IDPIAwarenessContext {
        readonly Func<IDisposable> m_CreateNewVisualStudioDpiAwarenessScopeFunc;

        public DPIAwarenessContextPerMonitorAwareV2(Func<IDisposable> createNewVisualStudioDpiAwarenessScopeFunc) {
            m_CreateNewVisualStudioDpiAwarenessScopeFunc = createNewVisualStudioDpiAwarenessScopeFunc;
        }
    }
}
