/*
 * Type element exposing its methods and fields, interface, structure, class and enumeration flags,
 * its declaration line, member counts, maintainability index, LCOMHS value and coverage.
 */
using System.Collections.Generic;

namespace GalveNo.API.CodeModel
{
    public interface IXType: IXCodeElement
    {
        List<IXMethod> Methods { get; }
        List<IXField> Fields { get; }

        bool IsInterface { get; }
        bool IsStructure { get; }
        bool IsClass { get; }
        bool IsEnumeration { get; }

        int SourceDeclLine { get; }

        uint NbMethods { get; }
        uint NbFields { get; }

        int MaintainabilityIndex { get; }
        float LCOMHS { get; }

        uint NbLinesOfCodeCovered { get; }
        float PercentageCoverage { get; }
    }
}
