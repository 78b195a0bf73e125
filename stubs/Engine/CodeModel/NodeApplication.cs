// Stand-in for the engine's code model (NDepend.Core.CodeModelImpl.NodeApplication): the root node,
// the NDepend.API ICodeBase. Built from a platform's analysis output: the projects, their packages and
// types are linked under it and the derived metrics are computed from the model.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using NDepend.CodeModel;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Path;

namespace NDepend.Core.CodeModelImpl
{
    public class NodeApplication : NodeComposite, ICodeBase
    {
        /// <summary>
        /// Links the projects a platform returned under a new application: each project gets one
        /// package per distinct package name of its types (grouped under a root-level container per
        /// first name segment), the dependencies are lifted from members to types, packages and
        /// projects, and the derived metrics are computed.
        /// </summary>
        public NodeApplication(PlatformAnalysisOutput output, IdGenerator idGenerator)
        {
            m_KindOfNode = KindOfNode.Application;
            m_Name = "Application";
            m_Id = (int)idGenerator.GetNew();
            foreach (var project in output.Projects)
            {
                project.m_Parent = this;
                LinkProject(project, idGenerator);
            }
            SetChildren(output.Projects.Cast<NodeBase>().ToArray());
            CodeModelMetrics.Compute(this);
        }

        static void LinkProject(NodeProjectForAnalysis project, IdGenerator idGenerator)
        {
            var packages = new Dictionary<string, NodePackage>();
            var containers = new Dictionary<string, NodePackageContainer>();
            foreach (var type in project.ListOfChildrenType)
            {
                type.m_ProjectParent = project;
                if (type.m_Parent is NodeType) continue; // nested: stays under its declaring type
                var packageName = type.PackageString ?? "";
                if (!packages.TryGetValue(packageName, out var package))
                {
                    package = new NodePackage { m_Name = packageName, m_FullName = packageName, m_Id = (int)idGenerator.GetNew(), m_ProjectParent = project };
                    packages.Add(packageName, package);
                    var rootName = packageName.Split('.')[0];
                    if (!containers.TryGetValue(rootName, out var container))
                    {
                        container = new NodePackageContainer { m_Name = rootName, m_Id = (int)idGenerator.GetNew(), m_ProjectParent = project, m_Parent = project };
                        containers.Add(rootName, container);
                    }
                    package.m_Parent = container;
                }
                type.m_Parent = package;
            }
            foreach (var type in project.ListOfChildrenType)
            {
                foreach (var member in type.RecursiveNodes()) member.m_ProjectParent = project;
            }
            foreach (var package in packages.Values)
            {
                package.SetChildren(project.ListOfChildrenType.Where(t => t.m_Parent == package).Cast<NodeBase>().ToArray());
                if (package.ChildTypes.Any(t => t.IsPublic)) package.SetBooleanAttribute(BooleanAttributes1.IsPublic);
            }
            foreach (var container in containers.Values)
            {
                container.SetChildren(packages.Values.Where(p => p.m_Parent == container).Cast<NodeBase>().ToArray());
            }
            project.SetChildren(containers.Values.Cast<NodeBase>().ToArray());
        }

        public override string FullName => m_Name;

        /// <summary>Set when coverage files were read into the model (CodeCoverage).</summary>
        public bool m_CoverageDataAvailable;

        /// <summary>The scopes of the project (name, element ids), as ProjectHelper.GetScopes reads them; NodeBase.IsInScope uses them.</summary>
        public Dictionary<string, List<string>> Scopes { get; } = new Dictionary<string, List<string>>();

        /// <summary>The projects analysed as application code (not the framework / third-party ones).</summary>
        public List<NodeProject> GetListOfApplicationProjects() => Children.OfType<NodeProject>().Where(p => !p.IsFrameworkProject).ToList();

        #region ICodeBase
        public ICodeBase CodeBase => this;
        public ICodeBaseView Application => new CodeBaseView(this, e => !((NodeBase)e).IsThirdParty);
        public ICodeBaseView ThirdParty => new CodeBaseView(this, e => ((NodeBase)e).IsThirdParty);
        public IAbsoluteFilePath AnalysisResultFilePath { get; set; }
        public NDepend.Helpers.IReadOnlyCollection<ISourceFile> SourceFiles =>
            new NDepend.Helpers.ReadOnlyWrappedList<ISourceFile>(RecursiveNodes().SelectMany(n => n.SourceDecls).Select(d => d.SourceFile).Distinct().ToList());
        public Dictionary<string, List<IFalsePositive>> FalsePositives { get; } = new Dictionary<string, List<IFalsePositive>>();

