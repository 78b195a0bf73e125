// Stand-in for the engine's code model (NDepend.Core.CodeModelImpl): the application (the whole
// analysed code base, NDepend.API ICodeBase), the projects (NDepend.API IProject) and the packages (NDepend.API IPackage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Mono.Cecil.Cil;
using NDepend.CodeModel;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.Hash;
using NDepend.Path;

namespace NDepend.Core.CodeModelImpl
{
    public class NodeProject : NodeComposite, NDepend.CodeModel.IProject
    {
        protected IAbsoluteFilePath m_ProjectFilePath;
        protected Version m_Version;
        protected bool m_SourceFound;
        protected FileHash m_MainModuleFileHash;
        protected DocumentLanguage m_LanguageType;

        public NodeProject()
        {
            m_KindOfNode = KindOfNode.Assembly;
        }

        public override bool IsFrameworkProject => HasBooleanAttribute(BooleanAttributes2.IsFrameworkProject);
        public override string FullName => m_Name;
        public IAbsoluteFilePath FilePath => m_ProjectFilePath;
        public IAbsoluteFilePath ProjectFilePath => m_ProjectFilePath;
        public Version Version => m_Version;
        public bool SourceFound => m_SourceFound;
        public IEnumerable<IImportedIssue> ImportedIssues => RecursiveNodes().OfType<IImportedIssue>();

        public IEnumerable<NDepend.CodeModel.IProject> ProjectsUsed => m_NodesThatIUse.OfType<NDepend.CodeModel.IProject>();
        public IEnumerable<NDepend.CodeModel.IProject> ProjectsUsingMe => m_NodesWhichUseMe.OfType<NDepend.CodeModel.IProject>();
        public bool? ContainsPackageDependencyCycle => CodeModelMetrics.ContainsCycle(ChildPackages.Cast<NodeBase>());

        public uint? NbTypesUsingMe => TypeCa;
        public uint? NbTypesUsed => TypeCe;

        /// <summary>Abstract types and interfaces over all the types of the project.</summary>
        public float? Abstractness
        {
            get
            {
                var types = ChildTypes.Cast<NodeType>().ToList();
                return types.Count == 0 ? null : (float)types.Count(t => t.IsAbstract || t.IsInterface) / types.Count;
            }
        }

        /// <summary>Efferent coupling over total coupling: Ce / (Ca + Ce).</summary>
        public float? Instability => TypeCa + TypeCe == 0 ? null : (float)TypeCe / (TypeCa + TypeCe);

        public float? NormDistFromMainSeq => Abstractness == null || Instability == null ? null : Math.Abs(Abstractness.Value + Instability.Value - 1);
        public float? DistFromMainSeq => NormDistFromMainSeq / (float?)Math.Sqrt(2);

        /// <summary>(R + 1) / N where R is the number of type-to-type uses inside the project and N its number of types.</summary>
        public float? RelationalCohesion
        {
            get
            {
                var types = ChildTypes.Cast<NodeBase>().ToHashSet();
                if (types.Count == 0) return null;
                int relations = types.Sum(t => t.m_NodesThatIUse.Count(types.Contains));
                return (relations + 1f) / types.Count;
            }
        }
    }

    /// <summary>A package (Java package, C++ namespace) of a project; its children are types.</summary>
    public class NodePackage : NodeComposite, IPackage
    {
        public NodePackage()
        {
            m_KindOfNode = KindOfNode.Namespace;
        }

        public override string FullName => m_FullName ?? m_Name;
        public NDepend.CodeModel.IProject ParentProject => m_ProjectParent;
        public IEnumerable<IPackage> DirectChildPackages => Children.OfType<IPackage>();
        public IEnumerable<IPackage> ParentPackages => Parents.OfType<IPackage>();
        public IPackage ParentPackage => m_Parent as IPackage;
        public IEnumerable<IImportedIssue> Issues => RecursiveNodes().OfType<IImportedIssue>();
        public bool? ContainsTypeDependencyCycle => CodeModelMetrics.ContainsCycle(ChildTypes.Cast<NodeBase>());
        public IEnumerable<IPackage> PackagesUsed => m_NodesThatIUse.OfType<IPackage>();
        public IEnumerable<IPackage> PackagesUsingMe => m_NodesWhichUseMe.OfType<IPackage>();
        public uint? NbPackagesUsed => (uint)PackagesUsed.Count();
        public uint NbPackagesUsingMe => (uint)PackagesUsingMe.Count();
        public bool CouldBeInternal => IsPublic && PackagesUsingMe.All(p => p.ParentProject == ParentProject);
    }

    /// <summary>A root-level namespace of a project: the packages sharing the first segment of their name.</summary>
    public class NodePackageContainer : NodeComposite, ICodeElementParent
    {
        public NodePackageContainer()
        {
            m_KindOfNode = KindOfNode.Namespace;
        }

        public override string FullName => m_Name;
    }
}
