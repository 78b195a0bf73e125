/*
 * Method element with flags for property accessors, constructors and class constructors, plus its
 * declaration line, complexity, maintainability, parameter and variable counts, and coverage.
 */
namespace GalveNo.API.CodeModel
{
    public interface IXMethod: IXCodeElement
    {
        bool IsPropertyGetter { get; }
        bool IsPropertySetter { get; }
        bool IsConstructor { get; }
        bool IsClassConstructor { get; }

        int SourceDeclLine { get; }
        uint CyclomaticComplexity { get; }
        int MaintainabilityIndex { get; }
        uint NbParameters { get; }
        uint NbVaraibles { get; }

        uint NbLinesOfCodeCovered { get; }
        float PercentageCoverage { get; }
    }
}
