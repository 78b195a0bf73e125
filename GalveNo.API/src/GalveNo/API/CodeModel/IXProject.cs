/*
 * Project element listing its namespaces, types, methods and fields, with counts, maintainability,
 * coverage and the package metrics abstractness and instability.
 */
using System.Collections.Generic;

namespace GalveNo.API.CodeModel
{
    public interface IXProject: IXCodeElement
    {
        List<IXNamespace> Namespaces { get; }
        List<IXType> Types { get; }
        List<IXMethod> Methods { get; }
        List<IXField> Fields { get; }

        int MaintainabilityIndex { get; }

        uint NbNamespaces { get; }
        uint NbTypes { get; }
        uint NbMethods { get; }
        float Abstractness { get; }
        float Instability { get; }

        /// <summary>
        /// Covered line count alongside its percentage form.
        /// </summary>
        uint NbLinesOfCodeCovered { get; }
        float PercentageCoverage { get; }
    }
}
