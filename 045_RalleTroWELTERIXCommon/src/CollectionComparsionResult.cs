/*
 * Holds the four buckets produced by a collection comparison: new, changed, removed and unchanged.
 * Each bucket is copied into its own list at construction, so later changes to the source
 * sequences do not alter the result.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalleTro.WELTERIX.Common
{
    internal class CollectionComparsionResult<T> : ICollectionComparsionResult<T>
    {
        public CollectionComparsionResult(IEnumerable<T> newItems,
                                          IEnumerable<T> changedItems,
                                          IEnumerable<T> removedItems,
                                          IEnumerable<T> notChangedItems)
        {
            New = newItems.ToList();
            Changed = changedItems.ToList();
            Removed = removedItems.ToList();
            NotChanged = notChangedItems.ToList();
        }

        public IList<T> New { get; private set; }
        public IList<T> Changed { get; private set; }
        public IList<T> Removed { get; private set; }
        public IList<T> NotChanged { get; private set; }
    }
}
