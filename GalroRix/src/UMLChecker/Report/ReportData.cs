/*
 * Holds the results of one model-to-code comparison as lists that the checker appends to. Each
 * pair-valued list stores a type's full name first and a member name or related type second.
 */
namespace UMLChecker.Report
{
    internal class ReportData
    {
        /// <summary>
        /// Full names of model types with no code type of that exact full name, including those
        /// also listed as moved.
        /// </summary>
        private List<string> missingTypes = new List<string>();
        private List<Tuple<string, string>> missingMethodsInCode = new List<Tuple<string, string>>();
        private List<Tuple<string, string>> missingFieldsInCode = new List<Tuple<string, string>>();
        private List<Tuple<string, string>> missingInheritences = new List<Tuple<string, string>>();
        private List<Tuple<string, string>> missingDependenciesInCode = new List<Tuple<string, string>>();
        /// <summary>
        /// Pairs of a code type and the model type of one of its fields that no confirmed
        /// association covers.
        /// </summary>
        private List<Tuple<string, string>> addedDependenciesInCode = new List<Tuple<string, string>>();
        /// <summary>
        /// Pairs of a code type and a non-constructor method name that the matching model type does
        /// not declare.
        /// </summary>
        private List<Tuple<string, string>> missingMethodsInUML = new List<Tuple<string, string>>();
        private List<Tuple<string, string>> missingFieldsInUML = new List<Tuple<string, string>>();
        /// <summary>
        /// Pairs of the model full name and the full name of the same-named code type found
        /// elsewhere.
        /// </summary>
        private List<Tuple<string, string>> movedTypes = new List<Tuple<string, string>>();
        private string applicationName;
        private string file;

        public List<string> MissingTypes { get => missingTypes; set => missingTypes = value; }
        public List<Tuple<string, string>> MovedTypes { get => movedTypes; set => movedTypes = value; }
        public List<Tuple<string, string>> MissingMethodsInCode { get => missingMethodsInCode; set => missingMethodsInCode = value; }
        public List<Tuple<string, string>> MissingFieldsInCode { get => missingFieldsInCode; set => missingFieldsInCode = value; }
        public List<Tuple<string, string>> MissingDependenciesInCode { get => missingDependenciesInCode; set => missingDependenciesInCode = value; }
        public List<Tuple<string, string>> AddedDependenciesInCode { get => addedDependenciesInCode; set => addedDependenciesInCode = value; }
        public List<Tuple<string, string>> MissingInheritences { get => missingInheritences; set => missingInheritences = value; }
        public List<Tuple<string, string>> MissingMethodsInUML { get => missingMethodsInUML; set => missingMethodsInUML = value; }
        public List<Tuple<string, string>> MissingFieldsInUML { get => missingFieldsInUML; set => missingFieldsInUML = value; }
        public string ApplicationName { get => applicationName; set => applicationName = value; }
        public string File { get => file; set => file = value; }
    }
}
