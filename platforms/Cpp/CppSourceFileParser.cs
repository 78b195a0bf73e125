using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClangSharp;
using ClangSharp.Interop;
using NDepend.Core.AnalysisBase;
using NDepend.Core.CodeModelImpl;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.DuringAnalysis;

namespace IxlaVel.Platform.Cpp
{
    /// <summary>
    /// Reads one file with libclang and fills the project with the declarations made in it (not
    /// in the files it includes, each file being read on its own): namespaces, classes, structs,
    /// unions and enums, functions and methods with their lines, comments and cyclomatic
    /// complexity, fields and variables, and the USRs of what each of them uses.
    /// </summary>
    internal sealed class CppSourceFileParser
    {
        private readonly CppProviderImpl m_Provider;
        private readonly NodeCppProjectAnalyzed m_Project;
        private readonly PlatformAnalysisInput m_In;
        private SourceFileAnalyzed m_SourceFile;
        private string m_FileName;
        private bool[] m_CommentLines;

        public CppSourceFileParser(CppProviderImpl provider, NodeCppProjectAnalyzed project, PlatformAnalysisInput pIn)
        {
            m_Provider = provider;
            m_Project = project;
            m_In = pIn;
        }

        public void Parse(CXIndex index, string path, string[] args)
        {
            // KeepGoing lets libclang carry on past errors, so a file with errors still yields its
            // declarations. A file that fails outright is only logged and skipped.
            var error = CXTranslationUnit.TryParse(index, path, args, ReadOnlySpan<CXUnsavedFile>.Empty, CXTranslationUnit_Flags.CXTranslationUnit_KeepGoing, out var handle);
            if (error != CXErrorCode.CXError_Success)
            {
                m_In.AnalysisLogger.LogWarning.lz("The file {" + path + "} can't be parsed: " + error);
                return;
            }
            using (var unit = TranslationUnit.GetOrCreate(handle))
            {
                for (uint i = 0; i < handle.NumDiagnostics; i++)
                {
                    using (var diagnostic = handle.GetDiagnostic(i))
                    {
                        // Only errors and fatal errors are logged; warnings and notes are dropped.
                        if (diagnostic.Severity >= CXDiagnosticSeverity.CXDiagnostic_Error)
                            m_In.AnalysisLogger.LogWarning.lz(diagnostic.Format(CXDiagnostic.DefaultDisplayOptions).ToString());
                    }
                }
                // Set before the visit, since Position, GetFileType and CommentsOf read these
                // fields.
                m_SourceFile = m_Project.GetSourceFile(path, m_In.IdGenerator);
                m_FileName = Path.GetFileName(path);
                // Counted from the file text, 1-based like the lines libclang reports.
                m_CommentLines = CommentLines(File.ReadAllText(path));
                foreach (var child in unit.TranslationUnitDecl.CursorChildren)
                    VisitDeclaration(child, null);
            }
        }

        private void VisitDeclaration(Cursor cursor, NodeCppTypeAnalyzed declaringType)
        {
            // Declarations from included files are skipped with their whole subtree. They are
            // filled in when that file is parsed itself.
            if (!cursor.Location.IsFromMainFile) return;
            switch (cursor.CursorKind)
            {
                case CXCursorKind.CXCursor_Namespace:
                case CXCursorKind.CXCursor_LinkageSpec:
                    // Blocks such as extern "C" are walked like namespaces. Members of both have
                    // no declaring type.
                    foreach (var child in cursor.CursorChildren) VisitDeclaration(child, null);
                    break;
                case CXCursorKind.CXCursor_ClassDecl:
                case CXCursorKind.CXCursor_StructDecl:
                case CXCursorKind.CXCursor_UnionDecl:
                case CXCursorKind.CXCursor_ClassTemplate:
                case CXCursorKind.CXCursor_EnumDecl:
                    VisitType(cursor);
                    break;
                case CXCursorKind.CXCursor_FunctionDecl:
                case CXCursorKind.CXCursor_FunctionTemplate:
                case CXCursorKind.CXCursor_CXXMethod:
                case CXCursorKind.CXCursor_Constructor:
                case CXCursorKind.CXCursor_Destructor:
                case CXCursorKind.CXCursor_ConversionFunction:
                    VisitFunction(cursor);
                    break;
                case CXCursorKind.CXCursor_FieldDecl:
                case CXCursorKind.CXCursor_VarDecl:
                case CXCursorKind.CXCursor_EnumConstantDecl:
                    VisitField(cursor, declaringType);
                    break;
            }
        }

