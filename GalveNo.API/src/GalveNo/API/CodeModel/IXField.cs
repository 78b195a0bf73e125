/*
 * Field element, possibly an enum value, with its source declaration line.
 */
namespace GalveNo.API.CodeModel
{
    public interface IXField: IXCodeElement
    {
        bool IsEnumValue { get; }
        int SourceDeclLine { get; }
    }
}
