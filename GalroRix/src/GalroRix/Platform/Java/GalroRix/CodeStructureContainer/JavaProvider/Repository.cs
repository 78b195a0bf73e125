/*
 * A static, process-wide registry of the Java types, members and libraries found while the code
 * model is built. ResolveType, ResolveLib, ResolveMethod and ResolveField look up an existing node
 * and create and register one when the lookup misses. BuildMethod and BuildField then copy
 * visibility and other modifiers from the access bits onto the resolved member. Classes are keyed
 * by dotted full name, and a name registered more than once keeps all its nodes so FindClass can
 * choose between them. All collections are static and shared by every caller, and secondPhase
 * changes what BuildField does.
 */
using NDepend.Core.CodeModelImpl;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class Repository
    {
        /// <summary>
        /// Set on every method that ResolveMethod adds with modeCall false; BuildMethod takes that
        /// path only for static constructors.
        /// </summary>
        private const BooleanAttributes1 StaticConstructorFlag = (BooleanAttributes1)67108864L;
        /// <summary>
        /// Set on methods created by a call-mode lookup with isDependency true, and on fields whose
        /// access has ACC_SYNTHETIC.
        /// </summary>
        private const BooleanAttributes1 DependencyFlag = (BooleanAttributes1)8796093022208L;

        /// <summary>
        /// Holds the first node registered for each full name; later nodes under the same name go
        /// to duplicatedelements instead.
        /// </summary>
        static Dictionary<string, NodeTypeAnalyzed> classes = new Dictionary<string, NodeTypeAnalyzed>();
        /// <summary>
        /// Only members newly added by ResolveMethod's call path or by ResolveField are recorded
        /// here.
        /// </summary>
        static HashSet<NodeBase> members = new HashSet<NodeBase>();
        static Dictionary<string, NodeAssemblyAnalyzed> libs = new Dictionary<string, NodeAssemblyAnalyzed>();
        /// <summary>
        /// For a name registered more than once, lists every node under it in order, starting with
        /// the one kept in classes.
        /// </summary>
        static Dictionary<string, List<NodeBase>> duplicatedelements = new Dictionary<string, List<NodeBase>>();
        public static List<CQLConstraintHolder> cqlQueries = new List<CQLConstraintHolder>();
        /// <summary>
        /// When true, BuildField only resolves the field and leaves its attributes untouched.
        /// </summary>
        public static bool secondPhase = false;

        public static List<string> primitiveDataTypes = new List<string>() { "byte", "short", "int", "long", "float", "double", "boolean", "char", "void" };
        /// <summary>
        /// Sizes match primitiveDataTypes by index, e.g. "long" at index 3 maps to 8 and "void"
        /// maps to 0.
        /// </summary>
        public static short[] primitiveDataTypesSizes = new short[] { 1, 2, 4, 8, 4, 8, 1, 2, 0 };

        public static void SaveMember(NodeBase element)
        {
            if (!members.Contains(element))
                members.Add(element);
        }
        public static void SaveClass(NodeTypeAnalyzed element, String id)
        {
            // Registering A, then B, then C under "p.X" leaves classes["p.X"] as A and
            // duplicatedelements["p.X"] as [A, B, C].
            if (classes.ContainsKey(id))
            {
                if (duplicatedelements.ContainsKey(id))
                    duplicatedelements[id].Add(element);
                else
                {
                    List<NodeBase> list = new List<NodeBase>();
                    list.Add(classes[id]);
                    list.Add(element);
                    duplicatedelements[id] = list;
                }
            }
            else
                classes[id] = element;
        }
        public static void SaveLib(String path, NodeAssemblyAnalyzed element)
        {
            // A second library under the same path replaces the first.
            libs[path] = element;
        }

        public static NodeTypeAnalyzed FindClass(String identifier)
        {
            if (classes.ContainsKey(identifier))
            {
                // With duplicates, the choice is made in order: the current assembly first, then
                // non-framework nodes, then the first node registered.
                if (duplicatedelements.ContainsKey(identifier))
                {
                    foreach (NodeBase item in duplicatedelements[identifier])
                    {
                        NodeTypeAnalyzed type = null;
                        if (item is NodeTypeAnalyzed)
                            type = (NodeTypeAnalyzed)item;
                        else if (item.m_Parent is NodeTypeAnalyzed)
                            type = (NodeTypeAnalyzed)item.m_Parent;

                        // First pass returns the first duplicate whose type (the item itself or
                        // its parent) belongs to JavaProviderImpl.currentAssembly.
                        if (type != null && type.GetAssemblyParent() != null && type.GetAssemblyParent() == global::GalroRix.CodeStructureContainer.JavaProvider.JavaProviderImpl.currentAssembly)
                            return (NodeTypeAnalyzed)item;

                    }
                    // Second pass returns the first duplicate not in a framework project.
                    foreach (NodeBase item in duplicatedelements[identifier])
                    {
                        if (!item.IsInFrameworkProject)
                            return (NodeTypeAnalyzed)item;
                    }

                    return classes[identifier];
                }
                else
                    return classes[identifier];
            }
            else
                return null;
        }

        public static NodeAssemblyAnalyzed ResolveLib(String libPath)
        {
            if (libs.ContainsKey(libPath))
                return libs[libPath];
            else
            {
                NodeAssemblyAnalyzed lib = new NodeAssemblyAnalyzed(libPath);
                // Keyed by ProjectFilePath rather than libPath. If the two differ, later lookups by
                // libPath miss and create another instance.
                SaveLib(lib.ProjectFilePath.ToString(), lib);
                return lib;
            }
        }

        public static NodeTypeAnalyzed ResolveType(String fullTypeName, bool isInherit, bool isnew, string signature)
        {
            // An empty name is treated as java.lang.Object.
            if (fullTypeName == "")
                fullTypeName = "java.lang.Object";
            // Array suffixes are cut first, so "int[][]" becomes "int" and yields null, while
            // "java/lang/String[]" becomes "java.lang.String" below.
            if (fullTypeName.IndexOf("[") != -1)
                fullTypeName = fullTypeName.Substring(0, fullTypeName.IndexOf("["));

            // Primitives get no node, so callers must handle a null type.
            if (primitiveDataTypes.Contains(fullTypeName))
                return null;

            fullTypeName = fullTypeName.Replace("/", ".");

            NodeTypeAnalyzed type = FindClass(fullTypeName);
            // The generic signature is added to the name once: "List" with "<E>" becomes
            // "List<E>", and later calls see the '<' and skip it.
            if (signature != "" && type != null && !type.visited && !type.m_Name.Contains("<"))
            {
                type.m_Name = type.m_Name + signature;
            }

            // A new node is also made when the found one is already visited and isnew is set;
            // since it has the same full name, it is stored in duplicatedelements.
            if (type == null || ((type != null && type.visited) && isnew))
            {
                type = new NodeTypeAnalyzed(fullTypeName, signature);
                SaveClass(type, type.FullName);
                type.SetArtificial(isInherit);
            }
            return type;
        }

        public static NodeMethodAnalyzed ResolveMethod(NodeTypeAnalyzed owner, String signature, String signature2, bool modeCall, string signatureT, bool isDependency)
        {
            NodeMethodAnalyzed method = null;
            // The declaration path adds the method without a lookup and without recording it in
            // members.
            if (!modeCall)
            {
                method = owner.AddMethod(signature, signature2);
                method.SetBooleanAttribute(StaticConstructorFlag);
                return method;
            }
            else
            {
                // The call path reuses a method matching the pattern; only on a miss is an
                // artificial method created and recorded.
                method = owner.getMethodMemberBySignaturePattern(signature, signature2, true);
                if (method == null)
                {
                    method = owner.AddMethod(signature, signature2);
                    method.setArtificial(modeCall);
                    if (isDependency)
                        method.SetBooleanAttribute(
                       DependencyFlag);
                    SaveMember(method);
                }
                // The template signature is added only while the method name has no '<'.
                if (method != null && signatureT != "" && !method.m_Name.Contains("<"))
                {
                    method.AddTemplateSignature(signatureT);
                }
                return method;
            }
           

        }
        public static NodeFieldAnalyzed ResolveField(NodeTypeAnalyzed owner, String signature, bool modeCall)
        {
            // A missing field is added as artificial when modeCall is true and recorded in
            // members.
            NodeFieldAnalyzed field = owner.getFieldMemberBySignaturePattern(signature, modeCall);
            if (field == null)
            {
                field = owner.AddField(signature);
                field.SetArtificial(modeCall);
                SaveMember(field);
            }
            return field;
        }

        public static NodeMethodAnalyzed BuildMethod(String name,String name2, NodeTypeAnalyzed owner,
            bool isConstructor, int access, String[] exceptions, String desc, string signature)
        {

            // isInstanceMethod is passed as modeCall, so a static constructor is always added
            // fresh, and any other method is looked up or created; setArtificial(false) then marks
            // it as declared.
            List<Modifier> modifiers = ModifierUtils.toModifierList(access);
            bool isInstanceMethod = true;
            if (isConstructor && modifiers.Contains(Modifier.STATIC))
                isInstanceMethod = false;
            NodeMethodAnalyzed method = ResolveMethod(owner, name, name2, isInstanceMethod, signature, false);
            method.setArtificial(false);
            if (isConstructor)
                method.SetBooleanAttribute (BooleanAttributes1.IsConstructor);

            // --------- Visibility
            Modifier mVis = ModifierUtils.visibilityFromAsm(access);
            // Package visibility counts as public for methods, whereas BuildField sets no
            // visibility flag for it.
            if (mVis == Modifier.PUBLIC || mVis == Modifier.PACKAGE)
                method.SetBooleanAttribute(BooleanAttributes1.IsPublic);
            else if (mVis == Modifier.PRIVATE)
            {
                method.ResetBooleanAttribute(BooleanAttributes1.IsPublic);
                method.SetBooleanAttribute(BooleanAttributes1.IsPrivate);
            }
            else if (mVis == Modifier.PROTECTED)
            {
                method.ResetBooleanAttribute(BooleanAttributes1.IsPublic);
                method.SetBooleanAttribute(BooleanAttributes1.IsProtected);
            }

            // --------- Specific
            if (modifiers != null && modifiers.Contains(Modifier.STATIC))
                method.SetBooleanAttribute(BooleanAttributes1.IsStatic);

            return method;
        }
        public static NodeFieldAnalyzed BuildField(String name, NodeTypeAnalyzed owner,
            NodeTypeAnalyzed returnType, int access, int size)
        {
            // Resolved in call mode, so the field may already exist from an earlier reference.
            NodeFieldAnalyzed field = ResolveField(owner, name, true);

            if (!secondPhase)
            {
                // --------- Visibility
                Modifier mVis = ModifierUtils.visibilityFromAsm(access);
                if (mVis == Modifier.PUBLIC)
                    field.SetBooleanAttribute(BooleanAttributes1.IsPublic);
                else if (mVis == Modifier.PRIVATE)
                {
                    field.ResetBooleanAttribute(BooleanAttributes1.IsPublic);
                    field.SetBooleanAttribute(BooleanAttributes1.IsPrivate);
                }
                else if (mVis == Modifier.PROTECTED)
                {
                    field.ResetBooleanAttribute(BooleanAttributes1.IsPublic);
                    field.SetBooleanAttribute(BooleanAttributes1.IsProtected);
                }

                // --------- Specific
                List<Modifier> modifiers = ModifierUtils.toModifierList(access);
                if (modifiers != null && modifiers.Contains(Modifier.FINAL))
                    field.SetBooleanAttribute(BooleanAttributes1.IsFinal);
                if (modifiers != null && modifiers.Contains(Modifier.STATIC))
                    field.SetBooleanAttribute(BooleanAttributes1.IsStatic);
                field.IsOfType = returnType;

                if ((access & Opcodes.ACC_SYNTHETIC) != 0)
                    field.SetBooleanAttribute(DependencyFlag);

                if (owner.IsEnumeration)
                    field.SetBooleanAttribute(BooleanAttributes1.IsEnumValue);
                // Static fields get an instance size of 0; others get size cast to ushort.
                if (field.IsStatic)
                {
                    field.SetSizeOfInst(0);
                }
                else
                {
                    field.SetSizeOfInst((ushort)size);
                }
            }
            return field;
        }
        public static HashSet<NodeTypeAnalyzed> getAllClasses(bool domainCheck)
        {
            HashSet<NodeTypeAnalyzed> all = new HashSet<NodeTypeAnalyzed>();
            // Only the first node for each name is returned, and domainCheck true also drops
            // framework-project nodes.
            foreach (NodeBase item in classes.Values)
            {
                if (item is NodeTypeAnalyzed && (!domainCheck || (domainCheck && !item.IsInFrameworkProject)))
                    all.Add((NodeTypeAnalyzed)item);
            }
            return all;
        }
        public static List<NodeBase> getAllMembers()
        {
            List<NodeBase> all = new List<NodeBase>();
            foreach (NodeBase item in members)
            {
                // Methods are included whenever artificial; fields need to be artificial and to
                // have a non-null m_NodesWhichUseMe.
                if ((item is NodeMethodAnalyzed &&
                    ((NodeMethodAnalyzed)item).isArtificial()) ||
                    (item is NodeFieldAnalyzed &&
                    ((NodeFieldAnalyzed)item).isArtificial() &&
                    item.m_NodesWhichUseMe != null))
                    all.Add(item);
            }
            return all;
        }
        public static HashSet<NodeBase> getAll()
        {
            // Returns the live set itself, so changes by the caller change the registry.
            return members;
        }

    }
}
