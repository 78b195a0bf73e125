using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IxlaVel.VisualStudioExtension.Base;
using IxlaVel.VisualStudioExtension.Startup;
using IxlaVel.VisualStudioExtension.Windows;
using VisualStudio.StandIn;

namespace IxlaVel.VisualStudioExtension.Example {
    /// <summary>
    /// Does Visual Studio's part for the package, and no more: it creates the package (which
    /// creates its implementation), runs the implementation's initialization as
    /// NDependPackage.InitializeAsync does, opens the start page tool window and prints what the
    /// window shows.
    /// </summary>
    static class Program {
        [STAThread]
        static void Main() {
            var shell = new VisualStudioShell();
            ServiceProvider.CreateFromSetSite(shell);

            var package = new NDependPackage();
            var packageImpl = (INDependPackageImpl)((INDependPackageHolder)package).GetINDependPackageObj();

            var mainThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            var threadAssert = new ThreadAssert(
                () => System.Threading.Thread.CurrentThread.ManagedThreadId == mainThreadId,
                () => System.Threading.Thread.CurrentThread.ManagedThreadId != mainThreadId);
            var initPackageActions = packageImpl.Initialize(Dte.Create("17.14"), threadAssert);
            if (!initPackageActions.InitializeFailed) {
                Task.Run(initPackageActions.Action1ToRunOnPoolThread).Wait();
                if (initPackageActions.Action2ToRunOnMainThread()) {
                    packageImpl.OnStartupComplete();
                }
            }

            var window = new WindowStartPage();
            window.Package = package;
            ((IVsWindowPane)window).SetSite(shell);
            var control = (Control)window.Window;
            Console.WriteLine("Package disabled: " + packageImpl.IsDisabled);
            Console.WriteLine("Window \"" + window.Caption + "\" shows " + control.GetType().Name + ":");
            Console.WriteLine(control.Text);
        }
    }
}
