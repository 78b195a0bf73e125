using Avalonia.Controls;
using BrinoVel.Controler;

namespace BrinoVel.View
{
    /// <summary>
    /// The window of the chats of an AI view, built by the view's controler (which keeps one and
    /// does not show it yet: its open-chat handler is empty).
    /// </summary>
    internal class ChatsForm : Window
    {
        private readonly AIControler m_Controler;

        public ChatsForm(AIControler controler)
        {
            m_Controler = controler;
            Title = "Chats";
            Width = 440;
            Height = 540;
        }
    }
}
