// Stand-in for the Graph class of the AvaloniaGraphControl package (not served): the edges that a
// GraphPanel lays out; its nodes are the objects at the ends of the edges.
using System.Collections.ObjectModel;

namespace AvaloniaGraphControl
{
    public class Graph
    {
        /// <summary>
        /// The edges; a GraphPanel showing this graph lays it out again when they change.
        /// </summary>
        public ICollection<Edge> Edges { get; } = new ObservableCollection<Edge>();
    }
}
