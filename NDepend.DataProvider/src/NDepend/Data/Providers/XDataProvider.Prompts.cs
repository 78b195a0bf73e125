/*
 * Builds the text sent to an AI assistant about one selected method. BuildPromptContext turns the
 * method's metrics, callers and callees, issues by severity and source bodies into a markdown
 * context block, switched section by section by PromptContextConfig flags. It gets the source from
 * TryGetMethodBody, which cuts the method's lines out of its loaded source file. BuildDirectives
 * assembles the instruction block from the task, focus, style and constraint helpers plus optional
 * tagging rules, and the Refactor task pulls in GenerateRefactorPromptContext.
 * GetCodeElementByFullName resolves colon-separated "Code:kind:..." names against
 * JustMyCodeNew.CodeBase, and two small members pass requests on through callbacks.
 */
using System;
using System.Linq;
using System.Text;
using BrinoVel.Model.Responses;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl;
using NDepend.Issue;
using NDepend.TechnicalDebt;
using GalveNo.API.AI.Model;
using GalveNo.API.Localization;

namespace NDepend.Data.Providers;

/// <summary>
///     Gestion de la communication entre Nex et l'IA.
/// </summary>
public partial class XDataProvider
{
    /// <summary>
    /// Resolves names of the form "Code:kind:name". It returns null for a blank input, fewer than
    /// three segments, a first segment other than "Code", an unknown kind or no match. Example:
    /// "Code:T:Foo.Bar" gives kind "T" and name "Foo.Bar", and with no "P" segment it searches
    /// every type of the code base. The element name is always taken from parts[2], whatever
    /// segments follow it.
    /// </summary>
    private NodeBase GetCodeElementByFullName(string codeFullName)
    {
        if (string.IsNullOrWhiteSpace(codeFullName))
            return null;

        var parts = codeFullName.Split(':');

        // Vérifie qu'on a au moins le format Code:[kind]:...
        if (parts.Length < 3 || parts[0] != "Code")
            return null;

        var kind = parts[1];

        // Récupère le vrai projet à partir de la FullName
        NodeProject projectCtx = null;
        // The first "P" segment marks a project, and the segment after it is the project's full
        // name. Stopping at Length - 1 keeps parts[i + 1] in range. For "Code:P:MyProj" this
        // matches at i = 1, so the project name is "MyProj".
        for (int i = 1; i < parts.Length - 1; i++)
        {
            if (parts[i] == "P")
            {
                var projectFullName = parts[i + 1];
                // Yields null both when no project matches and when the match is not a
                // NodeProject, so later lookups fall back to the whole code base.
                projectCtx = JustMyCodeNew.CodeBase.Projects
                                 .FirstOrDefault(p => p.FullName == projectFullName)
                             as NodeProject;
                break;
            }
        }

        switch (kind)
        {
            case "P": // Project
                return projectCtx;

            case "N": // Namespace
                string namespaceFullName = parts[2];

                // When a project was found, only its own namespaces are searched, so a namespace
                // of the same name in another project is not returned.
                if (projectCtx != null)
                    return projectCtx.ChildPackages.FirstOrDefault(
                        n => n.FullName == namespaceFullName)
                    as NodeBase;

                return JustMyCodeNew.CodeBase.Namespaces.FirstOrDefault(
                    n => n.FullName == namespaceFullName)
                    as NodeBase;

            case "T": // Type
                string typeFullName = parts[2];

                // Same project-first, code-base-second lookup as for namespaces.
                if (projectCtx != null)
                    return projectCtx.ChildTypes.FirstOrDefault(
                            t => t.FullName == typeFullName)
                        as NodeBase;

                return JustMyCodeNew.CodeBase.Types.FirstOrDefault(
                        t => t.FullName == typeFullName)
                    as NodeBase;

            // Methods and fields are always searched across the whole code base; any project
            // segment is ignored for them.
            case "M":
            {
                string methodFullName = parts[2];

                return JustMyCodeNew.CodeBase.Methods.FirstOrDefault(
                        m => m.FullName == methodFullName)
                    as NodeBase;
            }

            case "F":
                return JustMyCodeNew.CodeBase.Fields.FirstOrDefault(
                        f => f.FullName == parts[2])
                    as NodeBase;
        }

        // Reached only for a kind other than P, N, T, M or F.
        return null;
    }

