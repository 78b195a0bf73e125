// Stand-in for the external Java source parser that JavaSourceAnalyzer (GalroRix) starts as
// "SourceAnalyzer/JavaParser -data <workspace> -clean -output <dir>". It reads the src and lib
// entries of the workspace projects' .classpath files, parses and attributes every .java file with
// the JDK's compiler tree API, and writes <dir>/index.xml plus one XML file per top-level type in
// the schema that SourceFileParser and JavaProviderImpl.ReadIndexFile read.

import com.sun.source.tree.*;
import com.sun.source.util.*;
import java.io.*;
import java.nio.charset.StandardCharsets;
import java.nio.file.*;
import java.util.*;
import java.util.regex.*;
import java.util.stream.*;
import javax.lang.model.element.*;
import javax.lang.model.type.*;
import javax.lang.model.util.*;
import javax.tools.*;

public class JavaParser
{
    static final Pattern ENTRY = Pattern.compile("<classpathentry\\s+kind\\s*=\\s*\"(src|lib)\"\\s+path\\s*=\\s*\"([^\"]*)\"");
    static final Set<Tree.Kind> OPERATORS = EnumSet.of(Tree.Kind.METHOD_INVOCATION, Tree.Kind.NEW_CLASS, Tree.Kind.NEW_ARRAY,
        Tree.Kind.ARRAY_ACCESS, Tree.Kind.MEMBER_SELECT, Tree.Kind.TYPE_CAST, Tree.Kind.INSTANCE_OF, Tree.Kind.CONDITIONAL_EXPRESSION,
        Tree.Kind.RETURN, Tree.Kind.IF, Tree.Kind.FOR_LOOP, Tree.Kind.ENHANCED_FOR_LOOP, Tree.Kind.WHILE_LOOP, Tree.Kind.DO_WHILE_LOOP,
        Tree.Kind.SWITCH, Tree.Kind.SWITCH_EXPRESSION, Tree.Kind.CASE, Tree.Kind.BREAK, Tree.Kind.CONTINUE, Tree.Kind.THROW, Tree.Kind.TRY,
        Tree.Kind.CATCH, Tree.Kind.SYNCHRONIZED, Tree.Kind.LAMBDA_EXPRESSION, Tree.Kind.MEMBER_REFERENCE, Tree.Kind.ASSERT, Tree.Kind.YIELD);

    Trees trees;
    Types types;
    Elements elements;
    CompilationUnitTree unit;
    LineMap lines;
    boolean[] commentLines;
    Map<String, String> imports = new HashMap<>();

    public static void main(String[] args) throws Exception
    {
        String data = null, output = null;
        for (int i = 0; i + 1 < args.length; i++)
        {
            if (args[i].equals("-data")) data = args[++i];
            else if (args[i].equals("-output")) output = args[++i];
        }
        if (data == null || output == null)
        {
            System.err.println("usage: JavaParser -data <workspace> [-clean] -output <dir>");
            System.exit(2);
        }
        new JavaParser().run(data, output);
    }

