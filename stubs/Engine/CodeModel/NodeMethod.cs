// Stand-in for the engine's code model (NDepend.Core.CodeModelImpl): methods (NDepend.API IMethod) and
// fields (NDepend.API IField), with the metrics the platforms set on them.
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;

namespace NDepend.Core.CodeModelImpl
{
    public class NodeMethod : NodeLeaf, IMethod
    {
        ushort m_CC;
        ushort m_ILCC;
        uint m_NbILInst;
        uint m_NbLinesOfCode;
        uint m_NbLinesOfComment;
        ushort m_NbParameters;
        ushort m_NbVariables;
        public uint m_NbOperands;
        public uint m_NbOperators;
        public uint m_NbUniqueOperands;
        public uint m_NbUniqueOperators;

        public NodeMethod()
        {
            m_KindOfNode = KindOfNode.Method;
        }

        #region set by the platforms
        public void SetCC(ushort cc) { m_CC = cc; }
        public void SetILCC(ushort ilcc) { m_ILCC = ilcc; }
        public void SetNbILInst(uint nb) { m_NbILInst = nb; }
        public void SetNbLinesOfCode(uint nb) { m_NbLinesOfCode = nb; }
        public void SetNbLinesOfComment(uint nb) { m_NbLinesOfComment = nb; }
        public void SetNbParameters(ushort nb) { m_NbParameters = nb; }
        public void SetNbVariables(ushort nb) { m_NbVariables = nb; }
        public NodeType ReturnType { get; set; }
        public ushort ILHash { get; set; }
        #endregion

        public ushort CC => m_CC;
        public ushort ILCC => m_ILCC;
        public uint NbILInst => m_NbILInst;
        public override uint? NbLinesOfCode => m_NbLinesOfCode;
        protected override uint? GetNbLinesOfComment() => m_NbLinesOfComment;
        public ushort NbParameters => m_NbParameters;
        public ushort? NbVariables => m_NbVariables;
        public ushort? CyclomaticComplexity => m_CC;
        public ushort? BCCyclomaticComplexity => m_ILCC;
        IType IMethod.ReturnType => ReturnType;

        public IType ParentType => m_Parent as IType;
        public IPackage ParentPackage => GetParentOfKind(KindOfNode.Namespace) as IPackage;
        public NDepend.CodeModel.IProject ParentProject => (m_Parent as NodeType)?.m_ProjectParent ?? m_ProjectParent;
        public Visibility Visibility => CodeModelMetrics.VisibilityOf(this);

        #region dependencies
        public IEnumerable<IMethod> MethodsCalled => m_NodesThatIUse.OfType<IMethod>();
        public IEnumerable<IMethod> MethodsCallingMe => m_NodesWhichUseMe.OfType<IMethod>();
        public IEnumerable<IMember> MembersUsed => m_NodesThatIUse.OfType<IMember>();
        public IEnumerable<IField> FieldsUsed => m_NodesThatIUse.OfType<IField>();
        public IEnumerable<IField> FieldsAssigned => m_NodesThatIUse.OfType<NodeField>().Where(f => f.m_MethodsAssigningMe.Contains(this));
        public IEnumerable<IField> FieldsReadButNotAssigned => FieldsUsed.Except(FieldsAssigned);
        public bool AssignField(IField fieldAssigned) => FieldsAssigned.Contains(fieldAssigned);
        public bool CreateA(IType typeCreated) => m_NodesThatIUse.OfType<NodeMethod>().Any(m => m.IsConstructor && m.m_Parent == typeCreated);
        public uint? NbMethodsCalled => (uint)MethodsCalled.Count();
        public uint NbMethodsCallingMe => (uint)MethodsCallingMe.Count();

        /// <summary>Afferent coupling of the method: the methods calling it.</summary>
        public uint MethodCa => NbMethodsCallingMe;

        /// <summary>Efferent coupling of the method: the methods it calls.</summary>
        public uint MethodCe => NbMethodsCalled ?? 0;
        public IEnumerable<IMethod> Overloads => m_Parent == null ? Enumerable.Empty<IMethod>() : m_Parent.Children.OfType<NodeMethod>().Where(m => m != this && m.SimpleName == SimpleName);
        public bool IsOverloaded => Overloads.Any();
        public ushort? NbOverloads => (ushort)Overloads.Count();
        #endregion

        /// <summary>Uses an instance field of its own type.</summary>
        public bool AccessThis => !IsStatic && m_NodesThatIUse.OfType<NodeField>().Any(f => !f.IsStatic && f.m_Parent == m_Parent);
        public IEnumerable<IMethod> OverriddensBase => m_Parent is NodeType t ? t.BaseClasses.Concat(t.InterfacesImplemented).SelectMany(b => b.Methods).Where(m => m.Name == Name) : Enumerable.Empty<IMethod>();
        public IEnumerable<IMethod> OverridesDirectDerived => m_Parent is NodeType t ? t.DirectDerivedTypes.Concat(t.TypesThatImplementMe).Distinct().SelectMany(d => d.Methods).Where(m => m.Name == Name) : Enumerable.Empty<IMethod>();
        public IEnumerable<IMethod> OverridesDerived => m_Parent is NodeType t ? t.DerivedTypes.Concat(t.TypesThatImplementMe).Distinct().SelectMany(d => d.Methods).Where(m => m.Name == Name) : Enumerable.Empty<IMethod>();
        public IEnumerable<IImportedIssue> Issues => Enumerable.Empty<IImportedIssue>();
        public ushort? BCNestingDepth => null;
        public byte? PercentageBranchCoverage => null;
        public float? Rank => null;