    /// <summary>
    /// Returns the source text of the method's first declaration, or an empty string when the
    /// method has no declaration, the file cannot be loaded, or anything throws. It never returns
    /// null.
    /// </summary>
    private string TryGetMethodBody(IMethod method)
    {
        try
        {
            // A method with no source declaration, for example a third-party one, yields an empty
            // body instead of an error.
            if (method?.SourceDecls == null || !method.SourceDecls.Any())
                return string.Empty;

            // Only the first declaration is used, so a method declared in several places shows
            // just one of them.
            var sourceDecl = method.SourceDecls.First();

            // Chargement du fichier source
            if (!((NodeApplication)CodeBase).TryGetSourceFileContent(
                    sourceDecl.SourceFile.FilePath,
                    out var content,
                    out var encoding))
                return string.Empty;

            // Normalisation CRLF / LF
            content = content.Replace("\r\n", "\n").Replace("\r", "\n");
            // Normalising all line endings to "\n" first makes the split give one entry per source
            // line whatever the file's line-ending style.
            var lines = content.Split('\n');

            var startLine = (int)Math.Max(0, sourceDecl.Line - 1);
            // Clamping to lines.Length keeps a stale EndLine from reading past the end of the
            // file. If count is zero or negative, Take yields nothing and the result is empty.
            var endLine = (int)Math.Min(sourceDecl.EndLine, lines.Length);
            var count = endLine - startLine;

            return string.Join(
                "\n",
                lines.Skip(startLine).Take(count)
            );
        }
        catch
        {
            // Any failure here, including a bad cast or missing file data, is turned into an empty
            // body.
            return string.Empty;
        }
    }

    /// <summary>
    ///     Genere le contexte du prompt pour une demande de refactoring.
    /// </summary>
    /// <param name="node">Le noeud de code a analyser.</param>
    public string GenerateRefactorPromptContext(IMethod node)
    {
        if (node == null) return string.Empty;

        var sb = new StringBuilder();

        sb.AppendLine($"**{Localization.Loc("Refactor the Method:")}** {node.Name}");
        sb.AppendLine();

        sb.AppendLine($"**{Localization.Loc("Refactoring Goals:")}**");
        sb.AppendLine(Localization.Loc(
            "Refactor this method according to the following guidelines:"));

        sb.AppendLine($"- {Localization.Loc("Improve indentation and formatting consistency.")}");
        sb.AppendLine($"- {Localization.Loc("Improve the naming of local variables for better clarity.")}");

        // Compléments conditionnels
        int linesOfCode = (int)node.NbLinesOfCode.GetValueOrDefault();

        // Each extra goal depends on a metric threshold, and missing metrics count as 0. Example:
        // a method with complexity 16 and 60 LOC gets both the complexity and the length bullets.
        if (node.CyclomaticComplexity.GetValueOrDefault() > 15)
            sb.AppendLine($"- {Localization.Loc("Reduce complexity (Cyclomatic Complexity is high). Simplify logic or extract smaller helper methods.")}");

        if (linesOfCode > 50)
            sb.AppendLine($"- {Localization.Loc("The method is long (LOC > 50). Consider splitting it into smaller, cohesive methods.")}");

        // These two bullets exclude each other: more than 10 parameters asks for fewer parameters,
        // otherwise the prompt asks to keep the signature and behaviour.
        if (node.NbParameters > 10)
            sb.AppendLine($"- {Localization.Loc("Suggest ways to reduce the number of parameters.")}");
        else
            sb.AppendLine($"- {Localization.Loc("Maintain the same external behavior and method signature.")}");

        if (node.NbVariables > 10)
            sb.AppendLine($"- {Localization.Loc("Suggest ways to reduce the number of local variables.")}");

        sb.AppendLine();
        // Trim drops the trailing blank line so the block can be placed inside a larger prompt.
        return sb.ToString().Trim();
    }

    /// <summary>
    /// Passes the query and its result callback straight to m_AIController; the response arrives
    /// only through the action.
    /// </summary>
    public void TreatQueryForCity(string gptquery, Action<AIResponse> action)
    {
        m_AIController.TreatQueryForCity(gptquery, action);
    }

