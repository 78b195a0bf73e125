using System;

namespace NDepend.CodeQuery
{
    /// <summary>Exception type thrown by NDepend.API when a CQLinq query fails with some exceptions other than <c>QueryParseException</c>.</summary>
    public sealed class QueryExecutionResultException : Exception
    {
        /// <summary>
        /// Internal constructor, so only this assembly can raise this exception. Callers can catch
        /// it but cannot create it.
        /// </summary>
        internal QueryExecutionResultException(string msg) : base(msg) { }
    }
}
