/*
 * Represents one Java class in the code model and owns the methods and fields built for it.
 * Members created through AddMethod, visitMethod, AddField, visitField and AddIssue each get a
 * fresh id, this type as parent, an entry in a name lookup and a place in a pending child list.
 * TransformChildren then copies that list into Children. firstPass gathers interfaces inherited
 * through base classes and super-interfaces. secondPass sets exception and reachability flags and
 * forwards to each child's secondPass, so TransformChildren has to run before it. Lookups by
 * signature and by short name let callers find members created earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using NDepend.Helpers.SourceCode.DuringAnalysis;
using NDepend.Helpers.SourceCode;
using NDepend.Path;
using Mono.Cecil.Cil;
using NDepend.Core.ProjectImpl;
using GalroRix.CodeStructureContainer.JavaProvider;


namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class NodeTypeAnalyzed : NodeTypeForAnalysis
    {
        public bool visited;
        /// <summary>
        /// Package part of the dotted full name; empty for a name with no dot.
        /// </summary>
        private readonly string m_Package;
        /// <summary>
        /// Field lookup by name; adding a second field under the same key replaces the entry here,
        /// while the child list keeps both.
        /// </summary>
        private Dictionary<string, NodeFieldAnalyzed> fields;
        /// <summary>
        /// Method lookup; AddMethod stores each method under both names it is given, so one method
        /// can sit under two keys.
        /// </summary>
        private Dictionary<string, NodeMethodAnalyzed> methods;
        public string m_SimpleName;
        /// <summary>
        /// Children collected before TransformChildren copies them into Children; secondPass treats
        /// each entry as either a method or a field.
        /// </summary>
        public List<NodeBase> list = new List<NodeBase>();
        private bool m_isAritificial = true;
        public List<string> interfacesimplemented = new List<string>();
        public List<string> annotaions = new List<string>();
        public List<string> unresolvedtypes = new List<string>();
        public string supername = null;
        public string Declfile = null;
        /// <summary>
        /// Set by handleSourceFile so that a type records its declaring file only once.
        /// </summary>
        private bool isfiletreated = false;

        public NodeTypeAnalyzed(string fullname, String signature)
        {
            fields = new Dictionary<string, NodeFieldAnalyzed>();
            methods = new Dictionary<string, NodeMethodAnalyzed>();
            m_KindOfNode = KindOfNode.KindClass;
            // Example: "com/foo/Outer$Inner" with an empty signature gives full name
            // "com.foo.Outer$Inner", package "com.foo", name "Outer$Inner" and simple name
            // "Inner". The signature is appended to the name, not to the full name.
            fullname = fullname.Replace("/", ".");
            m_FullName = fullname;
            int last = fullname.LastIndexOf('.');
            m_Package = last != -1 ? fullname.Substring(0, last) : "";
            m_Name = last != -1 ? fullname.Substring(last + 1) + signature : fullname + signature;
         
            m_SimpleName = m_Name;
                int ifin = m_SimpleName.LastIndexOf("$");
                // Only a '$' after the first character splits the name, so a leading '$' stays.
                if (ifin > 0) m_SimpleName = m_SimpleName.Substring(ifin + 1);
            m_Id = (int)JavaProviderImpl.s_pIn.IdGenerator.GetNew();
            SetBooleanAttribute(BooleanAttributes1.Type_IsInJustAnalyzedAssembly);
        }

        public bool isExceptionType()
        {
            // Recursive: true when this type is java.lang.Error, Exception or Throwable, or when
            // its base class chain reaches one of them. A type with no base class gives false,
            // even under one of those names.
            if (BaseClass == null) return false;
            if (FullName != "java.lang.Error" && FullName != "java.lang.Exception" && FullName != "java.lang.Throwable" && BaseClass != null && !(BaseClass as NodeTypeAnalyzed).isExceptionType()) return false;
            return true;
        }

        public override string PackageString
        {
            get
            {
                return m_Package;
            }
        }

        public NodeAssemblyAnalyzed GetAssemblyParent()
        {
            return (NodeAssemblyAnalyzed)m_ProjectParent;
        }

        /// <summary>
        /// Only the pending child list changes; entries under this member's name in the field and
        /// method lookups stay.
        /// </summary>
        public void RemoveType(NodeBase type)
        {
            type.m_Parent = null;
            list.Remove(type);
        }

        public void SetAssemblyParent(NodeAssemblyAnalyzed parentNode)
        {
            // Only the first call takes effect. It also registers this type among the parent's
            // child types and marks it reachable when the parent is a framework project.
            if (m_ProjectParent == null)
            {
                m_ProjectParent = parentNode;
                parentNode.ListOfChildrenType.Add(this);
                if (m_ProjectParent != null && m_ProjectParent.IsFrameworkProject) SetBooleanAttribute(BooleanAttributes2.IsReachableFromDefaultApplicationRules);
            }
        }

        public void SetArtificial(bool isArtificial)
        {
            m_isAritificial = isArtificial;
        }

        public bool isArtificial()
        {
            return m_isAritificial;

        }

        public void handleSourceFile(string fullpath,NodeAssemblyAnalyzed project)
        {
            // Runs once per type. The file object is shared through the project's dictionary so
            // that this type's methods, via NodeMethodAnalyzed.SetSourceMetrics, find the same
            // instance; a newly created file gets a fresh id before it is stored.
            if (!isfiletreated)
            {
                var e = default(SourceFileAnalyzed);
                if (project.DicoSourceFiles.ContainsKey(fullpath))
                {
                    e = project.DicoSourceFiles[fullpath];
                }
                else
                {
                    e = new SourceFileAnalyzed(PathHelpers.ToAbsoluteFilePath(fullpath), DocumentLanguage.Cpp);
                    // It's mandatory to set a valid Id
                    e.Id = JavaProviderImpl.s_pIn.IdGenerator.GetNew();
                    project.DicoSourceFiles[e.FullPath.ToString()] = e;
                }
                // Declfile is recorded only in Sonar mode.
                if (ProjectHelper.IsSonar) Declfile = fullpath;

                // Declares the type at position 0,0 of the file;
                // NodeMethodAnalyzed.SetSourceMetrics needs this declaration before it attaches
                // line spans to methods.
                AddSourceFileDecl(new NDepend.Helpers.SourceCode.PositionInSourceFile(e, 0, 0));
                isfiletreated = true;
            }
        }

        public void populateMembers(NodeTypeAnalyzed type)
        {  
        }

        public void TransformChildren()
        {
            // Must run after all members are added and before secondPass, which walks Children
            // rather than list.
            SetChildren(list.ToArray());
        }

        public void secondPass()
        {
            // CouldBeExceptionClass follows isExceptionType, so base classes must already be
            // linked.
            if (isExceptionType()) SetBooleanAttribute(BooleanAttributes1.CouldBeExceptionClass);
            TransformListOfUserUsedToArray();
            if (Children != null)
                foreach (NodeBase nb in Children)
                {
                    if (IsInFrameworkProject) nb.SetBooleanAttribute(BooleanAttributes2.IsReachableFromDefaultApplicationRules);
                    // Any child that is not a NodeMethodAnalyzed is cast to NodeFieldAnalyzed.
                    if (nb is NodeMethodAnalyzed) (nb as NodeMethodAnalyzed).secondPass(); else (nb as NodeFieldAnalyzed).secondPass();
                }
        }

        public void firstPass()
        {
            InheritedInterfacesAndDepthOfInheritance();
        }


        private void ResolveBaseClass()
        {
        }

        private void ResolveNodeThatIUse()
        {
        }


        /// <summary>
        /// Interfaces already recorded for this type across all firstPass work. It keeps each
        /// interface from being added twice and stops recursion through cyclic interface graphs.
        /// </summary>
        Dictionary<NodeType, int> interfacesdict = new Dictionary<NodeType, int>();
        private void InheritedInterfacesAndDepthOfInheritance()
        {
            // Walks up through the base class chain, gathering interfaces declared on this
            // type and its superclasses; a base class met twice ends the walk.
            HashSet<NodeTypeAnalyzed> seen = new HashSet<NodeTypeAnalyzed>();
            for (NodeTypeAnalyzed refNodeType = this; refNodeType != null && seen.Add(refNodeType); refNodeType = refNodeType.BaseClass as NodeTypeAnalyzed)
            {
                // For ancestors, their declared interfaces and everything those extend are added
                // through ImplementInterfaces.
                if (refNodeType != this)
                {
                    ImplementInterfaces(refNodeType.GetArrayOfInterfaceThatIImplement());
                    continue;
                }
                if (refNodeType.GetArrayOfInterfaceThatIImplement() != null)
                {
                    foreach (NodeType nt in refNodeType.GetArrayOfInterfaceThatIImplement())
                    {
                        interfacesdict[nt] = 1;
                        // Serializable among the direct interfaces sets the
                        // DrawingVisitor_DrawInDgmAllDependencies attribute, as
                        // ImplementInterfaces does for inherited ones.
                        if (nt.FullName.Equals("java.io.Serializable")) SetBooleanAttribute(BooleanAttributes1.DrawingVisitor_DrawInDgmAllDependencies);
                        NodeTypeAnalyzed ntyp = nt as NodeTypeAnalyzed;
                        if (ntyp != null && ntyp.GetArrayOfInterfaceThatIImplement() != null) ImplementInterfaces(ntyp.GetArrayOfInterfaceThatIImplement());
                    }
                }
            }
        }

        private void ImplementInterfaces(ICollection<NodeType> interfaces)
        {
            if (interfaces != null)
                foreach (NodeType nt in interfaces)
                {
                    // Each new interface is added both as implemented and as a used node, then its
                    // own super-interfaces are followed depth first.
                    if (!interfacesdict.ContainsKey(nt))
                    {
                        interfacesdict[nt] = 1;
                        AddInterfaceThatIImplement(nt);
                        AddNodeThatIUse(nt);
                        NodeTypeAnalyzed ntyp = nt as NodeTypeAnalyzed;
                        if (ntyp != null && ntyp.GetArrayOfInterfaceThatIImplement() != null) ImplementInterfaces(ntyp.GetArrayOfInterfaceThatIImplement());
                        if (nt.FullName.Equals("java.io.Serializable")) SetBooleanAttribute(BooleanAttributes1.DrawingVisitor_DrawInDgmAllDependencies);
                    }
                }
        }

        private void ResolveTypeThatIEncapsulateDirectly()
        {
        }

      public NodeMethodAnalyzed findMatchingMethodWithHeuristics(String shortName) 
      {

              // The short name must contain '('. Step one keeps methods whose display name before
              // '(' equals the short name's, and a single match wins.
              String s = shortName.Substring(0, shortName.IndexOf("("));
              List<NodeMethodAnalyzed> nb = new List<NodeMethodAnalyzed>();
              // methods.Values holds one entry per key, so a method stored under two distinct keys
              // is counted twice.
              foreach (NodeMethodAnalyzed nm in methods.Values)
              {
                  if ((nm as NodeMethodAnalyzed).m_Name.Substring(0, (nm as NodeMethodAnalyzed).m_Name.IndexOf("(")) == s) nb.Add((nm as NodeMethodAnalyzed));
              }
              if (nb.Count == 1) return nb[0];
              // Counts commas; an empty parameter list gives 0.
              int nbparmameter = shortName.Substring(shortName.IndexOf("(") + 1).StartsWith(")") ? 0 : shortName.Split(',').Length;
              // Step two keeps candidates with that many parameters; for example,
              // "put(String,Object)" gives 2. A single match wins.
              List<NodeMethodAnalyzed> check0 = new List<NodeMethodAnalyzed>();
              foreach (NodeMethodAnalyzed nm in nb)
              {
                  if (nm.NbParameters == nbparmameter) check0.Add(nm);
              }
              if (check0.Count == 1) return check0[0];

              int bestindex = 0;
              int bestscore = 0;
              NodeMethodAnalyzed bestmethod = null;
              // Step three scores each candidate by how many short parameter texts are substrings
              // of the matching repo-id parameter, such as "String" inside "java.lang.String".
              // Ties go to the later candidate, and with no candidates the result is null.
              foreach (NodeMethodAnalyzed nm in check0)
              {
                  int ind = shortName.IndexOf("(");
                  // Both substrings drop the final character, so both names must end in ')'.
                  String sp = shortName.Substring(ind + 1, shortName.Length - ind - 2);
                  String[] spp = sp.Split(',');
                  ind = nm.GetRepoId().IndexOf("(");
                  String guess = nm.GetRepoId().Substring(ind + 1, nm.GetRepoId().Length - ind - 2);
                  String[] guesstab = guess.Split(',');
                  if (nm.IsClassConstructor) bestindex -= 100;
                  if (spp.Length == guesstab.Length)
                  {
                      bestindex = 0;
                      for (int i = 0; i < spp.Length; i++)
                      {
                          if (guesstab[i].Contains((spp[i])))
                          {
                              {
                                  bestindex++;
                              }
                          }
                      }
                      if (bestindex >= bestscore)
                      {
                          bestmethod = nm;
                          bestscore = bestindex;
                      }
                  }
                  else return null;
              }
              return bestmethod;


      }
        public NodeMethodAnalyzed AddMethod(string name,String name2)
        {
            var method = new NodeMethodAnalyzed(this, name);


            // The method is flagged as a constructor when its SimpleName equals this type's simple
            // name, or that name followed by a generic list.
            if (method.SimpleName == m_SimpleName || method.SimpleName.StartsWith(m_SimpleName + "<")) method.SetBooleanAttribute(BooleanAttributes1.Method_IsConstructor);
            method.m_Parent = this;
            method.m_Id = (int)JavaProviderImpl.s_pIn.IdGenerator.GetNew();
            // Registered under both keys; when they are equal, the second assignment sets the same
            // entry.
            methods[name] = method;
            methods[name2] = method;
            list.Add(method);
            return method;
        }
        public NodeMethodAnalyzed visitMethod(int access, string name, string desc, string str3, String[] exceptions)
        {
           // Repository.BuildMethod is called with the derived name, but the node returned is a
           // new one made from the raw name, stored under that name and added to the child list if
           // not already there.
           NodeMethodAnalyzed nmv = Repository.BuildMethod(SignatureBuilder.getMethodName(m_Name, desc, name, access), SignatureBuilder.getMethodName(m_Name, desc, name, access), this, SignatureBuilder.isConstructor(name), access, exceptions, desc, "");

           NodeMethodAnalyzed method = new NodeMethodAnalyzed(this, name);
            method.m_Parent = this;
            method.m_Id = (int)JavaProviderImpl.s_pIn.IdGenerator.GetNew();
            methods[name] = method;
            if (!list.Contains(method))list.Add(method);
            return method;
        }

        public NodeFieldAnalyzed AddField(String name)
        {
            var field = new NodeFieldAnalyzed(name);
            field.m_Parent = this;
            field.m_Id = (int)JavaProviderImpl.s_pIn.IdGenerator.GetNew();
            list.Add(field);
            fields[name] = field;
            return field;
        }

        public NodeFieldAnalyzed AddIssue(String filepath, int beginline, string name, String packagename, String classname, String methodname, int priority, String description, String tool, String familly)
        {

            // Issue data is packed into the field name, joined by "$$__$$" in the order name,
            // description, tool, familly, package, class, method, priority, file path and line;
            // the lookup key stays the plain name.
            var field = new NodeFieldAnalyzed(name + "$$__$$" + description + "$$__$$" + tool + "$$__$$" + familly + "$$__$$" + packagename + "$$__$$" + classname + "$$__$$" + methodname + "$$__$$" + priority + "$$__$$" + filepath + "$$__$$" + beginline);
            field.m_Parent = this;
            field.m_KindOfNode = KindOfNode.KindField;
            field.m_Id = (int)JavaProviderImpl.s_pIn.IdGenerator.GetNew();
            field.SetBooleanAttribute(BooleanAttributes1.Type_IsInJustAnalyzedAssembly);
            field.SetBooleanAttribute(BooleanAttributes1.IsBackingField);
            field.SetBooleanAttribute(BooleanAttributes1.CouldBeProtectedProperty);
            field.SetBooleanAttribute(BooleanAttributes1.cvd);
            field.Declfile = filepath;
            list.Add(field);
            fields[name] = field;
            return field;
        }
 

        public NodeFieldAnalyzed visitField(int i, string name, string str2, string str3)
        {
            var field = new NodeFieldAnalyzed(name);
            field.m_Parent = this;
            field.m_Id = (int)JavaProviderImpl.s_pIn.IdGenerator.GetNew();
            list.Add(field);
            fields[name] = field;
            return field;
        }



        public NodeFieldAnalyzed getFieldMemberBySignaturePattern(string signature,bool modeCall)
        {
            // Exact key lookup; null when no field was stored under that name.
            if (fields.ContainsKey(signature)) return fields[signature];
            return null;
        }

        public NodeMethodAnalyzed getMethodMemberBySignaturePattern(string signature,String signature2, bool modeCall)
        {
            // Both keys are tried first; only the first is then retried without its generic list.
            if (methods.ContainsKey(signature)) return methods[signature];
               if (methods.ContainsKey(signature2)) return methods[signature2];
               /* This part solve wrong shortname due to some constructor in generic types */
              int index = signature.IndexOf('(');
              if (index > 0)
              {
                  // Example: "Box<T>(java.lang.Object)" is retried as "Box(java.lang.Object)";
                  // only the first '<' and the next '>' before '(' are removed.
                  int index0 = signature.IndexOf('<');
                  if (index0 > 0 && index0 < index)
                  {
                      int index1 = signature.IndexOf(">",index0);
                      if (index1 > 0 && index1 < index)
                      {
                          String sig = signature.Substring(0, index0) + signature.Substring(index1 + 1);
                          if (methods.ContainsKey(sig)) return methods[sig];
                      }
                  }
              }
              return null;

        }

     

        }
    }
