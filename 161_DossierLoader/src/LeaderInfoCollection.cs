/*
 * Wraps the leader list response; GetLeader returns the first item, or an empty LeaderInfo when
 * the list is null or empty.
 */
using System.Collections.Generic;

namespace DossierLoader
{
    class LeaderInfoCollection
    {
        public List<LeaderInfo> items { get; set; }

        public DossierInterfaces.ILeader GetLeader()
        {
            return items != null && items.Count > 0 ? items[0] : new LeaderInfo();
        }

    }
}
