/*
 * Thrown when loading an assembly fails during API initialization, wrapping the original
 * exception.
 */
using System;

namespace NDepend
{
   internal sealed class NDependAPIInitializationException : Exception {
      internal NDependAPIInitializationException(string message, Exception innerException) : base(message, innerException) {}
   }
}
