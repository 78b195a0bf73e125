// Stand-in for the engine's code model (NDepend.Core.CodeModelImpl.NodeBase): the node every code
// element is made of. The platforms fill its fields; the nodes are also the NDepend.API objects
// (ICodeElement and its family), so the same object is cast both ways by the callers.
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;
using NDepend.Helpers.SourceCode;

namespace NDepend.Core.CodeModelImpl
{
    public abstract class NodeBase : ICodeElement
    {
        public int m_Id;
        public string m_Name;
        public string m_FullName;
        public KindOfNode m_KindOfNode;
        public NodeBase m_Parent;
        public NodeProject m_ProjectParent;
        public List<NodeBase> m_NodesThatIUse = new List<NodeBase>();
        public List<NodeBase> m_NodesWhichUseMe = new List<NodeBase>();
        public int m_MaintainabilityIndex;
        BooleanAttributes1 m_BooleanAttributes1;
        BooleanAttributes2 m_BooleanAttributes2;
        List<PositionInSourceFile> m_ListOfSourceFileDecl;

        #region flags
        public void SetBooleanAttribute(BooleanAttributes1 attribute) { m_BooleanAttributes1 |= attribute; }
        public void ResetBooleanAttribute(BooleanAttributes1 attribute) { m_BooleanAttributes1 &= ~attribute; }
        public void SetBooleanAttribute(BooleanAttributes2 attribute) { m_BooleanAttributes2 |= attribute; }
        public void ResetBooleanAttribute(BooleanAttributes2 attribute) { m_BooleanAttributes2 &= ~attribute; }
        public bool HasBooleanAttribute(BooleanAttributes1 attribute) => (m_BooleanAttributes1 & attribute) != 0;
        public bool HasBooleanAttribute(BooleanAttributes2 attribute) => (m_BooleanAttributes2 & attribute) != 0;

        public bool IsPublic => HasBooleanAttribute(BooleanAttributes1.IsPublic);
        public bool IsPrivate => HasBooleanAttribute(BooleanAttributes1.IsPrivate);
        public bool IsProtected => HasBooleanAttribute(BooleanAttributes1.IsProtected);
        public bool IsInternal => HasBooleanAttribute(BooleanAttributes1.IsInternal);
        public bool IsStatic => HasBooleanAttribute(BooleanAttributes1.IsStatic);
        public bool IsVirtual => HasBooleanAttribute(BooleanAttributes1.IsVirtual);
        public bool IsFinal => HasBooleanAttribute(BooleanAttributes1.IsFinal) || HasBooleanAttribute(BooleanAttributes1.IsSealed);
        public bool IsConstructor => HasBooleanAttribute(BooleanAttributes1.IsConstructor) || HasBooleanAttribute(BooleanAttributes1.Method_IsConstructor);
        public bool IsStructure => HasBooleanAttribute(BooleanAttributes1.IsStructure);
        public bool IsEnumeration => HasBooleanAttribute(BooleanAttributes1.IsEnumeration);
        public bool IsEnumValue => HasBooleanAttribute(BooleanAttributes1.IsEnumValue) || HasBooleanAttribute(BooleanAttributes1.isEnumItem);
        public bool IsInterface => HasBooleanAttribute(BooleanAttributes1.IsInterface);
        /// <summary>The Java platform marks types implementing java.io.Serializable with this drawing flag.</summary>
        public bool IsSerializable => HasBooleanAttribute(BooleanAttributes1.DrawingVisitor_DrawInDgmAllDependencies);
        public bool IsGeneratedByCompiler => HasBooleanAttribute(BooleanAttributes1.IsGeneratedByCompiler) || HasBooleanAttribute(BooleanAttributes1.IsArtificial);
        public bool SupportIsGeneratedByCompiler => true;
        public bool IsObsolete => HasBooleanAttribute(BooleanAttributes1.IsDeprecated);
        public virtual bool IsFrameworkProject => m_ProjectParent != null && m_ProjectParent.IsFrameworkProject;
        public bool IsInFrameworkProject => IsFrameworkProject;
        public bool IsFramework => IsFrameworkProject;
        public bool IsThirdParty => IsFrameworkProject;
        /// <summary>A node can be opened in an editor when a source declaration is known.</summary>
        public bool CanBeOpened => SourceFileDeclAvailable;
        #endregion

