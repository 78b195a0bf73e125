// Stands in for what the engine's CQLinq compiler makes of the dependency forms that name a code
// element (a.IsUsing("N.T"), a.DepthOfIsUsedBy("N.T".FromProject("P")), m.AssignField("N.T.f"),
// t.DeriveFrom("N.B"), m.CreateA("N.T")),
// which ExtensionMethodsCQLinqDependency leaves to it: the compiler passes the name to
// CQLinqContext.Named, the code elements of that full name, and these forms answer with the IUser /
// IUsed methods and ExtensionMethodsSequenceUsage.
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeModel;

namespace NDepend.Reserved.CQLinq
{
    /// <summary>The code elements a dependency form names.</summary>
    public sealed class CQLinqNamedElements
    {
        internal CQLinqNamedElements(List<ICodeElement> elements)
        {
            Elements = elements;
        }

        public readonly List<ICodeElement> Elements;

        readonly Dictionary<(System.Type, bool), List<ICodeElement>> m_Linked = new Dictionary<(System.Type, bool), List<ICodeElement>>();

        /// <summary>The elements of the kind of <paramref name="element"/> that use these directly (or that these use directly).</summary>
        internal List<ICodeElement> Linked(ICodeElement element, bool users)
        {
            lock (m_Linked)
            {
                var key = (element.GetType(), users);
                if (!m_Linked.TryGetValue(key, out var linked))
                {
                    m_Linked[key] = linked = ((NDepend.Core.CodeModelImpl.NodeBase)element).ParentCodeBase.CodeElements
                        .Where(e => e.GetType() == key.Item1 && (users ? ((IUser)e).IsUsing(this) : ((IUsed)e).IsUsedBy(this))).ToList();
                }
                return linked;
            }
        }
    }

    public static class ExtensionMethodsCQLinqDependencyEngine
    {
        public static bool IsUsing(this IUser user, CQLinqNamedElements used) => used.Elements.Any(user.IsUsing);
        public static bool IsUsedBy(this IUsed used, CQLinqNamedElements users) => users.Elements.Any(used.IsUsedBy);
        /// <summary>
        /// 0 for a direct use, else one more than the depth at which the user reaches an element of its
        /// own kind that uses the named ones directly: the sequence forms follow links of one kind only.
        /// </summary>
        public static ushort? DepthOfIsUsing(this IUser user, CQLinqNamedElements used) => user.IsUsing(used) ? (ushort?)0 : (ushort?)(new[] { user }.DepthOfIsUsingAny(used.Linked(user, true)).ValueOf(user) + 1);
        public static ushort? DepthOfIsUsedBy(this IUsed used, CQLinqNamedElements users) => used.IsUsedBy(users) ? (ushort?)0 : (ushort?)(new[] { (ICodeElement)used }.DepthOfIsUsedByAny(users.Linked((ICodeElement)used, false).OfType<IUser>()).ValueOf((ICodeElement)used) + 1);
        public static bool IsIndirectlyUsing(this IUser user, CQLinqNamedElements used) => user.DepthOfIsUsing(used) != null;
        public static bool IsIndirectlyUsedBy(this IUsed used, CQLinqNamedElements users) => used.DepthOfIsUsedBy(users) != null;
        public static bool IsUsingProject(this IUser user, CQLinqNamedElements used) => used.Elements.OfType<NDepend.CodeModel.IProject>().Any(user.IsUsing);
        public static bool IsUsingPackage(this IUser user, CQLinqNamedElements used) => used.Elements.OfType<IPackage>().Any(user.IsUsing);
        public static bool IsUsingType(this IUser user, CQLinqNamedElements used) => used.Elements.OfType<IType>().Any(user.IsUsing);
        public static bool IsUsingMethod(this IUser user, CQLinqNamedElements used) => used.Elements.OfType<IMethod>().Any(user.IsUsing);
        public static bool IsUsingField(this IUser user, CQLinqNamedElements used) => used.Elements.OfType<IField>().Any(user.IsUsing);
        public static bool IsUsedByProject(this IUsed used, CQLinqNamedElements users) => users.Elements.OfType<NDepend.CodeModel.IProject>().Any(used.IsUsedBy);
        public static bool IsUsedByPackage(this IUsed used, CQLinqNamedElements users) => users.Elements.OfType<IPackage>().Any(used.IsUsedBy);
        public static bool IsUsedByType(this IUsed used, CQLinqNamedElements users) => users.Elements.OfType<IType>().Any(used.IsUsedBy);
        public static bool IsUsedByMethod(this IUsed used, CQLinqNamedElements users) => users.Elements.OfType<IMethod>().Any(used.IsUsedBy);
        public static bool DeriveFrom(this IType type, CQLinqNamedElements baseClasses) => baseClasses.Elements.OfType<IType>().Any(type.DeriveFrom);
        public static ushort? DepthOfDeriveFrom(this IType type, CQLinqNamedElements baseClasses) => baseClasses.Elements.OfType<IType>().Select(b => type.DepthOfDeriveFrom(b)).Min();
        public static bool Implement(this IType type, CQLinqNamedElements interfaces) => interfaces.Elements.OfType<IType>().Any(type.Implement);
        public static bool ReturnTypeIs(this IMethod method, CQLinqNamedElements types) => types.Elements.Contains(method.ReturnType);
        public static bool FieldTypeIs(this IField field, CQLinqNamedElements types) => types.Elements.Contains(field.FieldType);
        public static bool HasAnnotation(this IAnnotationTarget target, CQLinqNamedElements annotations) => annotations.Elements.OfType<IType>().Any(target.HasAnnotation);
        public static bool AssignField(this IMethod method, CQLinqNamedElements fields) => method.FieldsAssigned.Intersect(fields.Elements.OfType<IField>()).Any();
        public static bool IndirectlyAssignField(this IMethod method, CQLinqNamedElements fields) => method.DepthOfAssignField(fields) != null;
        public static ushort? DepthOfAssignField(this IMethod method, CQLinqNamedElements fields) => new[] { method }.DepthOfAssignAnyFields(fields.Elements.OfType<IField>()).ValueOf(method);
        public static bool CreateA(this IMethod method, CQLinqNamedElements types) => types.Elements.OfType<IType>().Any(method.CreateA);
        public static bool IndirectlyCreateA(this IMethod method, CQLinqNamedElements types) => method.DepthOfCreateA(types) != null;
        public static ushort? DepthOfCreateA(this IMethod method, CQLinqNamedElements types) => new[] { method }.DepthOfCreateAny(types.Elements.OfType<IType>()).ValueOf(method);
    }
}
