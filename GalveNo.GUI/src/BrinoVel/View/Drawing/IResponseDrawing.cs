/*
 * Declares one method that draws an AIResponse onto an Avalonia DrawingContext, given the x and y
 * positions and the width, and returns an int.
 */
using Avalonia.Media;
using BrinoVel.Model.Responses;
using HorizontalAlignment = Avalonia.Layout.HorizontalAlignment;

namespace BrinoVel.View.Drawing
{
   interface IResponseDrawing
   {
      int Draw(AIResponse response, DrawingContext graphics, int xposition, int yposition, int width);
   }
}
