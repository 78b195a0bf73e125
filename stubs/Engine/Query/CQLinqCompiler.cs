// Stand-in for the engine's CQLinq compiler (NDepend.Core.CodeQueryImpl.InternalAPI.Compilation):
// reads a query's header (// <Name>, <QualityGate>, <TrendMetric>, <Description>), its warnif /
// failif conditions and its top-level let / select clauses, turns the rest into a C# script over the
// NDepend.API and compiles it with Roslyn scripting. Errors keep their position in the query text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using NDepend.CodeModel;
using NDepend.CodeQuery;
using NDepend.Helpers;

namespace NDepend.Core.CodeQueryImpl.InternalAPI.Compilation
{
    /// <summary>A warnif / failif condition: "count > 0", "value > 100 MyUnit", "percentage > 10 %".</summary>
    public sealed class CQLinqCondition
    {
        public string Subject;
        public string Operator;
        public double Threshold;

        public bool IsTrue(double value)
        {
            switch (Operator)
            {
                case ">": return value > Threshold;
                case ">=": return value >= Threshold;
                case "<": return value < Threshold;
                case "<=": return value <= Threshold;
                case "==": return value == Threshold;
                default: return value != Threshold;
            }
        }
    }

    /// <summary>What the header and the conditions of a query say, and its C# script.</summary>
    public sealed class CQLinqQueryText
    {
        static readonly Regex s_Name = new Regex(@"<Name>(.*?)</Name>", RegexOptions.Singleline);
        static readonly Regex s_Tag = new Regex(@"<(QualityGate|TrendMetric)\s+Name\s*=\s*""([^""]*)""(?:\s+Unit\s*=\s*""([^""]*)"")?\s*/?>");
        static readonly Regex s_Description = new Regex(@"<Description>(.*?)</Description>", RegexOptions.Singleline);
        static readonly Regex s_Condition = new Regex(@"\b(warnif|failif)\s+(count|value|percentage)\s*(>=|<=|==|!=|>|<)\s*(-?\d+(?:\.\d+)?)([ \t]*%)?");
        static readonly Regex s_NotMyCode = new Regex(@"^\s*notmycode\b", RegexOptions.Multiline);

        public string OriginalQueryString;
        public string Name;
        public string Unit;
        public string Description;
        public KindOfCodeQueryExpression Kind = KindOfCodeQueryExpression.Query;
        public CQLinqCondition WarnIf;
        public CQLinqCondition FailIf;
        /// <summary>The script Roslyn compiles.</summary>
        public string Script;
        /// <summary>Script positions where characters were inserted, with their count, to map errors back.</summary>
        readonly List<KeyValuePair<int, int>> m_Insertions = new List<KeyValuePair<int, int>>();

        public CQLinqQueryText(string queryString)
        {
            OriginalQueryString = queryString ?? "";
            var text = OriginalQueryString.ToCharArray();
            var comments = CommentText(OriginalQueryString);
            var name = s_Name.Match(comments);
            if (name.Success) Name = name.Groups[1].Value.Trim();
            var description = s_Description.Match(comments);
            if (description.Success) Description = string.Join("\n", description.Groups[1].Value.Split('\n').Select(l => l.Trim().TrimStart('/').Trim())).Trim();
            var tag = s_Tag.Match(comments);
            if (tag.Success)
            {
                Kind = tag.Groups[1].Value == "QualityGate" ? KindOfCodeQueryExpression.QualityGate : KindOfCodeQueryExpression.TrendMetric;
                Name = tag.Groups[2].Value;
                Unit = tag.Groups[3].Value;
            }

            var code = MaskCommentsAndStrings(OriginalQueryString);
            foreach (Match m in s_Condition.Matches(code))
            {
                var condition = new CQLinqCondition { Subject = m.Groups[2].Value, Operator = m.Groups[3].Value, Threshold = double.Parse(m.Groups[4].Value, System.Globalization.CultureInfo.InvariantCulture) };
                int end = m.Index + m.Length;
                if (condition.Subject == "value")
                {
                    // The unit runs to the end of the line.
                    while (end < code.Length && code[end] != '\n' && code[end] != '\r') end++;
                }
                if (m.Groups[1].Value == "warnif") WarnIf = condition; else FailIf = condition;
                Blank(text, m.Index, end);
            }
            if (Kind == KindOfCodeQueryExpression.Query && (WarnIf != null || FailIf != null)) Kind = KindOfCodeQueryExpression.Rule;
            var notMyCode = s_NotMyCode.Match(code);
            if (notMyCode.Success)
            {
                Kind = KindOfCodeQueryExpression.NotMyCode;
                Blank(text, notMyCode.Index, notMyCode.Index + notMyCode.Length);
            }
            Script = TranslateForms(TranslateTopLevelLets(new string(text)));
        }

