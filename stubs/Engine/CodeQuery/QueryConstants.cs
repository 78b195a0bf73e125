// Stand-in for the engine's query constants (NDepend.Core.CodeQueryImpl.InternalAPI): the name
// a new query gets in the query templates of the platform resources.
namespace NDepend.Core.CodeQueryImpl.InternalAPI
{
    public static class QueryConstants
    {
        public const string NEW_QUERY_STRING_NAME = "New query";
    }
}
