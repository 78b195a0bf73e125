/*
 * Holds a chat model for a start page and handles pointer presses on its option entries. Each of
 * the six handlers only writes a fixed line to the console and does nothing with the chat model.
 */
using Avalonia.Controls;
using Avalonia.Input;
using BrinoVel.Model;

namespace BrinoVel.View;

public partial class StartPage : UserControl
{
    /// <summary>
    /// Backing field for Chat, set from the constructor argument without a null check; the public
    /// setter can replace it later.
    /// </summary>
    private BrinoVelChat m_Chat;

    public BrinoVelChat Chat
    {
        get => m_Chat;
        set => m_Chat = value;
    }

    public StartPage(BrinoVelChat chat)
    {
        // Builds the control from its markup before the chat model is stored.
        InitializeComponent();
        Chat = chat;
    }

    /// <summary>
    /// Takes the sender and event arguments but uses neither.
    /// </summary>
    private void OnAskYourCodeClicked(object sender, PointerPressedEventArgs e)
    {
        System.Console.WriteLine("Ask your code clicked");
    }

    private void OnAuditCodeClicked(object sender, PointerPressedEventArgs e)
    {
        System.Console.WriteLine("Audit Code clicked");
    }

    private void OnFixCodeClicked(object sender, PointerPressedEventArgs e)
    {
        System.Console.WriteLine("Fix Code clicked");
    }

    private void OnGraphsClicked(object sender, PointerPressedEventArgs e)
    {
        System.Console.WriteLine("Dependency Graphs clicked");
    }

    private void OnExploreClicked(object sender, PointerPressedEventArgs e)
    {
        System.Console.WriteLine("Explore more use cases clicked");
    }

    private void OnDocumentationClicked(object sender, PointerPressedEventArgs e)
    {
        System.Console.WriteLine("Online Documentation clicked");
    }
}
