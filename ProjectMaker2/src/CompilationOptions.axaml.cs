/*
 * A dialog that loads five build settings from a NodeProjectInfo into text boxes, writes them back
 * only on OK, and closes with true for OK or false for Cancel.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace ProjectMaker2;

public partial class CompilationOptions : Window
{
    /// <summary>
    /// Holds the caller's object, so OK edits it in place.
    /// </summary>
    public NodeProjectInfo ProjectInfo;

    public CompilationOptions(NodeProjectInfo info)
    {
        // Must run before the boxes below are touched, since it creates them.
        InitializeComponent();
        ProjectInfo = info;
        
        OutputBox.Text = ProjectInfo.Output;
        IncludeBox.Text = ProjectInfo.IncludePaths;
        LibPathsBox.Text = ProjectInfo.LibPaths;
        DefinesBox.Text = ProjectInfo.Preprocessors;
        LibsBox.Text = ProjectInfo.Libs;
        
        OkButton.Click += OkButton_Click;
        CancelButton.Click += CancelButton_Click;
    }

    private void OkButton_Click(object? sender, RoutedEventArgs e)
    {
        // Cancel skips this copy, leaving the object unchanged.
        ProjectInfo.Output = OutputBox.Text;
        ProjectInfo.IncludePaths = IncludeBox.Text;
        ProjectInfo.LibPaths = LibPathsBox.Text;
        ProjectInfo.Preprocessors = DefinesBox.Text;
        ProjectInfo.Libs = LibsBox.Text;

        this.Close(true);
    }

    private void CancelButton_Click(object? sender, RoutedEventArgs e)
    {
        this.Close(false);
    }
}