        #region names and parents
        public int UniqueID => m_Id;
        public virtual string Name => m_Name;
        public virtual string SimpleName
        {
            get
            {
                var name = m_Name ?? "";
                int paren = name.IndexOf('(');
                return paren >= 0 ? name.Substring(0, paren) : name;
            }
        }
        public virtual string FullName
        {
            get
            {
                if (m_FullName != null) return m_FullName;
                if (m_Parent == null || m_Parent is NodeApplication || m_Parent is NodeProject) return m_Name;
                return m_Parent.FullName + "." + m_Name;
            }
        }

        public ICodeElementParent Parent => m_Parent as ICodeElementParent;
        public IEnumerable<ICodeElementParent> Parents
        {
            get
            {
                for (var p = m_Parent; p != null; p = p.m_Parent)
                {
                    if (p is ICodeElementParent parent) yield return parent;
                }
            }
        }

        public NodeBase GetParentOfKind(KindOfNode kind)
        {
            if (kind == KindOfNode.Assembly && m_ProjectParent != null) return m_ProjectParent;
            for (var p = m_Parent; p != null; p = p.m_Parent)
            {
                if (p.m_KindOfNode == kind) return p;
            }
            return null;
        }

        /// <summary>The outermost package above this node.</summary>
        public NodeBase GetPackageRootParent()
        {
            NodeBase root = null;
            for (var p = m_Parent; p != null; p = p.m_Parent)
            {
                if (p.m_KindOfNode == KindOfNode.Namespace) root = p;
            }
            return root;
        }

        public ICodeBase ParentCodeBase
        {
            get
            {
                NodeBase p = this;
                while (p.m_Parent != null) p = p.m_Parent;
                return p as ICodeBase;
            }
        }

        /// <summary>
        /// True when the node is in the scope named <paramref name="scope"/>: one of the scope's
        /// elements ("Code:P:project", "Code:N:namespace:P:project", "Code:T:", "Code:M:", "Code:FN:"
        /// followed by a full name and ":P:project") is the node or one of its parents. A name that
        /// is not a scope of the code base (such as "Solution") means the whole code base.
        /// </summary>
        public bool IsInScope(string scope)
        {
            if (string.IsNullOrEmpty(scope) || !(ParentCodeBase is NodeApplication codeBase) || !codeBase.Scopes.TryGetValue(scope, out var elements)) return true;
            return elements.Any(IsInScopeElement);
        }

