// Stand-in for the engine's platform services (NDepend.Platform, .Option): what a
// platform (here Java, GalroRix) implements for the host: its links, resources, query words
// and options. The host reads none of their members yet.
namespace NDepend.Platform
{
    public interface IPlatformLinks
    {
    }

    public interface IPlatformResources
    {
    }

    public interface ICodeQueryWordsConversion
    {
    }
}

namespace NDepend.Platform.Option
{
    public interface IPlatformOption
    {
    }

    public interface IOptionPanel
    {
    }

    public enum OptionPanelKind
    {
    }
}

namespace NDepend.Helpers.SourceCode.EditorTool
{
    public interface IEditorToolOptionsAccessor
    {
    }
}
