// Stand-in for the product's activation inside Visual Studio (AppDomainHelpersImpl, which starts
// the product in the Visual Studio process): it refuses every licence key and trial.
using System;

namespace IxlaVel.VisualStudioExtension.Base {
    /// <summary>
    /// Starts the product in the Visual Studio process. The package builds one without arguments
    /// first: that only checks that the type can be loaded (the installation is not corrupted).
    /// Stand-in for the product's activation: it refuses every licence key and trial, as the
    /// GUI's does, so the start-up always fails with the reason and the package runs disabled.
    /// </summary>
    public sealed class AppDomainHelpersImpl {
        public AppDomainHelpersImpl() {
        }

        public AppDomainHelpersImpl(out bool initOk, Version vsVersion, Version assemblyVersion, String extensionInstallPath, out object activationObjects, out String failureReason) {
            activationObjects = null;
            initOk = false;
            failureReason = "IxlaVel " + assemblyVersion + " is not activated in Visual Studio " + vsVersion + ": no licence key and no trial is accepted.\r\n\r\nExtension: " + extensionInstallPath;
        }
    }

    /// <summary>
    /// The helpers shared by the extension and the installer; built once to check that they load.
    /// </summary>
    public sealed class AppDomainHelpersShared {
    }
}
