/*
 * Records whether the cache was used, the name of the field behind that decision, and a
 * same-result counter.
 */
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries.Statistik
{
    public class CacheSetHistory
    {
        [Key]
        public string CacheHistoryId { get; set; }
        public bool IsCacheEnable { get; set; }
        public string FieldThatReason { get; set; }
        public int CountOfSameResult { get; set; }
    }
}
