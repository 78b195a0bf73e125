namespace NDepend.Core.AnalysisBase
{
    /// <summary>
    /// What the C/C++ platform reads beside the common input: the include paths are
    /// <see cref="DirsWhereToFindProjects"/> (the project file's Dirs, where the settings' "Add
    /// additional include paths" writes them); the defines come with the files of a CMake
    /// compilation database.
    /// </summary>
    public sealed partial class PlatformAnalysisInput
    {
        /// <summary>The project file's CppStandard ("C++23", "C++20", "C++17", "C++14", "C++11", "C++98"); C++17 when null.</summary>
        public string CppStandard { get; set; }
    }
}
