/*
 * Element that contains namespaces, types, methods and fields with their counts and coverage,
 * matching IXNamespace's members except the maintainability index.
 */
using System.Collections.Generic;

namespace GalveNo.API.CodeModel
{
    public interface IXNamespaceContainer : IXCodeElement
    {
        List<IXNamespace> ChildNamespaces { get; }

        List<IXType> Types { get; }
        List<IXMethod> Methods { get; }
        List<IXField> Fields { get; }

        uint NbTypes { get; }
        uint NbMethods { get; }
        uint NbLinesOfCodeCovered { get; }
        float PercentageCoverage { get; }
    }
}
