using System;
using System.Collections.Generic;
using NDepend.CodeModel;
using NDepend.Trend;

#nullable enable
namespace NDepend.Issue {

   /// <summary>
   /// Represents the set of all issues found when running code rules and quality gates against an application's code.
   /// <br/>This interface supports a fluent API to query and investigate issues found.
   /// </summary>
   public interface IIssuesSet   {
      /// <summary>Gets the application code base for these issues.</summary>
      NDepend.CodeModel.ICodeBase CodeBase {get;}

      /// <summary>Gets the debt formatter for these issues.</summary>
      NDepend.TechnicalDebt.IDebtFormatter DebtFormatter {get;}

      /// <summary>Gets a builder used to build this set of issues.</summary>
      IIssuesSetBuilder Builder {get;}
      
      /// <summary>Gets all the quality gates in this set of issues.</summary>
      IEnumerable<IQualityGate> AllQualityGates { get; }

      /// <summary>Gets all the rules processed in this set of issues.</summary>
      IEnumerable<IRule> AllRules { get; }

      /// <summary>Gets all the issues over all the quality gates and rules processed in this set of issues.</summary>
      IEnumerable<IIssue> AllIssues { get; }

      /// <summary>Counts the number of issues over all the quality gates and rules processed in this set of issues.</summary>
      uint AllIssuesCount { get; }
         
      /// <summary>
      /// Gets the technical debt for all issues over all the quality gates and rules processed in this set of issues.
      /// <para>This metrics is sometimes named "Estimated Remediation Cost of Code".</para>
      /// </summary>
      NDepend.TechnicalDebt.Debt AllDebt { get; }

      /// <summary>
      /// Gets the annual interest for all issues over all the quality gates and rules processed in this set of issues.
      /// <para>This metrics is sometimes named "Estimated Annual Cost of Poor Quality Code".</para>
      /// </summary>
      NDepend.TechnicalDebt.AnnualInterest AllAnnualInterest { get; }

      /// <summary>
      /// Gets the breaking point for all issues over all the quality gates and rules processed in this set of issues.
      /// <para>This metrics is sometimes named "Estimated Effort To Refactor My Code Elements".</para>
      /// </summary>
      TimeSpan AllBreakingPoint { get; }

      /// <summary>Gets the annual interest / debt ratio for all issues over all the quality gates and rules processed in this set of issues, expressed in percent.</summary>
      double AllAnnualInterestPercent { get; }

      /// <summary>Gets the read-only list of issues for the specified rule.</summary>
      NDepend.Helpers.IReadOnlyList<IIssue> Issues(IRule rule); 

      /// <summary>Gets the technical debt for the specified rule</summary>
      NDepend.TechnicalDebt.Debt Debt(IRule rule);

      /// <summary>Gets the annual interest for the specified rule</summary>
      NDepend.TechnicalDebt.AnnualInterest AnnualInterest(IRule rule);

      /// <summary>Returns true if the specified rule has at least one issue.</summary> 
      bool IsViolated(IRule rule);

      /// <summary>Gets the breaking point for the specified rule</summary> 
      TimeSpan BreakingPoint(IRule rule);

      /// <summary>Gets the annual interest / debt ratio for the specified rule, expressed in percent.</summary>
      double AnnualInterestPercent(IRule rule);

      /// <summary>Returns true if the specified code element has at least one issue from any rule processed in this set of issues.</summary> 
      bool HasIssue(ICodeElement codeElement);

      /// <summary>Returns true if the specified code element has at least one issue with not empty debt from any rule processed in this set of issues.</summary> 
      bool HasDebt(ICodeElement codeElement);

      /// <summary>Returns true if the specified code element has at least one issue with not empty annual interest from any rule processed in this set of issues.</summary> 
      bool HasAnnualInterest(ICodeElement codeElement);
      
      /// <summary>Gets the list of issues for the specified code element</summary> 
      IEnumerable<IIssue> Issues(ICodeElement codeElement);

      /// <summary>Gets the technical debt for the specified code element</summary> 
      NDepend.TechnicalDebt.Debt Debt(ICodeElement codeElement);

      /// <summary>Gets the annual interest for the specified code element</summary> 
      NDepend.TechnicalDebt.AnnualInterest AnnualInterest(ICodeElement codeElement);

      /// <summary>Gets the breaking point for the specified code element</summary> 
      TimeSpan BreakingPoint(ICodeElement codeElement);

      /// <summary>
      /// Gets the annual interest / debt ratio for the specified code element, expressed in percent.
      /// </summary>
      double AnnualInterestPercent(ICodeElement codeElement);

      /// <summary>
      /// Gets count of all issues for the specified code element.
      /// </summary>
      uint AllIssuesCountIn(ICodeElement codeElement);
      
      /// <summary>
      /// Gets all issues for the specified code element.
      /// </summary>
      IEnumerable<IIssue> AllIssuesIn(ICodeElement codeElement);

      /// <summary>
      /// Gets the technical debt cumulated for all issues for the specified code element.
      /// </summary>
      NDepend.TechnicalDebt.Debt AllDebtIn(ICodeElement codeElement);

      /// <summary>
      /// Gets the annual interest cumulated for all issues for the specified code element.
      /// </summary>
      NDepend.TechnicalDebt.AnnualInterest AllAnnualInterestIn(ICodeElement codeElement);

      /// <summary>
      /// Gets the breaking point cumulated for all issues for the specified code element.
      /// </summary>
      TimeSpan AllBreakingPointIn(ICodeElement codeElement);

      /// <summary>
      /// Gets the annual interest / debt ratio for all issues cumulated for the specified code element, expressed in percent.
      /// </summary>
      double AllAnnualInterestPercentIn(ICodeElement codeElement);

      /// <summary>The debt rating for the specified code element.</summary>
      Nullable<NDepend.TechnicalDebt.DebtRating> DebtRating(ICodeElement codeElement);

      /// <summary>The maximum amount of debt allowed to remain under the specified code element.</summary> 
      Nullable<NDepend.TechnicalDebt.Debt> CostToReachRating(ICodeElement codeElement, NDepend.TechnicalDebt.DebtRating ratingToReach);

      /// <summary>The amount of debt to remove from the specified code elemen to reach a better debt rating.</summary>
      Nullable<NDepend.TechnicalDebt.Debt> CostToReachBetterRating(ICodeElement codeElement);

      /// <summary>The ratio of the specified code element debt over its estimated construction cost.</summary>
      Nullable<double> DebtRatio(ICodeElement codeElement);

      /// <summary>Gets the technical debt cumulated for all issues for a given rule category</summary> 
      NDepend.TechnicalDebt.Debt AllDebtIn(string ruleCategory);

      /// <summary>Gets the annual interest cumulated for all issues for a given rule category</summary> 
      NDepend.TechnicalDebt.AnnualInterest AllAnnualInterestIn(string ruleCategory);

      /// <summary>Gets the breaking point cumulated for all issues for a given rule category</summary> 
      TimeSpan AllBreakingPointIn(string ruleCategory);

      /// <summary>
      /// Gets the annual interest / debt ratio for all issues cumulated for a given rule category, expressed in percent.
      /// </summary>
      double AllAnnualInterestPercentIn(string ruleCategory);

      /// <summary>Returns true if the set of issues contains the specified rule.</summary>
      bool IsRulePresent(IRule rule);
   }
   /// <summary>
   /// Builds instances of type IIssuesSet.
   /// <para>This type should be used only by NDepend.</para>
   /// </summary>
   public interface IIssuesSetBuilder {
      /// <summary>The issues set being built</summary>
      IIssuesSet IssuesSet { get; }

      /// <summary>Add a rule or replace the associated rule issues if it already exists</summary>
      void AddRule(IRuleIssues ruleIssues);

      /// <summary>Removes the specified rule from this issues set if the rule is present</summary>
      void RemoveRule(IRule rule);
      
      /// <summary>Add a quality gate or replace it with the specified quality gate if already exist</summary>
      void AddQualityGate(IQualityGate qualityGate);

      /// <summary>Removes the specified quality gate from this issues set if the quality gate is present</summary>
      void RemoveQualityGate(IQualityGate qualityGate);
   }
}

#nullable enable
namespace NDepend.Issue {

   /// <summary>
   /// Represents the set of issues difference.
   /// <br/>This interface supports a fluent API to query and investigate issues found.
   /// </summary>
   public interface IIssuesSetDiff   {
      /// <summary>Gets the more recent issues set.</summary>
      IIssuesSet NewerIssuesSet {get;}
      /// <summary>Gets the older issues set.</summary>
      IIssuesSet OlderIssuesSet {get;}

