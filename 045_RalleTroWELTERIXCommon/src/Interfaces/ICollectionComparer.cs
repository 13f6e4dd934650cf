/*
 * Compares two sequences and sorts their items into an ICollectionComparsionResult.
 */
using System.Collections.Generic;

namespace RalleTro.WELTERIX.Common.Interfaces
{
    public interface ICollectionComparer<T>
    {
        ICollectionComparsionResult<T> Compare(IEnumerable<T> leftSource, IEnumerable<T> rightSource);
    }
}
