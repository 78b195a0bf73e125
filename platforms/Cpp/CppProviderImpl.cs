using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using ClangSharp.Interop;
using NDepend.Attributes;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Helpers.SourceCode;

namespace IxlaVel.Platform.Cpp
{
    /// <summary>
    /// The C/C++ platform: each project entry is a source folder (or a CMake compilation database, or the
    /// files a Visual Studio project lists; a solution stands for its projects)
    /// whose .c/.cpp/.h/.hpp files are parsed with libclang (ClangSharp); the declarations become
    /// types, methods and fields, and what their code uses becomes dependencies, as the Java
    /// platform builds its projects.
    /// </summary>
    public class CppProviderImpl : IPlatformAnalysis
    {
        static readonly string[] s_SourceExtensions = { ".c", ".cc", ".cpp", ".cxx", ".c++" };
        static readonly string[] s_HeaderExtensions = { ".h", ".hh", ".hpp", ".hxx", ".h++", ".inl" };

        /// <summary>
        /// libclang's package has no builtin headers (stddef.h, stdarg.h...), which the system's
        /// headers include: those of the newest clang installed (Debian's libclang-common-N-dev) are used.
        /// </summary>
        static readonly string s_ResourceDir = (Directory.Exists("/usr/lib") ? Directory.GetDirectories("/usr/lib", "llvm-*") : new string[0])
            .SelectMany(d => Directory.Exists(d + "/lib/clang") ? Directory.GetDirectories(d + "/lib/clang") : new string[0])
            .Where(d => File.Exists(d + "/include/stddef.h"))
            .OrderByDescending(d => int.TryParse(d.Substring(d.IndexOf("llvm-") + 5).Split('/')[0], out var version) ? version : 0)
            .FirstOrDefault();

        /// <summary>Every node declared in the analysed files, by the USR clang gives its declarations.</summary>
        internal readonly Dictionary<string, NodeBase> Repository = new Dictionary<string, NodeBase>();

