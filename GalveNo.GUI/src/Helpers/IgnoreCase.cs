/*
 * A case-sensitivity switch in which Yes is 0, so the default value is Yes.
 */
namespace GalveNo.Helpers;

public enum IgnoreCase
{
    Yes,
    No
}
