// Stand-in for the engine's code model (NDepend.Core.CodeModelImpl.NodeType): a type (NDepend.API IType)
// with its base class, interfaces, annotations and the metrics the platforms and the linking set.
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;

namespace NDepend.Core.CodeModelImpl
{
    public class NodeType : NodeComposite, IType
    {
        NodeType m_BaseClass;
        readonly List<NodeType> m_InterfacesThatIImplement = new List<NodeType>();
        internal readonly List<NodeBase> m_NodesThatITagAsAttribute = new List<NodeBase>();
        ushort? m_DepthOfInheritance;
        uint? m_NbLinesOfComment;

        public NodeType()
        {
            m_KindOfNode = KindOfNode.Type;
        }

        #region set by the platforms
        public void SetBaseClass(NodeType baseClass) { m_BaseClass = baseClass; }

        public void AddInterfaceThatIImplement(NodeType @interface)
        {
            if (@interface != null && !m_InterfacesThatIImplement.Contains(@interface)) m_InterfacesThatIImplement.Add(@interface);
        }

        public ICollection<NodeType> GetArrayOfInterfaceThatIImplement() => m_InterfacesThatIImplement.Count == 0 ? null : m_InterfacesThatIImplement;

        /// <summary>Records that this type annotates <paramref name="node"/> (this type is an annotation used on it).</summary>
        public void AddNodeThatITagAsAttribute(NodeBase node)
        {
            if (node != null && !m_NodesThatITagAsAttribute.Contains(node)) m_NodesThatITagAsAttribute.Add(node);
        }

        public void SetDepthOfInheritance(ushort depth) { m_DepthOfInheritance = depth; }
        public void SetNbLinesOfComment(uint nb) { m_NbLinesOfComment = nb; }
        #endregion

        public NodeType BaseClass => m_BaseClass;
        IType IType.BaseClass => m_BaseClass;
        public IEnumerable<IType> BaseClasses
        {
            get
            {
                var seen = new HashSet<NodeType>();
                for (var b = m_BaseClass; b != null && seen.Add(b); b = b.m_BaseClass) yield return b;
            }
        }

        public IType ParentType => m_Parent as IType;
        public IPackage ParentPackage => GetParentOfKind(KindOfNode.Namespace) as IPackage;
        public NDepend.CodeModel.IProject ParentProject => m_ProjectParent;
        public bool IsNested => HasBooleanAttribute(BooleanAttributes1.IsNested) || m_Parent is NodeType;

        #region members
        public IEnumerable<IMethod> Methods => Children.OfType<IMethod>();
        public IEnumerable<IField> Fields => Children.OfType<IField>();
        public IEnumerable<IMember> Members => Children.Where(c => c is IMethod || c is IField).OfType<IMember>();
        public IEnumerable<IMethod> Constructors => Methods.Where(m => m.IsConstructor);
        public IEnumerable<IMethod> MethodsAndContructors => Methods;
        public IMethod ClassConstructor => Methods.FirstOrDefault(m => m.IsClassConstructor);
        public IEnumerable<IMethod> StaticMethods => Methods.Where(m => m.IsStatic);
        public IEnumerable<IField> StaticFields => Fields.Where(f => f.IsStatic);
        public IEnumerable<IMember> StaticMembers => Members.Where(m => m.IsStatic);
        public IEnumerable<IMethod> InstanceMethods => Methods.Where(m => !m.IsStatic && !m.IsConstructor);
        public IEnumerable<IMethod> InstanceMethodsAndContructors => Methods.Where(m => !m.IsStatic);
        public IEnumerable<IField> InstanceFields => Fields.Where(f => !f.IsStatic);
        public IEnumerable<IMember> InstanceMembers => Members.Where(m => !m.IsStatic);
        public IEnumerable<IType> DirectNestedTypes => Children.OfType<IType>();
        public IEnumerable<IType> NestedTypes => ChildTypes;
        public IEnumerable<IImportedIssue> Issues => Children.OfType<IImportedIssue>();
        #endregion

        #region dependencies
        public IEnumerable<IType> TypesUsed => m_NodesThatIUse.OfType<IType>();
        public IEnumerable<IType> TypesUsingMe => m_NodesWhichUseMe.OfType<IType>();
        public uint? NbTypesUsed => (uint)TypesUsed.Count();
        public uint NbTypesUsingMe => (uint)TypesUsingMe.Count();
        public bool? ContainsMethodDependencyCycle => CodeModelMetrics.ContainsCycle(Children.OfType<NodeMethod>());