      /// <summary>Gets the context of the comparison between the two version of the code base (older and newer.)</summary>
      ICompareContext CompareContext { get; }

      /// <summary>Gets a builder used to build this set of issues diff.</summary>
      IIssuesSetDiffBuilder Builder { get; }

      /// <summary>
      /// Gets the changed of the technical debt for all issues changed.
      /// <para>This metrics is sometimes named "Estimated Remediation Cost of Code".</para>
      /// </summary>
      NDepend.TechnicalDebt.Debt AllDebtDiff { get; }

      /// <summary>
      /// Gets the changed of the annual interest for all issues changed
      /// <para>This metrics is sometimes named "Estimated Annual Cost of Poor Quality Code".</para>
      /// </summary>
      NDepend.TechnicalDebt.AnnualInterest AllAnnualInterestDiff { get; }

      /// <summary>
      /// Gets the changed of the breaking point for all issues changed.
      /// <para>This metrics is sometimes named "Estimated Effort To Refactor My Code Elements".</para>
      /// </summary>
      TimeSpan AllBreakingPointDiff { get; }

      /// <summary>Gets the difference of annual interest / debt ratio for all issues changed, expressed in percent</summary>
      double AllAnnualInterestPercentDiff { get; }

      /// <summary>Gets all the issues added between older and newer issues sets</summary>
      IEnumerable<IIssue> AllIssuesAdded { get; }

      /// <summary>Gets all the issues fixed between older and newer issues sets</summary>
      IEnumerable<IIssue> AllIssuesFixed { get; }

      /// <summary>Gets the more recent version of the specified quality gate</summary> 
      IQualityGate? NewerVersion(IQualityGate qualityGate);

      /// <summary>Gets the older version of the specified quality gate</summary> 
      IQualityGate? OlderVersion(IQualityGate qualityGate);

      /// <summary>Returns true when a quality gate is present in newer issues set only</summary> 
      bool IsInNewerIssuesSet(IQualityGate qualityGate);

      /// <summary>Returns true when a quality gate is present in older issues set only</summary> 
      bool IsInOlderIssuesSet(IQualityGate qualityGate);

      /// <summary>Returns true if a quality gate of the same name is present in both issues set</summary> 
      bool IsPresentInBothIssuesSet(IQualityGate qualityGate);

      /// <summary>Returns difference between quality gate value when present in both issues sets</summary>
      Nullable<double> ValueDiff(IQualityGate qualityGate);

      /// <summary>Gets the more recent version of the specified rule</summary> 
      IRule? NewerVersion(IRule rule);

      /// <summary>Gets the older version of the specified rule</summary> 
      IRule? OlderVersion(IRule rule);

      /// <summary>Returns true when a rule is present in newer issues set only</summary> 
      bool IsInNewerIssuesSet(IRule rule);

      /// <summary>Returns true when a rule is present in older issues set only</summary> 
      bool IsInOlderIssuesSet(IRule rule);

      /// <summary>Returns true when a rule of the same name is present in both issues set</summary> 
      bool IsPresentInBothIssuesSet(IRule rule);

      /// <summary>Returns true if a rule was violated in the older version and is not anymore in the newer version</summary> 
      bool IsNotViolatedAnymore(IRule rule);

      /// <summary>Returns true if a rule was not violated in the older version and is now in the newer version</summary> 
      bool WasNotViolatedAndIsViolated(IRule rule);

      /// <summary>Returns the issues added for the specified rule</summary> 
      IEnumerable<IIssue> IssuesAdded(IRule rule);

      /// <summary>Returns the issues fixed for the specified rule</summary> 
      IEnumerable<IIssue> IssuesFixed(IRule rule);

      /// <summary>Returns the technical debt difference for the specified rule</summary>
      NDepend.TechnicalDebt.Debt DebtDiff(IRule rule);

      /// <summary>Returns the annual interest difference for the specified rule</summary>
      NDepend.TechnicalDebt.AnnualInterest AnnualInterestDiff(IRule rule);

      /// <summary>Returns the breaking point difference for the specified rule</summary>
      TimeSpan BreakingPointDiff(IRule rule);

      /// <summary>Returns the annual interest / debt ratio difference for the specified rule, expressed in percent</summary>
      double AnnualInterestPercentDiff(IRule rule);

      /// <summary>Gets the more recent version of the specified issue</summary> 
      IIssue? NewerVersion(IIssue issue);

      /// <summary>Gets the older version of the specified issue</summary> 
      IIssue? OlderVersion(IIssue issue);

      /// <summary>Returns true when an issue is present in newer issues set only</summary> 
      bool IsInNewerIssuesSet(IIssue issue);

      /// <summary>Returns true when an issue is present in older issues set only</summary> 
      bool IsInOlderIssuesSet(IIssue issue);

      /// <summary>Returns true when an issue of the same name is present in both issues set</summary> 
      bool IsPresentInBothIssuesSet(IIssue issue);

      /// <summary>Returns true if the specified issue was added</summary> 
      bool WasAdded(IIssue issue);

      /// <summary>Returns true if the specified issue was fixed</summary> 
      bool WasFixed(IIssue issue);
      
      /// <summary>Returns the technical debt difference for the specified issue</summary>
      NDepend.TechnicalDebt.Debt DebtDiff(IIssue issue);
      
      /// <summary>Returns the annual interest difference for the specified issue</summary>
      NDepend.TechnicalDebt.AnnualInterest AnnualInterestDiff(IIssue issue);

      /// <summary>Returns the breaking point difference for the specified issue</summary>
      TimeSpan BreakingPointDiff(IIssue issue);

      /// <summary>Returns the annual interest / debt ratio difference for the specified issue, expressed in percent</summary>
      double AnnualInterestPercentDiff(IIssue issue);

      /// <summary>
      /// Returns true if severity has changed between older and newer version of the specified issue.
      /// (An issue can be both a severity increase and decrease between older and newer version.)
      /// </summary> 
      bool SeverityChanged(IIssue issue);

      /// <summary>
      /// Returns true if severity of the specified issue has decreased between the older version and the newer version.
      /// (An issue can be both a severity increase and decrease between older and newer version.)
      /// </summary> 
      bool SeverityDecreased(IIssue issue);

      /// <summary>
      /// Returns true if severity of the specified issue has increased between the older version and the newer version.
      /// (An issue can be both a severity increase and decrease between older and newer version.)
      /// </summary> 
      bool SeverityIncreased(IIssue issue);

      /// <summary>Gets the issues added for the specified code element</summary> 
      IEnumerable<IIssue> IssuesAdded(ICodeElement codeElement);

      /// <summary>Gets the issues fixed for the specified code element</summary>
      IEnumerable<IIssue> IssuesFixed(ICodeElement codeElement);

      /// <summary>Returns the technical debt difference for the specified code element</summary>
      NDepend.TechnicalDebt.Debt DebtDiff(ICodeElement codeElement);

      /// <summary>Returns the annual interest difference for the specified code element</summary>
      NDepend.TechnicalDebt.AnnualInterest AnnualInterestDiff(ICodeElement codeElement);

      /// <summary>Returns the breaking point difference for the specified code element</summary>
      TimeSpan BreakingPointDiff(ICodeElement codeElement);

      /// <summary>Returns the annual interest / debt ratio difference for the specified code element, expressed in percent</summary>
      double AnnualInterestPercentDiff(ICodeElement codeElement);

      /// <summary>Returns the technical debt difference for all issues cumulated for the specified code element</summary>
      NDepend.TechnicalDebt.Debt AllDebtDiffIn(ICodeElement codeElement);

      /// <summary>Returns the annual interest difference for all issues cumulated for the specified code element</summary>
      NDepend.TechnicalDebt.AnnualInterest AllAnnualInterestDiffIn(ICodeElement codeElement);

      /// <summary>Returns the breaking point difference for all issues cumulated for the specified code element</summary>
      TimeSpan AllBreakingPointDiffIn(ICodeElement codeElement);

      /// <summary>Returns the annual interest / debt ratio difference for all issues cumulated for the specified code element, expressed in percent</summary>
      double AllAnnualInterestPercentDiffIn(ICodeElement codeElement);

      /// <summary>Returns the debt ratio difference for all issues cumulated for the specified code element, expressed in percent</summary>
      Nullable<double> DebtRatioDiff(ICodeElement codeElement);

      /// <summary>Returns true when the specified code element debt rating has changed.</summary>
      bool DebtRatingChanged(ICodeElement codeElement);

