/*
 * Implements IPlatformOption for Java with fixed answers. The option panel methods return null or
 * empty lists and let the product run. The IDE project prompts and project readers return null or
 * empty lists. The two OpenSourceFileWithIDE overloads report success or failure without opening
 * anything. Only GetComponentFilesFromIDEProjects combines other members, merging what the
 * single-project overload returns for each project.
 */
using System;
using System.Collections.Generic;
using NDepend.Base;
using NDepend.Helpers.SourceCode.EditorTool;
using NDepend.Path;
using NDepend.Platform.Option;

namespace GalroRix.Platform.Java.Option;

/// <summary>
/// The NDepend platform option class for Java
/// </summary>
public class JavaPlatformOption : IPlatformOption
{
    public IOptionPanel? GetNewOptionPanelAddIn()
    {
        return null;
    }

    public IOptionPanel GetNewOptionPanelSrcEditTool<T>(nint ownerWindowHandle, T obj)
    {
        var editorToolOptionsAccessor = obj as IEditorToolOptionsAccessor;

        return null;
    }

    /// <summary>
    /// Empty panel lists with allowProductToRun set to true mean the product starts with no
    /// Java-specific option panels.
    /// </summary>
    public void GetAllOptionPanelsExtension(bool? supportDeveloperLicenseNullable, IMessageBoxShower messageBoxShower, 
        IVSExtensionKeyboardShortcuts vsExtensionKeyboardShortcuts, out IList<IOptionPanel> panels, out IList<Pair<OptionPanelKind, OptionPanelKind>> panelsHierarchy,
        out bool allowProductToRun)
    {
        panels = new List<IOptionPanel>();
        panelsHierarchy = new List<Pair<OptionPanelKind, OptionPanelKind>>();
        allowProductToRun = true;
    }

    /// <summary>
    /// This overload reports success with an empty error description, while the overload without
    /// eclipsePath reports failure.
    /// </summary>
    public bool OpenSourceFileWithIDE(string? eclipsePath, IAbsoluteFilePath sourceFileFullPath, uint line, out string errDesc)
    {
        errDesc = string.Empty;
        return true;
    }

    /// <summary>
    /// The three overloads answer differently. This one gives null and false, the one with a window
    /// handle and a list gives an empty list and true, and the one without a window gives null and
    /// true. Callers must therefore check the list for null even when the result is true.
    /// </summary>
    public bool AskUserForIDEProject(IAbsoluteDirectoryPath defaultBrowseDir, nint ownerWindowHandle, out IAbsoluteFilePath? ideProjectFile)
    {
        ideProjectFile = null;
        return false;
    }

    public bool AskUserForIDEProject(IAbsoluteDirectoryPath defaultBrowseDir, nint ownerWindowHandle, out IList<IAbsoluteFilePath>? ideProjectFiles)
    {
        ideProjectFiles = new List<IAbsoluteFilePath>();
        return true;
    }

    public bool AskUserForIDEProject(IAbsoluteDirectoryPath defaultBrowseDir, out IList<IAbsoluteFilePath>? ideProjectFiles)
    {
        ideProjectFiles = null;
        return true;
    }

    /// <summary>
    /// A new empty list is returned on each call, so callers may add to it.
    /// </summary>
    public IList<IAbsoluteFilePath> GetMostRecentUsedIDEProjectFilePaths()
    {
        List<IAbsoluteFilePath> rec = new List<IAbsoluteFilePath>();
        return rec;
    }

    /// <summary>
    /// Gives false and empty lists for any project file.
    /// </summary>
    public bool GetComponentFilesFromIDEProject(IAbsoluteFilePath ideProjectFile, out List<string> applicationComponents, out List<IAbsoluteDirectoryPath> dirs)
    {
        applicationComponents = new List<string>();
        dirs = new List<IAbsoluteDirectoryPath>();
        return false;
    }

    public bool GetComponentFilesFromIDEProject(IAbsoluteFilePath ideProjectFile, out List<IAbsoluteFilePath> applicationComponents)
    {
        applicationComponents = new List<IAbsoluteFilePath>();
        return false;
    }

    public bool GetComponentFilesFromIDEProjects(IEnumerable<IAbsoluteFilePath> ideProjectFiles, out List<IAbsoluteFilePath> applicationComponents)
    {
        applicationComponents = new List<IAbsoluteFilePath>();
        // Paths are merged in first-seen order, and List.Contains uses the paths' equality to skip
        // duplicates found across projects. The result is true only when at least one path was
        // collected.
        foreach (var projectFilePath in ideProjectFiles)
        {
            List<IAbsoluteFilePath> urls;
            GetComponentFilesFromIDEProject(projectFilePath, out urls);
            foreach (var url in urls)
            {
                if (applicationComponents.Contains(url))
                    continue;
                applicationComponents.Add(url);
            }
        }
        return applicationComponents.Count > 0;
    }

    public void GetAllOptionPanelsAddIn(out IList<IOptionPanel> panels, out IList<Pair<OptionPanelKind, OptionPanelKind>> panelsHierarchy)
    {
        panels = new List<IOptionPanel>();
        panelsHierarchy = new List<Pair<OptionPanelKind, OptionPanelKind>>();
    }

    public bool OpenSourceFileWithIDE(IAbsoluteFilePath sourceFileFullPath, uint line, out string errDesc)
    {
        errDesc = "";
        return false;
    }
}
