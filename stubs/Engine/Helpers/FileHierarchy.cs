// Stand-in for the engine's file-hierarchy helper (NDepend.Helpers.FileHierarchy): a set of files
// kept as embedded resources (the report's scripts, styles and images) and copied out to a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NDepend.Path;

namespace NDepend.Helpers.FileHierarchy
{
    /// <summary>Files of an assembly's resources, each with the path it takes relative to the output folder.</summary>
    public sealed class FilesDirectoriesObject
    {
        internal FilesDirectoriesObject(Assembly assembly, List<(string resourceName, string relativePath)> files)
        {
            Assembly = assembly;
            Files = files;
        }

        internal Assembly Assembly { get; }
        internal List<(string resourceName, string relativePath)> Files { get; }
    }

    public static class FileHierarchyHelper
    {
        /// <summary>
        /// The resources named <paramref name="prefix"/> + name: a name in <paramref name="fileInRootDirNames"/>
        /// goes to the root; otherwise the last two dot-separated parts are the file name and
        /// extension and the parts before are folders ("img.logo.png" gives img/logo.png).
        /// </summary>
        public static FilesDirectoriesObject InitFileHierarchyFromEmbeddedResources(Assembly assembly, string prefix, List<string> fileInRootDirNames)
        {
            var files = new List<(string, string)>();
            foreach (var resourceName in assembly.GetManifestResourceNames().Where(n => n.StartsWith(prefix, StringComparison.Ordinal)))
            {
                var name = resourceName.Substring(prefix.Length);
                var parts = name.Split('.');
                var relativePath = fileInRootDirNames.Contains(name) || parts.Length <= 2
                    ? name
                    : System.IO.Path.Combine(System.IO.Path.Combine(parts.Take(parts.Length - 2).ToArray()), parts[parts.Length - 2] + "." + parts[parts.Length - 1]);
                files.Add((resourceName, relativePath));
            }
            return new FilesDirectoriesObject(assembly, files);
        }

        /// <summary>Writes the files under <paramref name="dirPath"/>; unless <paramref name="rewriteAllFiles"/>, files already there are kept.</summary>
        public static bool TryCopyHierarchyIn(IAbsoluteDirectoryPath dirPath, FilesDirectoriesObject filesDirectories, bool rewriteAllFiles, out string failureReason)
        {
            failureReason = null;
            try
            {
                foreach (var (resourceName, relativePath) in filesDirectories.Files)
                {
                    var target = System.IO.Path.Combine(dirPath.ToString(), relativePath);
                    if (!rewriteAllFiles && File.Exists(target)) continue;
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                    using (var source = filesDirectories.Assembly.GetManifestResourceStream(resourceName))
                    using (var destination = File.Create(target))
                    {
                        source.CopyTo(destination);
                    }
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                failureReason = "Cannot copy the files in {" + dirPath + "}: " + e.Message;
                return false;
            }
        }
    }
}
