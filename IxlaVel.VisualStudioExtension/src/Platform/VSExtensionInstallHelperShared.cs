using System;
using System.Diagnostics;
using System.IO;

namespace Platform.Cpp.ExtensionInstall.VisualStudio {
    /// <summary>
    /// Shared by the installer and the extension: the installer writes, for each Visual Studio
    /// version, a registration file holding the install directory; the extension reads it.
    /// </summary>
    public static class VSExtensionInstallHelperShared {
        /// <summary>
        /// The file is "VS&lt;major&gt;.&lt;minor&gt;.Registration.txt" in the registration folder;
        /// its first line is the install directory.
        /// </summary>
        public static bool TryGetInstallDirFromRegistrationFile(Version vsVersion, String vsRegistrationDir, out String installDir, out String failReason) {
            installDir = null;
            var registrationFilePath = Path.Combine(vsRegistrationDir, "VS" + vsVersion.Major + "." + vsVersion.Minor + ".Registration.txt");
            if (!File.Exists(registrationFilePath)) {
                failReason = "The registration file " + registrationFilePath + " doesn't exist.";
                return false;
            }
            var lines = File.ReadAllLines(registrationFilePath);
            if (lines.Length == 0 || !Directory.Exists(lines[0].Trim())) {
                failReason = "The registration file " + registrationFilePath + " doesn't name an existing install directory.";
                return false;
            }
            installDir = lines[0].Trim();
            failReason = null;
            return true;
        }

        public static bool GetDoesAnyVSProcessExist() {
            return Process.GetProcessesByName("devenv").Length > 0;
        }

        public static String GetMessageUninstallInVSAndReinstall(Version vsVersion, bool doesAnyVSProcessExist = true) {
            var message = "Please uninstall the IxlaVel extension from Visual Studio " + vsVersion + " (Extensions > Manage Extensions), then install it again.";
            if (doesAnyVSProcessExist) {
                message += " Close every Visual Studio instance before installing.";
            }
            return message;
        }
    }
}
