/*
 * Resolves the per-user and machine-wide data folders under a fixed "IxlaVel" subfolder and builds
 * the GUI settings file path inside the per-user one. Every read checks for the folder and creates
 * it if missing.
 */
using System;
using System.IO;

namespace GalveNo.GUI;

public static class AppPaths
{
    public static string UserAppDataDirectory
    {
        get
        {
            string baseAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string ixlaVelPath = Path.Combine(baseAppData, "IxlaVel");

            if (!Directory.Exists(ixlaVelPath))
                Directory.CreateDirectory(ixlaVelPath);

            return ixlaVelPath;
        }
    }

    public static string SystemAppDataDirectory
    {
        get
        {
            string baseCommonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string ixlaVelPath = Path.Combine(baseCommonAppData, "IxlaVel");

            if (!Directory.Exists(ixlaVelPath))
                Directory.CreateDirectory(ixlaVelPath);

            return ixlaVelPath;
        }
    }

    /// <summary>
    /// Reading UserAppDataDirectory here means the folder exists before anything opens gui.xml.
    /// </summary>
    public static string GuiSettingsFile => Path.Combine(UserAppDataDirectory, "gui.xml");
}
