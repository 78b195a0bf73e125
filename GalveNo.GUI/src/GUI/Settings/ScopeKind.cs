/*
 * Three scope kinds, with implicit values from Layer 0 to WorkingSet 2.
 */
namespace GalveNo.GUI.Settings;

public enum ScopeKind
{
    Layer,
    Feature,
    WorkingSet
}
