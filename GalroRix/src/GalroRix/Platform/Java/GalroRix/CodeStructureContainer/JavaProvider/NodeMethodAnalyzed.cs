/*
 * Represents one Java method in the code model and fills in its metrics as analysis proceeds. The
 * constructor turns the raw qualified name into a short display name and keeps the raw form as the
 * repo id, which NodeTypeAnalyzed's matching heuristics read back. Visitors then raise the
 * instruction, variable and IL complexity counts through AddInstruction, AddControlInstruction and
 * addVar. SetSourceMetrics copies source-level counts and attaches a source position taken from
 * the parent type's first declared file. AddTemplateSignature appends a generic parameter list to
 * the name, and secondPass, called from the owning type's secondPass, runs
 * TransformListOfUserUsedToArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.Cecil.Cil;
using NDepend.Core.CodeModelImpl;
using NDepend.Core.ProjectImpl;
using GalroRix.CodeStructureContainer.JavaProvider;
using NDepend.Helpers.SourceCode.DuringAnalysis;
using NDepend.Helpers.SourceCode;
using NDepend.Path;



namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
  public class NodeMethodAnalyzed : NDepend.Core.CodeModelImpl.NodeMethod
  {
        /// <summary>
        /// Running count of hashed instructions, raised by updateBcHash before each hash
        /// recomputation.
        /// </summary>
        private int instructionOffsetForHash;
        public bool visited = false;
        public List<DependencyInfo> unresolvedtypes = new List<DependencyInfo>();
        public List<string> unresolvedclasses = new List<string>();
        public List<string> unresolvedannotations = new List<string>();
        public string unresolvedreturn = null;
        public string Declfile = null;
	    public uint DeclLine = 0;
        /// <summary>
        /// Raw name as passed to the constructor; findMatchingMethodWithHeuristics reads full
        /// parameter types back from it, since the display name keeps only the last segment of
        /// each.
        /// </summary>
        private string m_repoid;
        private bool m_isArtificial;
        /// <summary>
        /// Generic signature read by getDisplayName; it is still null when the constructor calls
        /// that method, so the initial name carries no type-parameter list.
        /// </summary>
        private string signature;

        public NodeMethodAnalyzed(NodeTypeAnalyzed type, string name)
       {
             m_KindOfNode = KindOfNode.KindMethod;
             m_Name = getDisplayName(name);
            m_repoid = name;
             // Complexity starts at 1, and AddControlInstruction adds the label count of each
             // branching instruction to it.
             SetILCC(1);
            SetBooleanAttribute(BooleanAttributes1.Type_IsInJustAnalyzedAssembly);
        }

        public string GetRepoId()
        {
            return m_repoid;
        }

        public void setGenericSignature(string sig)
        {
            signature = sig;
        }
  public void SetSourceMetrics(FunctionMetric metrics,NodeAssemblyAnalyzed project)
        {            
         // Metrics are attached only once the parent type has a declared source file, which
         // NodeTypeAnalyzed.handleSourceFile provides; otherwise the call leaves the method
         // untouched.
         if (m_Parent.ListOfSourceFileDecl != null && m_Parent.ListOfSourceFileDecl.Count>0)
         {
               if (metrics.firstLine>=0)
                {
                    // The method's file is the parent's first declared file, reused from the
                    // project's dictionary keyed by full path or created there with a new id, so
                    // later methods share the same instance.
                    string path = m_Parent.ListOfSourceFileDecl[0].SourceFileImpl.FullPath.ToString();
                    SourceFileAnalyzed i = null;
                    if (project.DicoSourceFiles.ContainsKey(path))
                    {
                        i = project.DicoSourceFiles[path];
                    }
                    else
                    {
                        i = new SourceFileAnalyzed(PathHelpers.ToAbsoluteFilePath(path), DocumentLanguage.Cpp);
                        // It's mandatory to set a valid Id
                        i.Id = JavaProviderImpl.s_pIn.IdGenerator.GetNew();
                        project.DicoSourceFiles[i.FullPath.ToString()] = i;
                    }

                    // The span runs from firstLine to firstLine plus ncss; for example, firstLine
                    // 12 and ncss 5 give 12 to 17.
                    AddSourceFileDecl(new NDepend.Helpers.SourceCode.PositionInSourceFile(i, (uint)metrics.firstLine, (uint)(metrics.firstLine + metrics.ncss)));
                    // A count below zero is held at 0 before the ushort cast, so ncss 0 gives 0;
                    // the following check then only resets values that come out negative.
                    SetNbLinesOfCode((uint)(ushort)Math.Max(metrics.ncss - 1, 0));
                     if (NbLinesOfCode < 0) SetNbLinesOfCode(0);
                    // Comment lines are the sum of multi-line, single-line and javadoc lines; the
                    // ushort cast keeps only the low 16 bits of larger sums.
                    SetNbLinesOfComment((uint)(ushort)(metrics.multiLn+metrics.singleLn+metrics.javadocsLn));
                    SetCC((ushort)metrics.ccn);
                }
         }
        }

        public void setArtificial(bool b) 
        {
            m_isArtificial = b;
        }

        public bool isArtificial() 
        {
            return m_isArtificial;
        }

        public String getDisplayName(String name) 
        {
            StringBuilder newname = new StringBuilder();
            String templatename = "";
            // Example: for a signature starting "<T:Ljava/lang/Object;>", the text between the
            // first '<' and the first '>' splits on ';' into "T:Ljava/lang/Object" and "". Pieces
            // without a colon are skipped, and the part before each colon gives "<T>".
            if (signature != null && signature.IndexOf("<") == 0)
            {
                String generictypes = signature;
                int deb = generictypes.IndexOf("<");
                int end = generictypes.IndexOf(">");
                if (deb == 0 && end > 0)
                {
                    generictypes = generictypes.Substring(deb + 1, end - deb - 1);
                    String[] types = generictypes.Split(';');
                    if (types.Length > 0)
                    {
                        for (int i = 0; i < types.Length; i++)
                        {
                            int indexpoints = types[i].IndexOf(':');
                            if (indexpoints > 0) if (i == 0) templatename = types[i].Substring(0, indexpoints); else templatename = templatename + "," + types[i].Substring(0, indexpoints);
                        }
                        templatename = "<" + templatename + ">";
                    }

                }
            }
            if (templatename != "") SetBooleanAttribute(BooleanAttributes1.Method_IsGeneric);
            // The name must contain '('. Example: "a.b.C.run(java.lang.String,int)" yields
            // "run(String,int)", while "run()" keeps "()" because its parameter text is just ")".
            String[] fullfqnandparameters = name.Split('(');
            String[] fqn = fullfqnandparameters[0].Split('.');
            newname.Append(fqn[fqn.Length - 1]).Append(templatename).Append("(");           
            if (fullfqnandparameters[1].Length > 1)
            {
                String[] parameters = fullfqnandparameters[1].Split(')')[0].Split(',');
                for (int j = 0; j < parameters.Length; j++)
                {
                    if (j != 0) newname.Append(",");
                    String[] shortp = parameters[j].Split('.');
                    newname.Append(shortp[shortp.Length - 1]);
                }
            }
            newname.Append(")");
            return newname.ToString();
        }

     


        /// <summary>
        /// Parses the given signature the same way as getDisplayName but appends the result after
        /// the closing parenthesis, so "run(String)" becomes "run(String)&lt;T&gt;"; a null or
        /// non-generic signature leaves the name unchanged.
        /// </summary>
        public void AddTemplateSignature(string signature)
        {
            String templatename = "";
            if (signature != null && signature.IndexOf("<") == 0)
            {
                String generictypes = signature;
                int deb = generictypes.IndexOf("<");
                int end = generictypes.IndexOf(">");
                if (deb == 0 && end > 0)
                {
                    generictypes = generictypes.Substring(deb + 1, end - deb - 1);
                    String[] types = generictypes.Split(';');
                    if (types.Length > 0)
                    {
                        for (int i = 0; i < types.Length; i++)
                        {
                            int indexpoints = types[i].IndexOf(':');
                            if (indexpoints > 0) if (i == 0) templatename = types[i].Substring(0, indexpoints); else templatename = templatename + "," + types[i].Substring(0, indexpoints);
                        }
                        templatename = "<" + templatename + ">";
                    }

                }
            }
            m_Name = m_Name + templatename;
        }

     

        public void SetAdditionalBooleanAttributes()
         {
             // Relies on the access flags and m_Name already being set; a non-static protected
             // finalize() also flags the parent type as having a finalizer.
             if (!IsStatic && IsProtected && m_Name == "finalize()") { SetBooleanAttribute(BooleanAttributes1.Method_IsFinalizer); m_Parent.SetBooleanAttribute(BooleanAttributes1.Type_HasFinalizer); }

             // The main test needs a static method whose name begins "main(" and that has exactly
             // one parameter.
             if (IsStatic && m_Name.StartsWith("main(") && NbParameters == 1) SetBooleanAttribute(BooleanAttributes1.Method_statMain);
         }
        private void handleSourceFile()
        {
        }

        public void secondPass()
        {
            TransformListOfUserUsedToArray();
        }

        private void updateBcHash(int opcode, string obj1)
        {
            // Opcode 0 is skipped. Otherwise the hash is overwritten, not accumulated, so only the
            // latest product of offset, opcode and obj1's hash remains, cut to 16 bits.
            if (opcode != 0)
            {
                instructionOffsetForHash++;
                ILHash = (ushort)(instructionOffsetForHash * opcode * obj1.GetHashCode());
            }
        }
        private void setFirstLine()
        {
        }
        public void endOfVisit()
        {
            
        }

        public void AddInstruction()
        {
            SetNbILInst(NbILInst + 1);

        }
        public void AddControlInstruction(int labels)
        {
            SetNbILInst(NbILInst + 1);
            // Example: starting from 1, a branch with 3 labels raises ILCC to 4.
            SetILCC((ushort)(ILCC + labels));
        }
        public void addVar()
        {
            SetNbVariables((ushort) (NbVariables + 1));
        }
        
    }
}