    /// <summary>
    /// Calls the callback with the scoped full name when the id is in allnodes, and with null
    /// otherwise. The callback may itself be null.
    /// </summary>
    public void GetFullCodeElementName(int id, Action<string> action)
    {
        if (allnodes.ContainsKey(id)) action?.Invoke(GetFullNameWithScope(allnodes[id]));
        else action?.Invoke(null);
    }

    /// <summary>
    /// Emits sections in a fixed order: metrics, caller and callee signatures, issues from critical
    /// to low, the method body, then caller and callee bodies. Every section except the metrics
    /// header and the body depends on a flag in contextLevel. Returns an empty string for a null
    /// method.
    /// </summary>
    public string BuildPromptContext(IMethod node, PromptContextConfig contextLevel)
    {
        if (node == null) return string.Empty;

        var sb = new StringBuilder();

        // === METHODS & ROLES ON METHODS ===
        string body = TryGetMethodBody(node);

        // Nullable metrics default to 0, so a method without computed metrics still shows zeros
        // rather than being skipped.
        int linesOfCode = (int)node.NbLinesOfCode.GetValueOrDefault();
        int cyclomaticComplexity = node.CyclomaticComplexity.GetValueOrDefault();
        int methodsCalled = (int)node.NbMethodsCalled.GetValueOrDefault();
        int methodsCallingMe = (int)node.NbMethodsCallingMe;

        // The maintainability index is read through the ICodeContainer view of the method.
        int maintainabilityIndex = ((ICodeContainer)node).MaintainabilityIndex;

        // AI: used for better analysis and contextual recommendations


        // === SYSTEMATIC TECHNICAL CONTEXT ===
        sb.AppendLine($"**{Localization.Loc("Metrics:")}**");

        // The "Metrics" header is written even when every metric flag is off, in which case it is
        // followed only by a blank line.
        if (contextLevel.IncludeLOC)
            sb.AppendLine($"- {Localization.Loc("Lines of Code (LOC):")} {linesOfCode}");

        if (contextLevel.IncludeMaintainabilityIndex)
            sb.AppendLine($"- {Localization.Loc("Maintainability Index:")} {maintainabilityIndex}");

        if (contextLevel.IncludeCyclomaticComplexity)
            sb.AppendLine(
                $"- {Localization.Loc("Cyclomatic Complexity:")} {cyclomaticComplexity}");

        if (contextLevel.IncludeEfferentCoupling)
            sb.AppendLine(
                $"- {Localization.Loc("Efferent Coupling:")} {methodsCalled}");

        if (contextLevel.IncludeAfferentCoupling)
            sb.AppendLine(
                $"- {Localization.Loc("Afferent Coupling:")} {methodsCallingMe}");

        sb.AppendLine();
        // AI: this informations are provided a check of systematic context booleans


        // === ON METHODS SIGNATURE AND BODY ===
        if (contextLevel.IncludeCallingSignatures)
        {
            sb.AppendLine($"{Localization.Loc("**Calling Me Dependencies Signatures**")}:");

            // Names come from the first 10 callers only.
            var callingMethods = node.MethodsCallingMe
                ?.Take(10)
                .ToList();

            if (callingMethods?.Any() == true)
            {
                sb.AppendLine($"{Localization.Loc("Methods using this method")}:");
                foreach (var m in callingMethods)
                    sb.AppendLine($" - {m.SimpleName}");
                sb.AppendLine();
            }

            // Class names come from all callers, not only the first 10 listed above. Null parent
            // types and "__Globals" are dropped, duplicates removed, and at most 10 are kept.
            var parentTypes = node.MethodsCallingMe
                ?.Select(m => m.ParentType)
                .Where(t => t != null && t.Name != "__Globals")
                .Distinct()
                .Take(10)
                .ToList();

            if (parentTypes?.Any() == true)
            {
                sb.AppendLine($"{Localization.Loc("Classes using this method")}:");
                foreach (var t in parentTypes)
                    sb.AppendLine($" - {t.Name}");
                sb.AppendLine();
            }
            // Adds a further blank line after the section, so it ends with two when class names
            // were listed.
            sb.AppendLine("");
        }
        // AI: context that contain signatures of the callers of the selected method

        if (contextLevel.IncludeCalledSignatures)
        {
            sb.AppendLine($"{Localization.Loc("**Called Dependencies Signatures**")}:");

            // Internal and third-party callees are listed separately, with at most 5 of each, then
            // up to 10 distinct parent types filtered as for callers.
            var calledMethods = node.MethodsCalled
                .Where(m => !m.IsThirdParty)
                .Take(5)
                .ToList();

            if (calledMethods.Any())
            {
                sb.AppendLine($"{Localization.Loc("Internal methods called")}:");
                foreach (var m in calledMethods)
                    sb.AppendLine($" - {m.SimpleName}");
                sb.AppendLine();
            }

            var thirdPartyMethods = node.MethodsCalled
                .Where(m => m.IsThirdParty)
                .Take(5)
                .ToList();

            if (thirdPartyMethods.Any())
            {
                sb.AppendLine($"{Localization.Loc("External methods called")}:");
                foreach (var m in thirdPartyMethods)
                    sb.AppendLine($" - {m.SimpleName}");
                sb.AppendLine();
            }

            var calledParentTypes = node.MethodsCalled
                .Select(m => m.ParentType)
                .Where(t => t != null && t.Name != "__Globals")
                .Distinct()
                .Take(10)
                .ToList();

            if (calledParentTypes.Any())
            {
                sb.AppendLine($"{Localization.Loc("Classes used by this method")}:");
                foreach (var t in calledParentTypes)
                    sb.AppendLine($" - {t.Name}");
                sb.AppendLine();
            }
            sb.AppendLine("");
        }
        // AI: context that contain signatures of the callees of the selected method


        // === ISSUES SYSTEM ===
        if (contextLevel.IncludeCriticalIssues)
        {
            var criticalIssues = IssuesSet.AllIssuesIn(node).Where(i => i.Severity == Severity.Critical && i.SourceDecl != null);
            // The query is enumerated twice, once by Count and once by the loop, so IssuesSet is
            // scanned twice per severity.
            if (criticalIssues.Count() > 0)
            {
                sb.AppendLine($"{Localization.Loc("**Critical Issues**")}:");
                foreach (var issue in criticalIssues)
                {
                    sb.AppendLine("Issue:" + issue.Rule.Name + Localization.Loc(" in line ") + (issue.SourceDecl.Line + 1 - node.SourceDecl.Line).ToString());
                }
            }
        }

        // High, medium and low issues repeat the critical pattern, each in its own section
        // filtered by its own severity.
        if (contextLevel.IncludeHighIssues)
        {
            var highIssues = IssuesSet.AllIssuesIn(node).Where(i => i.Severity == Severity.High && i.SourceDecl != null);
            if (highIssues.Count() > 0)
            {
                sb.AppendLine($"{Localization.Loc("**High Issues**")}:");
                foreach (var issue in highIssues)
                {
                    sb.AppendLine("Issue:" + issue.Rule.Name + Localization.Loc(" in line ") + (issue.SourceDecl.Line + 1 - node.SourceDecl.Line).ToString());
                }
            }
        }

        if (contextLevel.IncludeMediumIssues)
        {
            var mediumIssues = IssuesSet.AllIssuesIn(node).Where(i => i.Severity == Severity.Medium && i.SourceDecl != null);
            if (mediumIssues.Count() > 0)
            {
                sb.AppendLine($"{Localization.Loc("**Medium Issues**")}:");
                foreach (var issue in mediumIssues)
                {
                    sb.AppendLine("Issue:" + issue.Rule.Name + Localization.Loc(" in line ") + (issue.SourceDecl.Line + 1 - node.SourceDecl.Line).ToString());
                }
            }
        }

        if (contextLevel.IncludeLowIssues)
        {
            var lowIssues = IssuesSet.AllIssuesIn(node).Where(i => i.Severity == Severity.Low && i.SourceDecl != null);
            if (lowIssues.Count() > 0)
            {
                sb.AppendLine($"{Localization.Loc("**Low Issues**")}:");
                foreach (var issue in lowIssues)
                {
                    sb.AppendLine("Issue:" + issue.Rule.Name + Localization.Loc(" in line ") + (issue.SourceDecl.Line + 1 - node.SourceDecl.Line).ToString());
                }
            }
        }

        // === MAIN METHOD BODY ===
        sb.AppendLine($"**{Localization.Loc("Method Body:")}**");
        // The body is trimmed so that leading and trailing blank lines of the slice do not reach
        // the prompt.
        sb.AppendLine(body?.Trim() ?? Localization.Loc("// Source not available"));
        sb.AppendLine();
        // AI: method body of the current selected method


        if (contextLevel.IncludeCallingBodies)
        {
            // Every non-third-party caller has its body loaded before sorting, because OrderBy
            // needs them all. Only the two shortest non-blank bodies are kept. Example: callers of
            // 3, 20 and 8 lines give the 3-line and 8-line ones.
            var callingMethodBodies = node.MethodsCallingMe
                ?.Where(m => !m.IsThirdParty) // source détecté
                .Select(m => new { Method = m, Body = TryGetMethodBody(m) ?? string.Empty })
                .Where(x => !string.IsNullOrWhiteSpace(x.Body))
                .OrderBy(x => x.Body.Split('\n').Length) // plus court d'abord
                .Take(2) // MAX 2 méthodes : lisible
                .ToList();

            if (callingMethodBodies?.Any() == true)
            {
                // The braces are literal text inside the bold heading.
                sb.AppendLine("**{" + Localization.Loc("here are some methods using it") + ":}**");
                foreach (var item in callingMethodBodies)
                {
                    var body1 = item.Body;

                    sb.AppendLine();
                    sb.AppendLine($"{Localization.Loc("Method:")} {item.Method.Name}");
                    sb.AppendLine(body1.Trim());
                }

                sb.AppendLine();
            }
        }
        // AI: method body of the current dependencies calling this one


        if (contextLevel.IncludeCalledBodies)
        {
            // Same selection as for callers: the two shortest non-blank bodies of non-third-party
            // callees.
            var calledMethodBodies = node.MethodsCalled
                ?.Where(m => !m.IsThirdParty) // source détecté
                .Select(m => new { Method = m, Body = TryGetMethodBody(m) ?? string.Empty })
                .Where(x => !string.IsNullOrWhiteSpace(x.Body))
                .OrderBy(x => x.Body.Split('\n').Length) // plus court d'abord
                .Take(2) // MAX 2 méthodes : lisible
                .ToList();

            if (calledMethodBodies?.Any() == true)
            {
                sb.AppendLine("**{" + Localization.Loc("here are some methods using it") + ":}**");
                foreach (var item in calledMethodBodies)
                {
                    var body1 = item.Body;

                    sb.AppendLine();
                    sb.AppendLine($"{Localization.Loc("Method:")} {item.Method.Name}");
                    sb.AppendLine(body1.Trim());
                }

                sb.AppendLine();
            }
        }
        // AI: method body of the current dependencies called by this one

        return sb.ToString().Trim();
    }

