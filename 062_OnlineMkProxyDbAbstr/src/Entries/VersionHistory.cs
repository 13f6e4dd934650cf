/*
 * Keyed by the version string; each version record owns the collection of cached results that
 * point back to it through OnlineMkResultCache.VersionHistory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries
{
    public class VersionHistory
    {
        [Key]
        public string Version { get; set; }
        [DataType(DataType.DateTime)]
        public DateTime DateOfVersionUpdate { get; set; }

        public virtual ICollection<OnlineMkResultCache> ResultCaches { get; set; }
    }
}