        bool IsInScopeElement(string element)
        {
            if (!element.StartsWith("Code:")) return false;
            int kindEnd = element.IndexOf(':', 5);
            if (kindEnd < 0) return false;
            string kind = element.Substring(5, kindEnd - 5);
            string fullName = element.Substring(kindEnd + 1);
            string projectName = null;
            int projectStart = fullName.LastIndexOf(":P:");
            if (kind != "P" && projectStart >= 0)
            {
                projectName = fullName.Substring(projectStart + 3);
                fullName = fullName.Substring(0, projectStart);
            }
            for (NodeBase n = this; n != null; n = n.m_Parent)
            {
                bool sameProject = projectName == null || (n.m_ProjectParent ?? n as NodeProject)?.m_Name == projectName;
                if (kind == "P" ? n is NodeProject && n.m_Name == fullName
                    : kind == "N" ? n is NodePackage && n.FullName == fullName && sameProject
                    : !(n is NodeProject) && !(n is NodePackage) && n.FullName == fullName && sameProject)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region children
        public virtual NodeBase[] Children => Array.Empty<NodeBase>();
        #endregion

        #region source declarations
        public List<PositionInSourceFile> ListOfSourceFileDecl => m_ListOfSourceFileDecl;

        public void AddSourceFileDecl(PositionInSourceFile position)
        {
            if (m_ListOfSourceFileDecl == null) m_ListOfSourceFileDecl = new List<PositionInSourceFile>();
            m_ListOfSourceFileDecl.Add(position);
        }

        public IEnumerable<ISourceDecl> SourceDecls => (IEnumerable<ISourceDecl>)m_ListOfSourceFileDecl ?? Array.Empty<ISourceDecl>();
        public ISourceDecl SourceDecl => m_ListOfSourceFileDecl?.FirstOrDefault();
        public bool SourceFileDeclAvailable => m_ListOfSourceFileDecl != null && m_ListOfSourceFileDecl.Count > 0;
        public string FilePath => SourceFileDeclAvailable ? m_ListOfSourceFileDecl[0].SourceFileImpl.FilePathString : null;
        #endregion

        #region dependencies
        /// <summary>Records that this node uses <paramref name="node"/>, and that it is used by this node.</summary>
        public void AddNodeThatIUse(NodeBase node)
        {
            if (node == null || node == this || m_NodesThatIUse.Contains(node)) return;
            m_NodesThatIUse.Add(node);
            if (!node.m_NodesWhichUseMe.Contains(this)) node.m_NodesWhichUseMe.Add(this);
        }

        /// <summary>Ends the filling of the edges: drops nulls, self edges and repeats.</summary>
        public void TransformListOfUserUsedToArray()
        {
            m_NodesThatIUse = m_NodesThatIUse.Where(n => n != null && n != this).Distinct().ToList();
            m_NodesWhichUseMe = m_NodesWhichUseMe.Where(n => n != null && n != this).Distinct().ToList();
        }

        public IEnumerable<NodeBase> NodesThatIUse => m_NodesThatIUse;
        public IEnumerable<NodeBase> NodesWhichUseMe => m_NodesWhichUseMe;

        public bool IsUsing(ICodeElement codeElementUsed) => codeElementUsed is NodeBase n && IsUsingNode(n);
        public bool IsUsingProject(NDepend.CodeModel.IProject assemblyUsed) => IsUsing(assemblyUsed);
        public bool IsUsingPackage(IPackage namespaceUsed) => IsUsing(namespaceUsed);
        public bool IsUsingType(IType typeUsed) => IsUsing(typeUsed);
        public bool IsUsingMethod(IMethod methodUsed) => IsUsing(methodUsed);
        public bool IsUsingField(IField fieldUsed) => IsUsing(fieldUsed);
        public bool IsUsedBy(ICodeElement codeElementUser) => codeElementUser is NodeBase n && n.IsUsingNode(this);
        public bool IsUsedByProject(NDepend.CodeModel.IProject assemblyUser) => IsUsedBy(assemblyUser);
        public bool IsUsedByPackage(IPackage namespaceUser) => IsUsedBy(namespaceUser);
        public bool IsUsedByType(IType typeUser) => IsUsedBy(typeUser);
        public bool IsUsedByMethod(IMethod methodUser) => IsUsedBy(methodUser);

        /// <summary>Direct use, or use by this node's members of <paramref name="used"/> or of its members; a node does not use itself.</summary>
        bool IsUsingNode(NodeBase used)
        {
            if (used == this) return false;
            var mine = MeAndRecursiveNodes().ToList();
            var theirs = used.MeAndRecursiveNodes().ToHashSet();
            return mine.Any(m => m.m_NodesThatIUse.Any(theirs.Contains));
        }

        internal IEnumerable<NodeBase> MeAndRecursiveNodes()
        {
            yield return this;
            foreach (var child in Children)
            {
                foreach (var n in child.MeAndRecursiveNodes()) yield return n;
            }
        }
        #endregion

        #region metrics
        public virtual uint? NbLinesOfCode => (uint)Children.Sum(c => (long)(c.NbLinesOfCode ?? 0));
        public uint? NbLinesOfComment => GetNbLinesOfComment();
        protected virtual uint? GetNbLinesOfComment() => (uint)Children.Sum(c => (long)(c.NbLinesOfComment ?? 0));
        public float? PercentageComment
        {
            get
            {
                var loc = NbLinesOfCode ?? 0;
                var comment = NbLinesOfComment ?? 0;
                return loc + comment == 0 ? null : 100f * comment / (loc + comment);
            }
        }
        public int MaintainabilityIndex => m_MaintainabilityIndex;
        public uint? NbBCInstructions => null;
        /// <summary>The lines of this node's own code (a method's body) that the coverage files hit and did not hit; CodeCoverage sets them.</summary>
        public uint m_NbLinesOfCodeCovered, m_NbLinesOfCodeNotCovered;
        public bool CoverageDataAvailable => ParentCodeBase is NodeApplication codeBase && codeBase.m_CoverageDataAvailable;
        public float? PercentageCoverage => NbLinesOfCodeCovered + NbLinesOfCodeNotCovered is uint total && total > 0 ? 100f * NbLinesOfCodeCovered / total : null;
        public uint? NbLinesOfCodeCovered => CoverageDataAvailable ? m_NbLinesOfCodeCovered + (uint)Children.Sum(c => (long)(c.NbLinesOfCodeCovered ?? 0)) : null;
        public uint? NbLinesOfCodeNotCovered => CoverageDataAvailable ? m_NbLinesOfCodeNotCovered + (uint)Children.Sum(c => (long)(c.NbLinesOfCodeNotCovered ?? 0)) : null;
        public bool IsExcludedFromCoverage => false;
        public ushort? Level => null;
        #endregion

        #region member visibility
        public bool HasAnnotation(IType attributeClass) => attributeClass is NodeType a && a.m_NodesThatITagAsAttribute.Contains(this);
        public bool IsPubliclyVisible => IsPublic && (!(m_Parent is NodeType parentType) || parentType.IsPubliclyVisible);
        public bool IsProtectedAndInternal => false;
        public bool IsProtectedOrInternal => false;
        public bool IsSpecialName => false;

        NodeBase OutermostType()
        {
            NodeBase outermost = null;
            for (NodeBase n = this; n != null; n = n.m_Parent)
            {
                if (n is NodeType) outermost = n;
            }
            return outermost;
        }

        /// <summary>Could be private: every user is declared in the same outermost type.</summary>
        public bool CouldBePrivate => !IsPrivate && m_NodesWhichUseMe.Count > 0 && OutermostType() != null && m_NodesWhichUseMe.All(u => u.OutermostType() == OutermostType());

        /// <summary>Could be package visible: public, and every user is in the same package.</summary>
        public bool CouldBeInternal => IsPublic && m_NodesWhichUseMe.All(u => u.GetParentOfKind(KindOfNode.Namespace) == GetParentOfKind(KindOfNode.Namespace));
        public bool CouldBeInternalProtected => false;
        /// <summary>Could be protected: public, declared in a type, and every user is in that type or in a type derived from it.</summary>
        public bool CouldBeProtected => IsPublic && m_Parent is NodeType type && m_NodesWhichUseMe.Count > 0 && m_NodesWhichUseMe.All(u => u.OutermostType() is NodeType t && (t == type.OutermostType() || t.DeriveFrom(type)));

        /// <summary>Should be public: not public but used from another package.</summary>
        public bool ShouldBePublic => !IsPublic && m_NodesWhichUseMe.Any(u => u.GetParentOfKind(KindOfNode.Namespace) != GetParentOfKind(KindOfNode.Namespace));

        public Visibility OptimalVisibility => ShouldBePublic ? Visibility.Public : CouldBePrivate ? Visibility.Private : CouldBeInternal ? Visibility.Internal : CodeModelMetrics.VisibilityOf(this);
        #endregion

        #region kinds
        public bool IsCodeBase => this is ICodeBase;
        public bool IsProject => this is NDepend.CodeModel.IProject;
        public bool IsPackage => this is IPackage;
        public bool IsMethod => this is IMethod;
        public bool IsType => this is IType;
        public bool IsField => this is IField;
        public bool IsMember => this is IMember;
        public bool IsTypeOrMember => this is IMember;
        public bool IsCodeElementParent => this is ICodeElementParent;
        public bool IsCodeContainer => this is ICodeContainer;
        public bool IsAttributeTarget => this is IAnnotationTarget;
        public ICodeBase AsCodeBase => this as ICodeBase;
        public NDepend.CodeModel.IProject AsProject => this as NDepend.CodeModel.IProject;
        public IPackage AsPackage => this as IPackage;
        public IType AsType => this as IType;
        public IMethod AsMethod => this as IMethod;
        public IField AsField => this as IField;
        public IMember AsMember => this as IMember;
        public IMember AsTypeOrMember => this as IMember;
        public ICodeElementParent AsCodeElementParent => this as ICodeElementParent;
        public ICodeContainer AsCodeContainer => this as ICodeContainer;
        public IAnnotationTarget AsAnnotationTarget => this as IAnnotationTarget;
        #endregion

        public override string ToString() => FullName;
    }
}
