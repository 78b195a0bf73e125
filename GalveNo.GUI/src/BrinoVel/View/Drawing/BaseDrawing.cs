/*
 * An abstract base for response drawings that render an AI response onto a DrawingContext at a
 * given position and width, with Draw returning an int. It keeps the owning panel and main view, a
 * line height used for wrapping, and a list of rectangles paired with response links.
 * CalculateXYPosition measures a text run with the given font and advances a pen position, moving
 * to a new line when the run would pass the width.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Threading;
using BrinoVel.Model;
using BrinoVel.Model.Responses;
using BrinoVel.Model.Tokens;
using BrinoVel.Model.Tokens.Links;
using System;
using System.Collections.Generic;
using System.Globalization;
using GalveNo.Helpers;

namespace BrinoVel.View.Drawing
{
    internal abstract class BaseDrawing : IResponseDrawing
    {
        protected AIDrawingPanel m_aiGui;
        protected AIView m_MainView;
        protected int m_lineHeight;

        public abstract int Draw(AIResponse response, DrawingContext context, int xPosition, int yPosition, int width);

        public bool isVisible = false;
        protected bool refreshTokens = false;

        public List<Tuple<Rect, ResponseLink>> m_LinksInPanel = new List<Tuple<Rect, ResponseLink>>();


        public BaseDrawing(AIDrawingPanel aIGui, AIView mainView)
        {
            m_aiGui = aIGui;
            m_MainView = mainView;
        }

        private void TimerCallback(object? sender, EventArgs e)
        {
            if (refreshTokens)
                m_aiGui.InvalidateVisual();
        }

        protected void CalculateXYPosition(string text, int xOffset, int xPosition, int yPosition, int width, Typeface typeface, double fontSize, IBrush brush, ref int tokenWidth, ref int newXPos, ref int newYPos)
        {
            var ft = new FormattedText(
                 text,
                 System.Globalization.CultureInfo.CurrentCulture,
                 FlowDirection.LeftToRight,
                 typeface,
                 fontSize,
                 brush);
            // The int cast truncates the width toward zero, so fractional pixels are dropped.
            tokenWidth = (int)(ft.Width);

            // Example: with xPosition 180, a token width of 40 and a width of 200, 220 is greater
            // than 200, so the pen moves down by m_lineHeight and returns to xOffset.
            if (xPosition + tokenWidth > width)
            {
                newYPos = yPosition + m_lineHeight;
                newXPos = xOffset;
            }
            else
            {
                newYPos = yPosition;
                newXPos = xPosition + tokenWidth;
            }
        }
    }
}
