/*
 * Builds the command set used when the package is disabled. The constructor passes the menu
 * command service and the disable reason to the base class, then registers command IDs from cmdIDs
 * one after another through AddCommand. IDs for dynamic lists go through AddDynamicMenu instead,
 * with a capacity argument. The class has no fields or methods of its own, so everything it
 * contributes happens in that single constructor, in source order. What a registered command does
 * when invoked, and how the reason is shown, is decided by the inherited AddCommand and
 * AddDynamicMenu.
 */
using Microsoft.VisualStudio;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace IxlaVel.VisualStudioExtension.Startup.PackageDisabled
{
   /// <summary>
   /// Subclass of CommandSetUsedWhenPackageDisabledBase that only supplies the list of IDs to
   /// register. It is internal with an internal constructor, so only code in this assembly can
   /// build it. Adding a menu command to the extension means adding a matching AddCommand or
   /// AddDynamicMenu line here, or that command is left out of this set.
   /// </summary>
   internal class NDependCommandSetUsedWhenPackageDisabled : CommandSetUsedWhenPackageDisabledBase {
      /// <summary>
      /// Both arguments go straight to the base constructor and are not kept here. The base
      /// initializer runs before this body, so the service and reason are already in the base class
      /// before the first AddCommand call. Each call in the body references a member of cmdIDs by
      /// name, so an ID removed or renamed there stops this file from compiling until the line is
      /// changed too.
      /// </summary>
      internal NDependCommandSetUsedWhenPackageDisabled(IMenuCommandService menuCommandService, string packageDisabledReason)
         : base(menuCommandService,  packageDisabledReason) {
         // Build-option commands come in Enable and Disable pairs, one pair for each of three
         // build settings. Both halves of a pair have their own ID and are registered separately.
         // Dropping one half leaves only its partner in this set. Each string repeats the
         // constant's member name exactly, and every later call keeps that pairing.
         AddCommand(cmdIDs.cmdBuildEnable_ShowBuildProgressInTaskBar, "cmdBuildEnable_ShowBuildProgressInTaskBar");
         AddCommand(cmdIDs.cmdBuildDisable_ShowBuildProgressInTaskBar, "cmdBuildDisable_ShowBuildProgressInTaskBar");
         AddCommand(cmdIDs.cmdBuildEnable_StopBuildOnFirstError, "cmdBuildEnable_StopBuildOnFirstError");
         AddCommand(cmdIDs.cmdBuildDisable_StopBuildOnFirstError, "cmdBuildDisable_StopBuildOnFirstError");
         AddCommand(cmdIDs.cmdBuildEnable_ShowErrorListWhenBuildIsStopped, "cmdBuildEnable_ShowErrorListWhenBuildIsStopped");
         AddCommand(cmdIDs.cmdBuildDisable_ShowErrorListWhenBuildIsStopped, "cmdBuildDisable_ShowErrorListWhenBuildIsStopped");


         // These are the code-element not-resolved variants, one for each case named in the
         // constants: assembly not resolved, assembly resolved, disabled with a reason, and no
         // analysis result loaded. They are registered as four separate IDs even though they share
         // a prefix, so each must appear here on its own line.
         AddCommand(cmdIDs.cmdCodeElementNotResolvedBecauseAssemblyNotResolved,
                    "cmdCodeElementNotResolvedBecauseAssemblyNotResolved");
         AddCommand(cmdIDs.cmdCodeElementNotResolvedButAssemblyResolved,
                    "cmdCodeElementNotResolvedButAssemblyResolved");
         AddCommand(cmdIDs.cmdCodeElementNotResolvedDisabledWithReason,
                    "cmdCodeElementNotResolvedDisabledWithReason");
         AddCommand(cmdIDs.cmdCodeElementNotResolvedNoAnalysisResultLoaded,
                    "cmdCodeElementNotResolvedNoAnalysisResultLoaded");

         // Code-element source commands follow: rebasing source files, copying the full name,
         // pinning the description, and opening the declaration in the current, newer or older
         // source file, plus comparing versions. Each is a distinct cmdIDs member, so a new
         // variant needs its own line here.
         AddCommand(cmdIDs.cmdCodeElementRebaseSourceFiles, "cmdCodeElementRebaseSourceFiles");
         AddCommand(cmdIDs.cmdCodeElementCopyFullNameToClipboard, "cmdCodeElementCopyFullNameToClipboard");
         AddCommand(cmdIDs.cmdCodeElementPinDescriptionInInfoView, "cmdCodeElementPinDescriptionInInfoView");
         AddCommand(cmdIDs.cmdCodeElementOpenSourceFileDecl, "cmdCodeElementOpenSourceFileDecl");
         AddCommand(cmdIDs.cmdCodeElementOpenNewerSourceFileDecl, "cmdCodeElementOpenNewerSourceFileDecl");
         AddCommand(cmdIDs.cmdCodeElementOpenOlderSourceFileDecl, "cmdCodeElementOpenOlderSourceFileDecl");
         AddCommand(cmdIDs.cmdCodeElementCompareSourceFileVersions, "cmdCodeElementCompareSourceFileVersions");

         // Commands that name an external disassembler in their constants. They are registered
         // like any other ID; nothing here checks whether that tool is present, because this
         // constructor only passes the ID and name on.
         AddCommand(cmdIDs.cmdCodeElementOpenReflectorDecl, "cmdCodeElementOpenReflectorDecl");
         AddCommand(cmdIDs.cmdCodeElementDisassembleWithReflector, "cmdCodeElementDisassembleWithReflector");
         AddCommand(cmdIDs.cmdCodeElementDisassembleAndCompareWithReflector,
                    "cmdCodeElementDisassembleAndCompareWithReflector");

         // Two go-to commands, one starting from a method's return type and one from a field's
         // type.
         AddCommand(cmdIDs.cmdCodeElementGoToMethodReturnType, "cmdCodeElementGoToMethodReturnType");
         AddCommand(cmdIDs.cmdCodeElementGoToFieldType, "cmdCodeElementGoToFieldType");

         // Internal-dependency views of one code element, as a matrix and as a graph. They are
         // separate IDs from the global matrix and graph commands registered further down.
         AddCommand(cmdIDs.cmdCodeElementViewInternalDependenciesMatrix, "cmdCodeElementViewInternalDependenciesMatrix");
         AddCommand(cmdIDs.cmdCodeElementViewInternalDependenciesGraph, "cmdCodeElementViewInternalDependenciesGraph");

         // H and V copy the element to the horizontal and vertical matrix header respectively, as
         // the suffixes show. Each needs its own registration.
         AddCommand(cmdIDs.cmdCodeElementCopyToMatrixHeaderH, "cmdCodeElementCopyToMatrixHeaderH");
         AddCommand(cmdIDs.cmdCodeElementCopyToMatrixHeaderV, "cmdCodeElementCopyToMatrixHeaderV");

         // Metric-view commands for the selected element.
         AddCommand(cmdIDs.cmdCodeElementResetMetricViewWithMe, "cmdCodeElementResetMetricViewWithMe");
         AddCommand(cmdIDs.cmdCodeElementCenterOnMetricView, "cmdCodeElementCenterOnMetricView");

         // Change-based selectors for methods: code changed, comments changed, visibility changed.
         // The middle string keeps the plural "Were" exactly as the constant is spelled, so the
         // name stays identical to the member.
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhereCodeWasChanged, "cmdCodeElementSelectMethodWhereCodeWasChanged");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhereCommentWereChanged,
                    "cmdCodeElementSelectMethodWhereCommentWereChanged");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhereVisibilityWasChanged,
                    "cmdCodeElementSelectMethodWhereVisibilityWasChanged");

         // The changed-or-added selectors cover four element kinds in the order namespace, type,
         // method, field. The recently-used block below repeats the same order.
         AddCommand(cmdIDs.cmdCodeElementSelectNamespaceChangeOrAdded, "cmdCodeElementSelectNamespaceChangeOrAdded");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeChangeOrAdded, "cmdCodeElementSelectTypeChangeOrAdded");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodChangeOrAdded, "cmdCodeElementSelectMethodChangeOrAdded");
         AddCommand(cmdIDs.cmdCodeElementSelectFieldChangeOrAdded, "cmdCodeElementSelectFieldChangeOrAdded");

         // Same four element kinds as the block above, for recently used elements.
         AddCommand(cmdIDs.cmdCodeElementSelectNamespaceUsedRecently, "cmdCodeElementSelectNamespaceUsedRecently");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeUsedRecently, "cmdCodeElementSelectTypeUsedRecently");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodUsedRecently, "cmdCodeElementSelectMethodUsedRecently");
         AddCommand(cmdIDs.cmdCodeElementSelectFieldUsedRecently, "cmdCodeElementSelectFieldUsedRecently");

         // Graph commands that start from one code element: append it as a node, or focus on it.
         AddCommand(cmdIDs.cmdCodeElementAppendANodeToGraph, "cmdCodeElementAppendANodeToGraph");
         AddCommand(cmdIDs.cmdCodeElementFocusOnANodeInGraph, "cmdCodeElementFocusOnANodeInGraph");

         // Issue selectors for one element: all issues, added, added or worsened, and fixed. Added
         // and added-or-worsened are separate IDs and are both registered.
         AddCommand(cmdIDs.cmdCodeElementSelectIssues, "cmdCodeElementSelectIssues");
         AddCommand(cmdIDs.cmdCodeElementSelectIssuesAdded, "cmdCodeElementSelectIssuesAdded");
         AddCommand(cmdIDs.cmdCodeElementSelectIssuesAddedOrWorsened, "cmdCodeElementSelectIssuesAddedOrWorsened");
         AddCommand(cmdIDs.cmdCodeElementSelectIssuesFixed, "cmdCodeElementSelectIssuesFixed");

         AddCommand(cmdIDs.cmdCodeElementSelectAssemblyThatUseMeDirectly, "cmdCodeElementSelectAssemblyThatUseMeDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectAssemblyThatUseMeIndirectly,
                    "cmdCodeElementSelectAssemblyThatUseMeIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectAssemblyThatIUseDirectly, "cmdCodeElementSelectAssemblyThatIUseDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectAssemblyThatIUseIndirectly,
                    "cmdCodeElementSelectAssemblyThatIUseIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectAssemblyWhoITagAsAttribute,
                 "cmdCodeElementSelectAssemblyWhoITagAsAttribute");

         // Metric-ranking selectors among the element's own assemblies. Each metric suffix (LoC,
         // IL instructions, method count, type count, level, coverage) is its own ID. The
         // namespace, type and method blocks further down follow the same pattern with more
         // metrics.
         AddCommand(cmdIDs.cmdCodeElementSelectMyAssemblyBiggestLoC, "cmdCodeElementSelectMyAssemblyBiggestLoC");
         AddCommand(cmdIDs.cmdCodeElementSelectMyAssemblyBiggestILInst, "cmdCodeElementSelectMyAssemblyBiggestILInst");
         AddCommand(cmdIDs.cmdCodeElementSelectMyAssemblyWithMostMethod, "cmdCodeElementSelectMyAssemblyWithMostMethod");
         AddCommand(cmdIDs.cmdCodeElementSelectMyAssemblyWithMostType, "cmdCodeElementSelectMyAssemblyWithMostType");
         AddCommand(cmdIDs.cmdCodeElementSelectMyAssemblyHighestLevel, "cmdCodeElementSelectMyAssemblyHighestLevel");
         AddCommand(cmdIDs.cmdCodeElementSelectMyAssemblyHighestPercentageCoverage,
                    "cmdCodeElementSelectMyAssemblyHighestPercentageCoverage");


         // Namespace dependency selectors, with the same four direct and indirect combinations as
         // the assembly block above.
         AddCommand(cmdIDs.cmdCodeElementSelectNamespaceThatUseMeDirectly,
                    "cmdCodeElementSelectNamespaceThatUseMeDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectNamespaceThatUseMeIndirectly,
                    "cmdCodeElementSelectNamespaceThatUseMeIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectNamespaceThatIUseDirectly,
                    "cmdCodeElementSelectNamespaceThatIUseDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectNamespaceThatIUseIndirectly,
                    "cmdCodeElementSelectNamespaceThatIUseIndirectly");

         // Namespace selectors. Unlike the assembly block, this one begins with a plain
         // SelectMyNamespace ID before the metric-ranked variants.
         AddCommand(cmdIDs.cmdCodeElementSelectMyNamespace, "cmdCodeElementSelectMyNamespace");
         AddCommand(cmdIDs.cmdCodeElementSelectMyNamespaceBiggestLoC, "cmdCodeElementSelectMyNamespaceBiggestLoC");
         AddCommand(cmdIDs.cmdCodeElementSelectMyNamespaceBiggestILInst, "cmdCodeElementSelectMyNamespaceBiggestILInst");
         AddCommand(cmdIDs.cmdCodeElementSelectMyNamespaceWithMostMethod,
                    "cmdCodeElementSelectMyNamespaceWithMostMethod");
         AddCommand(cmdIDs.cmdCodeElementSelectMyNamespaceWithMostType, "cmdCodeElementSelectMyNamespaceWithMostType");
         AddCommand(cmdIDs.cmdCodeElementSelectMyNamespaceHighestLevel, "cmdCodeElementSelectMyNamespaceHighestLevel");
         AddCommand(cmdIDs.cmdCodeElementSelectMyNamespaceHighestPercentageCoverage,
                    "cmdCodeElementSelectMyNamespaceHighestPercentageCoverage");


         // Type dependency selectors. Besides use and used-by, this block covers derivation
         // (direct and indirect), implementation and attribute tagging, so it holds more IDs than
         // the namespace block.
         AddCommand(cmdIDs.cmdCodeElementSelectTypeThatUseMeDirectly, "cmdCodeElementSelectTypeThatUseMeDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeThatUseMeIndirectly, "cmdCodeElementSelectTypeThatUseMeIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeThatIUseDirectly, "cmdCodeElementSelectTypeThatIUseDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeThatIUseIndirectly, "cmdCodeElementSelectTypeThatIUseIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeThatDeriveFromMeDirectly,
                    "cmdCodeElementSelectTypeThatDeriveFromMeDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeThatDeriveFromMeIndirectly,
                    "cmdCodeElementSelectTypeThatDeriveFromMeIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeThatImplementMe, "cmdCodeElementSelectTypeThatImplementMe");
         AddCommand(cmdIDs.cmdCodeElementSelectTypeWhoITagAsAttribute, "cmdCodeElementSelectTypeWhoITagAsAttribute");

         // Type selectors ranked by metric. Popularity, inheritance depth, children count,
         // instance size and cyclomatic complexity appear only at type and method level in this
         // file.
         AddCommand(cmdIDs.cmdCodeElementSelectMyType, "cmdCodeElementSelectMyType");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeMostPopular, "cmdCodeElementSelectMyTypeMostPopular");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeBiggestLoC, "cmdCodeElementSelectMyTypeBiggestLoC");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeBiggestILInst, "cmdCodeElementSelectMyTypeBiggestILInst");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeWithMostChildren, "cmdCodeElementSelectMyTypeWithMostChildren");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeHighestDepthOfInheritance,
                    "cmdCodeElementSelectMyTypeHighestDepthOfInheritance");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeWithMostMethod, "cmdCodeElementSelectMyTypeWithMostMethod");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeWithMostField, "cmdCodeElementSelectMyTypeWithMostField");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeHighestLevel, "cmdCodeElementSelectMyTypeHighestLevel");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeBiggestSizeOfInst, "cmdCodeElementSelectMyTypeBiggestSizeOfInst");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeUsingMost, "cmdCodeElementSelectMyTypeUsingMost");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeMostUsed, "cmdCodeElementSelectMyTypeMostUsed");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeHighestCC, "cmdCodeElementSelectMyTypeHighestCC");
         AddCommand(cmdIDs.cmdCodeElementSelectMyTypeHighestPercentageCoverage,
                    "cmdCodeElementSelectMyTypeHighestPercentageCoverage");

         // Method relation selectors, the largest relation group here. Alongside use and used-by,
         // it covers who writes me and who creates me (each direct and indirect), methods
         // returning me, methods changing object or class state, and attribute tagging.
         AddCommand(cmdIDs.cmdCodeElementSelectMethodThatUseMeDirectly, "cmdCodeElementSelectMethodThatUseMeDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodThatUseMeIndirectly,
                    "cmdCodeElementSelectMethodThatUseMeIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodThatIUseDirectly, "cmdCodeElementSelectMethodThatIUseDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodThatIUseIndirectly, "cmdCodeElementSelectMethodThatIUseIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhoIsWritingMeDirectly,
                    "cmdCodeElementSelectMethodWhoIsWritingMeDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhoIsWritingMeIndirectly,
                    "cmdCodeElementSelectMethodWhoIsWritingMeIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhoCreateMeDirectly,
                    "cmdCodeElementSelectMethodWhoCreateMeDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhoCreateMeIndirectly,
                    "cmdCodeElementSelectMethodWhoCreateMeIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodThatHasMeAsReturnType,
                    "cmdCodeElementSelectMethodThatHasMeAsReturnType");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhoChangesObjectState,
                    "cmdCodeElementSelectMethodWhoChangesObjectState");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhoChangesClassState,
                    "cmdCodeElementSelectMethodWhoChangesClassState");
         AddCommand(cmdIDs.cmdCodeElementSelectMethodWhoITagAsAttribute,
                 "cmdCodeElementSelectMethodWhoITagAsAttribute");

         // Method selectors ranked by metric. Parameter count, variable count and nesting depth
         // appear only at method level.
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethod, "cmdCodeElementSelectMyMethod");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodMostPopular, "cmdCodeElementSelectMyMethodMostPopular");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodBiggestLoC, "cmdCodeElementSelectMyMethodBiggestLoC");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodBiggestILInst, "cmdCodeElementSelectMyMethodBiggestILInst");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodHighestNumberOfParameters,
                    "cmdCodeElementSelectMyMethodHighestNumberOfParameters");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodHighestNumberOfVariables,
                    "cmdCodeElementSelectMyMethodHighestNumberOfVariables");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodHighestCC, "cmdCodeElementSelectMyMethodHighestCC");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodHighestNestingDepth,
                    "cmdCodeElementSelectMyMethodHighestNestingDepth");
         AddCommand(cmdIDs.cmdCodeElementSelectMyMethodHighestPercentageCoverage,
                    "cmdCodeElementSelectMyMethodHighestPercentageCoverage");


         // Field selectors: fields used directly or indirectly, fields whose type is me, and
         // attribute tagging. There is no "that use me" field selector in this list.
         AddCommand(cmdIDs.cmdCodeElementSelectFieldThatIUseDirectly, "cmdCodeElementSelectFieldThatIUseDirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectFieldThatIUseIndirectly, "cmdCodeElementSelectFieldThatIUseIndirectly");
         AddCommand(cmdIDs.cmdCodeElementSelectFieldThatHasMeAsFieldType,
                    "cmdCodeElementSelectFieldThatHasMeAsFieldType");
         AddCommand(cmdIDs.cmdCodeElementSelectFieldWhoITagAsAttribute,
                 "cmdCodeElementSelectFieldWhoITagAsAttribute");

         // Start of the global commands. The first two, one for loading the package and one for
         // the package-disabled state, belong to the package itself rather than to any analysis
         // feature.
         AddCommand(cmdIDs.cmdGlobalLoadNDependPackage, "cmdGlobalLoadNDependPackage");
         AddCommand(cmdIDs.cmdGlobalNDependPackageDisabled, "cmdGlobalNDependPackageDisabled");

         // Attaching a project to the Visual Studio solution, followed by browsing for a project
         // to attach and the attach options.
         AddCommand(cmdIDs.cmdGlobalAttachNewProjectToVSSln, "cmdGlobalAttachNewProjectToVSSln");

         AddCommand(cmdIDs.cmdGlobalBrowseProjectToAttach, "cmdGlobalBrowseProjectToAttach");
         AddCommand(cmdIDs.cmdGlobalAttachOptions, "cmdGlobalAttachOptions");

         // First dynamic menu. AddDynamicMenu takes a third argument that no plain AddCommand call
         // has. Every AddDynamicMenu call in this file passes 32 there, and a new dynamic menu
         // that follows this file would do the same.
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicMRUAttachRecentProjects, "cmdGlobalDynamicMRUAttachRecentProjects",
                     32);


         // Commands with a numeric suffix (0 here, 1 or 2 later) are separate cmdIDs members that
         // share a base name. ShowWindowProjectProperties0, 1 and 2, for example, each get their
         // own AddCommand line, so all three stay registered.
         AddCommand(cmdIDs.cmdGlobalAttachLoadedProjectToVSSln, "cmdGlobalAttachLoadedProjectToVSSln");
         AddCommand(cmdIDs.cmdGlobalLoadProjectToVSSln, "cmdGlobalLoadProjectToVSSln");
         AddCommand(cmdIDs.cmdGlobalShowWindowProjectProperties0, "cmdGlobalShowWindowProjectProperties0");
         AddCommand(cmdIDs.cmdGlobalRunAnalysisWhenProjectOnly, "cmdGlobalRunAnalysisWhenProjectOnly");
         AddCommand(cmdIDs.cmdGlobalShowWindowStartPage0, "cmdGlobalShowWindowStartPage0");
         AddCommand(cmdIDs.cmdGlobalBrowseProjectToOpen0, "cmdGlobalBrowseProjectToOpen0");

         // Second recent-projects dynamic menu. It carries suffix 0 and has a suffix-1 twin
         // registered further down, each with its own ID and the same 32.
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicMRUOpenRecentProjects0, "cmdGlobalDynamicMRUOpenRecentProjects0",
                     32);

         // Window commands with suffix 0. The matching suffix-1 window commands are registered
         // again near the end of the constructor.
         AddCommand(cmdIDs.cmdGlobalShowWindowDashboard0, "cmdGlobalShowWindowDashboard0");