    #region build prompt/directives

    /// <summary>
    /// Maps the task to one directive line. ResolveIssue joins extraContext with a method-relative
    /// line, Refactor embeds the full refactoring goals block, and an unknown task gives an empty
    /// string.
    /// </summary>
    private string GetTaskDirective(AiTask task, string extraContext, int line, IMethod node)
    {
        switch (task)
        {
            case AiTask.ExplainOnly:
                return "Explain the provided code or concept clearly.";

            case AiTask.ResolveIssue:
                return Localization.Loc("Resolve the issue :") + extraContext + Localization.Loc(" in line ") + (line + 1 - node.SourceDecl.Line).ToString();

            case AiTask.Refactor:
                return GenerateRefactorPromptContext(node);

            case AiTask.GenerateDocumentation:
                return "Generate clear documentation.";

            case AiTask.GenerateTests:
                return "Generate comprehensive unit tests.";

            case AiTask.EnrichContext:
                return "Enrich the context with the following data.";

            default:
                return "";

        }
    }

    /// <summary>
    /// Maps the focus to a fixed sentence; an unknown value gives an empty string.
    /// </summary>
    private string GetFocusDirective(AiFocus focus)
    {
        switch (focus)
        {
            case AiFocus.None:
                return "No specific optimization focus.";

            case AiFocus.Performance:
                return "Prioritize performance improvements.";

            case AiFocus.Maintainability:
                return "Prioritize maintainability and readability.";

            case AiFocus.Security:
                return "Prioritize security and vulnerability reduction.";

            default:
                return "";
        }
    }