        public bool Contains(ICodeElement codeElement) => codeElement is NodeBase n && n.ParentCodeBase == this;
        public ICodeBaseView CreateSubView(Predicate<ICodeElement> predicate) => new CodeBaseView(this, predicate);
        public IEnumerable<NDepend.CodeModel.IProject> Projects => Children.OfType<NDepend.CodeModel.IProject>();
        public IEnumerable<IPackage> Packages => ChildPackages;
        public IEnumerable<IPackage> Namespaces => ChildPackages;
        public IEnumerable<IType> Types => ChildTypes;
        public IEnumerable<IMethod> Methods => ChildMethods;
        public IEnumerable<IField> Fields => ChildFields;
        public IEnumerable<ICodeElement> CodeElements => RecursiveChildren;
        public IEnumerable<ICodeElementParent> CodeElementParents => RecursiveNodes().OfType<ICodeElementParent>();
        public IEnumerable<ICodeContainer> CodeContainers => RecursiveNodes().OfType<ICodeContainer>();
        public IEnumerable<IImportedIssue> ImportedIssues => RecursiveNodes().OfType<IImportedIssue>();
        public IEnumerable<IMember> Members => ChildMembers;
        public IEnumerable<IMember> TypesAndMembers => ChildTypesAndMembers;
        public IEnumerable<IAnnotationTarget> AttributeTargets => RecursiveNodes().OfType<IAnnotationTarget>();

        /// <summary>Reads a source file of the code base; false when it is not one of its files or cannot be read.</summary>
        public bool TryGetSourceFileContent(IAbsoluteFilePath filePath, out string content, out Encoding encoding)
        {
            content = null;
            encoding = null;
            if (filePath == null || !filePath.Exists) return false;
            using (var reader = new StreamReader(filePath.ToString(), detectEncodingFromByteOrderMarks: true))
            {
                content = reader.ReadToEnd();
                encoding = reader.CurrentEncoding;
            }
            return true;
        }
        #endregion
    }

    /// <summary>A sub-set of a code base: the elements a predicate keeps.</summary>
    sealed class CodeBaseView : ICodeBaseView
    {
        readonly NodeApplication m_CodeBase;
        readonly Predicate<ICodeElement> m_Predicate;

        internal CodeBaseView(NodeApplication codeBase, Predicate<ICodeElement> predicate)
        {
            m_CodeBase = codeBase;
            m_Predicate = predicate;
        }

        IEnumerable<T> Keep<T>(IEnumerable<T> seq) where T : ICodeElement => seq.Where(e => m_Predicate(e));

        public ICodeBase CodeBase => m_CodeBase;
        public bool Contains(ICodeElement codeElement) => m_CodeBase.Contains(codeElement) && m_Predicate(codeElement);
        public ICodeBaseView CreateSubView(Predicate<ICodeElement> predicate) => new CodeBaseView(m_CodeBase, e => m_Predicate(e) && predicate(e));
        public IEnumerable<NDepend.CodeModel.IProject> Projects => Keep(m_CodeBase.Projects);
        public IEnumerable<IPackage> Packages => Keep(m_CodeBase.Packages);
        public IEnumerable<IPackage> Namespaces => Keep(m_CodeBase.Namespaces);
        public IEnumerable<IType> Types => Keep(m_CodeBase.Types);
        public IEnumerable<IMethod> Methods => Keep(m_CodeBase.Methods);
        public IEnumerable<IField> Fields => Keep(m_CodeBase.Fields);
        public IEnumerable<ICodeElement> CodeElements => Keep(m_CodeBase.CodeElements);
        public IEnumerable<ICodeElementParent> CodeElementParents => Keep(m_CodeBase.CodeElementParents);
        public IEnumerable<ICodeContainer> CodeContainers => Keep(m_CodeBase.CodeContainers);
        public IEnumerable<IImportedIssue> ImportedIssues => Keep(m_CodeBase.ImportedIssues);
        public IEnumerable<IMember> Members => Keep(m_CodeBase.Members);
        public IEnumerable<IMember> TypesAndMembers => Keep(m_CodeBase.TypesAndMembers);
        public IEnumerable<IAnnotationTarget> AttributeTargets => Keep(m_CodeBase.AttributeTargets);
    }
}
