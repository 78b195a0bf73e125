/*
 * Collects a project name, folder, language and C++ options from a dialog and asks a
 * language-specific platform proxy to create the project file, which is then loaded in the main
 * window. The constructor fills the default folder and hooks the language list, which shows or
 * hides the C++ rows. The folder picker and the create step both update the shared
 * DefaultProjectPath. Clicking Open and Analyze runs CreateIxlaVelProject, which validates the
 * name, picks the proxy and file extension, and calls CreateProject. If that reports an error, the
 * user is asked whether to override and creation is repeated with the overwrite flag set.
 */
using LoadingIndicators.Avalonia;
using System;
using System.IO;
using System.IO.Pipes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using IxlaVel.Windows;
using GalveNo.API;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;

namespace GalveNo.GUI;

public partial class NewProjectWindow : Window
{
    MainWindow m_mainWindow;
    /// <summary>
    /// The default is an "IxlaVel Projects" folder under the user's documents folder, and
    /// SpecialFolderOption.Create creates the documents folder if it is missing.
    /// </summary>
    public string DefaultProjectPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create), "IxlaVel Projects");
    private readonly char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

    public NewProjectWindow(MainWindow parent)
    {
        InitializeComponent();

        // Kept so the main window's view can load the new project once creation succeeds.
        m_mainWindow = parent;
        ProjectPathTextBox.Text = DefaultProjectPath;
        
        // 绑定 Language 变化时的逻辑
        Language.SelectionChanged += Language_SelectionChanged;
    }

    // 在选择语言时动态调整界面
    private void Language_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // 语言列表包含: "C++", "C", "Java", "Rust(Beta)"
        string? lang = ((ComboBoxItem)Language.SelectedItem!).Content?.ToString();

        // 只有 C++ 项目需要标准版本和结构（逻辑 vs 物理）选项
        if (lang == "C++")
        {
            // Only an item whose label is exactly "C++" shows the standard and structure rows.
            CppStandard.IsVisible = true;
            CppStructure.IsVisible = true;
            // The window is 300 high with the two C++ rows shown and 260 without them.
            Height = 300;
        }
        else
        {
            CppStandard.IsVisible = false;
            CppStructure.IsVisible = false;
            Height = 260;
        }
    }

    private async void ChooseFolder_Click(object? sender, RoutedEventArgs e)
    {
        var topLevel = TopLevel.GetTopLevel(this) as Window;
        if (topLevel == null)
        {
            return;
        }

        var storageProvider = topLevel.StorageProvider;

        FolderPickerOpenOptions options = new FolderPickerOpenOptions
        {
            Title = "Select Project Folder"
        };

        // The picker returns an empty list when cancelled, and only the first chosen folder is
        // used.
        var result = await storageProvider.OpenFolderPickerAsync(options);

        if (result != null && result.Count > 0)
        {
            ProjectPathTextBox.Text = result[0].Path.LocalPath;
            // CreateIxlaVelProject reads the text box again, so a path typed by hand also counts.
            DefaultProjectPath = ProjectPathTextBox.Text;
        }
    }

    private async void ChooseFile_Click(object? sender, RoutedEventArgs e)
    {
    }

    private bool CheckProjectName()
    {
        // Null text becomes empty, so the whitespace check reports it as an empty name.
        string? name = ProjectNameTextBox.Text ?? "";
        if (string.IsNullOrWhiteSpace(name))
        {
            Error.Text = "Project name cannot be empty.";
            Error.IsVisible = true;
            return false;
        }

        // A single invalid character rejects the name; for example, "a/b" fails because '/' is in
        // the set.
        if (name.IndexOfAny(invalidFileNameChars) >= 0)
        {
            Error.Text = "Project name contains invalid characters: \\ / : * ? \" < > |";
            Error.IsVisible = true;
            return false;
        }

        // Clears an error left over from an earlier failed attempt.
        Error.IsVisible = false;
        return true;
    }

    private async void CreateIxlaVelProject()
    {
        if (!CheckProjectName()) return;

        string lang = ((ComboBoxItem)Language.SelectedItem!).Content?.ToString()!;

        if (lang.Contains("Rust"))
            _ = MessageBox.Show(this, "Rust", "Rust Beta Version is only available in Windows.", MessageKind.Info);

        // 根据不同语言获取适用的 Proxy 和 扩展名
        string ext = ".cdproj";
        // Rust gives .rdproj, and Java gives .jdproj with the Java proxy. Every other language, C
        // included, keeps .cdproj and the C++ proxy.
        if (lang.Contains("Rust")) ext = ".rdproj";
        IPlatformProxy platformProxy = CCApplication.GetInstance().CppPlatformProxy!;
        if (lang == "Java")
        {
            if (CCApplication.GetInstance().JavaPlatformProxy != null)
            {
                ext = ".jdproj";
                platformProxy = CCApplication.GetInstance().JavaPlatformProxy!;
            }
            else
            {
                // Without a Java proxy, creation stops here and no proxy or path is changed.
                await MessageBox.Show(this, "Java Analysis", "JavaParserNotAvailable", MessageKind.Alert);
                return;
            }
        }
        // The chosen proxy is stored application-wide before the project is created.
        CCApplication.GetInstance().PlatformProxy = platformProxy;

        // 获取配置参数
        string projectName = ProjectNameTextBox.Text!;
        
        DefaultProjectPath = ProjectPathTextBox.Text!;
        if (!Directory.Exists(DefaultProjectPath)) Directory.CreateDirectory(DefaultProjectPath);
        // For example, the name "Demo" with Java gives Demo.jdproj inside the chosen folder, which
        // the line above creates if needed.
        string projectPath = Path.Combine(DefaultProjectPath, projectName + ext);

        // Standard and Structure are read even when hidden, so their current selections are passed
        // for every language.
        string standard = ((ComboBoxItem)Standard.SelectedItem!).Content!.ToString()!;
        string structure = ((ComboBoxItem)Structure.SelectedItem!).Content!.ToString()!;
        
        // 提取通用配置
        bool isPhysical = (structure == "Physical");
        
        // 默认开启这些安全审计
        bool isCert = true;
        bool isCWE = true;
        bool isMisra = true;
        bool isAutoSar = false;

        // 调用平台原生的创建逻辑
        platformProxy.CreateProject(projectName, 
                                    projectPath, 
                                    lang, 
                                    standard, 
                                    isPhysical, 
                                    isCert, 
                                    isCWE, 
                                    isMisra, 
                                    isAutoSar, 
                                    false, 
                                    async error =>
        {
            // A null error means the project was created.
            if (null == error)
            {
                m_mainWindow.mainView.LoadProject(projectPath, 10);
                this.Close();
            }
            else
            {
                // InvokeAsync runs the prompt on the Avalonia UI thread, whichever thread the
                // callback runs on.
                await Dispatcher.UIThread.InvokeAsync(async () =>
                {
                    var result = await MessageBox.Show(this, "Warning", "Project already exists. Do you want to override it?", MessageKind.Alert);
                    if (result.DialogResult)
                    {
                        // This call passes true where the first call passed false, and its
                        // callback loads the project without checking innerError.
                        platformProxy.CreateProject(projectName, projectPath, lang, standard, isPhysical, isCert, isCWE, isMisra, isAutoSar, true,
                                                    (string? innerError) => m_mainWindow.mainView.LoadProject(projectPath, 10));
                        this.Close();
                    }
                    else
                    {
                        // Declining closes the dialog and creates nothing.
                        this.Close();
                    }
                });
            }
        });
    }

    /// <summary>
    /// The create flow is started without awaiting it, so this handler returns at the flow's first
    /// await.
    /// </summary>
    private async void OpenAndAnalyze_Click(object? sender, RoutedEventArgs e)
    {
        // 调用创建项目的方法
        CreateIxlaVelProject();
    }

    private async void Cancel_Click(object? sender, RoutedEventArgs e)
    {
        // Passes false as the dialog result to any caller awaiting this window.
        this.Close(false);
    }

    private void OpenProject_Click(object? sender, RoutedEventArgs e)
    {
    }
}
