// Stand-in for the engine's imported issues (NDepend.Core.IssuesImpl): a platform puts each finding
// of an external tool (PMD, CheckStyle, FindBugs, SARIF, plugin XML, UML check) as a field of the
// stub type __Violations.__ExternalIssues, named
// rule$$__$$description$$__$$tool$$__$$family$$__$$package$$__$$class$$__$$method$$__$$priority$$__$$file$$__$$line.
// After linking, each such field becomes an IImportedIssue node in its place.
using System;
using System.Linq;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Helpers.SourceCode;
using NDepend.Helpers.SourceCode.Hash;
using NDepend.Path;

namespace NDepend.Core.IssuesImpl
{
    public sealed class ImportedIssueNode : NodeField, IImportedIssue
    {
        internal const string Separator = "$$__$$";
        readonly string[] m_Parts;

        ImportedIssueNode(NodeField field, string[] parts, System.Collections.Generic.Dictionary<string, SourceFile> files)
        {
            m_Parts = parts;
            m_Id = field.m_Id;
            m_Name = parts[0];
            m_FullName = field.m_Name;
            m_KindOfNode = field.m_KindOfNode;
            m_Parent = field.m_Parent;
            m_ProjectParent = field.m_ProjectParent;
            SetBooleanAttribute(BooleanAttributes1.IsPublic);
            // Declared at the file and line the finding names (the code base's own source file of that path when it has one).
            if (System.IO.Path.IsPathRooted(parts[8]))
            {
                if (!files.TryGetValue(parts[8], out var file)) files[parts[8]] = file = new SourceFile(parts[8].ToAbsoluteFilePath(), Mono.Cecil.Cil.DocumentLanguage.Cpp, FileHash.Empty);
                AddSourceFileDecl(new PositionInSourceFile(file, (uint)Math.Max(0, BeginLine), (uint)Math.Max(0, EndLine)));
            }
            else if (field.SourceFileDeclAvailable) AddSourceFileDecl(field.ListOfSourceFileDecl[0]);
        }

        int Int(int index) => int.TryParse(m_Parts[index], out var v) ? v : 0;
        NodeType RelatedType => ParentCodeBase?.Types.OfType<NodeType>().FirstOrDefault(t => t.FullName == (m_Parts[4].Length == 0 ? m_Parts[5] : m_Parts[4] + "." + m_Parts[5]));

        string IImportedIssue.FilePath => m_Parts[8];
        string IImportedIssue.Type => m_Parts[0];
        public string Description => m_Parts[1];
        public string ToolName => m_Parts[2];
        public string IssueFamilly => m_Parts[3];
        public int Priority => Int(7);
        public int BeginLine => Int(9);
        public int EndLine => Int(9);
        public int BeginColumn => 0;
        public int EndColumn => 0;
        /// <summary>Priority 1 is the most severe, as the checkers number them.</summary>
        string IImportedIssue.Severity => Priority <= 1 ? "Critical" : Priority == 2 ? "High" : Priority == 3 ? "Medium" : "Low";
        public IMethod RelatedMethod => RelatedType?.Methods.FirstOrDefault(m => m.SimpleName == m_Parts[6]);
        public IType RelatedClass => RelatedType;
        public NDepend.CodeModel.IProject RelatedProject => m_ProjectParent;
        public int NbDuplicationCopies => 0;
        public int NbLinesCopied => 0;

        /// <summary>The stub type __Violations.__ExternalIssues a platform puts the findings in.</summary>
        internal static bool IsHolder(NodeBase node) => node is NodeType && node.m_Name == "__ExternalIssues";

        /// <summary>Replaces the findings under every __ExternalIssues type of the code base by imported issues.</summary>
        public static void ImportAll(NodeApplication codeBase)
        {
            var files = codeBase.RecursiveNodes().Where(n => n.SourceFileDeclAvailable).SelectMany(n => n.ListOfSourceFileDecl).Select(d => d.SourceFileImpl)
                .GroupBy(f => f.FilePathString).ToDictionary(g => g.Key, g => g.First());
            foreach (var stub in codeBase.RecursiveNodes().OfType<NodeType>().Where(IsHolder).ToList())
            {
                stub.SetChildren(stub.Children.Select(c =>
                {
                    var parts = c is NodeField f && !(c is ImportedIssueNode) ? c.m_Name.Split(new[] { Separator }, StringSplitOptions.None) : null;
                    return parts != null && parts.Length == 10 ? new ImportedIssueNode((NodeField)c, parts, files) : c;
                }).ToArray());
            }
        }
    }
}