      /// <summary>Returns true when the specified code element debt rating has improved.</summary>
      bool DebtRatingImproved(ICodeElement codeElement);

      /// <summary>Returns true when the specified code element debt rating has worsened.</summary>
      bool DebtRatingWorsened(ICodeElement codeElement);
   }
   /// <summary>
   /// Builds instances of type IIssuesSetDiff.
   /// <para>This type should be used only by NDepend.</para>
   /// </summary>
   public interface IIssuesSetDiffBuilder   {
      /// <summary>The issues set diff being built.</summary>
      IIssuesSetDiff IssuesSetDiff { get; }

      /// <summary>
      /// Add a rule or replace the associated rule issues diff if it already exist.
      /// <para>Use this method when processing code rule from an issues set newer and an issue set older.</para>
      /// </summary>
      /// <param name="newerRuleIssues">can be null if the rule is not violated anymore.</param>
      /// <param name="olderRuleIssues">can be null if the rule is not violated in newer build.</param>
      void AddRule(IRuleIssues newerRuleIssues, IRuleIssues olderRuleIssues);

      /// <summary>
      /// Add a rule or replace the associated rule issues diff if already exist.
      /// <para>Use this method when code rules are present in an issues set newer,
      /// but are not present anymore in the IssuesSet older.</para>
      /// </summary>
      void AddRuleInNewerIssuesSetOnly(IRuleIssues newerRuleIssues);

      /// <summary>
      /// Add a rule or replace the associated rule issues diff if already exist.
      /// <para>Use this method when some code rules are obsolete.</para>
      /// <para>Use this method when processing old code rules from an issues set older,
      /// that are not processed anymore in the IssuesSet newer.</para>
      /// </summary>
      void AddRuleInOlderIssuesSetOnly(IRuleIssues olderRuleIssues);

      /// <summary>Removes the specified rule from this issues set diff builder if the rule is present</summary>
      void RemoveRule(IRule rule);

      /// <summary>
      /// Add a quality gate or replace it with the specified quality gate if already exist
      /// <para>Use this method when processing quality gates from an issues set newer and an issue set older.</para>
      /// </summary>
      void AddQualityGate(IQualityGate newerQualityGate, IQualityGate olderQualityGate);

      /// <summary>
      /// Add a quality gate or replace it with the specified quality gate if already exist
      /// <para>Use this method when some quality gates are present in an issues set newer,
      /// but are not present anymore in an issues set older.</para>
      /// </summary> 
      void AddQualityGateInNewerIssuesSetOnly(IQualityGate newerQualityGate);

      /// <summary>
      /// Add a quality gate or replace it with the specified quality gate if already exist
      /// <para>Use this method when some quality gates are obsolete.</para>
      /// <para>Use this method when processing old quality gates from an issues set older,
      /// that are not processed anymore in the issues set newer.</para>
      /// </summary>
      void AddQualityGateInOlderIssuesSetOnly(IQualityGate olderQualityGate);

      /// <summary>Removes the specified quality gate from this issues set diff if the quality gate is present</summary>
      void RemoveQualityGate(IQualityGate qualityGate);
   }
}

#nullable enable
namespace NDepend.Issue {

   /// <summary>
   /// Defines a quality gate.
   /// </summary>
   public interface IQualityGate {
      /// <summary>
      /// Gets quality gate short name.
      /// For example: "Percentage of Dead Code Methods".
      /// </summary>
      string Name { get; }

      /// <summary>
      /// Gets quality gate unit.
      /// For example: "Methods", "Types", "%" or "Lines Of Code".
      /// </summary>
      string Unit { get; }
         
      /// <summary>Gets a string representing the quality gate condition.</summary>
      string QueryString { get; }

      /// <summary>
      /// Gets quality gate status. Can be <see cref="QualityGateStatus.Pass"/>. <see cref="QualityGateStatus.Warn"/> or <see cref="QualityGateStatus.Fail"/>
      /// </summary>
      QualityGateStatus Status { get; }

      /// <summary>Returns  <c>true</c> if Status is <see cref="QualityGateStatus.Pass"/>.</summary>
      bool Pass { get; }
      
      /// <summary>Returns true if Status is <see cref="QualityGateStatus.Warn"/>.</summary>
      bool Warn { get; }
         
      /// <summary>Returns true if Status is <see cref="QualityGateStatus.Fail"/>.</summary>
      bool Fail { get; }

      /// <summary>
      /// Gets the evaluated value for this quality gate.
      /// <para>Value can be null if the analysis wasn't responsive enough.</para>
      /// </summary>
      Nullable<double> Value { get; }

      /// <summary>
      /// Gets the string representation of the evaluated value for this quality gate.
      /// <para>The string can be "null" if the analysis wasn't responsive enough.</para>
      /// </summary>
      string ValueString { get; }
   
      /// <summary>Indicates if the evaluated value for this quality gate is an issue when value is high or low.</summary>
      bool MoreIsBad { get; } 

      /// <summary>The threshold that decides quality gate failure.</summary>
      double FailThreshold { get; }

      /// <summary>The threshold that decides quality gate warn.</summary>
      Nullable<double> WarnThreshold { get; }
   }
}

#nullable enable
namespace NDepend.Issue {
   /// <summary>Provider for which rule was built.</summary>
   public enum RuleProvider {
      /// <summary>
      /// The provider is code query as seen in the NDepend's query editor.
      /// </summary>
      CodeQueryRule
   }

   /// <summary>
   /// Rule definition class.
   /// </summary>
   public interface IRule  {
      /// <summary>The rule Name.</summary>
      string Name { get;}

      /// <summary>The rule ID.</summary>
      string RuleId { get;}

      /// <summary>The rule Category.</summary>
      string Category { get;}

      /// <summary>The rule Provider</summary>
      RuleProvider Provider {get;}

      /// <summary>Indicates if the rule is critical.</summary>
      bool IsCritical { get; }

      /// <summary>Get description for this rule if any.</summary>
      /// <param name="stringFormattingKind"> if stringFormattingKind = StringFormattingKind.Html, the output string is composed of valid HTML tags.</param>
      /// <param name="ruleDescription">The rule description.</param>
      /// <returns>True if the rule description is not empty.</returns>
      bool TryGetDescription(NDepend.Helpers.StringFormattingKind stringFormattingKind, out string ruleDescription);

      /// <summary>Get how to fix for this rule if any.</summary>
      /// <param name="stringFormattingKind"> if stringFormattingKind = StringFormattingKind.Html, the output string is composed of valid HTML tags.</param>
      /// <param name="ruleHowToFix">The rule how to fix.</param>
      /// <returns>True if the rule how to fix is not empty.</returns>
      bool TryGetHowToFix(NDepend.Helpers.StringFormattingKind stringFormattingKind, out string ruleHowToFix);
   }
}

#nullable enable
namespace NDepend.Issue {

   /// <summary>
   /// Interface represents for a given rule its collection of issues.
   /// </summary>
   public interface IRuleIssues  {
      /// <summary>The rule</summary>
      IRule Rule { get; }

      /// <summary>Indicates if the rule is violated</summary>
      bool IsRuleViolated { get; }

      /// <summary>Set of code elements that don't respect the rule</summary>
      NDepend.Helpers.IReadOnlyList<IIssue> Issues { get; }
   }
}

#nullable enable
namespace NDepend.Issue {
   /// <summary>Status of quality gate applied to an issues set.</summary>
   public enum QualityGateStatus {
      /// <summary>No quality gate failure and no warning happened</summary>
      Pass, 
      
      /// <summary>No quality gate failure happened but quality gate warning happened</summary>
      Warn, 
      
      /// <summary>Quality gate failure happened</summary>
      Fail
   } ;

   /// <summary>Indicate if an issue reference should be recorded or not</summary>
   public enum IssueReferenceRecord {
      /// <summary>Do not record reference</summary>
      No,

      /// <summary>Record reference</summary>
      Yes
   }
}

namespace NDepend.Path {

   /// <summary>Kind of absolute path.</summary>
   public enum AbsolutePathKind {
      /// <summary>Drive Letter path kind: eg: "C:"</summary>
      DriveLetter,
      /// <summary>UNC path kind: eg: "\\\\myServer\myDir"</summary>
       UNC
   }

