// Stand-in for Visual Studio itself, as far as the extension's example needs it: the shell's
// service provider (the task scheduler service, which gives the main thread's JoinableTaskContext
// to AsyncPackage, and an activity log that keeps nothing) and the DTE automation object (only
// its Version).
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Threading;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace VisualStudio.StandIn
{
    public sealed class VisualStudioShell : IOleServiceProvider, IVsTaskSchedulerService, IVsTaskSchedulerService2, IVsActivityLog
    {
        readonly JoinableTaskContext m_JoinableTaskContext = new JoinableTaskContext();

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = IntPtr.Zero;
            if (guidService != typeof(SVsTaskSchedulerService).GUID && guidService != typeof(SVsActivityLog).GUID)
            {
                return unchecked((int)0x80004002); // E_NOINTERFACE
            }
            var unknown = Marshal.GetIUnknownForObject(this);
            try
            {
                return Marshal.QueryInterface(unknown, ref riid, out ppvObject);
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        public object GetAsyncTaskContext()
        {
            return m_JoinableTaskContext;
        }

        public object GetTaskScheduler(uint context)
        {
            // Every context gets the thread pool's default scheduler in this stub; in Visual
            // Studio a UI-thread context gets a scheduler that runs on the main thread.
            return System.Threading.Tasks.TaskScheduler.Default;
        }

        // Tasks of the Visual Studio task library are not made here.
        public IVsTask CreateTask(uint context, IVsTaskBody pTaskBody) { throw new NotSupportedException(); }
        public IVsTask CreateTaskEx(uint context, uint options, IVsTaskBody pTaskBody, object pAsyncState) { throw new NotSupportedException(); }
        public IVsTask ContinueWhenAllCompleted(uint context, uint dwTasks, IVsTask[] pDependentTasks, IVsTaskBody pTaskBody) { throw new NotSupportedException(); }
        public IVsTask ContinueWhenAllCompletedEx(uint context, uint dwTasks, IVsTask[] pDependentTasks, uint options, IVsTaskBody pTaskBody, object pAsyncState) { throw new NotSupportedException(); }
        public IVsTaskCompletionSource CreateTaskCompletionSource() { throw new NotSupportedException(); }
        public IVsTaskCompletionSource CreateTaskCompletionSourceEx(uint options, object AsyncState) { throw new NotSupportedException(); }

        /// <summary>
        /// This stub drops every entry and returns S_OK, unlike Visual Studio, which writes the
        /// entries to its activity log.
        /// </summary>
        public int LogEntry(uint actType, string pszSource, string pszDescription) { return 0; }
        public int LogEntryGuid(uint actType, string pszSource, string pszDescription, Guid guid) { return 0; }
        public int LogEntryHr(uint actType, string pszSource, string pszDescription, int hr) { return 0; }
        public int LogEntryGuidHr(uint actType, string pszSource, string pszDescription, Guid guid, int hr) { return 0; }
        public int LogEntryPath(uint actType, string pszSource, string pszDescription, string pszPath) { return 0; }
        public int LogEntryGuidPath(uint actType, string pszSource, string pszDescription, Guid guid, string pszPath) { return 0; }
        public int LogEntryHrPath(uint actType, string pszSource, string pszDescription, int hr, string pszPath) { return 0; }
        public int LogEntryGuidHrPath(uint actType, string pszSource, string pszDescription, Guid guid, int hr, string pszPath) { return 0; }
    }

    /// <summary>
    /// The DTE automation object of a Visual Studio of the given version.
    /// </summary>
    public sealed class Dte : RealProxy
    {
        readonly string m_Version;

        Dte(string version) : base(typeof(EnvDTE80.DTE2))
        {
            m_Version = version;
        }

        public static EnvDTE80.DTE2 Create(string version)
        {
            return (EnvDTE80.DTE2)new Dte(version).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (call.MethodName != "get_Version")
            {
                throw new NotSupportedException(call.MethodName);
            }
            return new ReturnMessage(m_Version, null, 0, call.LogicalCallContext, call);
        }
    }
}
