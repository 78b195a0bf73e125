// Stand-in for the engine's base helpers (NDepend.Base): the pair of values that the platform
// option, link and query-word classes and the query persistence hand around, and the keyboard
// shortcuts the platform option panels are given.
namespace NDepend.Base
{
    public sealed class Pair<TLeft, TRight>
    {
        public Pair(TLeft left, TRight right)
        {
            Left = left;
            Right = right;
        }

        public TLeft Left { get; }
        public TRight Right { get; }
    }

    public interface IVSExtensionKeyboardShortcuts
    {
    }
}
