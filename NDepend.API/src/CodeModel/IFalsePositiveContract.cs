/*
 * Declares an abstract false-positive record: rule id plus begin and end lines.
 */
namespace NDepend.CodeModel;

internal abstract class IFalsePositiveContract : IFalsePositive
{
    // IFalsePositive
    public abstract string RuleId { get; }
    public abstract int BeginLine { get; }
    public abstract int EndLine { get; }
}
