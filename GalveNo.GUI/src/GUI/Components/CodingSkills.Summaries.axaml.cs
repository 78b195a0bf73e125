/*
 * Builds the rich-text summaries shown by the CodingSkills control. Four public methods each
 * return a list of Avalonia inlines for implementation, design, coverage and documentation; the
 * inlines are text runs, line breaks and the results of CreateNumberBadge. Each method reads
 * occurrence counts of named queries from m_MainWindow's ConfigSettings, treating a missing query
 * as zero, and takes totals from the CCApplication instance. It then picks one localized sentence
 * per section by comparing those totals against fixed thresholds. As a side effect, the
 * implementation, design and documentation methods record issue totals in NbImplIssues,
 * m_NbDesignIssues and m_NbDocIssues. A private helper builds a clickable text element that opens
 * a URL through the operating system.
 */
using Avalonia.Controls;
using GalveNo.CodeModel;
using static System.Net.Mime.MediaTypeNames;
using GalveNo.Helpers;
using Avalonia.Media;
using Avalonia;
using Avalonia.Controls.Documents;
using System.Diagnostics;
using System;
using System.Collections.Generic;
using GalveNo.API.Localization;
using System.Reflection.Metadata.Ecma335;

namespace GalveNo.GUI.Components
{
    public partial class CodingSkills : UserControl
    {
        /// <summary>
        /// Produces five numbered sections: maintainability, code smells, rules compliance,
        /// technical debt and naming conventions. Two line breaks separate the sections and the
        /// last one ends with a single break. The null-forgiving operator on m_MainWindow performs
        /// no check, so the window must be set before this is called or the first lookup throws
        /// NullReferenceException.
        /// </summary>
        public List<Inline> GetCodeImplementationSummary()
        {
            List<Inline> implementationSummary = [];
            // Method and type counts are read once here and reused by both the rules-compliance
            // tolerance and the naming percentage further down.
            int nbMethods = CCApplication.GetInstance().NbMethods;
            int nbTypes = CCApplication.GetInstance().NbTypes;

            // Maintainability section
            int nbHardlyMaintainableMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Hardly Maintainable Methods")?.NbOccurences ?? 0;
            // Like every lookup in this file, a name that GetQueryByName does not resolve yields
            // null, and ?? 0 turns it into a zero count. A name that matches no query therefore
            // lowers the totals rather than throwing.
            int nbPartiallMaintainableMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Partially Maintainable Methods")?.NbOccurences ?? 0;
            // Adds to NbImplIssues with += instead of assigning it. The property ends up holding
            // its prior value plus the maintainability, naming and smell counts gathered in this
            // method.
            NbImplIssues += nbHardlyMaintainableMethods + nbPartiallMaintainableMethods;
            
            // Code Conventions section
            int fieldVioNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Fields naming issues")?.NbOccurences ?? 0;
            int methodsVioNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Methods naming issues")?.NbOccurences ?? 0;
            int typesVioNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Types naming issues")?.NbOccurences ?? 0;
            // These three naming counts are also summed again for the percentage in the naming
            // section.
            NbImplIssues += fieldVioNbOccurences + methodsVioNbOccurences + typesVioNbOccurences;

            // Technical Debt calculation
            string debtTime = CCApplication.GetInstance().TechnicalDebt.ToString();       
            // The rating string is only compared against "A", "B" and "C" later. Any other value,
            // including null, lands in the high-debt branch because string equality with null is
            // simply false.
            string debtLevel = CCApplication.GetInstance().DebtRating;


            implementationSummary.Add(CreateNumberBadge(1));
            implementationSummary.Add(new Run(Localization.Loc("Maintainability:") + " "));
            // An index of 80 or more starts with "Good overall." and may append one extra run.
            // Example: index 85 with 12 hardly maintainable methods adds a yellow-highlighted
            // warning. Index 85 with 3 hardly and 2 partially maintainable methods adds " Some
            // methods could be improved.", and with 0 hardly maintainable methods nothing is
            // appended.
            if (CCApplication.GetInstance().MaintainabilityIndex >= 80)
            {
                implementationSummary.Add(new Run(Localization.Loc("Good overall.")));
                // The yellow background is the only highlighted run in these summaries. The
                // else-if needs both counts above zero, so partially maintainable methods alone
                // add nothing here.
                if (nbHardlyMaintainableMethods > 10)
                    implementationSummary.Add(new Run(Localization.Loc("Some hardly maintainable methods needing attention.")) { Background = Brushes.Yellow});
                else if (nbPartiallMaintainableMethods>0 && nbHardlyMaintainableMethods>0)
                implementationSummary.Add(new Run(" " + Localization.Loc("Some methods could be improved.")));
            }
            else
            {
                // Below 80 the sentence depends only on the counts. More than 10 hardly
                // maintainable methods comes first, then any partially maintainable method. With
                // neither, the text is still "Good overall." despite the lower index.
                if (nbHardlyMaintainableMethods > 10)
                    implementationSummary.Add(new Run(Localization.Loc("Several hardly maintainable methods require attention.")));
                else if (nbPartiallMaintainableMethods > 0)
                    implementationSummary.Add(new Run(Localization.Loc("Some methods need to be improved.")));
                else
                implementationSummary.Add(new Run(Localization.Loc("Good overall.")));
            }

            // The pair of line breaks leaves a blank line between numbered sections; each section
            // that follows repeats this pattern.
            implementationSummary.Add(new LineBreak());
            implementationSummary.Add(new LineBreak());

            // Code Smells
            implementationSummary.Add(CreateNumberBadge(2));
            implementationSummary.Add(new Run(Localization.Loc("Code Smells:") + " "));
            
            // Implementation smells
            int complexMethodsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Complex methods")?.NbOccurences ?? 0;
            int methodWithManyVarNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Methods with many variables")?.NbOccurences ?? 0;
            int tooComplexMethodsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Too complex methods")?.NbOccurences ?? 0;
            int methodWithTooManyVarNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Methods with too many variables")?.NbOccurences ?? 0;
            
            // Size smells
            int bigFilesNbOccurences;
            int tooBigFilesNbOccurences;
             // C projects measure size on files, other projects on types. Both paths fill the same
             // two variables, so the thresholds below treat them alike.
             if (CCApplication.GetInstance().IsCProject)
             {
                 bigFilesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Big files")?.NbOccurences ?? 0;
                 tooBigFilesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Too big files")?.NbOccurences ?? 0;
            }
             else
             {
                 bigFilesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Big types")?.NbOccurences ?? 0;
                 tooBigFilesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Too big types")?.NbOccurences ?? 0;
             }

            int bigMethodsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Big methods")?.NbOccurences ?? 0;
            int tooBigMethodsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Too big methods")?.NbOccurences ?? 0;
            
            // All eight smell counts weigh equally. Example: 30 complex methods plus 15 too big
            // methods gives 45, which falls in the 10–49 band and reads "Present and need
            // attention."
            int totalCodeSmells = complexMethodsNbOccurences + methodWithManyVarNbOccurences + tooComplexMethodsNbOccurences +
                methodWithTooManyVarNbOccurences + bigFilesNbOccurences + tooBigFilesNbOccurences + bigMethodsNbOccurences + tooBigMethodsNbOccurences;
            NbImplIssues += totalCodeSmells;

            // The bands are below 10, from 10 to 49, and 50 or more. Only the last band can add an
            // "Especially" run.
            if (totalCodeSmells < 10) // Minimal Issues
                implementationSummary.Add(new Run(Localization.Loc("Minimal.")));
            else if (totalCodeSmells < 50) // Moderate Issues
                implementationSummary.Add(new Run(Localization.Loc("Present and need attention.")));
            else // Significant Issues
            {
                implementationSummary.Add(new Run(Localization.Loc("Numerous and require urgent attention.")));
                // Too complex methods above 10 take priority. The size sentence appears only when
                // that test fails and the too big count, from files or types depending on the
                // project, exceeds 5. With neither, no extra run follows.
                if (tooComplexMethodsNbOccurences > 10)
                    implementationSummary.Add(new Run(Localization.Loc("Especially too complex methods.")));
                else if (tooBigFilesNbOccurences > 5)
                    implementationSummary.Add(new Run(Localization.Loc("Especially too big types.")));
            }
            implementationSummary.Add(new LineBreak());
            implementationSummary.Add(new LineBreak());

            // Rules Compliance
            implementationSummary.Add(CreateNumberBadge(3));
            implementationSummary.Add(new Run(Localization.Loc("Rules Compliance:") + " "));

            // The violation count comes straight from CCApplication, not from the ConfigSettings
            // queries used elsewhere.
            int rulesViolations = CCApplication.GetInstance().NbIssues;
            // Zero violations is rated excellent. Otherwise the tolerance is 5% of types plus 1%
            // of methods. Example: 200 types and 3,000 methods give 10 + 30 = 40, so 39 violations
            // reads "Generally good" and 40 reads "Needs improvement". With no types or methods
            // the tolerance is 0, so any violation needs improvement.
            if (rulesViolations == 0)
                implementationSummary.Add(new Run(Localization.Loc("Excellent.")));
            else if (rulesViolations < (nbTypes * 0.05) + (nbMethods * 0.01))
                implementationSummary.Add(new Run(Localization.Loc("Generally good, with minor issues.")));
            else
                implementationSummary.Add(new Run(Localization.Loc("Needs improvement, with multiple issues detected.")));
            implementationSummary.Add(new LineBreak());
            implementationSummary.Add(new LineBreak());

            // Technical Debt Section
            implementationSummary.Add(CreateNumberBadge(4));
            
            // Only "A" counts as low and "B" or "C" as moderate. The debt time string follows the
            // label after a colon in every branch.
            if(debtLevel == "A")
                implementationSummary.Add(new Run(Localization.Loc("Low Technical Debt") + ": " + debtTime));
            else if (debtLevel == "B" || debtLevel == "C")
                implementationSummary.Add(new Run(Localization.Loc("Moderate Technical Debt") + ": " + debtTime));
            else
                implementationSummary.Add(new Run(Localization.Loc("High Technical Debt") + ": " + debtTime));
            implementationSummary.Add(new LineBreak());
            implementationSummary.Add(new LineBreak());

            // Naming Conventions
            implementationSummary.Add(CreateNumberBadge(5));
            implementationSummary.Add(new Run(Localization.Loc("Naming Conventions:") + " "));
            // Declared as double so the division below is floating point. With integers, 100 /
            // 3,100 would truncate to 0 and every project would rate "Consistent and clear."
            double conventionVioNbOccurences = fieldVioNbOccurences + methodsVioNbOccurences + typesVioNbOccurences;
            // The violations over types, methods and fields; e.g. 100 violations over 100 types,
            // 1,000 methods and 2,000 fields gives 100 / 3,100 * 100 ≈ 3.2 %, rated "Pretty
            // good". Returns 0 when the sum is not positive, so an empty model rates "Consistent
            // and clear."
            int nbFields = CCApplication.GetInstance().NbFields;
            double conventionVioPercentage = nbTypes + nbMethods + nbFields > 0
                ? conventionVioNbOccurences / (nbTypes + nbMethods + nbFields) * 100
                : 0;

            // The boundaries are inclusive on the upper band. Exactly 2.0 % already reads "Pretty
            // good", and exactly 5.0 % reads "Require improvement."
            if (conventionVioPercentage < 2)
                implementationSummary.Add(new Run(Localization.Loc("Consistent and clear.")));
            else if (conventionVioPercentage < 5)
                implementationSummary.Add(new Run(Localization.Loc("Pretty good, with some improvements to achieve.")));
            else
                implementationSummary.Add(new Run(Localization.Loc("Require improvement.")));

            // A single closing break, unlike the double breaks between sections inside the list.
            implementationSummary.Add(new LineBreak());
            return implementationSummary;
        }

