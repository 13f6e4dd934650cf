/*
 * Wraps the model-list response items; GetOrgInfoByInn returns the first item whose statusGroup is
 * "0", or null if there is none.
 */
using System.Collections.Generic;

using DossierInterfaces;

namespace DossierLoader
{
    class OrgInfoCollection
    {
        public List<OrgInfo> items { get; set; }

        private readonly string cActualStatusGroup = "0";

        public IOrgInfo GetOrgInfoByInn(string needInn)
        {
            foreach (var orgInfo in items)
            {
                if (orgInfo.statusGroup == cActualStatusGroup)
                    return orgInfo;
            }
            return null;
        }
    }
}
