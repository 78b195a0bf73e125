// Stand-in for the engine's base helpers (NDepend.Base): the keyboard shortcuts the platform
// option panels are given.
namespace NDepend.Base
{
    public interface IVSExtensionKeyboardShortcuts
    {
    }
}