        private void VisitType(Cursor cursor)
        {
            var h = cursor.Handle;
            // Only the definition sets the position and the attributes. GetType alone still makes
            // the node when a member or nested type refers to it.
            if (!h.IsDefinition) return; // a forward declaration
            var type = GetType(h);
            if (type == null) return;
            type.AddSourceFileDecl(Position(cursor));
            switch (cursor.CursorKind)
            {
                case CXCursorKind.CXCursor_StructDecl:
                case CXCursorKind.CXCursor_UnionDecl:
                    type.SetBooleanAttribute(BooleanAttributes1.IsStructure);
                    break;
                case CXCursorKind.CXCursor_EnumDecl:
                    type.SetBooleanAttribute(BooleanAttributes1.IsEnumeration);
                    break;
                case CXCursorKind.CXCursor_ClassTemplate:
                    type.SetBooleanAttribute(BooleanAttributes1.IsGeneric);
                    break;
            }
            if (h.CXXRecord_IsAbstract) type.SetBooleanAttribute(BooleanAttributes1.IsAbstract);
            // A nested type takes its access specifier; any other type is public.
            if (type.m_Parent is NodeType) SetAccess(type, h);
            else type.SetBooleanAttribute(BooleanAttributes1.IsPublic);
            foreach (var child in cursor.CursorChildren)
            {
                // Base classes are kept as the USRs of their declarations. Every other child is
                // visited with this type as its declaring type.
                if (child.CursorKind == CXCursorKind.CXCursor_CXXBaseSpecifier)
                    type.baseUsrs.Add(child.Handle.Type.Declaration.Usr.ToString());
                else
                    VisitDeclaration(child, type);
            }
        }

        private void VisitFunction(Cursor cursor)
        {
            var h = cursor.Handle;
            // The semantic parent of an out-of-line definition such as A::f is class A, so it
            // joins A wherever it is written.
            bool isMember = IsRecord(h.SemanticParent.Kind);
            var type = isMember ? GetType(h.SemanticParent) : GetFileType(h);
            if (type == null) return;
            string usr = h.Usr.ToString();
            // Without a USR there is no repository key, so the declaration is skipped.
            if (usr.Length == 0) return;
            var parameters = cursor.CursorChildren.Where(c => c.CursorKind == CXCursorKind.CXCursor_ParmDecl).ToList();
            // The repository is shared across files, so a declaration in a header and its
            // definition in a source file share one node, made at the first one seen.
            if (!m_Provider.Repository.TryGetValue(usr, out var node))
            {
                var created = new NodeCppMethodAnalyzed();
                // The name carries the parameter types, e.g. f(int,const char *), so overloads
                // differ.
                created.m_Name = h.Spelling + "(" + string.Join(",", parameters.Select(p => p.Handle.Type.Spelling.ToString())) + ")";
                created.m_Id = (int)m_In.IdGenerator.GetNew();
                created.SetNbParameters((ushort)parameters.Count);
                if (isMember) SetAccess(created, h);
                else created.SetBooleanAttribute(h.Linkage == CXLinkageKind.CXLinkage_Internal ? BooleanAttributes1.IsPrivate : BooleanAttributes1.IsPublic);
                // Free functions count as static.
                if (!isMember || h.CXXMethod_IsStatic) created.SetBooleanAttribute(BooleanAttributes1.IsStatic);
                if (h.CXXMethod_IsVirtual) created.SetBooleanAttribute(BooleanAttributes1.IsVirtual);
                if (h.CXXMethod_IsPureVirtual) created.SetBooleanAttribute(BooleanAttributes1.IsAbstract);
                if (cursor.CursorKind == CXCursorKind.CXCursor_Constructor) created.SetBooleanAttribute(BooleanAttributes1.IsConstructor);
                if (cursor.CursorKind == CXCursorKind.CXCursor_FunctionTemplate) created.SetBooleanAttribute(BooleanAttributes1.Method_IsGeneric);
                type.AddChild(created);
                m_Provider.Repository[usr] = created;
                node = created;
            }
            // A USR already taken by a node of another kind is skipped.
            if (!(node is NodeCppMethodAnalyzed method)) return;
            method.AddSourceFileDecl(Position(cursor));
            CollectUses(cursor, method.usedUsrs, method.writtenUsrs);
            // The body is the last compound statement among the children. A declaration without
            // one stops after its uses.
            var body = cursor.CursorChildren.LastOrDefault(c => c.CursorKind == CXCursorKind.CXCursor_CompoundStmt);
            // Only the first body seen gives the metrics; later ones are ignored.
            if (body == null || method.hasBody) return;
            // The definition decides the file a free function is put in, and gives the metrics.
            method.hasBody = true;
            // Added only when the parent differs, so a function declared and defined in one file
            // is added once.
            if (!isMember && method.m_Parent != type) type.AddChild(method);
            var lines = new HashSet<uint>();
            // Complexity starts at 1 for the single path; MeasureBody adds one per branch.
            uint cc = 1, variables = 0;
            MeasureBody(body, lines, ref cc, ref variables);
            method.SetNbLinesOfCode((uint)lines.Count);
            method.SetCC((ushort)cc);
            method.SetNbVariables((ushort)variables);
            method.SetNbLinesOfComment(CommentsOf(cursor));
        }