        static void Blank(char[] text, int start, int end)
        {
            for (int i = start; i < end; i++)
            {
                if (text[i] != '\n' && text[i] != '\r') text[i] = ' ';
            }
        }

        /// <summary>
        /// Top-level "let x = e" clauses become "var x = e;" statements, and a top-level "select e"
        /// (a scalar query) becomes the script's final expression "e".
        /// </summary>
        string TranslateTopLevelLets(string text)
        {
            var masked = MaskCommentsAndStrings(text);
            var keywords = TopLevelKeywords(masked);
            var sb = new StringBuilder(text);
            int inserted = 0;
            for (int k = 0; k < keywords.Count && keywords[k].Value == "let"; k++)
            {
                int pos = keywords[k].Key + inserted;
                sb.Remove(pos, 3).Insert(pos, "var");
                int end = k + 1 < keywords.Count ? keywords[k + 1].Key : masked.Length;
                // The statement ends after the last code character of the clause.
                int last = end - 1;
                while (last > keywords[k].Key && (char.IsWhiteSpace(masked[last]) || masked[last] == '\0')) last--;
                int insertAt = last + 1 + inserted;
                sb.Insert(insertAt, ";");
                m_Insertions.Add(new KeyValuePair<int, int>(insertAt, 1));
                inserted++;
                if (k + 1 < keywords.Count && keywords[k + 1].Value == "select")
                {
                    int selectPos = keywords[k + 1].Key + inserted;
                    sb.Remove(selectPos, 6).Insert(selectPos, "      ");
                }
            }
            return sb.ToString();
        }

        /// <summary>Members the query texts name as the code model named them before: ParentAssembly is ParentProject, IL metrics are bytecode (BC) ones, m.IsDirectlyWritingField("f") is m.AssignField("f").</summary>
        static readonly Dictionary<string, string> s_OtherNames = new Dictionary<string, string>
        {
            { "ParentAssembly", "ParentProject" }, { "ParentNamespace", "ParentPackage" },
            { "IsDirectlyWritingField", "AssignField" }, { "DepthOfIsWritingField", "DepthOfAssignField" },
            { "NbILInstructions", "NbBCInstructions" }, { "ILCyclomaticComplexity", "BCCyclomaticComplexity" }, { "ILNestingDepth", "BCNestingDepth" },
            { "MethodRank", "Rank" }, { "TypeRank", "Rank" }, { "MethodCa", "NbMethodsCallingMe" }, { "TypeCa", "NbTypesUsingMe" }, { "TypeCe", "NbTypesUsed" },
            { "TypeLevel", "Level" }, { "NamespaceLevel", "Level" }, { "AssemblyLevel", "Level" },
        };

        /// <summary>The dependency forms whose argument names a code element (a.IsUsing("N.T")).</summary>
        static readonly HashSet<string> s_NameForms = new HashSet<string>(typeof(NDepend.Reserved.CQLinq.ExtensionMethodsCQLinqDependencyEngine).GetMethods(BindingFlags.Public | BindingFlags.Static).Select(m => m.Name));

        /// <summary>
        /// The engine's tests of one element (m.CodeWasChanged(), t.WasAdded(), IsUsedRecently()), which
        /// query texts also write as properties; a name that is a property of the code model stays as written.
        /// </summary>
        static readonly HashSet<string> s_CallForms = new HashSet<string>(typeof(NDepend.Reserved.CQLinq.ExtensionMethodsCQLinqEngine).GetMethods(BindingFlags.Public | BindingFlags.Static)
            .Where(m => m.GetParameters().Length == 1 && m.ReturnType == typeof(bool)).Select(m => m.Name)
            .Except(typeof(ICodeBase).Assembly.GetTypes().Where(t => t.IsInterface && t.Namespace != null && t.Namespace.StartsWith("NDepend")).SelectMany(t => t.GetProperties()).Select(p => p.Name)));