        public PlatformAnalysisOutput Go(PlatformAnalysisInput pIn)
        {
            // InitCpp registers one instance, which every analysis runs.
            Repository.Clear();
            var projects = new List<NodeProjectForAnalysis>();
            // Code To Analyze writes the configuration chosen for a solution after its path ("s.sln??Debug|x64").
            var entries = pIn.ApplicationProjectsSimpleName.Select(e => e.Split("??")[0]).SelectMany(e => Regex.IsMatch(e, "\\.slnx?$", RegexOptions.IgnoreCase) && File.Exists(e) ? SolutionProjects(e) : new List<string> { e }).Where(e => !IsExcluded(pIn, e, null)).ToList();
            pIn.AnalysisLogger.LogAnalysisProgress.SetNbApplicationProjectsToAnalyze(entries.Count);
            using (var index = CXIndex.Create(false, false))
            {
                // Creating an index turns on libclang's crash recovery, whose signal handlers
                // replace the ones .NET turns faults into exceptions with; later faults anywhere in
                // the process then kill it ("Illegal instruction").
                clang.toggleCrashRecovery(0);
                foreach (var entry in entries)
                {
                    // "Directory:" is 10 characters. A CMake compilation database gives the files and
                    // their compile options; a Visual Studio project the files it lists; another file (a build
                    // file) stands for its folder.
                    var path = entry.StartsWith("Directory:") ? entry.Substring(10) : entry;
                    var commands = new Dictionary<string, List<string>>();
                    var listed = Regex.IsMatch(path, "\\.vcx?proj$", RegexOptions.IgnoreCase) && File.Exists(path) ? ProjectFiles(path) : null;
                    var folders = new List<string>();
                    if (File.Exists(path) && path.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                    {
                        commands = ReadCompilationDatabase(path, folders);
                        string root = CommonDirectory(commands.Keys.Append(Path.GetFullPath(path))).TrimEnd('/') + "/";
                        folders.RemoveAll(d => !(d + "/").StartsWith(root)); // include paths outside the project's root are not its code
                        path = CommonDirectory(commands.Keys);
                        if ((path + "/").StartsWith(folders[0] + "/")) // the database's folder holds the files; the build folder is then where they were compiled, unless that holds one
                            (path, folders[0]) = (folders[0], commands.Values.Select(o => Path.GetFullPath(o[1]).TrimEnd('/')).FirstOrDefault(d => !commands.Keys.Any(k => k.StartsWith(d + "/"))));
                    }
                    else if (File.Exists(path)) path = Path.GetDirectoryName(Path.GetFullPath(path));
                    if (path == null || !Directory.Exists(path))
                    {
                        pIn.AnalysisLogger.LogWarning.lz("The project {" + entry + "} is not found.");
                        continue;
                    }
                    path = Path.GetFullPath(path).TrimEnd('/', '\\');
                    pIn.AnalysisLogger.LogAnalysisProgress.AnalyzeApplicationProject(path, 1);
                    var project = new NodeCppProjectAnalyzed(path, pIn.IdGenerator);
                    AnalyzeProject(index, project, pIn, commands, folders, listed);
                    projects.Add(project);
                }
            }
            DetectDependencies(projects.Cast<NodeCppProjectAnalyzed>());
            foreach (NodeCppProjectAnalyzed project in projects)
            {
                project.SourceFiles = project.DicoSourceFiles.Values.Cast<SourceFile>().ToArray();
                foreach (var type in project.ListOfChildrenType.Cast<NodeCppTypeAnalyzed>().Where(t => t.list.Count == 0 && t.m_KindOfNode == KindOfNode.Type && t.IsStatic).ToList())
                    project.ListOfChildrenType.Remove(type); // a file holder whose functions all moved to their definitions
                foreach (NodeCppTypeAnalyzed type in project.ListOfChildrenType)
                {
                    type.SetChildren(type.list.ToArray());
                    type.TransformListOfUserUsedToArray();
                    foreach (var child in type.list) child.TransformListOfUserUsedToArray();
                }
            }
            return new PlatformAnalysisOutput(projects, new Dictionary<CodeRuleAttribute, NodeBase>(), 0, false);
        }

        public PlatformIncrementalAnalysisResultCode GoIncremental(PlatformIncrementalAnalysisInput input, out PlatformIncrementalAnalysisOutput output)
        {
            output = null;
            return PlatformIncrementalAnalysisResultCode.AnalysisFailed;
        }

        /// <summary>
        /// Parses the project's files, the sources before the headers, so a function's definition
        /// decides where it goes. A file of the compilation database gets its own options, a header
        /// those of the database's first file. A database's project is its files and the headers of
        /// their folders and include paths, but for the build folder (folders[0]: the database's, or where
        /// its files were compiled when the database is in their root; none if that holds them) inside
        /// those; a Visual Studio project is the files it lists; another project is its folder.
        /// </summary>
        void AnalyzeProject(CXIndex index, NodeCppProjectAnalyzed project, PlatformAnalysisInput pIn, Dictionary<string, List<string>> commands, List<string> folders, List<string> listed)
        {
            var roots = commands.Count == 0 ? new List<string> { project.DirectoryPath } : commands.Keys.Select(Path.GetDirectoryName).Concat(folders.Skip(1)).ToList();
            var files = (listed ?? roots.Select(d => d.TrimEnd('/')).Distinct().Where(Directory.Exists).SelectMany(d => Directory.EnumerateFiles(d, "*", SearchOption.AllDirectories).Select(Path.GetFullPath)
                    .Where(f => commands.Count == 0 || folders[0] == null || !f.StartsWith(folders[0] + "/") || Path.GetDirectoryName(f) == d || d.StartsWith(folders[0] + "/"))).Distinct())
                .Where(f => s_SourceExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()) || s_HeaderExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .Where(f => !IsExcluded(pIn, null, f) && (commands.Count == 0 || commands.ContainsKey(f) || s_HeaderExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())))
                .OrderBy(f => s_SourceExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()) ? 0 : 1).ThenBy(f => f, StringComparer.Ordinal)
                .ToList();
            // A folder with C sources and no C++ ones is a C project: its headers are read as C.
            bool isC = files.Any(f => Path.GetExtension(f).ToLowerInvariant() == ".c") && !files.Any(f => Path.GetExtension(f).ToLowerInvariant() is ".cc" or ".cpp" or ".cxx" or ".c++" or ".hpp" or ".hh" or ".hxx" or ".h++");
            var args = new List<string>();
            foreach (var dir in pIn.DirsWhereToFindProjects ?? new List<NDepend.Path.IAbsoluteDirectoryPath>()) args.Add("-I" + dir);
            args.Add("-I" + project.DirectoryPath);
            if (s_ResourceDir != null) args.AddRange(new[] { "-resource-dir", s_ResourceDir });
            string standard = "-std=" + (pIn.CppStandard ?? "C++17").ToLowerInvariant();
            pIn.AnalysisLogger.LogAnalysisProgress.AnalyzeSourceFiles();
            foreach (var file in files)
            {
                bool fileIsC = Path.GetExtension(file).ToLowerInvariant() == ".c" || (isC && Path.GetExtension(file).ToLowerInvariant() == ".h");
                var fileArgs = new List<string> { "-x", fileIsC ? "c" : "c++" };
                if (!commands.TryGetValue(file, out var options)) options = commands.Values.FirstOrDefault();
                if (!fileIsC && (options == null || !options.Any(o => o.StartsWith("-std=")))) fileArgs.Add(standard);
                if (options != null) fileArgs.AddRange(options);
                fileArgs.AddRange(args);
                new CppSourceFileParser(this, project, pIn).Parse(index, file, fileArgs.ToArray());
            }
            uint comments = 0;
            foreach (var file in project.DicoSourceFiles.Keys) comments += (uint)CppSourceFileParser.CommentLines(File.ReadAllText(file)).Count(c => c);
            project.SetNbLinesOfComment(comments);
        }

