/*
 * Registers a Visual Studio async package, its tool windows, menu resource and solution
 * persistence key, and hands its real work to an NDependPackageImpl created in the constructor.
 * Initialization runs in stages that switch between the UI thread and the thread pool, passing the
 * DTE2 object, a thread checker and two DPI helpers to the implementation. Each solution and
 * user-option persistence callback checks that the implementation exists, is enabled and has a
 * package kernel, then queues the matching kernel call on the main thread and returns S_OK at
 * once. A registration attribute at the end writes the key that ties the persisted solution
 * property name to the package GUID.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using System.Linq;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Task = System.Threading.Tasks.Task;
using Window = EnvDTE.Window;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Threading;
using Microsoft.VisualStudio.Utilities;

using IxlaVel.VisualStudioExtension.Base;

using IxlaVel.VisualStudioExtension.Windows;

namespace IxlaVel.VisualStudioExtension.Startup
{
   // The attributes below describe the package to the host: each tool window is single-instance
   // and not transient, opening either as an MDI document or tabbed with the window whose GUID is
   // given; background loading is allowed, and auto-load is requested both when a solution exists
   // and when none is open, so the package loads in the background in either state.
   [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = false, StripAfterObfuscation = true)]
   /// <summary>This is the class that implements the package exposed by this assembly.</summary>

   // 18 is used as version in the next ProvideMenuResource attribute, because it was 18 for VS2010/VS2012/VS2013 versions.
   [ProvideMenuResource("Menus.ctmenu", 18)] 

   [Guid("2deff3c4-ff39-4fef-a963-e2fa69b9c116")]
   // Don't remove the next attribute that allows to load the autosolution properties
   [ProvideSolutionPropertiesAttribute("IxlaVel")]
   [ProvideToolWindow(typeof(WindowStartPage), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowDashboard), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowAIPage), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowTreemap), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowMatrix), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowGraph), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowHelp), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowQueryExplorer), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Style = VsDockStyle.Tabbed, Window = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}", Transient = false)]
   [ProvideToolWindow(typeof(WindowQueryEdit), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Style = VsDockStyle.Tabbed, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", Transient = false)]
   [ProvideToolWindow(typeof(WindowClassBrowser), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Style = VsDockStyle.Tabbed, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", Transient = false)]
   [ProvideToolWindow(typeof(WindowInfo), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Style = VsDockStyle.Tabbed, Window = "{EEFA5220-E298-11D0-8F78-00A0C9110057}", Transient = false)]
   [ProvideToolWindow(typeof(WindowProjectProperties), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Transient = false, Style = VsDockStyle.MDI)]
   [ProvideToolWindow(typeof(WindowErrorList), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Style = VsDockStyle.Tabbed, Window = "{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}", Transient = false)]
   [ProvideToolWindow(typeof(WindowSearch), MultiInstances = false, Orientation = ToolWindowOrientation.Left, Style = VsDockStyle.Tabbed, Window = "{3AE79031-E1BC-11D0-8F78-00A0C9110057}", Transient = false)]

   [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
   [ProvideAutoLoad(UIContextGuids80.SolutionExists, PackageAutoLoadFlags.BackgroundLoad)]
   [ProvideAutoLoad(UIContextGuids80.NoSolution, PackageAutoLoadFlags.BackgroundLoad)]
   public sealed class NDependPackage : AsyncPackage, INDependPackageHolder, IVsPersistSolutionProps, IVsPersistSolutionOpts
   {
      // Receives every call that does real work; the package class itself only guards, forwards
      // and moves work between threads.
      readonly INDependPackageImpl m_NDependPackageImpl;
      // The implementation gets a reference back to this package, so both objects are linked from
      // construction on.
      public NDependPackage ()
      {      
         m_NDependPackageImpl = new NDependPackageImpl(this);
      }

      // The implementation decides whether the base disposal should run, which lets it hold off
      // the base cleanup.
      protected override void Dispose (bool disposing)
      {
         // Skips both the implementation cleanup and the base call when no implementation exists.
         if (m_NDependPackageImpl==null) return;

         // If DoDispose returns No, the base Dispose is never reached.
         if (m_NDependPackageImpl.DoDispose () == CallPackageBaseDispose.No) return;

         base.Dispose (disposing);
      }

      // Implemented explicitly, so the implementation object is reachable only through an
      // INDependPackageHolder reference.
      INDependPackage INDependPackageHolder.GetINDependPackageObj ()
      {
         return m_NDependPackageImpl;
      }

      // Uses a safe cast, so the result is null when the DTE service is missing or does not
      // implement DTE2.
      private static EnvDTE80.DTE2 GetDTE2(Package package)
      {
         return GetService<EnvDTE.DTE>(package) as EnvDTE80.DTE2;
      }

      // Queries the package through System.IServiceProvider; a null service yields null, while a
      // service of another type makes the direct cast throw InvalidCastException.
      internal static TService GetService<TService> (Package package)
         where TService : class
      {
         return (TService) ((System.IServiceProvider) package).GetService(typeof(TService));
      }

      #region IVsPersistSolutionProps
      /// <summary>
      /// This method is called during Build, Rebuild, Deploy, and Clean operations on the projects in a solution. 
      /// The Visual Studio core uses this method to determine if the user wants to save the properties for the project and to display the associated user interface.
      /// </summary>
      public int QuerySaveSolutionProps (IVsHierarchy pHierarchy, VSQUERYSAVESLNPROPS [] pqsspSave)
      {
         // Each of the three guards ends the call with S_OK, so the host never sees a failure when
         // the implementation is missing, disabled or has no kernel yet.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // The returned task is not awaited, so the kernel's own return value never reaches the
         // host.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            // The kernel's persistence object is always called on the main thread, whatever thread
            // the host used.
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               // The kernel result becomes the task's result only; the host has already received
               // S_OK.
               return packageKernel.VsPersistSolutionProps.QuerySaveSolutionProps(pHierarchy, pqsspSave);
            }
            catch (Exception ex)
            {
               // An exception from the kernel is reported in an error form and turned into S_OK,
               // so it does not escape the background task.
               NDependPackageImpl.ShowErrorForm(ex, "Exception on NDependPackage.QuerySaveSolutionProps()");
               return VSConstants.S_OK;
            }
         });

         // Returned at once, whether the queued call has finished or not.
         return VSConstants.S_OK;
      }

      /// <summary>
      /// Called when either Visual Studio wants to save the properties for a project, or when an automation client wants to save the properties.
      /// </summary>
      public int SaveSolutionProps (IVsHierarchy pHierarchy, IVsSolutionPersistence pPersistence)
      {
         // Same three guards as in QuerySaveSolutionProps, each ending with S_OK.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // The properties are written by the kernel inside this queued task, not by this method
         // before it returns.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               return packageKernel.VsPersistSolutionProps.SaveSolutionProps(pHierarchy, pPersistence);
            }
            catch (Exception ex)
            {
               // Reports the failure in an error form and yields S_OK for the task.
               NDependPackageImpl.ShowErrorForm(ex, "Exception on IxlaVelPackage.SaveSolutionProps()");
               return VSConstants.S_OK;
            }
         });

         return VSConstants.S_OK;
      }

      /// <summary>
      /// This method is called during a "Save As..." operation, where the in-memory solution is saved to a new location, even though the solution already existed. 
      /// This method is then called to allow the configuration settings for each project to be written out into the .sln file.
      /// </summary>
      public int WriteSolutionProps (IVsHierarchy pHierarchy, string pszKey, IPropertyBag pPropBag)
      {
         // Same guards as the other persistence callbacks; pszKey and the property bag reach the
         // kernel unchanged.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // The property bag is used only in the queued task, after the switch to the main thread.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               return packageKernel.VsPersistSolutionProps.WriteSolutionProps(pHierarchy, pszKey, pPropBag);
            }
            catch (Exception ex)
            {
               NDependPackageImpl.ShowErrorForm(ex, "Exception on NDependPackage.WriteSolutionProps()");
               return VSConstants.S_OK;
            }
         });

         return VSConstants.S_OK;
      }

      /// <summary>
      /// Method used to read property data from storage upon Visual Studio load operations. 
      /// </summary>
      public int ReadSolutionProps (IVsHierarchy pHierarchy, string pszProjectName, string pszProjectMk, string pszKey, int fPreLoad, IPropertyBag pPropBag)
      {
         // Same guards; when they fail, no properties are read and S_OK is still returned.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // All arguments, fPreLoad included, are handed to the kernel unchanged.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               return packageKernel.VsPersistSolutionProps.ReadSolutionProps(pHierarchy, pszProjectName, pszProjectMk, pszKey, fPreLoad, pPropBag);
            }
            catch (Exception ex)
            {
               NDependPackageImpl.ShowErrorForm(ex, "Exception on NDependPackage.ReadSolutionProps()");
               return VSConstants.S_OK;
            }
         });

         return VSConstants.S_OK;
      }


      /// <summary>
      /// Projects may not successfully load for a variety of reasons, typically a corrupted project file.
      /// </summary>
      public int OnProjectLoadFailure (IVsHierarchy pStubHierarchy, string pszProjectName, string pszProjectMk, string pszKey)
      {
         // Does nothing with the failed project and always reports success.
         return VSConstants.S_OK;
      }
      #endregion // IVsPersistSolutionProps

      #region IVsPersistSolutionOpts
      /// <summary>
      /// Method used to save user options and preferences. 
      /// Called at solution save time and is used to save any user preferences for this solution, as specified by pszKey. 
      /// </summary>
      public int SaveUserOptions (IVsSolutionPersistence pPersistence)
      {
         // Same guards as the solution-property callbacks, each returning S_OK.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // The persistence object is handed to the kernel, which does the saving on the main
         // thread.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               return packageKernel.VsPersistSolutionProps.SaveUserOptions(pPersistence);
            }
            catch (Exception ex)
            {
               NDependPackageImpl.ShowErrorForm(ex, "Exception on NDependPackage.SaveUserOptions()");
               return VSConstants.S_OK;
            }
         });

         return VSConstants.S_OK;
      }

      /// <summary>
      /// Method used to write the user preference options to the storage, used at SaveOptions time. 
      /// The companion method is IVsPersistSolutionOpts::SaveUserOptions.
      /// </summary>
      public int WriteUserOptions (IStream pOptionsStream, string pszKey)
      {
         // Same guards; the options stream and key reach the kernel unchanged.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // The stream is written only inside this queued task.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               return packageKernel.VsPersistSolutionProps.WriteUserOptions(pOptionsStream, pszKey);
            }
            catch (Exception ex)
            {
               NDependPackageImpl.ShowErrorForm(ex, "Exception on NDependPackage.WriteUserOptions()");
               return VSConstants.S_OK;
            }
         });

         return VSConstants.S_OK;
      }

      /// <summary>
      /// Method called during solution loading operations when user options are encountered in the .suo file. 
      /// This method is not called if no user options are encountered in the solution file.
      /// </summary>
      public int LoadUserOptions (IVsSolutionPersistence pPersistence, uint grfLoadOpts)
      {
         // Same guards; grfLoadOpts is passed to the kernel unchanged.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // Loading happens in the queued task, so it may still be running when this method
         // returns.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               return packageKernel.VsPersistSolutionProps.LoadUserOptions(pPersistence, grfLoadOpts);
            }
            catch (Exception ex)
            {
               NDependPackageImpl.ShowErrorForm(ex, "Exception on NDependPackage.LoadUserOptions()");
               return VSConstants.S_OK;
            }
         });

         return VSConstants.S_OK;
      }

      /// <summary>
      /// The method is called by IVsPersistSolutionOpts::LoadUserOptions when a user options section is encountered. 
      /// </summary>
      public int ReadUserOptions (IStream pOptionsStream, string pszKey)
      {
         // Same guards; a skipped read leaves the stream untouched and still returns S_OK.
         if (m_NDependPackageImpl == null) return VSConstants.S_OK;
         if (m_NDependPackageImpl.IsDisabled) return VSConstants.S_OK;

         IPackageKernel packageKernel;
         if (!((INDependPackage) m_NDependPackageImpl).TryGetPackageKernel(out packageKernel))
            return VSConstants.S_OK;

         // The stream is read inside the queued task, after the switch to the main thread.
         this.JoinableTaskFactory.RunAsync(async () =>
         {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
            try
            {
               return packageKernel.VsPersistSolutionProps.ReadUserOptions(pOptionsStream, pszKey);
            }
            catch (Exception ex)
            {
               NDependPackageImpl.ShowErrorForm(ex, "Exception on NDependPackage.ReadUserOptions()");
               return VSConstants.S_OK;
            }
         });

         return VSConstants.S_OK;
      }
      #endregion

      // Runs the package start-up in stages that alternate between the main thread and the thread
      // pool, stopping early when a stage reports failure.
      protected override async Task InitializeAsync (CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
      {
         // The base initialization, the DTE service lookup and the thread id capture that follow
         // all need the main thread.
         await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();
         await base.InitializeAsync(cancellationToken, progress);

         // May be null if DTE2 is not available; it is passed on unchecked.
         EnvDTE80.DTE2 dte2 = GetDTE2(this);

         // Main thread id
         int mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
         // The first predicate is true only on the thread that ran this line, the second only on
         // any other thread, so the implementation can check its thread without knowing the id.
         ThreadAssert threadAssert = new ThreadAssert(
            () => System.Threading.Thread.CurrentThread.ManagedThreadId == mainThreadId,
            () => System.Threading.Thread.CurrentThread.ManagedThreadId != mainThreadId
         );

         // The first delegate enters a system-aware DPI scope on demand; the second reports
         // whether the process runs per-monitor V2 aware.
         InitializePackageActions initPackageActions = m_NDependPackageImpl.Initialize(dte2, threadAssert,
            () => DpiAwareness.EnterDpiScope(DpiAwarenessContext.SystemAware),
            () => DpiAwareness.ProcessDpiAwarenessContext == DpiAwarenessContext.PerMonitorAwareV2
         );

         // Leaves the main thread before the failure check so the first action runs on a pool
         // thread.
         await TaskScheduler.Default;

         // After a failed Initialize, neither action runs and OnStartupComplete is never
         // registered.
         if (initPackageActions.InitializeFailed) return;

         // action1
         initPackageActions.Action1ToRunOnPoolThread();

         // The second action must run on the main thread.
         await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync();

         // action2
         if (!initPackageActions.Action2ToRunOnMainThread())
         {
            // Before returning early, work goes back to the thread pool, as at the normal end of
            // the method.
            await TaskScheduler.Default;
            return;
         }

         // OnStartupComplete is deferred until the shell-initialized UI context is active.
         KnownUIContexts.ShellInitializedContext.WhenActivated(() => m_NDependPackageImpl.OnStartupComplete());

         // Ends on the thread pool rather than holding the main thread.
         await TaskScheduler.Default;
      }
   }

   /// <summary>
   /// This attribute helps registering a solution properties in the extension's .pkgdef for easier persistence of it.
   /// </summary>
   [AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
   sealed class ProvideSolutionPropertiesAttribute : RegistrationAttribute
   {
      /// <summary>
      /// Fixed in the constructor; it names the registry subkey under SolutionPersistence.
      /// </summary>
      readonly string m_PropName;

      internal string PropName { get { return m_PropName; } }

      public ProvideSolutionPropertiesAttribute(string propName)
      {
         m_PropName = propName;
      }

      /// <summary>
      /// Logs the GUID and name, then creates SolutionPersistence\&lt;PropName&gt; with its default
      /// value set to the component GUID in braces and upper case; for this package that is
      /// {2DEFF3C4-FF39-4FEF-A963-E2FA69B9C116} under SolutionPersistence\IxlaVel.
      /// </summary>
      public override void Register(RegistrationAttribute.RegistrationContext context)
      {
         context.Log.WriteLine(String.Format(System.Globalization.CultureInfo.InvariantCulture,  "ProvideSolutionProps: ({0} = {1})", context.ComponentType.GUID.ToString("B"), PropName));

         Key key = null;
         try
         {
            // The path is built with the invariant culture so it is the same on every machine.
            key = context.CreateKey(String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}\\{1}", "SolutionPersistence", PropName));
            // An empty value name sets the key's default value; "B" wraps the GUID in braces and
            // ToUpperInvariant upper-cases its hex digits.
            key.SetValue(String.Empty, context.ComponentType.GUID.ToString("B").ToUpperInvariant());
         }
         finally
         {
            // The key is closed even when SetValue throws; the null check covers a failed
            // CreateKey.
            if (key != null)
                key.Close();
         }
      }

      /// <summary>
      /// Removes the same path that Register creates, so both methods must build it the same way.
      /// </summary>
      public override void Unregister(RegistrationAttribute.RegistrationContext context)
      {
         context.RemoveKey(String.Format(System.Globalization.CultureInfo.InvariantCulture,  "{0}\\{1}", "SolutionPersistence", PropName));
      }
   }


}
