// Stand-in for the engine's query helpers (NDepend.Core.CodeQueryImpl.InternalAPI): the product's
// default CQLinq queries and the lookup of a query by the name its header gives, which the Java
// platform's links read.
using System.Collections.Generic;
using System.Linq;
using NDepend.CodeQuery;
using NDepend.Core.API;
using NDepend.Core.CodeQueryImpl.InternalAPI.Compilation;

namespace NDepend.Core.CodeQueryImpl.InternalAPI
{
    public static class DefaultQueriesHelper
    {
        /// <summary>The default queries and rules: an empty group, as no default query comes with the code.</summary>
        public static IGroup GetDefaultCQLinqCodeQueries() =>
            new Controller().CreateGroup("Default queries", true, true, new List<IQuery>(), new List<IGroup>());
    }

    public static class QueriesHelper
    {
        /// <summary>The first query of the group, at any depth, whose header names it so.</summary>
        public static bool TryGetQueryWithName(IGroup group, string name, out IQuery query)
        {
            query = group.AllQueriesRecursive.FirstOrDefault(q => new CQLinqQueryText(q.QueryString).Name == name);
            return query != null;
        }
    }
}
