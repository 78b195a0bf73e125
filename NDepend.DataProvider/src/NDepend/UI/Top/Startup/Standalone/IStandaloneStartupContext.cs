/*
 * Gathers what a standalone startup uses: an in-process analysis, the install and application-data
 * directories, a message-box shower and a builder for an activation manager. The kernel is passed
 * in through SetKernel.
 */
using System;
using NDepend.Path;
using NDepend.Base;
using NDepend.Core.AnalysisBase;
using NDepend.UI.Top.KernelImpl;
using NDepend.Product.Activation;

namespace NDepend.UI.Top.Startup.Standalone;

public interface IStandaloneStartupContext : IDisposable
{
    IInProcessAnalysis InProcessAnalysis { get; }
    void SetKernel(IKernelInternals kernelInternals);
    IAbsoluteDirectoryPath ProductInstallRootDir { get; }
    IAbsoluteDirectoryPath ApplicationDataFolder { get; }
    IMessageBoxShower MessageBoxShower { get; }
    IActivationManager BuildActivationManager();
}
