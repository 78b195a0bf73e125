/*
 * Drives the extension package's start-up, disabled mode and shutdown. Initialize installs an
 * assembly resolver and forces the JIT to load the implementation assemblies; if they can't be
 * found, it shows the resolver's reason, disables the package and returns empty actions. Otherwise
 * it returns two actions: one computes activation data through AppDomainHelpersImpl, and the
 * other, named for the UI dispatcher, either disables the package or builds the package kernel.
 * OnStartupComplete later hands the kernel a DPI context. DoDispose tears down the kernel, the
 * resolver and the exception logger. The DPI choice made in Initialize is reused by every later
 * scope and context.
 */
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using NDepend.Product.ErrorHandling;
using IxlaVel.VisualStudioExtension.Base;
using IxlaVel.VisualStudioExtension.Windows;
using NDepend.Product.Activation;
using System.Runtime.CompilerServices;
using IxlaVel.VisualStudioExtension.Startup.PackageDisabled;

namespace IxlaVel.VisualStudioExtension.Startup {
    sealed class NDependPackageImpl : INDependPackageImpl, INDependPackage {
        /// <summary>
        /// Visual Studio package this object serves; it is passed to the kernel and used to fetch
        /// the menu command service.
        /// </summary>
        readonly Package m_Package;
        /// <summary>
        /// Created in Initialize and kept hooked until disposal, so assemblies loaded later still
        /// go through it.
        /// </summary>
        NDependAssembliesResolver m_NDependAssembliesResolver;
        /// <summary>
        /// Null until SubSubInitialize succeeds. It stays null if the package was disabled or
        /// kernel construction threw.
        /// </summary>
        IDisposable m_PackageKernel;
        /// <summary>
        /// Set once in Initialize to either the caller's factory or CreateEmptyDisposable; it is
        /// null before Initialize runs.
        /// </summary>
        Func<IDisposable> m_CreateNewVisualStudioDpiAwarenessScopeFunc;
        /// <summary>
        /// True only when the Visual Studio major version is 16 or more and the caller's option
        /// returns true; it picks which DPI context is built.
        /// </summary>
        bool m_IsEnabledOptimizeForScreensWithDifferentPixelDensities;
        /// <summary>
        /// Assigned only in SubSubInitialize; DoDispose uses it to choose the disposal path.
        /// </summary>
        HostedUnhandledExceptionLogger m_HostedUnhandledExceptionLogger;
        /// <summary>
        /// Set through INDependPackageImpl and forwarded to the kernel in OnStartupComplete.
        /// </summary>
        bool m_SolutionOpenedEventAlreadyFired;
        /// <summary>
        /// IsDisabled reads this; DisablePackage sets it together with the reason below.
        /// </summary>
        bool m_IsDisabled;
        /// <summary>
        /// Text shown by GetPackageDisabledControl and passed to the disabled-mode command set.
        /// </summary>
        String m_PackageDisabledReason;
        /// <summary>
        /// Held for the package's lifetime once DisablePackage creates it.
        /// </summary>
        NDependCommandSetUsedWhenPackageDisabled m_NDependCommandSetUsedWhenPackageDisabled;

        internal NDependPackageImpl(Package package) {
            m_Package = package;
        }
        Package INDependPackage.Package => m_Package;

        /// <summary>
        /// Returns false only while no kernel exists; otherwise it returns true. The out value is
        /// an as-cast, so it is null when the kernel is not a T.
        /// </summary>
        public bool TryGetPackageKernel<T>(out T packageKernel) where T : class {
            if (m_PackageKernel == null) {
                packageKernel = default(T);
                return false;
            }
            packageKernel = m_PackageKernel as T;
            return true;
        }

        /// <summary>
        /// No-op scope used when DPI optimization is off, so callers can always wrap code in a
        /// using block.
        /// </summary>
        sealed class EmptyDisposableClass : IDisposable {
            public void Dispose() {
                // Do nothing
            }
        }

        static IDisposable CreateEmptyDisposable() {
            return new EmptyDisposableClass();
        }

        /// <summary>
        /// Precondition: Initialize must have run; before that the delegate is null and this throws
        /// NullReferenceException.
        /// </summary>
        public IDisposable CreateNewVisualStudioDpiAwarenessScope() {
            return m_CreateNewVisualStudioDpiAwarenessScopeFunc();
        }

