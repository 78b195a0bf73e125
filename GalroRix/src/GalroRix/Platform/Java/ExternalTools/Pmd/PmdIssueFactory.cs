/*
 * Converts parsed report fields into issue records and turns JVM method descriptors into lists of
 * parameter type names. The FindBugs parser builds its records through BuildIssueData, which
 * passes the fields in the DataForIssue constructor's order along with two fixed zero values.
 * ExtractFieldsFromMethodDescriptor scans a descriptor character by character. For object types it
 * calls GetClassFromDescriptor, which also tells it where to resume.
 * ExtractFieldsFromMethodDescriptor2 instead splits the parameter part on semicolons.
 */
using System;
using System.Collections.Generic;
using NDepend.Helpers.ExternalTools.Impl;

namespace GalroRix.Platform.Java.ExternalTools.Pmd;

/// <summary>
/// Convertie les fichiers de rapports XML des outils avec des format largement similaire vers un format commun
/// </summary>
internal static class PmdIssueFactory
{
    /// <summary>
    /// convertie les fichiers de rapport d'analyse PMD en format de point Issue de NDepend
    /// </summary>
    internal static DataForIssue BuildIssueData(string toolname, string packagename, string classname, string methodname, string filepath, int beginline, int endline, int begincolumn, int endcolumn, string name, string famillyname, string description, int priority)
    {
        // The byte argument and the last int argument are 0 whatever the input.
        return new DataForIssue(
            toolname,
            filepath,
            packagename,
            (byte)0,
            classname,
            methodname,
            beginline,
            name,
            famillyname,
            endline,
            begincolumn,
            endcolumn,
            description,
            priority,
            0);
    }

    private static bool methodIsConstructor(string methodName) => methodName == "<init>" || methodName == "<clinit>";

    /// <summary>
    /// Converti les signatures de méthodes en format canonique vers un format d'arguments
    /// </summary>
    /// <param name="methodDescriptor">Signature de la méthode en format canonique</param>
    /// <param name="methodTypeSimpleNameOfParameters">Argument de la signature passée en argument</param>
    private static void BuildCoverageMethod(string methodDescriptor, out List<string> methodTypeSimpleNameOfParameters)
    {
        methodTypeSimpleNameOfParameters = ExtractFieldsFromMethodDescriptor(methodDescriptor);
    }

    internal static List<string>? ExtractFieldsFromMethodDescriptor(string descriptor)
    {

        // A descriptor containing "()" has no parameters and gives null rather than an empty list.
        // A scan that ends without reaching ')' also gives null.
        if (descriptor.Contains("()"))
            return null;
        var rec = new List<string>();
        var indicteurTableau = "";
        for (var i = 1; i < descriptor.Length; i++)
        {
            switch (descriptor[i])
            {
                case 'S':
                    rec.Add("short" + indicteurTableau);
                    break;
                case 'Z':
                    rec.Add("boolean" + indicteurTableau);
                    break;
                case '[':
                    indicteurTableau += "[]";
                    break;
                case ')':
                    return rec;
                case 'B':
                    rec.Add("byte" + indicteurTableau);
                    break;
                case 'C':
                    rec.Add("char" + indicteurTableau);
                    break;
                case 'D':
                    rec.Add("double" + indicteurTableau);
                    break;
                case 'F':
                    rec.Add("float" + indicteurTableau);
                    break;
                case 'I':
                    rec.Add("int" + indicteurTableau);
                    break;
                case 'J':
                    rec.Add("long" + indicteurTableau);
                    break;
                case 'L':
                    rec.Add(GetClassFromDescriptor(descriptor, i, out i) + indicteurTableau);
                    break;
            }
            if (indicteurTableau != "" && descriptor[i] != '[')
                indicteurTableau = "";
        }
        return null;
    }

    internal static string GetClassFromDescriptor(string descriptor, int index, out int indexAfter)
    {
        // index points at the 'L'. The name runs from the next character to the first ';' after
        // it, and indexAfter is that ';' position, so the caller's loop increment moves past it.
        // Only the part after the last '/' is returned: java/lang/String gives String. With no ';'
        // left, Substring receives -1 and throws ArgumentOutOfRangeException.
        var fieldstart = descriptor.Substring(index + 1);
        var field = fieldstart.Substring(0, fieldstart.IndexOf(';'));
        indexAfter = field.Length + 1 + index;
        if (indexAfter <= index)
            throw new SystemException("Il y a un probleme dans le parseur qui pourrait resulter en une boucle infinie");
        return field.Substring(field.LastIndexOf('/') + 1);
    }


    internal static List<string>? ExtractFieldsFromMethodDescriptor2(string descriptor)
    {
        var rec = new List<string>();
        // Split(')')[0] keeps the parameter part, Remove drops the '(', and each ';'-terminated
        // piece is one object parameter. Example: ([Ljava/lang/String;)V gives the piece
        // [Ljava/lang/String, whose single '[' adds one [] and yields String[].
        var tmpString = descriptor.Split(')')[0].Remove(0, 1);
        var splitters = new[] { ';' };
        foreach (var tmp in tmpString.Split(splitters))
        {
            if (tmp != "")
            {
                var rajouter = "";
                if (tmp.Contains("["))
                {
                    // One [] is added per position from the first '[' to the last, so [[Lfoo/Bar
                    // gives Bar[][].
                    for (var i = tmp.IndexOf('['); i < tmp.LastIndexOf('[') + 1; i++)
                        rajouter += "[]";
                }
                // On stock que ce qu'il y a apres le dernier slash. 
                // Jacoco signature : (LIssueDepend/Java/Com/ClassDependency;)V
                // Donne un truc du genre : ClassDependency
                rec.Add(tmp.Remove(0, tmp.LastIndexOf('/') + 1) + rajouter);
            }
        }
        // When no non-empty piece is found, for example with ()V, the result is null rather than
        // an empty list.
        if (rec.Count != 0)
            return rec;
        return null;
    }
}
