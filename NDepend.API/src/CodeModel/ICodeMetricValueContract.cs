/*
 * Declares an abstract pair of a code element and its non-nullable metric Value.
 */
namespace NDepend.CodeModel;

internal abstract class ICodeMetricValueContract<T, TNumeric> : ICodeMetricValue<T, TNumeric>
    where T : class, ICodeElement
    where TNumeric : struct
{
    // ICodeMetricValue
    public abstract T CodeElement { get; }
    public abstract TNumeric Value { get; }
}