    // Each project folder of the workspace holds a .classpath whose src paths are relative to it.
    // A source is named in index.xml by the path the workspace was written with, so that the
    // caller's map from copied to original files finds it.
    void run(String data, String output) throws Exception
    {
        Map<Path, String> sources = new LinkedHashMap<>();
        List<String> libs = new ArrayList<>();
        File[] projects = Optional.ofNullable(new File(data).listFiles(File::isDirectory)).orElse(new File[0]);
        Arrays.sort(projects);
        for (File project : projects)
        {
            File classpath = new File(project, ".classpath");
            if (!classpath.isFile())
                continue;
            Matcher m = ENTRY.matcher(Files.readString(classpath.toPath(), StandardCharsets.UTF_8));
            while (m.find())
            {
                if (m.group(1).equals("lib"))
                {
                    libs.add(m.group(2));
                    continue;
                }
                Path root = project.toPath().resolve(m.group(2));
                if (!Files.isDirectory(root))
                    continue;
                try (Stream<Path> walk = Files.walk(root))
                {
                    for (Path p : walk.filter(f -> f.toString().endsWith(".java")).sorted().collect(Collectors.toList()))
                        sources.put(p.toAbsolutePath().normalize(), data + "/" + project.getName() + "/" + m.group(2) + "/" + root.relativize(p).toString().replace('\\', '/'));
                }
            }
        }

        JavaCompiler javac = ToolProvider.getSystemJavaCompiler();
        StandardJavaFileManager fm = javac.getStandardFileManager(null, null, StandardCharsets.UTF_8);
        List<String> options = new ArrayList<>(List.of("-proc:none", "-Xlint:none", "-nowarn"));
        if (!libs.isEmpty())
            options.addAll(List.of("-classpath", String.join(File.pathSeparator, libs)));
        int[] errors = new int[1];
        DiagnosticListener<JavaFileObject> count = d -> { if (d.getKind() == Diagnostic.Kind.ERROR) errors[0]++; };
        JavacTask task = (JavacTask) javac.getTask(null, fm, count, options, null, fm.getJavaFileObjectsFromPaths(sources.keySet()));
        Iterable<? extends CompilationUnitTree> units = task.parse();
        try
        {
            task.analyze();
        }
        catch (Throwable t)
        {
            // What was attributed before the failure is kept; the rest is written from the trees.
            System.err.println("JavaParser: attribution stopped: " + t);
        }
        trees = Trees.instance(task);
        types = task.getTypes();
        elements = task.getElements();

        File out = new File(output);
        StringBuilder index = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<index>\n");
        int nbTypes = 0;
        for (CompilationUnitTree u : units)
        {
            unit = u;
            lines = u.getLineMap();
            commentLines = commentLines(u.getSourceFile().getCharContent(true).toString());
            imports.clear();
            for (ImportTree i : u.getImports())
                if (!i.isStatic())
                    imports.put(simpleName(i.getQualifiedIdentifier().toString()), i.getQualifiedIdentifier().toString());
            String path = sources.get(Paths.get(u.getSourceFile().toUri()).normalize());
            String rel = "parsed/" + path.substring(data.length() + 1);
            int from = 1, n = 0;
            for (Tree decl : u.getTypeDecls())
            {
                if (!(decl instanceof ClassTree))
                    continue;
                // SourceFileParser reads the first type of a file only, so each top-level type
                // gets its own file, all of them indexed under the same source.
                try
                {
                    StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
                    writeType(xml, new TreePath(new TreePath(u), decl), from, false);
                    String name = rel + (n++ == 0 ? "" : "." + n) + ".xml";
                    File file = new File(out, name);
                    file.getParentFile().mkdirs();
                    Files.writeString(file.toPath(), xml, StandardCharsets.UTF_8);
                    index.append("  <file name=\"").append(esc(name)).append("\" path=\"").append(esc(path)).append("\"/>\n");
                    nbTypes++;
                }
                catch (RuntimeException e)
                {
                    System.err.println("JavaParser: " + path + ": " + e);
                }
                from = endLine(decl) + 1;
            }
        }
        index.append("</index>\n");
        out.mkdirs();
        Files.writeString(new File(out, "index.xml").toPath(), index, StandardCharsets.UTF_8);
        System.out.println("JavaParser: " + sources.size() + " sources, " + nbTypes + " types, " + errors[0] + " compile errors");
    }