        /// <summary>
        /// Produces three numbered sentences for coupling, design smells and cohesion, with no
        /// label runs. Unlike the implementation summary, it assigns m_NbDesignIssues, so repeated
        /// calls replace the total rather than adding to it.
        /// </summary>
        public List<Inline> GetCodeDesignSummary()
        {
            List<Inline> designSummary = [];

            // Coupling
            int tooHighlyCoupledTypesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Too highly coupled types")?.NbOccurences ?? 0;
            int tooHighlyCoupledMethodsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Too highly coupled methods")?.NbOccurences ?? 0;
            int hghlyCoupledTypesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Highly coupled types")?.NbOccurences ?? 0;
            int hghlyCoupledMethodsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Highly coupled methods")?.NbOccurences ?? 0;
            // Highly and too highly coupled methods and types weigh equally in this sum.
            int totalCouplingIssues = tooHighlyCoupledMethodsNbOccurences + tooHighlyCoupledTypesNbOccurences + 
                hghlyCoupledMethodsNbOccurences + hghlyCoupledTypesNbOccurences;

            // Too many methods/fields
            int tooManyMethodsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Types with too many methods")?.NbOccurences ?? 0;
            int tooManyFieldsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Types with too many fields")?.NbOccurences ?? 0;
            int manyFieldsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Types with many fields")?.NbOccurences ?? 0;

            int manyBasesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Classes with many bases")?.NbOccurences ?? 0;
            int manyParamsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Methods with many parameters")?.NbOccurences ?? 0;
            // Groups the method and field counts with the many-bases and many-parameters counts.
            // The five together drive the second sentence.
            int totalTooManyIssues = tooManyMethodsNbOccurences + tooManyFieldsNbOccurences + manyFieldsNbOccurences
                + manyBasesNbOccurences + manyParamsNbOccurences;

            // Cohesion
            int notCohesiveTypesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Not cohesive types")?.NbOccurences ?? 0;
            int partiallyCohesiveTypesNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Partially cohesive types")?.NbOccurences ?? 0;
            int poorCohesiveProjectsNbOccurences = m_MainWindow!.ConfigSettings.GetQueryByName("Projects with poor cohesion")?.NbOccurences ?? 0;
            int totalCohesionIssues = notCohesiveTypesNbOccurences + partiallyCohesiveTypesNbOccurences + poorCohesiveProjectsNbOccurences;

            // The sum is stored before any text is built, so it is set even though the method only
            // reads the three subtotals afterwards.
            m_NbDesignIssues = totalCouplingIssues + totalTooManyIssues + totalCohesionIssues;

            // Coupling bands: below 10 is well managed, 10 to 49 is moderate, and 50 or more is
            // high.
            designSummary.Add(CreateNumberBadge(1));
            
            // Coupling Analysis
            if (totalCouplingIssues < 10)
                designSummary.Add(new Run(Localization.Loc("Coupling is well managed across the codebase.")));
            else if (totalCouplingIssues < 50)
                designSummary.Add(new Run(Localization.Loc("Coupling is moderate, with a few tightly connected elements.")));
            else
                designSummary.Add(new Run(Localization.Loc("High coupling detected, which may impact flexibility and maintainability.")));

            designSummary.Add(new LineBreak());
            designSummary.Add(new LineBreak());
            // Design smell bands: below 10 is minimal, 10 to 39 is some smells, and 40 or more is
            // numerous. Example: 12 types with too many methods plus 30 methods with many
            // parameters gives 42, which is numerous.
            designSummary.Add(CreateNumberBadge(2));

            // Design Smells (Complexity Issues)
            if (totalTooManyIssues < 10)
                designSummary.Add(new Run(Localization.Loc("Design smells are minimal, suggesting clean architecture.")));
            else if (totalTooManyIssues < 40)
                designSummary.Add(new Run(Localization.Loc("Some design smells detected, but not critical.")));
            else
                designSummary.Add(new Run(Localization.Loc("Numerous design smells found — review class and method complexity.")));

            designSummary.Add(new LineBreak());
            designSummary.Add(new LineBreak());
            // Cohesion bands are tighter: below 5 is strong, 5 to 29 is moderate, and 30 or more
            // is poor.
            designSummary.Add(CreateNumberBadge(3));

            // Cohesion Issues
            if (totalCohesionIssues < 5)
                designSummary.Add(new Run(Localization.Loc("Cohesion is strong throughout the project.")));
            else if (totalCohesionIssues < 30)
                designSummary.Add(new Run(Localization.Loc("Cohesion is moderate, with a few scattered responsibilities.")));
            else
                designSummary.Add(new Run(Localization.Loc("Poor cohesion detected in multiple components — refactoring is advised.")));

            designSummary.Add(new LineBreak());
            return designSummary;
        }