        private void VisitField(Cursor cursor, NodeCppTypeAnalyzed declaringType)
        {
            var h = cursor.Handle;
            // Enum constants are members of their enum.
            bool isMember = IsRecord(h.SemanticParent.Kind) || h.SemanticParent.Kind == CXCursorKind.CXCursor_EnumDecl;
            // The type passed by VisitType comes first. At namespace level it is null, and the
            // semantic parent is looked up instead.
            var type = isMember ? declaringType ?? GetType(h.SemanticParent) : GetFileType(h);
            if (type == null) return;
            string usr = h.Usr.ToString();
            if (usr.Length == 0) return;
            if (!m_Provider.Repository.TryGetValue(usr, out var node))
            {
                var created = new NodeCppFieldAnalyzed();
                created.m_Name = h.Spelling.ToString();
                created.m_Id = (int)m_In.IdGenerator.GetNew();
                if (cursor.CursorKind == CXCursorKind.CXCursor_EnumConstantDecl)
                {
                    created.SetBooleanAttribute(BooleanAttributes1.IsEnumValue);
                    created.SetBooleanAttribute(BooleanAttributes1.IsPublic);
                    created.SetBooleanAttribute(BooleanAttributes1.IsStatic);
                    created.SetBooleanAttribute(BooleanAttributes1.IsFinal);
                }
                else
                {
                    if (isMember) SetAccess(created, h);
                    else created.SetBooleanAttribute(h.Linkage == CXLinkageKind.CXLinkage_Internal ? BooleanAttributes1.IsPrivate : BooleanAttributes1.IsPublic);
                    // A variable reached here is at namespace scope or a static data member, never
                    // a local, since function bodies are not visited for declarations.
                    if (cursor.CursorKind == CXCursorKind.CXCursor_VarDecl) created.SetBooleanAttribute(BooleanAttributes1.IsStatic);
                    // A const-qualified field or variable counts as final.
                    if (h.Type.IsConstQualified) created.SetBooleanAttribute(BooleanAttributes1.IsFinal);
                }
                type.AddChild(created);
                m_Provider.Repository[usr] = created;
                node = created;
            }
            if (!(node is NodeCppFieldAnalyzed field)) return;
            field.AddSourceFileDecl(Position(cursor));
            // Fields record no writes.
            CollectUses(cursor, field.usedUsrs, null);
        }

        /// <summary>The node of a class, struct, union or enum, made at its first declaration seen in the project; null for an anonymous one.</summary>
        private NodeCppTypeAnalyzed GetType(CXCursor declaration)
        {
            string usr = declaration.Usr.ToString();
            // A USR already held by a node that is not a type gives null.
            if (m_Provider.Repository.TryGetValue(usr, out var node)) return node as NodeCppTypeAnalyzed;
            string name = declaration.Spelling.ToString();
            // Anonymous or unnamed records get no node, and their members are skipped with them.
            if (usr.Length == 0 || name.Length == 0 || declaration.IsAnonymous) return null;
            // The outer type is made first, recursively, so nested names chain: Inner in Outer in
            // namespace a::b becomes a.b.Outer.Inner.
            var outer = IsRecord(declaration.SemanticParent.Kind) ? GetType(declaration.SemanticParent) : null;
            string package = PackageOf(declaration);
            string fullName = outer != null ? outer.m_FullName + "." + name : package.Length == 0 ? name : package + "." + name;
            var type = new NodeCppTypeAnalyzed(package, name, fullName, m_In.IdGenerator);
            type.SetProjectParent(m_Project);
            if (outer != null)
            {
                outer.AddChild(type);
                type.SetBooleanAttribute(BooleanAttributes1.IsNested);
            }
            m_Provider.Repository[usr] = type;
            return type;
        }