        /// <summary>
        /// The forms of the query language that C# reads otherwise: "m.CodeWasChanged" and a bare
        /// "IsUsedRecently" (on the last range variable) are calls, old member names are the code model's,
        /// the name argument of a dependency form is the elements of that name (Named("N.T")), and a
        /// query ending with "take 50" takes its first 50 rows.
        /// </summary>
        string TranslateForms(string script)
        {
            var masked = MaskCommentsAndStrings(script);
            var edits = new List<(int Position, int Removed, string Inserted)>();
            string rangeVariable = null;
            foreach (Match word in Regex.Matches(masked, @"(?<![\w.])(?:from\s+(\w+)|take\s+(\d+)[\s\0]*$)|\b[A-Za-z_]\w*"))
            {
                int end = word.Index + word.Length;
                int next = end;
                while (next < masked.Length && char.IsWhiteSpace(masked[next])) next++;
                bool call = next < masked.Length && masked[next] == '(';
                int previous = word.Index - 1;
                while (previous >= 0 && char.IsWhiteSpace(masked[previous])) previous--;
                bool member = previous >= 0 && masked[previous] == '.';
                if (word.Groups[1].Success) rangeVariable = word.Groups[1].Value;
                else if (word.Groups[2].Success)
                {
                    int from = TopLevelKeywords(masked).FirstOrDefault(kv => kv.Value == "from").Key;
                    edits.Add((from, 0, "("));
                    edits.Add((word.Index, word.Length, ").Take(" + word.Groups[2].Value + ")"));
                }
                else if (member && s_OtherNames.TryGetValue(word.Value, out var otherName)) edits.Add((word.Index, word.Length, otherName));
                if (member && call && s_NameForms.Contains(s_OtherNames.TryGetValue(word.Value, out var name) ? name : word.Value) && (script[NextCode(script, next + 1)] == '"' || script[NextCode(script, next + 1)] == '@'))
                {
                    int depth = 0, close = next;
                    do { depth += masked[close] == '(' ? 1 : masked[close] == ')' ? -1 : 0; close++; } while (depth > 0 && close < masked.Length);
                    edits.Add((next + 1, 0, "Named("));
                    edits.Add((close - 1, 0, ")"));
                }
                else if (!call && !word.Groups[1].Success && s_CallForms.Contains(word.Value) && (member || rangeVariable != null && !(masked[next] == '=' && masked[next + 1] != '=')))
                {
                    if (!member) edits.Add((word.Index, 0, rangeVariable + "."));
                    edits.Add((end, 0, "()"));
                }
            }
            var sb = new StringBuilder(script);
            foreach (var edit in edits.OrderByDescending(e => e.Position))
            {
                sb.Remove(edit.Position, edit.Removed).Insert(edit.Position, edit.Inserted);
            }
            // Positions inserted by the earlier steps move by the edits before them; then the edits' own.
            var shifted = m_Insertions.Select(kv => new KeyValuePair<int, int>(kv.Key + edits.Where(e => e.Position < kv.Key).Sum(e => e.Inserted.Length - e.Removed), kv.Value)).ToList();
            m_Insertions.Clear();
            m_Insertions.AddRange(shifted);
            foreach (var edit in edits)
            {
                m_Insertions.Add(new KeyValuePair<int, int>(edit.Position + edits.Where(e => e.Position < edit.Position).Sum(e => e.Inserted.Length - e.Removed), edit.Inserted.Length - edit.Removed));
            }
            return sb.ToString();
        }

        static int NextCode(string text, int position)
        {
            while (position < text.Length - 1 && char.IsWhiteSpace(text[position])) position++;
            // A text being typed may end with the call's "(": its last character then.
            return Math.Min(position, text.Length - 1);
        }

        /// <summary>The let / from / select keywords outside brackets, comments and strings.</summary>
        static List<KeyValuePair<int, string>> TopLevelKeywords(string masked)
        {
            var result = new List<KeyValuePair<int, string>>();
            int depth = 0;
            for (int i = 0; i < masked.Length; i++)
            {
                char c = masked[i];
                if (c == '(' || c == '[' || c == '{') depth++;
                else if (c == ')' || c == ']' || c == '}') depth--;
                else if (depth == 0 && char.IsLetter(c) && (i == 0 || !(char.IsLetterOrDigit(masked[i - 1]) || masked[i - 1] == '_' || masked[i - 1] == '.')))
                {
                    int j = i;
                    while (j < masked.Length && (char.IsLetterOrDigit(masked[j]) || masked[j] == '_')) j++;
                    var word = masked.Substring(i, j - i);
                    if (word == "let" || word == "from" || word == "select") result.Add(new KeyValuePair<int, string>(i, word));
                    i = j - 1;
                }
            }
            // Only the lets before the first "from" are top-level statements.
            int firstFrom = result.FindIndex(kv => kv.Value == "from");
            return firstFrom < 0 ? result : result.Take(firstFrom + 1).ToList();
        }