   /// <summary>
   /// Represents an absolute directory path.
   /// <para>
   /// This interface inherits from IAbsolutePath, IPath and IDirectoryPath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IAbsoluteDirectoryPath with
   /// <code>
   /// IAbsoluteDirectoryPath dirPath = AbsoluteDirectoryPath.Create("C:\\myDir\\mySub");
   /// </code>
   /// </example>
   public interface IAbsoluteDirectoryPath : IDirectoryPath , IPath , IAbsolutePath  {
      /// <summary>Gets the corresponding <see cref="System.IO.DirectoryInfo"/>.</summary>
      System.IO.DirectoryInfo DirectoryInfo { get;}

      /// <summary>Get the children files path.</summary>
      NDepend.Helpers.IReadOnlyList<IAbsoluteFilePath> ChildrenFilesPath { get;}

      /// <summary>Get the children directories path.</summary>
      NDepend.Helpers.IReadOnlyList<IAbsoluteDirectoryPath> ChildrenDirectoriesPath { get;}

      /// <summary>Gets a file brother path with the specified name.</summary>
      IAbsoluteFilePath GetBrotherFileWithName(string fileName);
         
      /// <summary>Gets a directory brother path with the specified name.</summary>
      IAbsoluteDirectoryPath GetBrotherDirectoryWithName(string directoryName);

      /// <summary>Gets a file child path with the specified name.</summary>
      IAbsoluteFilePath GetChildFileWithName(string fileName);

      /// <summary>Gets directory child path with the specified name.</summary>
      IAbsoluteDirectoryPath GetChildDirectoryWithName(string directoryName);

      /// <summary>Get a relative path from the specified pivot directory.</summary>
      IRelativeDirectoryPath GetRelativePathFrom(IAbsoluteDirectoryPath pivotDirectory);

   }

   /// <summary>
   /// Represents an absolute file path.
   /// <para>
   /// This interface inherits from IAbsolutePath, IPath and IFilePath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IAbsoluteFilePath with
   /// <code>
   /// IAbsoluteFilePath filePath = AbsoluteFilePath.Create("C:\\myDir\\mySub\\myFile");
   /// </code>
   /// </example>
   public interface IAbsoluteFilePath : IFilePath , IPath , IAbsolutePath  {
      /// <summary>Get the corresponding <see cref="System.IO.FileInfo"/>.</summary>
      System.IO.FileInfo FileInfo { get; }

      /// <summary>Get a relative path from the specified pivot directory.</summary>
      IRelativeFilePath GetRelativePathFrom(IAbsoluteDirectoryPath pivotDirectory);
         
      /// <summary>Gets a file brother path with the specified name.</summary>
      new IAbsoluteFilePath GetBrotherFileWithName(string fileName);
                  
      /// <summary>Gets a directory brother path with the specified name.</summary>
      new IAbsoluteDirectoryPath GetBrotherDirectoryWithName(string directoryName);

      /// <summary>Modifies extension returns new file path.</summary>
      /// <param name="newExtension">The new extension. Must start with '.' or can be empty.</param>
      new IAbsoluteFilePath UpdateExtension(string newExtension);

   }

   /// <summary>
   /// Represents a directory path.
   /// </summary>
   public interface IDirectoryPath : IPath {
      /// <summary>Gets the directory name.</summary>
      string DirectoryName { get; }

      /// <summary>Gets a file brother path with the specified name.</summary>
      IFilePath GetBrotherFileWithName(string fileName);

      /// <summary>Gets a directory brother path with the specified name.</summary>
      IDirectoryPath GetBrotherDirectoryWithName(string directoryName);
      
      /// <summary>Gets a file child path with the specified name.</summary>
      IFilePath GetChildFileWithName(string fileName);

      /// <summary>Gets directory child path with the specified name.</summary>
      IDirectoryPath GetChildDirectoryWithName(string directoryName);
   }

   /// <summary>
   /// Represents a drive letter like "C:".
   /// </summary>
   /// <example>
   /// Instantiate an IDriveLetter with
   /// <code>
   /// IDriveLetter dl = DriveLetter.Create('C');
   /// </code>
   /// </example>
   public interface IDriveLetter {
      /// <summary>Gets the letter.</summary>
      char Letter { get; }

      /// <summary>Gets the <see cref="System.IO.DriveInfo"/>.</summary>
      System.IO.DriveInfo DriveInfo { get;}

      /// <summary>True when not equals the ojb</summary>
      bool NotEquals(object? obj);
   }

   /// <summary>
   /// Represents a path to a directory that contains at least an environment variable defined with EnvVarPath.EnvVarPrefix .
   /// <para>
   /// This interface inherits from IEnvVar, IPath and IDirectoryPath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IEnvVarDirectoryPath with
   /// <code>
   /// IEnvVarDirectoryPath dirPath = EnvVarDirectoryPath.Create("[tmp]\\myDir\\mySub");
   /// </code>
   /// </example>
   public interface IEnvVarDirectoryPath : IDirectoryPath , IPath , IEnvVarPath  {
      /// <summary>Gets the resulting path if each EnvVar is found and substitued by its value, else gets the failure reason.</summary>
      bool TryResolve(out IAbsoluteDirectoryPath pathDirectoryResolved, out string? failureReason);

      /// <summary>Gets the resulting path if each variable is found and substitued by its value.</summary>
      new EnvVarPathResolvingStatus TryResolve(out IAbsoluteDirectoryPath pathDirectoryResolved);

      /// <summary>Gets a file brother path with the specified name.</summary>
      new IEnvVarFilePath GetBrotherFileWithName(string fileName);
         
      /// <summary>Gets a directory brother path with the specified name.</summary>
      new IEnvVarDirectoryPath GetBrotherDirectoryWithName(string directoryName);
         
      /// <summary>Gets a file child path with the specified name.</summary>
      new IEnvVarFilePath GetChildFileWithName(string fileName);

      /// <summary>Gets directory child path with the specified name.</summary>
      new IEnvVarDirectoryPath GetChildDirectoryWithName(string directoryName);
   }

   /// <summary>
   /// Represents a path to a file that contains at least an environment variable that are defined with EnvVarPath.EnvVarPrefix .
   /// <para>
   /// This interface inherits from IEnvVarPath, IPath and IFilePath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IEnvVarFilePath with
   /// <code>
   /// IEnvVarFilePath filePath = EnvVarFilePath.Create("[tmp]\\myDir\\mySub\\myFile");
   /// </code>
   /// </example>
   public interface IEnvVarFilePath : IFilePath , IPath , IEnvVarPath  {
      /// <summary>Gets the resulting path if each EnvVar is found and substitued by its value, else gets the failure reason.</summary>
      bool TryResolve(out IAbsoluteFilePath pathFileResolved, out string? failureReason);

      /// <summary>Gets the resulting path if each variable is found and substitued by its value.</summary>
      new EnvVarPathResolvingStatus TryResolve(out IAbsoluteFilePath pathFileResolved);

      /// <summary>Gets a file brother path with the specified name.</summary>
      new IEnvVarFilePath GetBrotherFileWithName(string fileName);

      /// <summary>Gets a directory brother path with the specified name.</summary>
      new IEnvVarDirectoryPath GetBrotherDirectoryWithName(string directoryName);

      /// <summary>Modifies extension returns new file path.</summary>
      /// <param name="newExtension">The new extension. Must start with '.' or can be empty.</param>
      new IEnvVarFilePath UpdateExtension(string newExtension);
   }

   /// <summary>
   /// Represents a path that contains at least an environment variable defined with EnvVarPath.EnvVarPrefix .
   /// <para>
   /// This interface inherits from IPath.
   /// </para>
   /// </summary>
   /// <remarks>
   /// An environment variable is defined like "[tmp]".
   /// The '[' and ']' characters can be changed via EnvVarPath.EnvVarPrefix and 
   /// EnvVarPath.EnvVarSuffix static properties
   /// </remarks>
   public interface IEnvVarPath  : IPath {
      /// <summary>Gets the resulting path if each EnvVar is found and substitued by its value, else gets the failure reason.</summary>
      bool TryResolve(out IAbsolutePath pathResolved, out string? failureReason);

      /// <summary>Gets the resulting path if each variable is found and substitued by its value.</summary>
      EnvVarPathResolvingStatus TryResolve(out IAbsolutePath pathResolved);

      /// <summary>Gets the environment variable part of the path.</summary>
      string EnvVar { get;}

      /// <summary>Gets the parent directory path.</summary>
      new IEnvVarDirectoryPath ParentDirectoryPath {get;}

   }

   /// <summary>
   /// Represents a file path.
   /// </summary>
   public interface IFilePath : IPath {
      /// <summary>Gets the filename with extension.</summary>
      string FileName{ get; }
         
