/*
 * NodeAssemblyAnalyzed models one analyzed project folder as an NDepend project node. The
 * constructor gives it its name, project path, the AssemblyHashComputer result for a desc.xml
 * inside the folder, and a fresh id. AddEdge counts file-to-file edges in FilesDependencies.
 * GetClassFromDiagnostics creates one artificial stub type, __Violations.__ExternalIssues, on its
 * first call and returns that same type afterwards. Once types are added, firstPass and then
 * secondPass run over the child types. secondPass ends by gathering the distinct source files of
 * all types into SourceFiles.
 */
using Mono.Cecil;
using Mono.Cecil.Cil;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.DuringAnalysis;
using NDepend.Path;
using NDepend;
using System;
using System.Collections.Generic;
using System.IO;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class NodeAssemblyAnalyzed : NodeProjectForAnalysis
    {
        /// <summary>
        /// Keyed by source path; the inner map holds, for each destination path, how many times
        /// AddEdge recorded that edge.
        /// </summary>
        public Dictionary<string, Dictionary<string, int>> FilesDependencies = new Dictionary<string, Dictionary<string, int>>();
        public IDictionary<string, SourceFileAnalyzed> DicoSourceFiles = new Dictionary<string, SourceFileAnalyzed>();
        public HashSet<NodeTypeAnalyzed> artificialtypes = new HashSet<NodeTypeAnalyzed>();
        public List<string> sources = new List<string>();
        private NodeTypeAnalyzed m_ExternalIssues=null;
        public AssemblyKind kind;
        public string outputFolder;

        private string m_DirectoryPath;
        private string m_HashPath;

        public string DirectoryPath
        {
            get { return m_DirectoryPath; }
            // Setting the path also recomputes HashPath from it, which keeps the two in step;
            // assigning HashPath afterwards overrides that value.
            set { m_DirectoryPath = value; m_HashPath = Tools.HashWithMD5(m_DirectoryPath); }
        }
        public string HashPath
        {
            get { return m_HashPath; }
            set { m_HashPath = value; }
        }
        public List<string> externalJars = new List<string>();


        public NodeAssemblyAnalyzed(String assemblypath)
        {
            String k = assemblypath;
            DirectoryPath = k;         
            DirectoryInfo p = new DirectoryInfo(k);
  
            kind = AssemblyKind.isDirectory;
            // A path whose last segment is .project names the project after the folder that holds
            // it; any other path uses its own last segment.
            m_Name = p.Name == ".project" ? p.Parent.Name : p.Name;

            IAbsoluteDirectoryPath directoryOfPotentialJarFile = PathHelpers.ToAbsoluteDirectoryPath(k);
            IAbsoluteFilePath pact = directoryOfPotentialJarFile.GetChildFileWithName("desc.xml");
            

            base.SetProjectFilePath(PathHelpers.ToAbsoluteFilePath(assemblypath));
            base.SetMainModuleFileHash(AssemblyHashComputer.Go(pact));
            m_KindOfNode = KindOfNode.Assembly;
           
            // Ids come from the provider's shared generator, so they do not collide with ids given
            // to source files below.
            m_Id = (int)global::GalroRix.CodeStructureContainer.JavaProvider.JavaProviderImpl.s_pIn.IdGenerator.GetNew();
       
            base.SetVersion(new Version(1, 0));
            base.SetLanguageType(DocumentLanguage.Cpp);
            base.SetSourceFound(true);
        }

        public NodeTypeAnalyzed GetClassFromDiagnostics()
        {
            String className = "__ExternalIssues";

            //check if we have already the external types

            if (m_ExternalIssues == null)
            {
                // Built only once; later calls return this same instance, so all diagnostics share
                // one type and one declaration position.
                m_ExternalIssues = new NodeTypeAnalyzed("__Violations."+className, "");
                m_ExternalIssues.SetBooleanAttribute(BooleanAttributes1.IsPublic);
                m_ExternalIssues.SetBooleanAttribute(BooleanAttributes1.IsStub);
                m_ExternalIssues.SetBooleanAttribute(BooleanAttributes1.IsArtificial);
                SourceFileAnalyzed f = null;
                // The diagnostics file is keyed by a fixed path that depends only on the OS. It is
                // reused from DicoSourceFiles when already present, so it gets its id only once.
                String fname = "c:\\diags";
                if (!OperatingSystem.IsWindows())
                    fname = "/home/diags";
                if (DicoSourceFiles.ContainsKey(fname))
                    f = (SourceFileAnalyzed)DicoSourceFiles[fname];
                else
                {
                    f = new SourceFileAnalyzed(PathHelpers.ToAbsoluteFilePath(fname), DocumentLanguage.Cpp);
                    
                    f.Id = global::GalroRix.CodeStructureContainer.JavaProvider.JavaProviderImpl.s_pIn.IdGenerator.GetNew();
                    DicoSourceFiles[fname] = f;
                }
                PositionInSourceFile position = new PositionInSourceFile(f, 0, 0);
                m_ExternalIssues.AddSourceFileDecl(position);
                m_ExternalIssues.SetAssemblyParent(this);
            }

           return m_ExternalIssues;
        }

        public void SetExternalJars(IList<NDepend.Path.IAbsoluteDirectoryPath> dirs)
        {
            // Only directory projects collect jars, searching each dir recursively. If a dir fails
            // during enumeration, its remaining files are skipped, but jars already added stay in
            // the list.
            if (kind == AssemblyKind.isDirectory)
            {
                foreach (IAbsoluteDirectoryPath dir in dirs)
                {
                    try
                    {
                        foreach (string jarfile in Directory.EnumerateFiles(dir.ToString(), "*.jar", SearchOption.AllDirectories))
                        {
                            externalJars.Add(jarfile);
                        }
                    }
                    catch (Exception)
                    { }

                }
            }
        }

        /// <summary>
        /// Example: calling AddEdge("a", "b") twice leaves FilesDependencies["a"]["b"] at 2.
        /// </summary>
        public void AddEdge(string source, string dest)
        {
            var deps = GetFilesDependencies(source);
            if (!deps.ContainsKey(dest))
                deps.Add(dest, 1);
            else
                deps[dest] = deps[dest] + 1;
        }

        /// <summary>
        /// Never returns null: for an unknown path it stores a new empty map before returning it,
        /// so callers can add to it directly.
        /// </summary>
        public Dictionary<string, int> GetFilesDependencies(string path)
        {
            if (FilesDependencies.ContainsKey(path))
                return FilesDependencies[path];

            Dictionary<string, int> dico = new Dictionary<string, int>();
            FilesDependencies[path] = dico;
            return dico;
        }

        public void firstPass()
        {
            // Framework projects skip the first pass on their types.
            if (!this.IsFramework)
            {
                foreach (NodeTypeAnalyzed typeChild in ListOfChildrenType)
                {
                    typeChild.firstPass();
                }
            }
        }

        public void secondPass()
        {
            // TransformChildren runs on every type, framework or not, and finishes for all of them
            // before any type's secondPass starts.
            foreach (NodeTypeAnalyzed typeChild in ListOfChildrenType)
            {
                typeChild.TransformChildren();
            }

            if (!this.IsFramework)
            {
                foreach (NodeTypeAnalyzed typeChild in ListOfChildrenType)
                {
                    typeChild.secondPass();
                }
            }

            // Runs last, so SourceFiles reflects the declarations present after both passes.
            setSourceDirs();
        }

        private void setSourceDirs()
        {
            List<SourceFile> list = new List<SourceFile>();

            foreach (NodeType typeChild in ListOfChildrenType)
            {
                if (typeChild.ListOfSourceFileDecl != null)
                {
                    foreach (IPositionInSourceFile position in typeChild.ListOfSourceFileDecl)
                    {
                        // The Contains check keeps each source file once, in first-seen order.
                        if (!list.Contains((SourceFile)position.SourceFile))
                            list.Add((SourceFile)position.SourceFile);
                    }
                }
            }
            this.SourceFiles = list.ToArray();
        }
    }
}