AddCommand(cmdIDs.cmdGlobalShowWindowBrinoVel0, "cmdGlobalShowWindowBrinoVel0");
         AddCommand(cmdIDs.cmdGlobalFakeRule, "cmdGlobalFakeRule");
         AddCommand(cmdIDs.cmdGlobalShowWindowQueryExplorer0, "cmdGlobalShowWindowQueryExplorer0");
         AddCommand(cmdIDs.cmdGlobalShowWindowQueryEdit0, "cmdGlobalShowWindowQueryEdit0");

         // Quality gate selectors for fail, warn and pass, each a distinct ID.
         AddCommand(cmdIDs.cmdGlobalSelectQualityGatesFail, "cmdGlobalSelectQualityGatesFail");
         AddCommand(cmdIDs.cmdGlobalSelectQualityGatesWarn, "cmdGlobalSelectQualityGatesWarn");
         AddCommand(cmdIDs.cmdGlobalSelectQualityGatesPass, "cmdGlobalSelectQualityGatesPass");

         // Rule selectors: critical rules violated, rules violated, and rules passing.
         AddCommand(cmdIDs.cmdGlobalSelectCriticalRulesViolated, "cmdGlobalSelectCriticalRulesViolated");
         AddCommand(cmdIDs.cmdGlobalSelectRulesViolated, "cmdGlobalSelectRulesViolated");
         AddCommand(cmdIDs.cmdGlobalSelectRulesOk, "cmdGlobalSelectRulesOk");

         AddCommand(cmdIDs.cmdGlobalSelectSyntaxExecutionErrors, "cmdGlobalSelectSyntaxExecutionErrors");

         // Query selectors: all queries, queries defining just-my-code, and inactive rules and
         // queries.
         AddCommand(cmdIDs.cmdGlobalSelectQueries, "cmdGlobalSelectQueries");
         AddCommand(cmdIDs.cmdGlobalSelectQueriesDefiningJustMyCode, "cmdGlobalSelectQueriesDefiningJustMyCode");
         AddCommand(cmdIDs.cmdGlobalSelectInactiveRulesAndQueries, "cmdGlobalSelectInactiveRulesAndQueries");

         // The rule-category dynamic menus from here to the MicrosoftContracts entry pass integer
         // literals as IDs instead of cmdIDs members, unlike the dynamic menus elsewhere in this
         // file. These values are not tied to cmdIDs by the compiler, so renumbering there does
         // not reach them; they have to be kept in step by hand. All of them still pass 32 as the
         // third argument.
         AddDynamicMenu(4509,
                        "cmdGlobalDynamicRules_CodeSmells", 32);
         AddDynamicMenu(4611,
                        "cmdGlobalDynamicRules_ObjectOrientedDesign", 32);
         AddDynamicMenu(4713,
                        "cmdGlobalDynamicRules_Design", 32);
         AddDynamicMenu(4815,
                        "cmdGlobalDynamicRules_Architecture", 32);
         AddDynamicMenu(4917,
                        "cmdGlobalDynamicRules_DeadCode", 32);
         AddDynamicMenu(5019,
                        "cmdGlobalDynamicRules_Visibility", 32);
         AddDynamicMenu(5121,
                        "cmdGlobalDynamicRules_Immutability", 32);
         AddDynamicMenu(5223,
                        "cmdGlobalDynamicRules_NamingConventions", 32);
         AddDynamicMenu(5325,
                        "cmdGlobalDynamicRules_SourceFilesOrganization", 32);
         AddDynamicMenu(5429,
                        "cmdGlobalDynamicRules_System", 32);
         AddDynamicMenu(5531,
                        "cmdGlobalDynamicRules_SystemCollections", 32);
         // Same pattern as the neighbouring entries; the call only wraps across more lines.
         AddDynamicMenu(5633,
                        "cmdGlobalDynamicRules_SystemRuntimeInteropServices",
                        32);
         AddDynamicMenu(5735,
                        "cmdGlobalDynamicRules_SystemThreading", 32);
         AddDynamicMenu(5837,
                        "cmdGlobalDynamicRules_SystemXml", 32);
         AddDynamicMenu(5939,
                        "cmdGlobalDynamicRules_SystemGlobalization", 32);
         AddDynamicMenu(6041,
                        "cmdGlobalDynamicRules_MicrosoftContracts", 32);


         // Query options and query-language documentation commands.
         AddCommand(cmdIDs.cmdGlobalShowQueryOptions, "cmdGlobalShowQueryOptions");
         AddCommand(cmdIDs.cmdGlobalDocCQLinqSyntax, "cmdGlobalDocCQLinqSyntax");
         AddCommand(cmdIDs.cmdGlobalDocCQLinqFeature, "cmdGlobalDocCQLinqFeature");
         AddCommand(cmdIDs.cmdGlobalDocCQLinqPerformance, "cmdGlobalDocCQLinqPerformance");

         // Documentation commands on reporting rule violations and on critical rules and build
         // failure. DocReportingRulesViolation0 has a suffix-1 twin registered later in the report
         // documentation group.
         AddCommand(cmdIDs.cmdGlobalDocReportingRulesViolation0, "cmdGlobalDocReportingRulesViolation0");
         AddCommand(cmdIDs.cmdGlobalDocCriticalRulesAndBuildFailure, "cmdGlobalDocCriticalRulesAndBuildFailure");

         AddCommand(cmdIDs.cmdGlobalCodeRulesExtractedFromCode, "cmdGlobalCodeRulesExtractedFromCode");
         AddCommand(cmdIDs.cmdGlobalDocCQLinqDefaultRules, "cmdGlobalDocCQLinqDefaultRules");
         AddCommand(cmdIDs.cmdGlobalDocCQLToCQLinqConversion, "cmdGlobalDocCQLToCQLinqConversion");

         
      

         // The constants named Fake in this file, like FakeIssue here, are registered through the
         // same AddCommand call as every other ID, with no special handling in this class.
         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowQueryExplorer, "cmdGlobalBeginnerShowWindowQueryExplorer");
         AddCommand(cmdIDs.cmdGlobalFakeIssue, "cmdGlobalFakeIssue");

         // Debt and issues views, grouped per rule and per code element, each with a New variant.
         // The four combinations are four separate IDs.
         AddCommand(cmdIDs.cmdGlobalDebtAndIssuesPerRule, "cmdGlobalDebtAndIssuesPerRule");
         AddCommand(cmdIDs.cmdGlobalNewDebtAndIssuesPerRule, "cmdGlobalNewDebtAndIssuesPerRule");

         AddCommand(cmdIDs.cmdGlobalDebtAndIssuesPerCodeElement, "cmdGlobalDebtAndIssuesPerCodeElement");
         AddCommand(cmdIDs.cmdGlobalNewDebtAndIssuesPerCodeElement, "cmdGlobalNewDebtAndIssuesPerCodeElement");

         AddCommand(cmdIDs.cmdGlobalTypesHotSpots, "cmdGlobalTypesHotSpots");
         AddCommand(cmdIDs.cmdGlobalTypesToFixPriority, "cmdGlobalTypesToFixPriority");

         AddCommand(cmdIDs.cmdGlobalProjectPropertiesIssuesAndDebt, "cmdGlobalProjectPropertiesIssuesAndDebt");
         AddCommand(cmdIDs.cmdGlobalDocDebt, "cmdGlobalDocDebt");
         AddCommand(cmdIDs.cmdGlobalBeginnerDebtAndIssuesPerRule, "cmdGlobalBeginnerDebtAndIssuesPerRule");
         AddCommand(cmdIDs.cmdGlobalBeginnerNewIssuesSinceBaseline, "cmdGlobalBeginnerNewIssuesSinceBaseline");

         // Global graph commands: showing the window, viewing assemblies or namespaces (all, or
         // application only), exporting a query result, generating namespace-cycle,
         // callers/callees and inheritance graphs, plus options and documentation.
         AddCommand(cmdIDs.cmdGlobalFakeGraph, "cmdGlobalFakeGraph");
         AddCommand(cmdIDs.cmdGlobalShowWindowGraph0, "cmdGlobalShowWindowGraph0");
         AddCommand(cmdIDs.cmdGlobalViewAssembliesOnGraph, "cmdGlobalViewAssembliesOnGraph");
         AddCommand(cmdIDs.cmdGlobalViewApplicationAssembliesOnGraph, "cmdGlobalViewApplicationAssembliesOnGraph");
         AddCommand(cmdIDs.cmdGlobalViewNamespacesOnGraph, "cmdGlobalViewNamespacesOnGraph");
         AddCommand(cmdIDs.cmdGlobalViewApplicationNamespacesOnGraph, "cmdGlobalViewApplicationNamespacesOnGraph");
         AddCommand(cmdIDs.cmdGlobalExportQueryResultToGraph, "cmdGlobalExportQueryResultToGraph");
         AddCommand(cmdIDs.cmdGlobalGenerateNamespaceCyclesOnGraph, "cmdGlobalGenerateNamespaceCyclesOnGraph");
         AddCommand(cmdIDs.cmdGlobalGenerateCallersCalleesGraph, "cmdGlobalGenerateCallersCalleesGraph");
         AddCommand(cmdIDs.cmdGlobalGenerateInheritanceGraph, "cmdGlobalGenerateInheritanceGraph");
         AddCommand(cmdIDs.cmdGlobalShowGraphOptions, "cmdGlobalShowGraphOptions");
         AddCommand(cmdIDs.cmdGlobalDocGraph, "cmdGlobalDocGraph");

         // Global matrix commands. They follow the graph group's layout, but the export comes in
         // three forms (both headers, H only, V only), each registered separately.
         AddCommand(cmdIDs.cmdGlobalFakeMatrix, "cmdGlobalFakeMatrix");
         AddCommand(cmdIDs.cmdGlobalShowWindowMatrix0, "cmdGlobalShowWindowMatrix0");
         AddCommand(cmdIDs.cmdGlobalViewAssembliesOnMatrix, "cmdGlobalViewAssembliesOnMatrix");
         AddCommand(cmdIDs.cmdGlobalViewApplicationAssembliesOnMatrix, "cmdGlobalViewApplicationAssembliesOnMatrix");
         AddCommand(cmdIDs.cmdGlobalViewNamespacesOnMatrix, "cmdGlobalViewNamespacesOnMatrix");
         AddCommand(cmdIDs.cmdGlobalViewApplicationNamespacesOnMatrix, "cmdGlobalViewApplicationNamespacesOnMatrix");
         AddCommand(cmdIDs.cmdGlobalGenerateNamespaceCyclesOnMatrix, "cmdGlobalGenerateNamespaceCyclesOnMatrix");
         AddCommand(cmdIDs.cmdGlobalExportQueryResultToMatrixBothHeaders, "cmdGlobalExportQueryResultToMatrixBothHeaders");
         AddCommand(cmdIDs.cmdGlobalExportQueryResultToMatrixH, "cmdGlobalExportQueryResultToMatrixH");
         AddCommand(cmdIDs.cmdGlobalExportQueryResultToMatrixV, "cmdGlobalExportQueryResultToMatrixV");
         AddCommand(cmdIDs.cmdGlobalShowMatrixOptions, "cmdGlobalShowMatrixOptions");

         AddCommand(cmdIDs.cmdGlobalDocMatrix, "cmdGlobalDocMatrix");

         // Diff commands: choosing assemblies, defining a baseline and stopping the diff. The
         // three diff-related dynamic menus that follow use cmdIDs constants, not literals.
         AddCommand(cmdIDs.cmdGlobalChooseAssembliesToDiff, "cmdGlobalChooseAssembliesToDiff");
         AddCommand(cmdIDs.cmdGlobalDefineDiffBaseline, "cmdGlobalDefineDiffBaseline");
         AddCommand(cmdIDs.cmdGlobalStopDiff, "cmdGlobalStopDiff");
         // These three dynamic menus each pass 32, like every other dynamic menu in this file.
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicRules_CodeDiffSummary, "cmdGlobalDynamicRules_CodeDiffSummary",
                       32);
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicRules_APIBreakingChanges, "cmdGlobalDynamicRules_APIBreakingChanges",
                       32);
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicRules_CodeSmellsRegression, "cmdGlobalDynamicRules_CodeSmellsRegression",
                       32);

         // Searching the diff (plain and coverage), browsing the matrix diff, diff options,
         // documentation, and the Beginner shortcuts for diff, graph and matrix.
         AddCommand(cmdIDs.cmdGlobalSearchDiff, "cmdGlobalSearchDiff");
         AddCommand(cmdIDs.cmdGlobalSearchDiffOfCoverage, "cmdGlobalSearchDiffOfCoverage");
         AddCommand(cmdIDs.cmdGlobalBrowseMatrixDiff, "cmdGlobalBrowseMatrixDiff");

         AddCommand(cmdIDs.cmdGlobalShowOptionDiffTool, "cmdGlobalShowOptionDiffTool");
         AddCommand(cmdIDs.cmdGlobalDocCodeDiffInUI, "cmdGlobalDocCodeDiffInUI");
         AddCommand(cmdIDs.cmdGlobalDocCodeDiffInReport0, "cmdGlobalDocCodeDiffInReport0");
         AddCommand(cmdIDs.cmdGlobalBeginnerDefineDiffBaseline, "cmdGlobalBeginnerDefineDiffBaseline");
         AddCommand(cmdIDs.cmdGlobalBeginnerSearchDiff, "cmdGlobalBeginnerSearchDiff");
         AddCommand(cmdIDs.cmdGlobalBeginnerGraph, "cmdGlobalBeginnerGraph");
         AddCommand(cmdIDs.cmdGlobalBeginnerMatrix, "cmdGlobalBeginnerMatrix");

         // Trend commands: default metrics, chart and query views, and one dynamic menu for trend
         // metrics.
         AddCommand(cmdIDs.cmdGlobalFakeTrend, "cmdGlobalFakeTrend");
         AddCommand(cmdIDs.cmdGlobalAddDefaultTrendMetrics, "cmdGlobalAddDefaultTrendMetrics");
         AddCommand(cmdIDs.cmdGlobalViewTrendCharts, "cmdGlobalViewTrendCharts");
         AddCommand(cmdIDs.cmdGlobalViewTrendQueries, "cmdGlobalViewTrendQueries");
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicRules_TrendMetrics, "cmdGlobalDynamicRules_TrendMetrics",
                        32);

         // Creating trend charts and metrics, project trend settings, options, documentation and
         // the Beginner shortcut.
         AddCommand(cmdIDs.cmdGlobalCreateTrendChart, "cmdGlobalCreateTrendChart");
         AddCommand(cmdIDs.cmdGlobalCreateTrendMetric, "cmdGlobalCreateTrendMetric");
         AddCommand(cmdIDs.cmdGlobalDefineProjectTrendSettings, "cmdGlobalDefineProjectTrendSettings");
         AddCommand(cmdIDs.cmdGlobalTrendOptions, "cmdGlobalTrendOptions");
         AddCommand(cmdIDs.cmdGlobalDocTrend, "cmdGlobalDocTrend");
         AddCommand(cmdIDs.cmdGlobalBeginnerTrendChartsAndMetrics, "cmdGlobalBeginnerTrendChartsAndMetrics");

         // Treemap window and the colored-metric presets for methods. Each constant encodes two
         // metrics joined by an underscore, and each pair is a separate ID.
         AddCommand(cmdIDs.cmdGlobalFakeMetric, "cmdGlobalFakeMetric");
         AddCommand(cmdIDs.cmdGlobalShowWindowTreemap0, "cmdGlobalShowWindowTreemap0");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_LOC_PercentageCoverage,
                    "cmdGlobalShowColoredMetric_Method_LOC_PercentageCoverage");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_CC_PercentageCoverage,
                    "cmdGlobalShowColoredMetric_Method_CC_PercentageCoverage");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_LOC_CC, "cmdGlobalShowColoredMetric_Method_LOC_CC");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_LOC_ILNestingDepth,
                    "cmdGlobalShowColoredMetric_Method_LOC_ILNestingDepth");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_LOC_NbMethodsCalled,
                    "cmdGlobalShowColoredMetric_Method_LOC_NbMethodsCalled");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_LOC_NbMethodsCallingMe,
                    "cmdGlobalShowColoredMetric_Method_LOC_NbMethodsCallingMe");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_NbMethodsCallingMe_NbMethodsCalled,
                    "cmdGlobalShowColoredMetric_Method_NbMethodsCallingMe_NbMethodsCalled");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_LOC_MethodRank,
                    "cmdGlobalShowColoredMetric_Method_LOC_MethodRank");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Method_ILInst_ILCC,
                    "cmdGlobalShowColoredMetric_Method_ILInst_ILCC");

         // Colored-metric presets for types, followed by single presets for namespaces and for
         // assemblies. The namespace and assembly levels each have only the LOC and
         // PercentageCoverage pairing.
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Type_LOC_PercentageCoverage,
                    "cmdGlobalShowColoredMetric_Type_LOC_PercentageCoverage");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Type_LOC_NbTypesUsed,
                    "cmdGlobalShowColoredMetric_Type_LOC_NbTypesUsed");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Type_LOC_NbTypesUsingMe,
                    "cmdGlobalShowColoredMetric_Type_LOC_NbTypesUsingMe");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Type_NbTypesUsingMe_NbTypesUsed,
                    "cmdGlobalShowColoredMetric_Type_NbTypesUsingMe_NbTypesUsed");
         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Type_LOC_TypeRank,
                    "cmdGlobalShowColoredMetric_Type_LOC_TypeRank");

         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Namespaces_LOC_PercentageCoverage,
                    "cmdGlobalShowColoredMetric_Namespaces_LOC_PercentageCoverage");

         AddCommand(cmdIDs.cmdGlobalShowColoredMetric_Assemblies_LOC_PercentageCoverage,
                    "cmdGlobalShowColoredMetric_Assemblies_LOC_PercentageCoverage");

         // Search presets: largest, most complex, most coupled and most popular. The element kinds
         // covered differ per family; for example, coupling covers all five kinds, down to field.
         AddCommand(cmdIDs.cmdGlobalSearchLargestAssemblies, "cmdGlobalSearchLargestAssemblies");
         AddCommand(cmdIDs.cmdGlobalSearchLargestNamespaces, "cmdGlobalSearchLargestNamespaces");
         AddCommand(cmdIDs.cmdGlobalSearchLargestTypes, "cmdGlobalSearchLargestTypes");
         AddCommand(cmdIDs.cmdGlobalSearchLargestMethods, "cmdGlobalSearchLargestMethods");

         AddCommand(cmdIDs.cmdGlobalSearchMostComplexTypes, "cmdGlobalSearchMostComplexTypes");
         AddCommand(cmdIDs.cmdGlobalSearchMostComplexMethods, "cmdGlobalSearchMostComplexMethods");

         AddCommand(cmdIDs.cmdGlobalSearchMostCoupledAssemblies, "cmdGlobalSearchMostCoupledAssemblies");
         AddCommand(cmdIDs.cmdGlobalSearchMostCoupledNamespaces, "cmdGlobalSearchMostCoupledNamespaces");
         AddCommand(cmdIDs.cmdGlobalSearchMostCoupledTypes, "cmdGlobalSearchMostCoupledTypes");
         AddCommand(cmdIDs.cmdGlobalSearchMostCoupledMethods, "cmdGlobalSearchMostCoupledMethods");
         AddCommand(cmdIDs.cmdGlobalSearchMostCoupledField, "cmdGlobalSearchMostCoupledField");

         AddCommand(cmdIDs.cmdGlobalSearchMostPopularTypes, "cmdGlobalSearchMostPopularTypes");
         AddCommand(cmdIDs.cmdGlobalSearchMostPopularMethods, "cmdGlobalSearchMostPopularMethods");

         // Custom metric creation, metric view options, documentation and the Beginner treemap
         // shortcut.
         AddCommand(cmdIDs.cmdGlobalCreateCustomCodeMetric, "cmdGlobalCreateCustomCodeMetric");
         AddCommand(cmdIDs.cmdGlobalCodeMetricsViewOptions, "cmdGlobalCodeMetricsViewOptions");
         AddCommand(cmdIDs.cmdGlobalDocTreemap, "cmdGlobalDocTreemap");
         AddCommand(cmdIDs.cmdGlobalDocMetricsDefinitions, "cmdGlobalDocMetricsDefinitions");
         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowTreemap, "cmdGlobalBeginnerShowWindowTreemap");

         // Coverage commands: importing data, one coverage dynamic menu, review on treemap and
         // with diff, documentation, and two Beginner shortcuts.
         AddCommand(cmdIDs.cmdGlobalFakeCoverage, "cmdGlobalFakeCoverage");
         AddCommand(cmdIDs.cmdGlobalImportCoverageData, "cmdGlobalImportCoverageData");
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicRules_CodeCoverage, "cmdGlobalDynamicRules_CodeCoverage",
                        32);
         AddCommand(cmdIDs.cmdGlobalReviewCoverageOnTreemap, "cmdGlobalReviewCoverageOnTreemap");
         AddCommand(cmdIDs.cmdGlobalReviewCoverageAndDiff, "cmdGlobalReviewCoverageAndDiff");
         AddCommand(cmdIDs.cmdGlobalDocCoverage, "cmdGlobalDocCoverage");
         AddCommand(cmdIDs.cmdGlobalBeginnerImportCoverageData, "cmdGlobalBeginnerImportCoverageData");
         AddCommand(cmdIDs.cmdGlobalBeginnerExploreCoverageData, "cmdGlobalBeginnerExploreCoverageData");

         // Search window and name-based searches for each element kind. The field search string
         // keeps "Fieldy" exactly as the constant is spelled.
         AddCommand(cmdIDs.cmdGlobalFakeSearch, "cmdGlobalFakeSearch");
         AddCommand(cmdIDs.cmdGlobalShowWindowSearch0, "cmdGlobalShowWindowSearch0");
         AddCommand(cmdIDs.cmdGlobalSearchCodeElementByName, "cmdGlobalSearchCodeElementByName");

         AddCommand(cmdIDs.cmdGlobalSearchAssemblyByName, "cmdGlobalSearchAssemblyByName");
         AddCommand(cmdIDs.cmdGlobalSearchNamespaceByName, "cmdGlobalSearchNamespaceByName");
         AddCommand(cmdIDs.cmdGlobalSearchTypeByName, "cmdGlobalSearchTypeByName");
         AddCommand(cmdIDs.cmdGlobalSearchMethodByName, "cmdGlobalSearchMethodByName");
         AddCommand(cmdIDs.cmdGlobalSearchFieldyByName, "cmdGlobalSearchFieldyByName");

         // Advanced search documentation and the Beginner criteria search, followed by the
         // CreateNew family for queries, rules, quality gates, trend metrics and charts, rule
         // files and projects.
         AddCommand(cmdIDs.cmdGlobalDocAdvancedSearch, "cmdGlobalDocAdvancedSearch");
         AddCommand(cmdIDs.cmdGlobalBeginnerSearchByCriteria, "cmdGlobalBeginnerSearchByCriteria");
         AddCommand(cmdIDs.cmdGlobalCreateNewCodeQuery, "cmdGlobalCreateNewCodeQuery");
         AddCommand(cmdIDs.cmdGlobalCreateNewCodeRule, "cmdGlobalCreateNewCodeRule");
         AddCommand(cmdIDs.cmdGlobalCreateNewQualityGate, "cmdGlobalCreateNewQualityGate");
         AddCommand(cmdIDs.cmdGlobalCreateNewTrendMetric, "cmdGlobalCreateNewTrendMetric");
         AddCommand(cmdIDs.cmdGlobalCreateNewTrendChart, "cmdGlobalCreateNewTrendChart");
         AddCommand(cmdIDs.cmdGlobalCreateNewRuleFile, "cmdGlobalCreateNewRuleFile");
         AddCommand(cmdIDs.cmdGlobalCreateNewProject, "cmdGlobalCreateNewProject");
         // Beginner report commands. Their non-Beginner counterparts are registered later in the
         // analysis and report block.
         AddCommand(cmdIDs.cmdGlobalBeginnerViewReport, "cmdGlobalBeginnerViewReport");
         AddCommand(cmdIDs.cmdGlobalBeginnerRunAnalysisAndBuildReport, "cmdGlobalBeginnerRunAnalysisAndBuildReport");
         AddCommand(cmdIDs.cmdGlobalBeginnerViewProjectReportSettings, "cmdGlobalBeginnerViewProjectReportSettings");

         // Beginner window commands for the class browser and for element info, in a window or as
         // a tooltip.
         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowClassBrowser, "cmdGlobalBeginnerShowWindowClassBrowser");


         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowInfoInWindow, "cmdGlobalBeginnerShowWindowInfoInWindow");
         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowInfoInTooltip, "cmdGlobalBeginnerShowWindowInfoInTooltip");

         // Suffix-1 open-project commands. Together with the suffix-0 pair near the top, they give
         // two separate browse and recent-project entries.
         AddCommand(cmdIDs.cmdGlobalBrowseProjectToOpen1, "cmdGlobalBrowseProjectToOpen1");


         // Suffix-1 recent-projects dynamic menu, with the same third argument of 32 as its
         // suffix-0 twin.
         AddDynamicMenu(cmdIDs.cmdGlobalDynamicMRUOpenRecentProjects1, "cmdGlobalDynamicMRUOpenRecentProjects1",
                     32);

         // Beginner commands for project lifecycle, properties, default trend metrics, running
         // analysis and the error list.
         AddCommand(cmdIDs.cmdGlobalBeginnerCloseProject, "cmdGlobalBeginnerCloseProject");
         AddCommand(cmdIDs.cmdGlobalBeginnerDetachProject, "cmdGlobalBeginnerDetachProject");
         AddCommand(cmdIDs.cmdGlobalBeginnerCloseAllNDependWindows, "cmdGlobalBeginnerCloseAllNDependWindows");

         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowProjectProperties, "cmdGlobalBeginnerShowWindowProjectProperties");
         AddCommand(cmdIDs.cmdGlobalBeginnerAddDefaultTrendMetrics, "cmdGlobalBeginnerAddDefaultTrendMetrics");

         AddCommand(cmdIDs.cmdGlobalBeginnerRunAnalysis, "cmdGlobalBeginnerRunAnalysis");
         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowErrorList, "cmdGlobalBeginnerShowWindowErrorList");

         // Advanced project and analysis commands. Several of them (open, close, detach, run
         // analysis) also exist as Beginner IDs registered above, and both forms need their own
         // registration.
         AddCommand(cmdIDs.cmdGlobalShowWindowProjectProperties1, "cmdGlobalShowWindowProjectProperties1");
         AddCommand(cmdIDs.cmdGlobalShowProjectPathsReferenced, "cmdGlobalShowProjectPathsReferenced");
         AddCommand(cmdIDs.cmdGlobalLoadPreviousAnalysisResult, "cmdGlobalLoadPreviousAnalysisResult");
         AddCommand(cmdIDs.cmdGlobalNewProject, "cmdGlobalNewProject");
         AddCommand(cmdIDs.cmdGlobalOpenProject, "cmdGlobalOpenProject");
         AddCommand(cmdIDs.cmdGlobalDetachProject, "cmdGlobalDetachProject");
         AddCommand(cmdIDs.cmdGlobalCloseProject, "cmdGlobalCloseProject");
         AddCommand(cmdIDs.cmdGlobalAdvancedRunAnalysis, "cmdGlobalAdvancedRunAnalysis");
         AddCommand(cmdIDs.cmdGlobalShowWindowErrorList0, "cmdGlobalShowWindowErrorList0");
         AddCommand(cmdIDs.cmdGlobalViewProjectAnalysisSettings, "cmdGlobalViewProjectAnalysisSettings");
         AddCommand(cmdIDs.cmdGlobalAnalyzeVSSolution, "cmdGlobalAnalyzeVSSolution");
         AddCommand(cmdIDs.cmdGlobalAnalyzeAssembliesInFolder, "cmdGlobalAnalyzeAssembliesInFolder");
         AddCommand(cmdIDs.cmdGlobalAnalyzeSetOfAssemblies, "cmdGlobalAnalyzeSetOfAssemblies");
         AddCommand(cmdIDs.cmdGlobalOptionsAnalysis, "cmdGlobalOptionsAnalysis");
         AddCommand(cmdIDs.cmdGlobalOptionVSRefreshAnalysisResult, "cmdGlobalOptionVSRefreshAnalysisResult");
         AddCommand(cmdIDs.cmdGlobalDocAnalysisDetails, "cmdGlobalDocAnalysisDetails");
         AddCommand(cmdIDs.cmdGlobalDocAnalysisInputs, "cmdGlobalDocAnalysisInputs");
         AddCommand(cmdIDs.cmdGlobalViewReport, "cmdGlobalViewReport");
         AddCommand(cmdIDs.cmdGlobalRunAnalysisAndBuildReport, "cmdGlobalRunAnalysisAndBuildReport");
         AddCommand(cmdIDs.cmdGlobalViewProjectReportSettings, "cmdGlobalViewProjectReportSettings");

         // Report documentation commands. DocReportingRulesViolation1 and DocCodeDiffInReport1 are
         // the suffix-1 twins of the suffix-0 entries registered earlier.
         AddCommand(cmdIDs.cmdGlobalDocCustomizeReport, "cmdGlobalDocCustomizeReport");
         AddCommand(cmdIDs.cmdGlobalDocReportingRulesViolation1, "cmdGlobalDocReportingRulesViolation1");
         AddCommand(cmdIDs.cmdGlobalDocCodeDiffInReport1, "cmdGlobalDocCodeDiffInReport1");
         AddCommand(cmdIDs.cmdGlobalSampleReportPage, "cmdGlobalSampleReportPage");

         // Switching to the advanced menu. The opposite switch, to the Beginner menu, is the last
         // registration in the constructor.
         AddCommand(cmdIDs.cmdGlobalSwitchToAdvancedMenu, "cmdGlobalSwitchToAdvancedMenu");
         AddCommand(cmdIDs.cmdGlobalBeginnerShowWindowStartPage, "cmdGlobalBeginnerShowWindowStartPage");

         // Commands that launch separate tools or edit their source code.
         AddCommand(cmdIDs.cmdGlobalStartVisualNDepend, "cmdGlobalStartVisualNDepend");
         AddCommand(cmdIDs.cmdGlobalStartPowerTools, "cmdGlobalStartPowerTools");
         AddCommand(cmdIDs.cmdGlobalEditPowerToolsSourceCode, "cmdGlobalEditPowerToolsSourceCode");

         // API documentation and build-server integration documentation, one ID per integration.
         AddCommand(cmdIDs.cmdGlobalShowNDependAPIDocumentation, "cmdGlobalShowNDependAPIDocumentation");
         AddCommand(cmdIDs.cmdGlobalDocVSTSIntegration, "cmdGlobalDocVSTSIntegration");
         AddCommand(cmdIDs.cmdGlobalDocTeamCityIntegration, "cmdGlobalDocTeamCityIntegration");
         AddCommand(cmdIDs.cmdGlobalDocSonaQubeIntegration, "cmdGlobalDocSonaQubeIntegration");
         AddCommand(cmdIDs.cmdGlobalDocJenkinsIntegration, "cmdGlobalDocJenkinsIntegration");
         AddCommand(cmdIDs.cmdGlobalDocAppVeyorIntegration, "cmdGlobalDocAppVeyorIntegration");
         AddCommand(cmdIDs.cmdGlobalDocBambooIntegration, "cmdGlobalDocBambooIntegration");
         AddCommand(cmdIDs.cmdGlobalDocFinalBuilderIntegration, "cmdGlobalDocFinalBuilderIntegration");
         // Options and the suffix-1 and suffix-2 window commands. These repeat window targets
         // already registered with suffix 0, each under its own ID.
         AddCommand(cmdIDs.cmdGlobalShowOptions, "cmdGlobalShowOptions");
         AddCommand(cmdIDs.cmdGlobalShowWindowStartPage1, "cmdGlobalShowWindowStartPage1");
         AddCommand(cmdIDs.cmdGlobalShowWindowProjectProperties2, "cmdGlobalShowWindowProjectProperties2");
         AddCommand(cmdIDs.cmdGlobalShowWindowErrorList1, "cmdGlobalShowWindowErrorList1");

         // Remaining suffix-1 window commands, the window list commands (class browser, close-all,
         // help), then the help, product page, feedback, license and about commands.
         AddCommand(cmdIDs.cmdGlobalShowWindowInfoInWindow, "cmdGlobalShowWindowInfoInWindow");
         AddCommand(cmdIDs.cmdGlobalShowWindowInfoInTooltip, "cmdGlobalShowWindowInfoInTooltip");
         AddCommand(cmdIDs.cmdGlobalShowWindowDashboard1, "cmdGlobalShowWindowDashboard1");