      /// <summary>Gets the filename without extension.</summary>
      string FileNameWithoutExtension{ get; }
         
      /// <summary>Gets the extension.</summary>
      string FileExtension{ get; }
         
      /// <summary>Indicates if the file path has the specified extension.</summary>
      /// <param name="extension">The extension. Must start with '.' or can be empty.</param>
      /// <returns>True if parameter extension is not null and the file extension (case insensitive) equals the parameter.</returns>
      bool HasExtension(string extension);
         
      /// <summary>Gets a file brother path with the specified name.</summary>
      IFilePath GetBrotherFileWithName(string fileName);
         
      /// <summary>Gets a directory brother path with the specified name.</summary>
      IDirectoryPath GetBrotherDirectoryWithName(string directoryName);
         
      /// <summary>Modifies extension returns new file path.</summary>
      /// <param name="newExtension">The new extension. Must start with '.' or can be empty.</param>
      IFilePath UpdateExtension(string newExtension);
   }
   
   /// <summary>
   /// Represents a path which is an absolute, relative, file or directory path
   /// possibly containing environment variables or variables.
   /// </summary>
   public interface IPath {
      /// <summary>Indicates if the path is absolute.</summary>
      bool IsAbsolutePath  { get; }

      /// <summary>Indicates if the path is a relative path.</summary>
      bool IsRelativePath { get; }

      /// <summary>Indicates if the path contains at least an environment variable value that are defined with EnvVarPath.EnvVarPrefix .</summary>
      bool IsEnvVarPath { get; }

      /// <summary>Indicates if the path contains at least an variable that are defined with VariablePrefix .</summary>
      bool IsVariablePath { get; }

      /// <summary>Indicates if the path is a directory path.</summary>
      bool IsDirectoryPath { get; }

      /// <summary>Indicates if the path is a file path.</summary>
      bool IsFilePath  { get; }

      /// <summary>Provides information about the path: Absolute or Relative or EnvVarPath or VariablePath. A path cannot mix these different modes.</summary>
      PathMode PathMode  { get; }

      /// <summary>Gets the parent directory path.</summary>
      IDirectoryPath? ParentDirectoryPath { get; }

      /// <summary>Indicates if the parent directory of this path is parentDirectory.</summary>
      bool IsChildOf(IDirectoryPath parentDirectory);

      /// <summary>Indicates if the actual path has a parent directory path.</summary>
      bool HasParentDirectory { get; }

      /// <summary>Indicates if the path is not equals the specified object.</summary>
      bool NotEquals(object? obj);
   }

   /// <summary>
   /// Represents a relative directory path.
   /// <para>
   /// This interface inherits from IRelativePath, IPath and IDirectoryPath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IRelativeDirectoryPath with
   /// <code>
   /// IRelativeDirectoryPath dirPath = RelativeDirectoryPath.Create("myDir\\mySub");
   /// </code>
   /// </example>
   public interface IRelativeDirectoryPath : IDirectoryPath , IPath , IRelativePath  {
      /// <summary>Gets a file brother path with the specified name.</summary>
      new IRelativeFilePath GetBrotherFileWithName(string fileName);
         
      /// <summary>Gets a directory brother path with the specified name.</summary>
      new IRelativeDirectoryPath GetBrotherDirectoryWithName(string directoryName);
         
      /// <summary>Gets a file child path with the specified name.</summary>
      new IRelativeFilePath GetChildFileWithName(string fileName);

      /// <summary>Gets directory child path with the specified name.</summary>
      new IRelativeDirectoryPath GetChildDirectoryWithName(string directoryName);

      /// <summary>Get an absolute path from the specified directory.</summary>
      /// <exception cref="System.ArgumentException">When the parameter pivotDirectory is not an absolute a path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      IAbsoluteDirectoryPath GetAbsolutePathFrom(IAbsoluteDirectoryPath pivotDirectory);
   }

   /// <summary>
   /// Represents a relative file path.
   /// <para>
   /// This interface inherits from IRelativePath, IPath and IFilePath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IRelativeFilePath with
   /// <code>
   /// IRelativeFilePath filePath = RelativeFilePath.Create("myDir\\mySub\\myFile");
   /// </code>
   /// </example>
   public interface IRelativeFilePath : IFilePath , IPath , IRelativePath  {
      /// <summary>Gets a file brother path with the specified name.</summary>
      new IRelativeFilePath GetBrotherFileWithName(string fileName);
         
      /// <summary>Gets a directory brother path with the specified name.</summary>
      new IRelativeDirectoryPath GetBrotherDirectoryWithName(string directoryName);

      /// <summary>Modifies extension returns new file path.</summary>
      /// <param name="newExtension">The new extension. Must start with '.' or can be empty.</param>
      new IRelativeFilePath UpdateExtension(string newExtension);

      /// <summary>Get an absolute path from the specified directory.</summary>
      /// <exception cref="System.ArgumentException">When the parameter pivotDirectory is not an absolute a path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      IAbsoluteFilePath GetAbsolutePathFrom(IAbsoluteDirectoryPath pivotDirectory);
   }

   /// <summary>
   /// Represents a relative path.
   /// </summary>
   public interface IRelativePath : IPath {
      /// <summary>Get an absolute path from the specified directory.</summary>
      /// <exception cref="System.ArgumentException">When the parameter pivotDirectory is not an absolute a path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      IAbsolutePath GetAbsolutePathFrom(IAbsoluteDirectoryPath pivotDirectory);
         
      /// <summary>Indicates if an absolute path can be built from the specified absolute directory.</summary>
      /// <returns>false if the pivotDirectory is null or if pivotDirectory is not an absolute path, or if a PathTooLongException happens when building the absolute path.</returns>
      /// <example>Build a relative path and ask for the corresponding absolute path with a pivot directory that is not absolute:
      /// <code>
      /// IRelativePath relativePath = RelativePath.Create("SubDir\MyFile.xml");
      /// if (relativePath.CanGetAbsolutePathFrom(AbsoluteDirectoryPath.Create(Directory.GetCurrentDirectory())))
      ///    Console.WriteLine("This is true: " + relativePath.GetAbsolutePathFrom(AbsoluteDirectoryPath.Create(Directory.GetCurrentDirectory())));
      /// else
      ///    Console.WriteLine("This never happens!");
      /// </code>
      /// </example>
      bool CanGetAbsolutePathFrom(IAbsoluteDirectoryPath pivotDirectory);
      
      /// <summary>Indicates if an absolute path can be built from the specified absolute directory.</summary>
      /// <returns>false if the pivotDirectory is null or if pivotDirectory is not an absolute path, or if a PathTooLongException happens when building the absolute path.</returns>
      /// <example>Build a relative path and ask for the corresponding absolute path with a pivot directory that is not absolute:
      /// <code>
      /// IRelativePath relativePath = RelativeFilePath.Create("SubDir\MyFile.xml");
      /// if (relativePath.CanGetAbsolutePathFrom(AbsoluteDirectoryPath.Create(Directory.GetCurrentDirectory())))
      ///    Console.WriteLine("This is true: " + relativePath.GetAbsolutePathFrom(AbsoluteDirectoryPath.Create(Directory.GetCurrentDirectory())));
      /// else
      ///    Console.WriteLine("This never happens!");
      /// </code>
      /// </example>
      bool CanGetAbsolutePathFrom(IAbsoluteDirectoryPath pivotDirectory, out string failureReason);
      
      /// <summary>Gets the parent directory path.</summary>
      IRelativeDirectoryPath ParentDirectoryPath {get;}

   }

   /// <summary>
   /// Represents a path to a directory that contains at least a variable that are defined with VariablePath.VariablePrefix .
   /// <para>
   /// This interface inherits from IVariable, IPath and IDirectoryPath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IVariableDirectoryPath with
   /// <code>
   /// IVariableDirectoryPath dirPath = VariableDirectoryPath.Create("$tmp\\myDir\\mySub");
   /// </code>
   /// </example>
   public interface IVariableDirectoryPath : IDirectoryPath , IPath , IVariablePath  {
      /// <summary>Gets the resulting absolute directory path if each variable is found and substitued by its value.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      VariablePathResolvingStatus TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsoluteDirectoryPath pathDirectoryResolved);
         
      /// <summary>Gets the resulting absolute directory path if each variable is found and substitued by its value.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      VariablePathResolvingStatus TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsoluteDirectoryPath pathDirectoryResolved, out NDepend.Helpers.IReadOnlyList<string>? unresolvedVariables);

      /// <summary>Gets the resulting absolute directory path if each variable is found and substitued by its value.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      bool TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsoluteDirectoryPath pathDirectoryResolved, out string? failureReason);

