/*
 * Shows a list of chats in a tree under one expanded root node and reports the user's choice
 * through the ChatSelected event. UpdateChats rebuilds the tree and stores each chat object in its
 * node's Tag. A left double-click walks up from the clicked control to the enclosing tree item,
 * records that chat and raises the event, while the close button raises it with null.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using GalveNo.Helpers;
using BrinoVel.Model;
using System;
using System.Collections.Generic;

namespace GalveNo.GUI;

public partial class ChatsWindow : UserControl
{
    public event Action<BrinoVelChat>? ChatSelected;
    public BrinoVelChat BrinoVelChat { get; set; }
    public ChatsWindow()
    {
        InitializeComponent();
        // Registered with handledEventsToo set to true so this handler still runs after the tree
        // view has already handled the press itself.
        ChatsTreeView.AddHandler(PointerPressedEvent, ChatsTreeView_PointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble, true);
    }

    public void UpdateChats(List<BrinoVelChat> chats)
    {
        ChatsTreeView.Items.Clear();
        var rootItem = TreeViewHelper.CreateTreeViewItem(
            "Available Chats",
            "avares://XDepend.GUI/Assets/bot.png");

        rootItem.IsExpanded = true;
        
        foreach(var chat in chats)
        {
            var chatItem = TreeViewHelper.CreateTreeViewItem(
                chat.Name,
                "avares://XDepend.GUI/Assets/bot.png");
            
            chatItem.Tag = chat;

            rootItem.Items.Add(chatItem);
        }
        
        ChatsTreeView.Items.Add(rootItem);
    }

    private void CloseButton_Click(object? sender, RoutedEventArgs e) => ChatSelected?.Invoke(null);

    private void ChatsTreeView_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        var point = e.GetCurrentPoint(this);
        if (!point.Properties.IsLeftButtonPressed) return;

        if (e.ClickCount == 2)
        {
            var element = e.Source as Control;
            while (element != null && !(element is TreeViewItem))
                element = element.Parent as Control;

            if (element is TreeViewItem item)
            {
                // The root node has no chat in its Tag, so double-clicking it does nothing.
                if (item.Tag is BrinoVelChat chat)
                {
                    BrinoVelChat = chat;
                    ChatSelected?.Invoke(chat);
                }
            }
        }
    }
}