    // from is the first line after the previous declaration, so leading doc comments count.
    void writeType(StringBuilder xml, TreePath path, int from, boolean nested)
    {
        ClassTree tree = (ClassTree) path.getLeaf();
        TypeElement type = (TypeElement) trees.getElement(path);
        String kind = tree.getKind() == Tree.Kind.INTERFACE ? "interface" : tree.getKind() == Tree.Kind.ENUM ? "enum"
            : tree.getKind() == Tree.Kind.ANNOTATION_TYPE ? "annotation" : "class";
        Set<Modifier> mods = type != null ? type.getModifiers() : tree.getModifiers().getFlags();
        xml.append("<type name=\"").append(esc(type != null ? binaryName(type) : tree.getSimpleName().toString())).append('"');
        attr(xml, "vis", vis(mods));
        attr(xml, "kind", kind);
        if (!tree.getTypeParameters().isEmpty())
            attr(xml, "g", tree.getTypeParameters().stream().map(p -> p.getName().toString()).collect(Collectors.joining(",", "<", ">")));
        attr(xml, "c", String.valueOf(comments(from, endLine(tree))));
        if (mods.contains(Modifier.FINAL)) attr(xml, "fin", "true");
        if (mods.contains(Modifier.ABSTRACT) && kind.equals("class")) attr(xml, "abs", "true");
        if (nested) attr(xml, "n", "true");
        attr(xml, "s", String.valueOf(line(tree)));
        xml.append(">\n");
        if (type != null)
        {
            annotations(xml, type);
            if (type.getSuperclass().getKind() != TypeKind.NONE)
                xml.append("<extends><extend name=\"").append(esc(typeName(type.getSuperclass()))).append("\"/></extends>\n");
            if (!type.getInterfaces().isEmpty())
            {
                xml.append("<interfaces>");
                for (TypeMirror i : type.getInterfaces())
                    xml.append("<interface name=\"").append(esc(typeName(i))).append("\"/>");
                xml.append("</interfaces>\n");
            }
        }
        // javac puts the fields' initialisers into the constructors that do not start with this(...),
        // a static field's into the static initialiser (a constant's into neither).
        List<TreePath> inits = new ArrayList<>(), statics = new ArrayList<>();
        for (Tree member : tree.getMembers())
        {
            Element el = trees.getElement(new TreePath(path, member));
            if (member instanceof VariableTree && ((VariableTree) member).getInitializer() != null && !(el instanceof VariableElement && ((VariableElement) el).getConstantValue() != null))
                (el != null && el.getModifiers().contains(Modifier.STATIC) ? statics : inits).add(new TreePath(new TreePath(path, member), ((VariableTree) member).getInitializer()));
        }
        int next = line(tree) + 1;
        for (Tree member : tree.getMembers())
        {
            // Members javac generates (the default constructor) have no end position: the default
            // constructor is written where it runs initialisers.
            if (trees.getSourcePositions().getEndPosition(unit, member) < 0 && (inits.isEmpty() || !(member instanceof MethodTree)))
                continue;
            TreePath memberPath = new TreePath(path, member);
            if (member instanceof ClassTree)
                writeType(xml, memberPath, next, true);
            else if (member instanceof MethodTree)
                writeMethod(xml, memberPath, type, next, inits);
            else if (member instanceof VariableTree)
                writeField(xml, memberPath);
            else if (member instanceof BlockTree && ((BlockTree) member).isStatic())
            {
                writeStaticInit(xml, memberPath, next, statics);
                statics = List.of();
            }
            next = endLine(member) + 1;
        }
        if (!statics.isEmpty())
            writeStaticInit(xml, statics.get(0).getParentPath(), next, statics);
        xml.append("</type>\n");
    }

    void writeField(StringBuilder xml, TreePath path)
    {
        VariableTree tree = (VariableTree) path.getLeaf();
        Element field = trees.getElement(path);
        Set<Modifier> mods = field != null ? field.getModifiers() : tree.getModifiers().getFlags();
        xml.append("<field name=\"").append(esc(tree.getName().toString())).append('"');
        attr(xml, "vis", vis(mods));
        attr(xml, "type", field != null ? typeName(field.asType()) : tree.getType().toString());
        if (mods.contains(Modifier.STATIC)) attr(xml, "sta", "true");
        if (mods.contains(Modifier.FINAL)) attr(xml, "fin", "true");
        attr(xml, "s", String.valueOf(line(tree)));
        xml.append(">");
        if (field != null)
            annotations(xml, field);
        xml.append("</field>\n");
    }

