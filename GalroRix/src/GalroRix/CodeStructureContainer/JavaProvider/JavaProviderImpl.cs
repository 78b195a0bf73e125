using Mono.Cecil;
using Mono.Cecil.Cil;
using NDepend.Attributes;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelComparison;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Core.ProjectImpl;
using NDepend.Helpers;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.DuringAnalysis;
using NDepend.Project;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using NDepend.Path;
using GalroRix.Platform.Java.ComponentFile;
using GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UMLChecker.Parser;
using UMLChecker;
using UMLChecker.Report;
using System.Collections;
using System.Xml.Linq;
namespace GalroRix.CodeStructureContainer.JavaProvider;

public class JavaProviderImpl : IPlatformAnalysis
{
    /// <summary>
    /// Caches, per package folder path built by ResolveSourceFile, whether that folder exists on
    /// disk; true and false entries both stop repeated directory probes across types and across
    /// search directories.
    /// </summary>
    private Dictionary<String, bool> sourceMap = new Dictionary<string, bool>();
    /// <summary>
    /// Maps a source file path in formatFile form (lower case, backslashes) to the project that
    /// owns it; AnalyzeSources and ResolveSourceFile fill it, and every report importer reads it to
    /// choose the diagnostics class that receives an issue.
    /// </summary>
    private Dictionary<String, NodeAssemblyAnalyzed> filesByProject = new Dictionary<string, NodeAssemblyAnalyzed>();
    /// <summary>
    /// Holds, per project, the search directories in which ResolveSourceFile found at least one of
    /// its type files; Go runs PMD on these folders for directory projects that have no project
    /// description.
    /// </summary>
    private Dictionary<NodeAssemblyAnalyzed, HashSet<string>> dirsByProject = new Dictionary<NodeAssemblyAnalyzed, HashSet<string>>();
    private List<String> allfiles = new List<string>();
    /// <summary>
    /// Compiled file paths handed to RunFindBugs, which writes one report per entry, and read back
    /// by Go to map each report to a project through filesByProject.
    /// </summary>
    private List<String> allbytecodes = new List<string>();
    /// <summary>
    /// Per-file text hash computed in Go after the model is built; RunPMD and RunCheckStyle compare
    /// it with the value stored in their index.txt to decide which files need a new report, then
    /// store it back.
    /// </summary>
    private Dictionary<String, uint> fileshash=new Dictionary<string, uint>();
    /// <summary>
    /// Descriptions keyed by the exact project path string that Go puts in its projects list, so
    /// later lookups by that path find the output folder, the sources and the source-project flag.
    /// </summary>
    private Dictionary<String, ProjectDescription> projectDescriptions = new Dictionary<String, ProjectDescription>();
    /// <summary>
    /// Library and search folders gathered from project descriptions, module folders and
    /// pIn.DirsWhereToFindProjects; used for the framework jar map, passed to
    /// JavaSourceAnalyzer.AnalyzeDirectory and probed by ResolveSourceFile as roots of package
    /// folders. Entries can repeat, since additions are not checked.
    /// </summary>
    private List<string> directories = new List<string>();
    /// <summary>
    /// First search directory in which a type of the project was found on disk; FutfillDependencies
    /// writes it as the project's src attribute, with an empty string when a project has no entry.
    /// </summary>
    private Dictionary<NodeAssemblyAnalyzed, string> sources = new Dictionary<NodeAssemblyAnalyzed, string>();
    private HashSet<string> treatedFilesForFalsepositives = new HashSet<string>();
    /// <summary>
    /// Projects returned by Go: the analysed projects of a known kind plus the JRE, primitives,
    /// Externals and framework jar projects, each appended once when a type is first assigned to
    /// it.
    /// </summary>
    private List<NodeProjectForAnalysis> list = new List<NodeProjectForAnalysis>();
    /// <summary>
    /// Rules produced by fillCQLQueries from Repository.cqlQueries, keyed by the rule attribute and
    /// pointing at the node the rule belongs to; passed unchanged into the output of Go.
    /// </summary>
    public IDictionary<CodeRuleAttribute, NodeBase> pCqlQueries = new Dictionary<CodeRuleAttribute, NodeBase>();
    private bool isPMDEnabled = false;
    private bool isCheckStyleEnabled = false;
    private bool isFindBugsEnabled = false;
    private bool isFromVisualNDepend = false;
    private bool isRunAsync = false;

    /// <summary>
    /// Maps a jar entry path such as "org/x/Y.class" to the full path of the jar holding it; it
    /// stays null until Go calls createFwkLibMap, and resolveLibIfNecessary and
    /// resolveLibForArtificial need it set.
    /// </summary>
    private Dictionary<string, string> fwkLibMap;

    #region FwkLibUrls

