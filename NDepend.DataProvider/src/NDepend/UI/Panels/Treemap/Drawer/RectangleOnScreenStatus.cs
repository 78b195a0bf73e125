/*
 * Bit flags for how much of a rectangle is on screen, with one bit for each visible border.
 */
using System;

namespace NDepend.UI.Panels.Treemap.Drawer;

[Flags]
internal enum RectangleOnScreenStatus : byte
{
    /// <summary>
    /// This sets all four border bits plus PartiallyVisible: 1+2+4+8+16 = 31.
    /// </summary>
    CompletlyVisible = 0b0001_1111,
    NotVisible = 0b0000_0000,
    LeftBorderVisible = 0b0000_0001,
    RightBorderVisible = 0b0000_0010,
    TopBorderVisible = 0b0000_0100,
    BottomBorderVisible = 0b0000_1000,
    PartiallyVisible = 0b0001_0000,
}
