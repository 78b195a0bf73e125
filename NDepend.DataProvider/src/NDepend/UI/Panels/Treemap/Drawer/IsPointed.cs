/*
 * A two-state answer to whether a node is under the pointer, where Yes is 0.
 */
namespace NDepend.UI.Panels.Treemap.Drawer;

internal enum IsPointed
{
    Yes = 0, No = 1,
};
