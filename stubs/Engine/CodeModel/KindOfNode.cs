// Stand-in for the engine's code-model enums (NDepend.Core.CodeModelImpl): the kinds of nodes, the
// flag sets the platforms put on nodes, the JVM constants and the ASM access-flag reader.
using System;
using System.Collections.Generic;
using GalroRix.Platform.Java;

namespace NDepend.Core.CodeModelImpl
{
    /// <summary>Kind of a code-model node; type, method and field are also tested as bit masks.</summary>
    [Flags]
    public enum KindOfNode : uint
    {
        Application = 0x1,
        Assembly = 0x2,
        Project = Assembly,
        Namespace = 0x4,
        NameSpace = Namespace,
        Package = Namespace,
        Type = 0x8,
        KindClass = Type,
        Method = 0x10,
        KindMethod = Method,
        Field = 0x20,
        KindField = Field,
        Event = 0x40,
        Directory = 0x80,
        File = 0x100,
        FileCodeBase = 0x200,
    }

    [Flags]
    public enum BooleanAttributes1 : ulong
    {
        IsPublic = 1UL << 0,
        IsPrivate = 1UL << 1,
        IsProtected = 1UL << 2,
        IsInternal = 1UL << 3,
        IsStatic = 1UL << 4,
        IsFinal = 1UL << 5,
        IsSealed = 1UL << 6,
        IsAbstract = 1UL << 7,
        IsClass = 1UL << 8,
        IsInterface = 1UL << 9,
        IsEnumeration = 1UL << 10,
        IsEnumValue = 1UL << 11,
        isEnumItem = 1UL << 12,
        IsNested = 1UL << 13,
        IsGeneric = 1UL << 14,
        IsConstructor = 1UL << 15,
        IsDeprecated = 1UL << 16,
        IsAnnotation = 1UL << 17,
        IsAnnotationUsed = 1UL << 18,
        isJavaAnnotation = 1UL << 19,
        isJavaNative = 1UL << 20,
        IsSynchronized = 1UL << 21,
        IsGetter = 1UL << 22,
        IsSetter = 1UL << 23,
        IsJavaGetter = 1UL << 24,
        IsJavaSetter = 1UL << 25,
        /// <summary>The value the Java repository casts for a static constructor.</summary>
        Method_IsClassConstructor = 1UL << 26,
        IsStub = 1UL << 27,
        IsArtificial = 1UL << 28,
        IsBackingField = 1UL << 29,
        CouldBeProtectedProperty = 1UL << 30,
        CouldBeExceptionClass = 1UL << 31,
        cvd = 1UL << 32,
        Type_IsInJustAnalyzedAssembly = 1UL << 33,
        Type_HasFinalizer = 1UL << 34,
        Method_IsConstructor = 1UL << 35,
        Method_IsFinalizer = 1UL << 36,
        Method_IsGeneric = 1UL << 37,
        Method_statMain = 1UL << 38,
        HasStaticWriteAccessOnFieldOfSameTypeDecl = 1UL << 39,
        HasInstanceWriteAccessOnFieldOfSameTypeDecl = 1UL << 40,
        DrawingVisitor_DrawInDgmAllDependencies = 1UL << 41,
        IsStructure = 1UL << 42,
        /// <summary>The value the Java repository casts for synthetic members.</summary>
        IsGeneratedByCompiler = 1UL << 43,
        IsVirtual = 1UL << 44,
    }

    [Flags]
    public enum BooleanAttributes2 : ulong
    {
        IsFrameworkProject = 1UL << 0,
        IsReachableFromDefaultApplicationRules = 1UL << 1,
        IsSnippet = 1UL << 2,
    }

    /// <summary>JVM constants the Java platform tests.</summary>
    public static class Opcodes
    {
        public const int ACC_SYNTHETIC = 0x1000;
        public const int PUTSTATIC = 179;
        public const int PUTFIELD = 181;
    }

    /// <summary>Reads ASM (class-file) access flags.</summary>
    public static class ModifierUtils
    {
        static readonly (int flag, Modifier modifier)[] s_Flags =
        {
            (0x0001, Modifier.PUBLIC), (0x0002, Modifier.PRIVATE), (0x0004, Modifier.PROTECTED), (0x0008, Modifier.STATIC),
            (0x0010, Modifier.FINAL), (0x0020, Modifier.SYNCHRONIZED), (0x0040, Modifier.VOLATILE), (0x0080, Modifier.TRANSIENT),
            (0x0100, Modifier.NATIVE), (0x0200, Modifier.INTERFACE), (0x0400, Modifier.ABSTRACT), (0x0800, Modifier.STRICTFP),
            (0x2000, Modifier.ANNOTATION), (0x4000, Modifier.ENUM),
        };

        public static List<Modifier> toModifierList(int access)
        {
            var list = new List<Modifier>();
            foreach (var (flag, modifier) in s_Flags)
            {
                if ((access & flag) != 0) list.Add(modifier);
            }
            return list;
        }

        /// <summary>PUBLIC, PRIVATE or PROTECTED from the flags; PACKAGE when none is set.</summary>
        public static Modifier visibilityFromAsm(int access)
        {
            if ((access & 0x0001) != 0) return Modifier.PUBLIC;
            if ((access & 0x0002) != 0) return Modifier.PRIVATE;
            if ((access & 0x0004) != 0) return Modifier.PROTECTED;
            return Modifier.PACKAGE;
        }
    }
}
