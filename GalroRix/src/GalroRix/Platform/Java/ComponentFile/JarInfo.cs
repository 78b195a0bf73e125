/*
 * Caches one JavaProjectInfo per jar path in the shared _JarInfos table, named after the jar's
 * file name.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace GalroRix.Platform.Java.ComponentFile
{
    /// <summary>
    /// Contains information about jar file.
    /// </summary>
    public class JarInfo : JavaProjectInfo
    {
        static JarInfo() /*@FullyCovered*/{
        }

       
        
        public static JavaProjectInfo GetJarInfo(string fullPath)
        {
            return GetJarInfo(fullPath, true);
        }

        /// <summary>
        /// Returns the cached entry for fullPath or creates one whose display name is the file name
        /// with extension, e.g. C:/libs/core.jar gives core.jar. An exception while building the
        /// entry is swallowed, and the entry returned in that case is not cached.
        /// </summary>
        public static JavaProjectInfo GetJarInfo(string fullPath, bool analyse)
        {
            JavaProjectInfo _jarInfo = (JavaProjectInfo)_JarInfos[fullPath];
            try
            {
                
                if(_jarInfo == null)
                {
                    _jarInfo = new JavaProjectInfo();
                    _jarInfo._FullPath = fullPath;

                    FileInfo info = new FileInfo(fullPath);
                    _jarInfo.displayName = info.Name;
            
                    _JarInfos.Add(fullPath, _jarInfo);
                }
            }
            catch (Exception)
            {
                
            }
            return _jarInfo;
        }
        
    }
}
