/*
 * Builds an HTML design-check report. GenerateReport reads an HTML template embedded in the
 * assembly, swaps each $token$ placeholder for a value and writes the result to the given file.
 * Besides name, file, date and version, it inserts a total issue count. For each of nine
 * ReportData lists it also inserts a block of table rows from a matching Grid method and a styled
 * count from GetCount. The class has no fields, so each call stands alone.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;

namespace UMLChecker.Report
{
    class ReportGenerator
    {
        /// <summary>
        /// Runs one string Replace per token, each on the text left by the step before. Replace
        /// swaps every occurrence of its token, and a Replace whose token is absent does nothing.
        /// Any template token not listed here stays in the output as written. Each list fills two
        /// tokens: a grid token with its rows and a count token with a styled number.
        /// </summary>
        public void GenerateReport(ReportData reportData, string htmlFile)
        {
            // If the resource is not found, GetReportTemplate returns null and the StreamReader
            // constructor throws ArgumentNullException, so no file is written.
            StreamReader streamReader = new StreamReader(GetReportTemplate());
            string reportTemplate = streamReader.ReadToEnd();

            reportTemplate = reportTemplate.Replace("$name$", reportData.ApplicationName);
            // Uses local time. The pattern gives month/day/year and a 12-hour clock with an AM/PM
            // marker, and the current culture supplies the date separator and the marker text.
            reportTemplate = reportTemplate.Replace("$date$", System.DateTime.Now.ToString("MM/dd/yyyy hh:mm tt"));
            // Version of the assembly that holds this class, printed in four-part
            // major.minor.build.revision form, such as 1.0.0.0.
            reportTemplate = reportTemplate.Replace("$version$", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            reportTemplate = reportTemplate.Replace("$file$", reportData.File);

            // The total sums the same nine lists whose counts are inserted below, so it equals the
            // sum of those nine counts.
            reportTemplate = reportTemplate.Replace("$total$", GetTotalIssues(reportData).ToString());

            //undecleared type errors
            reportTemplate = reportTemplate.Replace("$MissingTypes$", GetMissingTypesGrid(reportData));
            // GetCount takes a non-generic IList, so each ReportData list passed to it must
            // implement that interface.
            reportTemplate = reportTemplate.Replace("$missingtypecount$", GetCount(reportData.MissingTypes));

            //missing methods in code
            reportTemplate = reportTemplate.Replace("$MissingMethodsInCode$", GetMissingMethodsInCodeGrid(reportData));
            reportTemplate = reportTemplate.Replace("$missingmethodscount$", GetCount(reportData.MissingMethodsInCode));

            //missing fields in code
            reportTemplate = reportTemplate.Replace("$MissingFieldsInCode$", GetMissingFieldsInCodeGrid(reportData));
            reportTemplate = reportTemplate.Replace("$missingfieldscount$", GetCount(reportData.MissingFieldsInCode));

            //moved types
            reportTemplate = reportTemplate.Replace("$MovedTypes$", GetMovedTypesGrid(reportData));
            reportTemplate = reportTemplate.Replace("$movedtypecount$", GetCount(reportData.MovedTypes));

            //missing inheritences
            reportTemplate = reportTemplate.Replace("$MissingInheritences$", GetMissingInheritencesGrid(reportData));
            reportTemplate = reportTemplate.Replace("$missingbasescount$", GetCount(reportData.MissingInheritences));

            //missing methods in UML
            reportTemplate = reportTemplate.Replace("$MissingMethodsInUML$", GetMissingMethodsInUMLGrid(reportData));
            reportTemplate = reportTemplate.Replace("$missingumlmethodscount$", GetCount(reportData.MissingMethodsInUML));

            //missing fields in UML
            reportTemplate = reportTemplate.Replace("$MissingFieldsInUML$", GetMissingFieldsInUMLGrid(reportData));
            reportTemplate = reportTemplate.Replace("$missingumlfieldscount$", GetCount(reportData.MissingFieldsInUML));
            
            //missing dependencies
            reportTemplate = reportTemplate.Replace("$MissingDependenciesInCode$", GetMissingDependenciesGrid(reportData));
            reportTemplate = reportTemplate.Replace("$missingdepscount$", GetCount(reportData.MissingDependenciesInCode));

            //added dependencies
            reportTemplate = reportTemplate.Replace("$AddedDependenciesInCode$", GetAddedDependenciesInCodeGrid(reportData));
            reportTemplate = reportTemplate.Replace("$addeddepscount$", GetCount(reportData.AddedDependenciesInCode));
            
            // File.WriteAllText creates the file or overwrites an existing one, writing UTF-8
            // without a byte-order mark, and throws if the directory does not exist.
            File.WriteAllText(htmlFile, reportTemplate);
        }

        /// <summary>
        /// Returns a new stream on each call, which the caller owns. GetManifestResourceStream
        /// returns null when no resource has exactly the given name.
        /// </summary>
        public Stream GetReportTemplate()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // Embedded resource names join the default namespace, the folder path and the file
            // name with dots, so moving or renaming the template changes the name needed here.
            return asm.GetManifestResourceStream("UMLChecker.Report.Resources.DesignCheckReport.html");
        }

        /// <summary>
        /// Adds the Count of all nine ReportData lists. For example, 2 missing types, 3 moved types
        /// and all other lists empty give 5. A null list throws NullReferenceException here, before
        /// anything is written.
        /// </summary>
        private int GetTotalIssues(ReportData reportData)
        {
            int issues = reportData.MissingTypes.Count +
                reportData.MovedTypes.Count +
                reportData.MissingDependenciesInCode.Count +
                reportData.MissingFieldsInCode.Count +
                reportData.MissingMethodsInCode.Count +
                reportData.AddedDependenciesInCode.Count +
                reportData.MissingMethodsInUML.Count +
                reportData.MissingFieldsInUML.Count +
                reportData.MissingInheritences.Count;
            return issues;
        }

        /// <summary>
        /// Builds one single-column table row per missing type name and concatenates them, giving
        /// an empty string for an empty list. Striping keys on the zero-based index: i = 0 gets
        /// "gD1 odd" and i = 1 gets "gD0 even", so three entries come out odd, even, odd.
        /// </summary>
        private string GetMissingTypesGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder missingTypes = new StringBuilder();
            foreach (string type in reportData.MissingTypes)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                // Inside the verbatim string each doubled quote emits one quote character, so the
                // attributes come out as class="..." in the HTML.
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td class="""">{1}</td></tr>",
                    oddOrEven, type);
                missingTypes.Append(row);
                i++;
            }
            return missingTypes.ToString();
        }

        /// <summary>
        /// Uses the same striping as the single-column grid but puts two cells in each row, Item1
        /// then Item2 of each tuple. The seven two-column grid methods below use the identical row
        /// format and differ only in which ReportData list they read.
        /// </summary>
        private string GetMissingMethodsInCodeGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder missingMethods = new StringBuilder();
            foreach (Tuple<string, string> method in reportData.MissingMethodsInCode)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, method.Item1, method.Item2);
                missingMethods.Append(row);
                i++;
            }
            return missingMethods.ToString();
        }

        /// <summary>
        /// Reads MissingMethodsInUML, with the row layout and striping of
        /// GetMissingMethodsInCodeGrid.
        /// </summary>
        private string GetMissingMethodsInUMLGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder missingMethods = new StringBuilder();
            foreach (Tuple<string, string> method in reportData.MissingMethodsInUML)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, method.Item1, method.Item2);
                missingMethods.Append(row);
                i++;
            }
            return missingMethods.ToString();
        }

        /// <summary>
        /// Reads MissingFieldsInCode and puts Item1 and Item2 of each tuple into two striped cells.
        /// </summary>
        private string GetMissingFieldsInCodeGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder missingFields = new StringBuilder();
            foreach (Tuple<string, string> field in reportData.MissingFieldsInCode)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, field.Item1, field.Item2);
                missingFields.Append(row);
                i++;
            }
            return missingFields.ToString();
        }

        /// <summary>
        /// Reads MissingFieldsInUML in the same two-column, striped layout.
        /// </summary>
        private string GetMissingFieldsInUMLGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder missingFields = new StringBuilder();
            foreach (Tuple<string, string> field in reportData.MissingFieldsInUML)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, field.Item1, field.Item2);
                missingFields.Append(row);
                i++;
            }
            return missingFields.ToString();
        }

        /// <summary>
        /// Reads MissingInheritences, turning each tuple into one striped row of Item1 then Item2.
        /// </summary>
        private string GetMissingInheritencesGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder missingInheritences = new StringBuilder();
            foreach (Tuple<string, string> ih in reportData.MissingInheritences)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, ih.Item1, ih.Item2);
                missingInheritences.Append(row);
                i++;
            }
            return missingInheritences.ToString();
        }

        /// <summary>
        /// Fills the $MissingDependenciesInCode$ token from the ReportData list of the same name.
        /// </summary>
        private string GetMissingDependenciesGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder missingDependencies = new StringBuilder();
            foreach (Tuple<string, string> method in reportData.MissingDependenciesInCode)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, method.Item1, method.Item2);
                missingDependencies.Append(row);
                i++;
            }
            return missingDependencies.ToString();
        }

        /// <summary>
        /// Fills the $AddedDependenciesInCode$ token from AddedDependenciesInCode in the same
        /// two-column layout.
        /// </summary>
        private string GetAddedDependenciesInCodeGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder addedDependencies = new StringBuilder();
            foreach (Tuple<string, string> method in reportData.AddedDependenciesInCode)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, method.Item1, method.Item2);
                addedDependencies.Append(row);
                i++;
            }
            return addedDependencies.ToString();
        }

        /// <summary>
        /// Reads MovedTypes, showing both strings of each tuple side by side in one striped row.
        /// </summary>
        private string GetMovedTypesGrid(ReportData reportData)
        {
            int i = 0;
            string oddOrEven = "";
            StringBuilder movedTypes = new StringBuilder();
            foreach (Tuple<string, string> entry in reportData.MovedTypes)
            {
                if (i % 2 == 0)
                    oddOrEven = "gD1 odd";
                else
                    oddOrEven = "gD0 even";
                string row = string.Format(@"<tr class=""{0}"" style=""vertical - align: middle; ""><td>{1}</td><td>{2}</td></tr>",
                    oddOrEven, entry.Item1, entry.Item2);
                movedTypes.Append(row);
                i++;
            }
            return movedTypes.ToString();
        }

        /// <summary>
        /// Wraps a list's count in a span whose class depends on whether it is zero. A count of 0
        /// gives &lt;span class="successCount"&gt;0&lt;/span&gt;, and a count of 4 gives &lt;span
        /// class="errCount"&gt;4&lt;/span&gt;.
        /// </summary>
        private string GetCount(System.Collections.IList errors)
        {
            string css = "successCount";
            if (errors.Count > 0)
                css = "errCount";
            return string.Format(@"<span class=""{0}"">{1}</span>", css, errors.Count.ToString());
        }
    }
}
