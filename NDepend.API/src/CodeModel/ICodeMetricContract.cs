/*
 * Declares an internal abstract class for ICodeMetric whose lookups return TNumeric?, which is
 * Nullable<TNumeric> because TNumeric is constrained to struct, so an implementation can return
 * null.
 */
using System.Collections.Generic;

namespace NDepend.CodeModel;

internal abstract class ICodeMetricContract<TCodeElement, TNumeric> : ICodeMetric<TCodeElement, TNumeric>
    where TCodeElement : class, ICodeElement
    where TNumeric : struct
{
    // ICodeMetric
    public abstract IEnumerator<ICodeMetricValue<TCodeElement, TNumeric>> GetEnumerator();
    public abstract int DefinitionDomainCount { get; }
    public abstract IEnumerable<TCodeElement> DefinitionDomain { get; }
    public abstract bool DefinedFor(TCodeElement codeElement);
    public abstract TNumeric? this[TCodeElement codeElement] { get; }
    public abstract TNumeric? ValueOf(TCodeElement codeElement);
    public abstract IEnumerable<TCodeElement> ElementsWithValue(TNumeric value);
    public abstract IEnumerable<TNumeric> Values { get; }
    public abstract TNumeric? MinValue { get; }
    public abstract TNumeric? MaxValue { get; }
    /// <summary>
    /// Forwards the non-generic GetEnumerator to the abstract generic one, so both enumeration
    /// paths yield the same sequence.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
}
