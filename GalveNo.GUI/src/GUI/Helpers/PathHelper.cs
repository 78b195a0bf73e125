using System;
using System.IO;

namespace GalveNo.GUI.Helpers
{
    /// <summary>
    /// Paths stored in a project file may be relative to the project file's folder.
    /// </summary>
    public static class PathHelper
    {
        public static bool TryResolveAbsolutePathFromProject(string projectPath, string path, out string absolutePath, out string failureReason)
        {
            absolutePath = null;
            failureReason = null;
            if (string.IsNullOrEmpty(path))
            {
                failureReason = "The path is empty.";
                return false;
            }
            if (Path.IsPathRooted(path))
            {
                absolutePath = path;
                return true;
            }
            if (string.IsNullOrEmpty(projectPath))
            {
                failureReason = "No project is loaded to resolve the relative path " + path + ".";
                return false;
            }
            absolutePath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(projectPath)), path));
            return true;
        }
    }
}