AddCommand(cmdIDs.cmdGlobalShowWindowBrinoVel1, "cmdGlobalShowWindowBrinoVel1");
         AddCommand(cmdIDs.cmdGlobalShowWindowQueryExplorer1, "cmdGlobalShowWindowQueryExplorer1");
         AddCommand(cmdIDs.cmdGlobalShowWindowQueryEdit1, "cmdGlobalShowWindowQueryEdit1");
         AddCommand(cmdIDs.cmdGlobalShowWindowSearch1, "cmdGlobalShowWindowSearch1");
         AddCommand(cmdIDs.cmdGlobalShowWindowMatrix1, "cmdGlobalShowWindowMatrix1");
         AddCommand(cmdIDs.cmdGlobalShowWindowGraph1, "cmdGlobalShowWindowGraph1");
         AddCommand(cmdIDs.cmdGlobalShowWindowTreemap1, "cmdGlobalShowWindowTreemap1");
         AddCommand(cmdIDs.cmdGlobalShowWindowClassBrowser, "cmdGlobalShowWindowClassBrowser");
         AddCommand(cmdIDs.cmdGlobalCloseAllNDependWindows, "cmdGlobalCloseAllNDependWindows");
         AddCommand(cmdIDs.cmdGlobalShowWindowHelp, "cmdGlobalShowWindowHelp");
         AddCommand(cmdIDs.cmdGlobalShowOnlineHelp, "cmdGlobalShowOnlineHelp");
         AddCommand(cmdIDs.cmdGlobalShowProductWebPage, "cmdGlobalShowProductWebPage");
         AddCommand(cmdIDs.cmdGlobalSubmitFeedback, "cmdGlobalSubmitFeedback");
         AddCommand(cmdIDs.cmdGlobalShowUserVoiceWebPage, "cmdGlobalShowUserVoiceWebPage");
         AddCommand(cmdIDs.cmdGlobalLicenseInformation, "cmdGlobalLicenseInformation");
         AddCommand(cmdIDs.cmdGlobalAboutNDepend, "cmdGlobalAboutNDepend");

         // The newer-version notice is registered like any other command.
         AddCommand(cmdIDs.cmdGlobalNewerVersionAvailable, "cmdGlobalNewerVersionAvailable");

         // The last registration. The constructor ends here, so any command ID added to the
         // extension must be listed above this line to be part of this set.
         AddCommand(cmdIDs.cmdGlobalSwitchToBeginnerMenu, "cmdGlobalSwitchToBeginnerMenu");

      }
   }
}
