/*
 * Reads IntelliJ IDEA project files (.ipr, workspace.xml, modules.xml and .iml modules) to list
 * modules and to describe each module's source, library and output folders. Paths in those files
 * may hold $NAME$ macros, which Evaluate expands from the static variables table shared by every
 * method here. PopulateVariables has to run first for a project: it clears the table and fills
 * PROJECT_DIR plus the user's path macros. GetProjectDescription then adds MODULE_DIR for the
 * module it reads. Because the table is static and is not cleared between modules, MODULE_DIR
 * keeps the value of the last module described.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GalroRix.Platform.Java.ComponentFile
{
    public  class IntellijInfo
    {
        /// <summary>
        /// Macro name to value, names stored without the surrounding $ signs; replaced by
        /// PopulateVariables and extended by GetProjectDescription.
        /// </summary>
        public static Dictionary<string, string> variables = new Dictionary<string, string>();

        /// <summary>
        /// A file named workspace (any extension) takes its name from the folder two levels up,
        /// e.g. C:/work/App/.idea/workspace.xml gives App; any other file gives its own name
        /// without extension, e.g. App.ipr gives App.
        /// </summary>
        public static string GetProjectName(string fullPath)
        {
            NDepend.Path.IAbsoluteFilePath filePath = NDepend.Path.PathHelpers.ToAbsoluteFilePath(fullPath);
            if (filePath.FileNameWithoutExtension.ToLower() == "workspace" && filePath.HasParentDirectory && filePath.ParentDirectoryPath.HasParentDirectory)
                return ((filePath.ParentDirectoryPath).ParentDirectoryPath).DirectoryName;
            
            return  filePath.FileNameWithoutExtension;
            
        }

        /// <summary>
        /// Rebuilds the macro table for the project file at fullPath. PROJECT_DIR is the .ipr
        /// file's folder, or the parent of a workspace.xml's folder. Both tests are substring tests
        /// on the whole path, so any other path leaves PROJECT_DIR unset.
        /// </summary>
        public static void PopulateVariables(string fullPath)
        {
            variables.Clear();
            FileInfo info = new FileInfo(fullPath);
            string basePath = info.DirectoryName;
            DirectoryInfo dir = new DirectoryInfo(basePath);

            if (fullPath.Contains(".ipr")) variables["PROJECT_DIR"] = dir.FullName;
            else if (fullPath.Contains("workspace.xml")) variables["PROJECT_DIR"] = dir.Parent.FullName;


            // The parent of the application-data folder is searched, without recursion, for
            // folders matching .IntelliJIdea*. Each path.macros.xml inside them adds its macro
            // name/value pairs, and when two files define the same name the one read later
            // overwrites the earlier value.
            string configPath = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName;
            NDepend.Path.IAbsoluteDirectoryPath application_basePath = NDepend.Path.PathHelpers.ToAbsoluteDirectoryPath(configPath);
            
            DirectoryInfo[] dirs = application_basePath.DirectoryInfo.GetDirectories(".IntelliJIdea*", System.IO.SearchOption.TopDirectoryOnly);

            foreach (DirectoryInfo di in dirs)
            {
                string file = di.FullName + @"/config/options/path.macros.xml";
                if (File.Exists(file))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(file);
                    XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("//macro");
                    if (nodes != null)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            if (node.Attributes["name"] != null && node.Attributes["value"] != null)
                            {
                                string name = node.Attributes["name"].Value;
                                string value = node.Attributes["value"].Value;
                                variables[name] = value;
                            }
                        }
                    }
                }
            }
            
            
            

            
        }
        /// <summary>
        /// Describes one .iml module. A src folder beside the module file is added first. Then, if
        /// the file exists, its output URL, sourceFolder URLs and library class roots are read and
        /// macro-expanded. Libs holds directories, each once: source folders and the folders of
        /// existing library files. Sources holds only the source folders.
        /// </summary>
        public static ProjectDescription GetProjectDescription(string fullPath)
        {
            NDepend.Path.IAbsoluteFilePath filePath = NDepend.Path.PathHelpers.ToAbsoluteFilePath(fullPath);
            // Default output relative to the module folder; for a module core.iml this is
            // $MODULE_DIR$/out/production/core, and MODULE_DIR is set to the module's folder on
            // the next line.
            string output = @"$MODULE_DIR$/out/production/"+filePath.FileNameWithoutExtension;
            variables["MODULE_DIR"] = (filePath.ParentDirectoryPath).ToString();

            ProjectDescription res = new ProjectDescription();
            List<string> libs = new List<string>();
            List<string> sources = new List<string>();


            //check default source location
            string dep = Path.GetFullPath((filePath.ParentDirectoryPath).ToString() + @"//src");
            if (Directory.Exists(dep))
            {
                libs.Add(dep);
                sources.Add(dep);
            }

            // When the module file is missing, only the default src folder is reported and Output
            // stays the unexpanded default text.
            if (File.Exists(fullPath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fullPath);
                XmlNode node1 = xmlDoc.DocumentElement.SelectSingleNode("//module/component/output");
                if (node1 != null && node1.Attributes["url"]!=null)
                {
                    output = node1.Attributes["url"].Value;
                    output = output.Replace("file://", "");
                    output = Evaluate(output,fullPath);
                }
                else
                {
                    output = Evaluate(output, fullPath);
                    if (!Directory.Exists(output))
                    {
                        output = @"$PROJECT_DIR$/out/production/" + filePath.FileNameWithoutExtension;
                        output = Evaluate(output, fullPath);
                    }
                }

                // A missing output folder only logs a warning; the description is still returned
                // with that path.
                if (!Directory.Exists(output)) global::GalroRix.CodeStructureContainer.JavaProvider.JavaProviderImpl.s_pIn.AnalysisLogger.LogWarning.OutputNotFound(filePath.ToString());
                
                XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("//sourceFolder");
                if(nodes!=null){
                    foreach (XmlNode node in nodes)
                    {
                        if (node.Attributes["url"] != null)
                        {
                            string fullname = node.Attributes["url"].Value;
                            fullname = fullname.Replace("file://", "");
                            fullname = Evaluate(fullname,fullPath);
                            try
                            {
                                DirectoryInfo dinfo = new DirectoryInfo(fullname);
                                if (dinfo.Exists && !libs.Contains(dinfo.FullName))
                                {
                                    libs.Add(dinfo.FullName);
                                    sources.Add(dinfo.FullName);
                                }
                            }
                            catch (Exception) { 
                            }
                        }
                    }
                }
                else
                {
                    //check default source folders...
                    dep = (filePath.ParentDirectoryPath).ToString() + @"/src";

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

                XmlNodeList nodes2 = xmlDoc.DocumentElement.SelectNodes("//library/CLASSES/root");
                if(nodes2!=null){
                    foreach (XmlNode node in nodes2)
                    {
                        if (node.Attributes["url"] != null)
                        {
                            string fullname = node.Attributes["url"].Value;
                            fullname = fullname.Replace("jar://", "");
                            fullname = fullname.Replace("file://", "");
                            fullname = fullname.Replace("!/", "");
                            fullname = Evaluate(fullname, fullPath);
                            try
                            {
                                FileInfo info = new FileInfo(fullname);
                                if (info.Exists && !libs.Contains(info.DirectoryName)) libs.Add(info.DirectoryName);
                            }
                            catch (Exception) { 
                            }
                        }
                    }
                }
                
            }
            res.Libs = libs;
            res.Sources = sources;
            res.Output = output;
            return res;
        }

        /// <summary>
        /// Replaces every $NAME$ with its value from the variables table, and unknown names with
        /// the empty string. A lone $ with no closing partner is left as it is. A value that
        /// itself contains $ is expanded again on the next pass. The fullname parameter is not
        /// used.
        /// </summary>
        public static string Evaluate(string value, string fullname)
        {
            string res = value;
            // Each pass handles the first $...$ pair, and Replace substitutes every occurrence of
            // that exact token at once. Example: '$A$/x/$A$' with A = C:/p becomes 'C:/p/x/C:/p'
            // in one pass.
            while (res.Contains("$"))
            {
                int pos = res.IndexOf("$");
                int posEnd = res.IndexOf("$", pos + 1);
                if (posEnd < 0) break;
                string variable = res.Substring(pos + 1, posEnd - pos - 1);
                if (variables.ContainsKey(variable))
                {
                    res = res.Replace("$" + variable + "$", variables[variable]);
                }
                else
                {
                    res = res.Replace("$" + variable + "$", "");
                }
            }

            return res;
        }

        /// <summary>
        /// Lists module and project files for the project whose file is fullPath. It starts with
        /// the modules named in a modules.xml in the same folder, keeping only those whose expanded
        /// path exists. It then adds every .iml and every .ipr anywhere below that folder, skipping
        /// paths already listed. The result is empty when fullPath is not an existing file.
        /// </summary>
        public static List<string> GetProjectsFromDirectory(string fullPath)
        {
            List<string> res=new List<string>();

            if (File.Exists(fullPath))
            {
                FileInfo info = new FileInfo(fullPath);
                string path = info.DirectoryName;

                string modulePath = path + "/modules.xml";
                if (File.Exists(modulePath))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(modulePath);
                    XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("//module");
                    if (nodes != null)
                    {
                        foreach (XmlNode node in nodes)
                        {
                            if (node.Attributes["filepath"] != null)
                            {
                                string path2 = node.Attributes["filepath"].Value;
                                path2 = Evaluate(path2, fullPath);
                                if (File.Exists(path2)) res.Add(path2);
                            }
                        }
                    }
                }
                
                //modules...
                foreach (string name in Directory.EnumerateFiles(path, "*.iml", System.IO.SearchOption.AllDirectories)){
                    if(!res.Contains(name)) res.Add(name);
                }

                foreach (string name in Directory.EnumerateFiles(path, "*.ipr", System.IO.SearchOption.AllDirectories))
                {
                    if (!res.Contains(name)) res.Add(name);
                }
            }
            return res;

        }

        /// <summary>
        /// Returns the expanded filepath of every module element in an .ipr file that exists, each
        /// once; empty when the file is missing. A $PROJECT_DIR$ in a filepath expands to the empty
        /// string unless PopulateVariables has set it.
        /// </summary>
        public static List<string> GetProjectsFromipr(string fullPath)
        {
            List<string> res = new List<string>();
            if (File.Exists(fullPath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(fullPath);
                XmlNodeList nodes = xmlDoc.DocumentElement.SelectNodes("//module");
                if (nodes != null)
                {
                    foreach (XmlNode node in nodes)
                    {
                        if (node.Attributes["filepath"] != null)
                        {
                            string path2 = node.Attributes["filepath"].Value;
                            path2 = Evaluate(path2, fullPath);
                            if (File.Exists(path2) && !res.Contains(path2)) res.Add(path2);
                        }
                    }
                }
            }
            return res;
        }
    }

}