        /// <summary>The type named after this file that holds its free functions and variables of the declaration's namespace.</summary>
        private NodeCppTypeAnalyzed GetFileType(CXCursor declaration)
        {
            string package = PackageOf(declaration);
            // One file type per namespace and file: a file with functions in two namespaces gets
            // two.
            string key = package + "|" + m_SourceFile.FilePathString;
            if (!m_Project.FileTypes.TryGetValue(key, out var type))
            {
                // Named after the file with its extension: x.cpp in namespace a.b becomes
                // a.b.x.cpp.
                type = new NodeCppTypeAnalyzed(package, m_FileName, package.Length == 0 ? m_FileName : package + "." + m_FileName, m_In.IdGenerator);
                type.SetBooleanAttribute(BooleanAttributes1.IsPublic);
                type.SetBooleanAttribute(BooleanAttributes1.IsStatic);
                // Spans the whole file: a text with 9 newlines has 10 lines and an array of 11
                // entries.
                type.AddSourceFileDecl(new PositionInSourceFile(m_SourceFile, 1, (uint)m_CommentLines.Length - 1));
                type.SetProjectParent(m_Project);
                m_Project.FileTypes[key] = type;
            }
            return type;
        }

        /// <summary>The enclosing namespaces joined with '.'; anonymous namespaces add nothing.</summary>
        private static string PackageOf(CXCursor declaration)
        {
            var names = new List<string>();
            // Only namespaces count here. Enclosing classes are skipped, as nesting is handled by
            // GetType.
            for (var p = declaration.SemanticParent; !p.IsNull && p.Kind != CXCursorKind.CXCursor_TranslationUnit; p = p.SemanticParent)
            {
                // Inserting at the front puts the outermost namespace first.
                if (p.Kind == CXCursorKind.CXCursor_Namespace && p.Spelling.ToString().Length > 0) names.Insert(0, p.Spelling.ToString());
            }
            return string.Join(".", names);
        }

        private static bool IsRecord(CXCursorKind kind) =>
            kind == CXCursorKind.CXCursor_ClassDecl || kind == CXCursorKind.CXCursor_StructDecl || kind == CXCursorKind.CXCursor_UnionDecl || kind == CXCursorKind.CXCursor_ClassTemplate;

        private static void SetAccess(NodeBase node, CXCursor h)
        {
            // Public also covers a declaration with no access specifier.
            switch (h.CXXAccessSpecifier)
            {
                case CX_CXXAccessSpecifier.CX_CXXPrivate: node.SetBooleanAttribute(BooleanAttributes1.IsPrivate); break;
                case CX_CXXAccessSpecifier.CX_CXXProtected: node.SetBooleanAttribute(BooleanAttributes1.IsProtected); break;
                default: node.SetBooleanAttribute(BooleanAttributes1.IsPublic); break;
            }
        }

        /// <summary>Records the USRs of what the declaration and its code call, read and name as a type, and of the fields and variables it assigns.</summary>
        private static void CollectUses(Cursor cursor, List<string> used, List<string> written)
        {
            foreach (var child in cursor.CursorChildren)
            {
                switch (child.CursorKind)
                {
                    case CXCursorKind.CXCursor_CallExpr:
                    case CXCursorKind.CXCursor_DeclRefExpr:
                    case CXCursorKind.CXCursor_MemberRefExpr:
                    case CXCursorKind.CXCursor_MemberRef:
                    case CXCursorKind.CXCursor_TypeRef:
                    case CXCursorKind.CXCursor_TemplateRef:
                        // An unresolved reference gives a null cursor and is skipped.
                        var referenced = child.Handle.Referenced;
                        if (!referenced.IsNull) used.Add(referenced.Usr.ToString());
                        break;
                    // Among binary operators only plain assignment writes; every compound
                    // assignment does.
                    case CXCursorKind.CXCursor_BinaryOperator when child.Spelling == "=":
                    case CXCursorKind.CXCursor_CompoundAssignOperator:
                        var target = child.CursorChildren.FirstOrDefault();
                        while (target != null && target.CursorKind == CXCursorKind.CXCursor_UnexposedExpr) target = target.CursorChildren.FirstOrDefault();
                        // Only a direct variable or member is recorded; a write through an index
                        // or a pointer is not.
                        if (written != null && target != null && (target.CursorKind == CXCursorKind.CXCursor_MemberRefExpr || target.CursorKind == CXCursorKind.CXCursor_DeclRefExpr))
                            written.Add(target.Handle.Referenced.Usr.ToString());
                        break;
                }
                // Every child is searched too, so the arguments of a call and both sides of an
                // assignment are seen.
                CollectUses(child, used, written);
            }
        }

