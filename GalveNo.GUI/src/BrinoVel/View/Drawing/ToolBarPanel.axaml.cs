/*
 * Toolbar whose New Chat and Load Chat buttons raise the matching events on the AIView given to
 * Initialize. The events are raised only while that view reports itself active. Before Initialize
 * is called the view field is null, so clicks do nothing.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace BrinoVel.View.Drawing;

public partial class ToolbarPanel : UserControl
{
    private AIView? m_aiView;
    public ToolbarPanel()
    {
        InitializeComponent();
        NewChatButton.Click += NewChatButton_Click;
        LoadChatButton.Click += LoadChatButton_Click;
    }
    public void Initialize(AIView view)
    {
        m_aiView = view;
    }

    private void NewChatButton_Click(object? sender, RoutedEventArgs e)
    {
        if (m_aiView?.IsActive() ?? false)
        {
            m_aiView.OnNewChatEvent(new AIView.NewChatEventArgs());
        }
    }
    private void LoadChatButton_Click(object? sender, RoutedEventArgs e)
    {
        if (m_aiView?.IsActive() ?? false)
        {
            m_aiView.OnLoadChatEvent(new AIView.LoadChatEventArgs());
        }
    }
}