    void writeMethod(StringBuilder xml, TreePath path, TypeElement owner, int from, List<TreePath> inits)
    {
        MethodTree tree = (MethodTree) path.getLeaf();
        Element el = trees.getElement(path);
        ExecutableElement method = el instanceof ExecutableElement ? (ExecutableElement) el : null;
        Set<Modifier> mods = method != null ? method.getModifiers() : tree.getModifiers().getFlags();
        boolean cons = tree.getReturnType() == null;
        String name = method != null ? signature(method)
            : (cons ? simpleName(owner) : tree.getName().toString()) + tree.getParameters().stream().map(p -> p.getType().toString()).collect(Collectors.joining(",", "(", ")"));
        String simple = tree.getName().toString();
        int nbParams = tree.getParameters().size();
        boolean isVoid = cons || tree.getReturnType().toString().equals("void");
        xml.append("<method name=\"").append(esc(name)).append('"');
        attr(xml, "vis", vis(mods));
        if (!tree.getTypeParameters().isEmpty() && method != null)
            attr(xml, "g", method.getTypeParameters().stream().map(p -> p.getSimpleName() + ":L" + typeName(p.asType()).replace('.', '/') + ";").collect(Collectors.joining("", "<", ">")));
        if (mods.contains(Modifier.STATIC)) attr(xml, "sta", "true");
        if (simple.matches("(get|is)[A-Z].*") && nbParams == 0 && !isVoid) attr(xml, "get", "true");
        if (simple.matches("set[A-Z].*") && nbParams == 1) attr(xml, "set", "true");
        if (mods.contains(Modifier.SYNCHRONIZED)) attr(xml, "sync", "true");
        if (mods.contains(Modifier.NATIVE)) attr(xml, "n", "true");
        if (cons) attr(xml, "cons", "true");
        attr(xml, "return", method != null ? typeName(method.getReturnType()) : cons ? "void" : tree.getReturnType().toString());
        attr(xml, "s", String.valueOf(line(tree)));
        attr(xml, "e", String.valueOf(endLine(tree)));
        xml.append(">\n");
        Set<String> used = new LinkedHashSet<>();
        if (method != null)
        {
            annotations(xml, method);
            if (!method.getParameters().isEmpty())
            {
                xml.append("<params>");
                for (VariableElement p : method.getParameters())
                    xml.append("<param name=\"").append(esc(p.getSimpleName().toString())).append("\" type=\"").append(esc(typeName(p.asType()))).append("\"/>");
                xml.append("</params>\n");
            }
            for (VariableElement p : method.getParameters())
                if (!p.asType().getKind().isPrimitive())
                    used.add("<dt type=\"" + esc(typeName(p.asType())) + "\"/>");
            for (TypeMirror t : method.getThrownTypes())
                used.add("<dt type=\"" + esc(typeName(t)) + "\"/>");
        }
        StatementTree first = tree.getBody() == null || tree.getBody().getStatements().isEmpty() ? null : tree.getBody().getStatements().get(0);
        ExpressionTree call = first instanceof ExpressionStatementTree ? ((ExpressionStatementTree) first).getExpression() : null;
        boolean self = call instanceof MethodInvocationTree && ((MethodInvocationTree) call).getMethodSelect().toString().equals("this");
        writeBody(xml, tree.getBody() == null ? null : new TreePath(path, tree.getBody()), owner, from, endLine(tree), used, cons && !self ? inits : List.of());
        xml.append("</method>\n");
    }

    // A static initializer is the class's static constructor; it also runs the static fields'
    // initialisers, and is written at the first of them where there is no static block.
    void writeStaticInit(StringBuilder xml, TreePath path, int from, List<TreePath> statics)
    {
        xml.append("<method name=\"&lt;clinit&gt;()\" vis=\"private\" sta=\"true\" cons=\"true\" return=\"void\"");
        attr(xml, "s", String.valueOf(line(path.getLeaf())));
        attr(xml, "e", String.valueOf(endLine(path.getLeaf())));
        xml.append(">\n");
        writeBody(xml, path.getLeaf() instanceof BlockTree ? path : null, (TypeElement) trees.getElement(path.getParentPath()), from, endLine(path.getLeaf()), new LinkedHashSet<>(), statics);
        xml.append("</method>\n");
    }