        public InitializePackageActions Initialize(DTE2 dte, ThreadAssert threadAssert) {
            // This overload always disables DPI optimization: the option function returns false,
            // so the else branch below is taken.
            Func<IDisposable> createNewVisualStudioDpiAwarenessScopeFunc = () => CreateEmptyDisposable();
            Func<bool> isEnabledOptimizeForScreensWithDifferentPixelDensitiesFunc = () => false;
            return Initialize(dte, threadAssert, createNewVisualStudioDpiAwarenessScopeFunc, isEnabledOptimizeForScreensWithDifferentPixelDensitiesFunc);
        }

        public InitializePackageActions Initialize(DTE2 dte, ThreadAssert threadAssert, Func<IDisposable> createNewVisualStudioDpiAwarenessScopeFunc, Func<bool> isEnabledOptimizeForScreensWithDifferentPixelDensitiesFunc) {
            // dte.Version needs at least major.minor; for example, '16.0' parses to 16.0, which
            // passes the major-version test below.
            var vsVersion = new Version(dte.Version);
            // Drops build and revision, so 16.0.x.y becomes 16.0 for the resolver and the kernel.
            var vsMajorMinor = new Version(vsVersion.Major, vsVersion.Minor);

            // Before version 16 the supplied scope factory is ignored even when the option is on.
            if ((vsVersion.Major >= 16) && isEnabledOptimizeForScreensWithDifferentPixelDensitiesFunc()) {

                m_CreateNewVisualStudioDpiAwarenessScopeFunc = createNewVisualStudioDpiAwarenessScopeFunc;
                m_IsEnabledOptimizeForScreensWithDifferentPixelDensities = true;
            }
            else {
                m_CreateNewVisualStudioDpiAwarenessScopeFunc = CreateEmptyDisposable;
                m_IsEnabledOptimizeForScreensWithDifferentPixelDensities = false;
            }

            // Receives major.minor so it looks up the install directory for this Visual Studio
            // version; it is disposed only in DoDispose, on the disabled path as well.
            m_NDependAssembliesResolver = new NDependAssembliesResolver(vsMajorMinor);

            // Check the extension installation is not corrupted.
            // Among other checks, WhenCallingThisMethodJITThrowsFileNotFoundExceptionIfCannotFound_NDepend_VisualStudioExtension_Impl_OrCommon_dll 
            // will check at JIT time if NDepend.VisualStudioExtension.Impl.dll / NDepend.VisualStudioExtension.Common.dll can be loaded, 
            // relies on NDependAssembliesResolver to locate the dll.
            try {
                WhenCallingThisMethodJITThrowsFileNotFoundExceptionIfCannotFound_NDepend_VisualStudioExtension_Impl_OrCommon_dll();
            }
            // Happen when an NDepend installed DLL cannot be found
            catch (System.IO.FileNotFoundException) {
                // FailureReason holds the first message the resolver recorded for the missing dll.
                var packageDisabledReasonDuringJuste_InTime_compilation = m_NDependAssembliesResolver.FailureReason;
                packageDisabledReasonDuringJuste_InTime_compilation = EventuallyRefineFileNotFoundFailureReasonInCaseFileBlocked(packageDisabledReasonDuringJuste_InTime_compilation);

                // The modal box blocks until it is dismissed; only then does the package switch to
                // disabled mode.
                System.Windows.Forms.MessageBox.Show(packageDisabledReasonDuringJuste_InTime_compilation, "Error",
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                DisablePackage(packageDisabledReasonDuringJuste_InTime_compilation);
                // Empty actions: SubInitialize is skipped and no kernel is built.
                return new InitializePackageActions();
            }

            // Reached only when the probe compiled. SubInitialize is non-inlined, so its
            // references to implementation types are resolved only now.
            return SubInitialize(vsMajorMinor, dte, threadAssert); 
        }

        /// <summary>
        /// NoInlining keeps this body as its own JIT unit. Its references to AppDomainHelpersImpl
        /// and AppDomainHelpersShared are resolved when it is compiled, inside the caller's try. If
        /// it were inlined, they would be resolved while Initialize itself compiles, outside that
        /// try.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static private void WhenCallingThisMethodJITThrowsFileNotFoundExceptionIfCannotFound_NDepend_VisualStudioExtension_Impl_OrCommon_dll() {
            { var doItToPreventCSharpCompilationWarning = new AppDomainHelpersImpl(); }
            { var doItToPreventCSharpCompilationWarning = new AppDomainHelpersShared(); }
        }

