/*
 * Bit flags for the corners of a rectangle, one bit each; Top (0x3), Bottom (0xC) and All (0xF)
 * are unions, e.g. TopLeft|TopRight.
 */
using System;


namespace BrinoVel.Drawing.Helpers
{
   [Flags]
   public enum RectangleCorners
   {
      None = 0x0,
      TopLeft = 0x1,
      TopRight = 0x2,
      BottomLeft = 0x4,
      BottomRight = 0x8,
      All = 0xF,
      Top = 0x3,
      Bottom = 0xC
   }
}