      /// <summary>Gets a file brother path with the specified name.</summary>
      new IVariableFilePath GetBrotherFileWithName(string fileName);
         
      /// <summary>Gets a directory brother path with the specified name.</summary>
      new IVariableDirectoryPath GetBrotherDirectoryWithName(string directoryName);
         
      /// <summary>Gets a file child path with the specified name.</summary>
      new IVariableFilePath GetChildFileWithName(string fileName);

      /// <summary>Gets directory child path with the specified name.</summary>
      new IVariableDirectoryPath GetChildDirectoryWithName(string directoryName);
   }

   /// <summary>
   /// Represents a path to a file that contains at least a variable that are defined with VariablePath.VariablePrefix .
   /// <para>
   /// This interface inherits from IVariablePath, IPath and IFilePath.
   /// </para>
   /// </summary>
   /// <example>
   /// Instantiate an IVariableFilePath with
   /// <code>
   /// IVariableFilePath filePath = VariableFilePath.Create("$tmp\\myDir\\mySub\\myFile");
   /// </code>
   /// </example>
   public interface IVariableFilePath : IFilePath , IPath , IVariablePath  {
      /// <summary>Gets the resulting absolute file path if each variable is found and substitued by its value.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      VariablePathResolvingStatus TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsoluteFilePath pathFileResolved);
         
      /// <summary>Gets the resulting absolute file path if each variable is found and substitued by its value.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      VariablePathResolvingStatus TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsoluteFilePath pathFileResolved, out NDepend.Helpers.IReadOnlyList<string>? unresolvedVariables);

      /// <summary>Gets the resulting absolute file path if each variable is found and substitued by its value.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      bool TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsoluteFilePath pathFileResolved, out string? failureReason);

      /// <summary>Gets a file brother path with the specified name.</summary>
      new IVariableFilePath GetBrotherFileWithName(string fileName);
         
      /// <summary>Gets a directory brother path with the specified name.</summary>
      new IVariableDirectoryPath GetBrotherDirectoryWithName(string directoryName);
         
      /// <summary>Modifies extension returns new file path.</summary>
      /// <param name="newExtension">The new extension. Must start with '.' or can be empty.</param>
      new IVariableFilePath UpdateExtension(string newExtension);
   }

   /// <summary>
   /// Represents a path that contains at least a variable that are defined with VariablePath.VariablePrefix .
   /// <para>
   /// This interface inherits from IPath.
   /// </para>
   /// </summary>
   /// <remarks>
   /// A variable is defined like "$tmp".
   /// The '$' character symbol can be changed with VariablePath.VariablePrefix .
   /// </remarks>
   public interface IVariablePath : IPath {
      /// <summary>Gets the resulting path if all the path variables from this path can be resolved.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      VariablePathResolvingStatus TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsolutePath pathResolved);

      /// <summary>Gets the resulting path if all the path variables from this path can be resolved.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      VariablePathResolvingStatus TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsolutePath pathResolved, out NDepend.Helpers.IReadOnlyList<string>? unresolvedVariables);

      /// <summary>Gets the resulting path if all the path variables from this path can be resolved.</summary>
      /// <exception cref="System.ArgumentException">when a variable value is not an absolute path.</exception>
      /// <exception cref="System.IO.PathTooLongException">Will be raised by framework method <see cref="System.IO.Path.GetFullPath"/>. From MSDN:
      /// \\?\ paths can have maximum length of approximately 32,000 characters.
      /// Normal paths, which are limited to MAX_PATH characters (256).
      /// An arbitrary limit total path length of 247 for directory paths (not including the drive and trailing backslash),
      /// The total length of the file path need to be less than 256 characters. Actually the .NET classes will throws a PathTooLongException when you pass file path to it which has more than 247 characters.</exception>
      bool TryResolve(IEnumerable<KeyValuePair<string, string>> variablesValues, out IAbsolutePath pathResolved, out string? failureReason);

      /// <summary>Gets the variable prefix.</summary>
      string PrefixVariable { get;}

      /// <summary>Get all the variables in this variable path. For example for the C:\$(projDir)\src the result is projDir.</summary>
      NDepend.Helpers.IReadOnlyList<string> AllVariables { get;}

      /// <summary>Gets the parent directory path.</summary>
      new IVariableDirectoryPath ParentDirectoryPath {get;}

   }
   
   /// <summary>The path mode.</summary>
   /// <seealso cref="IPath.PathMode"/>
   public enum PathMode {
      /// <summary>Absolute path mode.</summary>
      Absolute,

      /// <summary>Relative path mode.</summary>
      Relative,

      /// <summary>EnvVar path mode.</summary>
      EnvVar,

      /// <summary>Variable path mode.</summary>
      Variable
   }

   /// <summary>Describles the status of IVariablePath.TryResolve(...)</summary>
   public enum VariablePathResolvingStatus {
      /// <summary>Resolving was a success</summary>
      Success,

      /// <summary>The variable could not be resolved.</summary>
      ErrorUnresolvedVariable,

      /// <summary>The variable is resolved but the resulting path could not be converted to an absolute path.</summary>
      ErrorVariableResolvedButCannotConvertToAbsolutePath
   }

   /// <summary>Describles the status of IEnvVarPath.TryResolve(out IAbsolutePath pathResolved)</summary>
   /// <seealso cref="IEnvVarPath.TryResolve(out IAbsolutePath)"/>
   public enum EnvVarPathResolvingStatus {
      /// <summary>Resolving was a success</summary>
      Success, 

      /// <summary>The environment variable could not be resolved.</summary>
      ErrorUnresolvedEnvVar,

      /// <summary>The environment variable is resolved but the resulting path could not be converted to an absolute path.</summary>
      ErrorEnvVarResolvedButCannotConvertToAbsolutePath
   }
}

#nullable enable
namespace NDepend.Project {
   /// <summary>Analysis result selection mode</summary>
   public enum BaselineAnalysisResultMode : byte {
      /// <summary>Compare against most recent analysis result</summary>
      MostRecentAnalysisResultAvailable = 0,

      /// <summary>Compare against the analysis result created N days ago</summary>
      NDaysAgoAnalysisResult = 1,

      /// <summary>Compare against particular analysis result</summary>
      ParticularAnalysisResult = 2
   }

   /// <summary>Analysis baseline selection mode</summary>
   public enum BaselineProjectMode : byte {
      /// <summary>No comparison</summary>
      DontCompare = 0,

      /// <summary>Compare against current project</summary>
      CurrentProject = 1,

      /// <summary>Compare against selected other project</summary>
      AnotherProject = 2
   }

   /// <summary>Represents a GraphXML file reference in a project file.</summary>
   public interface IGraphFileRef  {
      /// <summary>The GraphXML file path.</summary>
      NDepend.Path.IFilePath Path {get;}
   }

   /// <summary>Represents a project stored in a project file.</summary>
   public interface IProject {
      /// <summary>Get the project properties.</summary>
      IProjectProperties Properties { get; }

      /// <summary>Get the project analyzed code.</summary>
      IProjectCodeToAnalyze CodeToAnalyze { get;}

      /// <summary>Get the project report settings.</summary>
      IProjectReport Report { get; }

      /// <summary>Get the project compare setting during analysis.</summary>
      IProjectBaseline BaselineDuringAnalysis { get; }

      /// <summary>Get the project compare setting for UI.</summary>
      IProjectBaseline BaselineInUI { get; }

      /// <summary>Get the project test coverage settings.</summary>
      IProjectCoverage Coverage { get; }

      /// <summary>Get the project design validation settings.</summary>
      IProjectDesignValidation DesignValidation { get; }

      /// <summary>Get the project external tool settings.</summary>
      IProjectExternalTools ExternalTools { get; }

      /// <summary>Get the project trend settings.</summary>
      IProjectTrend Trend { get; }

      /// <summary>Get historic analysis results settings.</summary>
      IProjectHistoricAnalysisResult HistoricAnalysisResult { get; }

      /// <summary>Get the project warning suppression.</summary>
      IProjectDisabledWarnings DisabledWarnings { get; }

      /// <summary>Get the project sources files rebasing.</summary>
      IProjectSourceFilesRebasing SourceFilesRebasing { get; }

      /// <summary>Get the project code queries.</summary>
      IProjectCodeQueries CodeQueries { get; }

      /// <summary>Get the project rule files.</summary>
      IProjectRuleFiles RuleFiles { get; }

      /// <summary>Get the project graph files.</summary>
      IProjectGraphFiles GraphFiles { get; }

