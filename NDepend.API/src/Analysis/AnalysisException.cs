/*
 * An exception type for analysis failures, built from a message, an inner exception, or both.
 */
using System;

namespace NDepend.Analysis
{
    public sealed class AnalysisException : ApplicationException
    {
        public AnalysisException(string message) : base(message) { }
        /// <summary>
        /// A null inner exception gives an empty message instead of throwing when reading its
        /// Message.
        /// </summary>
        public AnalysisException(Exception innerException) : base(innerException == null ? "" : innerException.Message, innerException) { }
        public AnalysisException(string message, Exception innerException) : base(message, innerException) { }
    }
}
