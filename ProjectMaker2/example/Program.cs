using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Themes.Fluent;

namespace ProjectMaker2.Example;

/// <summary>
/// Does the ProjectMaker tool's part for the compilation options dialog (the tool is not part of
/// this code): its window opens the dialog on a project node's options and, once the dialog is
/// closed, prints the values OK wrote back, or that Cancel changed nothing.
/// </summary>
public class ExampleApp : Application
{
    [STAThread]
    public static int Main(string[] args) =>
        AppBuilder.Configure<ExampleApp>().UsePlatformDetect().WithInterFont().StartWithClassicDesktopLifetime(args);

    public override void Initialize()
    {
        Styles.Add(new FluentTheme());
    }

    public override void OnFrameworkInitializationCompleted()
    {
        var desktop = (IClassicDesktopStyleApplicationLifetime)ApplicationLifetime;
        var owner = new Window { Title = "ProjectMaker", Width = 320, Height = 80, Content = new TextBlock { Text = "Project node: app", Margin = new Thickness(10) } };
        owner.Opened += async (sender, e) =>
        {
            var info = new NodeProjectInfo { Output = "out/app", IncludePaths = "include;src", LibPaths = "/usr/local/lib", Preprocessors = "NDEBUG;USE_SHAPES", Libs = "m;pthread" };
            string before = Describe(info);
            bool ok = await new CompilationOptions(info).ShowDialog<bool>(owner);
            if (ok)
                Console.WriteLine("OK:" + Environment.NewLine + Describe(info));
            else
                Console.WriteLine(Describe(info) == before ? "Cancel: the options are unchanged." : "Cancel, yet the options changed:" + Environment.NewLine + Describe(info));
            desktop.Shutdown();
        };
        desktop.MainWindow = owner;
        base.OnFrameworkInitializationCompleted();
    }

    static string Describe(NodeProjectInfo info) =>
        "Output: " + info.Output + Environment.NewLine +
        "Include paths: " + info.IncludePaths + Environment.NewLine +
        "Lib paths: " + info.LibPaths + Environment.NewLine +
        "Defines: " + info.Preprocessors + Environment.NewLine +
        "Libs: " + info.Libs;
}