      /// <summary>The debt calculation rule parameters.</summary>
      IProjectDebtSettings DebtSettings { get; }

      /// <summary>Get the project path variables.</summary>
      IProjectPathVariables PathVariables { get; }

      /// <summary>Gets ProjectRef </summary>
      IProjectRef GetProjectRef(DateTime dateLastTouched);

      /// <summary>Raised when a project's setting has changed but the project file wasn't saved.</summary>
      event Action<IProject, ProjectSettings> SettingsChanged;

   }

   /// <summary>Project baseline settings</summary>
   public interface IProjectBaseline {
      /// <summary>The baseline selection mode:</summary>  
      BaselineProjectMode ProjectMode { get; set; }

      /// <summary>The analysis result selection mode</summary>
      BaselineAnalysisResultMode AnalysisResultMode { get; set; }

      /// <summary>Analysis result created N days ago.</summary>
      uint AnalysisResultCreatedNDaysAgo { get; set; }

      /// <summary>The other project file path.</summary>
      NDepend.Path.IFilePath OtherProjectFilePath { get; set; }

      /// <summary>The particular analysis result file path.</summary>
      NDepend.Path.IFilePath ParticularAnalysisResultFilePath { get; set; }

      /// <summary>Get the project compare settings description.</summary>
      string GetBaselineSettingsDescription();
   }

   /// <summary>Project code queries.</summary>
   public interface IProjectCodeQueries {
      /// <summary>Gets or sets the group of code queries.</summary>
      NDepend.CodeQuery.IGroup CodeQueriesSet { get; set; }

      /// <summary>Set the default metrics queries.</summary>
      void SetDefaultCodeQueries();

      /// <summary>Indicates if these rules are active or not.</summary>
      bool AreActive { get; set; }   
   }

   /// <summary>Gets Project analyzed codebase.</summary>
   public interface IProjectCodeToAnalyze {
      /// <summary>Get application projects name and path.</summary>
      NDepend.Helpers.IReadOnlyList<string> ApplicationProjectsNames { get; }

      /// <summary>Get third party projects name and path.</summary>
      NDepend.Helpers.IReadOnlyList<string> ThirdPartyProjectsNames { get; }

      /// <summary>Gets the read-only list of exclusions in use to avoid analyzing some assemblies.</summary>
      NDepend.Helpers.IReadOnlyList<string> Excludes { get;}

      /// <summary>Add an exclusion.</summary>
      void AddExclude(string exclude);

      /// <summary>Remove an exclusion.</summary>
      void RemoveExclude(string exclude);

      /// <summary>Get absolute paths and relative paths from the list of assemblies file absolute paths.</summary>
      NDepend.Helpers.IReadOnlyList<NDepend.Path.IDirectoryPath> Directories{ get;}

      /// <summary>Get absolute paths from the list of assemblies file absolute paths.</summary>
      NDepend.Helpers.IReadOnlyList<NDepend.Path.IAbsoluteDirectoryPath> DirectoriesAbsolute{ get;}

      /// <summary>Set the application projects </summary>
      void SetApplicationProjects(IEnumerable<NDepend.Path.IAbsoluteFilePath> assembliesPath);

      /// <summary>Set the application folders .</summary>
      void SetApplicationFolders(IEnumerable<string> assembliesPath);
   }

   /// <summary>Test coverage settings.</summary>
   public interface IProjectCoverage {
      /// <summary>Add file path to coverage file. Return false if file path is null, or already added.</summary>
      bool AddCoverageFile(NDepend.Path.IFilePath coverageFilePath);

      /// <summary>Remove file path from coverage file. Return false if file path is null, or not already added.</summary>
      bool RemoveCoverageFile(NDepend.Path.IFilePath coverageFilePath);

      /// <summary>Gets a read-only list of file path to coverage file.</summary>
      NDepend.Helpers.IReadOnlyList<NDepend.Path.IFilePath> CoverageFiles { get; }
      
      /// <summary>Path to directory containing coverage files.</summary>
      NDepend.Path.IDirectoryPath? CoverageDir { get; set; }

      /// <summary>Uncoverable attribute.</summary>
      string? UncoverableAttribute { get; set; }

      /// <summary>Get the test coverage settings description.</summary>
      string GetCoverageDescription();
   }

   /// <summary>Debt settings.</summary> 
   public interface IProjectDebtSettings:ISettingsStorage  {
      /// <summary>Enclose debt settings.</summary>
      TechnicalDebt.DebtSettings Values { get; set; }
   }

   /// <summary>Code design validation by UML diagrams.</summary>
   public interface IProjectDesignValidation {
      /// <summary>Add file path to uml file. Return false if file path is null, already added.</summary>
      bool AddUMLFile(NDepend.Path.IFilePath coverageFilePath);

      /// <summary>Remove file path from uml file. Return false if file path is null, not already added.</summary>
      bool RemoveUMLFile(NDepend.Path.IFilePath coverageFilePath);

      /// <summary>Gets a read-only list of file path to UML files.</summary>
      NDepend.Helpers.IReadOnlyList<NDepend.Path.IFilePath> UMLFiles { get; }

      /// <summary>UML options that should be used.</summary>
      UMLSections UMLSectionsEnabled { get; set; }

      /// <summary>Get the UML settings description.</summary>
      string GetUMLDescription();
   }

   /// <summary>Warnings that have been disabled.</summary>
   public interface IProjectDisabledWarnings {
      /// <summary>Gets a read-only list of warning ids.</summary>
      NDepend.Helpers.IReadOnlyList<string> WarningsDisabled { get; set; }
   }

   /// <summary>Integration external tools such as PMD CheckStyle or FindBug.</summary>
   public interface IProjectExternalTools {
      /// <summary>Add file path to file produced by an external tool. Return false if file path is null, already added.</summary>
      bool AddExternalToolFile(NDepend.Path.IFilePath externalToolFilePath);

      /// <summary>Remove file path from file produced by an external tool. Return false if file path is null, not already added.</summary>
      bool RemoveExternalToolFile(NDepend.Path.IFilePath externalToolFilePath);

      /// <summary>Gets a read-only list of file path to files produced by external tools.</summary>
      NDepend.Helpers.IReadOnlyList<NDepend.Path.IFilePath> ExternalToolsFiles { get; }

      /// <summary>Get description for this setting.</summary>
      string GetExternalToolsDescription();

      /// <summary>True if PMD external tool is enabled.</summary>
      bool IsPMDEnabled();

      /// <summary>Enable/disable PMD external tool.</summary>
      void EnablePMD(bool isenabled);

      /// <summary>True if CheckStyle external tool is enabled.</summary>
      bool IsCheckStyleEnabled();

      /// <summary>Enable/disable CheckStyle external tool.</summary>
      void EnableCheckStyle(bool isenabled);

      /// <summary>True if FindBug external tool is enabled.</summary>
      bool IsFindBugEnabled();

      /// <summary>Enable/disable FindBug external tool.</summary>
      void EnableFindBug(bool isenabled);
   }

   /// <summary>Encapsulates settings of the project's graph files. </summary>
   public interface IProjectGraphFiles {
      /// <summary>Gets a set of all GraphXML file reference.</summary>
      NDepend.Helpers.IReadOnlyList<IGraphFileRef> GraphFilesRef { get; }

      /// <summary>Add graph file if it is not null and isn't already added, return true if done.</summary>
      bool TryAdd(NDepend.Path.IFilePath filePath);

      /// <summary>Change the path of a graph file reference, return true if done.</summary>
      bool TryChangeGraphFileRefPath(NDepend.Path.IFilePath filePathOld, NDepend.Path.IFilePath filePathNew);

      /// <summary>Remove graph file if file path is equal, return true if done.</summary>
      bool TryRemove(NDepend.Path.IFilePath filePath);
   }

   /// <summary>Historic analysis result settings.</summary>
   public interface IProjectHistoricAnalysisResult {
      /// <summary>Indicates if/how results should be persisted to disk in order to support trend analysis.</summary>
      LogRecurrence PersistRecurrence { get; set; }
      
      /// <summary>If true, use CustomHistoricAnalysisResultDirectory to persist analysis result and support trend analysis.<br/>If false, use the default directory.</summary>
      bool UseCustomHistoricAnalysisResultDirectory { get; set; } 

      /// <summary>Base directory for historic analysis results.</summary>
      NDepend.Path.IDirectoryPath? CustomHistoricAnalysisResultDirectory { get; set; } 

