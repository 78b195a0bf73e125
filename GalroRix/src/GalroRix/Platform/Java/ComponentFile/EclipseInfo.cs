/*
 * Reads Eclipse workspace, project and classpath files to find projects, classpath variables and
 * each project's source, library and output folders. GetEclipseProjects takes a workspace
 * directory and returns the .project paths it finds. It also fills a name-to-path variable table
 * as an out parameter. GetProjectDescription then takes one of those paths plus that table and
 * reads the .classpath beside it. GetEclipseProjectName and GetEclipseInfo read the name element
 * of a .project file, and GetEclipseInfo caches its result in the inherited _JarInfos table keyed
 * by path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GalroRix.Platform.Java.ComponentFile
{
    /// <summary>
    /// Information about Eclipse project
    /// </summary>
    public class EclipseInfo : JavaProjectInfo
    {
        /// <summary>
        /// Loads the file as XML and returns the text of the root element's direct name child, or
        /// null when there is none; a missing or malformed file makes Load throw to the caller.
        /// </summary>
        public static string GetEclipseProjectName(string fullPath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fullPath);
            XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("name");
            if (node != null)
            {
                return node.InnerText;
            }
            return null;
        }

        /// <summary>
        /// Looks for projects in two places: a .project file in each immediate subdirectory of the
        /// workspace, and project locations recorded under the workspace metadata. The result holds
        /// full .project paths, each once. variables is always a new table, empty when the
        /// preferences file is missing.
        /// </summary>
        public static List<string> GetEclipseProjects(string fullPath, out Dictionary<string,string> variables)
        {
            List<string> res = new List<string>();
            variables = new Dictionary<string, string>();
            
            // Needed because fullPath is reused for the metadata path, while the preferences path
            // below is built from the workspace root.
            string rootDir = fullPath;
            DirectoryInfo dir = new DirectoryInfo(fullPath);
            DirectoryInfo[] dirs = dir.GetDirectories(); 
            foreach (DirectoryInfo subDir in dirs)
            {
                FileInfo info = new FileInfo(subDir.FullName + "\\.project");
                if (info.Exists && !res.Contains(info.FullName)) res.Add(info.FullName);
            }
            
            // Subfolders here may hold a .location file carrying a file URI; folders whose path
            // contains .external.folders are skipped.
            fullPath += "\\.metadata\\.plugins\\org.eclipse.core.resources\\.projects";

            if (Directory.Exists(fullPath))
            {
                DirectoryInfo dir2 = new DirectoryInfo(fullPath);
                DirectoryInfo[] dirs2 = dir2.GetDirectories();
                foreach (DirectoryInfo subDir in dirs2)
                {
                    
                    FileInfo info2 = new FileInfo(subDir.FullName + "\\.location");
                    if (info2.Exists && !subDir.FullName.Contains(".external.folders"))
                    {

                        using StreamReader reader = new StreamReader(info2.FullName);
                        string content = reader.ReadToEnd();
                        // The location is the text after the 11-character marker up to the next
                        // NUL; a marker at index 0 is ignored by the pos > 0 test. Example:
                        // 'xxURI//file:/C:/ws/p\0' gives C:/ws/p, kept only if C:/ws/p\.project
                        // exists.
                        int pos = content.IndexOf("URI//file:/");
                        if (pos > 0)
                        {
                            int lastPos = content.IndexOf('\0', pos);
                            string uri = content.Substring(pos + 11, lastPos - pos - 11);
                            if (File.Exists(uri + "\\.project") && !res.Contains(uri + "\\.project")) res.Add(uri + "\\.project");
                        }
                    }
                }
            }

            //read variables
            fullPath = rootDir + "\\.metadata\\.plugins\\org.eclipse.core.runtime\\.settings\\org.eclipse.jdt.core.prefs";
            FileInfo info3 = new FileInfo(fullPath);
            if (info3.Exists)
            {

                using StreamReader reader = new StreamReader(info3.FullName);
                string content = "";
                while (reader.Peek() >= 0)
                {
                    content = reader.ReadLine();
                    // Matching ignores case, and classpathvariable is tested first because it also
                    // contains pathvariable. The name starts one character past the keyword and
                    // ends at the next '='. Example: 'core.classpathVariable.LIBS=C\:/repo' gives
                    // LIBS = C:/repo once the escaped colon is restored; a later line with the
                    // same name overwrites it.
                    if (content.ToLower().Contains("classpathvariable"))
                    {
                        int pos = content.ToLower().IndexOf("classpathvariable")+18;
                        int posV = content.IndexOf("=",pos);
                        string name = content.Substring(pos, posV - pos);
                        string value = content.Substring(posV + 1);
                        variables[name] = value.Replace("\\:",":");
                    }
                    else if (content.ToLower().Contains("pathvariable"))
                    {
                        int pos = content.ToLower().IndexOf("pathvariable") + 13;
                        int posV = content.IndexOf("=", pos);
                        string name = content.Substring(pos, posV - pos);
                        string value = content.Substring(posV + 1);
                        variables[name] = value.Replace("\\:", ":");
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Reads the .classpath beside the given .project path. Libs holds directories: the folder
        /// of each existing jar plus each existing source folder, each once; Sources holds only the
        /// source folders. A missing .classpath gives empty lists and output bin.
        /// </summary>
        public static ProjectDescription GetProjectDescription(string fullPath, Dictionary<string,string> variables)
        {
            string output = "bin";
            List<string> libs = new List<string>();
            List<string> sources = new List<string>();
            ProjectDescription res = new ProjectDescription();

            // Every occurrence of .project in the path is replaced, not only the file name.
            fullPath = fullPath.Replace(".project", ".classpath");
            
            if (File.Exists(fullPath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fullPath);
                XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("classpathentry");
                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        // Any exception while resolving one entry is swallowed, so a bad path only
                        // drops that entry. Relative lib paths are resolved against the .classpath
                        // folder and only the jar's directory is kept.
                        if (node.Attributes["kind"] != null && node.Attributes["path"] != null && node.Attributes["kind"].Value == "lib")
                        {
                            try
                            {
                                string dep = node.Attributes["path"].Value;
                                if (!Path.IsPathRooted(dep)) dep = Path.Combine(Path.GetDirectoryName(fullPath), dep);
                                FileInfo info = new FileInfo(dep);
                                if (info.Exists && !libs.Contains(info.DirectoryName)) libs.Add(info.DirectoryName);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (node.Attributes["kind"] != null && node.Attributes["path"] != null && node.Attributes["kind"].Value == "src")
                        {
                            try
                            {
                                string dep = node.Attributes["path"].Value;
                                FileInfo info = new FileInfo(fullPath);
                                // Path.Combine returns dep unchanged when it is already rooted.
                                dep = Path.Combine(info.DirectoryName, dep);
                                
                                DirectoryInfo dinfo = new DirectoryInfo(dep);
                                if (dinfo.Exists && !libs.Contains(dinfo.FullName))
                                {
                                    libs.Add(dinfo.FullName);
                                    sources.Add(dinfo.FullName);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (node.Attributes["kind"] != null && node.Attributes["path"] != null && node.Attributes["kind"].Value == "var")
                        {
                            try
                            {
                                string dep = node.Attributes["path"].Value;
                                string var = string.Empty;
                                // Only a first segment before a '/' at index 1 or later is looked
                                // up. Example: 'LIBS/a/b.jar' with LIBS = C:/repo becomes
                                // C:/repo/a/b.jar; unknown names are used as written.
                                int pos = dep.IndexOf("/");
                                if (pos > 0)
                                {
                                    var = dep.Substring(0, pos);
                                    if (variables.ContainsKey(var)) dep = variables[var] + dep.Substring(pos);
                                }
                                FileInfo info = new FileInfo(dep);
                                if (info.Exists && !libs.Contains(info.DirectoryName)) libs.Add(info.DirectoryName);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else if (node.Attributes["kind"] != null && node.Attributes["path"] != null && node.Attributes["kind"].Value == "output")
                        {
                            // Stored as written, not resolved against the project folder; the last
                            // output entry wins.
                            output = node.Attributes["path"].Value;
                        }

                    }
                }

                //check source folders...
                if (sources.Count == 0)
                {
                    // With no src entry found, a src folder beside the .classpath is used if it
                    // exists.
                    NDepend.Path.IAbsoluteFilePath abDir = NDepend.Path.PathHelpers.ToAbsoluteFilePath(fullPath);
                    string dep = (abDir.ParentDirectoryPath).ToString() + @"/src";

                    try
                    {
                        DirectoryInfo dinfo = new DirectoryInfo(dep);
                        if (dinfo.Exists && !libs.Contains(dinfo.FullName))
                        {
                            libs.Add(dinfo.FullName);
                            sources.Add(dinfo.FullName);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Printed on every call, even when no source folder was found.
            Console.WriteLine("Source directories found:");
            foreach (string s in sources){
                Console.WriteLine(s);
            }
            res.Libs = libs;
            res.Sources = sources;
            res.Output = output;
            return res;
        }

        /// <summary>
        /// Returns the cached entry for fullPath, creating it on a miss with the .project name as
        /// display name, or the path when no name element exists; the file is read only on a miss.
        /// </summary>
        public static JavaProjectInfo GetEclipseInfo(string fullPath, bool analyse)
        {
             JavaProjectInfo _jarInfo = (JavaProjectInfo)_JarInfos[fullPath];

             if (_jarInfo == null)
             {
                 _jarInfo = new JavaProjectInfo();
                 _jarInfo._FullPath = fullPath;

                 XmlDocument xmlDoc = new XmlDocument();
                 xmlDoc.Load(fullPath);
                 XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("name");
                 if (node != null)
                 {
                     _jarInfo.displayName = node.InnerText;
                 }
                 else _jarInfo.displayName = fullPath;
                 // JarInfo.GetJarInfo uses the same table, so an entry cached by either method is
                 // returned by both.
                 _JarInfos.Add(fullPath, _jarInfo);
             }
             return _jarInfo;
           
        }
    }
}
