/*
 * Wires the public API to its implementation at run time. The first NDependServicesProvider
 * constructed loads implementation assemblies by name and version, creates three initializer
 * objects by type name, and copies the managers and extension method implementors they expose into
 * static fields, so every instance exposes the same managers. The constructor uses a flag and a
 * lock so that Init completes at most once. Init runs in a fixed order: platform initializer with
 * InitJava first, then the analysis initializer, then the core initializer. An assembly load
 * failure surfaces as NDependAPIInitializationException with a detailed message.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;

using NDepend.Analysis;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.DotNet;
using NDepend.DotNet.VisualStudio;
using NDepend.Helpers;
using NDepend.Issue;
using NDepend.Project;
using NDepend.Reserved.CQLinq;
using NDepend.TechnicalDebt;
using NDepend.Trend;

namespace NDepend
{
   /// <summary>
   /// Provides NDepend services : Core services, Project services,
   /// Analysis services and Code Query services.
   /// </summary>
   public sealed class NDependServicesProvider {
      /// <summary>
      /// Contract for the core initializer created from the type named by s_API_INITIALIZER_CORE.
      /// Init reads each property once and stores it in a manager field or in the static slot of
      /// the matching extension methods class.
      /// </summary>
      internal interface IAPIInitializerCore {
         IProjectManager ProjectManager { get; }

         IAnalysisManager AnalysisManager { get; }

         ExtensionMethodsHelpers.IExtensionMethodsHelpers ExtensionMethodsHelpersImpl { get; }

         ExtensionMethodsCQLinqDependency.IExtensionMethodsCQLinqDependency ExtensionMethodsCQLinqDependencyImpl { get; }

         ExtensionMethodsProjection.IExtensionMethodsProjection ExtensionMethodsProjectionImpl { get; }

         ExtensionMethodsNaming.IExtensionMethodsNaming ExtensionMethodsNamingImpl { get; }

         ExtensionMethodsSequenceUsage.IExtensionMethodsSequenceUsage ExtensionMethodsSequenceUsageImpl { get; }

         ExtensionMethodsProjectAnalysis.IExtensionMethodsProjectAnalysis ExtensionMethodsProjectAnalysisImpl { get; }

         ExtensionMethodsProject.IExtensionMethodsProject ExtensionMethodsProjectImpl { get; }

         ExtensionMethodsQuery.IExtensionMethodsQuery ExtensionMethodsQuery { get; }

         ExtensionMethodsTrend.IExtensionMethodsTrend ExtensionMethodsTrend { get; }

         ExtensionMethodsDebt.IExtensionMethodsDebt ExtensionMethodsDebt { get; }

         ExtensionMethodsFailure.IExtensionMethodsFailure ExtensionMethodsFailure { get; }

         ExtensionMethodsMisc.IExtensionMethodsMisc ExtensionMethodsMisc { get; }

         ExtensionMethodsIssue.IExtensionMethodsIssue ExtensionMethodsIssue { get; }
      }

      /// <summary>
      /// Implemented by the platform initializer that Init creates by type name from the
      /// ObveVio.Platform.Java assembly.
      /// </summary>
      public interface IAPIInitializerPlatformDotNet {
         /// <summary>
         /// Init calls this before reading VisualStudioManager or DotNetManager from the same
         /// instance.
         /// </summary>
         void InitJava();

         IVisualStudioManager VisualStudioManager { get; }

         IDotNetManager DotNetManager { get; }
      }

      /// <summary>
      /// Contract for the analysis initializer. Init copies its three members into static slots of
      /// ExtensionMethodsProjectAnalysis, ExtensionMethodsTooling and ExtensionMethodsQuery.
      /// </summary>
      public interface IAPIInitializerAnalysis {
         ExtensionMethodsProjectAnalysis.IExtensionMethodsProjectRunAnalysis ExtensionMethodsProjectRunAnalysis { get; }

         ExtensionMethodsTooling.IExtensionMethodsTooling ExtensionMethodsToolingImpl { get; }

         ExtensionMethodsQuery.IQueryOptionsReader QueryOptionsReaderImpl { get; }
      }

      /// <summary>
      /// The managers are static, so every instance returns the values set by the single successful
      /// Init. They stay null until Init assigns them.
      /// </summary>
      private static IProjectManager s_ProjectManager = null;
      public IProjectManager ProjectManager { get => s_ProjectManager; }
      private static IAnalysisManager s_AnalysisManager;
      public IAnalysisManager AnalysisManager { get => s_AnalysisManager; }

      private static IVisualStudioManager s_VisualStudioManager = null;
      public IVisualStudioManager VisualStudioManager { get => s_VisualStudioManager; }

      private static IDotNetManager s_DotNetManager = null;
      public IDotNetManager DotNetManager { get => s_DotNetManager; }

      public static bool isServer;

      private static readonly object s_SyncRoot = new object();
      /// <summary>
      /// Type name resolved in the core assembly to create the core initializer.
      /// API_INITIALIZER_CORE exposes the same string internally.
      /// </summary>
      private const string s_API_INITIALIZER_CORE = "NDepend.Core.APIInitializerImplCore";
      internal static string API_INITIALIZER_CORE {
         get => s_API_INITIALIZER_CORE;
      }
      /// <summary>
      /// Holds 0 until Init has returned without throwing, then 1. It is a long so that
      /// Interlocked.Read and Increment can be used on it.
      /// </summary>
      private static long s_Initialized = 0;

      public NDependServicesProvider() {

         // Fast path once initialized, with no lock taken.
         if (s_Initialized == 1) {
            return;
         }

         var initialized = Interlocked.Read(ref s_Initialized);
         if (initialized == 1) {
            return;
         }
         else {
            // Re-read under the lock, because another thread may have finished Init while this one
            // waited.
            lock (s_SyncRoot) {
               initialized = Interlocked.Read(ref s_Initialized);
               if (initialized == 1) {
                  return;
               }

               Init();

               // Set only after Init returns. If Init throws, the exception reaches the caller,
               // the flag stays 0, and the next constructor call runs Init again.
               Interlocked.Increment(ref s_Initialized);
            }
         }
      }

      private static void Init() {
         // All three TryLoad calls pass the same assembly name for the core, platform and analysis
         // roles, pinned to this assembly's own version.
         var version = Assembly.GetExecutingAssembly().GetName().Version;
         Assembly coreAssembly = TryLoad("XDepend.GUI", version);
         Assembly safeAssembly = TryLoad("XDepend.GUI", version);
         Assembly analysisAssembly = TryLoad("XDepend.GUI", version);

         // Created from a type name inside the loaded assembly; the created object must implement
         // IAPIInitializerPlatformDotNet.
         IAPIInitializerPlatformDotNet apiInitializerPlatformDotNet = Activator.CreateInstance(safeAssembly.GetType(
             "NDepend.Platform.HigherLevel.APIInitializerImplPlatformDotNet"
         )) as IAPIInitializerPlatformDotNet;

         apiInitializerPlatformDotNet.InitJava();

         //  So far the initialization do not throw. We can get managers' references to expose.
         s_VisualStudioManager = apiInitializerPlatformDotNet.VisualStudioManager;
         s_DotNetManager = apiInitializerPlatformDotNet.DotNetManager;

         // Created only after InitJava has returned. Its members fill the project run analysis,
         // tooling and query options reader slots.
         IAPIInitializerAnalysis apiInitializerAnalysis = Activator.CreateInstance(analysisAssembly.GetType(
             $"NDepend.AnalysisImpl.APIInitializerImplAnalysis"
         )) as IAPIInitializerAnalysis;

         ExtensionMethodsProjectAnalysis.s_ProjectRunAnalysisDelegatedImpl = apiInitializerAnalysis.ExtensionMethodsProjectRunAnalysis;
         ExtensionMethodsTooling.s_ExtensionMethodsDelegatedImpl = apiInitializerAnalysis.ExtensionMethodsToolingImpl;
         ExtensionMethodsQuery.s_OptionsReaderImpl = apiInitializerAnalysis.QueryOptionsReaderImpl;

         // The core initializer comes last and supplies the project and analysis managers and
         // every extension method implementor listed in IAPIInitializerCore.
         IAPIInitializerCore apiInitializerCore = Activator.CreateInstance(coreAssembly.GetType(
            s_API_INITIALIZER_CORE
         )) as IAPIInitializerCore;

         // Get reference to managers
         s_ProjectManager = apiInitializerCore.ProjectManager;
         s_AnalysisManager = apiInitializerCore.AnalysisManager;

         // Set extension methods implementors.
         ExtensionMethodsSequenceUsage.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsSequenceUsageImpl;
         ExtensionMethodsNaming.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsNamingImpl;
         ExtensionMethodsProjection.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsProjectionImpl;
         ExtensionMethodsHelpers.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsHelpersImpl;
         ExtensionMethodsCQLinqDependency.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsCQLinqDependencyImpl;
         ExtensionMethodsProjectAnalysis.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsProjectAnalysisImpl;
         ExtensionMethodsProject.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsProjectImpl;
         ExtensionMethodsQuery.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsQuery;
         ExtensionMethodsTrend.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsTrend;
         ExtensionMethodsDebt.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsDebt;
         ExtensionMethodsFailure.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsFailure;
         ExtensionMethodsMisc.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsMisc;
         ExtensionMethodsIssue.s_ExtensionMethodsDelegatedImpl = apiInitializerCore.ExtensionMethodsIssue;

         // Hands the same project manager already stored in s_ProjectManager to
         // ExtensionMethodsProjectAnalysis.
         ExtensionMethodsProjectAnalysis.SetProjectManager(apiInitializerCore.ProjectManager);
      }

      internal static Assembly TryLoad(string assemblyName, Version version) {
         var versionSpec = ", Version=" + version;

         try {
            var assembly = Assembly.Load(assemblyName + versionSpec);
            return assembly;
         }
         catch (Exception e) {
            var ndependAPIAsm = Assembly.GetExecutingAssembly().Location;
            var processName = Process.GetCurrentProcess().ProcessName;
            var errorMsg = new StringBuilder();

            // The tripled braces in each interpolation put literal braces around the value, so a
            // process named foo appears as {foo}.
            errorMsg.Append(
                 $"Exception thrown while initializing NDepend.API resolved from {{{ndependAPIAsm}}}.\r\n" +
                 $"Process name {{{processName}}}.\r\n\r\n" +
                 $"Exception of type {{{e.GetType()}}} thrown while attempting to load the assembly {{{assemblyName}.dll}} version {{{version}}} from NDepend.API.\r\n" +
                 $"Exception message: {{{e}}}\r\n\r\n\r\n"
            );

            // Walks the whole inner exception chain, appending the type and message for each level
            // until InnerException is null.
            var innerException = e.InnerException;
            while (innerException != null) {
               errorMsg.Append(
                   $"Inner exception type {{{innerException.GetType()}}}\r\n" +
                   $"Inner exception message {{{innerException.Message}}}\r\n\r\n"
               );
               innerException = innerException.InnerException;
            }

            throw new NDependAPIInitializationException(errorMsg.ToString(), e);
         }
      }
   }
}