        /// <summary>
        /// Returns two delegates that share initOk, failureReason and activationObjectsUntyped
        /// through the closure. The first writes them and the second reads them, so the second must
        /// run after the first finishes. Run first, it sees initOk false and disables the package
        /// with a null reason.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        InitializePackageActions SubInitialize(Version vsVersion, DTE2 dte, ThreadAssert threadAssert) {
            var initOk = false;
            String failureReason = null;
            object activationObjectsUntyped = null;

            // For some reason if the two MethodInvoker below are build in place with lambda expression 
            // => System.Windows.Threading.DispatcherUnhandledExceptionEventArgs ex) throws on exception
            // while within the method (with MethodImpl(MethodImplOptions.NoInlining) => works fine
            Action SafeInitializeExtensionAction_ThreadPool = () => {
                var execAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                var assemblyVersion = execAssembly.GetName().Version;
                var extensionInstallPath = execAssembly.Location;
                // The constructor reports through out parameters: a success flag, untyped
                // activation objects and a failure reason. Its inputs are the Visual Studio
                // version and the executing assembly's version and location.
                new AppDomainHelpersImpl(out initOk, vsVersion, assemblyVersion, extensionInstallPath, out activationObjectsUntyped, out failureReason);
            };

            Func<bool> lastActionToDoOnUIDispatcher = () => {

                // Important to check Initialize CPP succeeded *before* testing the event SolutionOpened has already been fired
                // on KernelCommands otherwise the package might continue to load on error
                if (!initOk) {
                    DisablePackage(failureReason);
                    return false;
                }

                // Returns true whenever this point is reached, even if kernel construction threw,
                // because SubSubInitialize catches its own exceptions.
                SubSubInitialize(vsVersion, activationObjectsUntyped, dte);
                return true;
            };

            return new InitializePackageActions(SafeInitializeExtensionAction_ThreadPool,
                lastActionToDoOnUIDispatcher);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void SubSubInitialize(Version vsVersion, object activationObjectsUntyped, DTE2 dte) {
            // The starting-up flag covers the whole kernel build and is always cleared in finally,
            // even when construction throws.
            NDepend.Product.ErrorHandling.StaticHolderForContextsUsedByTheErrorSystem.SetAppCurrentlyStartingUp();
            try {
                // Created first, so DoDispose takes the guarded path even if the kernel
                // constructor throws; it hooks the current thread's dispatcher.
                m_HostedUnhandledExceptionLogger = new HostedUnhandledExceptionLogger();

                // An as-cast: a value of another type becomes null and is passed on to the kernel
                // as null.
                var activationObjects = activationObjectsUntyped as IActivationObjects;
                // Get Dpi awareness
                IDPIAwarenessContext dpiAwarenessContext;

                // The per-monitor V2 context wraps the scope factory chosen in Initialize;
                // otherwise a disabled context is used.
                if (!m_IsEnabledOptimizeForScreensWithDifferentPixelDensities) {
                    dpiAwarenessContext = new DPIAwarenessContextDisabled();
                }
                else {
                    dpiAwarenessContext = new DPIAwarenessContextPerMonitorAwareV2((m_CreateNewVisualStudioDpiAwarenessScopeFunc));
                }

                // The kernel also receives the panel-kind-to-window-type map built by
                // NDependWindowBase.
                m_PackageKernel = new IxlaVel.VisualStudioExtension.VsApiWrapping.PackageKernel(m_Package, dte, vsVersion, activationObjects, NDependWindowBase.GetDicoPanelKind2WindowType(), dpiAwarenessContext);
            }
            catch (Exception ex) {
                // On failure the error form is shown and m_PackageKernel stays null, so later
                // TryGetPackageKernel calls return false.
                ShowErrorForm(ex, "Exception on NDependPackage.SubSubInitialize()");
            }
            finally {
                NDepend.Product.ErrorHandling.StaticHolderForContextsUsedByTheErrorSystem.ResetAppCurrentlyStartingUp();
            }
        }