        IEnumerable<NodeField> FieldsReadOfOwnType(bool isStatic, bool immutable) =>
            FieldsReadButNotAssigned.Cast<NodeField>().Where(f => f.m_Parent == m_Parent && f.IsStatic == isStatic && f.IsFinal == immutable);
        public bool ReadsMutableObjectState => FieldsReadOfOwnType(false, false).Any();
        public bool ReadsMutableTypeState => FieldsReadOfOwnType(true, false).Any();
        public bool ReadsImmutableObjectState => FieldsReadOfOwnType(false, true).Any();
        public bool ReadsImmutableTypeState => FieldsReadOfOwnType(true, true).Any();

        #region flags
        public bool IsClassConstructor => HasBooleanAttribute(BooleanAttributes1.Method_IsClassConstructor);
        public bool IsPropertyGetter => HasBooleanAttribute(BooleanAttributes1.IsGetter) || HasBooleanAttribute(BooleanAttributes1.IsJavaGetter);
        public bool IsPropertySetter => HasBooleanAttribute(BooleanAttributes1.IsSetter) || HasBooleanAttribute(BooleanAttributes1.IsJavaSetter);
        public bool IsGeneric => HasBooleanAttribute(BooleanAttributes1.Method_IsGeneric);
        public bool IsNative => HasBooleanAttribute(BooleanAttributes1.isJavaNative);
        public bool IsAbstract => HasBooleanAttribute(BooleanAttributes1.IsAbstract);
        public bool IsExtensionMethod => false;
        public bool ChangesObjectState => HasBooleanAttribute(BooleanAttributes1.HasInstanceWriteAccessOnFieldOfSameTypeDecl);
        public bool ChangesTypeState => HasBooleanAttribute(BooleanAttributes1.HasStaticWriteAccessOnFieldOfSameTypeDecl);
        #endregion

        #region Halstead metrics (from the operators and operands the platform counts)
        public uint NbOperators => m_NbOperators;
        public uint NbOperands => m_NbOperands;
        public uint NbUniqueOperators => m_NbUniqueOperators;
        public uint NbUniqueOperands => m_NbUniqueOperands;
        public uint ProgramLength => m_NbOperators + m_NbOperands;
        public uint VocabularySize => m_NbUniqueOperators + m_NbUniqueOperands;
        public double ProgramVolume => VocabularySize == 0 ? 0 : ProgramLength * Math.Log(VocabularySize, 2);
        public double DifficultyLevel => m_NbUniqueOperands == 0 ? 0 : m_NbUniqueOperators / 2.0 * m_NbOperands / m_NbUniqueOperands;
        public double ProgramLevel => DifficultyLevel == 0 ? 0 : 1 / DifficultyLevel;
        public double EffortToImplement => DifficultyLevel * ProgramVolume;
        public double TimeToImplement => EffortToImplement / 18;
        public double NumberOfDeliveredBugs => Math.Pow(EffortToImplement, 2.0 / 3) / 3000;
        #endregion
    }

    public class NodeField : NodeLeaf, IField
    {
        internal readonly List<NodeMethod> m_MethodsAssigningMe = new List<NodeMethod>();
        ushort? m_SizeOfInst;

        public NodeField()
        {
            m_KindOfNode = KindOfNode.Field;
        }

        #region set by the platforms
        public NodeType IsOfType { get; set; }
        public void SetSizeOfInst(ushort size) { m_SizeOfInst = size; }
        public void AddMethodThatWriteMe(NodeMethod method)
        {
            if (method != null && !m_MethodsAssigningMe.Contains(method)) m_MethodsAssigningMe.Add(method);
        }
        #endregion

        public IType FieldType => IsOfType;
        public ushort? SizeOfInst => m_SizeOfInst;
        public override uint? NbLinesOfCode => null;
        protected override uint? GetNbLinesOfComment() => null;
        public IType ParentType => m_Parent as IType;
        public IPackage ParentPackage => GetParentOfKind(KindOfNode.Namespace) as IPackage;
        public NDepend.CodeModel.IProject ParentProject => (m_Parent as NodeType)?.m_ProjectParent ?? m_ProjectParent;
        public Visibility Visibility => CodeModelMetrics.VisibilityOf(this);

        public IEnumerable<IMethod> MethodsUsingMe => m_NodesWhichUseMe.OfType<IMethod>();
        public IEnumerable<IMethod> MethodsAssigningMe => m_MethodsAssigningMe;
        public IEnumerable<IMethod> MethodsReadingMeButNotAssigningMe => MethodsUsingMe.Except(m_MethodsAssigningMe);
        public uint NbMethodsUsingMe => (uint)MethodsUsingMe.Count();
        public bool IsLiteral => IsStatic && IsFinal;
        public bool IsInitOnly => IsFinal;
        public bool IsImmutable => IsFinal;
    }
}
