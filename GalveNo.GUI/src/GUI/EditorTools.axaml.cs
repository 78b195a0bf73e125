/*
 * A settings panel where the user picks an external editor and a compare (diff) tool, with their
 * command-line arguments, and stores them through the application's PlatformProxy. The constructor
 * fills the fields from the proxy's GetEditors callback and records those values as a baseline.
 * Only after that does it attach the change handlers, so loading the stored values does not count
 * as an edit. Every later text or radio change compares the fields with that baseline through
 * HaveValuesChanged and enables Save and Cancel when they differ. Save writes both tools back,
 * Cancel reloads them, and CheckDataSaved asks the user before unsaved edits are left.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Platform.Storage;
using IxlaVel.Windows;
using GalveNo.CodeModel;
using GalveNo.GUI.Helpers;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI;

public partial class EditorTools : UserControl, IXDependForm
{
    public EditorTools(MainView mainView)
    {
        InitializeComponent();
        
        // For CLR and Swift projects the Visual Studio choice is hidden and the custom tool is
        // forced on; at this point no change handlers are attached yet.
        if( CodeModel.CCApplication.GetInstance().Programminglanguage == API.Analysis.Programminglanguage.CLR ||  CCApplication.IsSwift)
        {
            VSTool.IsVisible=false;
            VSSeparator.IsVisible=false;
            AnotherToolOption.IsVisible=false;
            
            AnotherToolOption.IsChecked = true;
        }
        
        m_MainWindow = mainView;

        SaveChanges.Click += SaveChanges_Click;
        CancelChanges.Click += CancelChanges_Click;

        // The callback supplies the VS preference, the editor path and args, and the diff tool
        // path and args, in that order; the fields and the baseline are both set from these same
        // values.
        CodeModel.CCApplication.GetInstance().PlatformProxy.GetEditors((VSprefered,editorPath,editorargs,diffToolPath,diffToolargs)=>{
            ExeName.Text = editorPath;
            CompareExeName.Text = diffToolPath;
            CmdArgs.Text = editorargs;
            CompareCmdArgs.Text = diffToolargs;

            VisualStudioOption.IsChecked = VSprefered;
            AnotherToolOption.IsChecked = !VSprefered;


            _initialExeName = editorPath;
            _initialCompareExeName = diffToolPath;
            _initialCmdArgs = editorargs;
            _initialCompareCmdArgs = diffToolargs;
            _initialVSPreferred = VSprefered;

            // Handlers are attached only after the baseline is captured, so the assignments above
            // do not trigger ChangeDetected.
            PickExecutableButton.Click += PickExecutableButton_Click;
            ComparePickExe.Click += PickDiffToolButton_Click;

            ExeName.TextChanged += ExeName_TextChanged;
            CmdArgs.TextChanged += CmdArgs_TextChanged;
            CompareExeName.TextChanged += CompareExeName_TextChanged;
            CompareCmdArgs.TextChanged += CompareCmdArgs_TextChanged;

            VisualStudioOption.IsCheckedChanged += UpdateEditorButton;
            AnotherToolOption.IsCheckedChanged  += UpdateEditorButton;
            
            
            
            
            // Repeated because the proxy values above overwrote the radio buttons; resetting
            // _initialVSPreferred keeps the baseline in line with the forced custom-tool choice.
            if( CodeModel.CCApplication.GetInstance().Programminglanguage == API.Analysis.Programminglanguage.CLR ||  CCApplication.IsSwift )
            {
                VSTool.IsVisible=false;
                AnotherToolOption.IsVisible=false;
                AnotherToolOption.IsChecked = true;
                
                _initialVSPreferred = false;
            }
            



        });

      
    }

    public bool HaveValuesChanged(){
        // Only for C++ does the radio choice count as a change; other languages compare just the
        // four text fields. Example: in a C++ project, switching from Visual Studio to a custom
        // tool without editing text gives false against a baseline of true, so the method returns
        // true.
        if( CodeModel.CCApplication.GetInstance().Programminglanguage == API.Analysis.Programminglanguage.CPP )
            return !(ExeName.Text == _initialExeName && CompareExeName.Text == _initialCompareExeName && CmdArgs.Text == _initialCmdArgs && CompareCmdArgs.Text == _initialCompareCmdArgs && VisualStudioOption.IsChecked.GetValueOrDefault() == _initialVSPreferred);
        return !(ExeName.Text == _initialExeName && CompareExeName.Text == _initialCompareExeName && CmdArgs.Text == _initialCmdArgs && CompareCmdArgs.Text == _initialCompareCmdArgs);
    }

    private void CancelChanges_Click(object sender, RoutedEventArgs e)
    {
        m_IsChanged = false;
        
        // Both buttons are disabled before the reload; ChangeDetected re-enables them only if the
        // reloaded values still differ from the constructor's baseline.
        CancelChanges.IsEnabled = false;
        SaveChanges.IsEnabled = false;

        CodeModel.CCApplication.GetInstance().PlatformProxy.GetEditors((VSprefered,editorPath,editorargs,diffToolPath,diffToolargs)=>{
            this.ExeName.Text = editorPath;
            this.CompareExeName.Text = diffToolPath;
            this.CmdArgs.Text = editorargs;
            this.CompareCmdArgs.Text = diffToolargs;

            // Only the option matching the stored preference is set to checked here.
            if (VSprefered)
                VisualStudioOption.IsChecked = true;
            else
                AnotherToolOption.IsChecked = true;
        });
    }

    private void SaveChanges_Click(object sender, RoutedEventArgs e)
    {
        
        // When every field still matches the baseline, nothing is written.
        if( HaveValuesChanged() )
        {
            // The diff tool is saved first, then the editor together with the VS preference; the
            // error callbacks take no action.
            CodeModel.CCApplication.GetInstance().PlatformProxy.SaveDiffTool(CompareExeName.Text,CompareCmdArgs.Text,(error)=>{
            });

            CodeModel.CCApplication.GetInstance().PlatformProxy.SaveEditorTool(VisualStudioOption.IsChecked.Value,ExeName.Text, CmdArgs.Text, error => {
            });
        }
    }

    private void ChangeDetected()
    {
        // This only ever enables the buttons, so typing a value back to its original leaves Save
        // and Cancel enabled until Cancel is pressed.
        if (HaveValuesChanged())
        {
            CancelChanges.IsEnabled = true;
            SaveChanges.IsEnabled = true;
        }
    }

    /// <summary>
    /// This handler and the other three text handlers below all do the same thing: they forward to
    /// ChangeDetected.
    /// </summary>
    private void CompareCmdArgs_TextChanged(object? sender,Avalonia.Controls.TextChangedEventArgs e)
    {
        ChangeDetected();
    }
    
    private void CompareExeName_TextChanged(object? sender,Avalonia.Controls.TextChangedEventArgs e)
    {
        ChangeDetected();
    }

    private void CmdArgs_TextChanged(object? sender,Avalonia.Controls.TextChangedEventArgs e)
    {
        ChangeDetected();
    }

    private void ExeName_TextChanged(object? sender,Avalonia.Controls.TextChangedEventArgs e)
    {
        ChangeDetected();
    }

    /// <summary>
    /// Open dialog to choose executable
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void PickExecutableButton_Click(object? sender, RoutedEventArgs e)
    {
        // In browser (plugin) mode no native file picker is offered, so the user gets a message
        // and the method returns.
        if (CCApplication.IsBrowser)
        {
            _= await MessageBox.Show(this, "Info","This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App",MessageKind.Info);
            return;
        }
        
        // TopLevel is null when the control is not attached to a window; the click is then
        // ignored.
        var storageProvider = TopLevel.GetTopLevel(this)?.StorageProvider;
        if (storageProvider is null) return;

        var options = new FilePickerOpenOptions
        {
            Title = "Select Executable",
            AllowMultiple = false,
            FileTypeFilter =
            [
                new FilePickerFileType("Executable Files")
                {
                    // The bare "*" pattern also lets the user pick executables that have no .exe
                    // extension.
                    Patterns = ["*.exe", "*"]
                }
            ]
        };

        var result = await storageProvider.OpenFilePickerAsync(options);

        // A null or empty result means the dialog was dismissed. Setting ExeName.Text raises
        // TextChanged, which runs ChangeDetected.
        if (result is { Count: > 0 })
        {
            var file = result[0];
            ExeName.Text = file.Path.LocalPath;
        }
    }

    /// <summary>
    /// Open dialog to choose executable of Compare tool
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void PickDiffToolButton_Click(object? sender, RoutedEventArgs e)
    {
        
        // Same flow as PickExecutableButton_Click, but the chosen path goes into CompareExeName.
        if (CCApplication.IsBrowser)
        {
            _= await MessageBox.Show(this, "Info","This feature is not available in Plugin Mode, It's accessible from the standalone IxlaVel App",MessageKind.Info);
            return;
        }
        
        var storageProvider = TopLevel.GetTopLevel(this)?.StorageProvider;
        if (storageProvider is null) return;

        var options = new FilePickerOpenOptions
        {
            Title = "Select Diff Tool Executable",
            AllowMultiple = false,
            FileTypeFilter =
            [
                new FilePickerFileType("Executable Files")
                {
                    Patterns = ["*.exe", "*"]
                }
            ]
        };

        var result = await storageProvider.OpenFilePickerAsync(options);

        if (result is { Count: > 0 })
        {
            var file = result[0];
            CompareExeName.Text = file.Path.LocalPath;
        }
    }
    
    /// <summary>
    /// Shared by both radio buttons' IsCheckedChanged events.
    /// </summary>
    private void UpdateEditorButton(object? sender, EventArgs e)
    {
        ChangeDetected();
    }
    
    private void ChooseEditorTool_Click(object sender, RoutedEventArgs e)
    {
        // IsChecked is a nullable bool, so a null state falls through to the custom tool branch.
        if (VisualStudioOption.IsChecked == true)
        {
            UseVisualStudioEditor();
        }
        else
            UseCustomEditorTool();
        
    }

    private void UseVisualStudioEditor()
    {
        ShowInfo("Using Visual Studio as editor.");
    }

    private void UseCustomEditorTool()
    {

    }

    private Window GetWindow() => (Window)VisualRoot;

    /// <summary>
    /// Messages go to the console only; nothing is shown in the UI.
    /// </summary>
    private void ShowInfo(string msg)
    {
        Console.WriteLine(msg);
    }
    private void ShowError(string msg)
    {
        Console.WriteLine($"ERROR: {msg}");
    }
    
    /// <summary>
    /// Triggered when VS is selected
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void VSRadioChanged(object? sender, RoutedEventArgs e)
    {
        // Checking Visual Studio disables the editor path, its args and its picker; the compare
        // tool fields stay editable.
        bool customEnabled = !VisualStudioOption.IsChecked.Value;
        ExeName.IsEnabled = customEnabled;
        CmdArgs.IsEnabled = customEnabled;
        PickExecutableButton.IsEnabled = customEnabled;
    }

    /// <summary>
    /// Triggered when custom tool is selected
    /// </summary>
    private void ToolRadioChanged(object? sender, RoutedEventArgs e)
    {
        // Mirrors VSRadioChanged from the custom option's side: the editor fields are enabled only
        // when this option is checked.
        bool enabled = AnotherToolOption.IsChecked.Value;
        ExeName.IsEnabled = enabled;
        CmdArgs.IsEnabled = enabled;
        PickExecutableButton.IsEnabled = enabled;
    }

    /// <summary>
    /// Baseline values that HaveValuesChanged compares against; they are set only in the
    /// constructor's GetEditors callback.
    /// </summary>
    private string _initialExeName;
    private string _initialCompareExeName;
    private string _initialCmdArgs;
    private string _initialCompareCmdArgs;
    private bool _initialVSPreferred;

    private MainView m_MainWindow;
    
    private bool m_IsChanged = true;
    
    /// <summary>
    /// Prompts only when HaveValuesChanged reports edits. Confirming calls SaveChanges_Click with
    /// null arguments, which that method does not read; declining leaves the fields as they are.
    /// </summary>
    public async Task CheckDataSaved()
    {
        if (HaveValuesChanged())
        {
            var ret = await MessageBox.Show(m_MainWindow, "Save",
                "Do you want to save the modified config.", MessageKind.Alert);
            if (ret.DialogResult)
            {
                SaveChanges_Click(null, null);
            }
        }
    }
}
