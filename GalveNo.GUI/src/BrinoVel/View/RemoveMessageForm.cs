using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace BrinoVel.View
{
    /// <summary>
    /// Asks whether to remove a message of a chat: ShowDialog gives true on Yes, false on No.
    /// </summary>
    public class RemoveMessageForm : Window
    {
        public RemoveMessageForm()
        {
            Title = "Remove Message";
            Width = 320;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var yesButton = new Button { Content = "Yes", IsDefault = true, Margin = new Thickness(5) };
            yesButton.Click += (_, _) => Close(true);
            var noButton = new Button { Content = "No", IsCancel = true, Margin = new Thickness(5) };
            noButton.Click += (_, _) => Close(false);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(yesButton);
            buttons.Children.Add(noButton);
            var panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = "Remove this message from the chat?", Margin = new Thickness(10) });
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
