/*
 * String-list helpers that ignore order and, where asked, letter case. Equality checks compare
 * sorted copies, so the inputs are left untouched. Lookup and removal use culture-aware,
 * case-insensitive String.Compare. RemoveDoublons deduplicates in place, with an IgnoreCase
 * comparer from IgnoreCaseHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalveNo.Helpers.Collections;

namespace GalveNo.Helpers
{
    public static class ListOfStringHelper
    {
        //*********************************
        //** True equals by logical value **
        //*********************************

        public static bool ListOfStringEquals(List<string> list1, List<string> list2)
        {
            // Both lists must be non-null, and the assert only fires in debug builds.
            Debug.Assert(list1 != null && list2 != null, "list1 != null && list2 != null");

            if(list1 == list2)
            {
                return true;
            }

            // A count mismatch returns early, before any copying or sorting.
            if(list1.Count != list2.Count)
            {
                return false;
            }

            // Sorting copies keeps the callers' lists in their order, and comparing position by
            // position after BugFreeSort makes the result ignore the original order.
            List<string> clonedList1 = new List<string>(list1);
            List<string> clonedList2 = new List<string>(list2);

            clonedList1.BugFreeSort();
            clonedList2.BugFreeSort();

            for (int i = 0; i < list1.Count; i++)
            {
                if(clonedList1[i] != clonedList2[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static bool SequenceOfStringEqualsIgnoreCase(IEnumerable<string> list1, IEnumerable<string> list2)
        {
            Debug.Assert(list1 != null, "list1 != null"); 
            Debug.Assert(list2 != null, "list2 != null");

            if(list1 == list2)
            {
                return true;
            }

            // Each sequence is enumerated again by Count and by Select, so the inputs must be safe
            // to enumerate more than once.
            int count = list1.Count();

            if (count != list2.Count())
            {
                return false;
            }

            // ToLower uses the current culture, and a null element throws here.
            List<string> clonedList1 = list1.Select(s => s.ToLower()).ToList();
            List<string> clonedList2 = list2.Select(s => s.ToLower()).ToList();

            clonedList1.BugFreeSort();
            clonedList2.BugFreeSort();

            for (int i = 0; i < count; i++)
            {
                if (clonedList1[i] != clonedList2[i])
                {
                    return false;
                }
            }

            return true;
        }

        public static bool ContainsIgnoreCase(IEnumerable<string> list, string str)
        {
            foreach (string tmp in list)
            {
                // The third argument, true, ignores case, and the first match returns immediately.
                if (String.Compare(str,tmp,true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public static void RemoveIgnoreCase(List<string> list, string str)
        {
            // Removes every case-insensitive match, not only the first.
            list.RemoveAll(delegate(string tmp)
            {
                return String.Compare(str, tmp, true) == 0;
            });
        }

        public static List<string> ConvertToLower(List<string> listIn)
        {
            Debug.Assert(listIn != null, "listIn != null");
            List<string> listOut = new List<string>();

            foreach (string str in listIn)
            {
                // Returns a new list and leaves listIn unchanged, and a null element throws.
                listOut.Add(str.ToLower());
            }
            return listOut;
        }

        //********************************************************
        //** Helper methods that are extensions of List<string> **
        //********************************************************

        #region Helper methods that are extensions of List<string>

        internal static bool IsNullOrEmpty(List<string> list)
        {
            // Treats a null list the same as an empty one.
            return list == null || list.Count == 0;
        }

        internal static void RemoveDoublons(this List<string> list, 
            IgnoreCase ignoreCase)
        {
            Debug.Assert(list != null, "list != null");

            HashSet<string> hashSet = 
                new HashSet<string>(ignoreCase.ToEqualityComparer());

            List<int> indexesToRemove = new List<int>();

            // Scanning from the end keeps the last occurrence of each value. For example,
            // ["a","B","b"] with IgnoreCase.Yes adds "b", marks index 1, then adds "a", giving
            // ["a","b"].
            for (int i = list.Count - 1; i >= 0; i--)
            {
                string str = list[i];

                if(hashSet.Contains(str))
                {
                    indexesToRemove.Add(i);
                    continue;
                }

                hashSet.Add(str);
            }

            // The indexes were collected in descending order, so removing the higher positions
            // first never shifts the indexes still to be removed.
            foreach (var indexToRemove in indexesToRemove)
            {
                Debug.Assert(
                    indexToRemove < list.Count, 
                    "i < list.Count");

                list.RemoveAt(indexToRemove);
            }


        }



        #endregion
    }
}
