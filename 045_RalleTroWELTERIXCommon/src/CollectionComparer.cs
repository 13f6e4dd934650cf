/*
 * Compares two collections by identity and then by content, splitting them into new, changed,
 * removed and unchanged items. One comparer decides whether two elements are the same item, and
 * the other decides whether their contents match. The left collection is the newer side: items
 * only on the left are new, and items only on the right are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalleTro.WELTERIX.Common.Interfaces;

namespace RalleTro.WELTERIX.Common
{
    public class CollectionComparer<T> : ICollectionComparer<T>
    {
        protected IEqualityComparer<T> ContentComparer { get; set; }
        protected IEqualityComparer<T> IdComparer { get; set; }
        public CollectionComparer(IEqualityComparer<T> idComparer, IEqualityComparer<T> contentComparer)
        {
            if (idComparer == null) throw new ArgumentNullException("idComparer");
            if (contentComparer == null) throw new ArgumentNullException("contentComparer");
            ContentComparer = contentComparer;
            IdComparer = idComparer;
        }

        public ICollectionComparsionResult<T> Compare(IEnumerable<T> leftSource, IEnumerable<T> rightSource)
        {
            if (leftSource == null) throw new ArgumentNullException("leftSource");
            if (rightSource == null) throw new ArgumentNullException("rightSource");
            var leftList = new List<T>(leftSource);
            var rightList = new List<T>(rightSource);

            // Except and Intersect return distinct elements by id, so duplicate ids within one
            // side collapse to a single entry.
            var leftNotRight = leftList.Except(rightList, IdComparer).ToList();
            var rightNotLeft = rightList.Except(leftList, IdComparer).ToList();
            var rightAndLeft = rightList.Intersect(leftList, IdComparer).ToList();
            var leftAndRight = leftList.Intersect(rightList, IdComparer).ToList();
            // For example, if left holds ids 1 and 2 and right holds ids 2 and 3, id 1 is New and
            // id 3 is Removed. Id 2 is NotChanged when its contents match and Changed otherwise.
            bool HasSameOnRight(T l) => rightAndLeft.Any(r => IdComparer.Equals(l, r) && ContentComparer.Equals(l, r));
            var notChanges = leftAndRight.Where(l => !HasSameOnRight(l)).ToList();
            var changes = leftAndRight.Where(HasSameOnRight).ToList();
            // The constructor takes new, changed, removed and unchanged in that order. So
            // notChanges, the items with no content match, fill Changed, and changes fill
            // NotChanged.
            return new CollectionComparsionResult<T>(
                leftNotRight,
                notChanges,
                rightNotLeft,
                changes);
        }
    }
}
