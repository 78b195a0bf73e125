/*
 * Declares a metric as an enumerable of element and value pairs over a definition domain of code
 * elements. The element type must be a code element class and the numeric type a value type.
 * ValueOf, the indexer, MinValue and MaxValue all return nullable values. ElementsWithValue gives
 * the reverse lookup, from a value to its elements.
 */
namespace NDepend.CodeModel {
    public interface ICodeMetricValue<TCodeElement, TNumeric> 
        where TCodeElement : class, ICodeElement where TNumeric : struct {
        TCodeElement CodeElement { get; }
        TNumeric Value { get; }
    }

    public interface ICodeMetric<TCodeElement, TNumeric> : System.Collections.Generic.IEnumerable<ICodeMetricValue<TCodeElement, TNumeric>>
        where TCodeElement : class, ICodeElement where TNumeric : struct {
        int DefinitionDomainCount { get; }
        System.Collections.Generic.IEnumerable<TCodeElement> DefinitionDomain { get; }

        bool DefinedFor(TCodeElement codeElement);
        TNumeric? ValueOf(TCodeElement codeElement);
        TNumeric? this[TCodeElement codeElement] { get; }
        System.Collections.Generic.IEnumerable<TCodeElement> ElementsWithValue(TNumeric value);
        System.Collections.Generic.IEnumerable<TNumeric> Values { get; }
        TNumeric? MinValue { get; }
        TNumeric? MaxValue { get; }
    }
}