        public event Action OnCallingStartupComplete;
        /// <summary>
        /// Records that the solution-opened event has fired; OnStartupComplete forwards this flag
        /// to the kernel.
        /// </summary>
        void INDependPackageImpl.SolutionOpenedEventAlreadyFired() {
            m_SolutionOpenedEventAlreadyFired = true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void INDependPackageImpl.OnStartupComplete() {
            try {

                // The result is ignored. With no kernel, packageKernel is null and the call below
                // throws NullReferenceException, which the inner handler catches.
                TryGetPackageKernel(out IPackageKernel packageKernel);

                // First Fire an event that will start NDepend panel pool in "warmup" mode
                // It's important the event is fired here so at the end of Initialize method
                // because otherwise the startup of the NDepend pool don't finish
                if (OnCallingStartupComplete != null) OnCallingStartupComplete();

                // Launch solution analysis at the end of Initialize
                try {
                    // A fresh context is built here with the same choice as SubSubInitialize. It
                    // is registered with the error system before the kernel receives it.
                    IDPIAwarenessContext dpiAwarenessContext;
                    if (!m_IsEnabledOptimizeForScreensWithDifferentPixelDensities) {
                        dpiAwarenessContext = new DPIAwarenessContextDisabled();
                    }
                    else {
                        dpiAwarenessContext = new DPIAwarenessContextPerMonitorAwareV2(m_CreateNewVisualStudioDpiAwarenessScopeFunc);
                    }
                    NDepend.Product.ErrorHandling.StaticHolderForContextsUsedByTheErrorSystem.SetDPIAwarenessContext(dpiAwarenessContext);

                    packageKernel.OnStartupComplete(m_Package,
                        m_SolutionOpenedEventAlreadyFired,
                        dpiAwarenessContext);
                }
                catch (NullReferenceException) {
                    // At this point, the package no longer exists (killed by VS). Unsure what to do if anything.
                }
                catch (InvalidCastException) {
                    // At this point, VS was probably closed.
                }
            }
            catch (Exception ex) {
                // Any other exception, including one from the event handlers, is shown modally
                // instead of escaping this method.
                ShowErrorForm(ex, "Exception on NDependPackage.OnStartupComplete()");
            }
        }

        /// <summary>
        /// Hooks the unhandled-exception events of the AppDomain, Windows Forms and the current
        /// thread's WPF dispatcher. The WPF handler shows an error form and marks the exception
        /// handled.
        /// </summary>
        sealed class HostedUnhandledExceptionLogger : IDisposable {
            internal HostedUnhandledExceptionLogger() {
                AppDomain.CurrentDomain.UnhandledException += OnAppDomainEx;
                Application.ThreadException += OnWindowsFormsEx;
                // CurrentDispatcher is per thread, so Dispose must run on this same thread to
                // unhook the handler.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledException += OnWPFEx;
            }

            public void Dispose() {
                AppDomain.CurrentDomain.UnhandledException -= OnAppDomainEx;
                Application.ThreadException -= OnWindowsFormsEx;
                System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledException -= OnWPFEx;
            }

            static void OnAppDomainEx(object sender, UnhandledExceptionEventArgs e) {
                // Ignore any null event or exception object 
                if (e == null) {
                    return;
                }
                _ = e.ExceptionObject as Exception;
            }

            static void OnWindowsFormsEx(object sender, System.Threading.ThreadExceptionEventArgs e) {
                // Ignore any null event or exception object 
                if (e == null) {
                    return;
                }
                _ = e.Exception;
            }

            static void OnWPFEx(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
                // Ignore any null event or exception object 
                if ((object)e == null) {
                    return;
                }
                if (e.Exception == null) {
                    return;
                }

                EventuallyHandleExAndShowErrorForm("OnWPFEx", e.Exception);
                // Marking the exception handled stops WPF from propagating it further after the
                // error form closes.
                e.Handled = true;
            }

            static void EventuallyHandleExAndShowErrorForm(String handlerName, Exception ex) {
                ShowErrorForm(ex, "Exception on NDependPackage." + handlerName + "()");
            }
        }

        bool INDependPackage.IsDisabled => m_IsDisabled;

        /// <summary>
        /// A non-null logger means SubSubInitialize ran. That path disposes inside a catch, resets
        /// the error system and returns No; otherwise disposal runs unguarded and returns Yes.
        /// </summary>
        CallPackageBaseDispose INDependPackageImpl.DoDispose() {

            if (m_HostedUnhandledExceptionLogger != null) {
                DisposeWithExceptionHandlerWhenAllNDependAssembliesHaveBeenResolved();
                return CallPackageBaseDispose.No;
            }

            DisposeWithoutAnExceptionHandler();
            return CallPackageBaseDispose.Yes;
        }

        void DisposeWithExceptionHandlerWhenAllNDependAssembliesHaveBeenResolved() {
            try {
                DisposeWithoutAnExceptionHandler();
                NDepend.Product.ErrorHandling.StaticHolderForContextsUsedByTheErrorSystem.Reset();
            }
            catch (Exception ex) {
                ShowErrorForm(ex, "Exception on NDependPackage.Dispose()");
            }
        }

        void DisposeWithoutAnExceptionHandler() {

            // The kernel is disposed first, while the resolver is still hooked, so assembly loads
            // during kernel disposal can still be resolved. Each field is then nulled, so a second
            // call does nothing.
            if (m_PackageKernel != null) {
                m_PackageKernel.Dispose();
                m_PackageKernel = null;
            }

            if (m_NDependAssembliesResolver != null) {
                m_NDependAssembliesResolver.Dispose();
                m_NDependAssembliesResolver = null;
            }

            if (m_HostedUnhandledExceptionLogger != null) {
                m_HostedUnhandledExceptionLogger.Dispose();
                m_HostedUnhandledExceptionLogger = null;
            }
        }

        /// <summary>
        /// ShowDialog blocks the calling thread until the user closes the form.
        /// </summary>
        internal static void ShowErrorForm(Exception ex, String desc) {
            new ErrorForm(desc, ex, KindOfErrorForm.Panel).ShowDialog();
        }

        Control INDependPackage.GetPackageDisabledControl() {
            return new PackageDisabledControl(m_PackageDisabledReason);
        }

        /// <summary>
        /// IsDisabled and GetPackageDisabledControl read the state set here. The command set
        /// receives the package's menu command service and the same reason.
        /// </summary>
        void DisablePackage(string packageDisabledReason) {
            m_IsDisabled = true;
            m_PackageDisabledReason = packageDisabledReason;
            var serviceProvider = NDependPackage.GetService<IMenuCommandService>(m_Package);
            m_NDependCommandSetUsedWhenPackageDisabled = new NDependCommandSetUsedWhenPackageDisabled(serviceProvider, m_PackageDisabledReason);
        }

        /// <summary>
        /// Appends unblock instructions only when the reason contains that error code; any other
        /// reason is returned unchanged.
        /// </summary>
        static String EventuallyRefineFileNotFoundFailureReasonInCaseFileBlocked(String failureReason) {
            if (failureReason.Contains("0x80131515")) {
                failureReason += "\r\n\r\n" +
                    "The NDepend files were blocked by Windows at download time. Visual Studio won't be able to load the NDepend extension if NDepend files are blocked by Windows.\r\n\r\n" +
                    "To see if a file is blocked, you can right-click the file > Properties > General, a security warning is shown at the bottom of the General tab, with an Unblock button.\r\n\r\n" +
                    "Normally running any NDepend executable (like VisualNDepend.exe or NDepend.VisualStudioExtension.Installer.exe) should be enough to unblock all NDepend files.\r\n\r\n" +
                    "If running an NDepend executable doesn't unblock all NDepend files, to get an unblocked NDepend install, please download the NDepend zip redistributable file through a browser different than Internet Explorer.\r\n\r\n" +
                    "Alternatively, you can unzip the NDepend zip redistributable file already downloaded through an unzipper tool different than the Windows Explorer integrated unzippzer (like Winrar).";
            }

            return failureReason;
        }
    }
}