    // Metrics and dependencies of a body: lines of code are the lines statements start on, and
    // the Halstead counts go where SourceFileParser.ReadMetrics reads them (N1/N2 unique
    // operands/operators, n1/n2 total operands/operators). The initialisers javac puts into the
    // body give their uses only.
    void writeBody(StringBuilder xml, TreePath body, TypeElement owner, int from, int to, Set<String> used, List<TreePath> inits)
    {
        for (TreePath init : inits)
            new BodyScanner(owner, used).scan(init, null);
        BodyScanner scan = new BodyScanner(owner, used);
        if (body != null)
            scan.scan(body, null);
        xml.append("<metrics");
        attr(xml, "cm", String.valueOf(comments(from, to)));
        attr(xml, "loc", String.valueOf(scan.codeLines.size()));
        attr(xml, "vars", String.valueOf(scan.vars));
        attr(xml, "cc", String.valueOf(scan.cc));
        attr(xml, "n1", String.valueOf(scan.operands.size()));
        attr(xml, "n2", String.valueOf(scan.operators.size()));
        attr(xml, "N1", String.valueOf(new HashSet<>(scan.operands).size()));
        attr(xml, "N2", String.valueOf(new HashSet<>(scan.operators).size()));
        xml.append("/>\n");
        for (String dependency : used)
            xml.append(dependency).append('\n');
    }

    class BodyScanner extends TreePathScanner<Void, Void>
    {
        final TypeElement owner;
        final Set<String> used;
        final Set<Long> codeLines = new HashSet<>();
        final List<String> operators = new ArrayList<>();
        final List<String> operands = new ArrayList<>();
        int vars, cc = 1;

        BodyScanner(TypeElement owner, Set<String> used)
        {
            this.owner = owner;
            this.used = used;
        }

        @Override
        public Void scan(Tree tree, Void p)
        {
            if (tree == null)
                return null;
            Tree.Kind kind = tree.getKind();
            // Statements javac adds (the implicit super() call) have no end position.
            if (tree instanceof StatementTree && !(tree instanceof BlockTree) && trees.getSourcePositions().getEndPosition(unit, tree) >= 0)
                codeLines.add((long) line(tree));
            if (OPERATORS.contains(kind) || tree instanceof BinaryTree || tree instanceof UnaryTree
                || tree instanceof AssignmentTree || tree instanceof CompoundAssignmentTree)
                operators.add(kind.name());
            switch (kind)
            {
                case IF: case CONDITIONAL_EXPRESSION: case WHILE_LOOP: case DO_WHILE_LOOP: case FOR_LOOP:
                case ENHANCED_FOR_LOOP: case CATCH: case CONDITIONAL_AND: case CONDITIONAL_OR:
                    cc++;
                    break;
                case CASE:
                    if (!((CaseTree) tree).getExpressions().isEmpty()) cc++;
                    break;
                case VARIABLE:
                    vars++;
                    operands.add(((VariableTree) tree).getName().toString());
                    break;
                default:
                    if (tree instanceof LiteralTree)
                        operands.add(String.valueOf(((LiteralTree) tree).getValue()));
            }
            return super.scan(tree, p);
        }

        @Override
        public Void visitIdentifier(IdentifierTree node, Void p)
        {
            operands.add(node.getName().toString());
            use(trees.getElement(getCurrentPath()));
            return null;
        }

        @Override
        public Void visitMemberSelect(MemberSelectTree node, Void p)
        {
            operands.add(node.getIdentifier().toString());
            use(trees.getElement(getCurrentPath()));
            return super.visitMemberSelect(node, p);
        }

        @Override
        public Void visitMethodInvocation(MethodInvocationTree node, Void p)
        {
            if (!call(trees.getElement(getCurrentPath())))
            {
                // Unresolved call: the name as written, the argument types javac found, and the
                // receiver's type (or this type) as owner.
                ExpressionTree select = node.getMethodSelect();
                String name = select instanceof MemberSelectTree ? ((MemberSelectTree) select).getIdentifier().toString() : select.toString();
                String callee = select instanceof MemberSelectTree
                    ? typeOf(new TreePath(new TreePath(getCurrentPath(), select), ((MemberSelectTree) select).getExpression()))
                    : owner == null ? null : binaryName(owner);
                if (callee != null && !callee.isEmpty() && !name.equals("this") && !name.equals("super"))
                    used.add("<dm s=\"" + esc(name + arguments(node.getArguments())) + "\" p=\"" + esc(callee) + "\"/>");
            }
            return super.visitMethodInvocation(node, p);
        }

