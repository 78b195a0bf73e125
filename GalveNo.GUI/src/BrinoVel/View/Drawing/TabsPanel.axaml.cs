/*
 * Draws a strip of chat tabs, scrolled by back and next arrows when they do not all fit, and lets
 * the user select, close or rename chats. Render rebuilds four rectangle-keyed dictionaries each
 * time it paints, and the pointer and double-tap handlers hit-test against them, so they always
 * reflect the last painted layout. Selection and closing are forwarded to the AIView given to
 * Initialize, which must be called before such clicks. Renaming happens in place through the
 * TextChatName box, which is moved over the tab and shown. UpdateChats and SetCurrentChat replace
 * state and request a repaint.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using BrinoVel.Drawing.Helpers;
using BrinoVel.Model;
using static BrinoVel.View.AIView;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BrinoVel.View.Drawing;

internal partial class TabsPanel : UserControl
{
    AIView m_View;
    List<BrinoVelChat> m_BrinoVelChats;
    BrinoVelChat? m_ActiveChat = null;
    BrinoVelChat? m_CurrentChatToRename;
    StreamGeometry? m_ButtonBack = null;
    StreamGeometry? m_ButtonNext = null;
    /// <summary>
    /// Maps each visible tab rectangle to its chat; Rect compares by value, and tabs never share a
    /// rectangle because each one is placed further right.
    /// </summary>
    Dictionary<Rect, BrinoVelChat> m_ChatTabs;
    Dictionary<Rect, BrinoVelChat> m_CloseChatTabs;
    /// <summary>
    /// Rename areas are registered but not painted; the reverse map finds a chat's rename area so
    /// the text box can be placed there.
    /// </summary>
    Dictionary<Rect, BrinoVelChat> m_RenameChatTabs;
    Dictionary<BrinoVelChat, Rect> m_RenameChatTabsByChat;
    /// <summary>
    /// Index of the first chat shown; Render adjusts it so the active chat stays visible.
    /// </summary>
    int m_StartTab = 0;
    readonly int m_TabWidth = 150;

    // Initializes a new instance of the TabsPanel class.
    public TabsPanel()
    {
        m_BrinoVelChats = new List<BrinoVelChat>();
        m_ChatTabs = new Dictionary<Rect, BrinoVelChat>();
        m_CloseChatTabs = new Dictionary<Rect, BrinoVelChat>();
        m_RenameChatTabs = new Dictionary<Rect, BrinoVelChat>();
        m_RenameChatTabsByChat = new Dictionary<BrinoVelChat, Rect>();
        InitializeComponent();
        RootCanvas.PointerPressed += RootCanvas_PointerPressed;
        RootCanvas.PointerMoved += RootCanvas_PointerMoved;
        RootCanvas.DoubleTapped += RootCanvas_DoubleTapped;
        TextChatName.KeyDown += TextChatName_KeyDown;
    }

    public void Initialize(AIView view)
    {
        m_View = view;
    }

    private void TextChatName_KeyDown(object? sender, KeyEventArgs e)
    {
        // Only Enter commits; blank or whitespace text leaves the box open and the name unchanged.
        if (e.Key == Key.Enter && m_CurrentChatToRename != null)
        {
            string txt = TextChatName.Text;
            if (!string.IsNullOrWhiteSpace(txt))
            {
                m_CurrentChatToRename.Name = txt;
                TextChatName.IsVisible = false;
                RootCanvas.InvalidateVisual();
            }
        }
    }

    private void RootCanvas_DoubleTapped(object? sender, Avalonia.Interactivity.RoutedEventArgs e)
    {
        if (e is TappedEventArgs ep)
        {
            var point = ep.GetPosition(RootCanvas);
            // A double tap anywhere on a tab opens the rename box over that whole tab.
            foreach (var r in m_ChatTabs.Keys)
            {
                if (r.Contains(point))
                {
                    m_CurrentChatToRename = m_ChatTabs[r];
                    ShowTextBox(r, m_CurrentChatToRename.Name);
                    return;
                }
            }
        }
    }

    // Events for hover
    private void RootCanvas_PointerMoved(object? sender, PointerEventArgs e)
    {
        Point point = e.GetPosition(RootCanvas);
        // Only close buttons change the cursor; tabs and arrows keep the arrow cursor.
        foreach (var r in m_CloseChatTabs.Keys)
        {
            if (r.Contains(point))
            {
                this.Cursor = new Cursor(StandardCursorType.Hand);
                return;
            }
        }
        this.Cursor = new Cursor(StandardCursorType.Arrow);

    }

    // Detects clicks on the close buttons
    private void RootCanvas_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        Point point = e.GetPosition(RootCanvas);
        // Back stops at the first tab; Next has no limit in this handler, but Render resets the
        // start to the active chat's index whenever that chat would fall before it.
        if (m_ButtonBack != null && m_ButtonBack.FillContains(point) && m_StartTab > 0)
        {
            m_StartTab--;
            RootCanvas.InvalidateVisual();
        }
        else if (m_ButtonNext != null && m_ButtonNext.FillContains(point))
        {
            m_StartTab++;
            RootCanvas.InvalidateVisual();
        }
        else
        {
            // Close and rename areas lie within their tab's span, so they are tested before tabs
            // to keep such a click from also selecting the chat.
            foreach (var r in m_CloseChatTabs.Keys)
            {
                if (r.Contains(point))
                {
                    m_View.OnCloseChatEvent(new ChatEventArgs(m_CloseChatTabs[r]));
                    return;
                }
            }
            foreach (var r in m_RenameChatTabs.Keys)
            {
                if (r.Contains(point))
                {
                    m_CurrentChatToRename = m_RenameChatTabs[r];
                    ShowTextBox(m_RenameChatTabsByChat[m_CurrentChatToRename], m_CurrentChatToRename.Name);
                    return;
                }
            }
            foreach (var r in m_ChatTabs.Keys)
            {
                if (r.Contains(point))
                {
                    // The active chat is set locally before the event is raised so the repaint
                    // highlights it at once.
                    m_ActiveChat = m_ChatTabs[r];
                    m_View.OnSelectChatEvent(new ChatEventArgs(m_ActiveChat));
                    RootCanvas.InvalidateVisual();
                    return;
                }
            }
        }
    }

    private void ShowTextBox(Rect tabRect, string initialText)
    {
        TextChatName.Text = initialText;
        // The text box is placed at the rectangle's top-left corner, and focus lets Enter reach
        // its key handler.
        Canvas.SetLeft(TextChatName, tabRect.X);
        Canvas.SetTop(TextChatName, tabRect.Y);
        TextChatName.IsVisible = true;
        TextChatName.Focus();
    }

    // Updates the tabs
    public void UpdateChats(List<BrinoVelChat> chats)
    {
        // The list reference itself is stored, so later changes to that list appear on the next
        // repaint.
        m_BrinoVelChats = chats;
        RootCanvas.InvalidateVisual();
    }

    // Updates the tabs
    public void SetCurrentChat(BrinoVelChat currentChat)
    {
        m_ActiveChat = currentChat;
        RootCanvas.InvalidateVisual();
    }

    // Draws the control
    public override void Render(DrawingContext context)
    {
        base.Render(context);

        double width = this.Bounds.Width;
        // A 24-pixel light gray band with a dark bottom line forms the strip behind the tabs.
        context.FillRectangle(Brushes.LightGray, new Rect(0, 0, width, 24));
        context.DrawLine(new Pen(Brushes.DarkGray), new Point(0, 24), new Point(width, 24));

        int nbTabs = m_BrinoVelChats.Count;
        bool first = false;
        // When the tabs overflow, one tab slot is given up for the arrows; for width 700 and 6
        // chats, 900 exceeds 700, so 700 / 150 = 4, less 1, gives 3 tabs.
        if (nbTabs * m_TabWidth > width)
        {
            nbTabs = (int)(width / m_TabWidth) - 1;
            first = true;
        }

        // Keeps the active chat in view: with 3 visible tabs, start 0 and active index 5, the
        // start becomes 5 - 3 + 1 = 3, showing chats 3 to 5. A null or absent active chat gives -1
        // and no change.
        var index = m_BrinoVelChats.IndexOf(m_ActiveChat);
        if (index >= 0 && index < m_StartTab)
            m_StartTab = index;
        else if (index >= 0 && index >= m_StartTab + nbTabs)
            m_StartTab = index - nbTabs + 1;

        if (first)
        {
            // Arrows are placed 70 and 40 pixels from the right edge, and their out geometries
            // become the hit regions used by the click handler.
            DrawArrow(context, width - 70, 10, true, out m_ButtonBack);
            DrawArrow(context, width - 40, 10, false, out m_ButtonNext);
        }

        double currentX = 3;

        // All hit maps are cleared before being refilled, so only tabs painted in this pass can be
        // clicked.
        m_ChatTabs.Clear();
        m_CloseChatTabs.Clear();
        m_RenameChatTabs.Clear();
        m_RenameChatTabsByChat.Clear();
        for (int i = m_StartTab; i < m_StartTab + nbTabs && i < m_BrinoVelChats.Count; i++)
        {
            var chat = m_BrinoVelChats[i];
            var tabRect = new Rect(currentX, 2, m_TabWidth, 20);
            m_ChatTabs[tabRect] = chat;

            IBrush bkgBrush = (chat == m_ActiveChat ? Brushes.DarkGray : Brushes.Gray);
            context.FillRectangle(bkgBrush, tabRect);

            var formattedText = new FormattedText(chat.Name,
                CultureInfo.CurrentCulture, FlowDirection.LeftToRight, DrawingHelpers.SmallRegularTypeface,
                12, Brushes.White);
            context.DrawText(formattedText, tabRect.TopLeft + new Vector(4, 2));

            // The 12-pixel red close square sits at the tab's right end, 4 pixels below the tab
            // top.
            var closeButtonRect = new Rect(currentX + m_TabWidth - 12, 6, 12, 12);
            m_CloseChatTabs[closeButtonRect] = chat;
            context.FillRectangle(Brushes.Red, closeButtonRect);

            // The rename area is 16 pixels square, 36 pixels left of the tab's right end, and
            // reaches one pixel below the tab.
            var renameButtonRect = new Rect(currentX + m_TabWidth - 36, 7, 16, 16);
            m_RenameChatTabs[renameButtonRect] = chat;
            m_RenameChatTabsByChat[chat] = renameButtonRect;

            // Tabs are 150 wide with a 2-pixel gap.
            currentX += m_TabWidth + 2;
        }
    }

    // Allows for editing the chat name
    public void EditChatName(BrinoVelChat brinoVelChat)
    {
        // Only chats shown in the last render can be edited, since the text box is positioned from
        // their rename area.
        if (brinoVelChat == null || !m_RenameChatTabsByChat.ContainsKey(brinoVelChat))
            return;

        m_CurrentChatToRename = brinoVelChat;
        Rect r = m_RenameChatTabsByChat[brinoVelChat];
        ShowTextBox(r, brinoVelChat.Name);
    }

    private void DrawArrow(DrawingContext context, double x, double y, bool left, out StreamGeometry geometry)
    {
        geometry = new StreamGeometry();
        using (StreamGeometryContext ctx = geometry.Open())
        {
            if (left)
            {
                // Each arrow is a closed triangle 8 pixels wide and high whose tip points left or
                // right.
                ctx.BeginFigure(new Point(x + 8, y), true);
                ctx.LineTo(new Point(x, y + 4));
                ctx.LineTo(new Point(x + 8, y + 8));
            }
            else
            {
                ctx.BeginFigure(new Point(x, y), true);
                ctx.LineTo(new Point(x + 8, y + 4));
                ctx.LineTo(new Point(x, y + 8));
            }
            ctx.EndFigure(true);
        }
        context.DrawGeometry(Brushes.White, new Pen(Brushes.Black), geometry);
    }
}