    /// <summary>
    /// Rebuilds fwkLibMap from scratch: the project paths in list are passed on so project jars are
    /// excluded, and each remaining jar found at the top level of the urlStrList folders is opened
    /// as a zip and indexed by entry path.
    /// </summary>
    private void createFwkLibMap(List<string> list, List<string> urlStrList)
    {
        fwkLibMap = new Dictionary<string, string>();
        List<string> fwkLibUrlList = getFrameworkLibrariesURLs(list, urlStrList);
        foreach (String fwkLibUrl in fwkLibUrlList)
        {
            // A jar listed but missing from disk by this point is skipped rather than opened.
            if (!File.Exists(fwkLibUrl)) continue;
            // A jar that cannot be opened as a zip throws inside this try; the empty catch skips
            // it, keeping the entries taken from earlier jars and any of its own entries read
            // before the failure.
            try
            {
                using ZipArchive archive = ZipFile.OpenRead(fwkLibUrl);
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Directory entries have no name.
                    if (String.IsNullOrEmpty(entry.Name))
                        continue;
                    // The last jar containing a given entry wins, so when two jars ship the same
                    // class path the later one in the list is used.
                    fwkLibMap[entry.FullName] = fwkLibUrl;
                }
            }
            catch { }

        }
    }

    #endregion


    /// <summary>
    /// Input of the running analysis, assigned at the start of Go and read by the report, plugin
    /// and UML methods for the output folder, logger and id generator; those methods rely on Go
    /// having set it first.
    /// </summary>
    public static PlatformAnalysisInput s_pIn;

    /// <summary>
    /// Project whose types are being resolved; DetectDependencies sets it per type and AnalyzeLib
    /// sets it for a library.
    /// </summary>
    public static NodeProjectForAnalysis currentAssembly = null;

    public void CheckFalsePositives(NodeAssemblyAnalyzed project, string filePath)
    {
        // Each file is scanned at most once per provider instance, whatever project asks for it.
        if (!treatedFilesForFalsepositives.Contains(filePath))
        {
            treatedFilesForFalsepositives.Add(filePath);
            int lineNumber = 1;
            int lineStart = 0;
            int lineEnd = 0;
            Boolean exists = false;
            String ids = "";
            // The diagnostics class is fetched once, before reading, and every issue from this
            // file is added to it, whichever project the marked code belongs to.
            NodeTypeAnalyzed errorNode=project.GetClassFromDiagnostics();
            // File.ReadLines streams the file lazily, so a file that cannot be opened throws here
            // to the caller while its path is already recorded as treated.
            foreach (String line in File.ReadLines(filePath))
            {
                if (line.Contains("jarchitect-falsepositive:"))
                {
                    // The ids are everything after the first colon on the marker line, so a line
                    // with another colon before the marker yields the wrong text.
                    ids = line.Substring(line.IndexOf(":") + 1);
                    lineStart = lineNumber;
                    exists = true;
                }
                // Blank lines and // comment lines directly after the marker extend the comment
                // block; the first other line closes it and emits one FalsePositives issue.
                if (exists && (line == "" || line.Trim().StartsWith("//")))
                {
                    lineEnd = lineNumber;
                }
                else if (exists)
                {
                    // The recorded column is one past the last blank or comment line that followed
                    // the marker, which is the line number of the first code line after it.
                    int column = lineEnd + 1;
                    lineEnd++;  // The line after the comment specifying jarchitect-falsepositive must be ignored.  
                    // The rule text joins ids, marker line and first code line with colons, the
                    // tool slot holds "FalsePositives", and the issue sits at the marker line with
                    // priority 0 and empty package, class, method, message and ruleset.
                    NodeFieldAnalyzed error = errorNode.AddIssue(filePath, lineStart, ids + ":" + lineStart + ":" + column, "", "", "", 0, "", "FalsePositives", "");
                    exists = false;
                }
                lineNumber++;
            }
        }
    }
    /*
     * Fullfil dependencies For Sonar Path;
     */
    private void FutfillDependencies(List<NodeProjectForAnalysis> list)
    {
        // Builds file-level dependency edges for each application project, then writes them all to
        // dependencies.xml. Edges run from a type's Declfile to the Declfile of each type it uses,
        // and from a method's Declfile to the Declfile of each method it uses; a use whose target
        // has no Declfile adds no edge. Go calls this last, after both passes, when
        // ProjectHelper.IsSonar is set.
        foreach (NodeProjectForAnalysis a in list)
        {
            if (!a.IsFrameworkProject)
            {
                IList<NodeTypeForAnalysis> plist= a.ListOfChildrenType;
                for (int j = 0, len = plist.Count; j < len; j++)
                {
                    NodeTypeForAnalysis naType = plist[j];
                    // Only children of analysed type kind with a declaring file and a list of used
                    // nodes contribute edges.
                    if (naType is NodeTypeAnalyzed tmpT)
                    {
                        if (tmpT.Declfile != null)
                        {
                            if (tmpT.NodesThatIUse != null)
                            {
                                String filepath = tmpT.Declfile;
                                foreach (NodeBase node1 in tmpT.NodesThatIUse)
                                {

                                    if (node1 is NodeTypeAnalyzed tmpT1)
                                    {
                                        if (tmpT1.Declfile != null)
                                            ((NodeAssemblyAnalyzed)a).AddEdge(filepath, tmpT1.Declfile);
                                    }
                                }

                                // Check methods inside the projects
                                if (naType is NodeTypeAnalyzed type && type.list != null)
                                {
                                    for (int k = 0; k < type.list.Count; k++)
                                    {
                                        NodeBase nm = type.list[k];
                                        if (nm != null && nm is NodeMethodAnalyzed method && method.Declfile != null && nm.NodesThatIUse != null)
                                        {
                                            NodeMethodAnalyzed current_method = nm as NodeMethodAnalyzed;
                                            // filepath is switched to the method's own declaring
                                            // file, so method edges start from the file that
                                            // declares the method, which can differ from the
                                            // type's file.
                                            filepath = method.Declfile;
                                            foreach (NodeBase node1 in current_method.NodesThatIUse)
                                            {
                                                // Only method-to-method uses add edges here; fields
                                                // and types used by a method are not counted.
                                                if (node1 is NodeMethodAnalyzed nma && nma.Declfile != null)
                                                    ((NodeAssemblyAnalyzed)a).AddEdge(filepath, nma.Declfile);
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Attribute values are written without XML escaping, so a name or path containing a quote
        // or '&' breaks the output.
        StringBuilder sb = new StringBuilder();
        sb.Append("<Projects>");
        // The foreach casts each element to NodeAssemblyAnalyzed, so every project in list must be
        // of that class for the export to run.
        foreach (NodeAssemblyAnalyzed a in list)
        {
            if (!a.IsFrameworkProject)
            {
                String source = "";
                if (sources.ContainsKey(a)) source = sources[a];
                sb.Append("<Project ");
                sb.Append(" name='");
                sb.Append(a.m_Name);
                sb.Append("' src='");
                sb.Append(source);
                sb.Append("'>");
                // One Dependencies element is written per source file that has outgoing edges,
                // holding a file element per target with the weight stored for that pair.
                foreach (String node1 in a.FilesDependencies.Keys)
                {
                    String file = node1;
                    sb.Append("<Dependencies ");
                    sb.Append(" path='");
                    sb.Append(file);
                    sb.Append("'>");

                    Dictionary<String, Int32> val = a.FilesDependencies[node1];

                    foreach (String f in val.Keys)
                    {
                        sb.Append("<file ");
                        sb.Append(" path='");
                        sb.Append(f);
                        sb.Append("' weight='");
                        sb.Append(val[f]);
                        sb.Append("'/>");
                    }
                    sb.Append("</Dependencies>");
                }
                sb.Append("</Project>");
            }
        }
        // The SonarResult folder under the output folder is created when missing, and the writer
        // below opens with append set to false, so each run replaces the previous file.
        String path = s_pIn.OutputFolder + "/SonarResult";
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        sb.Append("</Projects>");
        // The file name uses a backslash while the folder uses '/', mixing separators in the path.
        using (StreamWriter file = new StreamWriter(path + "\\dependencies.xml", false))
        {
            file.Write(sb.ToString());
        }
    }
    /// <summary>
    /// Each build file found marks its folder as a project root; every source folder is given to
    /// the longest root path that contains it.
    /// </summary>
    public static List<ProjectDescription> GetProjectDescriptions(String fullPath)
    {
        // Build-file scans run in a fixed order, .iml, .gradle, .ipr, pom.xml, .project, each
        // recursive below fullPath. paths keeps every root folder once in discovery order and
        // libsDicos holds libraries per root; a later scan overwrites an earlier one, so a folder
        // with both an .iml and a .project file keeps the libraries from the .project scan.
        List<ProjectDescription> projects = new List<ProjectDescription>();
        List<String> paths = new List<String>();
        // pathsDicos maps a root folder to the description built for it, so all source folders of
        // one root share one project.
        Dictionary<String, ProjectDescription> pathsDicos = new Dictionary<string, ProjectDescription>();
        Dictionary<String, List<String>> libsDicos = new Dictionary<string, List<string>>();
        // Source folders already assigned, so a folder holding many .java files is handled once.
        Dictionary<String, int> files = new Dictionary<String, int>();
        // Adding free source project.
        ProjectDescription desc = new ProjectDescription();
        desc.IsSource = true;
        desc.FullPath = fullPath;
        desc.Sources = new List<String>();

        // A missing folder yields an empty list.
        if (Directory.Exists(fullPath))
        {
            // PopulateVariables runs before each module description is read; the module's own
            // folder is added as a library entry ahead of the module's declared libraries.
            foreach (String f in Directory.GetFiles(fullPath, "*.iml", SearchOption.AllDirectories))
            {
                List<String> libs = new List<string>();
                String p;
                try
                {
                    List<String> sources = new List<string>();

                    IntellijInfo.PopulateVariables(f);
                    ProjectDescription pd = IntellijInfo.GetProjectDescription(f);

                    FileInfo fileIn = new FileInfo(f);
                    if (fileIn.Exists) libs.Add(fileIn.DirectoryName);
                    foreach (String dep in pd.Libs)
                    {
                        libs.Add(dep);
                    }
                }
                catch (Exception ex) { }
                // Even when reading the module fails, its folder still becomes a root with
                // whatever libraries were added before the exception.
                p = Directory.GetParent(f).FullName;
                libsDicos[p] = libs;
                if (!paths.Contains(p))
                    paths.Add(p);
            }
            // Gradle files only mark roots and store no libraries in libsDicos; pom.xml roots
            // below get their libraries from Maven when their project is built.
            foreach (String f in Directory.GetFiles(fullPath, "*.gradle", SearchOption.AllDirectories))
            {
                String p = Directory.GetParent(f).FullName;
                if (!paths.Contains(p))
                    paths.Add(p);
            }
            // For a project file, the libraries of all its modules are pooled into one list for
            // the folder holding the project file.
            foreach (String f in Directory.GetFiles(fullPath, "*.ipr", SearchOption.AllDirectories))
            {
                List<String> libs = new List<string>();
                String p;
                try
                {
                    IntellijInfo.PopulateVariables(f);

                    List<String> imlfiles = IntellijInfo.GetProjectsFromipr(f);
                    foreach (String fm in imlfiles)
                    {
                        ProjectDescription pd = IntellijInfo.GetProjectDescription(fm);

                        FileInfo fileIn = new FileInfo(fm);
                        if (fileIn.Exists) libs.Add(fileIn.DirectoryName);
                        foreach (String dep in pd.Libs)
                        {
                            libs.Add(dep);
                        }
                    }
                }
                catch (Exception ex) { }
                p = Directory.GetParent(f).FullName;
                libsDicos[p] = libs;
                if (!paths.Contains(p))
                    paths.Add(p);
            }
            foreach (String f in Directory.GetFiles(fullPath, "pom.xml", SearchOption.AllDirectories))
            {
                String p = Directory.GetParent(f).FullName;
                if (!paths.Contains(p))
                    paths.Add(p);
            }
            foreach (String f in Directory.GetFiles(fullPath, ".project", SearchOption.AllDirectories))
            {
                List<String> libs = new List<string>();
                String p;
                try
                {
                    Dictionary<String, String> vars = new Dictionary<string, string>();
                    // The Eclipse description is read from fullPath, not from the .project file
                    // found, so every .project root gets the same libraries.
                    ProjectDescription pd = EclipseInfo.GetProjectDescription(fullPath, vars);
                    foreach (String dep in pd.Libs)
                    {
                        libs.Add(dep);
                    }


                }
                catch (Exception ex) { }
                p = Directory.GetParent(f).FullName;
                libsDicos[p] = libs;
                if (!paths.Contains(p))
                    paths.Add(p);

            }
            // Each .java file leads to its parent folder, so a source folder here is the directory
            // holding the file, not a package root.
            foreach (String f in Directory.GetFiles(fullPath, "*.java", SearchOption.AllDirectories))
            {
                try
                {
                    String par = Directory.GetParent(f).FullName;
                    // Each source folder is handled once, and folders under /src/test/ are left
                    // out.
                    if (!files.ContainsKey(par) && (Directory.Exists(par)) && !par.Replace("\\", "/").Contains("/src/test/"))
                    {
                        String con = null;
                        int len = 0;
                        foreach (String path in paths)
                        {
                            // The longest containing root wins, so a nested module takes its
                            // sources from its parent project.
                            if (par.Contains(path) && len < path.Length)
                            {
                                // For example, with roots "C:\w\app" and "C:\w\app\core", a folder
                                // "C:\w\app\core\src\x" contains both and goes to "C:\w\app\core",
                                // whose length 13 beats 8.
                                con = path;
                                len = path.Length;
                            }
                        }
                        // Source folders under no root go to one extra project rooted at fullPath,
                        // added only if it has sources.
                        if (con == null)
                            desc.Sources.Add(par);
                        else
                        {
                            // The description is built when the first source folder of a root is
                            // met, so its libraries are fixed at that moment and projects appear
                            // in the order their first source folder is found.
                            if (!pathsDicos.ContainsKey(con))
                            {
                                // start new project.
                                ProjectDescription t = new ProjectDescription();
                                t.IsSource = true;
                                t.FullPath = con;
                                t.Sources = new List<String>();
                                t.Libs = new List<String>();
                                // A root with a pom.xml takes its libraries from Maven; otherwise
                                // from those gathered from .iml, .ipr or .project files.
                                if (File.Exists(con + "/pom.xml"))
                                {
                                    try
                                    {
                                        // start maven process and get classpath.
                                        ProjectDescription pd = MavenInfo.GetProjectDescription(con + "/pom.xml");
                                        // Maven results are used only when the description has
                                        // both a path and a library list; an exception from the
                                        // Maven step leaves the project with no libraries.
                                        if (pd.FullPath != null && pd.Libs != null)
                                        {
                                            foreach (String dep in pd.Libs)
                                            {
                                                t.Libs.Add(dep);
                                            }
                                        }
                                    }
                                    catch (Exception ex) { }
                                } else
                                {
                                   
                                    if (libsDicos.ContainsKey(con))
                                    {
                                        foreach (String dep in libsDicos[con])
                                        {
                                            t.Libs.Add(dep);
                                        }
                                    }
                                     
                                }
                                projects.Add(t);
                                pathsDicos[con] = t;
                            }
                            pathsDicos[con].Sources.Add(par);
                        }
                        // The try around each file means an error for one folder skips that folder
                        // alone; a folder is marked only after it was assigned.
                        files[par] = 1;
                    }

                }
                catch (Exception ex)
                {
                }
            }
        }
        if (desc.Sources.Count > 0)
            projects.Add(desc);
        // Each FullPath returned here is used by Go both as a project path and as the key of its
        // description.
        return projects;
    }


    /// <summary>
    /// Gives the one path form used as filesByProject key: for example "C:/Src/A.java" becomes
    /// "c:\src\a.java", so report paths that differ only in case or separator still find their
    /// project.
    /// </summary>
    private String formatFile(String file) {
        return file.Replace("/", "\\").ToLower();
    }


    /// <summary>
    /// Order matters: sources are parsed, plugin reports imported, dependencies resolved, libraries
    /// assigned, inherited members relinked, then unused framework members cleaned before checkers
    /// run and the two passes finish the model.
    /// </summary>
    public PlatformAnalysisOutput Go(PlatformAnalysisInput pIn)
    {
        // Each plugin switch is only turned on here, and isRunAsync is read before the RunAsync
        // bit of this call is stored, so async mode blocks the plugins only on a later Go call on
        // the same instance.
        if (!isRunAsync && ((pIn.Options & AnalysisOptimizationOptions.EnablePMD) != 0))
        {
            isPMDEnabled = true;
        }
        if (!isRunAsync && ((pIn.Options & AnalysisOptimizationOptions.EnableCheckStyle) != 0))
        {
            isCheckStyleEnabled = true;
        }
        if (!isRunAsync && ((pIn.Options & AnalysisOptimizationOptions.EnableFindBugs) != 0))
        {
            isFindBugsEnabled = true;
        }
        if (((pIn.Options & AnalysisOptimizationOptions.FromVisualNDepend) != 0)) { 
            isFromVisualNDepend = true;
        }

        if (((pIn.Options & AnalysisOptimizationOptions.RunAsync) != 0))
        {
            isRunAsync = true;
        }

        // s_pIn must be set before anything below, since the report, plugin and UML helpers read
        // the output folder, logger and id generator from it.
        s_pIn = pIn;
        s_pIn.AnalysisLogger.LogInfo.Info("Codebase parsing");
        try {
        // Removes the "classes" folder left under the application data folder by a previous run;
        // any failure is ignored and the analysis goes on.
        IAbsoluteDirectoryPath distination = NDepend.Product.Persistence.ApplicationDataPersistence.ApplicationDataFolder;
        if (Directory.Exists(distination.ToString() + "\\classes"))
            Directory.Delete(distination.ToString() + "\\classes",true);
        } catch (Exception ex) {
        }
        s_pIn.AnalysisLogger.LogAnalysisProgress.Begin();

        // projects collects the paths to analyse; one input entry can expand into several, and the
        // same path string keys projectDescriptions and mapProjects.
        List<String> projects = new List<String>();
        // Each entry is either a "Directory:" folder scanned for build files, or a path whose file
        // name or extension picks the IDE or build reader; every reader also adds the
        // description's libraries to directories for later jar and source lookup.
        foreach (String s in pIn.ApplicationProjectsSimpleName)
        {
            String file = s;
            // "Directory:" is 10 characters, so Substring(10) keeps the folder path after the
            // prefix.
            if (file.StartsWith("Directory:"))
            {
                List<ProjectDescription> descs = GetProjectDescriptions(file.Substring(10));
                foreach (ProjectDescription d in descs)
                {
                    projects.Add(d.FullPath);
                    projectDescriptions[d.FullPath] = d;
                }
            }
            else
            {
                // Entries that exist neither as file nor as folder are dropped without a message.
                if (File.Exists(file) || Directory.Exists(file))
                {
                    FileInfo f = new FileInfo(file);
                    if (f.Exists && f.Name.Equals(".project"))
                    {
                        projects.Add(file);
                        Dictionary<String, String> vars = new Dictionary<string, string>();
                        // The Eclipse reader gets an empty variable map here, while the
                        // working-set case below passes the variables it read from the workspace.
                        ProjectDescription pd = EclipseInfo.GetProjectDescription(file, vars);
                        projectDescriptions[file] = pd;
                        foreach (String s1 in pd.Libs)
                        {
                            directories.Add(s1);
                            
                        }
                    }
                    else if (f.Exists && f.Name.Equals("pom.xml"))
                    {
                        List<String> pfiles = new List<String>();
                        // GetAllMavenProjects fills pfiles through ref with the module poms found;
                        // a pom with none is analysed as a single project.
                        MavenInfo.GetAllMavenProjects(file, ref pfiles);
                        if (pfiles.Count > 0)
                        {
                            foreach (String pfile in pfiles)
                            {
                                projects.Add(pfile);
                                ProjectDescription pd = MavenInfo.GetProjectDescription(pfile);
                                projectDescriptions[pfile] = pd;
                                foreach (String s1 in pd.Libs)
                                {
                                    directories.Add(s1);                                   
                                }
                            }
                        }
                        else
                        {
                            projects.Add(file);
                            ProjectDescription pd = MavenInfo.GetProjectDescription(file);
                            projectDescriptions[file] = pd;
                            foreach (String s1 in pd.Libs)
                            {
                                directories.Add(s1);                                
                            }
                        }
                    } else if (f.Exists && f.Name.Equals("project.properties"))
                    { //netbeans
                        projects.Add(file);
                        ProjectDescription pd = NetBeansInfo.GetProjectDescription(file);
                        projectDescriptions[file] = pd;
                        foreach (String s1 in pd.Libs)
                        {
                            directories.Add(s1);
                            
                        }
                    }
                    else if (f.Exists && f.Extension == ".ipr") // Intellij
                    {
                        // PopulateVariables is called before module descriptions are read, as in
                        // GetProjectDescriptions; each module .iml becomes its own project and its
                        // folder is added to directories.
                        IntellijInfo.PopulateVariables(file);
                        List<String> pfiles = IntellijInfo.GetProjectsFromipr(file);
                        foreach (String pfile in pfiles)
                        {
                            projects.Add(pfile);
                            ProjectDescription pd = IntellijInfo.GetProjectDescription(pfile);
                            projectDescriptions[pfile] = pd;
                            FileInfo fileIn = new FileInfo(pfile);
                            if (fileIn.Exists) directories.Add(fileIn.DirectoryName);
                            foreach (String s1 in pd.Libs)
                            {
                                directories.Add(s1);
                            }
                        }
                    }
                    else if (f.Exists && f.Extension == ".iml") // Intellij
                    {
                        IntellijInfo.PopulateVariables(file);
                        projects.Add(file);
                        ProjectDescription pd = IntellijInfo.GetProjectDescription(file);
                        projectDescriptions[file] = pd;
                        FileInfo fileIn = new FileInfo(file);
                        if (fileIn.Exists) directories.Add(fileIn.DirectoryName);
                        foreach (String s1 in pd.Libs)
                        {
                            directories.Add(s1);
                        }
                    }
                    else if (f.Exists && f.Name.Equals("workspace.xml"))
                    {// intellij workspace
                        IntellijInfo.PopulateVariables(file);
                        List<String> pfiles = IntellijInfo.GetProjectsFromDirectory(file);
                        if (pfiles.Count > 0)
                        {
                            foreach (String pfile in pfiles)
                            {
                                projects.Add(pfile);
                                ProjectDescription pd = IntellijInfo.GetProjectDescription(pfile);
                                projectDescriptions[pfile] = pd;
                                FileInfo fileIn = new FileInfo(pfile);
                                if (fileIn.Exists) directories.Add(fileIn.DirectoryName);
                                foreach (String s1 in pd.Libs)
                                {
                                    directories.Add(s1);                                    
                                }
                            }
                        }
                        else
                        {  // case of intellij file manager without project file

                            // For a path like "C:\p\.idea\workspace.xml", the parent of the file's
                            // folder is "C:\p", which is then scanned like a "Directory:" entry.
                            String path = f.Directory.Parent.ToString();
                            List<ProjectDescription> descs = GetProjectDescriptions(path);
                            foreach (ProjectDescription d in descs)
                            {
                                projects.Add(d.FullPath);
                                projectDescriptions[d.FullPath] = d;
                            }

                        }
                    }
                    else if (Directory.Exists(file))
                    { // case of eclipse working set
                        Dictionary<String, String> vars;
                        // The variables read from the workspace are passed to each project's
                        // description, so every project of the working set sees the same values.
                        List<String> pfiles = EclipseInfo.GetEclipseProjects(file, out vars);
                        if (pfiles.Count > 0)
                        {
                            foreach (String pfile in pfiles)
                            {
                                projects.Add(pfile);
                                ProjectDescription pd = EclipseInfo.GetProjectDescription(pfile, vars);
                                projectDescriptions[pfile] = pd;
                                FileInfo fileIn = new FileInfo(pfile);
                                if (fileIn.Exists) directories.Add(fileIn.DirectoryName);
                                foreach (String s1 in pd.Libs)
                                {
                                    directories.Add(s1);
                                }
                            }
                        }
                        else
                            projects.Add(file);
                    }
                    else if (f.Exists)
                    {
                        projects.Add(file);
                    }

                }
            }
        }

        // Get The Directories Where to find projects 
        foreach (IAbsoluteDirectoryPath d in pIn.DirsWhereToFindProjects)
            directories.Add(d.ToString());
        // The framework jar map is built from jars in all library directories, leaving out jars
        // that are themselves projects.
        createFwkLibMap(projects, directories);
        s_pIn.AnalysisLogger.LogAnalysisProgress.SetNbApplicationProjectsToAnalyze(projects.Count);
        List<NodeAssemblyAnalyzed> childProjects = new List<NodeAssemblyAnalyzed>();
        Dictionary<String, NodeAssemblyAnalyzed> mapProjects = new Dictionary<String, NodeAssemblyAnalyzed>();
        // One NodeAssemblyAnalyzed is created per existing path; mapProjects holds all of them,
        // while childProjects and list receive only those whose kind is recognised.
        foreach (String projectPath in projects)
        {
            if (File.Exists(projectPath) || Directory.Exists(projectPath))
            {
                try
                {
                    // A failure of the progress logger is written to the console and does not stop
                    // the project from being created.
                    s_pIn.AnalysisLogger.LogAnalysisProgress.AnalyzeApplicationProject(projectPath, 1000);
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }

                NodeAssemblyAnalyzed project = new NodeAssemblyAnalyzed(projectPath);
                mapProjects[projectPath] = project;
                project.SetExternalJars(s_pIn.DirsWhereToFindProjects);
                // A description supplies the output folder and source folders; without one, the
                // project's own path is its only source entry.
                if (projectDescriptions.ContainsKey(projectPath))
                {
                    project.outputFolder = projectDescriptions[projectPath].Output;
                    project.sources = projectDescriptions[projectPath].Sources;
                }
                else project.sources.Add(project.ProjectFilePath.ToString());
                // Only entries of a known kind become analysed projects; the check compares
                // against lower-case "directory:" while the input prefix is "Directory:".
                if (GetKind(project.ProjectFilePath.ToString()) != AssemblyKind.IsNone || projectPath.StartsWith("directory:"))
                {
                    childProjects.Add(project);
                    if (GetKind(project.ProjectFilePath.ToString()) == AssemblyKind.IsMaven)
                    {
                        // For Maven projects a missing local repository is reported as a warning
                        // and the analysis continues.
                        if (!MavenInfo.IsRepositoryFound())
                            s_pIn.AnalysisLogger.LogWarning.lz("The maven repository is not found, consider to define the M2_REPO or MAVEN_REPO variables");
                    }
                    list.Add(project);
                }
            }
        }
        // Parsing fills filesByProject and allfiles, which every later step uses to map files and
        // reports back to projects.
        if (childProjects.Count > 0)
            AnalyzeSources(childProjects);
        // Each project's diagnostics class is created before reports are imported so issues have a
        // node to attach to.
        foreach (NodeAssemblyAnalyzed project in list)
            project.GetClassFromDiagnostics();
        // Plugin reports are chosen by extension, compared in lower case only: ".xml" goes to the
        // plugin XML reader and ".json" or ".sarif" to the SARIF reader; other files are ignored.
        if (pIn.ExportedPlugins != null)
        {
            foreach (String t in pIn.ExportedPlugins)
            {
                if (Path.GetExtension(t) == ".xml")
                    ParseJArchitectPluginFile(t);
                else  if (Path.GetExtension(t) == ".json" || Path.GetExtension(t) == ".sarif")
                    ParseSarifFile(t);

            }
        }

        // Names recorded during parsing become edges here; this must precede
        // calculateDepthofInheritence, which walks the base classes that DetectDependencies sets.
        DetectDependencies(list);

        s_pIn.AnalysisLogger.LogAnalysisProgress.AnalyzeTierProject("");

        s_pIn.AnalysisLogger.LogInfo.Info("Third Party parsing");
        calculateDepthofInheritence();

        s_pIn.AnalysisLogger.LogAnalysisProgress.AnalyzeSourceFiles();

        // Types still without a project get one here, and application types without a declaring
        // file are looked for on disk; DetectDepenciesBetweenProjects then relies on types having
        // their projects.
        resolveMissingLibsAndSourceFiles();
        DetectDepenciesBetweenProjects(list);

        // Relinking follows the depth walk because it climbs the base-class chains that the walk
        // has just relinked.
        fixInheritedMembersLinking();
        // Add Design Checking For Cqiproject
        CheckDesign(pIn.UMLSettings, list);
        // CleanArtificial runs after relinking, so placeholder members whose users moved to the
        // real declaration are removed for having no users left.
        CleanArtificial();
        fillCQLQueries();
        // A hash of each parsed source file's text is stored for the incremental index files
        // written by the checker runs.
        foreach (String file in allfiles)
        {
            String txt=File.ReadAllText(file);
            uint hash = txt.Get4BytesHashCodeFast();
            fileshash[file] = hash;
        }

        s_pIn.AnalysisLogger.LogInfo.Info("Parsing source files using PMD.");

        // treatedPaths is shared by all projects, so a folder listed by two projects is checked
        // once and its issues go to the project met first.
        HashSet<String> treatedPaths=new HashSet<string>();
        foreach (String s in projects)
        {
            if (File.Exists(s) || Directory.Exists(s))
            {
                if (projectDescriptions.ContainsKey(s))
                {
                    ProjectDescription pd = projectDescriptions[s];
                    // A source project is checked once as a whole; other projects are checked per
                    // source folder.
                    if (pd.IsSource && mapProjects.ContainsKey(s) && !treatedPaths.Contains(s))
                    {
                        // A source project's whole root is checked in one PMD run instead of one
                        // run per source folder.
                        String errorfile = RunPMDForDirectory(pd.FullPath);
                        ParsePmdDirectory(mapProjects[s], errorfile);
                        treatedPaths.Add(s);
                    }
                    else
                    {
                        foreach (String t in pd.Sources)
                        {
                            if (!treatedPaths.Contains(t)) { 
                                String errorfile = RunPMDForDirectory(t);
                                ParsePmdDirectory(mapProjects[s], errorfile);
                                treatedPaths.Add(t);
                            }
                        }
                    }
                }
                else if (mapProjects.ContainsKey(s))
                {
                    // Projects without a description are checked only when they are folders whose
                    // types were found on disk by ResolveSourceFile.
                    if (GetKind(mapProjects[s].ProjectFilePath.ToString()) == AssemblyKind.isDirectory && dirsByProject.ContainsKey(mapProjects[s]))
                    {
                        foreach (String dir in dirsByProject[mapProjects[s]])
                        {
                            if (!treatedPaths.Contains(dir)) {
                                String errorfile = RunPMDForDirectory(dir);
                                ParsePmdDirectory(mapProjects[s], errorfile);
                                treatedPaths.Add(dir);
                            }
                        }
                    }
                }
            }
        }
        if(isCheckStyleEnabled)
        {
           
                s_pIn.AnalysisLogger.LogInfo.Info("CheckStyle is enabled. CheckStyle is slow and The first projects analysis could take few hours for big projects. The next incremental analysis will be fast.");
                RunCheckStyle();

                String errorpath = s_pIn.OutputFolder + "/Plugins/CheckStyle";
                foreach (String file in allfiles)
                {
                    try
                    {
                        // Report files are named from the lower-cased path's hash, matching how
                        // RunCheckStyle names its output.
                        String hash = Tools.HashWithMD5(file);
                        String hashlow = Tools.HashWithMD5(file.ToLower());
                        hashlow = errorpath + "/" + hashlow + ".xml";
                        if (File.Exists(hashlow))
                        {
                            // Files missing from filesByProject are skipped even when a report
                            // exists for them.
                            if (filesByProject.ContainsKey(formatFile(file)))
                                ParseCheckStyleFile(filesByProject[formatFile(file)], file, hashlow);


                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
        }
        // FindBugs reports are looked up per compiled file, and any error for one file, including
        // an unreadable report, is swallowed so the next file is still handled.
        if (isFindBugsEnabled == true)
        {
            RunFindBugs();
                String errorpath = s_pIn.OutputFolder + "/Plugins/FindBugs";
                foreach (String byte_code in allbytecodes)
                {
                    try
                    {
                        String hash = Tools.HashWithMD5(byte_code);
                        String hashlow = Tools.HashWithMD5(byte_code.ToLower());
                        hashlow = errorpath + "\\" + hashlow + ".xml";
                        if (File.Exists(hashlow))
                        {
                            if (filesByProject.ContainsKey(formatFile(byte_code)))
                                ParseFindbugFile(filesByProject[formatFile(byte_code)], hashlow);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }


        }
        // All projects finish the first pass before any starts the second.
        foreach (NodeAssemblyAnalyzed p in list) p.firstPass();
        foreach (NodeAssemblyAnalyzed p in list) p.secondPass();
        // Only application projects have their lists of used nodes turned into arrays; framework
        // projects are left as they are.
        foreach (NodeAssemblyAnalyzed p in list)
        {
            if (!p.IsFrameworkProject)
                p.TransformListOfUserUsedToArray();
        }
        // Find dependencies of others sources useful for Sonar Q
        if (ProjectHelper.IsSonar)
        {
            s_pIn.AnalysisLogger.LogInfo.Info("Sonar is enabled");
            FutfillDependencies(list);
        }
        int lastIteration = 0;
        // The output carries every project in list and the rules built by fillCQLQueries, with 0
        // and false as the last two arguments.
        return new PlatformAnalysisOutput(list, pCqlQueries, lastIteration, false);
    }

    /// <summary>
    /// Imports a plugin XML report. The root's tool attribute replaces the default tool name; each
    /// file element sets the current path, and each violation below it becomes an issue on the
    /// diagnostics class of the project that owns that file. Violations for files not on disk or
    /// not parsed are dropped.
    /// </summary>
    private void ParseJArchitectPluginFile(String errorfile)
    {
        String rule = string.Empty;
        String message = string.Empty;
        String ruleset = string.Empty;
        int lineStart = 0;
        int lineEnd = 0;
        int colStart = 0;
        int colEnd = 0;
        int priority = 0;
        String pkg = string.Empty;
        String cl = string.Empty;
        String method = string.Empty;
         String fullname = string.Empty;
        String tool = "JArchitectPlugin";

        StreamReader sr = null;
        XmlTextReader reader = null;

        try
        {
            sr = new System.IO.StreamReader(errorfile, System.Text.Encoding.UTF8);
            reader = new System.Xml.XmlTextReader(sr);
            reader.XmlResolver = null;
            reader.MoveToContent();
            // Files whose root element is not jarchitect-plugin are skipped.
            if ((reader.NodeType == XmlNodeType.Element) &&
                 (reader.Name != "jarchitect-plugin"))
                return;
            if (reader.GetAttribute("tool") != null) tool = reader.GetAttribute("tool");
            while (reader.Read())
            {

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "file")
                    {
                        if (reader.GetAttribute("name") != null) fullname = (reader.GetAttribute("name"));
                      
                        // A path attribute takes precedence over name when a file element has
                        // both.
                        if (reader.GetAttribute("path") != null) fullname = (reader.GetAttribute("path"));

                    }
                    if (reader.Name == "violation")
                    {
                        // Line, priority, rule and ruleset are reset per violation, so a missing
                        // attribute falls back to 0 or empty; end line and columns are read but
                        // not passed on.
                        lineStart = 0; priority = 0; rule = ruleset = string.Empty;
                        // int.Parse throws on a non-numeric value, and the catch below then ends
                        // the import of the rest of the file, keeping the issues already added.
                        if (reader.GetAttribute("beginline") != null) lineStart = int.Parse(reader.GetAttribute("beginline"));
                        if (reader.GetAttribute("endline") != null) lineEnd = int.Parse(reader.GetAttribute("endline"));
                        if (reader.GetAttribute("begincolumn") != null) colStart = int.Parse(reader.GetAttribute("begincolumn"));
                        if (reader.GetAttribute("endcolumn") != null) colEnd = int.Parse(reader.GetAttribute("endcolumn"));
                        if (reader.GetAttribute("rule") != null) rule = (reader.GetAttribute("rule"));
                        if (reader.GetAttribute("ruleset") != null) ruleset = (reader.GetAttribute("ruleset"));
                        if (reader.GetAttribute("priority") != null) priority = int.Parse(reader.GetAttribute("priority"));
                        // ReadString takes the element's text; line breaks are removed so the
                        // message stays on one line.
                        message = reader.ReadString().Replace("\r", "").Replace("\n", "");
                        if (File.Exists(fullname))
                        {
                            if (filesByProject.ContainsKey(formatFile(fullname)))
                            {
                                NodeAssemblyAnalyzed project = filesByProject[formatFile(fullname)];
                                NodeTypeAnalyzed errorNode = project.GetClassFromDiagnostics();
                                NodeFieldAnalyzed error = errorNode.AddIssue(fullname, lineStart, rule, pkg, cl, method, priority, message, tool, ruleset);


                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex) { }
        finally
        {
            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
            }
            if (reader != null)
                reader.Close();
        }
    }

    /// <summary>
    /// Returns null when the location has no artifact location or no URI; an artifact index
    /// overrides the inline URI.
    /// </summary>
    private string? ResolveFilePath(JToken loc, Dictionary<int, string> artifactMap,
                              Dictionary<string, string> baseUriMap)
    {
        // For example, uri "src/A.java" with uriBaseId "SRC" mapped to "C:\repo" is combined to
        // "C:\repo\src/A.java" and normalised to "C:\repo\src\A.java". A relative uri without a
        // known base is made absolute by Path.GetFullPath against the process's current directory.
        var physLoc = loc["physicalLocation"]?["artifactLocation"];

        if (physLoc == null)
            return null;

        string? uri = physLoc["uri"]?.ToString();
        string? base_ = physLoc["uriBaseId"]?.ToString();

        // index → artifact
        if (physLoc["index"] != null)
        {
            // The cast throws when index is not an integer; ParseSarifFile's catch then stops the
            // whole file.
            int idx = (int)physLoc["index"];
            if (artifactMap.TryGetValue(idx, out string? resolvedUri))
                uri = resolvedUri;
        }

        if (string.IsNullOrEmpty(uri))
            return null;

        // relative + uriBase → combine & normalize
        if (!string.IsNullOrEmpty(base_) && baseUriMap.TryGetValue(base_, out string? basePath))
        {
            uri = Path.Combine(basePath, uri);
        }

        // normalize to an absolute path

        return NormalizePath(uri);
    }
    private string NormalizePath(string uri)
    {
        // Remove URI scheme if present
        if (uri.StartsWith("file:///"))
            uri = new Uri(uri).LocalPath;

        // Convert / → \ on Windows
        uri = uri.Replace('/', Path.DirectorySeparatorChar);

        // Collapse .. and .
        return Path.GetFullPath(uri);
    }


    /// <summary>
    /// Imports a SARIF log. Each run is read on its own: base ids, artifact indices and rule
    /// metadata are rebuilt per run, then each result gives one issue with its ruleId as rule, the
    /// rule's short description as message and the run's tool name. Any exception, such as invalid
    /// JSON, is printed and ends the whole file, keeping issues added before it.
    /// </summary>
    private void ParseSarifFile(string errorfile)
    {
        try
        {
            var root = JToken.Parse(File.ReadAllText(errorfile));

            // Accepts a normal SARIF log with a "runs" array or a bare array of runs.
            var runs = root["runs"] as JArray ?? root as JArray;

            if (runs == null)
                return;

            foreach (var run in runs)
            {
                // ---------------------------
                // Tool name
                // ---------------------------
                string tool =
                  (string?)run["tool"]?["driver"]?["name"]
                  ?? (string?)run["tool"]?["name"]
                  ?? "UnknownTool";

                // ---------------------------
                // Build uriBaseId → physical path mapping
                // ---------------------------
                var baseUriMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // Base paths are normalised once here so ResolveFilePath can combine them with
                // relative uris directly.
                if (run["originalUriBaseIds"] is JObject bases)
                {
                    foreach (var b in bases.Properties())
                    {
                        string? uri = b.Value["uri"]?.ToString();
                        if (string.IsNullOrEmpty(uri))
                            continue;

                        // convert file:///... → actual path
                        uri = NormalizePath(uri);

                        baseUriMap[b.Name] = uri;
                    }
                }

                // ---------------------------
                // Artifact index → resolved filepath
                // ---------------------------
                var artifactMap = new Dictionary<int, string>();
                if (run["artifacts"] is JArray artifacts)
                {
                    // Artifact indices are positions in the artifacts array, so entries without a
                    // URI leave gaps instead of shifting later ones.
                    for (int i = 0; i < artifacts.Count; i++)
                    {
                        string? uri = artifacts[i]?["location"]?["uri"]?.ToString();
                        if (!string.IsNullOrEmpty(uri))
                            artifactMap[i] = uri;
                    }
                }

                // ---------------------------
                // Rule metadata
                // ---------------------------
                var rulesMetadata = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
                // Rule ids are matched without regard to case, and a repeated id keeps the last
                // rule seen.
                if (run["tool"]?["driver"]?["rules"] is JArray rules)
                {
                    foreach (var rule in rules)
                    {
                        string? id = rule["id"]?.ToString();
                        if (!string.IsNullOrEmpty(id))
                            rulesMetadata[id] = rule as JObject;
                    }
                }

                // ---------------------------
                // Results
                // ---------------------------
                var results = run["results"] as JArray;
                if (results == null) continue;

                foreach (var result in results)
                {
                    string ruleId = (string?)result["ruleId"] ?? "UnknownRule";
                    // The message comes from the rule's shortDescription in the tool metadata, not
                    // from the result's own message, and is empty when the rule is not listed.
                    string message = rulesMetadata.ContainsKey(ruleId)? (string?)rulesMetadata[ruleId]?["shortDescription"]?["text"] ?? "" : "";


                    // Only the first location of each result is used.
                    var loc = result["locations"]?[0];
                    if (loc == null) continue;

                    string? filepath = ResolveFilePath(loc, artifactMap, baseUriMap);
                    if (filepath == null) continue;
                    int lineStart = loc["physicalLocation"]?["region"]?["startLine"]?.ToObject<int?>() ?? 0;

                    string lowerCasePath = filepath.ToLower();

                    // Results are kept only for files that exist on disk and belong to a parsed
                    // project.
                    if (File.Exists(filepath) && filesByProject.ContainsKey(formatFile(filepath)))
                    {
                        NodeAssemblyAnalyzed project = filesByProject[formatFile(filepath)];
                        NodeTypeAnalyzed errorNode = project.GetClassFromDiagnostics();
                        // SARIF issues carry no package, class, method or ruleset, and their
                        // priority is always 0.
                        NodeFieldAnalyzed error = errorNode.AddIssue(filepath, lineStart, ruleId, String.Empty, String.Empty, String.Empty, 0, message, tool, String.Empty);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("SARIF parse error: " + ex.Message);
        }
    }



    /**
     *	PARSE PMD FILES 
     */

    private void ParsePmdDirectory(NodeAssemblyAnalyzed project, String errorfile)
    {
        // Every violation in this report goes to the caller's project, whatever file it names.
        // Only package, class and method are reset per violation; line numbers, rule, ruleset,
        // priority and message keep the previous violation's value when an attribute or text is
        // missing. A missing or unreadable report, such as one left by a failed PMD run, is
        // swallowed by the catch below.
        NodeTypeAnalyzed parent = project.GetClassFromDiagnostics();
        SourceFileParser source = new SourceFileParser();
        String rule = string.Empty;
        String message = string.Empty;
        String ruleset = string.Empty;
        int lineStart = 0;
        int lineEnd = 0;
        int colStart = 0;
        int colEnd = 0;
        int priority = 0;
        String pkg = string.Empty;
        String cl = string.Empty;
        String method = string.Empty;
        StreamReader sr = null;
        XmlTextReader reader = null;

        String filepath = "";
        try
        {
            sr = new StreamReader(errorfile, System.Text.Encoding.UTF8);
            reader = new XmlTextReader(sr);
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "file")
                {
                    // Violations are attached to the file named by the nearest preceding file
                    // element.
                    filepath = reader.GetAttribute("name");
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "violation")
                {
                    pkg = cl = method = string.Empty;
                    if (reader.GetAttribute("beginline") != null) lineStart = Int32.Parse(reader.GetAttribute("beginline"));
                    if (reader.GetAttribute("endline") != null) lineEnd = Int32.Parse(reader.GetAttribute("endline"));
                    if (reader.GetAttribute("begincolumn") != null) colStart = Int32.Parse(reader.GetAttribute("begincolumn"));
                    if (reader.GetAttribute("endcolumn") != null) colEnd = Int32.Parse(reader.GetAttribute("endcolumn"));
                    if (reader.GetAttribute("rule") != null) rule = (reader.GetAttribute("rule"));
                    if (reader.GetAttribute("ruleset") != null) ruleset = (reader.GetAttribute("ruleset"));
                    if (reader.GetAttribute("package") != null) pkg = (reader.GetAttribute("package"));
                    if (reader.GetAttribute("class") != null) cl = (reader.GetAttribute("class"));
                    if (reader.GetAttribute("method") != null) method = (reader.GetAttribute("method"));
                    if (reader.GetAttribute("priority") != null) priority = Int32.Parse(reader.GetAttribute("priority"));
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        reader.MoveToContent();
                        // The reader is moved past the start tag to the text node, then
                        // ReadContentAsString takes the message with line breaks removed.
                        message = reader.ReadContentAsString().Replace("\r", "").Replace("\n", "");
                    }
                    // Violations in files under /src/test/ or in files no longer on disk are not
                    // recorded.
                    if (File.Exists(filepath) && !filepath.Replace("\\", "/").Contains("/src/test/"))
                    {
                        // CREATE A VIOLATION
                        NodeFieldAnalyzed error = parent.AddIssue(filepath, lineStart, rule, pkg, cl, method, priority, message, "Pmd", ruleset);
                    }
                }
            }
        }
        catch (Exception ex)
        {
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
            }
            if (reader != null)
                reader.Close();
        }
    }

    /// <summary>
    /// Reads a PMD report like ParsePmdDirectory, but every violation is filed under the given
    /// filepath, file elements are ignored, and no value is reset between violations.
    /// </summary>
    private void ParsePmdFile(NodeAssemblyAnalyzed project, String filepath, String errorfile)
    {

        NodeTypeAnalyzed parent = project.GetClassFromDiagnostics();
        SourceFileParser source = new SourceFileParser();
        String rule = string.Empty;
        String message = string.Empty;
        String ruleset = string.Empty;
        int lineStart = 0;
        int lineEnd = 0;
        int colStart = 0;
        int colEnd = 0;
        int priority = 0;
        String pkg = string.Empty;
        String cl = string.Empty;
        String method = string.Empty;
        StreamReader sr = null;
        XmlTextReader reader = null;
        try
        {
            sr = new StreamReader(errorfile, System.Text.Encoding.UTF8);
            reader = new XmlTextReader(sr);
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "violation")
                {
                    if (reader.GetAttribute("beginline") != null) lineStart = Int32.Parse(reader.GetAttribute("beginline"));
                    if (reader.GetAttribute("endline") != null) lineEnd = Int32.Parse(reader.GetAttribute("endline"));
                    if (reader.GetAttribute("begincolumn") != null) colStart = Int32.Parse(reader.GetAttribute("begincolumn"));
                    if (reader.GetAttribute("endcolumn") != null) colEnd = Int32.Parse(reader.GetAttribute("endcolumn"));
                    if (reader.GetAttribute("rule") != null) rule = (reader.GetAttribute("rule"));
                    if (reader.GetAttribute("ruleset") != null) ruleset = (reader.GetAttribute("ruleset"));
                    if (reader.GetAttribute("package") != null) pkg = (reader.GetAttribute("package"));
                    if (reader.GetAttribute("class") != null) cl = (reader.GetAttribute("class"));
                    if (reader.GetAttribute("method") != null) method = (reader.GetAttribute("method"));
                    if (reader.GetAttribute("priority") != null) priority = Int32.Parse(reader.GetAttribute("priority"));
                    if (!reader.IsEmptyElement)
                    {
                        reader.Read();
                        reader.MoveToContent();
                        message = reader.ReadContentAsString().Replace("\r", "").Replace("\n", "");
                    }
                    if (File.Exists(filepath) && !filepath.Replace("\\", "/").Contains("/src/test/"))
                    {
                        // CREATE A VIOLATION
                        NodeFieldAnalyzed error = parent.AddIssue(filepath, lineStart, rule, pkg, cl, method, priority, message, "Pmd", ruleset);
                    }

                }
            }
        }
        catch (Exception ex)
        {
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
            }
            if (reader != null)
                reader.Close();
        }
    }

    /// <summary>
    /// Reads a FindBugs XML report through XmlDocument. SrcDir elements give roots for relative
    /// paths; each BugInstance gives one issue on the caller's project with its type as rule, its
    /// category as ruleset and its priority parsed leniently. Load is outside any try here, so an
    /// unreadable report throws to the caller.
    /// </summary>
    private void ParseFindbugFile(NodeAssemblyAnalyzed project, String errorfile)
    {
        NodeTypeAnalyzed parent = project.GetClassFromDiagnostics();

        List<String> dirs = new List<String>();
        SourceFileParser source = new SourceFileParser();
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(errorfile);
        XmlNode docElement = doc.DocumentElement;
        dirs.Clear();
        if (docElement != null)
        {
            // All SrcDir elements are collected before any bug is read, so every bug can be
            // resolved against every root.
            XmlNodeList dir = docElement.SelectNodes("//SrcDir");
            foreach (XmlNode node in dir)
            {
                String path = node.InnerText;
                dirs.Add(path);
            }

            XmlNodeList items = docElement.SelectNodes("//BugInstance");
            if (items.Count > 0)
            {
                foreach (XmlNode bug in items)
                {


                    // Each bug has its own try, so a malformed entry is skipped without losing the
                    // others.
                    try
                    {
                        String type = string.Empty;
                        String message = string.Empty;
                        String category = string.Empty;
                        int lineStart = 0;
                        int lineEnd = 0;
                        int colStart=0;
                        int colEnd = 0;

                        int priority = 0;
                        String pkg = string.Empty;
                        String cl = string.Empty;
                        String method = string.Empty;
                        String filepath = string.Empty;
                        if (bug.Attributes["type"] != null) type = bug.Attributes["type"].Value.ToString();
                        if (bug.Attributes["category"] != null) category = bug.Attributes["category"].Value.ToString();
                        // TryParse leaves priority at 0 when the attribute is not a number.
                        if (bug.Attributes["priority"] != null) Int32.TryParse(bug.Attributes["priority"].Value, out priority);
                        XmlNode msg = bug.SelectSingleNode("shortmessage");
                        if (msg != null)
                        {
                            message = msg.InnerText;
                        }
                        XmlNode x = bug.SelectSingleNode("Class");
                        if (x != null)
                        {

                            if (x.Attributes["classname"] != null)
                            {
                                // A class name a.b.C splits into package "a.b" and class "C"; a
                                // name without a dot leaves both empty.
                                int i = x.Attributes["classname"].Value.ToString().LastIndexOf(".");
                                if (i > 0)
                                {
                                    pkg = x.Attributes["classname"].Value.ToString().Substring(0, i);
                                    cl = x.Attributes["classname"].Value.ToString().Substring(i + 1);
                                }
                            }
                            XmlNode src_path_node = x.SelectSingleNode("SourceLine");
                            if (src_path_node != null)
                            {
                                if (src_path_node.Attributes["sourcepath"] != null) filepath = src_path_node.Attributes["sourcepath"].Value.ToString();

                            }
                        }
                        // A Method element supplies the method name and replaces any source path
                        // taken from the Class element.
                        XmlNode y = bug.SelectSingleNode("Method");
                        if (y != null)
                        {
                            if (y.Attributes["name"] != null) method = y.Attributes["name"].Value.ToString();
                            XmlNode src_path_node = y.SelectSingleNode("SourceLine");
                            if (src_path_node != null)
                            {
                                if (src_path_node.Attributes["sourcepath"] != null) filepath = src_path_node.Attributes["sourcepath"].Value.ToString();

                            }
                        }
                        // The bug's own SourceLine is read last, so its source path overrides
                        // those of the class and method.
                        XmlNode z = bug.SelectSingleNode("SourceLine");
                        if (z != null)
                        {
                            if (z.Attributes["start"] != null) Int32.TryParse(z.Attributes["start"].Value.ToString(), out lineStart);
                            if (z.Attributes["end"] != null) Int32.TryParse(z.Attributes["end"].Value.ToString(), out lineEnd);
                            if (z.Attributes["sourcepath"] != null) filepath = z.Attributes["sourcepath"].Value.ToString();

                        }
                        if (!Path.IsPathRooted(filepath))
                        {
                            foreach (String path in dirs)
                            {
                                // A relative source path is joined to each SrcDir and the last
                                // rooted result wins.
                                String f = path + "\\" + filepath.Replace("/", "\\");
                                if (Path.IsPathRooted(f))
                                    filepath = f;
                            }
                        }

                        // Create a violation
                        if (!filepath.Replace("\\", "/").Contains("/src/test/"))
                        {
                            // This importer does not check that the file exists on disk; only
                            // paths under /src/test/ are dropped.
                            NodeFieldAnalyzed error = parent.AddIssue(filepath, lineStart, type, pkg, cl, method, priority, message, "FindBugs", category);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
        }
    }


    private void ParseCheckStyleFile(NodeAssemblyAnalyzed project, String filepath, String errorfile)
    {
        NodeTypeAnalyzed parent = project.GetClassFromDiagnostics();
        SourceFileParser source = new SourceFileParser();
        String rule = string.Empty;
        String message = string.Empty;
        String ruleset = string.Empty;
        int lineStart = 0;
        int lineEnd = 0;
        int priority = 0;
        String pkg = string.Empty;
        String cl = string.Empty;
        String method = string.Empty;
        StreamReader sr = null;
        XmlTextReader reader = null;
        try
        {
            sr = new StreamReader(errorfile, System.Text.Encoding.UTF8);
            reader = new XmlTextReader(sr);
            reader.XmlResolver = null;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "error")
                {
                    if (reader.GetAttribute("line") != null) lineStart = Int32.Parse(reader.GetAttribute("line"));
                    if (reader.GetAttribute("message") != null) message = reader.GetAttribute("message");
                    if (reader.GetAttribute("severity") != null) ruleset = reader.GetAttribute("severity");
                    if (reader.GetAttribute("source") != null)
                    {
                        String src = reader.GetAttribute("source");
                        // A source "x.y.Check" gives rule "Check" and group "y"; sources under the
                        // standard checks package keep the rest of the dotted name as rule.
                        int i = src.LastIndexOf(".");
                        if (i > 0)
                        {
                            rule = src.Substring(i + 1);
                            String ss = src.Substring(0, i);
                            i = ss.LastIndexOf(".");
                            if (i > 0)
                                cl = ss.Substring(i + 1);
                        }
                        else
                            rule = src;
                        if (src.Contains("com.puppycrawl.tools.checkstyle.checks."))
                        {
                            rule = src.Replace("com.puppycrawl.tools.checkstyle.checks.", "");
                        }
                    }
                    // The group derived from the source goes in the ruleset slot of the issue.
                    if (File.Exists(filepath) && !filepath.Replace("\\", "/").Contains("/src/test/"))
                    {
                        // CREATE A VIOLATION
                        NodeFieldAnalyzed error = parent.AddIssue(filepath, lineStart, rule, pkg, string.Empty, method, priority, message, "CheckStyle", cl);
                    }

                }
            }
        }
        catch (Exception ex)
        {
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
                sr.Dispose();
            }
            if (reader != null)
                reader.Close();
        }
    }



    /// <summary>
    /// Runs only when UML files are configured. Every file is parsed into the same parser, so their
    /// content forms one model; the checker compares it with the projects, and each finding becomes
    /// an issue on the Externals project's diagnostics class through AddUMLIssue, with one rule
    /// name per kind of finding.
    /// </summary>
    private void CheckDesign(IProjectDesignValidation settings, List<NodeProjectForAnalysis> projects)
    {
        if (settings.UMLFiles.Count > 0)
        {
            XMIParser parser = new XMIParser();
            foreach (IFilePath xmi in settings.UMLFiles)
            {
                parser.ParseXMIFile(xmi.ToString());
            }
            DesignChecker checker = new DesignChecker();
            // The checker reads the members of the types, which are their children only once set.
            foreach (NodeAssemblyAnalyzed project in projects)
                foreach (NodeTypeAnalyzed type in project.ListOfChildrenType) type.TransformChildren();
            // UML findings are attached to the Externals project, which is added to the project
            // list if absent.
            ReportData data = checker.CheckModel(parser.Model, projects);
            //create a dummy jar file c:\\Externals.jar or /home/Externals.jar
            String filename = "c:\\Externals.jar";
            // The Externals path matches the one in resolveMissingLibsAndSourceFiles, so both
            // resolve to the same project.
            if (!OperatingSystem.IsWindows())
                filename = "/home/Externals.jar";
            NodeAssemblyAnalyzed ass_missings =  Repository.ResolveLib(filename);
            if (!list.Contains(ass_missings)) list.Add(ass_missings);
            NodeTypeAnalyzed diag_node = ass_missings.GetClassFromDiagnostics();
            int index = 1;
            foreach (String item in data.MissingTypes)
            {
                String description = item + " Type from UML, not found in code.";
                // Missing-type issues use a hash of the description as index, the others a running
                // counter from 1.
                AddUMLIssue(ass_missings, diag_node, "MissingTypesInCode", description, "UML Structure", Tools.HashWithSHA1(description));
                index++;
            }

            foreach (Tuple<String, String> item in data.MissingMethodsInCode)
            {
                AddUMLIssue(ass_missings, diag_node, "MissingMethodsInCode", item.Item1 + ":" + item.Item2 + " method from UML, not found in code.", "UML Structure", index);
                index++;
            }

            foreach (Tuple<String, String> item in data.MissingFieldsInCode)
            {
                AddUMLIssue(ass_missings, diag_node, "MissingFieldsInCode", item.Item1 + ":" + item.Item2 + " field from UML, not found in code.", "UML Structure", index);
                index++;
            }

            foreach (Tuple<String, String> item in data.MissingInheritences)
            {
                AddUMLIssue(ass_missings, diag_node, "MissingInheritencesInCode", item.Item1 + " does not derive from " + item.Item2 + " as specified in UML", "UML Structure", index);
                index++;
            }

            foreach (Tuple<String, String> item in data.MissingMethodsInUML)
            {
                AddUMLIssue(ass_missings, diag_node, "MissingMethodsInUML", item.Item1 + ":" + item.Item2 + " method from code, not found in UML.", "UML Structure", index);
                index++;
            }

            foreach (Tuple<String, String> item in data.MissingFieldsInUML)
            {
                AddUMLIssue(ass_missings, diag_node, "MissingFieldsInUML", item.Item1 + ":" + item.Item2 + " field from code, not found in UML.", "UML Structure", index);
                index++;
            }

            foreach (Tuple<String, String> item in data.AddedDependenciesInCode)
            {
                AddUMLIssue(ass_missings, diag_node, "MissingAssociationsInUML", "The association " + item.Item1 + "->" + item.Item2 + " does not exists in UML.", "UML Structure", index);
                index++;
            }

            foreach (Tuple<String, String> item in data.MissingDependenciesInCode)
            {
                AddUMLIssue(ass_missings, diag_node, "MissingAssociationsInCode", "The association " + item.Item1 + "->" + item.Item2 + " does not exists in code.", "UML Structure", index);
                index++;
            }

            foreach (Tuple<String, String> item in data.MovedTypes)
            {
                AddUMLIssue(ass_missings, diag_node, "MovedTypesInCode", "The type " + item.Item1 + " is moved to :" + item.Item2 + "  in code.", "UML Structure", index);
                index++;
            }
        }
    }
    /*
     *  ADD UML ISSUE
     */
    private void AddUMLIssue(NodeAssemblyAnalyzed project, NodeTypeAnalyzed diags, string type, string description, string familly, int index)
    {
        // All UML issues share one pseudo source file, and the index serves as its line number.
        String errorfile = "c:\\diags";
        if (!OperatingSystem.IsWindows())
            errorfile = "/home/diags";
        // Each UML issue has priority 1, tool "UML Validation" and the family string in the
        // ruleset slot.
        NodeFieldAnalyzed error = diags.AddIssue(errorfile, index, type, "", "", "", 1, description, "UML Validation", familly);
        SourceFileAnalyzed issueSourceFile = null;
        // The pseudo source file is created once per project, with a fresh id from
        // s_pIn.IdGenerator, and reused by later UML issues of that project.
        if (project.DicoSourceFiles.ContainsKey(errorfile))
        {
            issueSourceFile = project.DicoSourceFiles[errorfile];
        }
        else
        {
            issueSourceFile = new SourceFileAnalyzed(errorfile.ToAbsoluteFilePath(), DocumentLanguage.Cpp);
            issueSourceFile.Id = s_pIn.IdGenerator.GetNew();
            project.DicoSourceFiles[issueSourceFile.FullPath.ToString()] = issueSourceFile;
        }
        // The declaration position ties the issue to the pseudo file at line index, column 0.
        error.AddSourceFileDecl(new PositionInSourceFile(issueSourceFile, (uint)index, 0));
        // we add this attribute in order to ignore issue , so far , it holds this value
        error.SetBooleanAttribute(BooleanAttributes2.IsSnippet);

    }

    /// <summary>
    /// Folder of the running assembly; the bundled JRE, plugin jars and rule files are located
    /// relative to it.
    /// </summary>
    private string GetExecutingDirectory()
    {
        Assembly currentAssembly = Assembly.GetExecutingAssembly();
        var currentAssemblyDirectoryName =
            Path.GetDirectoryName(currentAssembly.Location);
        return currentAssemblyDirectoryName;
    }

    String HashWithMD5(String stringToHash)
    {
        // Despite the method name, this computes SHA-1 and returns upper-case hex, 40 characters.
        SHA1 sha256 = SHA1.Create();
        byte[] bytes = Encoding.UTF8.GetBytes(stringToHash);
        byte[] hash = sha256.ComputeHash(bytes);
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            result.Append(hash[i].ToString("X2"));
        }
        return result.ToString();
    }
    /// <summary>
    /// Runs the PMD command line on one source folder and returns the report path, named from the
    /// hash of the lower-cased folder path. The path is returned even when the run fails or times
    /// out, so the caller must cope with a missing or partial report.
    /// </summary>
    String RunPMDForDirectory(String path) {
        s_pIn.AnalysisLogger.LogAnalysisProgress.ParsePmdFiles();
        String productdir = GetExecutingDirectory();
        // The bundled JRE is used on Windows and Linux; macOS uses a JRE found under the plugins
        // folder.
        String java_bin = productdir + "/SourceAnalyzer/jre/bin"; // windows and linux
        if(OperatingSystem.IsMacOS())
            java_bin = productdir+"/SourceAnalyzer/plugins/org.eclipse.justj.openjdk.hotspot.jre.full.macosx.aarch64_17.0.5.v20221102-0933/jre/bin"; // MAC
        String OutPutDir = s_pIn.OutputFolder + "/Plugins/PMD";
        String xmlfile = productdir + "/Plugins/pmd-bin-7.19.0/customrules.xml";


        // Folders are created only when the output folder itself exists, and creation errors are
        // ignored.
        try {
            // create the 'Plugins' folder , that will contains PMD, checkstyle and findbugs results.
            if (Directory.Exists(s_pIn.OutputFolder.ToString()))
            {
                // first create 'Plugins'  directory
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins");
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/PMD");
                }
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins/PMD"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/PMD");

                }
            }
        }
        catch (Exception e)
        {

        }
        // One report per source directory, named from the lower-cased path's hash; the old report
        // is deleted first so a failed run is not read as current.
        String PmdXML = Tools.HashWithMD5(path.ToLower());
        PmdXML = OutPutDir + "/" + PmdXML + ".xml";
        try
        {
            // File.Delete does not throw for a missing file, and any other error is swallowed.
            File.Delete(PmdXML);
        }
        catch (Exception e)
        {

        }

        // now we invoke the PMD parser to analyze the source directory

        ProcessStartInfo startInfo = new ProcessStartInfo();
        Process process = new Process();
        startInfo.FileName = java_bin + "/java.exe";
        if (!OperatingSystem.IsWindows())
            startInfo.FileName = java_bin + "/java";
        startInfo.ArgumentList.Add("-cp");
        startInfo.ArgumentList.Add(productdir + "/Plugins/pmd-bin-7.19.0/lib/*");
        startInfo.ArgumentList.Add("net.sourceforge.pmd.cli.PmdCli");
        startInfo.ArgumentList.Add("check");
        startInfo.ArgumentList.Add("-d");
        startInfo.ArgumentList.Add(path);
        startInfo.ArgumentList.Add("-f");
        startInfo.ArgumentList.Add("xml");
        startInfo.ArgumentList.Add("-r");
        startInfo.ArgumentList.Add(PmdXML);
        startInfo.ArgumentList.Add("-R");
        startInfo.ArgumentList.Add(xmlfile);
        // UseShellExecute is false, so the java binary is started directly with the argument list.
        startInfo.UseShellExecute = false;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo = startInfo;
        process.EnableRaisingEvents = true;
        try
        {
            process.Start();
            // PMD gets up to 40 minutes (2,400,000 ms) and is killed if still running.
            process.WaitForExit(2400000);
            if (!process.HasExited) process.Kill();
        }
        catch (Exception e)
        {
            Console.WriteLine("Error when parsing: due to : " + e.Message);

        }

        return PmdXML;

    }

    /// <summary>
    /// Incremental PMD pass: reads index.txt as "path=hash" lines, sends to JavaSourceAnalyzer only
    /// the files whose report or stored hash is missing or stale, then rewrites the index.
    /// </summary>
    private void RunPMD()
    {
        s_pIn.AnalysisLogger.LogInfo.Info("Running PMD analysis.You can disable it from 'Project Properties=>Plugins Tab'");
        s_pIn.AnalysisLogger.LogAnalysisProgress.ParsePmdFiles();
        String productdir = GetExecutingDirectory();
        String OutPutDir = s_pIn.OutputFolder + "/Plugins/PMD";
        String xmlfile = "\"" + productdir + "\\Plugins\\pmd-bin-6.10.0\\customrules.xml\"";


        try
        {
            // create the 'Plugins' folder , that will contains PMD, checkstyle and findbugs results.
            if (Directory.Exists(s_pIn.OutputFolder.ToString()))
            {
                // first create 'Plugins'  directory
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins");
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/PMD");
                }
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins/PMD"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/PMD");

                }
            }
        }
        catch (Exception e)
        {

        }
        String indexfile = OutPutDir + "//index.txt";
        Dictionary<String, UInt32> dicoindex = new Dictionary<string, uint>();
        if (File.Exists(indexfile))
        {
            String line;
            StreamReader file = new StreamReader(indexfile);
            while ((line = file.ReadLine()) != null)
            {
                if (line.Contains("="))
                {
                    // Each line is split at '=', and TryParse leaves 0 for a value that is not a
                    // number.
                    String[] segs = line.Split('=');
                    String key = segs[0];
                    UInt32 val;
                    UInt32.TryParse(segs[1], out val);
                    dicoindex[key] = val;
                }
            }
            file.Close();
        }
        List<String> filestoparse = new List<String>();
        foreach (String file in allfiles)
        {
            String hashlow = Tools.HashWithMD5(file.ToLower());
            hashlow = OutPutDir + "\\" + hashlow + ".xml";
            // A file is re-checked when it has no report, no index entry or no hash, or when its
            // stored hash differs from the current one.
            if (!File.Exists(hashlow))
            {
                filestoparse.Add(file);
            }
            else
            {
                // For example, a file whose report exists with stored hash 10 and current hash 12
                // is re-checked, while equal values skip it.
                if (dicoindex.ContainsKey(file) && fileshash.ContainsKey(file))
                {
                    if (dicoindex[file] != fileshash[file])
                    {
                        filestoparse.Add(file);
                    }
                }
                else if (!dicoindex.ContainsKey(file) || !fileshash.ContainsKey(file))
                {
                    filestoparse.Add(file);
                }
            }
        }
        if (filestoparse.Count > 0)
        {
            // now we invoke the PMD parser to analyze the source files
            JavaSourceAnalyzer analyzer = new JavaSourceAnalyzer(s_pIn.Excludedes);
            analyzer.m_productdir = productdir;
            analyzer.ParseSourceFilesWithPMD(OutPutDir, xmlfile, filestoparse);
        }
        // The index is rebuilt from every hashed file, not only those re-checked in this run.
        String txt = "";
        foreach (String file in allfiles)
        {
            if (fileshash.ContainsKey(file))
                txt = txt + file + "=" + fileshash[file] + "\n";
        }
        // The index is rewritten with the hashes of this run as lines "path=hash".
        File.WriteAllText(indexfile, txt);
    }


    private void RunCheckStyle()
    {
        s_pIn.AnalysisLogger.LogInfo.Info("Running CheckStyle analysis.You can disable it from 'Project Properties=>Plugins Tab'");
        s_pIn.AnalysisLogger.LogAnalysisProgress.ParseCheckStyleFiles();
        String productdir = GetExecutingDirectory();
        String xmlfile = productdir + "/Plugins/checkstyle-6.10.1/config/customrules.xml";
        String java_bin = productdir + "/SourceAnalyzer/jre/bin";
        if (OperatingSystem.IsMacOS())
            java_bin = productdir + "/SourceAnalyzer/plugins/org.eclipse.justj.openjdk.hotspot.jre.full.macosx.aarch64_17.0.5.v20221102-0933/jre/bin"; // MAC
        String OutPutDir = s_pIn.OutputFolder + "/Plugins/CheckStyle";

        try
        {
            // create the 'Plugins' folder , that will contains PMD, checkstyle and findbugs results.
            if (Directory.Exists(s_pIn.OutputFolder.ToString()))
            {
                // first create 'Plugins'  directory
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins");
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/CheckStyle");
                }
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins/CheckStyle"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/CheckStyle");

                }
            }
        }
        catch (Exception e)
        {

        }
        String indexfile = OutPutDir + "//index.txt";
        Dictionary<String, UInt32> dicoindex = new Dictionary<string, uint>();
        if (File.Exists(indexfile))
        {
            String line;
            StreamReader file = new StreamReader(indexfile);
            while ((line = file.ReadLine()) != null)
            {
                if (line.Contains("="))
                {
                    String[] segs = line.Split('=');
                    String key = segs[0];
                    UInt32 val;
                    UInt32.TryParse(segs[1], out val);
                    dicoindex[key] = val;
                }
            }
            file.Close();
        }
        List<String> filestoparse = new List<String>();
        foreach (String file in allfiles)
        {
            String hashlow = Tools.HashWithMD5(file.ToLower());
            hashlow = OutPutDir + "/" + hashlow + ".xml";
            if (!File.Exists(hashlow))
            {
                filestoparse.Add(file);
            }
            else
            {
                if (dicoindex.ContainsKey(file) && fileshash.ContainsKey(file))
                {
                    if (dicoindex[file] != fileshash[file])
                    {
                        filestoparse.Add(file);
                    }
                }
                else if (!dicoindex.ContainsKey(file) || !fileshash.ContainsKey(file))
                {
                    filestoparse.Add(file);
                }
            }
        }
        if (filestoparse.Count > 0)
        {
            foreach (String file in filestoparse)
            {
                // The report name comes from this class's HashWithMD5 of the lower-cased path, and
                // the old report is deleted before the run.
                String PmdXML = HashWithMD5(file.ToLower());
                PmdXML = OutPutDir + "/" + PmdXML + ".xml";
                try
                {
                    File.Delete(PmdXML);
                }
                catch (Exception e)
                {

                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                Process process = new Process();
                startInfo.FileName = java_bin + "/java.exe";
                if (!OperatingSystem.IsWindows())
                    startInfo.FileName = java_bin + "/java";
                startInfo.ArgumentList.Add("-jar");
                startInfo.ArgumentList.Add(productdir + "//Plugins//checkstyle-6.10.1//checkstyle-6.10.1-all.jar");
                startInfo.ArgumentList.Add(file);
                startInfo.ArgumentList.Add("-c");
                startInfo.ArgumentList.Add(xmlfile);
                startInfo.ArgumentList.Add("-f");
                startInfo.ArgumentList.Add("xml");
                startInfo.ArgumentList.Add("-o");
                startInfo.ArgumentList.Add(PmdXML);
                startInfo.UseShellExecute = false;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo = startInfo;
                process.EnableRaisingEvents = true;
                try
                {
                    process.Start();
                    process.WaitForExit();
                }
                catch (Exception e)
                {

                }

            }
        }
        String txt = "";
        foreach (String file in allfiles)
        {
            if (fileshash.ContainsKey(file))
                txt = txt + file + "=" + fileshash[file] + "\n";
        }
        File.WriteAllText(indexfile, txt);
    }
    /// <summary>
    /// Runs FindBugs once for each entry of allbytecodes, one after another and with no time limit,
    /// writing an XML report named from the hash of the lower-cased path; with no index here, every
    /// entry is run again on each call.
    /// </summary>
    private void RunFindBugs()
    {
        s_pIn.AnalysisLogger.LogInfo.Info("FindBugs is enabled. However, it will take more time to analyse your code base.You can disable it from 'Project Properties=>Plugins Tab'");

        s_pIn.AnalysisLogger.LogAnalysisProgress.ParseFindBugs();
        // now we run the findbugs plugin to analyse  compiled code .
        String productdir = GetExecutingDirectory();
        String java_bin = productdir + "/SourceAnalyzer/jre/bin";
        if (OperatingSystem.IsMacOS())
            java_bin = productdir + "/SourceAnalyzer/plugins/org.eclipse.justj.openjdk.hotspot.jre.full.macosx.aarch64_17.0.5.v20221102-0933/jre/bin"; // MAC
        // Reports are written under "Findbugs" while Go reads them from "FindBugs", which differ
        // on case-sensitive file systems.
        String OutPutDir = s_pIn.OutputFolder + "/Plugins/Findbugs";
        try
        {
            // create the 'Plugins' folder , that will contains PMD, checkstyle and findbugs results.
            if (Directory.Exists(s_pIn.OutputFolder.ToString()))
            {
                // first create 'Plugins'  directory
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins");
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/Findbugs");
                }
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins/Findbugs"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/Findbugs");

                }
            }
        }
        catch (Exception e)
        {

        }
        foreach (String file in allbytecodes)
        {
            String fileresult = HashWithMD5(file.ToLower());
            fileresult = OutPutDir + "\\" + fileresult + ".xml";
            try
            {
                File.Delete(fileresult);
            }
            catch (Exception e)
            {

            }

            ProcessStartInfo startInfo = new ProcessStartInfo();
            Process process = new Process();
            startInfo.FileName = java_bin + "/java.exe";
            if (!OperatingSystem.IsWindows())
                startInfo.FileName = java_bin + "/java";
            startInfo.ArgumentList.Add("-jar");
            startInfo.ArgumentList.Add(productdir + "//Plugins//findbugs-3.0.1//lib//findbugs.jar");
            startInfo.ArgumentList.Add("-xml");
            startInfo.ArgumentList.Add("-outputFile");
            startInfo.ArgumentList.Add(fileresult);
            startInfo.ArgumentList.Add(file);
            startInfo.UseShellExecute = false;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo = startInfo;
            process.EnableRaisingEvents = true;
            try
            {
                process.Start();

                process.WaitForExit();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error when parsing: due to : " + e.Message);

            }
        }
    }

    /// <summary>
    /// Called from DetectDependencies with the name of each field a method reads. For field "count"
    /// the forms are "getcount" and "iscount", so a method named "getcount" with no parameters is
    /// flagged as a getter.
    /// </summary>
    void isGetter(String fieldName, NodeMethodAnalyzed memberVisited)
    {
        // For field "name" a getter is "getname" in lower case or "isname"; a field already
        // starting with "is" is matched as is.
        String isForm = fieldName.StartsWith("is") ? fieldName : "is" + fieldName;
        String getForm = "get" + fieldName;
        String memberName = memberVisited.m_Name;
        // Only the get form is lower-cased, so the match with getName depends on how m_Name is
        // cased; a getter also needs zero parameters.
        if ((getForm.ToLower() == memberName || isForm == memberName) && memberVisited.NbParameters == 0)
            memberVisited.SetBooleanAttribute(BooleanAttributes1.IsGetter);
    }

    /// <summary>
    /// Called for each field a method writes; for field "count" only a method named "setcount" with
    /// one parameter is flagged.
    /// </summary>
    void isSetter(String fieldName, NodeMethodAnalyzed memberVisited)
    {
        String setForm = "set" + fieldName;

        String memberName = memberVisited.m_Name;
        // A setter must match "set" plus the field name in lower case and take exactly one
        // parameter.
        if (setForm.ToLower() == memberName && memberVisited.NbParameters == 1)
            memberVisited.SetBooleanAttribute(BooleanAttributes1.IsSetter);
    }

    /// <summary>
    /// Project-to-project edges come from type-to-type uses, so this runs after type dependencies
    /// are built.
    /// </summary>
    private void DetectDepenciesBetweenProjects(List<NodeProjectForAnalysis> projects)
    {
        // Each use of a type that has a project adds that project as a dependency of the user
        // type's project; uses of nodes other than types are ignored. This runs after
        // resolveMissingLibsAndSourceFiles, so library types already carry their JRE, jar,
        // primitives or Externals project.
        HashSet<NodeTypeAnalyzed> res = Repository.getAllClasses(true);
        foreach (NodeTypeAnalyzed t in res)
        {
            NodeAssemblyAnalyzed assembly = t.GetAssemblyParent();
            if (t.m_NodesThatIUse != null)
            {
                foreach (NodeBase o1 in t.m_NodesThatIUse)
                {
                    if (o1 is NodeTypeAnalyzed tmpUse)
                    {
                        NodeAssemblyAnalyzed assembly2 = tmpUse.GetAssemblyParent();
                        if (assembly2 != null)
                        {
                            assembly.AddNodeThatIUse(assembly2);
                        }
                    }
                }
            }


        }

    }



    /*
     * Detect all dependencies
     */
    private void DetectDependencies(List<NodeProjectForAnalysis> projects)
    {
        // Turns the names kept during parsing into model links for every type from
        // Repository.getAllClasses(true): base class, interfaces, annotations and other type names
        // of the type, then per member the return type, annotations, referenced classes and
        // recorded bytecode references of methods, and the type and annotations of fields. Each
        // member-level use also adds a dependency from the member's type to the used node's type.
        HashSet<NodeTypeAnalyzed> res = Repository.getAllClasses(true);
        foreach (NodeTypeAnalyzed t in res)
        {
            // currentAssembly is static and is set per type before resolving its names; the
            // resolution calls below may read it.
            currentAssembly = t.GetAssemblyParent();


            if (t != null)
            {
                // extend and implement
                if (t.supername != null)
                {
                    // The base class name is resolved with different flag values from the
                    // interfaces, annotations and other types below.
                    NodeTypeAnalyzed sname = Repository.ResolveType(t.supername, true, false, "");

                    // SetBaseClass sets the chain that calculateDepthofInheritence and
                    // replaceInheritedWithOriginal walk later.
                    t.SetBaseClass(sname);


                    t.AddNodeThatIUse(sname);
                }
                foreach (String implementedname in t.interfacesimplemented)
                {
                    NodeTypeAnalyzed iname = Repository.ResolveType(implementedname, false, false, "");
                    // Every implemented name is marked as an interface even when its own
                    // declaration has not been parsed.
                    iname.SetBooleanAttribute(BooleanAttributes1.IsInterface);
                    t.AddInterfaceThatIImplement(iname);

                    t.AddNodeThatIUse(iname);
                }
                // Each annotation node records the type it tags, and the tagged type also uses the
                // annotation.
                foreach (String annotationname in t.annotaions)
                {
                    NodeTypeAnalyzed aname = Repository.ResolveType(annotationname, false, false, "");
                    aname.SetBooleanAttribute(BooleanAttributes1.IsAnnotation);
                    aname.SetBooleanAttribute(BooleanAttributes1.IsAnnotationUsed);
                    if (aname != null)
                    {
                        aname.AddNodeThatITagAsAttribute(t);
                        t.AddNodeThatIUse(aname);
                    }

                }
                foreach (String types in t.unresolvedtypes)
                {
                    NodeBase other = Repository.ResolveType(types, false, false, "");
                    if (other != null) t.AddNodeThatIUse(other);
                }

            }


            if (t != null && t.list != null)
            {

                for (int j = 0; j < t.list.Count; j++)
                {
                    NodeBase member = t.list[j];
                    // Only methods outside framework projects have their recorded references
                    // resolved; library methods keep none.
                    if (member != null && member is NodeMethodAnalyzed && !member.IsInFrameworkProject)
                    {
                        NodeMethodAnalyzed nm = (NodeMethodAnalyzed)member;
                        if (nm.m_Parent != null && nm.m_Parent is NodeTypeAnalyzed)
                        {
                            if (((NodeMethodAnalyzed)member).unresolvedreturn != null)
                            {
                                // The resolved return type is cast to NodeType, and a non-null one
                                // adds a dependency from the declaring type.
                                nm.ReturnType = (NodeType)Repository.ResolveType(((NodeMethodAnalyzed)member).unresolvedreturn, false, false, "");
                                if (nm.ReturnType != null)
                                    nm.m_Parent.AddNodeThatIUse(nm.ReturnType);
                            }
                            foreach (String annotation in ((NodeMethodAnalyzed)member).unresolvedannotations)
                            {
                                NodeTypeAnalyzed aname = Repository.ResolveType(annotation, false, false, "");
                                // An annotation resolving to java.lang.Deprecated marks the method
                                // as deprecated; every annotation also records the method it tags.
                                if (aname.FullName.Equals("java.lang.Deprecated"))
                                    nm.SetBooleanAttribute(BooleanAttributes1.IsDeprecated);
                                aname.SetBooleanAttribute(BooleanAttributes1.IsAnnotationUsed);
                                aname.SetBooleanAttribute(BooleanAttributes1.IsAnnotation);
                                aname.AddNodeThatITagAsAttribute(nm);
                                if (nm.m_Parent != null && aname != null) nm.m_Parent.AddNodeThatIUse(aname);

                            }


                            foreach (String annotation in ((NodeMethodAnalyzed)member).unresolvedclasses)
                            {
                                NodeBase aname = Repository.ResolveType(annotation, false, false, "");
                                if (aname != null) nm.m_Parent.AddNodeThatIUse(aname);
                            }
                            foreach (DependencyInfo types in ((NodeMethodAnalyzed)member).unresolvedtypes)
                            {
                                if (types.m_field == true)
                                {
                                    // Field accesses are built from the recorded opcode, owner,
                                    // name and descriptor; the last argument true asks for a field
                                    // node.
                                    NodeFieldAnalyzed memberVisited = (NodeFieldAnalyzed)InstructionBuilder.GetDependency(types.m_opcode, types.m_owner, types.m_name, types.m_desc, 0, true);
                                    if (member != null)
                                    {
                                        nm.AddNodeThatIUse(memberVisited);
                                        if (memberVisited.m_Parent != null)
                                            nm.m_Parent.AddNodeThatIUse(memberVisited.m_Parent);
                                        // A write to a field of the method's own type marks the
                                        // method as writing same-type static or instance state.
                                        if ((types.m_opcode == Opcodes.PUTSTATIC || types.m_opcode == Opcodes.PUTFIELD) && memberVisited.m_Parent == nm.m_Parent)
                                        {
                                            if (memberVisited.IsStatic)
                                                nm.SetBooleanAttribute(BooleanAttributes1.HasStaticWriteAccessOnFieldOfSameTypeDecl);
                                            else
                                                nm.SetBooleanAttribute(BooleanAttributes1.HasInstanceWriteAccessOnFieldOfSameTypeDecl);
                                        }
                                        if (types.m_opcode == Opcodes.PUTSTATIC || types.m_opcode == Opcodes.PUTFIELD)
                                            memberVisited.AddMethodThatWriteMe(nm);
                                        // Reads of a field mark the method as a getter when its
                                        // name matches; writes mark it as a setter.
                                        if ((types.m_opcode != Opcodes.PUTSTATIC) && (types.m_opcode != Opcodes.PUTFIELD))
                                            isGetter(types.m_name, nm);
                                        if (types.m_opcode == Opcodes.PUTSTATIC || types.m_opcode == Opcodes.PUTFIELD)
                                            isSetter(types.m_name, nm);
                                    }
                                }
                                else
                                {
                                    // Non-field references, such as method calls, may resolve to
                                    // any node kind; null results are skipped.
                                    NodeBase other = InstructionBuilder.GetDependency(types.m_opcode, types.m_owner, types.m_name, types.m_desc, 0, false);
                                    if (other != null)
                                    {
                                        nm.AddNodeThatIUse(other);
                                        if (other.m_Parent != null)
                                            nm.m_Parent.AddNodeThatIUse(other.m_Parent);
                                    }
                                }
                            }
                        }
                    }
                    // Fields add their declared type and annotations as dependencies of the owning
                    // type.
                    if (member != null && member is NodeFieldAnalyzed && member.m_Parent != null && member.m_Parent is NodeTypeAnalyzed)
                    {
                        NodeFieldAnalyzed memberVisited = (NodeFieldAnalyzed)member;
                        if (memberVisited.IsOfType != null)
                            t.AddNodeThatIUse(memberVisited.IsOfType);
                        if (memberVisited.annotaions != null)
                        {
                            foreach (String annotation in memberVisited.annotaions)
                            {
                                NodeTypeAnalyzed aname = Repository.ResolveType(annotation, false, false, "");
                                if (aname.FullName.Equals("java.lang.Deprecated"))
                                    memberVisited.SetBooleanAttribute(BooleanAttributes1.IsDeprecated);
                                aname.SetBooleanAttribute(BooleanAttributes1.IsAnnotationUsed);
                                aname.SetBooleanAttribute(BooleanAttributes1.IsAnnotation);
                                aname.AddNodeThatITagAsAttribute(memberVisited);
                                if (memberVisited.m_Parent != null && aname != null) memberVisited.m_Parent.AddNodeThatIUse(aname);
                            }
                        }

                    }
                }
            }




        }
    }
    /// <summary>
    /// Lists jar files directly inside each directory, without descending into subfolders; the
    /// ".jar" test is case-sensitive and project jars are matched by exact full path.
    /// </summary>
    private List<String> getFrameworkLibrariesURLs(List<string> projectJars, List<String> directories)
    {
        List<string> arrayList = new List<string>();
        // The counter i holds the count once at loop start, so entries added to directories
        // during the loop are not visited.
        for (int i = directories.Count, j = 0; j < i; j++)
        {
            String str = directories[j];
            DirectoryInfo fi = new DirectoryInfo(str);
            if (fi.Exists)
            {
                FileInfo[] infos = fi.GetFiles();
                for (int k = infos.Length, l = 0; l < k; l++)
                {
                    FileInfo url = infos[l];
                    // Jars that are themselves analysed projects are left out so their classes are
                    // not resolved as framework classes.
                    if (url.Extension == ".jar" && !projectJars.Contains(url.FullName))
                        arrayList.Add(url.FullName);
                }
            }
        }
        return arrayList;
    }

    /// <summary>
    /// A directory is checked first; otherwise the kind comes from file name or extension, and last
    /// a folder holding Eclipse workspace metadata counts as Eclipse.
    /// </summary>
    public static AssemblyKind GetKind(string path)
    {
        // For example, an existing folder named "lib.jar" is isDirectory, while a file
        // "C:\p\pom.xml" is IsMaven.
        if (Directory.Exists(path))
            return AssemblyKind.isDirectory;
        IAbsoluteFilePath? filepath = path.ToAbsoluteFilePath();
        // .jar and .war are compared without case, .ear and .apk only in lower case.
        if (filepath.FileExtension.ToLower() == ".jar" || filepath.FileExtension.ToLower() == ".war" || filepath.FileExtension == ".ear" || filepath.FileExtension == ".apk")
            return AssemblyKind.IsJar;
        if (filepath.FileName == "workspace.xml" || filepath.FileExtension == ".iml" || filepath.FileExtension == ".ipr")
        {
            return AssemblyKind.IsIntellij;
        }
        if (filepath.FileName == ".project")
        {
            return AssemblyKind.IsEclipse;
        }
        if (filepath.FileName == "project.properties")
        {
            return AssemblyKind.isNetBeans;
        }
        if (filepath.FileName == "pom.xml")
        {
            return AssemblyKind.IsMaven;
        }
        // This last test runs on a path that is not an existing directory, looking for Eclipse
        // workspace metadata below it.
        if (Directory.Exists(filepath.ToString() + "\\.metadata\\.plugins\\org.eclipse.core.resources\\.projects"))
            return AssemblyKind.IsEclipse;
        return AssemblyKind.IsNone;
    }


    /// <summary>
    /// Converts an Android package into a jar with dex2jar under OutputFolder/Android, naming the
    /// jar from this class's HashWithMD5 of the package path, and returns that path even when the
    /// conversion fails. The tool's jars are listed from the product's Tools folder, and
    /// Directory.GetFiles throws if that folder is missing.
    /// </summary>
    private string GetGeneratedJar(String assemblyPath)
    {

        String OutPutDir = s_pIn.OutputFolder + "/Android";
        String productdir = GetExecutingDirectory();
        String java_bin = productdir + "/SourceAnalyzer/jre/bin";
        if (OperatingSystem.IsMacOS())
            java_bin = productdir + "/SourceAnalyzer/plugins/org.eclipse.justj.openjdk.hotspot.jre.full.macosx.aarch64_17.0.5.v20221102-0933/jre/bin"; // MAC
        String dex2jar = productdir + "\\Tools\\dex2jar\\lib";
        String result = OutPutDir + "//" + HashWithMD5(assemblyPath) + ".jar";
        String[] jars = Directory.GetFiles(dex2jar, "*.jar");
        String convertion = "";
        foreach (string j in jars)
        {
            // The classpath is built with ';' separators and starts with an empty entry.
            convertion = convertion + ";" + j;

        }

        try
        {
            if (Directory.Exists(s_pIn.OutputFolder.ToString()))
            {
                if (!Directory.Exists(OutPutDir))
                {
                    Directory.CreateDirectory(OutPutDir);

                }
            }
        }
        catch (Exception e)
        {

        }
        ProcessStartInfo startInfo = new ProcessStartInfo();
        Process process = new Process();
        startInfo.FileName = java_bin + "/java.exe";
        if (!OperatingSystem.IsWindows())
            startInfo.FileName = java_bin + "/java";
        // The JVM is started with a 512 MB initial and a 1024 MB maximum heap.
        startInfo.ArgumentList.Add("-Xms512m");
        startInfo.ArgumentList.Add("-Xmx1024m");
        startInfo.ArgumentList.Add("-cp");
        startInfo.ArgumentList.Add(convertion);
        startInfo.ArgumentList.Add("com.googlecode.dex2jar.tools.Dex2jarCmd");
        startInfo.ArgumentList.Add(assemblyPath);
        startInfo.ArgumentList.Add("-o");
        startInfo.ArgumentList.Add(result);
        startInfo.ArgumentList.Add("--force");
        startInfo.UseShellExecute = false;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo = startInfo;
        process.EnableRaisingEvents = true;
        try
        {
            process.Start();
            // The conversion is awaited with no time limit.
            process.WaitForExit();
        }
        catch (Exception e)
        {
            Console.WriteLine("Error when parsing: due to : " + e.Message);

        }
        return result;
    }

    /*
     * Read folder's index file if it exists and match to each class its corresponding java file
     */
    private Dictionary<String, String> ReadIndexFile(String indexfile)
    {
        // Maps each generated file name, relative to the parse output folder, to the source file
        // it came from. A missing index gives an empty map; a file element without a path
        // attribute throws on ToLower, and the catch then keeps only the entries read before it.
        // Keys of JavaSourceAnalyzer.mappedFiles are looked up in lower case with forward slashes.
        Dictionary<String, String> indexFilenames = new Dictionary<String, String>();
        if (File.Exists(indexfile))
        {
            StreamReader sr = new StreamReader(indexfile, System.Text.Encoding.UTF8);
            XmlTextReader reader = new XmlTextReader(sr);
            reader.XmlResolver = null;
            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == "file")
                            {
                                String relName = reader.GetAttribute("name");
                                String file = reader.GetAttribute("path");
                                // If the preprocessing produced out-of-source files,
                                // map all these references to the original file
                                if (JavaSourceAnalyzer.mappedFiles.ContainsKey(file.ToLower().Replace("\\", "/")))
                                    indexFilenames[relName] = (JavaSourceAnalyzer.mappedFiles[file.ToLower().Replace("\\", "/")]);
                                else
                                    indexFilenames[relName] = (file);
                            }

                            break;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                sr.Close();
                sr.Dispose();
                reader.Close();
            }
        }
        return indexFilenames;
    }

    /// <summary>
    /// JavaSourceAnalyzer preprocesses the projects' sources into the SourcesParsed folder with an
    /// index.xml; each indexed file is then parsed by SourceFileParser into the project that owns
    /// its original source. Any exception ends the loop and is swallowed, leaving the files parsed
    /// so far in place.
    /// </summary>
    public void AnalyzeSources(List<NodeAssemblyAnalyzed> assemblies)
    {
        try
        {
            String productdir = GetExecutingDirectory();
            String OutPutDir = s_pIn.OutputFolder + "/SourcesParsed";

            try
            {
                // Parsed output from an earlier run is removed first so stale files are not
                // indexed again.
                Directory.Delete(OutPutDir, true);
            }
            catch (Exception it)
            {
            }
            if (!Directory.Exists(OutPutDir))
            {
                Directory.CreateDirectory(OutPutDir);
            }

            JavaSourceAnalyzer analyzer = new JavaSourceAnalyzer(s_pIn.Excludedes);

            // AnalyzeDirectory also fills filesperproject, keyed by lower-case, forward-slash
            // original paths, which decides the owning project below.
            analyzer.AnalyzeDirectory(assemblies, OutPutDir, productdir, directories);

            String indexfile = OutPutDir + "/index.xml";
            if (File.Exists(indexfile))
            {
                Dictionary<String, String> indexFilenames = ReadIndexFile(indexfile);
                foreach (String relName in indexFilenames.Keys)
                {
                    // Only generated files whose source belongs to an analysed project are parsed.
                    if (analyzer.filesperproject.ContainsKey(indexFilenames[relName].ToLower().Replace("\\", "/")))
                    {
                        NodeAssemblyAnalyzed assembly = analyzer.filesperproject[indexFilenames[relName].Replace("\\", "/").ToLower()];
                        String filename = OutPutDir + "/" + relName;
                        SourceFileParser source = new SourceFileParser();
                        // The parser gets this provider, so parsing code can call back into it.
                        source.m_ProviderImpl = this;
                        NodeTypeAnalyzed parent = source.Parse(filename, assembly, s_pIn, indexFilenames[relName]);
                        allfiles.Add(indexFilenames[relName]);
                        // filesByProject keys are lower-cased backslash paths from formatFile, and
                        // every report lookup must use the same form.
                        filesByProject[formatFile(indexFilenames[relName])] = assembly;
                        if (parent != null)
                        {
                            parent.SetAssemblyParent(assembly);
                            // Comment lines of each top-level parse result are added to the
                            // project's running total.
                            assembly.SetNbLinesOfComment((assembly.NbLinesOfComment + parent.NbLinesOfComment));
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
         
        }
    }


    /// <summary>
    /// Only sets the static currentAssembly to the given library; any exception is swallowed.
    /// </summary>
    public void AnalyzeLib(NodeAssemblyAnalyzed assembly)
    {

        try
        {
            currentAssembly = assembly;
        }
        catch (Exception e)
        {

        }
        
    }

    public NodeTypeAnalyzed AnalyzeClass(NodeAssemblyAnalyzed assembly, NodeTypeAnalyzed type)
    {
        NodeTypeAnalyzed result = null;
        return result;
    }
    /// <summary>
    /// Holders without a name are skipped; each named one is copied into a CodeRuleAttribute with
    /// its active, critical and report-display switches.
    /// </summary>
    private void fillCQLQueries()
    {
        foreach (CQLConstraintHolder cql in Repository.cqlQueries)
        {
            if (cql.name != null)
            {
                CodeRuleAttribute ca = new CodeRuleAttribute(cql.query);
                ca.Active = cql.active;
                ca.DisplayListInReport = cql.displayListInReport;
                ca.DisplaySelectionViewInReport  = cql.displaySelectionViewInReport;
                ca.IsCriticalRule = cql.isCriticalRule;
                pCqlQueries.Add(ca, cql.element);
            }
        }
    }
    /// <summary>
    /// Every type without an owning project gets one before source files are searched, so
    /// IsInFrameworkProject below is settled for each type.
    /// </summary>
    public void resolveMissingLibsAndSourceFiles()
    {
        // Two pseudo projects are resolved from fixed paths chosen by operating system: one for
        // primitive types and one, named Externals, for types found in no jar. Every class is then
        // given a project, and only application types with no declaring file trigger a disk
        // search.
        String filename = "c:\\JavaPrimitiveTypes";
        if (!OperatingSystem.IsWindows())
            filename = "/home/JavaPrimitiveTypes";
        NodeAssemblyAnalyzed prmitives = Repository.ResolveLib(filename);
        String filename1 = "c:\\Externals.jar";
        if (!OperatingSystem.IsWindows())
            filename1 = "/home/Externals.jar";
        NodeAssemblyAnalyzed missings = Repository.ResolveLib(filename1);
        // The primitives and Externals projects are flagged as framework so their types are
        // treated as library types.
        prmitives.SetBooleanAttribute(BooleanAttributes2.IsFrameworkProject);
        missings.SetBooleanAttribute(BooleanAttributes2.IsFrameworkProject);
        bool hasNew = false;

        // getAllClasses is called with false here, while DetectDependencies and
        // DetectDepenciesBetweenProjects pass true.
        foreach (NodeTypeAnalyzed t in Repository.getAllClasses(false))
        {

            resolveLibIfNecessary(t, prmitives, missings);

            if (!t.IsInFrameworkProject)
            {

                // Only application types whose declaring file is still unknown are searched for on
                // disk.
                if (t.Declfile == null)
                {
                    if (ResolveSourceFile(t))
                    {
                        hasNew = true;
                    }
                }
            }
        }
    }

    private bool ResolveSourceFile(NodeTypeAnalyzed type)
    {
        // For "a.b.C", ss is {"a","b","C"}: for each search directory d the folders d\a and d\a\b
        // are checked through sourceMap, then d\a\b\C.java is tried. A name without dots skips the
        // folder checks and tries d\C.java directly. Exceptions end the search and are swallowed.
        String[] ss = type.FullName.Split('.');

        // A type a.b.C is looked for as "a\b\C.java" under each known directory, as in
        // "dir\a\b\C.java".
        String filePath = type.FullName.Replace('.', '\\') + ".java";

        bool fileFound = false;

        try
        {


            foreach (String pp in directories)
            {


                bool found = true;
                String path = pp;
                if (ss.Length > 1)
                {
                    for (int i = 0; i < ss.Length - 1; i++)
                    {
                        path = path + "\\" + ss[i];
                        // sourceMap caches whether each package folder exists, so a missing folder
                        // is probed on disk only once for all types of that package.
                        if (sourceMap.ContainsKey(path) && sourceMap[path] == false)
                        {
                            found = false;
                            break;
                        }
                        if (!sourceMap.ContainsKey(path))
                        {

                            DirectoryInfo fi = new DirectoryInfo(path);
                            if (fi.Exists)
                                sourceMap[path] = true;
                            else
                            {
                                sourceMap[path] = false;
                                found = false;
                            }
                        }
                    }
                }

                // The first directory that holds the file wins and the search stops there.
                if (found)
                {
                    String file = pp + "\\" + filePath;
                    FileInfo fin = new FileInfo(file);
                    if (fin.Exists)
                    {
                        // A found file is recorded in allfiles and, when the type has a project,
                        // in filesByProject and dirsByProject, so reports on it and PMD runs on
                        // its folder reach that project.
                        allfiles.Add(file);
                        if (type.GetAssemblyParent() != null)
                        {
                            filesByProject[formatFile(file)] = type.GetAssemblyParent();
                            if (!dirsByProject.ContainsKey(type.GetAssemblyParent()) || dirsByProject[type.GetAssemblyParent()] == null)
                                dirsByProject[type.GetAssemblyParent()] = new HashSet<string>();
                            if (!dirsByProject[type.GetAssemblyParent()].Contains(pp))
                                dirsByProject[type.GetAssemblyParent()].Add(pp);
                             
                        }

                        // The first source root found for a project is kept as its src attribute
                        // in the Sonar export.
                        if (!sources.ContainsKey(type.GetAssemblyParent()))
                        {
                            NodeAssemblyAnalyzed assembly = type.GetAssemblyParent();
                            sources[assembly] = pp;

                        }
                        type.handleSourceFile(file, type.GetAssemblyParent());

                        break;
                    }

                }


            }
        }
        catch (Exception ex)
        {

        }
        // fileFound is never set to true here, so callers always receive false.
        return fileFound;
    }

    // process JavaNCSS xml output then update method metrics
    public void ParseJavaNcssXml(String xml, NodeTypeAnalyzed type, string path)
    {
        // Every class element in the text is applied to the one given type: a top-level type takes
        // each element's comment count in turn and the project total grows with each. Each method
        // element is matched to a method of the type by findMatchingMethodWithHeuristics, and
        // unmatched ones are ignored.
        XDocument doc = XDocument.Parse(xml);

        foreach (XElement classElem in doc.Descendants("class"))
        {
            String className = classElem.Element("name")?.Value;
            // Comment count falls back from javadocs to single-line to multi-line comments and is
            // 0 when none is present.
            uint classComments = (uint)((int?)classElem.Element("javadocs")
                                ?? (int?)classElem.Element("singlecomments")
                                ?? (int?)classElem.Element("multicomments")
                                ?? 0);
            // Only a top-level type stores class comments and adds them to its project total.
            if (!type.IsNested)
            {
                type.SetNbLinesOfComment(classComments);
                type.GetAssemblyParent().SetNbLinesOfComment((type.GetAssemblyParent().NbLinesOfComment + classComments));
            }

            foreach (XElement methodElem in classElem.Descendants("method"))
            {
                String methodName = methodElem.Element("name")?.Value;
                NodeMethodAnalyzed methodPojo = type.findMatchingMethodWithHeuristics(methodName);
                if (methodPojo != null)
                {
                    FunctionMetric fm = new FunctionMetric();
                    // A missing ncss or ccn element counts as 0; a non-numeric one makes the int?
                    // conversion throw.
                    fm.ncss = (int?)methodElem.Element("ncss") ?? 0;
                    fm.ccn = (int?)methodElem.Element("ccn") ?? 0;
                    methodPojo.SetSourceMetrics(fm, type.GetAssemblyParent());

                }
            }
        }
    }
    /// <summary>
    /// Runs JavaNCSS with the bundled JRE, writing to a report under Plugins/Javancss named from
    /// the hash of the lower-cased source path, and returns that report path whether or not the run
    /// succeeded.
    /// </summary>
    public String RunJavaNcss(String sourcePath)
    {
        String productdir = GetExecutingDirectory();
        String java_bin = productdir + "/SourceAnalyzer/jre/bin";
        if (OperatingSystem.IsMacOS())
            java_bin = productdir + "/SourceAnalyzer/plugins/org.eclipse.justj.openjdk.hotspot.jre.full.macosx.aarch64_17.0.5.v20221102-0933/jre/bin"; // MAC
        String OutPutDir = s_pIn.OutputFolder + "/Plugins/Javancss";
        try
        {
            // create the 'Plugins' folder , that will contains PMD, checkstyle and findbugs results.
            if (Directory.Exists(s_pIn.OutputFolder.ToString()))
            {
                // first create 'Plugins'  directory
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins");
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/Javancss");
                }
                if (!Directory.Exists(s_pIn.OutputFolder.ToString() + "/Plugins/Javancss"))
                {
                    Directory.CreateDirectory(s_pIn.OutputFolder.ToString() + "/Plugins/Javancss");

                }
            }
        }
        catch (Exception e)
        {

        }
        String PmdXML = Tools.HashWithMD5(sourcePath.ToLower());
        PmdXML = OutPutDir + "\\" + PmdXML + ".xml";
        try
        {
            File.Delete(PmdXML);
        }
        catch (Exception e)
        {

        }
        // The JavaNCSS arguments are one string whose quotes enclose both the jar path and the
        // flags, and no source path is passed.
        String pars = "-jar \"" + productdir + "\\Plugins\\javancss.jar -xml  \"" + PmdXML;
        ProcessStartInfo startInfo = new ProcessStartInfo();
        Process process = new Process();
        startInfo.FileName = java_bin + "/java.exe";
        if (!OperatingSystem.IsWindows())
            startInfo.FileName = java_bin + "/java";
        startInfo.Arguments = pars;
        startInfo.UseShellExecute = false;
        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo = startInfo;
        process.EnableRaisingEvents = true;
        try
        {
            process.Start();
            // JavaNCSS is given 40 minutes and then killed.
            process.WaitForExit(2400000); // timeout 40 minutes
            if (!process.HasExited)
                process.Kill();
        }
        catch (Exception e)
        {
            Console.WriteLine("Error when parsing: due to : " + e.Message);

        }

        return PmdXML;


    }
    /// <summary>
    /// A path that is not an existing file returns at once, with no process started.
    /// </summary>
    public void SourceInfos(NodeTypeAnalyzed type, String path)
    {
        if (!File.Exists(path)) return;

        // start java ncss process			
        String output = RunJavaNcss(path);
        ParseJavaNcssXml(output, type, path);
    }

    /// <summary>
    /// Gives a project to a type that has none: "java." types go to one JRE project, names found in
    /// fwkLibMap to their jar's project, primitive names to the primitives project, and all others
    /// to Externals. fwkLibMap must have been built by Go first. Each project is appended to list
    /// the first time it is used, and the Externals warning is logged only then.
    /// </summary>
    private void resolveLibIfNecessary(NodeTypeAnalyzed type, NodeAssemblyAnalyzed primitives, NodeAssemblyAnalyzed missing)
    {
        if (type.GetAssemblyParent() == null)
        {
            StringBuilder sb = new StringBuilder();
            String fullname = type.FullName;
            // Types under "java." are all grouped into one JRE project instead of being looked up
            // in the jar map.
            if (fullname.StartsWith("java."))
            {
                String filename = "c:\\jre\\JRE.jar";
                if (!OperatingSystem.IsWindows())
                    filename = "/home/JRE.jar";
                NodeAssemblyAnalyzed framework = Repository.ResolveLib(filename);
                framework.SetBooleanAttribute(BooleanAttributes2.IsFrameworkProject);
                if (framework != null && type != null)
                {
                    type.SetAssemblyParent(framework);
                    if (!list.Contains(framework)) list.Add(framework);
                }

            }
            else
            {
                // A type a.b.C maps to the jar entry key "a/b/C.class", the same form
                // ZipArchiveEntry.FullName uses in fwkLibMap.
                String path = fullname.Replace(".", "/");

                if (type.IsNested)
                {
                    // For a nested type only the part before '$' is kept, so "a/Outer$Inner" is
                    // looked up as "a/Outer.class".
                    int index = path.IndexOf('$');
                    if (index > 0)
                        path = path.Substring(0, index);
                }
                String path1 = sb.Append(path).Append(".class").ToString();
                // For example, "org.x.Y" is looked up as "org/x/Y.class".
                if (fwkLibMap.ContainsKey(path1))
                {
                    NodeAssemblyAnalyzed framework = Repository.ResolveLib(fwkLibMap[path1]);
                    framework.SetBooleanAttribute(BooleanAttributes2.IsFrameworkProject);
                    if (framework != null && type != null)
                    {
                        type.SetAssemblyParent(framework);
                        if (!list.Contains(framework)) list.Add(framework);
                    }

                }
                else if (Repository.primitiveDataTypes.Contains(type.FullName))
                {
                    type.SetAssemblyParent(primitives);
                    if (!list.Contains(primitives)) list.Add(primitives);
                }
                else
                {
                    // Case of missings libraries 
                    type.SetAssemblyParent(missing);
                    if (!list.Contains(missing)){
                        list.Add(missing);
                        s_pIn.AnalysisLogger.LogWarning.lz("Some external used jars are not found, the external classes are added to the project named 'Externals'.\nYou can specify the external jars paths from Project Properties panel => Code To Analyze tab");
                    }

                }
            }
        }
    }

    /// <summary>
    /// Same jar lookup as resolveLibIfNecessary, without the "java." and nested-type handling; a
    /// name missing from fwkLibMap returns null and leaves the type without a project.
    /// </summary>
    private NodeAssemblyAnalyzed resolveLibForArtificial(NodeTypeAnalyzed type)
    {
        StringBuilder sb = new StringBuilder();
        String fullname = type.FullName;

        String path = fullname.Replace(".", "/");


        String path1 = sb.Append(path).Append(".class").ToString();
        if (fwkLibMap.ContainsKey(path1))
        {
            NodeAssemblyAnalyzed framework = Repository.ResolveLib(fwkLibMap[path1]);
            framework.SetBooleanAttribute(BooleanAttributes2.IsFrameworkProject);
            if (framework != null && type != null)
            {
                type.SetAssemblyParent(framework);
                if (!list.Contains(framework)) list.Add(framework);
                return framework;
            }

        }
        return null;
    }
    public static void lookforParent()
    {
    }

    /// <summary>
    /// For each type, walks up the BaseClass chain, giving ancestors not yet visited a project when
    /// they lack one, relinking each step with SetBaseClass, and storing the number of steps as
    /// depth of inheritance.
    /// </summary>
    public void calculateDepthofInheritence()
    {
        // Repository.secondPhase is switched on before any base class is resolved below.
        Repository.secondPhase = true;
        HashSet<NodeTypeAnalyzed> types = Repository.getAllClasses(true);
        UInt16 count = 0;
        foreach (NodeTypeAnalyzed ta in types)
        {
            count = 0;
            NodeTypeAnalyzed t1 = (NodeTypeAnalyzed)ta.BaseClass;
            Dictionary<NodeTypeAnalyzed, int> marks = new Dictionary<NodeTypeAnalyzed, int>();
            // last trails t1 by one step so each resolved base can be linked back onto the type
            // that derives from it.
            NodeTypeAnalyzed last = ta;
            while (t1 != null)
            {
                // Ancestors already visited are counted but not resolved again.
                if (!t1.visited)
                {
                    NodeAssemblyAnalyzed framework = t1.GetAssemblyParent();
                    if (framework == null)
                        framework = resolveLibForArtificial(t1);
                    if (framework != null)
                    {
                        try
                        {
                            NodeTypeAnalyzed t = AnalyzeClass(framework, t1);
                            if (t1 != null) last.SetBaseClass(t1);
                        }
                        catch (Exception ex)
                        {

                        }


                    }

                }
                last = t1;
                // marks stops the walk when a base class comes up a second time, so a cyclic chain
                // ends instead of looping forever.
                if (t1 != null && !marks.ContainsKey(t1))
                {
                    marks[t1] = 1;
                    t1 = (NodeTypeAnalyzed)t1.BaseClass;
                }
                else
                    t1 = null;
                // count is the number of ancestors walked; for C : B : A it is 2 when A has no
                // base.
                count++;
            }
            ta.SetDepthOfInheritance(count);
        }
    }
    /// <summary>
    /// Each member in Repository.getAllMembers() is processed once, moving its users to the real
    /// declaration found up the base-class chain.
    /// </summary>
    public void fixInheritedMembersLinking()
    {
        List<NodeBase> members = Repository.getAllMembers();
        foreach (NodeBase nb in members)
        {
            replaceInheritedWithOriginal(nb);


        }

    }
    /*
     * replace nb by its correct member type 
     */
    private void replaceInheritedWithOriginal(NodeBase member)
    {
        // For example, with B deriving from A, a member m() of B whose lookup on B returns itself
        // is searched again on A; if A holds a non-artificial m(), each user of B.m() is made to
        // use A.m() and dropped from B.m()'s users. Only types marked visited are searched.
        NodeBase memberActual = member;

        bool found = false;
        String s = "";
        if (member is NodeFieldAnalyzed)
            s = member.m_Name;
        else if (member is NodeMethodAnalyzed)
            s = ((NodeMethodAnalyzed)member).GetRepoId();
        bool artificial = false;
        // Constructors are skipped because they are not inherited; fields are matched by name and
        // methods by repository id.
        if (!(memberActual is NodeMethodAnalyzed) || !((NodeMethodAnalyzed)memberActual).IsConstructor)
        {
            NodeTypeAnalyzed type1 = (NodeTypeAnalyzed)member.m_Parent;
            NodeTypeAnalyzed type = type1;

            // The walk starts at the member's own type and climbs base classes until a
            // non-artificial declaration other than the member itself is found.
            while (!found && type1 != null)
            {
                if (type != null && type.visited)
                {
                    if (member is NodeMethodAnalyzed)
                    {
                        memberActual = type.getMethodMemberBySignaturePattern(s, s, false);
                        if (memberActual != null)
                            artificial = ((NodeMethodAnalyzed)memberActual).isArtificial();
                    }
                    else
                    {
                        memberActual = type.getFieldMemberBySignaturePattern(s, true);
                        if (memberActual != null)
                            artificial = ((NodeFieldAnalyzed)memberActual).isArtificial();
                    }
                    if (memberActual != null && !artificial && memberActual != member)
                    {
                        // Users are copied first because the loop below removes them from
                        // m_NodesWhichUseMe.
                        List<NodeBase> list = new List<NodeBase>();
                        if (member.m_NodesWhichUseMe != null)
                        {

                            foreach (NodeBase user in member.m_NodesWhichUseMe)
                            {
                                list.Add(user);
                            }
                            foreach (NodeBase user in list)
                            {

                                // Each user is moved from the placeholder member to the real
                                // declaration, and the user's parent also gains a dependency on
                                // the declaring type.
                                if (!user.m_NodesThatIUse.Contains(memberActual))
                                {
                                    user.AddNodeThatIUse(memberActual);
                                    if (memberActual.m_Parent != null)
                                        user.m_Parent.AddNodeThatIUse(memberActual.m_Parent);
                                }
                                user.m_NodesThatIUse.Remove(member);

                                member.m_NodesWhichUseMe.Remove(user);
                            }

                        }
                        found = true;
                    }
                }
                // type1 trails type by one step; once type becomes null, the next round sets type1
                // to null and the loop ends.
                type1 = type;
                if (type1 != null)
                    type = (NodeTypeAnalyzed)type1.BaseClass;
            }
        }
    }
    /*
     * Remove unused library members
     */
    public void CleanArtificial()
    {
        // Candidates are collected first and removed in a second loop, so RemoveType does not run
        // while Repository.getAll() is being enumerated. Each node is removed through its parent,
        // which is cast to NodeTypeAnalyzed.
        List<NodeBase> todelete = new List<NodeBase>();
        foreach (NodeBase od in Repository.getAll())
        {

            // Framework nodes that nothing uses are dropped, as are artificial members of
            // application types with no users.
            if (od.IsInFrameworkProject && ((od.m_NodesWhichUseMe == null) || (od.m_NodesWhichUseMe != null && od.m_NodesWhichUseMe.Count == 0)))
            {
                todelete.Add(od);
            }
            else
            {
                if
                ((!od.IsInFrameworkProject) && ((od is NodeMethodAnalyzed) && ((NodeMethodAnalyzed)(od)).isArtificial() || (od is NodeFieldAnalyzed) && ((NodeFieldAnalyzed)(od)).isArtificial()) && ((od.m_NodesWhichUseMe == null) || (od.m_NodesWhichUseMe != null && od.m_NodesWhichUseMe.Count == 0)))
                    todelete.Add(od);
            }
        }
        // delete the useless parts.
        foreach (NodeBase o in todelete)
        {
            // Usage is checked again before removal because RemoveType runs on the parent type of
            // each node.
            if (o.m_NodesWhichUseMe == null || (o.m_NodesWhichUseMe != null && o.m_NodesWhichUseMe.Count == 0))
            {
                ((NodeTypeAnalyzed)(o.m_Parent)).RemoveType(o);

            }
        }
        todelete.Clear();
    }

    /// <summary>
    /// output is null on return.
    /// </summary>
    public PlatformIncrementalAnalysisResultCode GoIncremental(PlatformIncrementalAnalysisInput input, out PlatformIncrementalAnalysisOutput output)
    {
        output = null;
        // Incremental analysis is never done here, so callers always fall back to a full analysis.
        return PlatformIncrementalAnalysisResultCode.AnalysisFailed;
    }
}