        @Override
        public Void visitNewClass(NewClassTree node, Void p)
        {
            String created = typeOf(new TreePath(getCurrentPath(), node.getIdentifier()));
            if (node.getClassBody() != null || !call(trees.getElement(getCurrentPath())))
            {
                if (created != null && !created.isEmpty() && node.getClassBody() == null)
                    used.add("<dm s=\"" + esc(simpleName(created) + arguments(node.getArguments())) + "\" p=\"" + esc(created) + "\"/>");
            }
            return super.visitNewClass(node, p);
        }

        @Override
        public Void visitMemberReference(MemberReferenceTree node, Void p)
        {
            call(trees.getElement(getCurrentPath()));
            return super.visitMemberReference(node, p);
        }

        String arguments(List<? extends ExpressionTree> args)
        {
            return args.stream().map(a -> { String t = typeOf(new TreePath(getCurrentPath(), a)); return t == null ? "java.lang.Object" : t; })
                .collect(Collectors.joining(",", "(", ")"));
        }

        String typeOf(TreePath path)
        {
            TypeMirror t = trees.getTypeMirror(path);
            return t == null ? null : typeName(t);
        }

        boolean call(Element el)
        {
            if (!(el instanceof ExecutableElement) || !(el.getEnclosingElement() instanceof TypeElement)
                || el.asType().getKind() == TypeKind.ERROR || el.getEnclosingElement().asType().getKind() == TypeKind.ERROR)
                return false;
            used.add("<dm s=\"" + esc(signature((ExecutableElement) el)) + "\" p=\"" + esc(binaryName((TypeElement) el.getEnclosingElement())) + "\"/>");
            return true;
        }

        // A field read gives an f, a write an fm, and a compound assignment or ++/-- both; a
        // type named in the body gives a dt.
        void use(Element el)
        {
            if (el == null)
                return;
            if (el instanceof TypeElement && (el.asType().getKind() == TypeKind.DECLARED || getCurrentPath().getLeaf() instanceof IdentifierTree))
                used.add("<dt type=\"" + esc(typeName(el.asType())) + "\"/>");
            String name = el.getSimpleName().toString();
            if ((el.getKind() != ElementKind.FIELD && el.getKind() != ElementKind.ENUM_CONSTANT) || !(el.getEnclosingElement() instanceof TypeElement)
                || name.equals("this") || name.equals("super"))
                return;
            Tree leaf = getCurrentPath().getLeaf(), parent = getCurrentPath().getParentPath().getLeaf();
            String field = "s=\"" + esc(name) + "\" p=\"" + esc(binaryName((TypeElement) el.getEnclosingElement())) + "\"/>";
            boolean assigned = parent instanceof AssignmentTree && ((AssignmentTree) parent).getVariable() == leaf;
            boolean updated = (parent instanceof CompoundAssignmentTree && ((CompoundAssignmentTree) parent).getVariable() == leaf)
                || parent.getKind() == Tree.Kind.PREFIX_INCREMENT || parent.getKind() == Tree.Kind.PREFIX_DECREMENT
                || parent.getKind() == Tree.Kind.POSTFIX_INCREMENT || parent.getKind() == Tree.Kind.POSTFIX_DECREMENT;
            if (!assigned)
                used.add("<f " + field);
            if (assigned || updated)
                used.add("<fm " + field);
        }
    }

    void annotations(StringBuilder xml, Element el)
    {
        if (el.getAnnotationMirrors().isEmpty())
            return;
        xml.append("<annotations>");
        for (AnnotationMirror a : el.getAnnotationMirrors())
            xml.append("<annotation name=\"").append(esc(typeName(a.getAnnotationType()))).append("\"/>");
        xml.append("</annotations>\n");
    }