        /// <summary>The text of the comments (the header tags live there).</summary>
        static string CommentText(string text)
        {
            var sb = new StringBuilder();
            foreach (Match m in Regex.Matches(text, @"//(.*)|/\*(.*?)\*/", RegexOptions.Singleline))
            {
                sb.AppendLine(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            }
            return sb.ToString();
        }

        /// <summary>Same length as the text, with comments and string literals replaced by '\0'.</summary>
        static string MaskCommentsAndStrings(string text)
        {
            var chars = text.ToCharArray();
            int i = 0;
            while (i < chars.Length)
            {
                if (chars[i] == '/' && i + 1 < chars.Length && chars[i + 1] == '/')
                {
                    while (i < chars.Length && chars[i] != '\n') chars[i++] = '\0';
                }
                else if (chars[i] == '/' && i + 1 < chars.Length && chars[i + 1] == '*')
                {
                    int end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? chars.Length : end + 2;
                    while (i < end) { if (chars[i] != '\n') chars[i] = '\0'; i++; }
                }
                else if (chars[i] == '"' || chars[i] == '\'')
                {
                    char quote = chars[i];
                    chars[i++] = '\0';
                    while (i < chars.Length && text[i] != quote && text[i] != '\n')
                    {
                        if (text[i] == '\\' && i + 1 < chars.Length) chars[i++] = '\0';
                        chars[i++] = '\0';
                    }
                    if (i < chars.Length) chars[i++] = '\0';
                }
                else i++;
            }
            return new string(chars);
        }

        /// <summary>The position in the script of a position in the query text.</summary>
        public int ToScriptPosition(int queryPosition)
        {
            int position = queryPosition;
            foreach (var kv in m_Insertions.OrderBy(kv => kv.Key))
            {
                if (kv.Key <= position) position += kv.Value;
            }
            return position;
        }

        /// <summary>The position in the query text of a position in the script.</summary>
        public int ToQueryPosition(int scriptPosition)
        {
            int shift = m_Insertions.Where(kv => kv.Key < scriptPosition).Sum(kv => kv.Value);
            return Math.Max(0, Math.Min(OriginalQueryString.Length, scriptPosition - shift));
        }
    }

    /// <summary>Compiles query texts into Roslyn scripts over <see cref="CQLinqContext"/>; compiled scripts are kept by text.</summary>
    public static class CQLinqCompiler
    {
        static readonly ConcurrentDictionary<string, Script<object>> s_Cache = new ConcurrentDictionary<string, Script<object>>();

        internal static readonly ScriptOptions Options = ScriptOptions.Default
            .WithReferences(typeof(ICodeBase).Assembly, typeof(Enumerable).Assembly, typeof(object).Assembly)
            .WithImports("System", "System.Linq", "System.Collections.Generic", "NDepend.CodeModel", "NDepend.CodeQuery",
                         "NDepend.Issue", "NDepend.TechnicalDebt", "NDepend.Helpers", "NDepend.Reserved.CQLinq", "NDepend.Trend")
            .WithOptimizationLevel(OptimizationLevel.Release)
            .WithMetadataResolver(new KeptReferencesResolver(ScriptOptions.Default.MetadataResolver));

        /// <summary>The scripts' resolver, keeping what it resolves: each compile read again every assembly the references need (~100 MB of memory per query).</summary>
        sealed class KeptReferencesResolver : MetadataReferenceResolver
        {
            readonly MetadataReferenceResolver m_Resolver;
            readonly ConcurrentDictionary<AssemblyIdentity, PortableExecutableReference> m_Missing = new ConcurrentDictionary<AssemblyIdentity, PortableExecutableReference>();

            internal KeptReferencesResolver(MetadataReferenceResolver resolver) { m_Resolver = resolver; }

            public override bool ResolveMissingAssemblies => m_Resolver.ResolveMissingAssemblies;
            public override PortableExecutableReference ResolveMissingAssembly(MetadataReference definition, AssemblyIdentity referenceIdentity) => m_Missing.GetOrAdd(referenceIdentity, _ => m_Resolver.ResolveMissingAssembly(definition, referenceIdentity));
            public override System.Collections.Immutable.ImmutableArray<PortableExecutableReference> ResolveReference(string reference, string baseFilePath, MetadataReferenceProperties properties) => m_Resolver.ResolveReference(reference, baseFilePath, properties);
            public override bool Equals(object other) => ReferenceEquals(this, other);
            public override int GetHashCode() => m_Resolver.GetHashCode();
        }

