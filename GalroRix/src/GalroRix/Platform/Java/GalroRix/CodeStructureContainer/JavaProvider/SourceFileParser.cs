/*
 * Turns one XML description of a Java source file into code-model nodes. It reads the package line
 * from the Java source, then walks the XML with a forward-only reader, building or updating type,
 * field and method nodes through Repository and recording where each is declared. Parse must run
 * first, because it stores the analysis input and source path that the type, field and method
 * readers use for file ids, positions and false-positive checks. Each Read method starts on its
 * opening element and consumes nodes up to its own closing tag, so the caller's loop resumes right
 * after that element. Supertypes, interfaces, annotations and dependencies are kept as unresolved
 * names on the nodes, and an exception that escapes a reader ends the whole parse with a null
 * result.
 */
using System;
using System.Text;

using System.Xml;
using NodeLib.NodeLibSupport;
using System.IO;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.DuringAnalysis;
using NDepend.Path;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeElementsImpl;
using NDepend.Core.AnalysisBase;
using GalroRix.CodeStructureContainer.JavaProvider;


namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    class SourceFileParser
    {
        /// <summary>
        /// Analysis input stored by Parse; its IdGenerator supplies the id of each
        /// SourceFileAnalyzed that the setSourcePath methods create, so Parse must run before them.
        /// </summary>
        private PlatformAnalysisInput s_pIn;

        /// <summary>
        /// Path of the Java source being described, set by Parse; ReadType, ReadField and
        /// ReadMethod use it both as the declaration file of each node and as the argument of
        /// CheckFalsePositives.
        /// </summary>
        String sourcefile;

  

        /// <summary>
        /// Its CheckFalsePositives runs after each type, field and method is built for a project
        /// that is not a framework project, so it must be assigned before such a project is parsed.
        /// </summary>
        public JavaProviderImpl m_ProviderImpl;
        /// <summary>
        /// Maps a visibility keyword onto access flags: "public" sets IsPublic; "private",
        /// "protected" and "package" clear IsPublic and set IsPrivate, IsProtected or IsInternal;
        /// any other value, null included, falls back to IsPublic. For example "package" leaves
        /// IsInternal set and IsPublic cleared.
        /// </summary>
        private void SetModifier(String modifier, NodeBase node) {			
			if (modifier == "public")
                node.SetBooleanAttribute(BooleanAttributes1.IsPublic);
			else if (modifier == "private"){
                node.ResetBooleanAttribute(BooleanAttributes1.IsPublic);
                node.SetBooleanAttribute(BooleanAttributes1.IsPrivate);
            }
			else if (modifier == "protected"){
                node.ResetBooleanAttribute(BooleanAttributes1.IsPublic);
                node.SetBooleanAttribute(BooleanAttributes1.IsProtected);
            }
			else if (modifier == "package"){
                node.ResetBooleanAttribute(BooleanAttributes1.IsPublic);
                node.SetBooleanAttribute(BooleanAttributes1.IsInternal);
            }
			else
                node.SetBooleanAttribute(BooleanAttributes1.IsPublic);
			
		}
        /// <summary>
        /// Records where a method is declared: the path goes into Declfile, line b into DeclLine,
        /// and a span from b to e is attached through AddSourceFileDecl. An exception on the way is
        /// caught here, so the method then has no span and parsing goes on.
        /// </summary>
        public void setSourcePathForMethod(NodeMethodAnalyzed function,NodeAssemblyAnalyzed project,String s,uint b,uint e)
        {
            try
            {
                function.Declfile = s;
                function.DeclLine = b;
                SourceFileAnalyzed sourceFile = null;
                // Each distinct path string gets one SourceFileAnalyzed in the project's
                // dictionary, so members declared in the same file share one file node and one id.
                if (project.DicoSourceFiles.ContainsKey(function.Declfile))
                    sourceFile = (SourceFileAnalyzed)project.DicoSourceFiles[function.Declfile];
                else
                {
                    // A new file node gets its absolute path from the string and a fresh id from
                    // the analysis input, and is cached under the same key so the next member from
                    // this file reuses it.
                    sourceFile = new SourceFileAnalyzed(function.Declfile.ToAbsoluteFilePath(), Mono.Cecil.Cil.DocumentLanguage.Cpp);
                     sourceFile.Id = s_pIn.IdGenerator.GetNew();
                    project.DicoSourceFiles[function.Declfile] = sourceFile;
                }
                // Begin and end come from the s and e attributes, e.g. s=12 and e=30 give a span
                // from 12 to 30.
                PositionInSourceFile st = new PositionInSourceFile(sourceFile, b, e);
                function.AddSourceFileDecl(st);
      


            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Same lookup-or-create of the shared file node as for methods, but a field has a single
        /// position, so begin serves as both start and end; a null path skips recording entirely.
        /// </summary>
        public void setSourcePathForField(NodeFieldAnalyzed field, NodeAssemblyAnalyzed project, String s,int begin)
        {
            try
            {
                field.Declfile = s;
                SourceFileAnalyzed sourceFileAnalyzed = null;
                if (field.Declfile != null)
                {
                    if (project.DicoSourceFiles.ContainsKey(field.Declfile))
                        sourceFileAnalyzed = (SourceFileAnalyzed)project.DicoSourceFiles[field.Declfile];
                    else
                    {
                       sourceFileAnalyzed = new SourceFileAnalyzed(field.Declfile.ToAbsoluteFilePath(), Mono.Cecil.Cil.DocumentLanguage.Cpp);
                       sourceFileAnalyzed.Id = s_pIn.IdGenerator.GetNew();
                        project.DicoSourceFiles[field.Declfile] = sourceFileAnalyzed;
                    }
                    PositionInSourceFile st = new PositionInSourceFile(sourceFileAnalyzed, (uint)begin,(uint) begin);
                    field.AddSourceFileDecl(st);
                }


            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Records a type's declaration file and start position the same way as for fields: one
        /// cached file node per path, a zero-length span at begin, and failures caught locally.
        /// </summary>
        public void setSourcePathForType(NodeTypeAnalyzed type, NodeAssemblyAnalyzed project, String sourcefile,int begin)
        {
            try
            {
                type.Declfile = sourcefile;
                SourceFileAnalyzed sourceFileAnalyzed = null;
                if (type.Declfile != null)
                {
                    if (project.DicoSourceFiles.ContainsKey(type.Declfile))
                        sourceFileAnalyzed = (SourceFileAnalyzed)project.DicoSourceFiles[type.Declfile];
                    else
                    {
                       sourceFileAnalyzed = new SourceFileAnalyzed(type.Declfile.ToAbsoluteFilePath(), Mono.Cecil.Cil.DocumentLanguage.Cpp);
                       sourceFileAnalyzed.Id = s_pIn.IdGenerator.GetNew();
                        project.DicoSourceFiles[type.Declfile] = sourceFileAnalyzed;
                    }
                    PositionInSourceFile st = new PositionInSourceFile(sourceFileAnalyzed, (uint)begin, (uint)begin);
                    type.AddSourceFileDecl(st);
                }

            }
            catch (Exception ex) { }
        }
        //Get namespace from source file
        private  string GetNamespaceFromFile(string filepath)
        {
            // Scans the Java source line by line and takes the package name as the text between
            // index 8, just past the keyword and its space, and the first semicolon. For "package
            // org.example.util;" the semicolon is at 24, so Substring(8, 16) yields
            // "org.example.util".
            StreamReader sr = new StreamReader(filepath);
            string line = null;
            string NamespaceString = "";
            while ((line = sr.ReadLine()) != null)
            {
                if (line.Trim().StartsWith("package "))
                {
                    int endIndex = line.Trim().IndexOf(";");
                    // A line with no semicolon (IndexOf gives -1) or nothing before it, such as
                    // "package ;", leaves the result empty, which ReadType treats as no package.
                    if (endIndex > 8)
                        NamespaceString = line.Trim().Substring(8, endIndex - 8);                    
                    // Only the first line that starts with the keyword counts, even when no name
                    // could be taken from it.
                    break;
                }
            }
            sr.Close();
            // An empty string comes back when the file has no package line.
            return NamespaceString;
        }
        /// <summary>
        /// Entry point for one source: file is the XML description and source is the Java file it
        /// describes. Returns the node of the first type element, or null when the XML file does
        /// not exist, holds no type element, or a reader below throws, for example on a missing
        /// numeric attribute.
        /// </summary>
        public NodeTypeAnalyzed Parse(string file, NodeAssemblyAnalyzed project,PlatformAnalysisInput pIn,String source)
        {
            // These two fields are the state every later reader relies on; each call overwrites
            // them, so one instance parses one file at a time.
            s_pIn = pIn;            
            sourcefile = source;
            if (File.Exists(file))
            {
                StreamReader input = null;
                XmlTextReader reader = null;

                try
                {
                    // The package comes from the Java source, not from the XML; if the source
                    // cannot be read, the exception is caught below and null is returned.
                    string NamespaceString=GetNamespaceFromFile(source);
                    input = new StreamReader(file, System.Text.Encoding.UTF8);
                    reader = new XmlTextReader(input);
                    // With no resolver, external DTDs and entities referenced by the XML are not
                    // fetched.
                    reader.XmlResolver = null;
                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                // Returning here hands back the first type, whose children
                                // ReadType has already consumed; any later top-level type element
                                // is not read.
                                if (reader.Name == "type")
                                return ReadType(reader, null, project, NamespaceString);

                                break;
                        }
                    }
                }
                catch (Exception ex)
                { }
                finally
                {
                    // Both readers are closed on success, on failure and on the early return.
                    if (reader != null)
                        reader.Close();
                    if (input != null)
                        input.Close();
                }
            }
            return null;
        }
        
        /// <summary>
        /// Builds or updates the node for the type element under the reader, then reads its
        /// children up to the matching end tag. Attributes are read first because each Read after
        /// that moves the reader off this element; namespaceFromFile is passed unchanged to nested
        /// types.
        /// </summary>
        public NodeTypeAnalyzed ReadType(XmlTextReader reader, NodeTypeAnalyzed parent, NodeAssemblyAnalyzed project,String namespaceFromFile)
        {                        
            string modifier = reader.GetAttribute("vis");
            string kind = reader.GetAttribute("kind");
            string generic = reader.GetAttribute("g");
            String NbLines=reader.GetAttribute("c");
            String isFinal=reader.GetAttribute("fin");
            string isAbstract = reader.GetAttribute("abs");
            string isNested = reader.GetAttribute("n");
            string beginIndex = reader.GetAttribute("s");           
            string name = reader.GetAttribute("name");  
            // A simple name is qualified with the file's package: "Foo" with package "org.example"
            // becomes "org.example.Foo", while a name already containing a dot, or a file with no
            // package, is used as given. A missing name attribute makes Contains throw, which ends
            // the parse.
            if (!name.Contains(".") && namespaceFromFile!="")
            {
                name = namespaceFromFile + "." + name;
            }
            // The resolved node is the one updated for the rest of this method; a non-empty g
            // attribute marks it generic.
            NodeTypeAnalyzed currentNode = (NodeTypeAnalyzed)Repository.ResolveType(name, false, true, generic);
            if (generic != "" && generic!=null)
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsGeneric);

            SetModifier(modifier, currentNode);
         

            // The c attribute is required: Int32.Parse throws on null or non-numeric text, and
            // that propagates up to Parse.
            currentNode.SetNbLinesOfComment((uint)Int32.Parse(NbLines));
            // update present information
            currentNode.visited = true;
            // Enum and interface clear IsClass before setting their own flag, while annotation and
            // abstract set IsClass alongside theirs.
            if (kind == "enum"){
                currentNode.ResetBooleanAttribute(BooleanAttributes1.IsClass);
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsEnumeration);
            }

            if (kind == "interface")
            {
                currentNode.ResetBooleanAttribute(BooleanAttributes1.IsClass);
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsInterface);
            }

            if (kind == "annotation")
            {
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsClass);
                currentNode.SetBooleanAttribute(BooleanAttributes1.isJavaAnnotation);
            }
            if (isAbstract == "true")
            {
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsClass);
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsAbstract);
            }
            if (isFinal == "true")
            {
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsSealed);
            }
            if (isNested == "true")
            {
                currentNode.SetBooleanAttribute(BooleanAttributes1.IsNested);
            }
            
            //update source of file node
            setSourcePathForType(currentNode,project,sourcefile,Int32.Parse(beginIndex));
            //check false positive for each element.
            if(!project.IsFrameworkProject)
            m_ProviderImpl.CheckFalsePositives(project, sourcefile);
            // A break inside the switch leaves only the switch, so this flag is tested after it to
            // stop the loop at this type's own end tag.
            bool isEnd = false;
            // Kind flags such as IsEnumeration are already set before children are read, which
            // ReadField relies on to mark enum items.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        // Only a type end tag ends this loop; children's end tags are consumed by
                        // their own readers, and a nested type's end tag by the recursive call.
                        if (reader.Name == "type")
                        {
                            isEnd = true; break;
                        }
                        break;
                    case XmlNodeType.Element:
                        // Each handler starts on the child's opening element and returns after its
                        // closing tag, so the next Read here continues with the following sibling.
                        if (reader.Name == "annotations")
                            ReadAnnotations(reader, currentNode);
                        if (reader.Name=="extends")
                            ReadExtend(reader, currentNode);
                        if (reader.Name == "interfaces")
                            ReadImplements(reader, currentNode);
                        if (reader.Name == "method")
                            ReadMethod(reader, project, currentNode);
                        if (reader.Name == "field")
                            ReadField(reader, project, currentNode);
                        if (reader.Name == "type")
                        {
                            // A nested type is read recursively with the same package, so an
                            // unqualified nested name is prefixed the same way, and the nested
                            // node is then attached to the project.
                            NodeTypeAnalyzed type = ReadType(reader, currentNode, project,namespaceFromFile);
                            if (type != null)
                            {
                                type.SetAssemblyParent(project);

                            }

                        }

                        break;
                }
                if (isEnd)
                    break;

        }
        
        // Reached after the matching end tag, or when the XML runs out first.
        return currentNode;
        }
        /// <summary>
        /// Reads the supertype list up to the extends end tag; each named extend element overwrites
        /// supername, so with several the last is kept.
        /// </summary>
        private void ReadExtend(XmlTextReader reader, NodeTypeAnalyzed type)
        {
            bool isEnd = false;
 
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "extend")
                            if (reader.GetAttribute("name") != null)
                            {
                                type.supername = reader.GetAttribute("name");
                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "extends")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
                
            }
        }
        /// <summary>
        /// Builds a field on the given type from the field element and reads its annotations until
        /// the field end tag. A missing type attribute defaults to "int" and a missing vis to
        /// "public", but a missing s makes Int32.Parse throw.
        /// </summary>
        private void ReadField( XmlTextReader reader, NodeAssemblyAnalyzed project, NodeTypeAnalyzed type)
        {
            bool isEnd = false;
            string modifier = reader.GetAttribute("vis");

            string name = reader.GetAttribute("name");            
            String generic = reader.GetAttribute("c");
            String ftype = reader.GetAttribute("type");
            String isStatic=reader.GetAttribute("sta");
            String isFinal = reader.GetAttribute("fin");
            String beginAt = reader.GetAttribute("s");
            if (ftype == null)
                ftype = "int";
            if (modifier == null)
                modifier = "public";

            // The field's own type name is resolved through Repository and passed to BuildField
            // with two zero arguments.
            NodeFieldAnalyzed field = (NodeFieldAnalyzed)Repository.BuildField(name, type, (NodeTypeAnalyzed)Repository.ResolveType(ftype, false, false, ""), 0, 0);
            field.SetArtificial(false);
            SetModifier(modifier, field);
            if (isFinal == "true")
                field.SetBooleanAttribute(BooleanAttributes1.IsFinal);
            if (isStatic == "true")
                field.SetBooleanAttribute(BooleanAttributes1.IsStatic);
            // Each field declared in a type that ReadType flagged IsEnumeration is marked as an
            // enum item.
            if (type.IsEnumeration)
                field.SetBooleanAttribute(BooleanAttributes1.isEnumItem);
            // A field records only its start position from s.
            setSourcePathForField(field, project, sourcefile,Int32.Parse(beginAt));
            //check false positives for each element.
            if (!project.IsFrameworkProject)
                m_ProviderImpl.CheckFalsePositives(project, sourcefile);
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        if (reader.Name == "field")
                        {
                            isEnd = true;
                        }
                        break;
                    case XmlNodeType.Element:
                        if (reader.Name == "annotations")
                            ReadFieldAnnotations(reader, field);
                        break;
                }
                if (isEnd)
                    return;
            }            
        }
        //////////Add Method Reader/////////
        private void ReadMethod( XmlTextReader reader, NodeAssemblyAnalyzed project, NodeTypeAnalyzed type)
        {
            // Builds or updates the method node from the method element, sets its flags and source
            // span, gathers the dependencies listed among its children, and returns after the
            // method end tag. Both s and e are required, since Int32.Parse throws on a missing
            // value.
            bool isEnd = false;
            bool isConstructor = false;
            string modifier = reader.GetAttribute("vis");
            string name = reader.GetAttribute("name");
            string name2 = reader.GetAttribute("name2");
            // When name2 is absent, ResolveMethod receives name twice.
            if (name2 == null) name2 = name;
            string kind = reader.GetAttribute("kind");
            String generic = reader.GetAttribute("g");
            string isStatic=reader.GetAttribute("sta");
            string isGetter = reader.GetAttribute("get");
            string isSetter = reader.GetAttribute("set");
            string isSync = reader.GetAttribute("sync");
            string isNative = reader.GetAttribute("n");
            string returnType=reader.GetAttribute("return");
            String isConstructur = reader.GetAttribute("cons");
            string beginLine = reader.GetAttribute("s");
            string endLine = reader.GetAttribute("e");
            bool isresolving = true;
            if (isConstructur != null && isConstructur == "true") isConstructor = true;
            // A static constructor (cons and sta both "true") passes false as the resolving flag
            // to ResolveMethod; every other method passes true.
            if (isConstructor && isStatic=="true") //it is an static constructur
                isresolving = false;
            
            NodeMethodAnalyzed methodMember = (NodeMethodAnalyzed)Repository.ResolveMethod(type, name, name2,
                    isresolving, generic,false);
            methodMember.setArtificial(false);
            //record if the method is a constructor
            if(isConstructor)
                methodMember.SetBooleanAttribute(BooleanAttributes1.IsConstructor);
            //set generic
            if (generic != "" && generic!=null)
                methodMember.SetBooleanAttribute(BooleanAttributes1.IsGeneric);
            //set static
            if (isStatic == "true")
                methodMember.SetBooleanAttribute(BooleanAttributes1.IsStatic);
            //record if it is a Java native method
            if (isNative == "true")
                methodMember.SetBooleanAttribute(BooleanAttributes1.isJavaNative);
            //record if it is a synchronize method
            if (isSync == "true")
                methodMember.SetBooleanAttribute(BooleanAttributes1.IsSynchronized);
            //record if it is an java getter method
            if (isGetter == "true")
                methodMember.SetBooleanAttribute(BooleanAttributes1.IsJavaGetter);
            //record if it is an java setter method
            if (isSetter == "true")
                methodMember.SetBooleanAttribute(BooleanAttributes1.IsJavaSetter);
            //set method access modifier
            SetModifier(modifier, methodMember);
            // set method declared return type
            methodMember.unresolvedreturn = reader.GetAttribute("return");

            
            


            // The span runs from s to e, e.g. s=40 and e=55 attach a position from 40 to 55.
            setSourcePathForMethod(methodMember, project, sourcefile, (uint)Int32.Parse(beginLine), (uint)Int32.Parse(endLine));



            
            //check false positives for each element.
            if (!project.IsFrameworkProject)
                m_ProviderImpl.CheckFalsePositives(project, sourcefile);
            // Children are handled in document order; annotations and params consume their own
            // closing tags, while metrics, dm, dt, f and fm are read from their attributes alone.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "annotations")
                            ReadMethodAnnotations(reader, methodMember);
                        if (reader.Name == "params")
                            ReadMethodParams(reader, methodMember);

                        if (reader.Name == "metrics")
                            ReadMetrics(reader, methodMember);
                        if (reader.Name == "dm")
                        {
                            // A dm element adds a DependencyInfo built from p, s and s2 in that
                            // order, with 0 first and false last; any of the three that is missing
                            // is passed as an empty string rather than null.
                            String tname1 = "";
                            String tname2 = "";
                            String cname = "";
                            if (reader.GetAttribute("s") != null)
                                tname1 = reader.GetAttribute("s");
                            if (reader.GetAttribute("s2") != null)
                                tname2 = reader.GetAttribute("s2");
                            if (reader.GetAttribute("p") != null)
                                cname = reader.GetAttribute("p");
                            methodMember.unresolvedtypes.Add(new DependencyInfo(0,cname,tname1,tname2, "fromsource", false));

                        }
                        if (reader.Name == "dt")
                        {

                            // A dt element adds its type name to the declaring type's list rather
                            // than the method's.
                            if (reader.GetAttribute("type") != null)
                                type.unresolvedtypes.Add(reader.GetAttribute("type"));

                        }
                        if (reader.Name == "f")//field access
                        {
                            // An f element adds a DependencyInfo with 0 first and true last,
                            // passing p and then s for both name arguments; missing attributes
                            // become empty strings.
                            String tname1 = "";
                            String tname2 = "";
                            if (reader.GetAttribute("s") != null)
                                tname1 = reader.GetAttribute("s");
                            if (reader.GetAttribute("p") != null)
                                tname2 = reader.GetAttribute("p");
                            methodMember.unresolvedtypes.Add(new DependencyInfo(0,tname2,tname1, tname1, "fromsource", true));
                        }
                        if (reader.Name == "fm")//field access
                        {
                            // An fm element is built like f except that the first argument is 181
                            // instead of 0.
                            String tname1 = "";
                            String tname2 = "";
                            if (reader.GetAttribute("s") != null)
                                tname1 = reader.GetAttribute("s");
                            if (reader.GetAttribute("p") != null)
                                tname2 = reader.GetAttribute("p");
                            methodMember.unresolvedtypes.Add(new DependencyInfo(181, tname2,tname1, tname1, "fromsource", true));
                        }

                        break;

                    case XmlNodeType.EndElement:
                        if (reader.Name == "method")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }
        }
        //////////Get Implemented Interfaces//////
        private  void ReadImplements(XmlTextReader reader, NodeTypeAnalyzed type)
        {
            // Collects the name of each named interface element into interfacesimplemented,
            // stopping at the interfaces end tag; interface elements without a name are skipped.
            bool isEnd = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "interface")
                            if (reader.GetAttribute("name") != null)
                            {
                                String name = reader.GetAttribute("name");
                                type.interfacesimplemented.Add(name);
                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "interfaces")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }            
        }
        /// <summary>
        /// Adds each named annotation element to the type's annotaions list until the annotations
        /// end tag.
        /// </summary>
        private void ReadAnnotations(XmlTextReader reader, NodeTypeAnalyzed type)
        {
            bool isEnd = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "annotation")
                            if (reader.GetAttribute("name") != null)
                            {
                                String name = reader.GetAttribute("name");
                                type.annotaions.Add(name);

                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "annotations")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }
        }
        /// <summary>
        /// Same walk as for type annotations, but the names go to the method's
        /// unresolvedannotations list.
        /// </summary>
        private  void ReadMethodAnnotations(XmlTextReader reader, NodeMethodAnalyzed md)
        {
            bool isEnd = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "annotation")
                            if (reader.GetAttribute("name") != null)
                            {
                                String name = reader.GetAttribute("name");
                                md.unresolvedannotations.Add(name);
                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "annotations")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }
        }
        //////////Get field Annotations///////
        private void ReadFieldAnnotations(XmlTextReader reader, NodeFieldAnalyzed md)
        {
            // Same walk again, adding the names to the field's annotaions list.
            bool isEnd = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "annotation")
                            if (reader.GetAttribute("name") != null)
                            {
                                String name = reader.GetAttribute("name");
                                md.annotaions.Add(name);
                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "annotations")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }
        }

        ///////////Retrieve throws declarition//
        private void ReadMethodThrows(XmlTextReader reader, NodeMethodAnalyzed md)
        {
            // Collects each named throw element into unresolvedclasses until the throws end tag.
            bool isEnd = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "throw")
                            if (reader.GetAttribute("name") != null)
                            {
                                String name = reader.GetAttribute("name");
                                md.unresolvedclasses.Add(name);
                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "throws")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }
        }
        ////////Retrieve metrics of methods/////
        private  void ReadMetrics(XmlTextReader reader, NodeMethodAnalyzed methodMember)
        {
            // Reads everything from the metrics element's attributes without advancing the reader;
            // cm, loc, cc and vars are required, since Int32.Parse throws on null, and each result
            // is cast to uint or ushort.
            string nbComments = reader.GetAttribute("cm");
            string nblines = reader.GetAttribute("loc");
            string vars= reader.GetAttribute("vars");
            string cc = reader.GetAttribute("cc");
            methodMember.SetNbLinesOfComment((uint)Int32.Parse(nbComments));
            methodMember.SetNbLinesOfCode((uint)Int32.Parse(nblines));
            methodMember.SetCC((ushort)Int32.Parse(cc));
            methodMember.SetNbVariables((ushort)Int32.Parse(vars));
            string n1 = reader.GetAttribute("n1");
            string n2 = reader.GetAttribute("n2");
            string N1 = reader.GetAttribute("N1");
            string N2 = reader.GetAttribute("N2");            
            // Convert.ToUInt32 returns 0 for a null string, so a missing n1, n2, N1 or N2 leaves
            // that count at 0 instead of failing.
            methodMember.m_NbUniqueOperands = Convert.ToUInt32(N1);
            methodMember.m_NbUniqueOperators = Convert.ToUInt32(N2);
            methodMember.m_NbOperands = Convert.ToUInt32(n1);
            methodMember.m_NbOperators = Convert.ToUInt32(n2);
            
        }
        ////////Retrieve method params///////
        private void ReadMethodParams(XmlTextReader reader, NodeMethodAnalyzed md)
        {
            // Counts named param elements until the params end tag by adding one to the method's
            // current NbParameters, so the count builds on whatever value the node already had.
            bool isEnd = false;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (reader.Name == "param")
                            if (reader.GetAttribute("name") != null)
                            {
                                String type = reader.GetAttribute("type");
                                md.SetNbParameters((ushort)(md.NbParameters + 1));
                                
                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "params")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }
            
        }
       
        ////////Get method dependencies/////////
        private void ReadDependencies( XmlTextReader reader, NodeMethodAnalyzed md)
        {
            // Walks the elements inside a dependencies element until its end tag, turning each by
            // its tag into an unresolved class name (t) or a DependencyInfo (m, c, f, fm) built
            // from owner and name.
            bool isEnd = false;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // name and owner default to empty strings when absent and are read for
                        // every element, whatever its tag.
                        String name="";
                        String owner="";
                        if (reader.GetAttribute("name") != null)
                            name=reader.GetAttribute("name");
                        if (reader.GetAttribute("owner") != null)
                            owner=reader.GetAttribute("owner");
                        if (reader.Name == "t")
                            if (reader.GetAttribute("name") != null)
                            {
                                md.unresolvedclasses.Add(name);
                            }
                        if (reader.Name == "m")
                            if (reader.GetAttribute("name") != null)
                            {
                                md.unresolvedtypes.Add(new DependencyInfo(0, owner,name,name, "fromsource", false));
                            }
                        if (reader.Name == "c")
                            if (reader.GetAttribute("name") != null)
                            {
                                md.unresolvedtypes.Add(new DependencyInfo(0, owner, name, name, "fromsource", false));
                            }
                        // f differs from m and c by an empty string in place of "fromsource" and
                        // true as the last argument.
                        if (reader.Name == "f")
                            if (reader.GetAttribute("name") != null)
                            {
                                md.unresolvedtypes.Add(new DependencyInfo(0, owner, name, name, "", true));
                            }
                        if (reader.Name == "fm")
                            if (reader.GetAttribute("name") != null)
                            {
                                // fm is built like f but with 181 as the first argument.
                                md.unresolvedtypes.Add(new DependencyInfo(181, owner, name, name, "", true));
                            }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.Name == "dependencies")
                        {
                            isEnd = true;
                        }
                        break;
                }
                if (isEnd)
                    return;
            }
        }

    }
}
