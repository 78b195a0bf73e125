/*
 * Supplies the fixed web addresses, contact emails and query texts that the IPlatformLinks
 * contract exposes for the Java platform. Most members return constant strings. A few build a
 * string from an argument, such as a version number or a license id, or look up a named query in
 * the default query set. TransformMetricDefinitionUrl rewrites a metric documentation address. No
 * member keeps state, so each read rebuilds or returns the same value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NDepend.Platform;
using NDepend.Base;

using NDepend.CodeQuery;
using NDepend.Core.CodeQueryImpl.InternalAPI;

namespace GalroRix.Platform.Java
{
   class JavaPlatformLinks : IPlatformLinks
   {
      #region generic URL

      /// <summary>
      /// Plain constants: every call returns the same literal, and nothing here depends on
      /// configuration.
      /// </summary>
      public string ProductUrl
      {
         get{ return "http://www.analyzer-docs.example"; }
      }
      /// <summary>
      /// The email getters return bare addresses with no mailto prefix.
      /// </summary>
      public string SupportEmail
      {
         get{ return "support@analyzer-docs.example"; }
      }
      public string SalesEmail
      {
         get{ return "sales@analyzer-docs.example"; }
      }
      public string ProductEULA
      {
         get { return "http://www.analyzer-docs.example/EULA.aspx"; }
      }

      /// <summary>
      /// The number is appended directly before the page extension, so 3 yields a page name ending
      /// in V3.aspx.
      /// </summary>
      public string MajorVersionWhatsNewUrl(int newMajorVersion)
      {
         return "http://www.analyzer-docs.example/JArchitectV" + newMajorVersion + ".aspx";
      }
      
      public string CollectErrorLogPage
      {
         get{ return "http://www.analyzer-docs.example/ErrorLog.aspx"; }
      }
      public string RealeaseNotes
      {
         get { return "http://www.analyzer-docs.example/ReleaseNotes.aspx"; }
      }
      public string DownloadPage
      {
         get{ return "http://www.analyzer-docs.example/GalroRixDownload.aspx"; }
      }
      public string PurchasePage
      {
         get{ return "http://www.analyzer-docs.example/Purchase.aspx"; }
      }
      public string ConstraintsExtractedFromCode
      {
         get{ return "http://www.analyzer-docs.example/ConstraintsExtractedFromCode.aspx"; }
      }

      /// <summary>
      /// This property, DocDebtPDBMissingInBaseline, DocNoCoverageDataOnBaseline and most of the
      /// debt metric properties further down all return the same page and anchor, so changing that
      /// anchor means editing each of them.
      /// </summary>
      public string DocDebtPDBMissing
      {
         get { return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocDebtPDBMissingInBaseline
      {
         get { return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocNoCoverageDataOnBaseline
      {
         get { return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      /// <summary>
      /// The id is placed into the query string exactly as given; string.Format does no escaping,
      /// so the caller must pass a value that is already valid in a URL.
      /// </summary>
      public string GetRenewPageForThisLicenseId(string licenseId)
      {
         return string.Format("http://www.ndepend.com/renew?license={0}", licenseId);
      }
      /// <summary>
      /// Puts the id before a fixed fragment, so the fragment stays last in the resulting address.
      /// </summary>
      public string GetDownloadPageForThisLicenseId(string licenseId)
      {
         return string.Format("http://www.ndepend.com/download?licenseid={0}#scroll2pro", licenseId);
      }
      /// <summary>
      /// The parameter name says the id arrives already encoded, and it is inserted unchanged.
      /// </summary>
      public string GetManageActivationPageForThisLicenseId(string licenseIdEncoded)
      {
         return string.Format("http://www.ndepend.com/activation?info={0}", licenseIdEncoded);
      }
      /// <summary>
      /// Returns the same address as DocReportingRulesViolation further down.
      /// </summary>
      public string ReportingRulesViolation
      {
         get { return "http://www.analyzer-docs.example/Doc_CI_Report.aspx#CQLRule"; }
      }
      public string UserVoice
      {
         get{ return "http://feedback.example/"; }
      }
      public string OverviewVideo
      {
         get{ return "http://www.analyzer-docs.example/features/#overview"; }
      }
      public string QualityGatesEvolutionQuery
      {
         // Each read goes through GetDefaultQueryStringWithName, so the lookup is repeated every
         // time and nothing is cached.
         get { return GetDefaultQueryStringWithName("Quality Gates Evolution"); }
      }
      /// <summary>
      /// Loads the default CQLinq query tree, finds the query whose name matches the argument and
      /// returns its source text; the same lookup pattern appears in PackageDependencyCycleRule.
      /// </summary>
      static string GetDefaultQueryStringWithName(string name)
      {
         IGroup rootGroup = DefaultQueriesHelper.GetDefaultCQLinqCodeQueries();
         IQuery query;
         bool found = QueriesHelper.TryGetQueryWithName(rootGroup, name, out query);
         var queryStr = query.QueryString;
         return queryStr;
      }
      public string DocTreemap
      {
         get{ return "http://www.analyzer-docs.example/Doc_Treemap.aspx"; }
      }
      public string DocMatrix
      {
         get{ return "http://www.analyzer-docs.example/Doc_Matrix.aspx"; }
      }
      public string DocGraph
      {
         get{ return "http://www.analyzer-docs.example/Doc_VS_Arch.aspx"; }
      }
      public string DocCQLinqPerf
      {
         get{ return "http://www.analyzer-docs.example/Doc_CQLinq_Perf.aspx"; }
      }
      public string DocCQLinqSyntax
      {
         get{ return "http://www.analyzer-docs.example/Doc_CQLinq_Syntax.aspx"; }
      }
      public string DocTrend
      {
         get{ return "http://www.analyzer-docs.example/Doc_Trend.aspx"; }
      }
      public string DocMetricsDefinitions
      {
         get{ return "http://www.analyzer-docs.example/Metrics.aspx"; }
      }
      public string DocProductAPI
      {
         get{ return "http://www.analyzer-docs.example/API/webframe.html"; }
      }
      public string DocCQLinqFeature
      {
         get{ return "http://www.analyzer-docs.example/Doc_CQLinq_Features.aspx"; }
      }
      public string DocCQLToCQLinqConversion
      {
         get{ return "http://www.analyzer-docs.example/Doc_CQLinq_CQL.aspx"; }
      }
      public string DocCQLinqDefaultRules
      {
         get{ return "http://www.analyzer-docs.example/DefaultRules/webframe.html"; }
      }
      public string DocCriticalRulesAndBuildFailure
      {
         get{ return "http://www.analyzer-docs.example/Doc_CI_CriticalRule.aspx"; }
      }
      /// <summary>
      /// A new array of four pairs is built on each read; each pair is a menu label followed by its
      /// documentation page.
      /// </summary>
      public IEnumerable<Pair<string, string>> DocBuildProcessIntegration
      {
         get{ 
            return new Pair<string, string>[]{
               new Pair<string, string>("Integrate NDepend with TFS", "http://www.analyzer-docs.example/Doc_CI_TFS.aspx"),
               new Pair<string, string>("Integrate NDepend with CruiseControl.NET", "http://www.analyzer-docs.example/Doc_CI_CCNet.aspx"),
               new Pair<string, string>("Integrate NDepend with FinalBuilder", "http://www.analyzer-docs.example/Doc_CI_FinalBuilder.aspx"),
               new Pair<string, string>("Integrate NDepend with TeamCity", "http://www.analyzer-docs.example/Doc_CI_TeamCity.aspx")
            };
         }
      }
      public string DocAnalysisDetails
      {
         get{ return "http://www.analyzer-docs.example/Doc_CI_Details.aspx"; }
      }
      public string DocCodeDiffInUI
      {
         get{ return "http://www.analyzer-docs.example/Doc_VS_Diff.aspx"; }
      }
      public string DocCodeDiffInReport
      {
         get{ return "http://www.analyzer-docs.example/Doc_CI_Diff.aspx"; }
      }
      public string DocCoverage
      {
         get{ return "http://www.analyzer-docs.example/Coverage.aspx"; }
      }
      public string DocSourceFileRebasing
      {
         get{ return "http://www.analyzer-docs.example/Doc_CI_Rebasing.aspx"; }
      }
      public string DocCustomizeReport
      {
         get{ return "http://www.analyzer-docs.example/Doc_CI_Report.aspx"; }
      }
      public string DocAnalysisInputs
      {
         get{ return "http://www.analyzer-docs.example/Doc_CI_Inputs.aspx"; }
      }         
      public string DocDebt
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt"; }
      }
      public string DocMaintainability
      {
         get{ return "http://www.analyzer-docs.example/Doc_Maintainability"; }
      }
      /// <summary>
      /// Belongs to the same group of debt properties that share one page and anchor.
      /// </summary>
      public string DocAllIssuesMetric
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocDebtRatingMetric
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocSeverity
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocDebtMetric
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocAnnualInterestMetric
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocAllDebtMetric
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocAllAnnualInterestMetric
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocBreakingPointMetric
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocRuleSetDoesntComputeDebt
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string DocDebtIncompleteBecauseNoCoverageData
      {
         get{ return "http://www.analyzer-docs.example/Doc_TechnicalDebt#IncompleteDebt"; }
      }
      public string GettingStarted
      {
         get{ return "http://www.analyzer-docs.example/GettingStarted.aspx"; }
      }
      public string ProductFeatures
      {
         get{ return "http://www.analyzer-docs.example/Features.aspx"; }
      }
      public string WhiteBooksPage
      {
         get{ return "http://www.analyzer-docs.example/WhiteBooks.aspx"; }
      }
      /// <summary>
      /// Returns the same page as ConstraintsExtractedFromCode.
      /// </summary>
      public string CodeRulesExtractedFromCode
      {
         get{ return "http://www.analyzer-docs.example/ConstraintsExtractedFromCode.aspx"; }
      }
      /// <summary>
      /// Unlike the surrounding pages, this points to an XML document.
      /// </summary>
      public string MostRecentVersionXml
      {
         get{ return "http://www.analyzer-docs.example/MostRecentVersion.xml"; }
      }
      public string CollectRunInfoPage
      {
         get{ return "http://www.analyzer-docs.example/CollectRunInfo.aspx"; }
      }
      public string BuildOnTopUrl1
      {
         get { return "http://www.ikvm.net/"; }
      }
      /// <summary>
      /// Returns the same address as DocFocusOnRecentRulesViolations.
      /// </summary>
      public string FocusOnRecentRulesViolations
      {
         get { return "http://www.analyzer-docs.example/Doc_CI_Report.aspx#FocusOnRecentViolations"; }
      }
      /// <summary>
      /// Returns fixed CQLinq source rather than looking it up. The query keeps only application
      /// projects flagged with a package cycle, treats child packages whose Level is null as
      /// suspects, and uses one shared hashset so that each package already found in a cycle is not
      /// reported again.
      /// </summary>
      public string PackageDependencyCycleQuery
      {
         get
         {
            // Everything inside this verbatim literal is query text, comments included; the Name
            // tag on its first line differs from the name that PackageDependencyCycleRule looks
            // up.
            return @"// <Name>Avoid namespaces dependency cycles</Name>
warnif count > 0
// This query lists all application namespaces dependency cyles.
// Each row shows a different cycle, prefixed with a namespace entangled in the cycle.
//
// To browse a cycle on the dependency graph or the dependency matrix, just right click
// a cycle cell and export namespaces matched to the dependency graph or matrix!
//
// In the matrix, dependency cycles are represented with red squares and black cells.
// To browse easily dependency cycles, the Matrix comes with the option:
//   --> Display Direct and Indirect Dependencies
//
// Read our white books relative to partitionning code, 
// to know more about namespaces dependency cycles, and why avoiding them 
// is a simple but efficient solution to architecture well your code base.
// http://www.analyzer-docs.example/WhiteBooks.aspx


// Optimization: restreint application assemblies set
// If some namespaces are mutually dependent
//  - They must be declared in the same assembly
//  - The parent assembly must ContainsPackageDependencyCycle
from assembly in Application.Projects
                 .Where(a => a.ContainsPackageDependencyCycle != null && 
                             a.ContainsPackageDependencyCycle.Value)

// Optimization: restreint namespaces set
// A namespace involved in a cycle necessarily have a null Level.
let namespacesSuspect = assembly.ChildPackages.Where(n => n.Level == null)

// hashset is used to avoid iterating again on namespaces already caught in a cycle.
let hashset = new HashSet<IPackage>()


from suspect in namespacesSuspect
   // By commenting this line, the query matches all namespaces involved in a cycle.
   where !hashset.Contains(suspect)

   // Define 2 code metrics
   // - Packages depth of is using indirectly the suspect namespace.
   // - Packages depth of is used by the suspect namespace indirectly.
   // Note: for direct usage the depth is equal to 1.
   let namespacesUserDepth = namespacesSuspect.DepthOfIsUsing(suspect)
   let namespacesUsedDepth = namespacesSuspect.DepthOfIsUsedBy(suspect)

   // Select PACKAGES that are both using and used by namespaceSuspect
   let usersAndUsed = from n in namespacesSuspect where 
                         namespacesUserDepth[n] > 0 && 
                         namespacesUsedDepth[n] > 0 
                      select n

   where usersAndUsed.Count() > 0

   // Here we've found namespace(s) both using and used by the suspect namespace.
   // A cycle involving the suspect namespace is found!
   let cycle = usersAndUsed.Concat(new[] { suspect  })

   // Fill hashset with namespaces in the cycle.
   // .ToArray() is needed to force the iterating process.
   let unused1 = (from n in cycle let unused2 = hashset.Add(n) select n).ToArray()

select new { suspect, cycle }
";
         }

      }
      /// <summary>
      /// Unlike the property above, this fetches the default query named Avoid packages dependency
      /// cycles from the built-in set on every read.
      /// </summary>
      public string PackageDependencyCycleRule
      {
         get
         {
            IGroup rootGroup = DefaultQueriesHelper.GetDefaultCQLinqCodeQueries();
            IQuery query;
            bool found = QueriesHelper.TryGetQueryWithName(rootGroup, "Avoid packages dependency cycles", out query);
            var code = query.QueryString;
            return code;
         }
      }
      /// <summary>
      /// The three screencast links share one host and differ only in the page name.
      /// </summary>
      public string ScreencastGettingStartedLink
      {
         get { return "http://s3.amazonaws.com/NDependOnlineDemos/GettingStarted_viewlet_swf.html"; }
      }
      public string ScreencastVisualProductBasicsLink
      {
         get { return "http://s3.amazonaws.com/NDependOnlineDemos/VisualNDependBasics_viewlet_swf.html"; }
      }
      public string ScreencastBuildAProjectAndAnalyzeItLink
      {
         get { return "http://s3.amazonaws.com/NDependOnlineDemos/GettingStartedProject_viewlet_swf.html"; }
      }
      /// <summary>
      /// Returns an empty string, as CollectAndCheckRunInfoPage does.
      /// </summary>
      public string ConversionTrackingUrl
      {
         get { return ""; }
      }
      public string CollectAndCheckRunInfoPage
      {
         get { return ""; }
      }
      /// <summary>
      /// These four integration pages use a different host from the documentation pages above,
      /// including the similar entries in DocBuildProcessIntegration.
      /// </summary>
      public string DocTFSIntegration
      {
         get { return "http://www.ndepend.com/docs/tfs-integration-ndepend/"; }
      }
      public string DocTeamCityIntegration
      {
         get { return "http://www.ndepend.com/docs/teamcity-integration-ndepend/"; }
      }
      public string DocSonaQubeIntegration
      {
         get { return "http://www.ndepend.com/docs/sonarqube-integration-ndepend/"; }
      }
      public string DocFinalBuilderIntegration
      {
         get { return "http://www.ndepend.com/docs/finalbuilder-integration-ndepend/"; }
      }
      public string SampleReportPage
      {
         get { return "http://www.analyzer-docs.example/buildprocess"; }
      }
      public string DocAdvancedSearch
      {
         get { return "http://www.analyzer-docs.example/Doc_VS_Search"; }
      }
      public string DocFocusOnRecentRulesViolations
      {
         get { return "http://www.analyzer-docs.example/Doc_CI_Report.aspx#FocusOnRecentViolations"; }
      }
      public string DocReportingRulesViolation
      {
         get { return "http://www.analyzer-docs.example/Doc_CI_Report.aspx#CQLRule"; }
      }
      /// <summary>
      /// Rewrites a metric documentation address through a fixed sequence of string replacements
      /// and returns the result.
      /// </summary>
      public string TransformMetricDefinitionUrl(string metricDefinitionUrl)
      {
         // Lowercasing first makes the host match however the input was cased.
         metricDefinitionUrl = metricDefinitionUrl.ToLower();
         // Must follow the lowercasing, because the search text is lowercase and string.Replace
         // compares case-sensitively; only the matched prefix is swapped, and any anchor after it
         // is kept.
         metricDefinitionUrl =
         metricDefinitionUrl.Replace("http://www.analyzer-docs.example/metrics.aspx",
                                     "http://www.metrics-docs.example/Metrics.aspx");
         metricDefinitionUrl = metricDefinitionUrl.Replace("NbBCInstructions", "NbByteCodeInstructions");
         metricDefinitionUrl = metricDefinitionUrl.Replace("ILCC", "ByteCodeCC");
         metricDefinitionUrl = metricDefinitionUrl.Replace("BCNestingDepth", "ByteCodeNestingDepth");
         return metricDefinitionUrl;
      }
      public string EditionsComparison
      {
         get { return "http://www.analyzer-docs.example/Editions.aspx"; }
      }

      #endregion generic URL
   }
}