        public static IQueryCompiled Compile(string queryString, ICodeBase codeBase, ICompareContext compareContext)
        {
            var text = new CQLinqQueryText(queryString);
            var script = s_Cache.GetOrAdd(text.Script, s => CSharpScript.Create<object>(s, Options, typeof(CQLinqContext)));
            // The same cached script compiled on two threads at once would load its assembly twice.
            System.Collections.Immutable.ImmutableArray<Diagnostic> diagnostics;
            lock (script) diagnostics = script.Compile();
            var errors = diagnostics
                .Where(d => d.Severity == DiagnosticSeverity.Error)
                .Select(d => (IQueryCompilationError)new CQLinqCompilationError(d.GetMessage(), text.ToQueryPosition(d.Location.SourceSpan.Start), d.Location.SourceSpan.Length))
                .ToList();
            if (errors.Count > 0)
            {
                s_Cache.TryRemove(text.Script, out _);
                return new QueryCompiled(text, null, errors, codeBase, compareContext);
            }
            return new QueryCompiled(text, script, null, codeBase, compareContext);
        }
    }

    public sealed class CQLinqCompilationError : IQueryCompilationError
    {
        public CQLinqCompilationError(string description, int start, int length)
        {
            Description = description;
            SubStringStartPos = start;
            SubStringLength = length;
        }

        public string Description { get; }
        public int SubStringStartPos { get; }
        public int SubStringLength { get; }
    }

    /// <summary>A compiled query: success or error, as the NDepend.API interfaces see it.</summary>
    public sealed class QueryCompiled : IQueryCompiledSuccess, IQueryCompiledError
    {
        readonly List<IQueryCompilationError> m_Errors;

        internal QueryCompiled(CQLinqQueryText text, Script<object> script, List<IQueryCompilationError> errors, ICodeBase codeBase, ICompareContext compareContext)
        {
            Text = text;
            Script = script;
            m_Errors = errors;
            CodeBaseOnWhichToExecute = codeBase ?? compareContext?.NewerCodeBase;
            CompareContextOnWhichToExecute = compareContext;
            var code = text.Script;
            if (code.Contains("Issues") || code.Contains("Rules")) RelyOn |= QueryRelyOn.IssuesSet;
            if (code.Contains("QualityGates")) RelyOn |= QueryRelyOn.QualityGates;
            if (code.Contains("JustMyCode")) RelyOn |= QueryRelyOn.JustMyCode;
            if (code.Contains("InBaseline") || code.Contains("WasAdded") || code.Contains("WasChanged") || code.Contains("WasRemoved")) RelyOn |= QueryRelyOn.CompareContext;
        }

        internal CQLinqQueryText Text { get; }
        internal Script<object> Script { get; }

        public string OriginalQueryString => Text.OriginalQueryString;
        public KindOfCodeQuerySyntax KindOfCodeQuerySyntax => KindOfCodeQuerySyntax.CQLinq;
        public KindOfCodeQueryExpression KindOfCodeQueryExpression => HasErrors ? KindOfCodeQueryExpression.SyntaxError : Text.Kind;
        public bool HasErrors => m_Errors != null;
        public IQueryCompiledSuccess QueryCompiledSuccess => HasErrors ? null : this;
        public IQueryCompiledError QueryCompiledError => HasErrors ? this : null;
        public NDepend.Helpers.IReadOnlyList<IQueryCompilationError> Errors => new ReadOnlyWrappedList<IQueryCompilationError>(m_Errors ?? new List<IQueryCompilationError>());

        public ICodeBase CodeBaseOnWhichToExecute { get; }
        public ICompareContext CompareContextOnWhichToExecute { get; }
        public QueryRelyOn RelyOn { get; }
        public bool RelyOnCompareContext => (RelyOn & QueryRelyOn.CompareContext) != 0;
        public bool RelyOnJustMyCode => (RelyOn & QueryRelyOn.JustMyCode) != 0;
        public bool RelyOnCodeCoverageData => false;
        public bool RelyOnIssuesSet => (RelyOn & QueryRelyOn.IssuesSet) != 0;
        public bool RelyOnIssuesSetDiff => (RelyOn & QueryRelyOn.IssuesSetDiff) != 0;
        public bool RelyOnQualityGates => (RelyOn & QueryRelyOn.QualityGates) != 0;
        /// <summary>Known once the query has run: the cell type of its first column.</summary>
        public RecordCellType KindOfMatch { get; internal set; }
    }
}
