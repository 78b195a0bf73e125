/*
 * Search options held as single bits that combine with |; None is 0.
 */
namespace GalveNo.GUI.Components.Search;

public enum SearchOptions
{
    None,
    QueryGeneratedExpanded = 1 << 0,
    NameOptionExpanded = 1 << 1,
    NameMatchCase = 1 << 2,
    NameIncludeThirdParty = 1 << 3,
    NameFullName = 1 << 4,
    NameExactName = 1 << 5,
    NameSimpleName = 1 << 6,
    /// <summary>
    /// Default is 8 | 64, so 72.
    /// </summary>
    Default = NameIncludeThirdParty | NameSimpleName
}
