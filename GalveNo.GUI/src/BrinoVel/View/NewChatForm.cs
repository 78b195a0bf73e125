using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace BrinoVel.View
{
    /// <summary>
    /// Asks the name of a new chat. ShowDialog gives true on OK (the name is then in ChatName) and
    /// false on Cancel.
    /// </summary>
    public class NewChatForm : Window
    {
        private readonly TextBox m_NameBox;

        public string ChatName => m_NameBox.Text ?? "";

        public NewChatForm()
        {
            Title = "New Chat";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            m_NameBox = new TextBox { Watermark = "Chat name", Margin = new Thickness(10) };
            var okButton = new Button { Content = "OK", IsDefault = true, Margin = new Thickness(5) };
            okButton.Click += (_, _) => Close(true);
            var cancelButton = new Button { Content = "Cancel", IsCancel = true, Margin = new Thickness(5) };
            cancelButton.Click += (_, _) => Close(false);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            var panel = new StackPanel();
            panel.Children.Add(m_NameBox);
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