      /// <summary>Gets the .ndar files absolute directory path</summary>
      NDepend.Path.IAbsoluteDirectoryPath HistoricAnalysisResultDirectory { get; }

      /// <summary>Get description for this value.</summary>
      string GetHistoricAnalysisResultSettingsDescription();
   }

   /// <summary>Project manager.</summary>
   public interface IProjectManager {
      /// <summary>Load project from a given file path.</summary>
      IProject LoadProject(NDepend.Path.IAbsoluteFilePath projectFilePath);

      /// <summary>Save the Project.</summary>
      void SaveProject(IProject project);

      /// <summary>Gets the most recent used projects.</summary>
      NDepend.Helpers.IReadOnlyList<IProjectRef> GetMostRecentlyUsedProjects();

      /// <summary>Create a blank (project file not saved on disk) project.</summary>
      IProject CreateBlankProject(NDepend.Path.IAbsoluteFilePath projectFilePath, string projectName);

      /// <summary>Create a temporary (project file not saved on disk) project from a collection of assemblies absolute paths.</summary>
      IProject CreateTemporaryProject(ICollection<NDepend.Path.IAbsoluteFilePath> applicationProjects, TemporaryProjectMode temporaryProjectMode);

      /// <summary>Open dialog to Add/Remove from an application assemblies path.</summary>
      bool ShowDialogSelectProjects(IntPtr ownerWindowHandle, out ICollection<NDepend.Path.IAbsoluteFilePath> applicationProjects);

      /// <summary>Open dialog to Add/Remove from an application assemblies path.</summary>
      bool ShowDialogSelectProjects(IntPtr ownerWindowHandle, ICollection<NDepend.Path.IAbsoluteFilePath> applicationProjectsIn, out ICollection<NDepend.Path.IAbsoluteFilePath> applicationProjectsOut);

      /// <summary>Open dialog to Select one project.</summary>
      bool ShowDialogChooseAnExistingProject(IntPtr ownerWindowHandle, out IProject? project);
   }

   /// <summary>Encapsulates settings of the project's path variables.</summary>
   public interface IProjectPathVariables {
      /// <summary>Gets a set of path variable defined in the project file.</summary>
      NDepend.Helpers.IReadOnlyList<GalveNo.GUI.Settings.PathVariable> PathVariables { get; }

      /// <summary>Gets path variable value if it exists, return true if path variable exists.</summary>
      bool TryGetPathVariableValue(string pathVariableName, out string? pathVariableValue);

      /// <summary>Add path variable if path variable value is not null and doesn't already exist, return true if done.</summary>
      bool TryAdd(string pathVariableName, string pathVariableValue);

      /// <summary>Rename path variable if path variable exists, return true if done.</summary>
      bool TryChangeName(string oldPathVariableName, string newPathVariableName);

      /// <summary>Change path variable value if path variable already exists, return true if done.</summary>
      bool TryChangeValue(string pathVariableName, string newPathVariableValue);

      /// <summary>Remove path variable if it already exists, return true if done.</summary>
      bool TryRemove(string pathVariableName);
   }

   /// <summary>Project properties.</summary>
   public interface IProjectProperties {
      /// <summary>The project name.</summary>
      string Name { get; set; }

      /// <summary>The output directory.</summary>
      NDepend.Path.IDirectoryPath OutputDir { get; set; }

      /// <summary>The project file path, can be null if the project isn't save on disk.</summary>
      NDepend.Path.IAbsoluteFilePath FilePath { get; set; }

      /// <summary>The temporary project mode.</summary>
      TemporaryProjectMode TemporaryProjectMode{ get; }

      /// <summary>True to keep xml analysis result file</summary>
      bool KeepXmlFiles { get; set; }

      /// <summary>True to merge code generated by compilers</summary>
      bool MergeCodeGeneratedByCompiler { get; set; }

      /// <summary>Product's version that has written the project file.</summary>
      System.Version ProjectFileWrittenByProductVersion { get; }

      /// <summary>True to zip source files </summary>
      bool ZipSourceFiles { get; set; }
   }

   /// <summary>Project Reference.</summary>
   public interface IProjectRef {
      /// <summary>The project name property.</summary>
      string ProjectName { get; }

      /// <summary>The project file path.</summary>
      NDepend.Path.IAbsoluteFilePath ProjectFilePath { get; }

      /// <summary>Date Project file was last touched.</summary>
      DateTime DateLastTouched { get; }

      /// <summary>The temporary project mode.</summary>
      TemporaryProjectMode TemporaryProjectMode { get; }

      /// <summary>Load the Project. </summary>
      IProject? Load();
   }

   /// <summary>Report settings.</summary>
   public interface IProjectReport {
      /// <summary>The computed report file path.</summary>
      NDepend.Path.IAbsoluteFilePath ReportFilePath { get; }

      /// <summary>The report format.</summary>
      ReportFormat ReportFormat { get; set; }

      /// <summary>The HTML/Xml report sections.</summary>
      ReportSections ReportSectionsEnabled { get; set; }

      /// <summary>The report xsl, visualization style sheet, file path.</summary>
      NDepend.Path.IFilePath? ReportXslPath { get; set; }

      /// <summary>The report options flags.</summary>
      ReportOptionsFlags ReportOptionsFlags { get; set; }
   }

   /// <summary>Project resolving error.</summary>
   public interface IProjectResolvingError {
      /// <summary>The project name.</summary>
      string ProjectName { get; }

      /// <summary>The project error description.</summary>
      string ErrorDescription { get;}
   }

   /// <summary>Encapsulates settings of the project's rule files.</summary>
   public interface IProjectRuleFiles {
      /// <summary>Gets a set of all Rule file reference.</summary>
      NDepend.Helpers.IReadOnlyList<IRuleFileRef> RuleFilesRef { get; }

      /// <summary>Add rule file if it is not null and isn't already added, return true if done.</summary>
      bool TryAdd(NDepend.Path.IFilePath filePath, bool active);

      /// <summary>Change the activation of a rule file reference, return true if done.</summary>
      bool TryChangeRuleFileRefActivation(NDepend.Path.IFilePath filePath, bool active);

      /// <summary>Change the path of a rule file reference, return true if done.</summary>
      bool TryChangeRuleFileRefPath(NDepend.Path.IFilePath filePathOld, NDepend.Path.IFilePath filePathNew);

      /// <summary>Remove rule file if file path is equal, return true if done.</summary>
      bool TryRemove(NDepend.Path.IFilePath filePath);
   }

   /// <summary>Project settings for source rebasing.</summary>
   public interface IProjectSourceFilesRebasing {
      /// <summary>Rebasing source file path from.</summary>
      NDepend.Path.IAbsoluteDirectoryPath? FromPath { get; set; }
      
      /// <summary>Rebasing source file path to.</summary>
      NDepend.Path.IAbsoluteDirectoryPath? ToPath { get; set; }
   }

   /// <summary>Trend settings.</summary>
   public interface IProjectTrend {
      /// <summary>If true, use CustomLogRecurrence and CustomLogLabel as trend settings.<br/>If false, use the default values.</summary>
      bool UseCustomLogFrequencyAndLabelValues { get; set; }

      /// <summary>Frequency to persist metrics trend.</summary>
      LogRecurrence CustomLogRecurrence { get; set; }

      /// <summary>Label identifying an analysis in trend history.</summary>
      TrendMetricsLogLabel CustomLogLabel { get; set; }

      /// <summary>If true, use CustomTrendStoreDirectory to store trend settings.<br/>If false, use the default directory.</summary>
      bool UseCustomTrendStoreDirectory { get; set; }

      /// <summary>Base directory that will contain a trend folder.</summary>
      NDepend.Path.IDirectoryPath? CustomTrendStoreDirectory { get; set; }

      /// <summary>Gets the custom directory for trend store or the default directory.</summary>
      NDepend.Path.IAbsoluteDirectoryPath TrendStoreDirectory{get;}

      /// <summary>Get description for this setting.</summary>
      string GetTrendMetricsSettingsDescription(LogRecurrence defaultLogRecurrence, TrendMetricsLogLabel defaultLogLabel);

      /// <summary>Gets a set of CharSetting.</summary>
      NDepend.Helpers.IReadOnlyList<ChartSettings> ChartsSettings { get; set; }
   }

   /// <summary>Encapsulates a code rule file path.</summary>
   public interface IRuleFileRef {
      /// <summary>The rule file path.</summary>
      NDepend.Path.IFilePath Path {get;}

      /// <summary>True if the rule file path is used during an analysis.</summary>
      bool IsActive { get;}
   }
}
