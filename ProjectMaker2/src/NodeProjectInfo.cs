namespace ProjectMaker2;

/// <summary>
/// The compilation options of one project node, as the CompilationOptions dialog edits them;
/// the lists are kept as text separated by ';'.
/// </summary>
public class NodeProjectInfo
{
    public string? Output { get; set; }
    public string? IncludePaths { get; set; }
    public string? LibPaths { get; set; }
    public string? Preprocessors { get; set; }
    public string? Libs { get; set; }
}
