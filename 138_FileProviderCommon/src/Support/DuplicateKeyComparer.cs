/*
 * Orders keys by CompareTo but reports equal keys as greater rather than equal, so a sorted
 * collection keeps duplicates in insertion order; a null x compares as equal.
 */
using System;
using System.Collections.Generic;

namespace FileProvider.Common.Support
{
    public class DuplicateKeyComparer<TKey>: IComparer<TKey>
        where TKey: IComparable
    {
        public int Compare(TKey x, TKey y)
        {
            if (x != null) 
            {
                int result = x.CompareTo(y);

                if (result != 0)
                {
                    return result;
                }
                return 1;
            }
            return 0;
        }
    }
}
