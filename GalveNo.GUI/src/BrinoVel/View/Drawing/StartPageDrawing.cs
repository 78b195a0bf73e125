/*
 * Draws the start page as four outlined action boxes in a two-column grid, followed by two text
 * links, and turns pointer input on those areas into view events. Draw lays everything out and
 * stores each clickable area in the fields, so hit testing in the pointer handlers always uses the
 * geometry from the last Draw. Before the first Draw the four geometries are null and the link
 * rectangles are empty. Clicks and hover react only while the view is active and the drawing is
 * marked visible.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Media;
using System;
using System.Globalization;
using static BrinoVel.Drawing.Helpers.DrawingHelpers;
using static BrinoVel.View.AIView;

namespace BrinoVel.View.Drawing;

class StartPageDrawing : BaseDrawing
{
    // Detailed regions for interactions
    StreamGeometry? m_queryRegion = null;
    StreamGeometry? m_graphRegion = null;
    StreamGeometry? m_MetricsRegion = null;
    StreamGeometry? m_auditRegion = null;
    /// <summary>
    /// Plain rectangles for the two text links, 200 wide and 24 high, so a hit can land beside the
    /// visible text.
    /// </summary>
    Rect m_exploreMoreSamples;
    Rect m_onlineDocumentation;
    /// <summary>
    /// Title colour for the action boxes, chosen on each Draw: black when the view is active, gray
    /// otherwise.
    /// </summary>
    IBrush? m_CurrentTextBrush = null;

    // Constructor: Initializes a new instance of the StartPageDrawing class.
    public StartPageDrawing(AIDrawingPanel aIGui, AIView mainView) : base(aIGui, mainView)
    {
        // The handlers are attached to the shared panel, so they fire for every pointer event
        // there and must filter on visibility and view state themselves.
        m_aiGui.PointerMoved += MouseMove;
        m_aiGui.PointerPressed += MouseClick;
    }

    // Resets the view
    public void Reset()
    {
        // Only the four geometries are cleared; the link rectangles keep their last values until
        // the next Draw.
        m_queryRegion = null;
        m_graphRegion = null;
        m_MetricsRegion = null;
        m_auditRegion = null;
    }

    private void MouseClick(object? sender, PointerPressedEventArgs e)
    {
        if (m_MainView.IsActive() && isVisible)
        {
            var point = e.GetPosition(m_aiGui);
            // The first region containing the point decides which chat identifier is raised; the
            // Fix Code box is stored in the metrics field and raises the code-fix sample.
            if (m_queryRegion != null && m_queryRegion.FillContains(point))
                m_MainView.OnOpenChatEvent(new OpenChatEventArgs("IxlaVelSample_Query Code"));
            else if (m_auditRegion != null && m_auditRegion.FillContains(point))
                m_MainView.OnOpenChatEvent(new OpenChatEventArgs("IxlaVelSample_Audit Code"));
            else if (m_MetricsRegion != null && m_MetricsRegion.FillContains(point))
                m_MainView.OnOpenChatEvent(new OpenChatEventArgs("IxlaVelSample_Code Fix"));
            else if (m_graphRegion != null && m_graphRegion.FillContains(point))
                m_MainView.OnOpenChatEvent(new OpenChatEventArgs("IxlaVelSample_Graphs"));
            else if (m_exploreMoreSamples.Contains(point))
                m_MainView.OnOpenChatEvent(new OpenChatEventArgs("IxlaVel_AI_Samples"));
            else if (m_onlineDocumentation.Contains(point))
                m_MainView.OnOnlineDocumentationEvent(null);
        }
    }

    public void MouseMove(object? sender, PointerEventArgs e)
    {
        if (isVisible && m_MainView.IsActive())
        {
            var point = e.GetPosition(m_aiGui);
            if ((m_queryRegion != null && m_queryRegion.FillContains(point)) ||
                (m_auditRegion != null && m_auditRegion.FillContains(point)) ||
                (m_MetricsRegion != null && m_MetricsRegion.FillContains(point)) ||
                 (m_graphRegion != null && m_graphRegion.FillContains(point)) ||
                 m_exploreMoreSamples.Contains(point) ||
                 m_onlineDocumentation.Contains(point))
            {
                // A hit on any clickable area shows the hand cursor and returns early so the arrow
                // reset is skipped; outside an active, visible view the cursor is left unchanged.
                m_aiGui.Cursor = new Cursor(StandardCursorType.Hand);
                return;
            }
            m_aiGui.Cursor = new Cursor(StandardCursorType.Arrow);
        }
    }

    private void AddAction(DrawingContext context, ref StreamGeometry? region, Rect rect, string title, string subtitle)
    {

        var roundedRect = new RoundedRect(rect, 5, 5);
        // The ref parameter stores the geometry in the caller's field, so drawing an action and
        // registering its hit region happen in one step.
        region = GeometryHelper.RoundedRectToGeometry(roundedRect);
        context.DrawGeometry(null, new Pen(Brushes.Black), region);

        var formattedText = new FormattedText(title,
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                MediumBoldTypeface, 16, m_CurrentTextBrush);

        var formattedText2 = new FormattedText(subtitle,
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                RegularTypeface, 12, Brushes.Gray);

        // Title and subtitle are inset 4 pixels, with the subtitle 20 pixels lower, beneath the
        // 16-point title.
        context.DrawText(formattedText, new Point(rect.X + 4, rect.Y + 4));
        context.DrawText(formattedText2, new Point(rect.X + 4, rect.Y + 24));
    }

    // Draws the response from BrinoVel
    public override int Draw(BrinoVel.Model.Responses.AIResponse response, DrawingContext context, int xposition, int yposition, int width)
    {
        isVisible = true;

        m_CurrentTextBrush = (m_MainView.IsActive() ? Brushes.Black : Brushes.Gray);

        const int columns = 2;
        const int h = 24;
        // Each column is half the width less 8; for width 600, w is 292, the right column starts
        // at x0 + 296, and each box is 54 high.
        int w = width / columns - 8;
        var x0 = xposition;
        // Content starts 130 pixels below the given position, and each row of boxes advances y by
        // 58.
        var y = yposition + 130;
        AddAction(context, ref m_queryRegion, new Rect(x0, y, w, 2 * h + 6), "Ask your code", "Chat with your code using a natural language");
        AddAction(context, ref m_auditRegion, new Rect(x0 + w + 4, y, w, 2 * h + 6), "Audit Code", "Get useful advices to improve the code");
        y += 2 * h + 10;
        AddAction(context, ref m_MetricsRegion, new Rect(x0, y, w, 2 * h + 6), "Fix Code", "Fix classes, methods and projects");
        AddAction(context, ref m_graphRegion, new Rect(x0 + w + 4, y, w, 2 * h + 6), "Dependency Graphs", "Generate a dependency graph or a matrix");
        y += 2 * h + 10;

        m_exploreMoreSamples = new Rect(x0, y, 200, h);
        // The documentation link sits 29 pixels below the samples link.
        m_onlineDocumentation = new Rect(x0, y + h + 5, 200, h);

        var formattedText = new FormattedText("Explore more use cases...",
            CultureInfo.CurrentCulture, FlowDirection.LeftToRight, RegularTypeface,
            12, GalveNo.Helpers.ColorsManager.CornflowerBlue);
        context.DrawText(formattedText, m_exploreMoreSamples.TopLeft);

        var formattedText2 = new FormattedText("Online Documentation",
            CultureInfo.CurrentCulture, FlowDirection.LeftToRight, RegularTypeface,
            12, GalveNo.Helpers.ColorsManager.CornflowerBlue);
        context.DrawText(formattedText2, m_onlineDocumentation.TopLeft);

        // Returns the bottom of the drawn area plus spacing; for yposition 0 the links sit at 246
        // and 275 and the result is 304.
        return y + 2 * h + 10;
    }
}
