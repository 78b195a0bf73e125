/*
 * Hooks the AppDomain's assembly resolution from construction until Dispose, so the extension's
 * own assemblies load from the install folder recorded for one Visual Studio version. A failed
 * load whose name mentions ixlavel is served first by an already loaded assembly with the same
 * simple name. Otherwise the handler reads the install directory from the registration folder
 * under roaming AppData and loads <installDir>\Lib\<name>.dll. The first failure is kept in
 * FailureReason and turns the handler off for good, so a caller that catches the resulting load
 * failure can show why it happened.
 */
using System;
using System.Reflection;
using System.IO;

namespace IxlaVel.VisualStudioExtension.Startup {
    sealed class NDependAssembliesResolver : IDisposable {

        /// <summary>
        /// Major.minor version from the caller; it selects which install directory the registration
        /// file lookup returns.
        /// </summary>
        readonly Version m_VsVersion;
        /// <summary>
        /// Null until the first failure. Once set it never changes, and every later resolve returns
        /// null at once.
        /// </summary>
        String m_FailureReason;

        const String INSTALL_CORRUPTED_STRING = "The IxlaVel VisualStudio extension installation is corrupted.";

        internal NDependAssembliesResolver(Version vsVersion) {
            m_VsVersion = vsVersion;
            // Subscribed here and removed only in Dispose; until then it serves resolution
            // requests for the whole AppDomain.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolveHandler;
        }

        internal String FailureReason {
            get {
                return m_FailureReason;
            }
        }

        public void Dispose() {
            // Unhooks the handler; NDependPackageImpl calls this during its own disposal.
            AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolveHandler;
        }

        Assembly AssemblyResolveHandler(object sender, ResolveEventArgs args) {
            // Already Failed
            if (m_FailureReason != null)
                return null;

            // args.Name is the full display name, so the test below checks name, version, culture
            // and token without regard to case; a name such as 'System.Xml, Version=…' returns
            // null and lets other handlers try.
            String tentativeFullName = args.Name;
            // Fail Fast check
            if (!tentativeFullName.ToLower().Contains("ixlavel"))
                return null;
            AssemblyName tentativeAssemblyName = new AssemblyName(tentativeFullName);
            // Simple name only, the part before the first comma of the display name; it also
            // becomes the dll file name below.
            String name = tentativeAssemblyName.Name;
            String lowerName = name.ToLower(); 

            // Cultured
            int indexOfDotResources = lowerName.LastIndexOf(".resources");
            // Satellite assemblies end in '.resources'. For 'IxlaVel.Core.resources' the index is
            // 12, which equals 22 minus 10, so null reports them as not found here.
            if (indexOfDotResources > 0 && indexOfDotResources == name.Length - ".resources".Length) {
                return null;
            }

            // Matches by simple name, ignoring case and version, so an assembly already loaded
            // from any path is returned rather than loaded a second time.
            foreach (Assembly alreadyResolvedAssembly in AppDomain.CurrentDomain.GetAssemblies()) {
                if (alreadyResolvedAssembly.GetName().Name.ToLower() == lowerName) {
                    return alreadyResolvedAssembly;
                }
            }

            // Useful in dev env
            if (lowerName.Contains("serializer"))
                return null;

            // The registration folder is %AppData%\IxlaVel, and it holds the install path for each
            // Visual Studio version.
            var appDataFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // VS registration 
            var vsRegistrationDir = appDataFolderPath + Path.DirectorySeparatorChar + "IxlaVel";
            // On failure the out reason is wrapped with the corrupted-install text and
            // uninstall/reinstall guidance. Whether any Visual Studio process is running is passed
            // to the guidance builder.
            if (!Platform.Cpp.ExtensionInstall.VisualStudio.VSExtensionInstallHelperShared.TryGetInstallDirFromRegistrationFile(m_VsVersion, vsRegistrationDir, out String installDir, out String registerationFileFailReason)) {
                var doesAnyVSProcessExist = Platform.Cpp.ExtensionInstall.VisualStudio.VSExtensionInstallHelperShared.GetDoesAnyVSProcessExist();
                var messageUninstallInVSAndReinstall = Platform.Cpp.ExtensionInstall.VisualStudio.VSExtensionInstallHelperShared.GetMessageUninstallInVSAndReinstall(m_VsVersion, doesAnyVSProcessExist);
                registerationFileFailReason = INSTALL_CORRUPTED_STRING + "\r\n\r\n" + messageUninstallInVSAndReinstall + "\r\n\r\nFailure Reason:" + registerationFileFailReason;
            }
            // Try Load assembly by question
            else {
                var libsDir = installDir + Path.DirectorySeparatorChar + "Lib";

                // The only path probed is <installDir>\Lib\<simple name>.dll.
                var neededAssemblyPath = libsDir + Path.DirectorySeparatorChar + name + ".dll";
                if (!File.Exists(neededAssemblyPath)) {
                    var messageUninstallInVSAndReinstall = Platform.Cpp.ExtensionInstall.VisualStudio.VSExtensionInstallHelperShared.GetMessageUninstallInVSAndReinstall(m_VsVersion);
                    registerationFileFailReason = INSTALL_CORRUPTED_STRING + "\r\n\r\n" + messageUninstallInVSAndReinstall + "\r\n\r\nFailure Reason: The file " + neededAssemblyPath + " referenced by the VSIX installation doesn't exist.";
                }
                else {
                    try {
                        // Any exception from LoadFrom becomes a failure reason instead of escaping
                        // the event handler.
                        return Assembly.LoadFrom(neededAssemblyPath);
                    }
                    catch (Exception ex) {
                        registerationFileFailReason = "The NDepend installation might be corrupted, please re-install IxlaVel.\r\n\r\nThe method Assembly.LoadFrom(\"" + neededAssemblyPath + "\") threw the exception:\r\n\r\nException Type: {" + ex.GetType().ToString() + "}\r\n\r\nException Message: {" + ex.Message + "}";
                    }
                }
            }

            // Record failure (it will stop any resolution attempt on next call)
            m_FailureReason = registerationFileFailReason;
            // Null tells the runtime this handler could not resolve the name, so the original load
            // fails. NDependPackageImpl.Initialize catches that failure as FileNotFoundException
            // while its probe method is JIT-compiled.
            return null;
        }
    }
}
