/*
 * Orders emails so that those whose DocType is in a given set come first.
 */
using Db.Interfaces.Entities.MainDb.Common;

using System.Collections.Generic;
using System.Linq;

namespace EdoConverter.Helpers
{
    /// <summary>
    /// Исходящие xml кидаем в список первыми
    /// </summary>
    internal class EmailComparer : IComparer<Emails>
    {
        private readonly int[] _sortIds;

        public EmailComparer(int[] sortIds)
        {
            _sortIds = sortIds;
        }

        /// <summary>
        /// All matching types compare equal, e.g. sortIds {3}: (3,5) gives -1, (5,3) gives 1, (5,7)
        /// gives 0.
        /// </summary>
        public int Compare(Emails x, Emails y)
        {
            if (_sortIds.Contains(x.DocType))
                return _sortIds.Contains(y.DocType) ? 0 : -1;
            if (!_sortIds.Contains(y.DocType))
                return 0;
            return 1;
        }
    }
}
