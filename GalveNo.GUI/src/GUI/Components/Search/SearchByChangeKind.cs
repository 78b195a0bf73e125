/*
 * The change kinds a search can be narrowed to, with implicit values 0 to 9.
 */
namespace GalveNo.GUI.Components.Search;

public enum SearchByChangeKind
{
    CodeWasChangeOrWasAddedOrWasRemoved,
    CodeWasChanged,
    WasAdded,
    WasRemoved,
    VisibilityWasChanged,
    CommentsWereChanged,
    BecameObsolete,
    IsUsedRecently,
    IsUsedDifferently,
    IsNotUsedAnymore
}
