// Stand-in for the engine's file hierarchy helper (NDepend.Helpers.FileHierarchy): the report's
// extra files, embedded as resources under one prefix, copied out into a folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using NDepend.Path;

namespace NDepend.Helpers.FileHierarchy
{
    /// <summary>The files of a hierarchy: each relative path with the resource that holds it.</summary>
    public sealed class FilesDirectoriesObject
    {
        internal Assembly Assembly;
        internal readonly Dictionary<string, string> ResourceByRelativePath = new Dictionary<string, string>();
    }

    public static class FileHierarchyHelper
    {
        /// <summary>
        /// Takes the resources whose names start with the prefix. The rest of a name gives the path:
        /// its last two dotted parts are the file name, the parts before are folders; the names
        /// listed in fileInRootDirNames go to the root.
        /// </summary>
        public static FilesDirectoriesObject InitFileHierarchyFromEmbeddedResources(Assembly assembly, string prefix, List<string> fileInRootDirNames)
        {
            var hierarchy = new FilesDirectoriesObject { Assembly = assembly };
            foreach (string resource in assembly.GetManifestResourceNames().Where(r => r.StartsWith(prefix)))
            {
                string[] parts = resource.Substring(prefix.Length).Split('.');
                string fileName = parts.Length < 2 ? parts[0] : parts[parts.Length - 2] + "." + parts[parts.Length - 1];
                string relativePath = fileInRootDirNames.Contains(fileName) || parts.Length <= 2
                    ? fileName
                    : string.Join("/", parts.Take(parts.Length - 2)) + "/" + fileName;
                hierarchy.ResourceByRelativePath[relativePath] = resource;
            }
            return hierarchy;
        }

        /// <summary>Writes the files under dirPath; an existing file is kept unless rewriteAllFiles.</summary>
        public static bool TryCopyHierarchyIn(IAbsoluteDirectoryPath dirPath, FilesDirectoriesObject hierarchy, bool rewriteAllFiles, out string failureReason)
        {
            failureReason = null;
            try
            {
                foreach (var pair in hierarchy.ResourceByRelativePath)
                {
                    string path = System.IO.Path.Combine(dirPath.ToString(), pair.Key);
                    if (File.Exists(path) && !rewriteAllFiles)
                        continue;
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                    using (var stream = hierarchy.Assembly.GetManifestResourceStream(pair.Value))
                    using (var file = File.Create(path))
                        stream.CopyTo(file);
                }
                return true;
            }
            catch (IOException ex)
            {
                failureReason = ex.Message;
                return false;
            }
        }
    }
}
