/*
 * Drives external Java tools over sets of projects. AnalyzeDirectory builds an Eclipse-style
 * workspace, copies each project's .java files into numbered source-root folders, and runs the
 * bundled analyzer on that workspace. ParseFiles writes a list file for a batch of sources and
 * runs a Java parser on it. ParseSourceFilesWithPMD fills the sourcefiles queue and starts one
 * PMDWorker thread per processor; each worker takes files through GetNextFileToParse and calls
 * RunPMD until the queue is empty. The exclusion sets that the constructor fills are static, so
 * every instance shares them and each new instance adds to them.
 */
using Mono.Cecil;
using System;
using System.Collections.Generic;
using System.IO;
using NDepend.CodeModel;
using NDepend.Path;
using NDepend.Helpers.SourceCode;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Core;
using System.Linq;
using System.Xml.XPath;
using System.Diagnostics;
using System.Reflection.Metadata;
using NDepend.Core.CodeModelImpl;
using System.Text.RegularExpressions;
using System.Text;
using Mono.Cecil.Cil;
using System.Diagnostics.Contracts;
using System.Net.NetworkInformation;
using System.Threading;



namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    /// <summary>
    /// A worker thread that runs PMD on one file at a time, using the same output folder and rule
    /// set for every file.
    /// </summary>
    public class PMDWorker
    {
        /// <summary>
        /// Declared volatile so the loop sees a RequestStop made on another thread without locking.
        /// </summary>
        private volatile bool _shouldStop;
        private int core;
        private string m_configrules;
        public NodeAssemblyAnalyzed project;
   
        private string currentPath;
        private JavaSourceAnalyzer pm;

        public PMDWorker(int Core, JavaSourceAnalyzer projectManager, String CurrentDir,string configrules)
        {
            core = Core;
            pm = projectManager;
            currentPath = CurrentDir;
            m_configrules = configrules;
        }

        // This method will be called when the thread is started.
        public void DoWork()
        {
            // A stop request only takes effect between files; a PMD run already in progress
            // finishes first.
            while (!_shouldStop)
            {
                SourceDesc desc = pm.GetNextFileToParse();
               
               
                // A null from the queue means it is drained, so the worker ends on its own.
                if (desc != null)
                {
                    pm.RunPMD(desc.source, currentPath,m_configrules);
                }
                else
                    _shouldStop = true;
            }
        }
        public void RequestStop()
        {
            _shouldStop = true;
        }
    }

    
    public class JavaSourceAnalyzer
    {
        
        public string CurrentPath;
        public string m_productdir;

        private List<SourceDesc> sourcefiles = new List<SourceDesc>();
        /// <summary>
        /// Guards sourcefiles while worker threads take entries from it.
        /// </summary>
        private object lockThis = new object();
        /// <summary>
        /// names maps each project name already taken to its project. newnames caches the name
        /// given to each project, so GetUniqueName returns the same answer when asked again.
        /// </summary>
        private Dictionary<string, NodeAssemblyAnalyzed> names = new Dictionary<string, NodeAssemblyAnalyzed>();
        private Dictionary<NodeAssemblyAnalyzed, string> newnames = new Dictionary<NodeAssemblyAnalyzed, string>();
        /// <summary>
        /// Maps the lowercased, forward-slash path of each copied file in the generated workspace
        /// back to the original source path.
        /// </summary>
        public static Dictionary<string,string> mappedFiles = new Dictionary<string,string>();
        /// <summary>
        /// Keyed by the original source path, lowercased with forward slashes.
        /// </summary>
        public Dictionary<string, NodeAssemblyAnalyzed> filesperproject = new Dictionary<string,NodeAssemblyAnalyzed>();
        public static HashSet<string> excludedfiles = new HashSet<string>();
        public static HashSet<string> excludedfolders = new HashSet<string>();
        public static List<string> excludedregex = new List<string>();
        
        public JavaSourceAnalyzer(NDepend.Helpers.IReadOnlyList<String> excludes)
        {
            foreach (String c in excludes)
            {
                 if (c.StartsWith("Project:"))
                {
                }
                else if (c.StartsWith("File:"))
                {
                    // Substring(5) drops the "File:" prefix and the rest is lowercased, e.g.
                    // "File:C:\A.java" is stored as "c:\a.java". Entries with no known prefix are
                    // dropped.
                    excludedfiles.Add(c.Substring(5).ToLower());
                }
                else if (c.StartsWith("Folder:"))
                {
                    // Substring(7) drops "Folder:"; the stored folder must match a file's whole
                    // directory path to exclude it.
                    excludedfolders.Add(c.Substring(7).ToLower());
                }
                else if (c.StartsWith("Regex:", StringComparison.OrdinalIgnoreCase))
                {
                    // The prefix is read in any case ("RegEx:" as Code To Analyze writes it). Regex
                    // patterns keep their case because they are later matched with IgnoreCase.
                    excludedregex.Add(c.Substring(6));
                }
            }
        }

        private string GetExecutingDirectory()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string location = assembly.Location;

           return Path.GetDirectoryName(location);
        }

        /// <summary>
        /// Appends a growing counter until the name is free in names. Each number is added to the
        /// previous result, not to the base name: if "core" and "core1" are taken, "core" becomes
        /// "core1" and then "core12". A name counts as taken only after the caller stores it in
        /// names.
        /// </summary>
        public string GetUniqueName(NodeAssemblyAnalyzed project)
        {

            if (newnames.ContainsKey(project))
                return newnames[project];

            string name = project.m_Name;
            int val = 1;
            while (names.ContainsKey(name))
            {
                name = name + val.ToString();
                val = val + 1;
            }
            newnames[project] = name;
            return name;
        }

        /// <summary>
        /// AnalyzeDirectory replaces the $name and $links placeholders.
        /// </summary>
        private string GetProjectTemplate()
        {
            return @"<?xml version=""1.0"" encoding=""UTF-8""?>
                 <projectDescription>
                 <name>$name</name>
                 <comment></comment>
                 <projects>
                 </projects>
                 <buildSpec>
                  <buildCommand>
                  <name>org.eclipse.jdt.core.javabuilder</name>
  
              <arguments>
  
              </arguments>
  
          </buildCommand>
  
          <buildCommand>
  
              <name>testcommand</name>
  
              <arguments>
  
                  <dictionary>
  
                      <key>BuildID</key>
  
                      <value>Build0</value>
  
                  </dictionary>
  
              </arguments>
  
          </buildCommand>
  
      </buildSpec>
  
      <natures>
  
          <nature>org.eclipse.jdt.core.javanature</nature>
  
      </natures>
  
      <linkedResources>
         $links
	</linkedResources>
</projectDescription>
";
        }

        /// <summary>
        /// AnalyzeDirectory replaces $sources and $libs with classpathentry lines.
        /// </summary>
        private string GetClassPathTemplate()
        {
            return @"<?xml version='1.0' encoding='UTF-8'?>
                     <classpath >
                       $sources
                       $libs
                     </classpath>";
        }


        /// <summary>
        /// Uri needs both paths to be absolute. The folder gets a trailing separator so that
        /// MakeRelativeUri treats it as a directory; the result is then unescaped and switched back
        /// to the platform separator. For example, /p/src/a/B.java relative to /p/src gives
        /// a/B.java.
        /// </summary>
        private string GetRelativePath(string filespec, string folder)
        {
            Uri pathUri = new Uri(filespec);

            if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folder += Path.DirectorySeparatorChar;
            }
            Uri folderUri = new Uri(folder);
            return Uri.UnescapeDataString(folderUri.MakeRelativeUri(pathUri).ToString().Replace('/', Path.DirectorySeparatorChar));
        }
        

        /// <summary>
        /// Returns the text between "package " and the first ";" on the first line starting with
        /// "package ", e.g. "package com.x;" gives "com.x". It returns an empty string if no such
        /// line exists or if nothing lies between the two, as in "package ;".
        /// </summary>
        private string GetNamespaceFromFile(string filepath)
        {
            StreamReader fd = new StreamReader(filepath);
            string line;
            string packagename = "";
            while ((line = fd.ReadLine()) != null)
            {
                if (line.Trim().StartsWith("package "))
                {
                    var ind =line.Trim().IndexOf(";");
                    if (ind > 8)
                        packagename = line.Trim().Substring(8,ind-8);
                    break;
                }
            }
            fd.Close();
            return packagename;
        }


        /// <summary>
        /// Compares the whole folder path exactly, ignoring case, so a subfolder of an excluded
        /// folder does not match.
        /// </summary>
        public bool IsFolderExcluded(string folder)
        {
            if (excludedfolders.Contains(folder.ToLower()))
                return true;
            return false;
        }

        public bool IsFileExcluded(string file)
        {
            // The folder test only applies when the file exists; the file test compares the full
            // path as given, lowercased.
            FileInfo fi = new System.IO.FileInfo(file);

            if (fi.Exists && IsFolderExcluded(fi.DirectoryName))
                return true;
            if (excludedfiles.Contains(file.ToLower()))
                return true;
            return false;
        }

        public bool IsFileToExclude(string srcfile)
        {
            if (IsFileExcluded(srcfile))
            {
                return true;
           }
            else
            {
                // Every pattern is compiled on each call and can match anywhere in the path,
                // ignoring case; the first match excludes the file.
                foreach (string regex in excludedregex)
                {

                    Regex re = new Regex(regex, RegexOptions.IgnoreCase);
                    Match m = re.Match(srcfile);
                    if (m.Success)
                    {
                        return true;
                    }
                }
                return false;
            }

            
        }

        public void AnalyzeDirectory(List<NodeAssemblyAnalyzed> projects, String outputDirectory, string productDir,List<string> directories)
        {
            m_productdir = productDir;

            Random random = new Random();

            // The workspace goes in a folder named w1 to w999, picked at random under
            // outputDirectory. Any earlier folder with that name is deleted first, and a failed
            // delete is ignored.
            string directory = outputDirectory + "/w" + random.Next(1, 1000).ToString();
            try
            {
                Directory.Delete(directory, true);
            }
            catch (Exception ex)
            { }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            string projtemplate = GetProjectTemplate();
            string classpathtemplate = GetClassPathTemplate();
            string eclipsedir = directory + "/solution";
            Directory.CreateDirectory(eclipsedir);

            projtemplate = projtemplate.Replace("$name", "solution");


            StringBuilder linkslist = new StringBuilder();
            StringBuilder sourceslist = new StringBuilder();
            StringBuilder libslist = new StringBuilder();
            HashSet<string> dujfolders = new HashSet<string>();
            HashSet<string> dujfiles = new HashSet<string>();
            Dictionary<string, string> packagetosource = new Dictionary<string, string>();
            
            // Each project gets its own folder under solution, named by GetUniqueName; that name
            // is then reserved in names.
            foreach (NodeAssemblyAnalyzed project in projects)
            {
                string projectname = GetUniqueName(project);

                int indexSource = 1;
                names[projectname] = project;
                string eclipseProjectDir = eclipsedir + "/" + projectname;
                Directory.CreateDirectory(eclipseProjectDir);
                //let's go for the sources
                
                libslist.AppendLine("<classpathentry kind = \"con\" path = \"org.eclipse.jdt.launching.JRE_CONTAINER\" />");
                // These two container entries, like the one above, are appended once per project,
                // so with several projects they repeat in the classpath.
                libslist.AppendLine("<classpathentry kind = \"con\" path = \"org.eclipse.pde.core.requiredPlugins\" />");

                foreach (string srcdir in project.sources)
                {
                    foreach (string srcfile in Directory.EnumerateFiles(srcdir, "*.java", SearchOption.AllDirectories))
                    {
                        // A file reached through overlapping source dirs or projects is handled
                        // only once, by the first project that lists it.
                        if (dujfiles.Contains(srcfile))
                            continue;
                        // Files under a /src/test/ path are skipped, with either separator style.
                        if (srcfile.Replace("\\", "/").Contains("/src/test/"))
                            continue;
                        try
                        {
                            string orsrcdir = "";
                            dujfiles.Add(srcfile);
                            string namespacename = GetNamespaceFromFile(srcfile);
                            string srcdirname = Path.GetDirectoryName(srcfile);
                            // The source root is found by stripping the package path from the
                            // file's folder. For example, ".../proj/src/com/x" with package
                            // "com.x" gives the root ".../proj/src". The "ind - 1" also drops the
                            // separator before the package path; a file of the default package
                            // has its own folder as root.
                            if (srcdirname.Replace('\\', '/').EndsWith(namespacename.Replace('.', '/')))
                            {
                                int ind = namespacename == "" ? srcdirname.Length + 1 : srcdirname.Replace('\\', '/').LastIndexOf(namespacename.Replace('.', '/'));
                                // If ind is 0, the root is not derived and orsrcdir stays empty.
                                if (ind > 0)
                                {
                                    orsrcdir = srcdirname.Substring(0, ind - 1);
                                    // Each distinct existing source root becomes a folder srcN and
                                    // one src classpathentry. N starts at 1 for each project, but
                                    // dujfolders is shared by all projects, so a root already used
                                    // by an earlier project is not added again.
                                    if (Directory.Exists(orsrcdir))
                                    {
                                        if (!dujfolders.Contains(orsrcdir))
                                        {
                                            dujfolders.Add(orsrcdir);
                                            Directory.CreateDirectory(eclipseProjectDir + "/src" + indexSource.ToString());
                                            packagetosource[orsrcdir] = eclipseProjectDir + "/src" + indexSource.ToString();
                                            string element = "<classpathentry kind=\"src\" path=\"" + projectname + "/src" + indexSource.ToString() + "\"/>";
                                            sourceslist = sourceslist.Append(element).Append("\n");
                                            indexSource = indexSource + 1;
                                        }
                                    }
                                    
                                }
                            }

                            // When no root was derived, orsrcdir is empty, and Directory.Exists
                            // never lets an empty path be mapped. Such a file is therefore not
                            // copied, but it is still recorded in filesperproject.
                            if (packagetosource.ContainsKey(orsrcdir))
                            {
                                var directorytocopy = packagetosource[orsrcdir];

                                // The copy lands in the package's folder under its srcN folder,
                                // e.g. srcN/com/x/B.java for package com.x.
                                var targetfolder = namespacename == "" ? directorytocopy : CreateFolders(directorytocopy, namespacename);

                                var targetfile = targetfolder + "/" + Path.GetFileName(srcfile);
                                // Excluded files are not copied, but mappedFiles still records
                                // their target path.
                                if (!IsFileToExclude(srcfile))
                                    File.Copy(srcfile, targetfile);
                            
                                mappedFiles[targetfile.Replace("\\", "/").ToLower()] = srcfile;
                                
                            }

                            string link = "<link>\r\n\t\t\t         <name>"
                                + projectname + "/" + GetRelativePath(srcfile, srcdir).Replace("-", "").Replace("\\", "/")
                                + "</name>\r\n\t\t\t         <type>1</type>\r\n\t\t\t         <location>"
                                + srcfile.Replace("\\", "/")
                                 + "</location>\r\n\t\t             </link>";
                            // Any exception for one file skips the rest of that file's steps and
                            // moves on to the next file.
                            filesperproject[srcfile.Replace("\\", "/").ToLower()] = project;
                        }
                        catch (Exception ex)
                        { }
                    }

                    
                }

    
            }

            //now we search for all libraries
            foreach (string dir in directories)
            {
                // Only jars lying directly in each listed directory are added, not those in
                // subfolders; missing directories are skipped.
                if (Directory.Exists(dir))
                {
                    foreach (string jarfile in Directory.EnumerateFiles(dir, "*.jar", SearchOption.TopDirectoryOnly))
                    {
                        
                        string element = "<classpathentry kind=\"lib\" path=\"" + jarfile + "\"/>";
                        libslist = libslist.Append(element).Append("\n");
                    }
                }
            }

            classpathtemplate = classpathtemplate.Replace("$sources", sourceslist.ToString());
            classpathtemplate = classpathtemplate.Replace("$libs", libslist.ToString());
            projtemplate = projtemplate.Replace("$links", linkslist.ToString());

            // Both files are written into the solution folder that AnalyzeDirectory passes to the
            // analyzer through the -data workspace folder.
            File.WriteAllText(eclipsedir + "/.project", projtemplate.ToString());
            File.WriteAllText(eclipsedir + "/.classpath", classpathtemplate.ToString());

            
            Process cmd = new Process();
            ProcessStartInfo analyzerinfo = new ProcessStartInfo();
            // The tool path depends on the OS: JavaParser.exe on Windows, MacOS/eclipse on macOS,
            // and JavaParser elsewhere, all under the SourceAnalyzer folder.
            analyzerinfo.FileName = GetExecutingDirectory() + "/SourceAnalyzer/JavaParser.exe";
            if (OperatingSystem.IsMacOS())
                analyzerinfo.FileName = GetExecutingDirectory() + "/SourceAnalyzer/MacOS/eclipse";
            else if (!OperatingSystem.IsWindows())
                analyzerinfo.FileName = GetExecutingDirectory() + "/SourceAnalyzer/JavaParser";

            // -data points the tool at the generated workspace; -output sends its results to
            // outputDirectory.
            analyzerinfo.ArgumentList.Add("-data");
            analyzerinfo.ArgumentList.Add(directory);
            analyzerinfo.ArgumentList.Add("-clean");
            analyzerinfo.ArgumentList.Add("-output");
            analyzerinfo.ArgumentList.Add(outputDirectory);
          
            analyzerinfo.WorkingDirectory = GetExecutingDirectory() + "/SourceAnalyzer";
      
            analyzerinfo.UseShellExecute = false;
            analyzerinfo.WindowStyle = ProcessWindowStyle.Hidden;

            cmd.StartInfo = analyzerinfo;
            cmd.EnableRaisingEvents = true;

            // Waits for the tool with no time limit, then removes the workspace. Neither a start
            // failure nor a delete failure reaches the caller.
            try
            {
                cmd.Start();
                cmd.WaitForExit();
                try
                {
                    Directory.Delete(directory, true);
                }
                catch (Exception ex) { }
            }
            catch (Exception ex) {}

        }

        /// <summary>
        /// Creates each package segment as a nested folder under src and returns the deepest one,
        /// e.g. src with "com.x" gives src/com/x.
        /// </summary>
        private string CreateFolders(string src, string package)
        {
            
            var spack = package.Split('.');

            string path = src;
            foreach(string p in spack)
            {
                path = path + "/" + p;
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }
            return path;
           
        }


        /// <summary>
        /// filesdesc must hold at least one entry, because the project, with its DirectoryPath and
        /// external jars, is taken from the first desc and used for the whole batch.
        /// </summary>
        public bool ParseFiles(List<SourceDesc> filesdesc, int core, string outputDir)
        {
            string filelist = "";
            string firstfile = "";
            NodeAssemblyAnalyzed project = null;
            foreach (SourceDesc desc in filesdesc)
            {
                if (firstfile == "")
                    firstfile = desc.source;
                if (project == null)
                    project = desc.project;
                // Each source's output XML goes in outputDir, named from the Tools.HashWithMD5
                // value of its lowercased path; a stale file with that name is deleted first.
                var outpath = outputDir + "/" + Tools.HashWithMD5(desc.source.ToLower()) + ".xml";
                try
                {
                    File.Delete(outpath);
                }
                catch (Exception ex) { }
                // The list file has one line per source, in the form file=<source>:output=<xml
                // path>.
                filelist = filelist + "file=" + desc.source;
                filelist = filelist + ":output=" + outpath + "\n";
                

            }
            // The list file is named from the hash of the first source's path as given, not
            // lowercased.
            string filename = CurrentPath + "/" + Tools.HashWithMD5(firstfile) + ".tmp";

            string file = filelist;
            file = file + "directory=" + project.DirectoryPath + "\n";
            foreach(string jar in project.externalJars)
            {
                file = file + "jar=" + jar + "\n";
            }
            
            File.WriteAllText(filename, file);

            var javadir = m_productdir + "/SourceAnalyzer";
            var javaexec = m_productdir + "/SourceAnalyzer/jre/bin";

            if (OperatingSystem.IsMacOS())
                javaexec = m_productdir + "/SourceAnalyzer/plugins/org.eclipse.justj.openjdk.hotspot.jre.full.macosx.aarch64_17.0.5.v20221102-0933/jre/bin";

            ProcessStartInfo pr_info = new ProcessStartInfo();
            Process parse_mj = new Process();

            pr_info.FileName = javaexec + "/java.exe";
            if (!OperatingSystem.IsWindows())
            {
                pr_info.FileName = javaexec + "/java";
            }

            pr_info.ArgumentList.Add("-cp");
            // The classpath uses the platform path separator.
            pr_info.ArgumentList.Add(javadir + "//lorvora-java-parser-0.4-SNAPSHOT.jar" + Path.PathSeparator + javadir + "/*");
            pr_info.ArgumentList.Add("com.github.javaparser.lorvora.JarchitectParser");
            pr_info.ArgumentList.Add(filename);
            
            pr_info.UseShellExecute = false;
            pr_info.WindowStyle = ProcessWindowStyle.Hidden;

            parse_mj.StartInfo = pr_info;
            parse_mj.EnableRaisingEvents = true;

            try
            {
                parse_mj.Start();
                // Waits at most 1,000,000 ms. The list file is deleted after the wait whether or
                // not the parser finished, and the method returns true even if starting the parser
                // failed.
                parse_mj.WaitForExit(1000000);
                File.Delete(filename);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error when parsing: due to : " + ex.Message);
            }

            return true;

        }

       

        /// <summary>
        /// Removes and returns the head of sourcefiles while holding lockThis, so each file goes to
        /// exactly one worker; returns null once the queue is empty.
        /// </summary>
        internal SourceDesc GetNextFileToParse()
        {
            lock (lockThis)
            {
                if (sourcefiles.Count > 0)
                {
                    var file = sourcefiles[0];
                    sourcefiles.RemoveAt(0);
                    return file;
                }
                return null;

            }

        }

        /// <summary>
        /// Starts one Worker per processor, numbered from 1, and blocks until all of them have
        /// finished.
        /// </summary>
        public void ParseSourceFiles()
        {
            int max = Environment.ProcessorCount;
            List<Thread> threads = new List<Thread>();

            for (int i = 1; i <= max; i++)
            {
                Worker worker = new Worker(i, this, CurrentPath);
                Thread thread = new Thread(worker.DoWork);
                threads.Add(thread);
                thread.Start();
            }


            foreach (var thread in threads)
                thread.Join();
        }

        /// <summary>
        /// Refills sourcefiles with entries that have no project before any thread starts, since a
        /// worker that finds the queue empty stops at once; the call blocks until every worker has
        /// joined.
        /// </summary>
        public void ParseSourceFilesWithPMD(String currentDir, string configrules, List<string> allfiles)
        {
            sourcefiles.Clear();
            foreach(string f in allfiles)
            {
                sourcefiles.Add(new SourceDesc(f, null));
            }

            int max = Environment.ProcessorCount;
            List<Thread> threads = new List<Thread>();

            for (int i = 1; i <= max; i++)
            {
                PMDWorker worker = new PMDWorker(i, this, currentDir,configrules);
                Thread thread = new Thread(worker.DoWork);
                threads.Add(thread);
                thread.Start();
            }


            foreach (var thread in threads)
                thread.Join();
        }

        public void RunPMD(String source, String currentDir,String configrules)
        {
            // The report is named from the hash of the lowercased source path, placed in
            // currentDir with a backslash separator; any old report is deleted first.
            String output = Tools.HashWithMD5(source.ToLower());

            output = currentDir + "\\" + output + ".xml";

            try
            {
                File.Delete(output);
            }
            
            catch(Exception ex)
            {
            }

            // The bundled JRE path differs on macOS; the executable is java.exe on Windows and
            // java elsewhere.
            var javaexec = m_productdir + "/SourceAnalyzer/jre/bin";

            if (OperatingSystem.IsMacOS())
                javaexec = m_productdir + "/SourceAnalyzer/plugins/org.eclipse.justj.openjdk.hotspot.jre.full.macosx.aarch64_17.0.5.v20221102-0933/jre/bin";


            ProcessStartInfo pr_info = new ProcessStartInfo();
            Process parse_mj = new Process();

            pr_info.FileName = javaexec + "/java.exe";
            if (!OperatingSystem.IsWindows())
            {
                pr_info.FileName = javaexec + "/java";
            }

            // Runs PMD from the product's Plugins folder on the one source, writing an XML report
            // with the given rule set.
            pr_info.ArgumentList.Add("-cp");
            pr_info.ArgumentList.Add(m_productdir + "/Plugins/pmd-bin-6.10.0/lib/*");
            pr_info.ArgumentList.Add("net.sourceforge.pmd.PMD");
            pr_info.ArgumentList.Add("-d");
            pr_info.ArgumentList.Add(source);
            pr_info.ArgumentList.Add("-f");
            pr_info.ArgumentList.Add("xml");
            pr_info.ArgumentList.Add("-reportfile");
            pr_info.ArgumentList.Add(output);
            pr_info.ArgumentList.Add("-R");
            pr_info.ArgumentList.Add(configrules);
            pr_info.UseShellExecute = false;
            pr_info.WindowStyle = ProcessWindowStyle.Hidden;

            parse_mj.StartInfo = pr_info;
            parse_mj.EnableRaisingEvents = true;

            try
            {
                parse_mj.Start();
                // Waits at most 1,000,000 ms; a failure to start is only written to the console.
                parse_mj.WaitForExit(1000000);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error when parsing: due to : " + ex.Message);
            }

        }

    }
   
}
