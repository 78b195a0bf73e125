// Stand-in for the engine's standalone start-up (NDepend.UI.Top.Startup.Standalone), its message box
// contract (NDepend.Base.IMessageBoxShower) and the product activation (NDepend.Product.Activation,
// NDepend.Product.Server). The activation is a licence check that always refuses: nothing is
// licensed, no key and no manual trial response is accepted.
using System;
using NDepend.Base;
using NDepend.Core.AnalysisBase;
using NDepend.Path;
using NDepend.Product.Activation;
using NDepend.Product.Server;
using NDepend.UI.Top.KernelImpl;

namespace NDepend.Base
{
    public interface IMessageBoxShower
    {
        void ShowError(string text);
        void ShowInfo(string text);
        void ShowWarning(string text);
    }
}

namespace NDepend.Product.Server
{
    public sealed class ServerOperationError
    {
        public ServerOperationError(string errorString)
        {
            ErrorString = errorString;
        }

        public string ErrorString { get; }
    }
}

namespace NDepend.Product.Activation
{
    public interface IActivationStatus
    {
        bool AllowProductToRun { get; }
        string AboutDialogActivationText { get; }
        bool SupportDeveloper { get; }
        bool SupportBuildMachine { get; }
    }

    public interface IActivationManager
    {
        IActivationStatus ActivationStatus { get; }
        IActivationStatus ActivateLicenseKey(string licenseKey, out ServerOperationError error);
        IActivationStatus ActivateManualTrial(string manualResponse);
    }

    /// <summary>The activation stand-in: the product is not licensed and nothing activates it.</summary>
    sealed class RefusingActivationManager : IActivationManager, IActivationStatus
    {
        const string NotActivated = "This copy is not activated: no licence key and no trial are registered on this machine.";

        public bool AllowProductToRun => false;
        public string AboutDialogActivationText => NotActivated;
        public bool SupportDeveloper => false;
        public bool SupportBuildMachine => false;
        public IActivationStatus ActivationStatus => this;

        public IActivationStatus ActivateLicenseKey(string licenseKey, out ServerOperationError error)
        {
            error = new ServerOperationError("The licence key could not be activated: no activation server is available.");
            return this;
        }

        public IActivationStatus ActivateManualTrial(string manualResponse) => this;
    }
}

namespace NDepend.UI.Top.Startup.Standalone
{
    /// <summary>What the standalone start-up gets: the in-process analysis; its activation manager is always the refusing one.</summary>
    public sealed class StandaloneStartupContext : IStandaloneStartupContext
    {
        readonly IActivationManager m_ActivationManager = new RefusingActivationManager();

        public StandaloneStartupContext(IInProcessAnalysis inProcessAnalysis, object activationSettings)
        {
            InProcessAnalysis = inProcessAnalysis;
        }

        public IInProcessAnalysis InProcessAnalysis { get; }
        public IKernelInternals KernelInternals { get; private set; }
        public void SetKernel(IKernelInternals kernelInternals) { KernelInternals = kernelInternals; }
        public IAbsoluteDirectoryPath ProductInstallRootDir => AppContext.BaseDirectory.ToAbsoluteDirectoryPath();
        public IAbsoluteDirectoryPath ApplicationDataFolder => NDepend.Product.Persistence.ApplicationDataPersistence.ApplicationDataFolder;
        public IMessageBoxShower MessageBoxShower => KernelInternals?.App.Context.MessageBoxShower;
        public IActivationManager BuildActivationManager() => m_ActivationManager;
        public void Dispose() { }
    }

    public sealed class EntryPointStandalone
    {
        IActivationManager m_ActivationManager = new RefusingActivationManager();

        /// <summary>Creates the kernel; its activation status comes from the context's activation manager.</summary>
        public Kernel InitKernel(string[] args, StandaloneStartupContext context)
        {
            var kernel = new Kernel();
            m_ActivationManager = context.BuildActivationManager();
            kernel.App.Context.ActivationStatus = m_ActivationManager.ActivationStatus;
            context.SetKernel(kernel);
            return kernel;
        }

        public IActivationStatus ActivateLicenseKey(string licenseKey, out ServerOperationError error) => m_ActivationManager.ActivateLicenseKey(licenseKey, out error);

        public IActivationStatus ActivateManualTrial(string manualResponse) => m_ActivationManager.ActivateManualTrial(manualResponse);
    }
}