        /// <summary>
        /// Returns a single run when coverage data is unavailable. Otherwise it returns two
        /// sentences separated by a blank line, with no badges and no trailing break.
        /// </summary>
        public List<Inline> GetCodeCoverageSummary()
        {
            List<Inline> coverageSummary = [];
        
            // Code coverage stats
            int nbMethods = CCApplication.GetInstance().NbMethods;
            int nbTypes = CCApplication.GetInstance().NbTypes;
            int nbNotCoveredMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Not covered methods")?.NbOccurences ?? 0;
            int nbPartiallyCoveredMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Partially covered methods")?.NbOccurences ?? 0;
            int nbNotCoveredTypes = m_MainWindow!.ConfigSettings.GetQueryByName("Not covered types")?.NbOccurences ?? 0;
            int nbPartiallyCoveredTypes = m_MainWindow!.ConfigSettings.GetQueryByName("Partially covered types")?.NbOccurences ?? 0;
            int nbUncovMostUsedMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Uncovered most used methods")?.NbOccurences ?? 0;
            int nbUncovMostCompMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Uncovered most complex methods")?.NbOccurences ?? 0;
            int nbUncovMostBigTypes = m_MainWindow!.ConfigSettings.GetQueryByName("Uncovered most big types")?.NbOccurences ?? 0;

            // The share of methods with no coverage, as a percentage. The cast makes the division
            // floating point, and zero methods gives 0, which rates as strong. Example: 40 of 500
            // methods uncovered is 8 %, which reads "fair".
            double uncovMethodsRate = nbMethods > 0 ? (double)nbNotCoveredMethods / nbMethods * 100 : 0;

            // The counts above are read before this check, so the lookups run even when the method
            // returns early with only the unavailability message.
            if (!CCApplication.GetInstance().CoverageDataAvailable)
            {
                coverageSummary.Add(new Run(Localization.Loc("No coverage data available")));
                return coverageSummary;
            }

            // Bands on the uncovered rate: below 5 % is strong, 5 % to under 15 % is fair, and 15
            // % or more is weak.
            if (uncovMethodsRate < 5)
                coverageSummary.Add(new Run(Localization.Loc("Unit test coverage is strong.")));
            else if (uncovMethodsRate < 15)
                coverageSummary.Add(new Run(Localization.Loc("Unit test coverage is fair but could be improved.")));
            else
                coverageSummary.Add(new Run(Localization.Loc("Unit test coverage is weak, with significant untested code.")));

            coverageSummary.Add(new LineBreak());
            coverageSummary.Add(new LineBreak());

            // The big-types count matters only in the first test. Example: 0 used, 0 complex and 2
            // big types skips the first branch and, since 0 < 5 and 0 < 3, reads "Most key areas
            // are tested". Four used with three complex methods reads "lack adequate testing".
            if (nbUncovMostUsedMethods == 0 && nbUncovMostCompMethods == 0 && nbUncovMostBigTypes == 0)
                coverageSummary.Add(new Run(Localization.Loc("Critical areas are well tested.")));
            else if (nbUncovMostUsedMethods < 5 && nbUncovMostCompMethods < 3)
                coverageSummary.Add(new Run(Localization.Loc("Most key areas are tested, but some gaps remain.")));
            else
                coverageSummary.Add(new Run(Localization.Loc("Important or complex parts of the code lack adequate testing.")));   

            return coverageSummary;
        }