        public bool DeriveFrom(IType baseClass) => BaseClasses.Contains(baseClass);
        public ushort? DepthOfDeriveFrom(IType baseClass)
        {
            ushort depth = 0;
            foreach (var b in BaseClasses)
            {
                depth++;
                if (b == baseClass) return depth;
            }
            return null;
        }

        public IEnumerable<IType> DirectDerivedTypes => m_NodesWhichUseMe.OfType<NodeType>().Where(t => t.m_BaseClass == this);
        public IEnumerable<IType> DerivedTypes
        {
            get
            {
                var result = new List<IType>();
                var todo = new Queue<NodeType>(DirectDerivedTypes.Cast<NodeType>());
                while (todo.Count > 0)
                {
                    var t = todo.Dequeue();
                    if (result.Contains(t)) continue;
                    result.Add(t);
                    foreach (NodeType d in t.DirectDerivedTypes) todo.Enqueue(d);
                }
                return result;
            }
        }

        public bool Implement(IType @interface) => InterfacesImplemented.Contains(@interface);
        public IEnumerable<IType> InterfacesImplemented => m_InterfacesThatIImplement.Concat(BaseClasses.Cast<NodeType>().SelectMany(b => b.m_InterfacesThatIImplement)).Distinct();
        public IEnumerable<IType> TypesThatImplementMe => m_NodesWhichUseMe.OfType<NodeType>().Where(t => t.Implement(this));
        public ushort NbInterfacesImplemented => (ushort)InterfacesImplemented.Count();
        #endregion

        #region flags
        public bool IsGeneric => HasBooleanAttribute(BooleanAttributes1.IsGeneric);
        public bool IsAbstract => HasBooleanAttribute(BooleanAttributes1.IsAbstract);
        public bool IsClass => !IsInterface && !IsEnumeration && !IsStructure && !IsAnnotationClass;
        public bool IsAnnotationClass => HasBooleanAttribute(BooleanAttributes1.IsAnnotation);
        public bool IsExceptionClass => HasBooleanAttribute(BooleanAttributes1.CouldBeExceptionClass);
        public bool HasFinalizer => HasBooleanAttribute(BooleanAttributes1.Type_HasFinalizer);
        public bool IsDelegate => false;
        public bool IsTypeForwaded => false;
        public string TypeForwadedDeclProjectName => null;
        /// <summary>Immutable: every instance field is final.</summary>
        public bool IsImmutable => InstanceFields.All(f => ((NodeField)f).IsFinal);
        public Visibility Visibility => CodeModelMetrics.VisibilityOf(this);
        #endregion

        #region metrics
        public new uint NbLinesOfComment => GetNbLinesOfComment() ?? 0;
        protected override uint? GetNbLinesOfComment() => m_NbLinesOfComment ?? base.GetNbLinesOfComment();
        public ushort? DepthOfInheritance => m_DepthOfInheritance ?? (ushort)BaseClasses.Count();
        public ushort? NbChildren => (ushort)DerivedTypes.Count();
        public uint? CyclomaticComplexity => (uint)Children.OfType<NodeMethod>().Sum(m => m.CC);
        public uint? BCCyclomaticComplexity => (uint)Children.OfType<NodeMethod>().Sum(m => m.ILCC);
        public ushort? SizeOfInst => (ushort)Children.OfType<NodeField>().Where(f => !f.IsStatic).Sum(f => f.SizeOfInst ?? 0);
        /// <summary>Association between types: the number of members this type's methods use.</summary>
        public ushort? ABT => (ushort)Children.OfType<NodeMethod>().SelectMany(m => m.m_NodesThatIUse).Where(n => n is NodeMethod || n is NodeField).Distinct().Count();
        public float? Rank => null;

        /// <summary>Lack of cohesion of methods: 1 - sum(MF) / (M * F).</summary>
        public float? LCOM => CodeModelMetrics.LCOM(this, false);

        /// <summary>Henderson-Sellers lack of cohesion: (M - sum(MF) / F) / (M - 1).</summary>
        public float? LCOMHS => CodeModelMetrics.LCOM(this, true);

        #endregion
    }
}
