using System;
using System.Collections.Generic;
using System.IO;
using Mono.Cecil.Cil;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.DuringAnalysis;
using NDepend.Helpers.SourceCode.Hash;
using NDepend.Path;

namespace IxlaVel.Platform.Cpp
{
    /// <summary>A C/C++ project: a source folder, its files, and the types declared in them.</summary>
    public class NodeCppProjectAnalyzed : NodeProjectForAnalysis
    {
        public readonly string DirectoryPath;
        public readonly IDictionary<string, SourceFileAnalyzed> DicoSourceFiles = new Dictionary<string, SourceFileAnalyzed>();
        /// <summary>The types that hold the free functions and variables of a namespace declared in a file, by "namespace|file".</summary>
        public readonly Dictionary<string, NodeCppTypeAnalyzed> FileTypes = new Dictionary<string, NodeCppTypeAnalyzed>();

        public NodeCppProjectAnalyzed(string directoryPath, IdGenerator idGenerator)
        {
            DirectoryPath = directoryPath;
            m_Name = new DirectoryInfo(directoryPath).Name;
            m_Id = (int)idGenerator.GetNew();
            SetProjectFilePath(directoryPath.ToAbsoluteFilePath());
            SetMainModuleFileHash(FileHash.Empty);
            SetVersion(new Version(1, 0));
            SetLanguageType(DocumentLanguage.Cpp);
            SetSourceFound(true);
        }

        public SourceFileAnalyzed GetSourceFile(string path, IdGenerator idGenerator)
        {
            if (!DicoSourceFiles.TryGetValue(path, out var file))
            {
                file = new SourceFileAnalyzed(path.ToAbsoluteFilePath(), DocumentLanguage.Cpp);
                file.Id = idGenerator.GetNew();
                DicoSourceFiles[path] = file;
            }
            return file;
        }
    }

    /// <summary>A class, struct, union or enum, or the holder of a file's free functions and variables in one namespace.</summary>
    public class NodeCppTypeAnalyzed : NodeTypeForAnalysis
    {
        private readonly string m_Package;
        public readonly List<NodeBase> list = new List<NodeBase>();
        public readonly List<string> baseUsrs = new List<string>();
        public readonly List<string> usedUsrs = new List<string>();

        public NodeCppTypeAnalyzed(string package, string name, string fullName, IdGenerator idGenerator)
        {
            m_Package = package;
            m_Name = name;
            m_FullName = fullName;
            m_Id = (int)idGenerator.GetNew();
            SetBooleanAttribute(BooleanAttributes1.Type_IsInJustAnalyzedAssembly);
        }

        public override string PackageString => m_Package;

        public void SetProjectParent(NodeCppProjectAnalyzed project)
        {
            if (m_ProjectParent == null)
            {
                m_ProjectParent = project;
                project.ListOfChildrenType.Add(this);
            }
        }

        public void AddChild(NodeBase child)
        {
            (child.m_Parent as NodeCppTypeAnalyzed)?.list.Remove(child);
            child.m_Parent = this;
            list.Add(child);
        }
    }

    /// <summary>A function or method; a free function is in the holder type of the file that defines it.</summary>
    public class NodeCppMethodAnalyzed : NodeMethod
    {
        public readonly List<string> usedUsrs = new List<string>();
        public readonly List<string> writtenUsrs = new List<string>();
        public bool hasBody;
    }

    /// <summary>A field, or a variable at namespace scope (in its file's holder type).</summary>
    public class NodeCppFieldAnalyzed : NodeField
    {
        public readonly List<string> usedUsrs = new List<string>();
    }
}