        /// <summary>
        /// Produces three numbered sentences about documentation and assigns their total to
        /// m_NbDocIssues. The list ends without a trailing line break.
        /// </summary>
        public List<Inline> GetCodeDocumentationSummary()
        {
            List<Inline> docSummary = [];
           
            int nbNotCommentedBigMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Not commented big methods")?.NbOccurences ?? 0;
            int nbPartiallyCommentedBigMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Partially commented big methods")?.NbOccurences ?? 0;
            int nbNotCommentedBigTypes = m_MainWindow!.ConfigSettings.GetQueryByName("Not commented big types")?.NbOccurences ?? 0;
            int nbPartiallyCommentedBigTypes = m_MainWindow!.ConfigSettings.GetQueryByName("Partially commented big types")?.NbOccurences ?? 0;
            // Sums the four counts for big methods and big types, both not commented and partially
            // commented, into one figure for the first sentence.
            int bigTypesNbOccurences = nbNotCommentedBigMethods + nbPartiallyCommentedBigMethods +
                nbNotCommentedBigTypes + nbPartiallyCommentedBigTypes;

            int nbNotCommentedComplexMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Not commented complex methods")?.NbOccurences ?? 0;
            int nbPartiallyCommentedComplexMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Partially commented complex methods")?.NbOccurences ?? 0;
            // Not commented and partially commented complex methods count equally in this
            // subtotal.
            int complexTypesNbOccurences = nbNotCommentedComplexMethods + nbPartiallyCommentedComplexMethods;

            int nbNotCommentedAbstractTypes = m_MainWindow!.ConfigSettings.GetQueryByName("Not commented abstract types")?.NbOccurences ?? 0;
            int nbNotComendetAbstractMethods = m_MainWindow!.ConfigSettings.GetQueryByName("Not commented abstract methods")?.NbOccurences ?? 0;
            int abstractTypesMethodsNbOccurences = nbNotCommentedAbstractTypes + nbNotComendetAbstractMethods;

            // Assigned, not added, so each call replaces the stored total with this call's three
            // subtotals.
            m_NbDocIssues = bigTypesNbOccurences + complexTypesNbOccurences + abstractTypesMethodsNbOccurences;

            // First-section bands: below 10 is well documented, 10 to 19 has minor gaps, and 20 or
            // more lacks documentation.
            docSummary.Add(CreateNumberBadge(1));
            
            // Documentation Analysis
            if (bigTypesNbOccurences < 10)
                docSummary.Add(new Run(Localization.Loc("Large methods and types are well documented.")));
            else if (bigTypesNbOccurences < 20)
                docSummary.Add(new Run(Localization.Loc("Most large methods and types are documented, with minor gaps.")));
            else
                docSummary.Add(new Run(Localization.Loc("Many large methods and types lack documentation, which may impact maintainability.")));

            docSummary.Add(new LineBreak());
            docSummary.Add(new LineBreak());
            docSummary.Add(CreateNumberBadge(2));

            // Complex-method bands: below 5 is consistent, 5 to 19 could be clearer, and 20 or
            // more lacks documentation.
            if (complexTypesNbOccurences < 5)
                docSummary.Add(new Run(Localization.Loc("Complex methods are consistently documented.")));
            else if (complexTypesNbOccurences < 20)
                docSummary.Add(new Run(Localization.Loc("Some complex methods could use clearer documentation.")));
            else
                docSummary.Add(new Run(Localization.Loc("Numerous complex methods lack proper documentation.")));

            docSummary.Add(new LineBreak());
            docSummary.Add(new LineBreak());
            docSummary.Add(CreateNumberBadge(3));

            // Abstract bands are the strictest. Below 5 is well documented, 5 to 9 is acceptable,
            // and 10 or more reads "Several abstract types lack sufficient documentation."
            if (abstractTypesMethodsNbOccurences < 5)
                docSummary.Add(new Run(Localization.Loc("Abstract types and interfaces are well documented.")));
            else if (abstractTypesMethodsNbOccurences < 10)
                docSummary.Add(new Run(Localization.Loc("Abstract type documentation is acceptable but could be improved.")));
            else
                docSummary.Add(new Run(Localization.Loc("Several abstract types lack sufficient documentation.")));

            return docSummary;
      
        }