    /// <summary>
    /// Maps the response style to a fixed sentence; an unknown value gives an empty string.
    /// </summary>
    private string GetStyleDirective(AiResponseStyle style)
    {
        switch (style)
        {
            case AiResponseStyle.BulletPoints:
                return "Respond using concise bullet points.";

            case AiResponseStyle.ShortExplanation:
                return "Respond with a short and concise explanation.";

            case AiResponseStyle.DetailedAnalysis:
                return "Provide a detailed and structured analysis.";

            case AiResponseStyle.CodeOnly:
                return "Respond with code only. Do not include explanations.";

            default:
                return "";
        }
    }

    /// <summary>
    /// Adds one bullet for each constraint set to true. A null Constraints object or all flags
    /// false gives an empty string, and the result ends with a newline when it is not empty.
    /// </summary>
    private string GetConstraintsDirective(AiPromptConfig config)
    {
        var sb = new StringBuilder();

        if (config.Constraints?.PreservePublicAPI == true)
            sb.AppendLine("- Preserve the existing public API.");

        if (config.Constraints?.PreserveBehavior == true)
            sb.AppendLine("- Preserve existing behavior.");

        if (config.Constraints?.MinimalChanges == true)
            sb.AppendLine("- Make minimal necessary changes.");

        if (config.Constraints?.HighlightRisks == true)
            sb.AppendLine("- Explicitly highlight potential risks or trade-offs.");

        return sb.ToString();
    }

