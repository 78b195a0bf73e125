/*
 * Namespace element holding nested namespaces and its own types, methods and fields, with
 * maintainability, counts and coverage.
 */
using System.Collections.Generic;

namespace GalveNo.API.CodeModel
{
    public interface IXNamespace: IXCodeElement
    {
        /// <summary>
        /// Nested namespaces, letting namespaces form a tree.
        /// </summary>
        List<IXNamespace> ChildNamespaces { get; }

        List<IXType> Types { get; }
        List<IXMethod> Methods { get; }
        List<IXField> Fields { get; }

        int MaintainabilityIndex { get; }

        uint NbTypes { get; }
        uint NbMethods { get; }
        uint NbLinesOfCodeCovered { get; }
        float PercentageCoverage { get; }
    }
}
