/*
 * Describes the statistics collection as a whole: when collection started, on which machine, the
 * statistics version, and the product name and product version.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace OnlineMkProxy.Db.Abstr.Entries.Statistik
{
    public class CommonStatInfo
    {
        [Key] public string IdCommonStatInfo { get; set; }
        [DataType(DataType.DateTime)] public DateTime DateOfStartCollect { get; set; }
        public string MachineId { get; set; }
        public string StatVersion { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
    }
}
