/*
 * Supplies one entry for an AvaloniaEdit completion list: the stored text appears in a TextBlock
 * beside a fixed method icon with constant priority, and choosing the entry writes that text into
 * the document.
 */
using AvaloniaEdit;
using AvaloniaEdit.CodeCompletion;
using AvaloniaEdit.Document;
using AvaloniaEdit.Editing;
using Avalonia.Controls;
using Avalonia.Media;
using System;
using GalveNo.Helpers;

namespace GalveNo.GUI.Components
{
    public class LorvoraCompletionData : ICompletionData
    {
        string m_description;

        public LorvoraCompletionData(string text, string description = "")
        {
            Text = text;
            m_description = description;
        }

        public string Text { get; private set; }

        public object Content
        {
            // A new TextBlock is built on every read, so each caller gets its own control
            // instance.
            get { return new TextBlock() { Text = Text }; }
        }

        public object Description
        {
            get { return null; }
        }

        public double Priority
        {
            get { return 1; }
        }

        IImage ICompletionData.Image
        {
            get { return BitmapManager.NodeIcon_MethodPublic1; }
        }

        public void Complete(TextArea textArea, ISegment completionSegment, EventArgs insertionRequestEventArgs)
        {
            // Replacing the whole completion segment swaps any partly typed prefix for the full
            // text.
            textArea.Document.Replace(completionSegment, Text);
        }
    }
}