    /// <summary>
    /// Builds the instruction block in a fixed order: header, Task, Focus, Response Style, optional
    /// constraints, optional tagging block, token limit and end marker. A null config gives an
    /// empty string.
    /// </summary>
    public string BuildDirectives(AiPromptConfig config, IMethod node, AITag tag, string extraContext, int line)
    {
        if (config == null)
            return "";

        var sb = new StringBuilder();

        sb.AppendLine("### AI Instructions ###");

        sb.AppendLine($"Task: {GetTaskDirective(config.Task, extraContext, line, node)}");
        sb.AppendLine($"Focus: {GetFocusDirective(config.Focus)}");
        sb.AppendLine($"Response Style: {GetStyleDirective(config.ResponseStyle)}");

        var constraintsText = GetConstraintsDirective(config);
        // The Constraints heading is written only when at least one constraint produced a bullet.
        if (!string.IsNullOrWhiteSpace(constraintsText))
        {
            sb.AppendLine("Constraints:");
            sb.AppendLine(constraintsText);
        }
        // The tagging block appears whenever a tag object is given, even if all its fields are
        // blank. In that case it tells the model not to add any tags.
        if (tag != null)
        {
            sb.AppendLine("### TAGGING REQUIREMENTS (MANDATORY) ###");
            sb.AppendLine("You MUST include the following comments EXACTLY before any generated code.");
            sb.AppendLine("Do NOT change the format, names, or casing.");
            sb.AppendLine("Do NOT add extra text before or after.");
            sb.AppendLine("Return ONLY code.");
            sb.AppendLine("The response MUST start with the AITAG lines.");
            sb.AppendLine();

            // Records whether any tag line was written, which decides the closing instruction of
            // the tagging block.
            bool hasAnyTag = false;

            if (!string.IsNullOrWhiteSpace(tag.Feature))
            {
                sb.AppendLine($"// AITAG-Feature: {tag.Feature}");
                hasAnyTag = true;
            }

            if (!string.IsNullOrWhiteSpace(tag.Intent))
            {
                sb.AppendLine($"// AITAG-Intent: {tag.Intent}");
                hasAnyTag = true;
            }

            if (!string.IsNullOrWhiteSpace(tag.Others))
            {
                sb.AppendLine($"// AITAG-Tags: {tag.Others}");
                hasAnyTag = true;
            }

            if (hasAnyTag)
            {
                sb.AppendLine();
                sb.AppendLine("These lines MUST appear immediately before the generated code.");
                sb.AppendLine("If any provided tag is missing or malformed, the response is invalid.");
            }
            else
            {
                sb.AppendLine("No tags are provided. Do NOT add any AITAG comments.");
            }

            sb.AppendLine("### END TAGGING REQUIREMENTS ###");
        }
        // MaxTokens is written as it stands, with no check of its range.
        sb.AppendLine($"Maximum Response Length: {config.MaxTokens} tokens.");
        sb.AppendLine("### End Instructions ###");
        sb.AppendLine();

        return sb.ToString();
    }

    #endregion
}
