/*
 * Maps the IgnoreCase option to an invariant-culture string comparer, so hash sets and lookups can
 * honour it.
 */
using System;
using System.Collections.Generic;

namespace GalveNo.Helpers
{
    internal static class IgnoreCaseHelper
    {
        /// <summary>
        /// Converts <paramref name="ignoreCase"/> to <see cref="IEqualityComparer{T}"/>.
        /// </summary>
        internal static IEqualityComparer<string> ToEqualityComparer(this IgnoreCase ignoreCase)
        {
            // Any value other than Yes falls through to the case-sensitive comparer.
            if (ignoreCase == Helpers.IgnoreCase.Yes)
            {
                return StringComparer.InvariantCultureIgnoreCase;
            }

            return StringComparer.InvariantCulture;
        }
    }
}
