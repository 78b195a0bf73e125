/*
 * Compares a UML model read from XMI with the types of analysed code projects and records each
 * difference in one ReportData. Code types are first indexed by full name and by simple name. Each
 * model type is then matched, reporting missing or moved types and model methods, fields and base
 * classes absent from the code. Associations are then checked against each code type's used types,
 * and a last pass reports code fields, methods and field-type dependencies the model lacks.
 * FindBestMatch chooses among same-named code types by counting shared member names.
 */
using UMLChecker.Report;
using UMLChecker.UML.Model;
using NDepend.CodeModel;
using NDepend.Core.CodeModelImpl.PlatformAnalysis;
using System;
using System.Linq;

namespace UMLChecker
{
    internal class DesignChecker
    {
        public ReportData CheckModel(XMIModel model, List<NodeProjectForAnalysis> projects)
        {
            ReportData report = new ReportData();

            // Values are lists because several code types can share a key, such as one class name
            // in two namespaces or one full name in two projects.
            var codeTypesByFullName = new Dictionary<string, List<IType>>();
            var allTypesByName = new Dictionary<string, List<IType>>();
            foreach (var project in projects)
            {
                var types = project.ListOfChildrenType;
                int n = types.Count;
                for (int j = 0; j < n; ++j)
                {
                    var type = (NodeTypeForAnalysis)types[j];

                    string fullname = type.FullName;
                    if (!allTypesByName.ContainsKey(type.m_Name))
                        allTypesByName[type.m_Name] = new List<IType>();

                    if (!codeTypesByFullName.ContainsKey(fullname))
                        codeTypesByFullName[fullname] = new List<IType>();

                    allTypesByName[type.m_Name].Add(type);
                    codeTypesByFullName[fullname].Add(type);
                }
            }

            foreach (var umlType in model.Types)
            {
                if (!codeTypesByFullName.ContainsKey(umlType.FullName))
                {
                    if (allTypesByName.ContainsKey(umlType.Name))
                    {
                        // Passing false turns off the first-candidate fallback, so a same-named
                        // type elsewhere counts as moved only if it shares at least one method or
                        // field name with the model type.
                        var movedTypedInCode = FindBestMatch(umlType, allTypesByName[umlType.Name], false);
                        if (movedTypedInCode != null)
                        {
                            report.MovedTypes.Add(new(umlType.FullName, movedTypedInCode.FullName));
                        }
                    }
                    // Added for moved types too, so a moved type appears in both MissingTypes and
                    // MovedTypes.
                    report.MissingTypes.Add(umlType.FullName);
                }
                else
                {
                    var matchedTypeInCode = FindBestMatch(umlType, codeTypesByFullName[umlType.FullName], true);
                    if (matchedTypeInCode == null)
                        report.MissingTypes.Add(umlType.FullName);
                    else
                    {
                        // Looking for model members not represented in the code
                        var methodsInCode = new HashSet<string>();
                        // Methods are matched by name alone, so overloads collapse into one entry
                        // and parameter counts are not compared.
                        foreach (var met in matchedTypeInCode.Methods)
                            methodsInCode.Add(met.SimpleName);

                        foreach (var met in umlType.Methods)
                            if (!methodsInCode.Contains(met.Name))
                                report.MissingMethodsInCode.Add(new(matchedTypeInCode.FullName, met.Name));

                        var fieldsInCode = new HashSet<string>();
                        foreach (var field in matchedTypeInCode.Fields)
                            fieldsInCode.Add(field.Name);

                        foreach (var field in umlType.Fields)
                            if (!fieldsInCode.Contains(field.Name))
                                report.MissingFieldsInCode.Add(new(matchedTypeInCode.FullName, field.Name));

                        // Only the direct base class is compared, by simple name: a model parent
                        // named Shape is satisfied by a code base class called Shape in any
                        // namespace, and interfaces are not checked.
                        var superTypesName = new HashSet<string>();
                        if (matchedTypeInCode.BaseClass != null)
                            superTypesName.Add(matchedTypeInCode.BaseClass.Name);

                        foreach (var parent in umlType.Parents)
                        {
                            // Parent ids that do not name a parsed class are skipped.
                            if (model.AllTypes.ContainsKey(parent))
                            {
                                var name = model.AllTypes[parent].Name;
                                if (!superTypesName.Contains(name))
                                    report.MissingInheritences.Add(new(matchedTypeInCode.FullName, name));
                            }
                        }
                    }
                }
            }

            // Maps each model type to the code types its associations confirmed as used; the last
            // pass reads it so those field dependencies are not reported as added.
            var typesWithMissingDependenciesInCode = new Dictionary<UMLType, HashSet<IType>>();
            // Looking for inter type dependencies declared in the model that are not in the code
            foreach (var association in model.Associations)
            {
                // Associations whose ends are not parsed classes are skipped, as are those with an
                // end that has no code type of the same full name.
                if (!model.CodeElementsById.ContainsKey(association.SourceId) || !model.CodeElementsById.ContainsKey(association.DestId))
                    continue;

                var sourceType = model.CodeElementsById[association.SourceId] as UMLType;
                var destType = model.CodeElementsById[association.DestId] as UMLType;
                var sourceTypeInCode = GetTypeFromUMLType(sourceType, codeTypesByFullName);
                var targetTypeInCode = GetTypeFromUMLType(destType, codeTypesByFullName);

                if (sourceTypeInCode == null || targetTypeInCode == null)
                    continue;

                // Example: for an association Order→Customer, a missing dependency is reported
                // unless Order's code uses Customer; otherwise Customer is recorded for Order.
                if (!sourceTypeInCode.TypesUsed.Contains(targetTypeInCode))
                {
                    report.MissingDependenciesInCode.Add(new(sourceTypeInCode.FullName, targetTypeInCode.FullName));
                }
                else
                {
                    if (!typesWithMissingDependenciesInCode.ContainsKey(sourceType))
                        typesWithMissingDependenciesInCode[sourceType] = new HashSet<IType>();
                    typesWithMissingDependenciesInCode[sourceType].Add(targetTypeInCode);
                }
            }

            // Looking for inter type dependencies declared in code and not in the model
            foreach (var type in model.Types)
            {
                var typeInCode = GetTypeFromUMLType(type, codeTypesByFullName);
                if (typeInCode == null)
                    continue;

                // A field is reported when its type is a model type that no association of this
                // model type confirmed: a Customer field in Order counts unless Order→Customer was
                // confirmed. One entry is added per field, so two such fields give two entries.
                foreach (var fieldInCode in typeInCode.Fields)
                    if (fieldInCode.FieldType != null && (!typesWithMissingDependenciesInCode.ContainsKey(type) || typesWithMissingDependenciesInCode.ContainsKey(type) && !typesWithMissingDependenciesInCode[type].Contains(fieldInCode.FieldType)))
                        if (model.CodeElementsByFullname.ContainsKey(fieldInCode.FieldType.FullName))
                            report.AddedDependenciesInCode.Add(new(typeInCode.FullName, fieldInCode.FieldType.FullName));

                // Looking for code logic not in the model
                var methodsInUML = new HashSet<string>();
                foreach (var met in type.Methods)
                    methodsInUML.Add(met.Name);

                // Constructors and compiler-generated methods are skipped; the lookup uses
                // SimpleName but the report stores Name.
                foreach (var met in typeInCode.Methods.Where(m => !m.IsConstructor && !m.IsGeneratedByCompiler))
                    if (!methodsInUML.Contains(met.SimpleName))
                        report.MissingMethodsInUML.Add(new(typeInCode.FullName, met.Name));

                var fieldsInUML = new HashSet<string>();
                foreach (var field in type.Fields)
                    fieldsInUML.Add(field.Name);

                foreach (var field in typeInCode.Fields)
                    if (!fieldsInUML.Contains(field.Name))
                        report.MissingFieldsInUML.Add(new(typeInCode.FullName, field.Name));
            }

            return report;
        }

