using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace BrinoVel.View
{
    /// <summary>
    /// Shows the feedback about a bad answer (the question, then the answer's query) so the user can
    /// read and copy it.
    /// </summary>
    public class BadResponseForm : Window
    {
        private readonly TextBox m_FeedbackBox;

        public BadResponseForm()
        {
            Title = "Bad Response";
            Width = 500;
            Height = 300;

            m_FeedbackBox = new TextBox { IsReadOnly = true, AcceptsReturn = true, TextWrapping = Avalonia.Media.TextWrapping.Wrap, Margin = new Thickness(10) };
            var closeButton = new Button { Content = "Close", IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(5) };
            closeButton.Click += (_, _) => Close();

            var panel = new DockPanel();
            DockPanel.SetDock(closeButton, Dock.Bottom);
            panel.Children.Add(closeButton);
            panel.Children.Add(m_FeedbackBox);
            Content = panel;
        }

        public void SetFeedbackData(string feedback)
        {
            m_FeedbackBox.Text = feedback;
        }
    }
}