    // "name(a.B,int)" with erased parameter types; a constructor is named after its class.
    String signature(ExecutableElement m)
    {
        String name = m.getKind() == ElementKind.CONSTRUCTOR ? simpleName((TypeElement) m.getEnclosingElement()) : m.getSimpleName().toString();
        return name + m.getParameters().stream().map(p -> typeName(p.asType())).collect(Collectors.joining(",", "(", ")"));
    }

    // Erased type names as the class files spell them: "a.b.Outer$Inner", "int[]".
    String typeName(TypeMirror t)
    {
        try
        {
            if (t.getKind() == TypeKind.ARRAY)
                return typeName(((ArrayType) t).getComponentType()) + "[]";
            if (t.getKind() == TypeKind.ERROR)
            {
                // A type javac could not find keeps the name it was written with, qualified
                // through the file's single-type imports where one names it.
                String name = t.toString().replaceAll("<.*", "");
                return imports.getOrDefault(name, name);
            }
            t = types.erasure(t);
            if (t.getKind() == TypeKind.DECLARED)
                return binaryName((TypeElement) ((DeclaredType) t).asElement());
        }
        catch (RuntimeException e)
        {
        }
        return t.toString();
    }

    String binaryName(TypeElement t)
    {
        return elements.getBinaryName(t).toString();
    }

    String simpleName(TypeElement t)
    {
        return t == null ? "" : simpleName(binaryName(t));
    }

    static String simpleName(String name)
    {
        return name.substring(Math.max(name.lastIndexOf('.'), name.lastIndexOf('$')) + 1);
    }

    static String vis(Set<Modifier> mods)
    {
        return mods.contains(Modifier.PUBLIC) ? "public" : mods.contains(Modifier.PROTECTED) ? "protected"
            : mods.contains(Modifier.PRIVATE) ? "private" : "package";
    }

    int line(Tree tree)
    {
        return (int) lines.getLineNumber(trees.getSourcePositions().getStartPosition(unit, tree));
    }

    int endLine(Tree tree)
    {
        long end = trees.getSourcePositions().getEndPosition(unit, tree);
        return end < 0 ? line(tree) : (int) lines.getLineNumber(end - 1);
    }

    int comments(int from, int to)
    {
        int n = 0;
        for (int i = Math.max(from, 1); i <= to && i < commentLines.length; i++)
            if (commentLines[i]) n++;
        return n;
    }

    // Marks (1-based) the lines that hold a comment, skipping string, character and text-block
    // literals.
    static boolean[] commentLines(String s)
    {
        boolean[] marks = new boolean[(int) s.chars().filter(c -> c == '\n').count() + 2];
        int line = 1;
        for (int i = 0; i < s.length(); i++)
        {
            char c = s.charAt(i);
            if (c == '\n')
                line++;
            else if (c == '/' && i + 1 < s.length() && s.charAt(i + 1) == '/')
            {
                marks[line] = true;
                while (i + 1 < s.length() && s.charAt(i + 1) != '\n') i++;
            }
            else if (c == '/' && i + 1 < s.length() && s.charAt(i + 1) == '*')
            {
                marks[line] = true;
                for (i += 2; i < s.length() && !(s.charAt(i) == '*' && i + 1 < s.length() && s.charAt(i + 1) == '/'); i++)
                    if (s.charAt(i) == '\n') marks[++line] = true;
                i++;
            }
            else if (c == '"' || c == '\'')
            {
                String quote = c == '"' && s.startsWith("\"\"\"", i) ? "\"\"\"" : String.valueOf(c);
                for (i += quote.length(); i < s.length() && !s.startsWith(quote, i); i++)
                {
                    if (s.charAt(i) == '\\') i++;
                    if (i < s.length() && s.charAt(i) == '\n') line++;
                }
                i += quote.length() - 1;
            }
        }
        return marks;
    }

    static void attr(StringBuilder xml, String name, String value)
    {
        xml.append(' ').append(name).append("=\"").append(esc(value)).append('"');
    }

    static String esc(String s)
    {
        return s.replace("&", "&amp;").replace("<", "&lt;").replace(">", "&gt;").replace("\"", "&quot;");
    }
}