        /// <summary>
        /// Reads a CMake compilation database (compile_commands.json): for each file, the options
        /// that tell how to preprocess it (-I, -D, -U, -std, -isystem, -iquote, -include), run in the
        /// entry's directory (relative to the database's folder); and the database's folder, then the
        /// include paths (-I).
        /// </summary>
        static Dictionary<string, List<string>> ReadCompilationDatabase(string path, List<string> folders)
        {
            folders.Add(Path.GetDirectoryName(Path.GetFullPath(path)));
            var commands = new Dictionary<string, List<string>>();
            using (var document = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var entry in document.RootElement.EnumerateArray())
                {
                    string directory = Path.Combine(folders[0], entry.GetProperty("directory").GetString());
                    var arguments = entry.TryGetProperty("arguments", out var list) ? list.EnumerateArray().Select(a => a.GetString()).ToList()
                        : Regex.Matches(entry.GetProperty("command").GetString(), "\"((?:\\\\.|[^\"])*)\"|(\\S+)").Select(m => (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).Replace("\\\"", "\"")).ToList();
                    var options = new List<string> { "-working-directory", directory };
                    for (int i = 1; i < arguments.Count; i++)
                    {
                        string a = arguments[i];
                        if (a is "-isystem" or "-iquote" or "-include" or "-I" or "-D" or "-U" && i + 1 < arguments.Count) options.AddRange(new[] { a, arguments[++i] });
                        else if (a.StartsWith("-I") || a.StartsWith("-D") || a.StartsWith("-U") || a.StartsWith("-std=")) options.Add(a);
                    }
                    folders.AddRange(options.Select((o, k) => o == "-I" ? options[k + 1] : o.StartsWith("-I") ? o.Substring(2) : null).Where(d => d != null).Select(d => Path.GetFullPath(Path.Combine(directory, d))));
                    commands[Path.GetFullPath(Path.Combine(directory, entry.GetProperty("file").GetString()))] = options;
                }
            }
            return commands;
        }

        /// <summary>The C/C++ projects (.vcxproj, .vcproj) of a solution: its Project(...) lines (.sln) or Project elements (.slnx), full from its folder.</summary>
        internal static List<string> SolutionProjects(string solution) =>
            Regex.Matches(File.ReadAllText(solution), "(?:^Project\\(.*?\\)\\s*=\\s*\"[^\"]*\"\\s*,\\s*|<Project\\s[^>]*?\\bPath=)\"([^\"]+\\.vcx?proj)\"", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                .Select(m => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(solution)), m.Groups[1].Value.Replace('\\', '/')))).ToList();

        /// <summary>The existing files a Visual Studio project lists: ClCompile and ClInclude (.vcxproj), File (.vcproj).</summary>
        static List<string> ProjectFiles(string project) =>
            System.Xml.Linq.XDocument.Load(project).Descendants().Select(e => (string)(e.Name.LocalName is "ClCompile" or "ClInclude" ? e.Attribute("Include") : e.Name.LocalName == "File" ? e.Attribute("RelativePath") : null))
                .Where(f => f != null).Select(f => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(project)), f.Replace('\\', '/')))).Where(File.Exists).Distinct().ToList();

        /// <summary>The deepest folder holding every file, or null for none.</summary>
        static string CommonDirectory(IEnumerable<string> files)
        {
            string common = null;
            foreach (var file in files)
            {
                var dir = Path.GetDirectoryName(file);
                common ??= dir;
                while (!(dir + "/").StartsWith(common.TrimEnd('/') + "/")) common = Path.GetDirectoryName(common);
            }
            return common;
        }

        /// <summary>The exclusions: File:, Folder:, Regex: (any case; on file paths) and Project: (on project entries, by path or file name without extension).</summary>
        static bool IsExcluded(PlatformAnalysisInput pIn, string project, string file)
        {
            foreach (var exclude in pIn.Excludedes)
            {
                int colon = exclude.IndexOf(':');
                if (colon < 0) continue;
                string kind = exclude.Substring(0, colon), value = exclude.Substring(colon + 1);
                if (project != null ? kind == "Project" && (project == value || project.EndsWith(value) || Path.GetFileNameWithoutExtension(project) == value)
                    : kind == "File" ? Path.GetFullPath(file) == Path.GetFullPath(value)
                    : kind == "Folder" ? Path.GetFullPath(file).StartsWith(Path.GetFullPath(value).TrimEnd('/', '\\') + Path.DirectorySeparatorChar)
                    : kind.Equals("Regex", StringComparison.OrdinalIgnoreCase) && Regex.IsMatch(file, value))
                    return true;
            }
            return false;
        }

        /// <summary>Turns the USRs the parser recorded into edges: base classes, and what types, methods and fields use and write.</summary>
        void DetectDependencies(IEnumerable<NodeCppProjectAnalyzed> projects)
        {
            foreach (var type in projects.SelectMany(p => p.ListOfChildrenType).Cast<NodeCppTypeAnalyzed>())
            {
                foreach (var usr in type.baseUsrs)
                {
                    if (!(Repository.TryGetValue(usr, out var node) && node is NodeType baseType)) continue;
                    if (type.BaseClass == null) type.SetBaseClass(baseType);
                    else type.AddInterfaceThatIImplement(baseType);
                    type.AddNodeThatIUse(baseType);
                }
                foreach (var usr in type.usedUsrs) if (Repository.TryGetValue(usr, out var node)) type.AddNodeThatIUse(node);
                foreach (var member in type.list)
                {
                    var usrs = (member as NodeCppMethodAnalyzed)?.usedUsrs ?? (member as NodeCppFieldAnalyzed)?.usedUsrs ?? new List<string>();
                    foreach (var usr in usrs) if (Repository.TryGetValue(usr, out var node)) member.AddNodeThatIUse(node);
                    if (!(member is NodeCppMethodAnalyzed method)) continue;
                    foreach (var usr in method.writtenUsrs)
                    {
                        if (!(Repository.TryGetValue(usr, out var node) && node is NodeField field)) continue;
                        field.AddMethodThatWriteMe(method);
                        if (field.m_Parent == method.m_Parent)
                            method.SetBooleanAttribute(field.IsStatic ? BooleanAttributes1.HasStaticWriteAccessOnFieldOfSameTypeDecl : BooleanAttributes1.HasInstanceWriteAccessOnFieldOfSameTypeDecl);
                    }
                }
            }
        }
    }
}
