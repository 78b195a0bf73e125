// Stand-in for the engine's platform services (NDepend.Platform, .Option, .ExternalTools): what a
// platform (here Java, part 009) implements for the host: its links, resources, query words,
// code-model helpers, options and issue-file parsers. The host reads none of their members yet.
using System.Xml;
using NDepend.Helpers.ExternalTools;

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

    public interface IPlatformCodeModelHelpers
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

namespace NDepend.Platform.ExternalTools
{
    public interface IIssueFileParser
    {
        string ToolTechnology { get; }
        void ParseProtected();
    }

    public interface IIssueFileParserFactory
    {
        IIssueFileParser GetParser(ExternalToolFile file, XmlTextReader xmlTextReader);
    }
}

namespace NDepend.Helpers.SourceCode.EditorTool
{
    public interface IEditorToolOptionsAccessor
    {
    }
}