        /// <summary>Lines of code are the lines statements and expressions start on; the complexity counts 1 and each branch.</summary>
        private static void MeasureBody(Cursor cursor, HashSet<uint> lines, ref uint cc, ref uint variables)
        {
            foreach (var child in cursor.CursorChildren)
            {
                switch (child.CursorKind)
                {
                    case CXCursorKind.CXCursor_IfStmt:
                    case CXCursorKind.CXCursor_ForStmt:
                    case CXCursorKind.CXCursor_CXXForRangeStmt:
                    case CXCursorKind.CXCursor_WhileStmt:
                    case CXCursorKind.CXCursor_DoStmt:
                    // Each case label counts and default does not; each catch counts.
                    case CXCursorKind.CXCursor_CaseStmt:
                    case CXCursorKind.CXCursor_CXXCatchStmt:
                    case CXCursorKind.CXCursor_ConditionalOperator:
                        cc++;
                        break;
                    // Each && and || adds a path.
                    case CXCursorKind.CXCursor_BinaryOperator when child.Spelling == "&&" || child.Spelling == "||":
                        cc++;
                        break;
                    // Every variable declared in the body counts, loop variables included.
                    case CXCursorKind.CXCursor_VarDecl:
                        variables++;
                        break;
                }
                // Distinct start lines of statements and expressions in this file. Blocks add no
                // line of their own, and macro code counts at the line where it is used. A call
                // whose argument starts on the next line counts 2.
                if (child.CursorKind != CXCursorKind.CXCursor_CompoundStmt && child.Location.IsFromMainFile)
                {
                    child.Location.GetExpansionLocation(out _, out uint line, out _, out _);
                    lines.Add(line);
                }
                MeasureBody(child, lines, ref cc, ref variables);
            }
        }

        private PositionInSourceFile Position(Cursor cursor)
        {
            // Expansion locations put code from a macro at the line where it is used.
            cursor.Extent.Start.GetExpansionLocation(out _, out uint line, out _, out _);
            cursor.Extent.End.GetExpansionLocation(out _, out uint endLine, out _, out _);
            return new PositionInSourceFile(m_SourceFile, line, endLine);
        }

        /// <summary>The comment lines of a declaration, with the comment lines just above it.</summary>
        private uint CommentsOf(Cursor cursor)
        {
            var position = Position(cursor);
            uint first = position.Line;
            while (first > 1 && m_CommentLines[first - 1]) first--;
            uint count = 0;
            // The bound on the array length keeps the index within the array.
            for (uint line = first; line <= position.EndLine && line < m_CommentLines.Length; line++)
                if (m_CommentLines[line]) count++;
            return count;
        }

        /// <summary>Marks (1-based) the lines that hold a comment, skipping string and character literals.</summary>
        internal static bool[] CommentLines(string text)
        {
            var lines = new bool[text.Count(c => c == '\n') + 2];
            int line = 1;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\n') line++;
                else if (c == '"' || c == '\'')
                {
                    // Skips a literal up to its closing quote or the end of the line. A backslash
                    // skips the next character, so \" does not close it.
                    for (i++; i < text.Length && text[i] != c && text[i] != '\n'; i++)
                        if (text[i] == '\\') i++;
                }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
                {
                    // Stops before the newline so the outer loop counts it.
                    lines[line] = true;
                    while (i + 1 < text.Length && text[i + 1] != '\n') i++;
                }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    lines[line] = true;
                    for (i += 2; i < text.Length && !(text[i] == '*' && i + 1 < text.Length && text[i + 1] == '/'); i++)
                    {
                        // Each line a block comment spans is marked.
                        if (text[i] == '\n') lines[++line] = true;
                    }
                    i++;
                }
            }
            return lines;
        }
    }
}
