// Stand-in for the engine's collection helpers (NDepend.Helpers): the read-only list wrapper behind
// ToReadOnlyWrappedList and the ToHashSetEx / string hash extensions the parts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace NDepend.Helpers
{
    public static class ExtensionMethodsEnumerable
    {
        public static ReadOnlyWrappedList<T> ToReadOnlyWrappedList<T>(this IList<T> list) => new ReadOnlyWrappedList<T>(list);

        public static HashSet<T> ToHashSetEx<T>(this IEnumerable<T> seq) => new HashSet<T>(seq);

        /// <summary>FNV-1a hash of the string's characters: same text, same value on every run.</summary>
        public static uint Get4BytesHashCodeFast(this string str)
        {
            uint hash = 2166136261;
            foreach (char c in str)
            {
                hash = (hash ^ c) * 16777619;
            }
            return hash;
        }
    }

    public sealed class ReadOnlyWrappedList<T> : NDepend.Helpers.IReadOnlyList<T>, System.Collections.Generic.IReadOnlyList<T>
    {
        readonly IList<T> m_List;

        public ReadOnlyWrappedList(IList<T> list)
        {
            m_List = list;
        }

        public int Count => m_List.Count;
        public T this[int index] => m_List[index];
        public IEnumerator<T> GetEnumerator() => m_List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => m_List.GetEnumerator();
    }
}