        /// <summary>
        /// Wraps a styled TextBlock in an InlineUIContainer so a clickable control can sit inside a
        /// flow of runs. Although the return type is nullable, the method always returns the
        /// container it builds.
        /// </summary>
        private Inline? CreateLink(string text, string url)
        {
            // The hand cursor, underline and blue foreground make the block look like a link. The
            // zero margin keeps it aligned with the surrounding text.
            TextBlock linkControl = new()
            {
                Text = text,
                Foreground = ColorsManager.CornflowerBlue,
                Cursor = new Avalonia.Input.Cursor(Avalonia.Input.StandardCursorType.Hand),
                TextDecorations = Avalonia.Media.TextDecorations.Underline,
                Margin = new Avalonia.Thickness(0),
                FontWeight = FontWeight.Normal
            };

            // Any pointer press on the text opens the target. Shell execution lets the operating
            // system choose the handler, so the url can be a web address or a file path.
            linkControl.PointerPressed += (s, e) =>
            {
                 try
                 {
                     var psi = new ProcessStartInfo
                     {
                         FileName = url,       // The URL or file to open
                         UseShellExecute = true // Let the OS handle the default program
                     };
                     // Process.Start throws when the target cannot be opened. The catch writes the
                     // message to the console, so a bad url does not propagate into the UI event
                     // loop.
                     Process.Start(psi);
                 }
                 catch (Exception ex)
                 {
                     Console.WriteLine($"Failed to open link '{url}': {ex.Message}");
                 }
                e.Handled = true; // Prevent further event bubbling
            };

            Inline docuControl = new InlineUIContainer
            {
                Child = linkControl
            };

            return docuControl;

        }
    }
}
