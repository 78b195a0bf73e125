using System;

namespace IxlaVel.Windows
{
    /// <summary>
    /// What MessageBox shows (Title, Message) and its OK and Cancel buttons, which ask the box to
    /// close with true or false.
    /// </summary>
    public class MessageBoxViewModel
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public event Action<bool> OnCloseRequested;

        public void OkCommand()
        {
            OnCloseRequested?.Invoke(true);
        }

        public void CancelCommand()
        {
            OnCloseRequested?.Invoke(false);
        }
    }
}