        /// <summary>
        /// Returns the best code type whose full name equals the model type's, or null when there
        /// is none.
        /// </summary>
        private IType GetTypeFromUMLType(UMLType umlType, Dictionary<string, List<IType>> allTypesByFullname)
        {
            if (allTypesByFullname.ContainsKey(umlType.FullName))
            {
                IType matchedType = FindBestMatch(umlType, allTypesByFullname[umlType.FullName], true);
                return matchedType;
            }
            else
                return null;
        }

        /// <summary>
        /// Scores each candidate by counting its methods and fields whose names occur among the
        /// model type's method and field names, each overload counting separately. The highest
        /// non-zero score wins and ties keep the earlier candidate: A with 2 matches and B with 3
        /// gives B. With no match, isFullName true returns the first candidate and false returns
        /// null; an empty list returns null.
        /// </summary>
        private IType FindBestMatch(UMLType umlType, List<IType> types, bool isFullName)
        {
            int maxNbMethodsFields = 0;
            int nbMethodsFields = 0;
            IType matchedType = null;

            HashSet<string> allMethodsFieldsInUML = new HashSet<string>();

            foreach (var method in umlType.Methods)
                allMethodsFieldsInUML.Add(method.Name);

            foreach (var field in umlType.Fields)
                allMethodsFieldsInUML.Add(field.Name);

            foreach (var type in types)
            {
                nbMethodsFields = 0;

                foreach (var method in type.Methods)
                    if (allMethodsFieldsInUML.Contains(method.SimpleName))
                        ++nbMethodsFields;

                foreach (var field in type.Fields)
                    if (allMethodsFieldsInUML.Contains(field.Name))
                        ++nbMethodsFields;

                if (nbMethodsFields > 0 && nbMethodsFields > maxNbMethodsFields)
                {
                    matchedType = type;
                    maxNbMethodsFields = nbMethodsFields;
                }
            }

            if (matchedType == null && types.Count > 0 && isFullName)
                matchedType = types[0];

            return matchedType;
        }
    }
}
