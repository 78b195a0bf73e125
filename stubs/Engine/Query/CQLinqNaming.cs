// Stands in for the engine's CQLinq name tests on one code element (NameLike, FullNameLike,
// SimpleNameLike with a regex, "\i" at its end for ignoring case), which the queries of the code
// search call.
using System.Linq;
using NDepend.CodeModel;

namespace NDepend.Reserved.CQLinq
{
    public static class ExtensionMethodsCQLinqNaming
    {
        public static bool NameLike(this ICodeElement codeElement, string regexString) => new[] { codeElement }.WithNameLike(regexString).Any();

        public static bool FullNameLike(this ICodeElement codeElement, string regexString) => new[] { codeElement }.WithFullNameLike(regexString).Any();

        public static bool SimpleNameLike(this ICodeElement codeElement, string regexString) => new[] { codeElement }.WithSimpleNameLike(regexString).Any();
    }
}
