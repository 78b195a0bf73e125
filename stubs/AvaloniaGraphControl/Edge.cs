// Stand-in for the Edge class of the AvaloniaGraphControl package (not served): one edge of a
// Graph, from its Tail object to its Head object, with a symbol drawn at each end.
namespace AvaloniaGraphControl
{
    public class Edge
    {
        public enum Symbol
        {
            None,
            Arrow
        }

        public Edge(object tail, object head)
            : this(tail, head, null, Symbol.None, Symbol.Arrow)
        {
        }

        public Edge(object tail, object head, object? label, Symbol tailSymbol, Symbol headSymbol)
        {
            Tail = tail;
            Head = head;
            Label = label;
            TailSymbol = tailSymbol;
            HeadSymbol = headSymbol;
        }

        public object Tail { get; }

        public object Head { get; }

        public object? Label { get; }

        public Symbol TailSymbol { get; }

        public Symbol HeadSymbol { get; }
    }
}
