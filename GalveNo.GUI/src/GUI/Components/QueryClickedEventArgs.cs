/*
 * Carries the Query a click selected to event handlers, read-only once constructed.
 */
using System;
using GalveNo.GUI.Settings;

namespace GalveNo.GUI.Components
{
    public class QueryClickedEventArgs : EventArgs
    {
        public QueryClickedEventArgs(Query query) => Query = query;

        public Query Query { get; }
    }
}
