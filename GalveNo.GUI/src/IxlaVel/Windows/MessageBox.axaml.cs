/*
 * Shows a message or a naming prompt inside the owner's window by placing a MessageBox control in
 * a Panel of its visual tree, and returns a task that completes when the dialog closes. Show finds
 * that panel and builds a view model with localized title and message. It then sets which areas
 * are visible for the given kind and subscribes to the view model's close request. That handler
 * removes the control and completes the task with the dialog result and any typed name.
 */
using Avalonia;
using Avalonia.Animation;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using IxlaVel;
using IxlaVel.Windows;
using LoadingIndicators.Avalonia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalveNo.API.Localization;
using GalveNo.GUI.Helpers;
using GalveNo.Helpers;
using Button = Avalonia.Controls.Button;
using Image = Avalonia.Controls.Image;
using TextBlock = Avalonia.Controls.TextBlock;

namespace IxlaVel.Windows
{
    public partial class MessageBox : UserControl
    {
        /// <summary>
        /// Each Show call creates its own MessageBox, so each returned task belongs to exactly one
        /// dialog.
        /// </summary>
        private readonly TaskCompletionSource<MesageResult> _tcs = new();

        public MessageBox()
        {
            InitializeComponent();            
        }

        public static Task<MesageResult> Show(Visual owner, string title, string message, MessageKind kind)
        {
            // An owner with no TopLevel shows nothing and gets an already completed result with
            // DialogResult false and an empty Name.
            var topLevel = TopLevel.GetTopLevel(owner);
            if (topLevel == null)
                return Task.FromResult(new MesageResult { DialogResult = false, Name = string.Empty });

            // Prefers the TopLevel's direct Content when it is a Panel, otherwise the first Panel
            // among its visual descendants.
            var rootVisual = topLevel.Content as Panel;
            if (rootVisual is null)
            {
                rootVisual = topLevel.GetVisualDescendants()
                .OfType<Panel>()
                .FirstOrDefault();

                if (rootVisual is null)
                    throw new InvalidOperationException("Could not locate any root Panel container context in the active visual tree.");
            }

            var vm = new MessageBoxViewModel();
            vm.Title = title.Loc();
            vm.Message = message.Loc();

            var messageBox = new MessageBox
            {
                DataContext = vm
            };

            // Naming swaps the message for the name field, Info shows the help icon without
            // Cancel, and any other kind shows the message with Cancel.
            if (kind == MessageKind.Naming)
            {
                messageBox.MessageArea.IsVisible = false;
                messageBox.NamingArea.IsVisible = true;
            }
            else if (kind == MessageKind.Info)
            {
                messageBox.MessageArea.IsVisible = true;
                messageBox.BoxIcon.Source = BitmapManager.Help;
                messageBox.NamingArea.IsVisible = false;
                messageBox.CancelButton.IsVisible = false;
            }
            else
            {
                messageBox.MessageArea.IsVisible = true;
                messageBox.NamingArea.IsVisible = false;
                messageBox.CancelButton.IsVisible = true;
            }

            // Subscribe to VM close event for cleanup + result
            vm.OnCloseRequested += (dialogResult) =>
            {
                // The overlay is removed before the task is completed, so code awaiting the result
                // resumes with the dialog already gone.
                rootVisual.Children.Remove(messageBox);

                // Name is read from the name field for every kind and is empty when its text is
                // null.
                var result = new MesageResult
                {
                    DialogResult = dialogResult,
                    Name = messageBox.TxtName.Text ?? string.Empty
                };

                messageBox._tcs.SetResult(result);

            };

            // The task stays pending until the view model raises its close request.
            rootVisual.Children.Add(messageBox);
            return messageBox._tcs.Task;
        }
    }
}
