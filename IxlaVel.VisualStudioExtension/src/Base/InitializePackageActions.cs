using System;

namespace IxlaVel.VisualStudioExtension.Base {
    /// <summary>
    /// The two steps Initialize hands back to the package: the first runs on a pool thread, the
    /// second on the main thread. Built without actions, it tells that initialization failed.
    /// </summary>
    public sealed class InitializePackageActions {
        readonly Action m_Action1ToRunOnPoolThread;
        readonly Func<bool> m_Action2ToRunOnMainThread;

        public InitializePackageActions() {
        }

        public InitializePackageActions(Action action1ToRunOnPoolThread, Func<bool> action2ToRunOnMainThread) {
            m_Action1ToRunOnPoolThread = action1ToRunOnPoolThread;
            m_Action2ToRunOnMainThread = action2ToRunOnMainThread;
        }

        public bool InitializeFailed => m_Action1ToRunOnPoolThread == null;
        public Action Action1ToRunOnPoolThread => m_Action1ToRunOnPoolThread;
        public Func<bool> Action2ToRunOnMainThread => m_Action2ToRunOnMainThread;
    }

    /// <summary>
    /// Tells whether the current thread is the main thread, or is not.
    /// </summary>
    public sealed class ThreadAssert {
        readonly Func<bool> m_IsMainThread;
        readonly Func<bool> m_IsNotMainThread;

        public ThreadAssert(Func<bool> isMainThread, Func<bool> isNotMainThread) {
            m_IsMainThread = isMainThread;
            m_IsNotMainThread = isNotMainThread;
        }
    }
}
