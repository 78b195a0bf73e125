/*
 * Exception for trend store failures; only internal code can construct it.
 */
using System;

namespace NDepend.Trend {
   public sealed class TrendStoreException : Exception {
	  internal TrendStoreException(string message) : base(message) { }
   }
}
